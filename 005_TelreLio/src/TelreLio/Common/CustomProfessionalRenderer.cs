using System.Drawing;
using System.Windows.Forms;

namespace TelreLio.Common
{
    /// <summary>
    /// Renderer of the settings menu: no border, the item under the mouse in the orange of the
    /// main window's hover colour.
    /// </summary>
    public class CustomProfessionalRenderer : ToolStripProfessionalRenderer
    {
        protected override void OnRenderToolStripBorder(ToolStripRenderEventArgs e)
        {
        }

        protected override void OnRenderMenuItemBackground(ToolStripItemRenderEventArgs e)
        {
            if (e.Item.Selected && e.Item.Enabled)
            {
                using (SolidBrush brush = new SolidBrush(ColorTranslator.FromHtml("#ff8400")))
                {
                    e.Graphics.FillRectangle(brush, new Rectangle(Point.Empty, e.Item.Size));
                }
            }
            else
            {
                base.OnRenderMenuItemBackground(e);
            }
        }
    }
}
