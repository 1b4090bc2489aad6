using System.Drawing;

namespace TelreLio.Common
{
    /// <summary>
    /// Draws a skin image stretched over a rectangle, keeping its edges as they are.
    /// </summary>
    public class ImageDrawRect
    {
        /// <summary>
        /// The image holds totalIndex frames side by side; frame index (from 1) is drawn into r.
        /// lr gives the edge widths kept unscaled: lr.Left, lr.Top, lr.Right and lr.Bottom; the
        /// middle parts are stretched.
        /// </summary>
        public static void DrawRect(Graphics g, Bitmap img, Rectangle r, Rectangle lr, int index, int totalIndex)
        {
            if (img == null)
                return;
            int frameWidth = img.Width / totalIndex;
            int x0 = (index - 1) * frameWidth;
            int h = img.Height;
            int left = lr.Left, top = lr.Top, right = lr.Right, bottom = lr.Bottom;
            int[] srcX = { x0, x0 + left, x0 + frameWidth - right, x0 + frameWidth };
            int[] srcY = { 0, top, h - bottom, h };
            int[] dstX = { r.Left, r.Left + left, r.Right - right, r.Right };
            int[] dstY = { r.Top, r.Top + top, r.Bottom - bottom, r.Bottom };
            for (int i = 0; i < 3; i++)
            {
                for (int j = 0; j < 3; j++)
                {
                    Rectangle src = Rectangle.FromLTRB(srcX[j], srcY[i], srcX[j + 1], srcY[i + 1]);
                    Rectangle dst = Rectangle.FromLTRB(dstX[j], dstY[i], dstX[j + 1], dstY[i + 1]);
                    if (src.Width > 0 && src.Height > 0 && dst.Width > 0 && dst.Height > 0)
                        g.DrawImage(img, dst, src, GraphicsUnit.Pixel);
                }
            }
        }
    }
}
