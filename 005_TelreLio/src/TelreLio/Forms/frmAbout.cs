/*
 * A fixed dialog that shows the product name and version, closed by its OK button, Enter or
 * Escape.
 */
using System.Drawing;
using System.Windows.Forms;
using TelreLio.Common;

namespace TelreLio.Forms
{
    /// <summary>
    /// The about dialog: the program's name and version.
    /// </summary>
    public class frmAbout : BaseForm
    {
        public frmAbout()
        {
            SetUpSmallWindow(LanguageText("About", "关于", "關於"), 320, 160);

            Label info = new Label();
            info.Name = "lbInfo";
            // The two lines read from the assembly's product name and version.
            info.Text = string.Format("{0}\r\n{1} {2}", Application.ProductName, LanguageText("Version", "版本", "版本"), Application.ProductVersion);
            info.TextAlign = ContentAlignment.MiddleCenter;
            info.SetBounds(10, 45, 300, 60);
            Controls.Add(info);

            Button ok = AddButton("btnOK", LanguageText("OK", "确定", "確定"), 120, 118, 80, DialogResult.OK);
            AcceptButton = ok;
            CancelButton = ok;
        }
    }
}
