using System.Drawing;
using System.Windows.Forms;
using TelreLio.Common;

namespace TelreLio.Forms
{
    /// <summary>
    /// The program's message box: a title, an icon, the message and one or two buttons. Its confirm
    /// button answers DialogResult.Yes, its cancel button DialogResult.No.
    /// </summary>
    public class DialogForm : BaseForm
    {
        private DialogForm(string title, string msg, MessageBoxEx.buttons buttons, MessageBoxEx.msgType type, MessageBoxEx.msgDefaultBtn defaultBtn)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(380, 170);
            BackColor = Color.White;
            ShowInTaskbar = false;
            TopMost = true;
            AddTitleBar(title);

            PictureBox icon = new PictureBox();
            icon.Image = (type == MessageBoxEx.msgType.Question ? SystemIcons.Question : SystemIcons.Information).ToBitmap();
            icon.SizeMode = PictureBoxSizeMode.Zoom;
            icon.SetBounds(20, 55, 32, 32);
            Controls.Add(icon);

            Label message = new Label();
            message.Name = "lbMessage";
            message.Text = msg;
            message.SetBounds(66, 45, 296, 70);
            message.TextAlign = ContentAlignment.MiddleLeft;
            Controls.Add(message);

            Button ok = new Button();
            ok.Name = "btnOK";
            ok.Text = LanguageText("OK", "确定", "確定");
            ok.DialogResult = DialogResult.Yes;
            ok.SetBounds(buttons == MessageBoxEx.buttons.OKCancel ? 190 : 282, 128, 80, 28);
            Controls.Add(ok);
            AcceptButton = ok;
            CancelButton = ok;
            ActiveControl = ok;

            if (buttons == MessageBoxEx.buttons.OKCancel)
            {
                Button cancel = new Button();
                cancel.Name = "btnCancel";
                cancel.Text = LanguageText("Cancel", "取消", "取消");
                cancel.DialogResult = DialogResult.No;
                cancel.SetBounds(282, 128, 80, 28);
                Controls.Add(cancel);
                CancelButton = cancel;
                if (defaultBtn == MessageBoxEx.msgDefaultBtn.Btn2)
                    ActiveControl = cancel;
            }
        }

        public static DialogResult ShowMsg(string title, string msg, MessageBoxEx.buttons buttons, MessageBoxEx.msgType type, MessageBoxEx.msgDefaultBtn defaultBtn)
        {
            using (DialogForm form = new DialogForm(title, msg, buttons, type, defaultBtn))
            {
                return form.ShowDialog();
            }
        }
    }
}
