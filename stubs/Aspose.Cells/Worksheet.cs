// Part of the Aspose.Cells stand-in (see Workbook.cs): the sheet, its page setup and CellsHelper, over EPPlus.
using System;
using Aspose.Cells.Drawing;
using OfficeOpenXml;

namespace Aspose.Cells
{
    public class Worksheet
    {
        internal readonly Workbook Book;
        internal ExcelWorksheet Ws;

        internal Worksheet(Workbook book, ExcelWorksheet ws)
        {
            Book = book;
            Ws = ws;
        }

        public string Name
        {
            get { return Ws.Name; }
            set { Ws.Name = value; }
        }

        public Cells Cells { get { return new Cells(this); } }

        public PageSetup PageSetup { get { return new PageSetup(this); } }

        public PictureCollection Pictures { get { return new PictureCollection(this); } }

        /// <summary>
        /// Makes this sheet a copy of source (cells, styles, merged ranges, sizes, settings, pictures), keeping its
        /// own name and place; source may be in another workbook.
        /// </summary>
        public void Copy(Worksheet source)
        {
            ExcelWorksheets sheets = Book.Package.Workbook.Worksheets;
            string name = Ws.Name;
            ExcelWorksheet copy = sheets.Add("~" + Guid.NewGuid().ToString("N").Substring(0, 20), source.Ws);
            sheets.MoveAfter(copy.Name, name);
            sheets.Delete(Ws);
            copy.Name = name;
            Ws = copy;
        }

        /// <summary>calculates a formula text (a leading '=' is allowed) on this sheet and returns its value</summary>
        public object CalculateFormula(string formula)
        {
            string f = (formula ?? "").Trim();
            if (f.StartsWith("="))
                f = f.Substring(1).Trim();
            return Ws.Calculate(f);
        }
    }

    public class PageSetup
    {
        readonly Worksheet sheet;

        internal PageSetup(Worksheet sheet)
        {
            this.sheet = sheet;
        }

        ExcelPrinterSettings Settings { get { return sheet.Ws.PrinterSettings; } }

        /// <summary>margins in centimetres</summary>
        public double LeftMargin
        {
            get { return (double)Settings.LeftMargin * 2.54; }
            set { Settings.LeftMargin = (decimal)(value / 2.54); }
        }

        public double RightMargin
        {
            get { return (double)Settings.RightMargin * 2.54; }
            set { Settings.RightMargin = (decimal)(value / 2.54); }
        }

        public double TopMargin
        {
            get { return (double)Settings.TopMargin * 2.54; }
            set { Settings.TopMargin = (decimal)(value / 2.54); }
        }

        /// <summary>print scale in percent</summary>
        public int Zoom
        {
            get { return Settings.Scale; }
            set { Settings.Scale = value; }
        }

        /// <summary>the print area as an address such as "A1:F21"; null when none is set</summary>
        public string PrintArea
        {
            get { return Settings.PrintArea == null ? null : Settings.PrintArea.Address; }
            set { Settings.PrintArea = string.IsNullOrEmpty(value) ? null : sheet.Ws.Cells[value]; }
        }
    }

    public static class CellsHelper
    {
        /// <summary>zero-based row and column to a cell name: (20, 5) gives "F21"</summary>
        public static string CellIndexToName(int row, int column)
        {
            return ExcelCellBase.GetAddress(row + 1, column + 1);
        }
    }

    public enum PrintingPageType
    {
        IgnoreBlank
    }
}
