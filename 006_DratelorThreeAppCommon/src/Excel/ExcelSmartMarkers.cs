/*
 * Fills Excel templates with values read by reflection from .NET objects using Aspose.Cells, then
 * saves the workbook and can also print it or return a preview renderer. Each template sheet is
 * scanned for tags in braces. {#start(Name)} and {#end} rows bound a region that repeats once per
 * list item, and {Region.Path} tags name single values. The resulting tag list is cached beside
 * the template under a CRC32 check. The fill step copies the template rows into a fresh sheet,
 * expands each region, and replaces tag text with property values, or with pictures for byte
 * arrays. A separate voucher path keeps the template cells and resolves "key:column" tags by
 * matching a primary key property across a list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Xml;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using Aspose.Cells;
using System.Drawing.Printing;
using System.Linq;
using ICSharpCode.SharpZipLib.Checksum;
using Aspose.Cells.Rendering;
using Aspose.Cells.Drawing;

namespace Dratelor.ThreeApp.Common.Excel
{
    /// <summary>
    /// Excel导出类
    /// </summary>
    public class ExcelSmartMarkers
    {
        /// <summary>
        /// In AnalyseTags a tag that begins with this character is a region marker, #start(...) or
        /// #end. In ReplacePicture a tag that ends with it puts the picture inside the cell's
        /// bounds, scaled to keep its proportions.
        /// </summary>
        const char byCellSizeTag = '#';
        /// <summary>
        /// A picture tag ending with this character gets a fixed 100 by 75 pixel picture, and its
        /// row and column are resized to fit it (see InsertFixPictrue).
        /// </summary>
        const char byFixSizeTag = '@';
        /// <summary>
        /// Region name of the voucher sum tag. FillCellData fills it after every other tag,
        /// GetValue gives it the text "= ", and ReplaceCellValue evaluates the resulting cell text
        /// as a formula.
        /// </summary>
        const string equal_sign = "sum";
        /// <summary>
        /// Raised from GetPropertyValue when a segment of a tag path is not a public property; the
        /// handler returns the cell value through e.Value.
        /// </summary>
        public delegate void ReplaceExcelTagEventHandler(object sender, ReplaceExcelTagEventArgs e);
        public event ReplaceExcelTagEventHandler OnReplaceExcelTag;
        /// <summary>
        /// Raised with the progress percentage boxed as an int in the sender argument and null
        /// event data.
        /// </summary>
        public event EventHandler OnProgressChanged;
        /// <summary>
        /// Raised with sender 100 after the workbook is saved; PrintView raises it before building
        /// its renderer.
        /// </summary>
        public event EventHandler onEnd;

        #region 打印Excel直接打印
        /// <summary>
        /// 打印方法
        /// </summary>
        /// <param name="templateFile">要打印的Excel模板文件</param>
        /// <param name="exportData">要打印的数据</param>
        /// <returns></returns>
        public void Print(string templateFile, string savePath, object exportData)
        {
            // Uses the first template sheet and copies the template to the top of the export
            // sheet.
            this.Print(templateFile, savePath, 0, 0, exportData);
        }

        /// <summary>
        /// 打印指定数据集到模板文件，并直接打印
        /// </summary>
        /// <param name="templateFile">Excel模板</param>
        /// <param name="sheetIndex">需要导出的sheet 索引</param>
        /// <param name="startRow">数据拷贝起始行</param>
        /// <param name="exportData">导出数据</param>
        public void Print(string templateFile, string savePath, int sheetIndex, int startRow, object exportData)
        {
            // A missing template path or missing data ends the call without saving, printing or
            // raising any event.
            if (string.IsNullOrWhiteSpace(templateFile) || null == exportData)
                return;
            // The template workbook is only read. Tags come from the cache files or from a fresh
            // scan of this sheet, through GetExcelTags.
            Workbook templateBook = new Workbook(templateFile);
            Worksheet templateSheet = templateBook.Worksheets[sheetIndex];
            List<ExcelTags> tags = GetExcelTags(templateSheet, templateFile);
            if (null == tags)
                return;
            Workbook exportBook = new Workbook();
            Worksheet exportSheet = null;
            // The export sheet is placed at the template's index, and blank sheets are added until
            // that index exists. With one default sheet and sheetIndex 2, the loop adds two sheets
            // and the last Add returns 2.
            if (sheetIndex >= exportBook.Worksheets.Count)
            {
                int index = 0;
                for (int i = exportBook.Worksheets.Count; i <= sheetIndex; i++)
                    index = exportBook.Worksheets.Add();
                exportSheet = exportBook.Worksheets[index];
            }
            else
                exportSheet = exportBook.Worksheets[sheetIndex];
            // Copy brings over the template sheet's settings and content. Clearing the cells
            // afterwards leaves an empty grid, so FillData can copy the template rows in at
            // startRow.
            exportSheet.Name = templateSheet.Name;
            exportSheet.Copy(templateSheet);
            exportSheet.Cells.Clear();

            #region 进度条表示
            // 10 percent is reported before filling; FillData then reports 10 plus shares of the
            // 85 passed to it.
            if (null != OnProgressChanged)
                OnProgressChanged(10, null);
            #endregion

            FillData(templateSheet, exportSheet, startRow, exportData, tags, 10, 85);

            // Formulas are calculated before saving so that the saved file and the printout show
            // computed results.
            exportBook.CalculateFormula();
            exportBook.Save(savePath);

            #region 进度条表示
            if (null != OnProgressChanged)
                OnProgressChanged(98, null);
            #endregion

            // 直接打印这个sheet
            PrintOut(exportSheet);

            if (null != onEnd)
                onEnd(100, null);
        }

        /// <summary>
        /// 用默认打印机直接打印sheet
        /// </summary>
        /// <param name="sheet"></param>
        private void PrintOut(Worksheet sheet)
        {
            #region 获取打印机
            // A new PrintDocument's PrinterSettings hold the system's default printer name, which
            // ToPrinter uses below.
            string printerName = new PrintDocument().PrinterSettings.PrinterName;
            #endregion

            #region 获取打印预览对象
            // Left, right and top margins are set to zero before rendering; the bottom margin
            // keeps the value copied from the template.
            sheet.PageSetup.LeftMargin = 0;
            sheet.PageSetup.RightMargin = 0;
            sheet.PageSetup.TopMargin = 0;
            sheet.PageSetup.Zoom = sheet.PageSetup.Zoom;
            // The sheet is rendered as EMF pages, split over as many pages as needed, and pages
            // with no content are skipped.
            ImageOrPrintOptions imgOps = new ImageOrPrintOptions();
            imgOps.ImageFormat = System.Drawing.Imaging.ImageFormat.Emf;
            imgOps.OnePagePerSheet = false;
            imgOps.PrintingPage = Aspose.Cells.PrintingPageType.IgnoreBlank;

            imgOps.IsCellAutoFit = true;
            // SheetRender lays out the pages from the options above; ToPrinter then sends them to
            // the printer named earlier.
            SheetRender sr = new SheetRender(sheet, imgOps);
            //实现打印
            sr.ToPrinter(printerName);

            #endregion
        }

        #endregion 打印Excel直接打印

        #region 打印预览
        /// <summary>
        /// 打印方法(打印预览)
        /// </summary>
        /// <param name="templateFile">要打印的Excel模板文件</param>
        /// <param name="exportData">要打印的数据</param>
        /// <returns></returns>
        public SheetRender PrintView(string templateFile, string savePath, object exportData)
        {
            // Uses the first template sheet with no row offset.
            return PrintView(templateFile, savePath, 0, 0, exportData);
        }

        /// <summary>
        /// 打印指定数据集到模板文件(打印预览)
        /// </summary>
        /// <param name="templateFile">Excel模板</param>
        /// <param name="sheetIndex">需要导出的sheet 索引</param>
        /// <param name="startRow">数据拷贝起始行</param>
        /// <param name="exportData">导出数据</param>
        public SheetRender PrintView(string templateFile, string savePath, int sheetIndex, int startRow, object exportData)
        {
            // Stays null when the template path or data is missing, and that null is what the
            // caller gets back.
            SheetRender sr = null;
            if (string.IsNullOrWhiteSpace(templateFile) || null == exportData)
                return sr;
            Workbook templateBook = new Workbook(templateFile);
            Worksheet templateSheet = templateBook.Worksheets[sheetIndex];
            List<ExcelTags> tags = GetExcelTags(templateSheet, templateFile);
            if (null == tags)
                return sr;
            Workbook exportBook = new Workbook();
            Worksheet exportSheet = null;
            // Same sheet placement as in Print: blank sheets are added until the template's index
            // exists in the new workbook.
            if (sheetIndex >= exportBook.Worksheets.Count)
            {
                int index = 0;
                for (int i = exportBook.Worksheets.Count; i <= sheetIndex; i++)
                    index = exportBook.Worksheets.Add();
                exportSheet = exportBook.Worksheets[index];
            }
            else
                exportSheet = exportBook.Worksheets[sheetIndex];
            exportSheet.Name = templateSheet.Name;
            exportSheet.Copy(templateSheet);
            exportSheet.Cells.Clear();

            #region 进度条表示
            if (null != OnProgressChanged)
                OnProgressChanged(10, null);
            #endregion

            FillData(templateSheet, exportSheet, startRow, exportData, tags, 10, 85);

            // The file is saved with calculated formulas before the renderer is built, so the
            // preview shows the same sheet that was written to savePath.
            exportBook.CalculateFormula();
            exportBook.Save(savePath);

            // Unlike Print, no 98 percent step is reported here, and onEnd fires before the
            // preview object exists.
            if (null != onEnd)
                onEnd(100, null);

            // 生成这个sheet的打印预览对象
            sr = PrintView(exportSheet);
            return sr;
        }

        /// <summary>
        /// 打印预览
        /// </summary>
        /// <param name="sheet"></param>
        /// <returns></returns>
        private static SheetRender PrintView(Worksheet currentSheet)
        {
            #region 获取打印预览对象
            // The print area runs from A1 to the last used cell. CellIndexToName takes zero-based
            // indexes, so MaxRow 9 and MaxColumn 3 give "D10" and the area "A1:D10".
            PageSetup ps = currentSheet.PageSetup;
            string maxCellName = CellsHelper.CellIndexToName(currentSheet.Cells.MaxRow, currentSheet.Cells.MaxColumn);
            ps.PrintArea = "A1:" + maxCellName;
            // JPEG output split into pages; the returned SheetRender exposes those pages to the
            // caller for preview.
            ImageOrPrintOptions imgOps = new ImageOrPrintOptions();
            imgOps.ImageFormat = System.Drawing.Imaging.ImageFormat.Jpeg;
            imgOps.OnePagePerSheet = false;
            SheetRender sr = new SheetRender(currentSheet, imgOps);
            return sr;
            #endregion
        }
        #endregion 打印预览

        #region 加载模版
        /// <summary>
        /// 加载模版
        /// </summary>
        /// <param name="templateFile">模版文件</param>
        /// <param name="dic">导出数据</param>
        public void Export(string templateFile, string savePath, Dictionary<int, object> dic)
        {
            // Each dictionary key is a template sheet index and each value is the data for that
            // sheet. An empty or null dictionary produces no file.
            if (string.IsNullOrWhiteSpace(templateFile) || dic == null || 0 >= dic.Count)
                return;
            Workbook templateBook = new Workbook(templateFile);
            // The new workbook's default sheets are removed so the saved file holds only the
            // sheets added below, in the dictionary's enumeration order.
            Workbook exportBook = new Workbook();
            exportBook.Worksheets.Clear();

            int sheetIndex = 0;
            int currentStep = 0;
            int step = 100;
            int currStep = 0;
            int iCount = 0;
            // Integer division spreads 100 progress points over the entries. For example, 3
            // entries give 33 each and 7 entries give 14.
            int baseStep = step / dic.Count;
            #region 遍历要导出的数据集
            foreach (KeyValuePair<int, object> item in dic)
            {
                iCount++;
                sheetIndex = item.Key;
                // Tags are looked up per template sheet, so two entries naming the same index
                // reuse the same cached tag files.
                Worksheet templateSheet = templateBook.Worksheets[sheetIndex];
                List<ExcelTags> tags = GetExcelTags(templateSheet, templateFile);
                if (null == tags)
                    continue;
                Worksheet exportSheet = null;
                exportSheet = exportBook.Worksheets.Add(templateSheet.Name);
                exportSheet.Copy(templateSheet);
                exportSheet.Cells.Clear();

                // A list value produces one filled copy of the template per element, stacked down
                // the same sheet. Any other value fills the template once at row 0.
                if (null != item.Value && item.Value is IList)
                {
                    int startRow = 0;
                    IList objList = ((IList)item.Value);
                    // An empty list skips filling, but the sheet added above stays in the workbook
                    // with its cells cleared.
                    if (null == objList || 0 >= objList.Count)
                        continue;
                    // This is the progress share per element; 33 points over 4 elements gives
                    // 8.25.
                    double copyStep = (double)baseStep / objList.Count;
                    int index = 0;
                    foreach (var obj in objList)
                    {
                        index++;
                        FillData(templateSheet, exportSheet, startRow, obj, tags, currStep, copyStep);
                        // MaxDataRow is the zero-based last row holding data, so adding 2 leaves
                        // one empty row between copies. A copy ending on row 11 puts the next one
                        // at row 13.
                        startRow = exportSheet.Cells.MaxDataRow + 2;
                        currStep += (int)(copyStep * index);
                    }

                    currStep += iCount * baseStep;
                }
                else
                {
                    FillData(templateSheet, exportSheet, 0, item.Value, tags, currStep, baseStep);
                    currStep += iCount * baseStep;
                }
            }

            exportBook.Save(savePath);

            if (null != onEnd)
                onEnd(100, null);
            #endregion

        }

        /// <summary>
        /// 加载模版
        /// </summary>
        /// <param name="templateFile">模版文件</param>
        /// <param name="exportData">导出数据</param>
        public void Export(string templateFile, string savePath, object exportData)
        {
            Export(templateFile, savePath, 0, 0, exportData);
        }

        /// <summary>
        /// 导出数据
        /// </summary>
        /// <param name="templateFile">Excel模板</param>
        /// <param name="sheetIndex">需要导出的sheet 索引</param>
        /// <param name="startRow">数据拷贝起始行</param>
        /// <param name="exportData">导出数据</param>
        public void Export(string templateFile, string savePath, int sheetIndex, int startRow, object exportData)
        {
            // Same checks as Print: nothing happens without a template path and data.
            if (string.IsNullOrWhiteSpace(templateFile) || null == exportData)
                return;
            Workbook templateBook = new Workbook(templateFile);
            Worksheet templateSheet = templateBook.Worksheets[sheetIndex];
            List<ExcelTags> tags = GetExcelTags(templateSheet, templateFile);
            if (null == tags)
                return;
            // The new workbook is emptied and then gets exactly one sheet, named after the
            // template sheet.
            Workbook exportBook = new Workbook();
            exportBook.Worksheets.Clear();
            Worksheet exportSheet = null;
            exportSheet = exportBook.Worksheets.Add(templateSheet.Name);
            exportSheet.Copy(templateSheet);
            exportSheet.Cells.Clear();

            #region 进度条表示
            if (null != OnProgressChanged)
                OnProgressChanged(10, null);
            #endregion

            // Progress here starts at 10 and FillData adds shares of 85; onEnd then reports 100.
            FillData(templateSheet, exportSheet, startRow, exportData, tags, 10, 85);

            exportBook.Save(savePath);

            if (null != onEnd)
                onEnd(100, null);
        }

        /// <summary>
        /// Forwards its arguments unchanged to the Export overload that takes a primary key name
        /// and a column mapping.
        /// </summary>
        public void ExportVoucher(string templateFile, string savePath, object exportData, string primaryKeyName, Dictionary<string, string> relationShip)
        {
            //主键名，默认为Code

            //映射关系，{xsh:  , aggcode1:DistributorCode　,  aggcode2:Code }
            Export(templateFile, savePath, exportData, primaryKeyName, relationShip);
        }
        /// <summary>
        /// 导出融资凭证
        /// </summary>
        /// <param name="templateFile"></param>
        /// <param name="exportData"></param>
        /// <param name="primaryKeyName"></param>
        /// <param name="relationShip"></param>
        public void Export(string templateFile, string savePath, object exportData, string primaryKeyName, Dictionary<string, string> relationShip)
        {
            // Every sheet of the template is exported. Each one is matched against the same data
            // list, with tags parsed by AnalyseExcelTags rather than AnalyseTags.
            if (string.IsNullOrWhiteSpace(templateFile) || null == exportData)
                return;
            Workbook templateBook = new Workbook(templateFile);
            Workbook exportBook = new Workbook();
            exportBook.Worksheets.Clear();

            //读取所有sheet
            int currentStep = 0;
            // Sheets are processed in template order; a sheet whose tag list is null is left out
            // of the output.
            for (int i = 0; i < templateBook.Worksheets.Count; i++)
            {
                Worksheet templateSheet = templateBook.Worksheets[i];
                List<ExcelTags> tags = GetExcelTagsForVoucher(templateSheet, templateFile);
                if (null == tags)
                    continue;
                Worksheet exportSheet = null;
                exportSheet = exportBook.Worksheets.Add(templateSheet.Name);
                // The cells are not cleared here. The copied sheet keeps the template's layout and
                // text, and FillCellData replaces tags in place.
                exportSheet.Copy(templateSheet);

                if (null != OnProgressChanged)
                {
                    // Progress rises by 10 for each sheet, and only when a handler is attached.
                    currentStep += 10;
                    OnProgressChanged(currentStep, null);
                }

                // This is the progress share per sheet: 100 divided by the sheet count, less 10
                // when the result stays positive. Two sheets give 50 - 10 = 40; ten sheets give 10
                // - 10 = 0, so the full 10 is used.
                int step = ((((100 / templateBook.Worksheets.Count) - 10) > 0) ? ((100 / templateBook.Worksheets.Count) - 10) : (100 / templateBook.Worksheets.Count));
                FillCellData(templateSheet, exportSheet, 0, exportData, tags, primaryKeyName, relationShip, currentStep, (currentStep + step));
            }

            exportBook.Save(savePath);

            if (null != onEnd)
                onEnd(100, null);
        }

        /// <summary>
        /// 向模版中填充数据
        /// </summary>
        /// <param name="workBook">工作簿</param>
        /// <param name="currentSheet">要填充数据的sheet</param>
        /// <param name="startRow">从模版的第几行属性开始替换</param>
        /// <param name="exportData">要拷贝的数据</param>
        public void FillData(Worksheet srcSheet, Worksheet currentSheet, int startRow, object exportData, List<ExcelTags> listTags, int currStep, double scale)
        {
            // Copies all template rows, 0 through MaxRow, to startRow in the export sheet; with
            // MaxRow 14 and startRow 20 the template lands on rows 20 to 34. Tags are then
            // replaced in this copy, while region body rows are copied again later from srcSheet,
            // which still holds the raw tags.
            int tempRow = srcSheet.Cells.MaxRow + 1; // 和 MaxDataRow对比，MaxDataRow属性不算上最后空白行数
            currentSheet.Cells.CopyRows(srcSheet.Cells, 0, startRow, tempRow);
            int rowCoefficient = 0;
            object propertyObj = null;
            // Each tag's RegionName is read as a public property of the top-level data object,
            // using that object's runtime type.
            Type objType = exportData.GetType();
            PropertyInfo pInfo = null;

            int nStep = 0;
            int iCount = 0;
            // Each tag gets an equal share of the progress width; scale 85 over 5 tags gives 17.
            double baseStep = scale / listTags.Count;

            foreach (ExcelTags tag in listTags)
            {
                iCount++;
                // A tag with no matching property is skipped, so its text stays in the sheet
                // unreplaced and rowCoefficient is not adjusted for it.
                pInfo = objType.GetProperty(tag.RegionName);
                if (null == pInfo)
                    continue;
                propertyObj = pInfo.GetValue(exportData, null);
                Cell prevcell = null;
                // SetType marks a region bounded by #start and #end rows; other tags are single
                // values.
                if (tag.SetType)
                {
                    // The #end row is deleted before the #start row so that the start index is
                    // still valid for the second delete. With template rows 5 and 8 and offset 0,
                    // row 8 goes first, then row 5, and body rows 6 and 7 move up to 5 and 6.
                    currentSheet.Cells.DeleteRow(tag.EndRowIndex + startRow + rowCoefficient);
                    currentSheet.Cells.DeleteRow(tag.StartRowIndex + startRow + rowCoefficient);
                    // This is the number of body rows between the markers; markers on rows 5 and 8
                    // give 2.
                    int rowCount = tag.EndRowIndex - tag.StartRowIndex - 1;
                    int sameRow = 0;
                    if (propertyObj is IList)
                    {
                        var objList = ((IList)propertyObj);
                        // An empty list leaves the single body copy in place and blanks its tags
                        // with empty strings.
                        if (null == objList || 0 >= objList.Count)
                        {
                            FillData(currentSheet, null, tag, prevcell);
                            if (null != OnProgressChanged)
                            {
                                nStep = currStep + (int)(baseStep * iCount);
                                OnProgressChanged(nStep, null);
                            }
                            // Only the two deleted marker rows change the offset, since no rows
                            // were inserted.
                            rowCoefficient -= 2;
                            continue;
                        }

                        var items = objList.Count;
                        // This is the progress share per list element within this tag's share.
                        double copyStep = (double)baseStep / items;
                        for (int i = 0; i < items; i++) // Non Generic allow copy indexed item
                        {
                            for (int j = 0; j < rowCount; ++j)
                            {
                                sameRow = startRow + tag.StartRowIndex + rowCoefficient + i * rowCount + j;
                                if (0 < i)
                                {
                                    // Item 0 reuses the body rows already copied in with the
                                    // template, while each later item inserts a fresh row so
                                    // everything below shifts down. With 3 items of 2 rows from
                                    // row 5, item 0 fills rows 5 and 6, and items 1 and 2 insert
                                    // rows 7 to 10.
                                    currentSheet.Cells.InsertRow(sameRow);
                                }
                                // Each row is copied from the untouched template body in srcSheet,
                                // so every item starts from the raw tags rather than from the
                                // previous item's values.
                                currentSheet.Cells.CopyRow(srcSheet.Cells, tag.StartRowIndex + 1 + j, sameRow);
                            }
                            // prevcell becomes column 0 of the row just above this item's block,
                            // so the search in Replace starts after that cell. When the block
                            // starts on row 0 there is no such row, and the search starts at the
                            // top.
                            if (0 < sameRow - rowCount + 1)
                                prevcell = currentSheet.Cells.GetRow(sameRow - rowCount)[0]; // 搜寻从特定行开始
                            // The region's tags, collected as plain property paths, are replaced
                            // in this block with the current element's values.
                            FillData(currentSheet, objList[i], tag, prevcell);

                            if (null != OnProgressChanged)
                            {
                                nStep = currStep + (int)(copyStep * (i + 1));
                                OnProgressChanged(nStep, null);
                            }
                        }
                        // rowCoefficient shifts later tags' template row indexes onto export rows.
                        // Each list adds (items - 1) * rowCount, and the two deleted markers take
                        // off 2. For a one-row body with 3 items that is +2 - 2 = 0, which matches
                        // the 2 rows inserted and the 2 deleted.
                        rowCoefficient += (items - 1) * rowCount;
                    }
                    else if (null == propertyObj)
                    {
                        // A null value is handled like an empty list: the one body copy is kept
                        // and its tags are blanked.
                        FillData(currentSheet, null, tag, prevcell);
                        if (null != OnProgressChanged)
                        {
                            nStep = currStep + (int)(baseStep * iCount);
                            OnProgressChanged(nStep, null);
                        }
                    }

                    // This is reached by lists, by a null value, and by a value that is neither.
                    // In the last case the body rows are kept with their tags as written. An empty
                    // list takes off its two marker rows above, before its continue.
                    rowCoefficient -= 2;
                }
                else
                {
                    // A non-region tag groups every {Region.Path} of one region name; a null
                    // property value blanks all of them.
                    FillData(currentSheet, propertyObj, tag, null);
                    if (null != OnProgressChanged)
                    {
                        nStep = currStep + (int)(baseStep * iCount);
                        OnProgressChanged(nStep, null);
                    }
                }
            }
        }

        /// <summary>
        /// Scans every cell of the sheet for braced tags and groups them into ExcelTags, in the
        /// order they are met row by row.
        /// </summary>
        public List<ExcelTags> AnalyseTags(Worksheet sheet)
        {
            List<ExcelTags> tags = new List<ExcelTags>();

            // MaxRow and MaxColumn are zero-based, so a sheet whose used range is a single row or
            // a single column returns an empty list.
            int row = sheet.Cells.MaxRow;
            int col = sheet.Cells.MaxColumn;

            if (0 >= row || 0 >= col)
                return tags;

            Cell cell = null;
            string cellValue = string.Empty;
            Regex regex = null;
            MatchCollection matches = null;

            int indexOf = -1;
            string[] propertyArray = null;
            string propertyTemp = string.Empty;
            string propertyItem = string.Empty;
            bool isSetType = false;
            ExcelTags excelTags = null;
            for (int r = 0; r <= row; r++)
            {
                for (int c = 0; c <= col; c++)
                {
                    cell = sheet.Cells[r, c];
                    cellValue = cell.StringValue;
                    if (string.IsNullOrWhiteSpace(cellValue))
                        continue;
                    // Non-greedy match of each braced text. "Total {Order.Amount} of {Order.Tax}"
                    // yields "Order.Amount" and "Order.Tax" in Groups[1].
                    regex = new Regex(@"{(.*?)}");
                    matches = regex.Matches(cellValue);
                    foreach (Match match in matches)
                    {
                        propertyItem = match.Groups[1].Value;
                        if (string.IsNullOrWhiteSpace(propertyItem))
                            continue;
                        propertyItem = propertyItem.Trim();
                        // Only tags starting with '#' are checked for region markers; a '#' tag
                        // that is neither marker falls through to the normal handling below.
                        if (0 == propertyItem.IndexOf(byCellSizeTag.ToString()))
                        {
                            indexOf = propertyItem.IndexOf("#start(");
                            if (-1 < indexOf)
                            {
                                // Strips the 7 characters of "#start(" and the closing
                                // parenthesis. "#start(Items)" has length 13, so Substring(7, 5)
                                // gives "Items".
                                propertyItem = propertyItem.Substring(7, propertyItem.Length - 8);
                                excelTags = new ExcelTags();
                                // isSetType stays true until #end, so every tag met in between is
                                // added to this region's ListTags as written, such as "Name" or
                                // "Photo#".
                                excelTags.SetType = isSetType = true;
                                excelTags.RegionName = propertyItem;
                                excelTags.ListTags = new List<string>();
                                excelTags.StartRowIndex = r;
                                tags.Add(excelTags);
                                continue;
                            }
                            indexOf = propertyItem.IndexOf("#end");
                            if (-1 < indexOf)
                            {
                                // #end closes the most recently opened region. If a #start is met
                                // before the previous #end, it starts a new region, and the
                                // earlier one gets no EndRowIndex.
                                excelTags.EndRowIndex = r;
                                isSetType = false;
                                continue;
                            }
                        }
                        propertyArray = propertyItem.Split('.');
                        if (null == propertyArray)
                            continue;
                        else
                        {
                            propertyTemp = propertyItem;
                            // Outside a region, a single-segment tag such as "{Total}" is ignored,
                            // and a dotted one is grouped under its first segment.
                            if (!isSetType)
                            {
                                if (1 == propertyArray.Length)
                                    continue;
                                propertyTemp = propertyArray[0];
                                // Tags sharing a first segment merge into one ExcelTags, so
                                // "{Order.Amount}" and "{Order.Tax}" both end up under RegionName
                                // "Order".
                                excelTags = tags.FirstOrDefault(p => p.RegionName.Equals(propertyTemp));
                                if (null == excelTags)
                                {
                                    excelTags = new ExcelTags();
                                    excelTags.RegionName = propertyTemp;
                                    excelTags.ListTags = new List<string>();
                                    excelTags.SetType = false;
                                    tags.Add(excelTags);
                                }
                                // Everything after the first dot is kept as the path.
                                // "Order.Customer.Name" stores "Customer.Name", which
                                // GetPropertyValue later follows step by step.
                                propertyTemp = propertyItem.Substring(propertyTemp.Length + 1);
                            }
                            // Duplicates are dropped because Replace already rewrites every
                            // occurrence of a tag in one pass.
                            if (!excelTags.ListTags.Contains(propertyTemp))
                                excelTags.ListTags.Add(propertyTemp);
                        }
                    }
                }
            }

            return tags;
        }

        /// <summary>
        /// 在{}内，且以‘.’分割的属性不需要编辑
        /// </summary>
        /// <param name="sheet"></param>
        /// <returns></returns>
        public List<ExcelTags> AnalyseExcelTags(Worksheet sheet)
        {
            // Voucher tag scan: every distinct trimmed text between braces becomes its own
            // non-region tag with an empty ListTags, so "{1001:Amount}" gives RegionName
            // "1001:Amount". isSetType is never set in this method, so the check below always
            // passes.
            List<ExcelTags> tags = new List<ExcelTags>();

            int row = sheet.Cells.MaxRow;
            int col = sheet.Cells.MaxColumn;

            if (0 >= row || 0 >= col)
                return tags;

            Cell cell = null;
            string cellValue = string.Empty;
            Regex regex = null;
            MatchCollection matches = null;

            int indexOf = -1;
            string[] propertyArray = null;
            string propertyTemp = string.Empty;
            string propertyItem = string.Empty;
            bool isSetType = false;
            ExcelTags excelTags = null;
            for (int r = 0; r <= row; r++)
            {
                for (int c = 0; c <= col; c++)
                {
                    cell = sheet.Cells[r, c];
                    cellValue = cell.StringValue;
                    if (string.IsNullOrWhiteSpace(cellValue))
                        continue;
                    // Lookarounds keep the braces out of the match, and [^{}] stops a match at any
                    // inner brace, so in "{a{b}" only "b" matches.
                    regex = new Regex("(?<={)[^{}]+(?=})");
                    matches = regex.Matches(cellValue);
                    foreach (Match match in matches)
                    {
                        propertyItem = match.Groups[0].Value;
                        if (string.IsNullOrWhiteSpace(propertyItem))
                            continue;
                        propertyItem = propertyItem.Trim();
                        propertyArray = propertyItem.Split('.');

                        //新增逻辑{扶手.车牌号}不包含数据集
                        if (!string.IsNullOrWhiteSpace(propertyItem))
                        {
                            propertyTemp = propertyItem;
                            if (!isSetType) //单项设置类型的时候
                            {
                                // Repeated texts collapse into one tag, since ReplaceCellValue
                                // rewrites every occurrence.
                                excelTags = tags.FirstOrDefault(p => p.RegionName.Equals(propertyTemp));
                                if (null == excelTags)
                                {
                                    excelTags = new ExcelTags();
                                    excelTags.RegionName = propertyTemp;
                                    excelTags.ListTags = new List<string>();
                                    excelTags.SetType = false;
                                    tags.Add(excelTags);
                                }
                            }
                        }
                    }
                }
            }

            return tags;
        }

        /// <summary>
        /// 获取需要替换的标记列表
        /// </summary>
        /// <param name="sheet">工作簿对象</param>
        /// <param name="file">文件名称</param>
        /// <returns></returns>
        public List<ExcelTags> GetExcelTags(Worksheet sheet, string file)
        {
            // Cache files sit beside the template, named by the template path without its
            // extension plus the sheet name; "tpl/Report.xlsx" with sheet "Sheet1" gives
            // "tpl/ReportSheet1.txt" and "tpl/ReportSheet1.db". The path must contain a '.', since
            // LastIndexOf returns -1 otherwise and Substring then throws.
            List<ExcelTags> excelTags = null;
            int index = file.LastIndexOf('.');
            string currentFile = file.Substring(0, index).Trim() + sheet.Name.Trim();
            string tagsFile = currentFile + ".txt";
            string tagsSerialize = currentFile + ".db";
           
            Workbook book = new Workbook(file);
            StreamReader sr = null;
            bool isChanged = false;
            try
            {
                if (File.Exists(tagsFile))
                {
                    sr = new StreamReader(tagsFile);
                    // The text file's first line holds the template's CRC32 from the last
                    // analysis, and any change to the template bytes forces a fresh scan. An empty
                    // text file makes ReadLine return null, and the resulting exception is
                    // rethrown below.
                    string txtCrc32 = sr.ReadLine().Trim();
                    string crc32 = GetCrc32(file);
                    if (txtCrc32.Equals(crc32) && File.Exists(tagsSerialize))
                    {
                        // Deserialize returns null when the XML cannot be read as the list, which
                        // also falls through to a fresh scan.
                        excelTags = (List<ExcelTags>)Deserialize<List<ExcelTags>>(tagsSerialize);
                    }
                }
                if (null == excelTags)
                {
                    excelTags = AnalyseTags(sheet);
                    isChanged = true;
                }

            }
            catch (Exception ex)
            {
                // Only the message survives; the original exception type and stack trace are not
                // carried into the new Exception.
                throw new Exception(ex.Message);
            }
            finally
            {
                if (null != sr)
                {
                    sr.Close();
                    sr.Dispose();
                }
            }
            #region
            // Both cache files are rewritten only after a fresh scan; a cache hit leaves them
            // untouched.
            if (isChanged)
            {
                File.WriteAllText(tagsFile, GetCrc32(file));
                Serialize(excelTags, tagsSerialize);
            }

            return excelTags;
            #endregion
        }

        /// <summary>
        /// 获取需要替换的标记列表(VOUCHER專用)
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="file"></param>
        /// <returns></returns>
        public List<ExcelTags> GetExcelTagsForVoucher(Worksheet sheet, string file)
        {
            // Caches like GetExcelTags and uses the same file names, but the scan uses
            // AnalyseExcelTags. A cache written by either method for a template and sheet is
            // therefore read by the other.
            List<ExcelTags> excelTags = null;
            int index = file.LastIndexOf('.');
            string currentFile = file.Substring(0, index).Trim() + sheet.Name.Trim();
            string tagsFile = currentFile + ".txt";
            string tagsSerialize = currentFile + ".db";

            //打开该模版
            Workbook book = new Workbook(file);
            StreamReader sr = null;
            bool isChanged = false;
            try
            {
                if (File.Exists(tagsFile))
                {
                    sr = new StreamReader(tagsFile);
                    string txtCrc32 = sr.ReadLine().Trim();
                    string crc32 = GetCrc32(file);
                    if (txtCrc32.Equals(crc32) && File.Exists(tagsSerialize))
                    {
                        excelTags = (List<ExcelTags>)Deserialize<List<ExcelTags>>(tagsSerialize);
                    }
                }
                if (null == excelTags)
                {
                    excelTags = AnalyseExcelTags(sheet);
                    isChanged = true;
                }

            }
            catch (Exception ex)
            {
                throw new Exception(ex.Message);
            }
            finally
            {
                if (null != sr)
                {
                    sr.Close();
                    sr.Dispose();
                }
            }
            if (isChanged)
            {
                File.WriteAllText(tagsFile, GetCrc32(file));
                Serialize(excelTags, tagsSerialize);
            }

            return excelTags;
        }

        /// <summary>
        /// 融资凭证替换函数
        /// </summary>
        /// <param name="srcSheet"></param>
        /// <param name="currentSheet"></param>
        /// <param name="startRow"></param>
        /// <param name="exportData"></param>
        /// <param name="listTags"></param>
        /// <param name="primaryKeyName"></param>
        /// <param name="columnDic"></param>
        private void FillCellData(Worksheet srcSheet, Worksheet currentSheet, int startRow, object exportData, List<ExcelTags> listTags, string primaryKeyName, Dictionary<string, string> columnDic, int currStep, double scale)
        {
            // Voucher fill: exportData must be an IList, otherwise nothing is replaced. Each tag
            // is searched across the whole sheet and replaced with a value picked from the list.
            object propertyObj = null;
            PropertyInfo pInfo = null;

            int nStep = 0;
            int iCount = 0;
            IList objList = null;
            // This is the progress share per tag; scale 40 over 8 tags gives 5.
            double baseStep = scale / listTags.Count;
            if (exportData is IList)
            {
                objList = (IList)exportData;
            }
            else
            {
                return;
            }

            Cell prevcell = null;
            foreach (ExcelTags tag in listTags)
            {
                // The sum tag is held back until the other tags in its cells have been replaced
                // with their values.
                if (tag.RegionName.Equals(equal_sign))
                    continue;
                // prevcell is reset so that each tag's search covers the whole sheet.
                prevcell = null;

                // Date tags look like "Period:DATE_Y_M". The part before ':' names a property of
                // the first list element, and the part after picks the output format. IndexOf > 0
                // means DATE_Y must not be at the very start.
                if (tag.RegionName.IndexOf("DATE_Y") > 0)
                {
                    string strSearch = string.Empty;
                    string[] rangeList = tag.RegionName.Split(':');
                    string strKeyName = rangeList[0];
                    string strPK = rangeList[1];
                    object yearValue = GetPropertyValue(objList[0], strKeyName);
                    if (yearValue != null)
                    {
                        DateTime dtDate = new DateTime();
                        string yearMonth = yearValue.ToString();
                        int nYear = 0;
                        int nMonth = 0;
                        // "202403" gives year 2024 and month 3.
                        if (yearMonth.Length == 6)  //yyyyMM
                        {
                            int.TryParse(yearMonth.Substring(0, 4), out nYear);
                            int.TryParse(yearMonth.Substring(4, 2), out nMonth);
                            if (nMonth <= 12)
                                dtDate = new DateTime(nYear, nMonth, 1);
                        }
                        else if (yearMonth.Length == 7) //yyyy-mm
                        {
                            // "2024-03" skips the separator at index 4 and reads month "03".
                            int.TryParse(yearMonth.Substring(0, 4), out nYear);
                            int.TryParse(yearMonth.Substring(5, 2), out nMonth);
                            if (nMonth <= 12)
                                dtDate = new DateTime(nYear, nMonth, 1);
                        }
                        // dtDate keeps its default year 1 when the text is neither 6 nor 7
                        // characters long, so this check leaves the tag unreplaced in that case.
                        if (dtDate.Year > 1000)
                        {
                            if (strPK == "DATE_Y_M")
                            {
                                strSearch = string.Format("{0:yyyy-MM}", dtDate);
                            }
                            else if (strPK == "DATE_Y_M_D")
                            {
                                // The day is always the 1st, so "2024-03" becomes "2024-03-01".
                                strSearch = string.Format("{0:yyyy-MM-dd}", new DateTime(dtDate.Year, dtDate.Month, 1));
                            }
                            else if (strPK == "DATE_Y")
                            {
                                strSearch = string.Format("{0:yyyy}", dtDate);
                            }
                            ReplaceCellValue(currentSheet, strSearch, tag.RegionName, prevcell);
                        }
                    }
                }
                else
                {
                    // For other tags the value comes from GetValue, and a null result blanks the
                    // tag.
                    object cellData = GetValue(tag, objList, primaryKeyName, columnDic);
                    ReplaceCellValue(currentSheet, cellData, tag.RegionName, prevcell);

                    if (null != OnProgressChanged)
                    {
                        nStep = currStep + (int)(baseStep * iCount);
                        OnProgressChanged(nStep, null);
                    }
                }
                // Counted after reporting, so the first tag reports currStep plus zero.
                iCount++;
            }
            // Filled last, as a separate step, so that CalculateFormula in ReplaceCellValue sees
            // the values written by the loop.
            var is1 = listTags.FirstOrDefault(p => p.RegionName == equal_sign);
            if(is1!=null)
            {
                prevcell = null;
                object cellData = GetValue(is1, objList, primaryKeyName, columnDic);
                ReplaceCellValue(currentSheet, cellData, is1.RegionName, prevcell);

                if (null != OnProgressChanged)
                {
                    nStep = currStep + (int)(baseStep * iCount);
                    OnProgressChanged(nStep, null);
                }
            }
        }

        /// <summary>
        /// Returns the value for one voucher tag. For "key:column", it takes the first element
        /// whose primaryKeyName property reads as key, and returns that element's property named by
        /// columnDic[column]. With RegionName "1001:amt", columnDic {"amt": "Amount"} and an
        /// element whose Code is "1001", the result is its Amount. Any other name gives "", or "= "
        /// for sum; an empty list or an empty primaryKeyName gives "".
        /// </summary>
        private object GetValue(ExcelTags excelTags, IList objList, string primaryKeyName, Dictionary<string, string> columnDic)
        {
            object objParam = "";
            foreach (var item in objList)
            {
                if (!string.IsNullOrWhiteSpace(primaryKeyName))
                {
                    string[] rangeList = excelTags.RegionName.Split(':');
                    if (2 == rangeList.Length)
                    {
                        string key = rangeList[0];
                        string columnKey = rangeList[1];
                        object strvalue = GetPropertyValue(item, primaryKeyName);
                        if (strvalue != null)
                        {
                            // Elements with another key are skipped, and elements whose key
                            // property is null also fall through to the next element.
                            if (strvalue.ToString() != key)
                            {
                                continue;
                            }
                            // When the key matches but the column is not mapped, the scan moves on
                            // to later elements.
                            if (columnDic != null && columnDic.Keys.Contains(columnKey))
                            {
                                objParam = GetPropertyValue(item, columnDic[columnKey]);
                                break;
                            }
                        }
                    }
                    else
                    {
                        if (excelTags.RegionName.Equals(equal_sign))
                        {
                            objParam = "= ";////求和场景， 涉及摘要+100+100这类的运算
                            break;
                        }
                        objParam = "";
                        break;
                    }
                }
            }
            return objParam;
        }

        /// <summary>
        /// 根据列头设置替换数据行的特定列替换数据
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="obj"></param>
        /// <param name="excelTags"></param>
        /// <param name="prevcell"></param>
        private void FillCellData(Worksheet sheet, object obj, ExcelTags excelTags, Cell prevcell, string primaryKeyName, Dictionary<string, string> columnDic)
        {
            // Applies one "key:column" tag to a single object. A different key leaves the sheet
            // untouched, a null key property blanks the tag, and a tag without exactly one ':' is
            // blanked. Nothing happens when primaryKeyName is empty.
            if (null == excelTags)
                return;
            object propertyValue = null;
           
            if (!string.IsNullOrWhiteSpace(primaryKeyName))
            {
                string[] rangeList = excelTags.RegionName.Split(':');
                if (2 == rangeList.Length)
                {
                    string key = rangeList[0];
                    string columnKey = rangeList[1];
                    propertyValue = GetPropertyValue(obj, primaryKeyName);
                    object strValue = null;
                    if (propertyValue != null)
                    {
                        if (propertyValue.ToString() != key)
                            return;
                        if (columnDic != null && columnDic.Keys.Contains(columnKey))
                        {
                            strValue = GetPropertyValue(obj, columnDic[columnKey]);
                        }
                    }
                    ReplaceCellValue(sheet, strValue, excelTags.RegionName, prevcell);
                }
                else
                    ReplaceCellValue(sheet, "", excelTags.RegionName, prevcell);
            }
            else
            { }
        }

        /// <summary>
        /// 替换单元格值
        /// </summary>
        /// <param name="sheet">sheet</param>
        /// <param name="objValue">value</param>
        /// <param name="tag">标记</param>
        /// <param name="prevcell">起始替换位置</param>
        private void ReplaceCellValue(Worksheet sheet, object objValue, string tag, Cell prevcell)
        {
            // Rewrites every cell matching "{tag}" after prevcell, swapping the tag for the
            // value's string form; a null value becomes empty text.
            Cell cell;
            string columnTag = tag.Trim();
            columnTag = "{" + columnTag + "}";
            string dataValue = string.Empty;
            if (null != objValue)
            {
                dataValue = Convert.ToString(objValue);
            }

            do
            {
                // The search is case-insensitive and continues from the cell found last, so cells
                // are rewritten in search order until Find returns null.
                cell = sheet.Cells.Find(columnTag, prevcell, new FindOptions() { CaseSensitive = false });
                if (cell == null)
                    return;
                // Any other text in the cell is kept, and SetValue then stores the result as a
                // number when the whole result is numeric.
                string cellValue = cell.StringValue.Replace(columnTag, dataValue);
                SetValue(cell, cellValue);

                string sum = "{sum}";
                // For the sum tag the rewritten text is evaluated as a formula: "{sum}100+200"
                // becomes "= 100+200", and the result, 300, is written back.
                if (columnTag == sum)
                {
                    object result = sheet.CalculateFormula(cell.StringValue);
                    if (result != null)
                    {
                        SetValue(cell, result.ToString());
                    }
                }
                // prevcell moves to the rewritten cell so the next Find starts after it.
                prevcell = cell;
            }
            while (cell != null);
        }

        /// <summary>
        /// Replaces each path in ListTags with the object's value. A null object or null value
        /// becomes an empty string, and a byte array becomes a picture.
        /// </summary>
        private void FillData(Worksheet sheet, object obj, ExcelTags excelTags, Cell prevcell)
        {
            if (excelTags == null || excelTags.ListTags == null || 0 >= excelTags.ListTags.Count)
                return;
            object propertyValue = null;
            foreach (string pInfo in excelTags.ListTags)
            {
                if (null != obj)
                {
                    propertyValue = GetPropertyValue(obj, pInfo);
                }
                if (null == propertyValue)
                    propertyValue = "";
                if (propertyValue is byte[])
                {
                    ReplacePicture(sheet, (byte[])propertyValue, pInfo, excelTags);
                }
                else
                {
                    Replace(sheet, propertyValue, pInfo, excelTags, prevcell);
                }
            }
        }

        /// <summary>
        /// Same steps as the four-argument FillData above.
        /// </summary>
        private void FillData(Worksheet sheet, object obj, Dictionary<string, string> dic, ExcelTags excelTags, Cell prevcell)
        {
            if (excelTags == null || excelTags.ListTags == null || 0 >= excelTags.ListTags.Count)
                return;
            object propertyValue = null;
            foreach (string pInfo in excelTags.ListTags)
            {
                if (null != obj)
                {
                    propertyValue = GetPropertyValue(obj, pInfo);
                }
                if (null == propertyValue)
                    propertyValue = "";
                if (propertyValue is byte[])
                {
                    ReplacePicture(sheet, (byte[])propertyValue, pInfo, excelTags);
                }
                else
                {
                    Replace(sheet, propertyValue, pInfo, excelTags, prevcell);
                }
            }
        }

        /// <summary>
        /// 获取属性值
        /// </summary>
        /// <param name="obj">要获取属性值的对象</param>
        /// <param name="propertyName">属性名称，可传入a.b.c格式</param>
        /// <returns></returns>
        private object GetPropertyValue(object obj, string propertyName)
        {
            // Follows a dotted path one public property at a time, each time using the runtime
            // type of the object reached so far. For example, "Customer.Name" reads Customer and
            // then its Name. A null along the way stops the walk and returns null.
            object propertyValue = null;
            if (string.IsNullOrWhiteSpace(propertyName) || null == obj)
                return propertyValue;
            string[] propertyArray = propertyName.Split('.');
            if (null != obj && null != propertyArray && 0 < propertyArray.Length)
            {
                propertyValue = obj;
                Type objTemp = null;
                foreach (string property in propertyArray)
                {
                    objTemp = propertyValue.GetType();
                    PropertyInfo pInfo = objTemp.GetProperty(property);
                    if (null == pInfo)
                    {
                        // When a path segment is not a public property, the OnReplaceExcelTag
                        // handler supplies the value. Picture tags such as "Photo#" always end up
                        // here, because '#' and '@' cannot be part of a property name.
                        // ExcelTagName carries the name with those suffixes trimmed. If there is
                        // no handler, the object reached so far is returned; if the handler
                        // throws, the error is logged and null is returned.
                        try
                        {
                            if (null != OnReplaceExcelTag)
                            {
                                ReplaceExcelTagEventArgs e = new ReplaceExcelTagEventArgs()
                                {
                                    FullPathTagName = propertyName,
                                    ExcelTagName = property.TrimEnd('#').TrimEnd('@'),
                                    SrcData = obj,
                                    Data = propertyValue
                                };
                                OnReplaceExcelTag(this, e);
                                propertyValue = e.Value;
                            }
                        }
                        catch (Exception ex)
                        {
                            LogHelper.Error(ex);
                            propertyValue = null;
                        }
                        break;
                    }
                    propertyValue = pInfo.GetValue(propertyValue, null);
                    if (null == propertyValue)
                        break;
                    // The conversion uses the declared property type, so a nullable bool or
                    // DateTime property passes through unchanged.
                    switch (pInfo.PropertyType.FullName)
                    {
                        case "System.Boolean":
                            {
                                // true and false become two fixed display strings instead of True
                                // and False.
                                if (Convert.ToBoolean(propertyValue))
                                {
                                    propertyValue = "是";
                                }
                                else
                                {
                                    propertyValue = "否";
                                }
                            } break;
                        case "System.DateTime":
                            {
                                // Dates before year 1000, such as default(DateTime) with year 1,
                                // show as empty text.
                                if (Convert.ToDateTime(propertyValue).Year < 1000)
                                    propertyValue = "";
                            }
                            break;
                        default:
                            break;
                    }
                }
            }
            return propertyValue;
        }

        /// <summary>
        /// 设置值
        /// </summary>
        /// <param name="cell">某个单元格</param>
        /// <param name="value">值</param>
        private void SetValue(Cell cell, string value)
        {
            // Stores a string as an int when it is a whole number, as a double when it has one
            // decimal part, and as text otherwise. "42" becomes 42, "-3.5" becomes -3.5 and "007"
            // becomes 7, while "1e5", ".5" and "3." stay text.
            Regex regex = new Regex(@"^(-?\d+)(\.\d+)?$");
            Regex regexInt = new Regex(@"^(-?\d+)$");

            if (regexInt.IsMatch(value))
            {
                try
                {
                    // A whole number outside the int range, such as "99999999999", makes ToInt32
                    // throw, and the catch stores it as text.
                    int intValue = Convert.ToInt32(value);
                    cell.PutValue(intValue);
                }
                catch (Exception ex)
                {
                    cell.PutValue(value);
                }
            }
            else if (regex.IsMatch(value))
            {
                try
                {
                    double doubleValue = Convert.ToDouble(value);
                    cell.PutValue(doubleValue);
                }
                catch (Exception ex)
                {
                    cell.PutValue(value);
                }
            }
            else
            {
                cell.PutValue(value);
            }
        }

        /// <summary>
        /// 替换指定文本
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="objValue"></param>
        /// <param name="columnTag"></param>
        /// <param name="excelTag"></param>
        /// <param name="prevcell"></param>
        private void Replace(Worksheet sheet, object objValue, string tag, ExcelTags excelTags, Cell prevcell)
        {
            // Region tags are searched as "{Name}" and others as "{Region.Name}", so region
            // "Order" with path "Amount" gives "{Order.Amount}".
            Cell cell;
            string columnTag = tag.Trim();
            if (!excelTags.SetType)
                columnTag = excelTags.RegionName.Trim() + "." + columnTag;
            columnTag = "{" + columnTag + "}";
            string dataValue = string.Empty;
            if (null != objValue)
            {
                dataValue = Convert.ToString(objValue);
            }

            do
            {
                // Same search loop as ReplaceCellValue, starting after prevcell; inside a list
                // region, FillData passes the cell above the current block.
                cell = sheet.Cells.Find(columnTag, prevcell, new FindOptions() { CaseSensitive = false });
                if (cell == null)
                    return;
                string cellValue = cell.StringValue.Replace(columnTag, dataValue);
                SetValue(cell, cellValue);
                prevcell = cell;
            }
            while (cell != null);
        }
        /// <summary>
        /// 替换图片
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="picBuff"></param>
        /// <param name="tag"></param>
        /// <param name="excelTags"></param>
        private void ReplacePicture(Worksheet sheet, byte[] picBuff, string tag, ExcelTags excelTags)
        {
            // The search always starts at the top of the sheet, whatever position FillData was
            // given, and each matching cell gets the same picture.
            Cell prevcell = null;
            Cell cell;
            string columnTag = tag.Trim();
            int currentType = 1;
            #region 获取替换图片的方式
            // The suffix picks the insert mode: "Photo#" fits the cell, "Photo@" uses 100 by 75
            // pixels, and anything else keeps the image's own size. The suffix stays part of the
            // tag text searched for.
            if (columnTag.EndsWith(byCellSizeTag.ToString()))
            {
                currentType = 2;
            }
            else if (columnTag.EndsWith(byFixSizeTag.ToString()))
            {
                currentType = 3;
            }
            #endregion
            if (!excelTags.SetType)
                columnTag = excelTags.RegionName.Trim() + "." + columnTag;
            columnTag = "{" + columnTag + "}";
            string dataValue;
            do
            {
                // Matches cells whose text contains the tag anywhere.
                cell = sheet.Cells.FindStringContains(columnTag, prevcell);
                if (cell == null)
                    return;
                // The tag text is removed from the cell, and whatever else the cell held is kept.
                dataValue = cell.StringValue.Replace(columnTag, string.Empty);

                cell.PutValue(dataValue);
                switch (currentType)
                {
                    case 1:
                        InsertPictureByImageSize(sheet, cell, picBuff);
                        break;
                    case 2:
                        InsertPicture(sheet, cell, picBuff);
                        break;
                    case 3:
                        InsertFixPictrue(sheet, cell, picBuff);
                        break;
                    default:
                        break;
                }

                prevcell = cell;
            }
            while (cell != null);
        }

        /// <summary>
        /// 按原图片尺寸插入图片
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="cell"></param>
        /// <param name="byteImg"></param>
        private void InsertPictureByImageSize(Worksheet sheet, Cell cell, byte[] byteImg)
        {
            // Resizes the cell's row and column to the image size plus 2 pixels and places the
            // picture 1 pixel in at its own size; a 120 by 80 image gives a row of 82 and a column
            // of 122 pixels. Data that Bitmap cannot read throws inside the try, so no picture is
            // added.
            MemoryStream ms = null;
            try
            {
                int width = 100;
                int height = 75;
                ms = new MemoryStream(byteImg);
                Bitmap bitMap = new Bitmap(ms);
                width = bitMap.Width;
                height = bitMap.Height;
                bitMap.Dispose();
                sheet.Cells.SetRowHeightPixel(cell.Row, height + 2);
                sheet.Cells.SetColumnWidthPixel(cell.Column, width + 2);
                int index = sheet.Pictures.Add(cell.Row, cell.Column, ms);
				//为了防止报错改为Shape类型
                ((Shape)sheet.Pictures[index]).Top = 1;
                ((Shape)sheet.Pictures[index]).Left = 1;
                ((Shape)sheet.Pictures[index]).Width = width;
                ((Shape)sheet.Pictures[index]).Height = height;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            finally
            {
                if (null != ms)
                {
                    ms.Close();
                    ms.Dispose();
                }
            }
        }

        /// <summary>
        /// 按单元格大小插入图片
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="cell"></param>
        /// <param name="byteImg"></param>
        private void InsertPicture(Worksheet sheet, Cell cell, byte[] byteImg)
        {
            // Fits the picture inside the cell or merged range, keeping its aspect ratio, and
            // leaves the row and column sizes unchanged. For a 100 by 50 pixel cell and a 200 by
            // 100 image, the limits are 98 by 48. Width first gives 98 by 49; height 49 reaches
            // 48, so height becomes 47 and width 94, and the shape is set to 93 by 46.
            MemoryStream ms = null;
            try
            {
                ms = new MemoryStream(byteImg);
                Bitmap bitMap = new Bitmap(ms);
                //原图片大小
                double width = bitMap.Width;
                double height = bitMap.Height;
                bitMap.Dispose();
                //单元格大小
                double cellWidth = GetWidth(sheet, cell) - 2;
                double cellHeight = GetHeight(sheet, cell) - 2;

                // 调整图片大小
                double newWidth = width;
                double newHaight = height;
                // Wide images are scaled to the cell width first and tall images to the cell
                // height first; the second check then shrinks the other side if it still does not
                // fit.
                if (width >= height)
                {
                    //宽图，ByWith
                    if (width > cellWidth)
                    {
                        newWidth = cellWidth;
                        newHaight = height * (cellWidth / width);//按比例调节
                    }
                    if (newHaight >= cellHeight)
                    {
                        newHaight = cellHeight - 1;
                        newWidth = width * newHaight / height;
                    }
                }
                else
                {
                    //高图，byHeight
                    if (height >= cellHeight)
                    {
                        newHaight = cellHeight - 1;
                        newWidth = width * (newHaight / height);
                    }

                    if (newWidth > cellWidth)
                    {
                        newWidth = cellWidth;
                        newHaight = (height * cellWidth) / width;
                    }
                }

                int index = sheet.Pictures.Add(cell.Row, cell.Column, ms);
				//为了防止报错改为Shape类型
                ((Shape)sheet.Pictures[index]).Top = 2;
                ((Shape)sheet.Pictures[index]).Left = 2;
                ((Shape)sheet.Pictures[index]).Width = (int)newWidth - 1;
                ((Shape)sheet.Pictures[index]).Height = (int)newHaight - 1;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            finally
            {
                if (null != ms)
                {
                    ms.Close();
                    ms.Dispose();
                }
            }
        }

        /// <summary>
        /// 插入固定大小图片
        /// </summary>
        /// <param name="sheet"></param>
        /// <param name="cell"></param>
        /// <param name="byteImg"></param>
        private void InsertFixPictrue(Worksheet sheet, Cell cell, byte[] byteImg)
        {
            // The picture is always 100 by 75 pixels regardless of the image, with the row and
            // column set to 77 and 102 pixels.
            MemoryStream ms = null;
            try
            {
                int width = 100;
                int height = 75;
                ms = new MemoryStream(byteImg);
                sheet.Cells.SetRowHeightPixel(cell.Row, height + 2);
                sheet.Cells.SetColumnWidthPixel(cell.Column, width + 2);
                int index = sheet.Pictures.Add(cell.Row, cell.Column, ms);
				//为了防止报错改为Shape类型
                ((Shape)sheet.Pictures[index]).Top = 1;
                ((Shape)sheet.Pictures[index]).Left = 1;
                ((Shape)sheet.Pictures[index]).Width = width;
                ((Shape)sheet.Pictures[index]).Height = height;
            }
            catch (Exception ex)
            {
                LogHelper.Error(ex);
            }
            finally
            {
                if (null != ms)
                {
                    ms.Close();
                    ms.Dispose();
                }
            }
        }

        /// <summary>
        /// Width in pixels of the cell, or of all columns of its merged range; three merged columns
        /// of 64 pixels give 192.
        /// </summary>
        private int GetWidth(Worksheet sheet, Cell cell)
        {
            int currentColumn = cell.Column;
            int width = sheet.Cells.GetColumnWidthPixel(currentColumn);
            if (cell.IsMerged)
            {
                Aspose.Cells.Range range = cell.GetMergedRange();
                if (null == range)
                    return width;
                for (int i = 1; i < range.ColumnCount; i++)
                {
                    width += sheet.Cells.GetColumnWidthPixel(currentColumn + i);
                }
            }
            return width;
        }

        /// <summary>
        /// Height in pixels of the cell's row, or the sum over all rows of its merged range.
        /// </summary>
        private int GetHeight(Worksheet sheet, Cell cell)
        {
            int currentRow = cell.Row;
            int width = sheet.Cells.GetRowHeightPixel(currentRow);
            if (cell.IsMerged)
            {
                Aspose.Cells.Range range = cell.GetMergedRange();
                if (null == range)
                    return width;
                for (int i = 1; i < range.RowCount; i++)
                {
                    width += sheet.Cells.GetRowHeightPixel(currentRow + i);
                }
            }
            return width;
        }

        /// <summary>
        /// 获取文件Crc32
        /// </summary>
        /// <param name="file"></param>
        /// <returns></returns>
        private string GetCrc32(string file)
        {
            // CRC32 over the whole file, returned in decimal, in the same form stored as the first
            // line of the tags text file.
            Crc32 crc32 = new Crc32();
            crc32.Update(File.ReadAllBytes(file));
            return crc32.Value.ToString();
        }

        /// <summary>
        /// 序列化
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="filepath"></param>
        private void Serialize(object obj, string filepath)
        {
            // Creates the target directory when it is missing, then writes the object as XML with
            // XmlSerializer, overwriting any existing file.
            string directpath = Path.GetDirectoryName(filepath);
            if (!Directory.Exists(directpath))
                Directory.CreateDirectory(directpath);

            XmlSerializer xmlSerializer = new XmlSerializer(obj.GetType());

            FileStream fs = new FileStream(filepath, FileMode.Create, FileAccess.Write);

            xmlSerializer.Serialize(fs, obj);

            fs.Close();
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="filepath"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private object Deserialize(string filepath, Type type)
        {
            // DTD processing is prohibited and no XmlResolver is set, so the reader does not
            // resolve external entities. An InvalidOperationException from XmlSerializer, which is
            // how unreadable or mismatched content surfaces, gives null; other exceptions
            // propagate.
            XmlSerializer xmlSerializer = new XmlSerializer(type);
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.DtdProcessing = DtdProcessing.Prohibit;
            settings.XmlResolver = null;

            FileStream fs = new FileStream(filepath, FileMode.Open, FileAccess.Read);

            object obj = null;
            try
            {
                obj = xmlSerializer.Deserialize(XmlReader.Create(fs, settings));
            }
            catch (InvalidOperationException)
            {
                obj = null;
            }

            fs.Close();
            return obj;
        }

        /// <summary>
        /// 反序列化
        /// </summary>
        /// <param name="filepath"></param>
        /// <returns></returns>
        private T Deserialize<T>(string filepath)
        {
            // A null result casts to null for reference types such as List<ExcelTags>.
            object obj = Deserialize(filepath, typeof(T));
            return (T)obj;
        }

        #endregion 加载模版
    }
}
