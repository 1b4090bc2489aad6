// Part of the Aspose.Cells stand-in (see Workbook.cs): cells, rows, merged ranges and find, over EPPlus.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using OfficeOpenXml;

namespace Aspose.Cells
{
    public class Cells
    {
        readonly Worksheet sheet;

        internal Cells(Worksheet sheet)
        {
            this.sheet = sheet;
        }

        internal ExcelWorksheet Ws { get { return sheet.Ws; } }

        public Cell this[int row, int column] { get { return new Cell(sheet, row, column); } }

        public Row GetRow(int row)
        {
            return new Row(sheet, row);
        }

        /// <summary>last row holding a value or a format, -1 on an empty sheet</summary>
        public int MaxRow { get { return Ws.Dimension == null ? -1 : Ws.Dimension.End.Row - 1; } }

        public int MaxColumn { get { return Ws.Dimension == null ? -1 : Ws.Dimension.End.Column - 1; } }

        /// <summary>last row holding a value, -1 when none does</summary>
        public int MaxDataRow
        {
            get
            {
                if (Ws.Dimension == null)
                    return -1;
                for (int r = Ws.Dimension.End.Row; r >= 1; r--)
                    for (int c = 1; c <= Ws.Dimension.End.Column; c++)
                        if (Ws.GetValue(r, c) != null)
                            return r - 1;
                return -1;
            }
        }

        /// <summary>removes every cell's value, formula and format, and the merged ranges; column widths stay</summary>
        public void Clear()
        {
            Unmerge(1, int.MaxValue);
            if (Ws.Dimension == null)
                return;
            int columns = Ws.Dimension.End.Column;
            double[] widths = new double[columns + 1];
            for (int c = 1; c <= columns; c++)
                widths[c] = Ws.Column(c).Width;
            Ws.Cells[Ws.Dimension.Address].Clear();
            for (int c = 1; c <= columns; c++)
                Ws.Column(c).Width = widths[c];
        }

        /// <summary>undoes the merged ranges that touch rows first..last (one-based)</summary>
        void Unmerge(int first, int last)
        {
            foreach (string merged in Ws.MergedCells.ToArray())
                if (merged != null && new ExcelAddress(merged).Start.Row <= last && new ExcelAddress(merged).End.Row >= first)
                    Ws.Cells[merged].Merge = false;
        }

        /// <summary>copies rowNumber whole rows (values, formats, merged ranges, heights) from source, also of another workbook</summary>
        public void CopyRows(Cells source, int sourceRowIndex, int destinationRowIndex, int rowNumber)
        {
            if (rowNumber <= 0)
                return;
            ExcelWorksheet src = source.Ws;
            Unmerge(destinationRowIndex + 1, destinationRowIndex + rowNumber);
            if (src.Dimension != null)
            {
                int lastColumn = src.Dimension.End.Column;
                // EPPlus copies the merged ranges of these rows too
                src.Cells[sourceRowIndex + 1, 1, sourceRowIndex + rowNumber, lastColumn].Copy(Ws.Cells[destinationRowIndex + 1, 1]);
            }
            for (int i = 0; i < rowNumber; i++)
                if (src.Row(sourceRowIndex + 1 + i).CustomHeight)
                    Ws.Row(destinationRowIndex + 1 + i).Height = src.Row(sourceRowIndex + 1 + i).Height;
        }

        public void CopyRow(Cells source, int sourceRowIndex, int destinationRowIndex)
        {
            CopyRows(source, sourceRowIndex, destinationRowIndex, 1);
        }

        /// <summary>removes the row; the rows below move up</summary>
        public void DeleteRow(int rowIndex)
        {
            MoveRows(rowIndex + 1, -1);
        }

        /// <summary>inserts an empty row; the row there and those below move down</summary>
        public void InsertRow(int rowIndex)
        {
            MoveRows(rowIndex + 1, 1);
        }

        /// <summary>
        /// Deletes (by -1) or inserts (by 1) the one-based row. The merged ranges are moved here: EPPlus moves them
        /// in its list but not in its index, and could then neither undo them nor keep from writing them twice.
        /// </summary>
        void MoveRows(int row, int by)
        {
            List<ExcelAddress> merges = Ws.MergedCells.Where(m => m != null).Distinct().Select(m => new ExcelAddress(m)).ToList();
            foreach (ExcelAddress a in merges)
                Ws.Cells[a.Address].Merge = false;
            if (by < 0)
                Ws.DeleteRow(row);
            else
                Ws.InsertRow(row, 1);
            foreach (ExcelAddress a in merges)
            {
                int first = a.Start.Row, last = a.End.Row;
                if (by < 0 && first > row) first--;
                if (by < 0 && last >= row) last--;
                if (by > 0 && first >= row) first++;
                if (by > 0 && last >= row) last++;
                if (first < last || (first == last && a.Start.Column < a.End.Column))
                    Ws.Cells[first, a.Start.Column, last, a.End.Column].Merge = true;
            }
        }

