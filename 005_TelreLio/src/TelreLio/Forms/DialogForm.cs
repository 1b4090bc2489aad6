/*
 * Builds a modal message dialog from the MessageBoxEx choices, shows it and disposes it once it
 * closes. The caller reads the result: Yes for the confirm button, No for the cancel button or for
 * Escape when two buttons are shown.
 */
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
            SetUpSmallWindow(title, 380, 170);
            // This overrides the TopMost value that SetUpSmallWindow took from the user's setting,
            // so messages always stay above other windows.
            TopMost = true;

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

            // With two buttons, OK sits at 190 and Cancel at 282. With only one button, OK moves
            // to 282 so it lines up on the right.
            Button ok = AddButton("btnOK", LanguageText("OK", "确定", "確定"), buttons == MessageBoxEx.buttons.OKCancel ? 190 : 282, 128, 80, DialogResult.Yes);
            AcceptButton = ok;
            CancelButton = ok;
            ActiveControl = ok;

            if (buttons == MessageBoxEx.buttons.OKCancel)
            {
                Button cancel = AddButton("btnCancel", LanguageText("Cancel", "取消", "取消"), 282, 128, 80, DialogResult.No);
                CancelButton = cancel;
                // Btn2 has an effect only when a Cancel button exists.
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
