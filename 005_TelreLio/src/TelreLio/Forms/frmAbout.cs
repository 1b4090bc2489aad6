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
            Text = LanguageText("About", "关于", "關於");
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(320, 160);
            BackColor = Color.White;
            ShowInTaskbar = false;
            TopMost = CommonAuth.TopMost;

            Label info = new Label();
            info.Name = "lbInfo";
            info.Text = string.Format("{0}\r\n{1} {2}", Application.ProductName, LanguageText("Version", "版本", "版本"), Application.ProductVersion);
            info.TextAlign = ContentAlignment.MiddleCenter;
            info.SetBounds(10, 45, 300, 60);
            Controls.Add(info);
            AddTitleBar(Text);

            Button ok = new Button();
            ok.Name = "btnOK";
            ok.Text = LanguageText("OK", "确定", "確定");
            ok.DialogResult = DialogResult.OK;
            ok.SetBounds(120, 118, 80, 28);
            Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = ok;
        }
    }
}
