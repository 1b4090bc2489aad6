/*
 * Runs WordHelper's three conversions, each writing a PDF into a temporary directory that the
 * constructor creates and Dispose deletes with all its contents. Open then reads each result with
 * PDFsharp so the tests can check page counts and, for the image, page size.
 */
using System;
using System.IO;
using System.Text;
using Dratelor.ThreeApp.Common.Word;
using PdfSharp.Pdf;
using PdfSharp.Pdf.IO;
using Xunit;

namespace Tests
{
    /// <summary>part 006: WordHelper's three conversions each give a PDF (LibreOffice and PDFsharp behind the stand-in)</summary>
    public class ThreeAppWordTests : IDisposable
    {
        /// <summary>
        /// A new GUID for each instance keeps repeated or parallel runs from sharing output files.
        /// </summary>
        readonly string dir = Path.Combine(Path.GetTempPath(), "threeapp-word-" + Guid.NewGuid().ToString("N"));

        public ThreeAppWordTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        static PdfDocument Open(string pdf)
        {
            Assert.True(File.Exists(pdf), pdf);
            // Import mode is enough because pages are only read. The existence check comes first
            // so that a failure shows the missing path.
            return PdfReader.Open(pdf, PdfDocumentOpenMode.Import);
        }

        [Fact]
        public void WordFileToPdf()
        {
            // The input is two directories above the build output, so this test depends on that
            // folder layout.
            string docx = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "ThreeAppData", "letter.docx");
            string pdf = Path.Combine(dir, "letter.pdf");
            WordHelper.ToPDF(docx, pdf);
            Assert.Equal(1, Open(pdf).PageCount);
        }

        [Fact]
        public void RtfStreamToPdf()
        {
            // The \page control word forces a break, so this text should give two pages.
            MemoryStream rtf = new MemoryStream(Encoding.ASCII.GetBytes(@"{\rtf1\ansi Page one\page Page two\par}"));
            string pdf = Path.Combine(dir, "notice.pdf");
            WordHelper.ToPDF(rtf, pdf);
            Assert.Equal(2, Open(pdf).PageCount);
            Assert.False(rtf.CanRead); // the stream is closed after loading
        }

        [Fact]
        public void ImageToPdfOnePagePerFrame()
        {
            // two frames of 8 x 4 px at 96 dpi: two pages of 6 x 3 pt
            string gif = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "..", "ThreeAppData", "two-frames.gif");
            string pdf = Path.Combine(dir, "scan.pdf");
            WordHelper.HtmlToPDF(gif, pdf);
            PdfDocument doc = Open(pdf);
            Assert.Equal(2, doc.PageCount);
            // Pages[1] is the second frame. 8 px at 96 dpi is 8 × 72 / 96 = 6 pt and 4 px gives 3
            // pt, compared to one decimal place.
            Assert.Equal(6, doc.Pages[1].Width.Point, 1);
            Assert.Equal(3, doc.Pages[1].Height.Point, 1);
        }
    }
}
