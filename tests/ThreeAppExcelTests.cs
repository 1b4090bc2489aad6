/*
 * Checks ExcelSmartMarkers, which fills xlsx templates from objects, by building templates with
 * EPPlus, exporting and reading the saved cells back. Template turns a list of strings into sheets
 * and rows, Read copies a block of cell values, Png draws a solid image, and Bill gives one order
 * with two items and an empty note list. The tests cover dotted tags, blocks between
 * {#start(list)} and {#end}, picture tags and merged cells. They also cover one sheet per
 * dictionary entry, voucher tags keyed by code, a tag cache beside the template, and print
 * rendering to a job file. Each test instance works in its own temp folder, deleted in Dispose.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using Dratelor.ThreeApp.Common.Excel;
using OfficeOpenXml;
using Xunit;

namespace Tests
{
    /// <summary>part 006: ExcelSmartMarkers fills xlsx templates (Aspose.Cells stand-in over EPPlus)</summary>
    public class ThreeAppExcelTests : IDisposable
    {
        public class Customer { public string Name { get; set; } }
        public class Order { public string No { get; set; } public Customer Customer { get; set; } public byte[] Photo { get; set; } public double Total { get; set; } }
        public class Item { public string Name { get; set; } public int Qty { get; set; } public bool Paid { get; set; } }
        public class Note { public string Text { get; set; } }
        /// <summary>
        /// The root object the tags resolve against: Order.* for single values, Items and Empty as
        /// lists for blocks.
        /// </summary>
        public class BillData { public Order Order { get; set; } public List<Item> Items { get; set; } public List<Note> Empty { get; set; } }
        public class Entry { public string Code { get; set; } public decimal Amount { get; set; } public string Period { get; set; } }

        readonly string dir = Path.Combine(Path.GetTempPath(), "threeapp-excel-" + Guid.NewGuid().ToString("N"));

        public ThreeAppExcelTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        /// <summary>writes an xlsx template: each sheet name is followed by its rows, cells split by '|'</summary>
        string Template(string file, params string[] sheetsAndRows)
        {
            string path = Path.Combine(dir, file);
            using (ExcelPackage p = new ExcelPackage())
            {
                ExcelWorksheet ws = null;
                int r = 0;
                foreach (string s in sheetsAndRows)
                {
                    // A string with no '|' starts a new sheet and resets the counter, so the next
                    // row is row 1. The first string must therefore be a sheet name, since rows
                    // are written to ws.
                    if (!s.Contains("|")) { ws = p.Workbook.Worksheets.Add(s); r = 0; continue; }
                    string[] cells = s.Split('|');
                    r++;
                    // Empty pieces are skipped, so "{#end}||" sets only column A and trailing '|'
                    // just pad the row. Piece c goes to column c + 1 because EPPlus counts from 1.
                    for (int c = 0; c < cells.Length; c++)
                        if (cells[c] != "")
                            ws.Cells[r, c + 1].Value = cells[c];
                }
                p.SaveAs(new FileInfo(path));
            }
            return path;
        }

        /// <summary>
        /// Returns rows × columns values from the sheet's top left, zero-based in the array but
        /// one-based in EPPlus; unset cells read as null.
        /// </summary>
        static object[,] Read(string file, string sheet, int rows, int columns)
        {
            using (ExcelPackage p = new ExcelPackage(new FileInfo(file)))
            {
                ExcelWorksheet ws = p.Workbook.Worksheets[sheet];
                Assert.NotNull(ws);
                object[,] v = new object[rows, columns];
                for (int r = 0; r < rows; r++)
                    for (int c = 0; c < columns; c++)
                        v[r, c] = ws.Cells[r + 1, c + 1].Value;
                return v;
            }
        }

        /// <summary>
        /// Draws a w × h orange image and returns it as PNG bytes; the size matters where a picture
        /// must fit a cell range.
        /// </summary>
        static byte[] Png(int w, int h)
        {
            using (Bitmap b = new Bitmap(w, h, PixelFormat.Format24bppRgb))
            using (MemoryStream ms = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(b))
                    g.Clear(Color.Orange);
                b.Save(ms, ImageFormat.Png);
                return ms.ToArray();
            }
        }

        static BillData Bill()
        {
            // Items give two block rows, one with Paid true and one left false. Empty gives a
            // block with no elements, and Total 12.5 checks that a fraction comes through.
            return new BillData
            {
                Order = new Order { No = "SO-17", Customer = new Customer { Name = "张三" }, Photo = Png(24, 16), Total = 12.5 },
                Items = new List<Item> { new Item { Name = "Pen", Qty = 3, Paid = true }, new Item { Name = "Ink", Qty = 12 } },
                Empty = new List<Note>()
            };
        }

        /// <summary>
        /// Row 1 holds a text with a tag, a nested property and a picture tag, followed by the
        /// Empty block, the Items block and a Total row. The title parameter lets a test change the
        /// template while keeping the same file name.
        /// </summary>
        string BillTemplate(string file = "bill.xlsx", string title = "No: {Order.No}")
        {
            return Template(file, "Bill",
                title + "|{Order.Customer.Name}|{Order.Photo}",
                "{#start(Empty)}||",
                "{Text}|x|",
                "{#end}||",
                "{#start(Items)}||",
                "{Name}|{Qty}|{Paid}",
                "{#end}||",
                "Total|{Order.Total}|");
        }

        [Fact]
        public void ExportFillsTagsBlocksAnEmptyListAndAPicture()
        {
            string save = Path.Combine(dir, "out.xlsx");
            new ExcelSmartMarkers().Export(BillTemplate(), save, 0, 0, Bill());

            // Six rows are read: the header, the single row left by the empty block, two item
            // rows, the total, and a row that must be empty. This shows the nine template rows
            // shrink to five once the {#start} and {#end} rows are removed.
            object[,] v = Read(save, "Bill", 6, 3);
            Assert.Equal("No: SO-17", v[0, 0]);
            Assert.Equal("张三", v[0, 1]);
            // The picture tag's cell becomes an empty string, and the image is placed as a drawing
            // instead.
            Assert.Equal("", v[0, 2]);
            Assert.Equal("", v[1, 0]); // the empty list keeps one body row, its tags cleared
            Assert.Equal("x", v[1, 1]);
            Assert.Equal("Pen", v[2, 0]);
            Assert.Equal(3, Convert.ToInt32(v[2, 1]));
            // A bool is written as one of two fixed texts, 是 for true and 否 for false, not as TRUE
            // or FALSE.
            Assert.Equal("是", v[2, 2]);
            Assert.Equal("Ink", v[3, 0]);
            Assert.Equal(12, Convert.ToInt32(v[3, 1]));
            Assert.Equal("否", v[3, 2]);
            Assert.Equal("Total", v[4, 0]);
            Assert.Equal(12.5, Convert.ToDouble(v[4, 1]));
            Assert.Null(v[5, 0]);
            using (ExcelPackage p = new ExcelPackage(new FileInfo(save)))
            {
                ExcelWorksheet ws = p.Workbook.Worksheets["Bill"];
                Assert.Equal(1, ws.Drawings.Count);
                // Drawing anchors are zero-based: row 0, column 2 is cell C1, where {Order.Photo}
                // stood.
                Assert.Equal(0, ws.Drawings[0].From.Row);
                Assert.Equal(2, ws.Drawings[0].From.Column);
            }
        }

        [Fact]
        public void PictureTagFitsItsMergedCellAndATwoRowBlockKeepsItsMergedRows()
        {
            // Rows: a picture tag with '#' in A1, a blank row 2, and an Items block whose body is
            // {Name} then {Qty}. After them come an end row and an Empty block. A1:B2 is merged to
            // frame the picture, and A4:B4 merges the {Name} row.
            string tmp = Template("merged.xlsx", "M", "{Order.Photo#}||", "||", "{#start(Items)}||", "{Name}||", "{Qty}||", "{#end}||", "end|x|", "{#start(Empty)}||", "{Text}|y|", "{#end}||");
            using (ExcelPackage p = new ExcelPackage(new FileInfo(tmp)))
            {
                p.Workbook.Worksheets["M"].Cells["A1:B2"].Merge = true;
                p.Workbook.Worksheets["M"].Cells["A4:B4"].Merge = true;
                p.Save();
            }
            ExcelSmartMarkers x = new ExcelSmartMarkers();
            // a picture tag with a size suffix gets its bytes from the handler
            x.OnReplaceExcelTag += (sender, e) => { if (e.ExcelTagName == "Photo") e.Value = Png(400, 100); };
            string save = Path.Combine(dir, "merged-out.xlsx");

            x.Export(tmp, save, 0, 0, Bill());

            using (ExcelPackage p = new ExcelPackage(new FileInfo(save)))
            {
                ExcelWorksheet ws = p.Workbook.Worksheets["M"];
                // The {Name} row's merge is repeated on each item's first row, rows 3 and 5, and
                // A4:B4 no longer appears. Null entries in MergedCells are dropped before sorting.
                Assert.Equal(new[] { "A1:B2", "A3:B3", "A5:B5" }, ws.MergedCells.Where(m => m != null).OrderBy(m => m).ToArray());
                // a body of two rows, its tags in the first column; the block after it finds its own rows
                Assert.Equal(new object[] { "Pen", 3, "Ink", 12, "end", "", null }, Enumerable.Range(3, 7).Select(r => ws.Cells[r, 1].Value is double d ? (int)d : ws.Cells[r, 1].Value).ToArray());
                Assert.Equal(1, ws.Drawings.Count);
                // To.Row and To.Column are zero-based, so 1 and 1 mean the image ends no later
                // than cell B2.
                Assert.True(ws.Drawings[0].To.Row <= 1 && ws.Drawings[0].To.Column <= 1, "the picture stays within A1:B2");
            }
        }

        [Fact]
        public void ExportsOneSheetPerDictionaryEntry()
        {
            // Sheet Head is filled from the key 0 entry and sheet Lines from key 1, so each
            // dictionary key picks a sheet by zero-based index.
            string tmp = Template("two.xlsx",
                "Head", "Order|{Order.No}", "By|{Order.Customer.Name}",
                "Lines", "Item|{Line.Name}", "Qty|{Line.Qty}");
            // Each element is an anonymous object with a Line property, so {Line.Name} resolves
            // against it.
            List<object> lines = new List<object> { new { Line = new Item { Name = "Pen", Qty = 3 } }, new { Line = new Item { Name = "Ink", Qty = 5 } } };
            string save = Path.Combine(dir, "two-out.xlsx");

            new ExcelSmartMarkers().Export(tmp, save, new Dictionary<int, object> { { 0, Bill() }, { 1, lines } });

            object[,] head = Read(save, "Head", 2, 2);
            Assert.Equal("SO-17", head[0, 1]);
            Assert.Equal("张三", head[1, 1]);
            // each list element gets its own copy of the template, one blank row between copies
            object[,] v = Read(save, "Lines", 5, 2);
            Assert.Equal("Pen", v[0, 1]);
            Assert.Equal(3, Convert.ToInt32(v[1, 1]));
            // Row 3 is the blank separator: the first copy takes rows 1 to 2, the second rows 4 to
            // 5.
            Assert.Null(v[2, 0]);
            Assert.Equal("Ink", v[3, 1]);
            Assert.Equal(5, Convert.ToInt32(v[4, 1]));
        }

        [Fact]
        public void VoucherExportFillsKeyedTagsDatesAndSum()
        {
            // A {code:field} tag picks the entry whose Code matches and reads the mapped property;
            // 9999 matches none. Period tags print 202403 as 2024-03, 2024 and 2024-03-01, the day
            // filled as 01. {sum} adds the tags listed after it.
            string tmp = Template("voucher.xlsx", "V",
                "{1001:amount}|{1002:amount}|{9999:amount}",
                "{Period:DATE_Y_M}|{Period:DATE_Y}|{Period:DATE_Y_M_D}",
                "{sum}{1001:amount}+{1002:amount}|Code {1002:code}|");
            List<Entry> data = new List<Entry> { new Entry { Code = "1001", Amount = 100m, Period = "202403" }, new Entry { Code = "1002", Amount = 250.5m } };
            string save = Path.Combine(dir, "voucher-out.xlsx");

            // The key property is Code, and the map turns the names used after ':' in tags into
            // properties: amount to Amount, code to Code.
            new ExcelSmartMarkers().ExportVoucher(tmp, save, data, "Code", new Dictionary<string, string> { { "amount", "Amount" }, { "code", "Code" } });

            object[,] v = Read(save, "V", 3, 3);
            Assert.Equal(100, Convert.ToInt32(v[0, 0]));
            Assert.Equal(250.5, Convert.ToDouble(v[0, 1]));
            // A code with no matching entry leaves an empty string in its cell.
            Assert.Equal("", v[0, 2]);
            Assert.Equal("2024-03", v[1, 0]);
            Assert.Equal(2024, Convert.ToInt32(v[1, 1]));
            Assert.Equal("2024-03-01", v[1, 2]);
            // The {sum} cell adds 100 and 250.5 into 350.5.
            Assert.Equal(350.5, Convert.ToDouble(v[2, 0]));
            // Text around a tag is kept, so "Code {1002:code}" becomes "Code 1002".
            Assert.Equal("Code 1002", v[2, 1]);
        }

        [Fact]
        public void TagCacheIsReusedAndRefreshedWhenTheTemplateChanges()
        {
            string tmp = BillTemplate();
            string save = Path.Combine(dir, "out.xlsx");
            new ExcelSmartMarkers().Export(tmp, save, 0, 0, Bill());
            // The cache files are named from the template's name without extension plus the sheet
            // name, bill + Bill, in the template's folder. One is a .txt whose text changes with
            // the template, the other a .db of tags.
            string txt = Path.Combine(dir, "billBill.txt"), db = Path.Combine(dir, "billBill.db");
            Assert.True(File.Exists(txt) && File.Exists(db));
            string crc = File.ReadAllText(txt);

            // an unchanged template takes its tags from the cache: an emptied cache leaves every tag in place
            File.WriteAllText(db, "<?xml version=\"1.0\"?><ArrayOfExcelTags xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:xsd=\"http://www.w3.org/2001/XMLSchema\" />");
            new ExcelSmartMarkers().Export(tmp, save, 0, 0, Bill());
            // The title cell keeps its raw tag, which shows the template was not scanned again.
            Assert.Equal("No: {Order.No}", Read(save, "Bill", 1, 1)[0, 0]);

            // a changed template is read again and the cache written anew
            BillTemplate(title: "Order {Order.No}");
            new ExcelSmartMarkers().Export(tmp, save, 0, 0, Bill());
            Assert.Equal("Order SO-17", Read(save, "Bill", 1, 1)[0, 0]);
            Assert.NotEqual(crc, File.ReadAllText(txt));
            // The rewritten cache lists tags again, Customer.Name among them.
            Assert.Contains("Customer.Name", File.ReadAllText(db));
        }

        [Fact]
        public void PrintViewAndPrintFillTheSheetAndRenderIt()
        {
            string tmp = BillTemplate();
            // Rendering writes its job to SheetRender.out in the temp folder, and the test reads
            // that file.
            string job = Path.Combine(Path.GetTempPath(), "SheetRender.out");
            string view = Path.Combine(dir, "view.xlsx");

            // PrintView saves the filled workbook to view and returns a renderer; ToPrinter with a
            // printer name writes the job file.
            var render = new ExcelSmartMarkers().PrintView(tmp, view, Bill());
            Assert.Equal("No: SO-17", Read(view, "Bill", 1, 1)[0, 0]);
            render.ToPrinter("preview");
            string[] preview = File.ReadAllLines(job);
            Assert.Equal("printer: preview", preview[0]);
            // Index 3 is the first item row, cells joined by tabs, after the printer line, the
            // title row and the empty-block row.
            Assert.Equal("Pen\t3\t是", preview[3]);
            // Six lines are expected: the printer line plus the five filled rows.
            Assert.Equal(6, preview.Length); // the print area runs from A1 to the last used cell

            // Deleting the job makes sure the next lines come from the Print call below.
            File.Delete(job);
            string printed = Path.Combine(dir, "printed.xlsx");
            // Print saves the filled file and writes the job itself in one call.
            new ExcelSmartMarkers().Print(tmp, printed, Bill());
            Assert.True(File.Exists(printed));
            Assert.Contains("Ink\t12\t否", File.ReadAllLines(job));

            // a later sheet of the template
            string two = Template("two-sheets.xlsx", "First", "a|b", "Second", "No|{Order.No}", "By|{Order.Customer.Name}");
            // With 1 as the first number, the template's second sheet, Second, is filled and
            // rendered.
            new ExcelSmartMarkers().PrintView(two, view, 1, 0, Bill());
            Assert.Equal("SO-17", Read(view, "Second", 1, 2)[0, 1]);
            new ExcelSmartMarkers().Print(two, printed, 1, 0, Bill());
            Assert.Contains("By\t张三", File.ReadAllLines(job));
        }
    }
}
