// Stand-in for Aspose.Cells (a paid library, not served here), with only the members Dratelor.ThreeApp.Common's
// ExcelSmartMarkers calls. Workbooks, sheets, rows, cells, merged ranges, pictures and formulas are handed on to
// EPPlus 4.5.3.3 (xlsx); SheetRender.ToPrinter is a plain stand-in for the printer. Row and column indexes are
// zero-based here, as ExcelSmartMarkers uses them, and one-based in EPPlus.
using System;
using System.Collections.Generic;
using System.IO;
using OfficeOpenXml;

namespace Aspose.Cells
{
    public class Workbook
    {
        internal readonly ExcelPackage Package;
        readonly WorksheetCollection worksheets;

        /// <summary>a new workbook with one empty sheet, Sheet1</summary>
        public Workbook()
        {
            Package = new ExcelPackage();
            worksheets = new WorksheetCollection(this);
            worksheets.Add("Sheet1");
        }

        /// <summary>opens an xlsx file</summary>
        public Workbook(string file)
        {
            if (!File.Exists(file))
                throw new FileNotFoundException("Workbook file not found", file);
            Package = new ExcelPackage(new FileInfo(file));
            worksheets = new WorksheetCollection(this);
            foreach (ExcelWorksheet ws in Package.Workbook.Worksheets)
                worksheets.Items.Add(new Worksheet(this, ws));
        }

        public WorksheetCollection Worksheets { get { return worksheets; } }

        /// <summary>calculates every formula of the workbook and keeps the results as the cells' values</summary>
        public void CalculateFormula()
        {
            Package.Workbook.Calculate();
        }

        public void Save(string file)
        {
            Package.SaveAs(new FileInfo(file));
        }
    }

    public class WorksheetCollection
    {
        readonly Workbook book;
        internal readonly List<Worksheet> Items = new List<Worksheet>();

        internal WorksheetCollection(Workbook book)
        {
            this.book = book;
        }

        public Worksheet this[int index] { get { return Items[index]; } }

        public int Count { get { return Items.Count; } }

        /// <summary>adds an empty sheet with a free name (Sheet2, Sheet3...) and returns its index</summary>
        public int Add()
        {
            int n = Items.Count + 1;
            while (book.Package.Workbook.Worksheets[("Sheet" + n)] != null)
                n++;
            Add("Sheet" + n);
            return Items.Count - 1;
        }

        public Worksheet Add(string name)
        {
            Worksheet sheet = new Worksheet(book, book.Package.Workbook.Worksheets.Add(name));
            Items.Add(sheet);
            return sheet;
        }

        public void Clear()
        {
            foreach (Worksheet sheet in Items)
                book.Package.Workbook.Worksheets.Delete(sheet.Ws);
            Items.Clear();
        }
    }
}
