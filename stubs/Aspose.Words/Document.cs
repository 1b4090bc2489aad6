// Stand-in for Aspose.Words (a paid library, not served here), with only the members Dratelor.ThreeApp.Common's
// WordHelper calls. A document loaded from a Word or RTF file is converted to PDF by Debian's LibreOffice
// (soffice --headless --convert-to pdf); a document built with DocumentBuilder (one image per page) is drawn
// into a PDF with PDFsharp.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;
using Aspose.Words.Drawing;
using PdfSharp.Drawing;
using PdfSharp.Pdf;

namespace Aspose.Words
{
    public enum LoadFormat { Rtf }

    public enum SaveFormat { Pdf }

    public enum BreakType { SectionBreakNewPage }

    public class LoadOptions
    {
        public LoadFormat LoadFormat { get; set; }
    }

    public class PageSetup
    {
        /// <summary>points; a new document's page is Letter, 612 x 792</summary>
        public double PageWidth { get; set; } = 612;
        public double PageHeight { get; set; } = 792;
    }

    public static class ConvertUtil
    {
        public static double PixelToPoint(double pixels, double resolution)
        {
            return pixels * 72 / resolution;
        }
    }

    public class Document
    {
        /// <summary>the Word/RTF file this document was loaded from, or null for a built one</summary>
        string source;
        string sourceExt;
        internal readonly List<Section> Sections = new List<Section> { new Section() };

        public Document()
        {
        }

        public Document(string fileName)
        {
            if (!File.Exists(fileName))
                throw new FileNotFoundException("Document file not found", fileName);
            source = fileName;
        }

        public Document(Stream stream, LoadOptions loadOptions)
        {
            // the stream's content (RTF, the one load format called) is kept in a file for the converter
            sourceExt = ".rtf";
            source = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + sourceExt);
            using (FileStream fs = File.Create(source))
                stream.CopyTo(fs);
        }

        public void Save(string fileName)
        {
            if (!".pdf".Equals(Path.GetExtension(fileName), StringComparison.OrdinalIgnoreCase))
                throw new NotSupportedException("Only PDF output is supported: " + fileName);
            Save(fileName, SaveFormat.Pdf);
        }

        public void Save(string fileName, SaveFormat format)
        {
            if (source != null)
                ConvertWithLibreOffice(fileName);
            else
                DrawPages(fileName);
        }

        void ConvertWithLibreOffice(string fileName)
        {
            string outDir = Path.Combine(Path.GetTempPath(), "aspose-words-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(outDir);
            try
            {
                // its own profile folder, so it runs beside any other soffice
                ProcessStartInfo psi = new ProcessStartInfo("soffice",
                    string.Format("-env:UserInstallation=file://{0} --headless --convert-to pdf --outdir \"{1}\" \"{2}\"",
                        Path.Combine(outDir, "profile"), outDir, Path.GetFullPath(source)))
                {
                    UseShellExecute = false,
                    RedirectStandardOutput = true,
                    RedirectStandardError = true
                };
                string err;
                using (Process p = Process.Start(psi))
                {
                    p.StandardOutput.ReadToEnd();
                    err = p.StandardError.ReadToEnd();
                    p.WaitForExit();
                }
                string pdf = Path.Combine(outDir, Path.GetFileNameWithoutExtension(source) + ".pdf");
                if (!File.Exists(pdf))
                    throw new InvalidOperationException("soffice could not convert " + source + ": " + err);
                File.Copy(pdf, fileName, true);
            }
            finally
            {
                Directory.Delete(outDir, true);
                if (sourceExt != null)
                    File.Delete(source);
            }
        }

        void DrawPages(string fileName)
        {
            using (PdfDocument pdf = new PdfDocument())
            {
                foreach (Section section in Sections)
                {
                    PdfPage page = pdf.AddPage();
                    page.Width = XUnit.FromPoint(section.PageSetup.PageWidth);
                    page.Height = XUnit.FromPoint(section.PageSetup.PageHeight);
                    using (XGraphics gfx = XGraphics.FromPdfPage(page))
                    {
                        foreach (Placed img in section.Images)
                        {
                            using (MemoryStream ms = new MemoryStream(img.Png))
                            using (XImage x = XImage.FromStream(ms))
                                gfx.DrawImage(x, img.Left, img.Top, img.Width, img.Height);
                        }
                    }
                }
                pdf.Save(fileName);
            }
        }
    }

    internal class Section
    {
        public PageSetup PageSetup = new PageSetup();
        public List<Placed> Images = new List<Placed>();
    }

    internal class Placed
    {
        public byte[] Png;
        public double Left, Top, Width, Height;
    }

    public class DocumentBuilder
    {
        readonly Document doc;

        public DocumentBuilder(Document doc)
        {
            this.doc = doc;
        }

        Section Current { get { return doc.Sections[doc.Sections.Count - 1]; } }

        /// <summary>the page setup of the section being written</summary>
        public PageSetup PageSetup { get { return Current.PageSetup; } }

        public void InsertBreak(BreakType breakType)
        {
            // a new section on a new page, with the page size of the one before
            Section s = new Section();
            s.PageSetup.PageWidth = Current.PageSetup.PageWidth;
            s.PageSetup.PageHeight = Current.PageSetup.PageHeight;
            doc.Sections.Add(s);
        }

        /// <summary>places the image's active frame at left/top (points, from the page) with the given size</summary>
        public void InsertImage(Image image, RelativeHorizontalPosition horzPos, double left,
            RelativeVerticalPosition vertPos, double top, double width, double height, WrapType wrapType)
        {
            // the frame is copied now onto white as 24-bit RGB, which PDFsharp draws
            using (Bitmap frame = new Bitmap(image.Width, image.Height, PixelFormat.Format24bppRgb))
            using (MemoryStream ms = new MemoryStream())
            {
                using (Graphics g = Graphics.FromImage(frame))
                {
                    g.Clear(Color.White);
                    g.DrawImage(image, 0, 0, image.Width, image.Height);
                }
                frame.Save(ms, ImageFormat.Png);
                Current.Images.Add(new Placed { Png = ms.ToArray(), Left = left, Top = top, Width = width, Height = height });
            }
        }
    }
}

namespace Aspose.Words.Drawing
{
    public enum RelativeHorizontalPosition { Page }

    public enum RelativeVerticalPosition { Page }

    public enum WrapType { None }
}