        /// <summary>the first cell after previousCell (row by row, null: from A1) whose text contains what</summary>
        public Cell Find(string what, Cell previousCell, FindOptions findOptions)
        {
            bool caseSensitive = findOptions != null && findOptions.CaseSensitive;
            return FindContains(what, previousCell, caseSensitive ? StringComparison.Ordinal : StringComparison.OrdinalIgnoreCase);
        }

        public Cell FindStringContains(string what, Cell previousCell)
        {
            return FindContains(what, previousCell, StringComparison.Ordinal);
        }

        Cell FindContains(string what, Cell previousCell, StringComparison comparison)
        {
            if (Ws.Dimension == null || string.IsNullOrEmpty(what))
                return null;
            int lastRow = Ws.Dimension.End.Row, lastColumn = Ws.Dimension.End.Column;
            int r = previousCell == null ? 1 : previousCell.Row + 1;
            int c = previousCell == null ? 1 : previousCell.Column + 2;
            for (; r <= lastRow; r++, c = 1)
                for (; c <= lastColumn; c++)
                {
                    if (Ws.GetValue(r, c) == null)
                        continue;
                    Cell cell = new Cell(sheet, r - 1, c - 1);
                    if (cell.StringValue.IndexOf(what, comparison) >= 0)
                        return cell;
                }
            return null;
        }

        // Sizes in pixels: a row is 0.75 pt per pixel; a column width counts characters of the workbook's font
        // (mdw pixels each, 7 for Calibri 11), as Excel and EPPlus count them: 64 px is 9.140625.
        public void SetRowHeightPixel(int row, int pixels)
        {
            Ws.Row(row + 1).Height = pixels * 0.75;
        }

        public int GetRowHeightPixel(int row)
        {
            return (int)Math.Round(Ws.Row(row + 1).Height / 0.75);
        }

        public void SetColumnWidthPixel(int column, int pixels)
        {
            decimal mdw = Ws.Workbook.MaxFontWidth;
            Ws.Column(column + 1).Width = (double)(decimal.Truncate(Math.Max(0, pixels) * 256 / mdw) / 256);
        }

        public int GetColumnWidthPixel(int column)
        {
            decimal mdw = Ws.Workbook.MaxFontWidth;
            return (int)decimal.Truncate(((256 * (decimal)Ws.Column(column + 1).Width + decimal.Truncate(128 / mdw)) / 256) * mdw);
        }
    }

    public class Row
    {
        readonly Worksheet sheet;
        readonly int row;

        internal Row(Worksheet sheet, int row)
        {
            this.sheet = sheet;
            this.row = row;
        }

        public Cell this[int column] { get { return new Cell(sheet, row, column); } }
    }

    public class Cell
    {
        readonly Worksheet sheet;
        readonly int row, column;

        internal Cell(Worksheet sheet, int row, int column)
        {
            this.sheet = sheet;
            this.row = row;
            this.column = column;
        }

        public int Row { get { return row; } }

        public int Column { get { return column; } }

        ExcelRange Range { get { return sheet.Ws.Cells[row + 1, column + 1]; } }

        /// <summary>the value as text: strings as they are, numbers and dates as the cell's format shows them</summary>
        public string StringValue
        {
            get
            {
                object v = sheet.Ws.GetValue(row + 1, column + 1);
                if (v == null)
                    return "";
                if (v is string)
                    return (string)v;
                if (v is double || v is int || v is decimal)
                {
                    string format = Range.Style.Numberformat.Format;
                    if (string.IsNullOrEmpty(format) || format == "General")
                        return Convert.ToString(v, CultureInfo.CurrentCulture);
                }
                return Range.Text;
            }
        }

        public void PutValue(int value)
        {
            Range.Value = value;
        }

        public void PutValue(double value)
        {
            Range.Value = value;
        }

        public void PutValue(string value)
        {
            Range.Value = value;
        }

        public bool IsMerged { get { return GetMergedRange() != null; } }

        /// <summary>the merged range holding this cell, or null</summary>
        public Range GetMergedRange()
        {
            foreach (string merged in sheet.Ws.MergedCells)
            {
                if (merged == null)
                    continue;
                ExcelAddress a = new ExcelAddress(merged);
                if (a.Start.Row <= row + 1 && row + 1 <= a.End.Row && a.Start.Column <= column + 1 && column + 1 <= a.End.Column)
                    return new Range(a.End.Row - a.Start.Row + 1, a.End.Column - a.Start.Column + 1);
            }
            return null;
        }
    }

    public class Range
    {
        internal Range(int rowCount, int columnCount)
        {
            RowCount = rowCount;
            ColumnCount = columnCount;
        }

        public int RowCount { get; private set; }

        public int ColumnCount { get; private set; }
    }

    public class FindOptions
    {
        public bool CaseSensitive { get; set; }
    }
}
