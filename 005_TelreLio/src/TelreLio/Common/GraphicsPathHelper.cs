/*
 * Builds a closed GraphicsPath around a rectangle, rounding the corners selected by RoundStyle and
 * keeping the rest square. The caller receives the path and must dispose it. AddArc takes radius
 * as the width and height of the ellipse's bounding box, so the visible corner curve has half that
 * radius: a value of 10 gives a 5 px curve.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

namespace TelreLio.Common
{
    public class GraphicsPathHelper
    {
        /// <summary>
        /// 获取图像路径
        /// </summary>
        /// <param name="rect">矩形范围</param>
        /// <param name="radius">半径</param>
        /// <param name="style">样式</param>
        /// <param name="correction">是否做矫正</param>
        /// <returns></returns>
        public static GraphicsPath CreatePath(Rectangle rect, int radius, RoundStyle style, bool correction)
        {
            GraphicsPath path = new GraphicsPath();
            // Correction pulls the right and bottom edges in by one pixel. With correction on,
            // rect (0, 0, 100, 50) gets its right edge at x = 99 and its bottom at y = 49.
            int fix = correction ? 1 : 0;

            switch (style)
            {
                #region style

                case RoundStyle.None:
                    // The None case uses the rectangle unchanged, so the fix has no effect here.
                    path.AddRectangle(rect);
                    break;
                case RoundStyle.All:
                    // Arcs are added clockwise from the top-left corner (180° to 270°).
                    // GraphicsPath joins consecutive arcs with straight segments, which forms the
                    // flat edges between corners.
                    path.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
                    path.AddArc(rect.Right - radius - fix, rect.Y, radius, radius, 270, 90);
                    path.AddArc(rect.Right - radius - fix, rect.Bottom - radius - fix, radius, radius, 0, 90);
                    path.AddArc(rect.X, rect.Bottom - radius - fix, radius, radius, 90, 90);
                    break;
                case RoundStyle.Left:
                    path.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
                    // The square right side runs between the two left-hand arcs.
                    path.AddLine(rect.Right - fix, rect.Y, rect.Right - fix, rect.Bottom - fix);
                    path.AddArc(rect.X, rect.Bottom - radius - fix, radius, radius, 90, 90);
                    break;
                case RoundStyle.Right:
                    path.AddArc(rect.Right - radius - fix, rect.Y, radius, radius, 270, 90);
                    path.AddArc(rect.Right - radius - fix, rect.Bottom - radius - fix, radius, radius, 0, 90);
                    // After the right-hand arcs, this line draws the square left side from bottom
                    // to top.
                    path.AddLine(rect.X, rect.Bottom - fix, rect.X, rect.Y);
                    break;
                case RoundStyle.Top:
                    path.AddArc(rect.X, rect.Y, radius, radius, 180, 90);
                    path.AddArc(rect.Right - radius - fix, rect.Y, radius, radius, 270, 90);
                    // The bottom edge runs right to left, back toward the start of the top-left
                    // arc.
                    path.AddLine(rect.Right - fix, rect.Bottom - fix, rect.X, rect.Bottom - fix);
                    break;
                case RoundStyle.Bottom:
                    path.AddArc(rect.Right - radius - fix, rect.Bottom - radius - fix, radius, radius, 0, 90);
                    path.AddArc(rect.X, rect.Bottom - radius - fix, radius, radius, 90, 90);
                    // The top edge runs left to right. CloseFigure then joins its end back to the
                    // first arc.
                    path.AddLine(rect.X, rect.Y, rect.Right - fix, rect.Y);
                    break;
                case RoundStyle.BottomLeft:
                    // This is the only arc here. The two lines that follow give the square top and
                    // right sides, and closing the figure supplies the bottom edge.
                    path.AddArc(rect.X, rect.Bottom - radius - fix, radius, radius, 90, 90);
                    path.AddLine(rect.X, rect.Y, rect.Right - fix, rect.Y);
                    path.AddLine(rect.Right - fix, rect.Y, rect.Right - fix, rect.Bottom - fix);
                    break;
                case RoundStyle.BottomRight:
                    path.AddArc(rect.Right - radius - fix, rect.Bottom - radius - fix, radius, radius, 0, 90);
                    // The left and top sides follow the single bottom-right arc.
                    path.AddLine(rect.X, rect.Bottom - fix, rect.X, rect.Y);
                    path.AddLine(rect.X, rect.Y, rect.Right - fix, rect.Y);
                    break;

                #endregion
            }
            // Closing the figure adds a straight segment from the last point to the first, which
            // completes any edge not added explicitly.
            path.CloseFigure();

            return path;
        }
    }
}
