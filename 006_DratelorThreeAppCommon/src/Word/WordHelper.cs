/*
 * Uses Aspose.Words to produce documents: a Word file read from disk or an RTF stream is saved as
 * PDF, and HtmlToPDF builds a document from an image file, one frame per page.
 */
using Aspose.Words;
using System.IO;
using System.Drawing;
using System.Drawing.Imaging;
namespace Dratelor.ThreeApp.Common.Word
{
    /// <summary>
    /// Word辅助类
    /// </summary>
    public class WordHelper
    {
        /// <summary>
        /// 读取一个word文件，并转换为pdf文件
        /// </summary>
        /// <param name="srcfile">源文件地址</param>
        /// <param name="desfile">目标文件地址</param>
        public static void ToPDF(string srcfile, string desfile)
        {
            // The input format is detected by Aspose from the file itself.
            Document dc = new Document(srcfile);
            dc.Save(desfile, Aspose.Words.SaveFormat.Pdf);
        }

        /// <summary>
        /// 读取文件流，并转化为pdf文件
        /// </summary>
        /// <param name="stream">要转化文件流</param>
        /// <param name="desfile">目标文件地址</param>
        public static void ToPDF(Stream stream, string desfile)
        {
            LoadOptions loadop = new LoadOptions();
            // The stream is always read as RTF, whatever it contains.
            loadop.LoadFormat = Aspose.Words.LoadFormat.Rtf;
            Document dc = new Aspose.Words.Document(stream, loadop);
            // The caller's stream is closed here, after loading and before saving, so the caller
            // can't reuse it.
            stream.Close();
            dc.Save(desfile, Aspose.Words.SaveFormat.Pdf); ;
        }
             
        /// <summary>
        /// 将图片逐帧转换为文档，每帧一页
        /// </summary>
        /// <param name="inputFileName">要转化的文件</param>
        /// <param name="outputFileName">目标文件</param>
        public static void HtmlToPDF(string inputFileName, string outputFileName)
        {
            Document doc = new Document();
            DocumentBuilder builder = new DocumentBuilder(doc);
            using (System.Drawing.Image imageFile = System.Drawing.Image.FromFile(inputFileName))
            {
                // Frames are counted along the image's first frame dimension, such as the pages of
                // a multi-page TIFF.
                FrameDimension dimension = new FrameDimension(imageFile.FrameDimensionsList[0]);
                int frameCount = imageFile.GetFrameCount(dimension);

                for (int i = 0; i < frameCount; i++)
                {
                    // Each frame after the first starts a new section on a new page, so each frame
                    // gets its own page size.
                    if (i != 0)
                        builder.InsertBreak(BreakType.SectionBreakNewPage);
                    imageFile.SelectActiveFrame(dimension, i);
                    PageSetup ps = builder.PageSetup;
                    // The page matches the frame size, converted from pixels to points at the
                    // image's DPI, e.g. 1200 px at 300 dpi gives 1200 / 300 × 72 = 288 pt.
                    ps.PageWidth = ConvertUtil.PixelToPoint(imageFile.Width, imageFile.HorizontalResolution);
                    ps.PageHeight = ConvertUtil.PixelToPoint(imageFile.Height, imageFile.VerticalResolution);

                    // The active frame is placed at the page's top-left corner, scaled to the full
                    // page and not wrapped with text.
                    builder.InsertImage(imageFile, Aspose.Words.Drawing.RelativeHorizontalPosition.Page, 0,
                         Aspose.Words.Drawing.RelativeVerticalPosition.Page, 0, ps.PageWidth,
                         ps.PageHeight, Aspose.Words.Drawing.WrapType.None);
                }
            }
            // With no format given, Aspose picks the output format from the file extension of
            // outputFileName.
            doc.Save(outputFileName);
        }

    }
}
