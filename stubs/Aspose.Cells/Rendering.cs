// Part of the Aspose.Cells stand-in (see Workbook.cs): pictures over EPPlus drawings, and SheetRender, whose
// ToPrinter is a plain stand-in for a printer (none here): it writes the sheet's text, row by row, to
// SheetRender.out in the temp folder, the printer's name on the first line.
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text;
using OfficeOpenXml;
using OfficeOpenXml.Drawing;

namespace Aspose.Cells.Rendering
{
    public class ImageOrPrintOptions
    {
        public ImageFormat ImageFormat { get; set; }
        public bool OnePagePerSheet { get; set; }
        public PrintingPageType PrintingPage { get; set; }
        public bool IsCellAutoFit { get; set; }
    }

    public class SheetRender
    {
        readonly Worksheet sheet;

        /// <summary>the image options do not change what this text printer writes</summary>
        public SheetRender(Worksheet worksheet, ImageOrPrintOptions options)
        {
            sheet = worksheet;
        }

        /// <summary>"prints" the sheet's print area (else its used range) as tab-separated text</summary>
        public void ToPrinter(string printerName)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append("printer: ").Append(printerName).Append("\r\n");
            string area = sheet.PageSetup.PrintArea;
            if (area == null && sheet.Ws.Dimension != null)
                area = sheet.Ws.Dimension.Address;
            if (area != null)
            {
                ExcelAddress a = new ExcelAddress(area);
                for (int r = a.Start.Row; r <= a.End.Row; r++)
                {
                    for (int c = a.Start.Column; c <= a.End.Column; c++)
                        sb.Append(c > a.Start.Column ? "\t" : "").Append(sheet.Cells[r - 1, c - 1].StringValue);
                    sb.Append("\r\n");
                }
            }
            File.WriteAllText(Path.Combine(Path.GetTempPath(), "SheetRender.out"), sb.ToString(), Encoding.UTF8);
        }
    }
}

namespace Aspose.Cells.Drawing
{
    public class PictureCollection
    {
        readonly Worksheet sheet;

        internal PictureCollection(Worksheet sheet)
        {
            this.sheet = sheet;
        }

        /// <summary>adds the image in stream at the top left of the cell (zero-based) and returns its index</summary>
        public int Add(int upperLeftRow, int upperLeftColumn, Stream stream)
        {
            if (stream.CanSeek)
                stream.Position = 0;
            MemoryStream copy = new MemoryStream();
            stream.CopyTo(copy);
            copy.Position = 0;
            Image image = Image.FromStream(copy);
            ExcelPicture pic = sheet.Ws.Drawings.AddPicture("Picture" + Guid.NewGuid().ToString("N"), image);
            pic.SetPosition(upperLeftRow, 0, upperLeftColumn, 0);
            return sheet.Ws.Drawings.Count - 1;
        }

        public Picture this[int index]
        {
            get { return new Picture((ExcelPicture)sheet.Ws.Drawings[index]); }
        }
    }

    /// <summary>a drawing object; Top and Left are pixels from its cell's top left, Width and Height pixels</summary>
    public class Shape
    {
        const int EmuPerPixel = 9525;
        // the size last given to each drawing (EPPlus sets it but does not give it back in pixels)
        static readonly ConditionalWeakTable<ExcelDrawing, int[]> Sizes = new ConditionalWeakTable<ExcelDrawing, int[]>();
        readonly ExcelDrawing drawing;
        readonly int[] size;

        internal Shape(ExcelDrawing drawing, int width, int height)
        {
            this.drawing = drawing;
            size = Sizes.GetValue(drawing, d => new[] { width, height });
        }

        public int Top
        {
            get { return drawing.From.RowOff / EmuPerPixel; }
            set { drawing.SetPosition(drawing.From.Row, value, drawing.From.Column, Left); }
        }

        public int Left
        {
            get { return drawing.From.ColumnOff / EmuPerPixel; }
            set { drawing.SetPosition(drawing.From.Row, Top, drawing.From.Column, value); }
        }

        public int Width
        {
            get { return size[0]; }
            set { size[0] = value; drawing.SetSize(size[0], size[1]); }
        }

        public int Height
        {
            get { return size[1]; }
            set { size[1] = value; drawing.SetSize(size[0], size[1]); }
        }
    }

    public class Picture : Shape
    {
        internal Picture(ExcelPicture picture) : base(picture, picture.Image.Width, picture.Image.Height)
        {
        }
    }
}
