using System;
using System.Drawing;
using System.Media;
using System.Windows.Forms;
using TelreLio.Common;

namespace TelreLio.Forms
{
    /// <summary>
    /// The new-item notice: a small window in the screen's lower right corner with the column's
    /// message and the newest title. In LoadMode.Auto it closes itself after a few seconds; a click
    /// closes it at once. It plays a sound when the Notice setting is on.
    /// </summary>
    public class PromptForm : BaseForm
    {
        private Timer closeTimer;

        private PromptForm(string title, string content)
        {
            Text = title;
            ShowInTaskbar = false;
            TopMost = true;
            BackColor = Color.White;
            StartPosition = FormStartPosition.Manual;
            Size = new Size(300, 140);
            Rectangle area = Screen.PrimaryScreen.WorkingArea;
            Location = new Point(area.Right - Width - 2, area.Bottom - Height - 2);

            Label lbContent = new Label();
            lbContent.Name = "lbContent";
            lbContent.Text = content;
            lbContent.Dock = DockStyle.Fill;
            lbContent.Padding = new Padding(10);
            lbContent.Click += (sender, e) => Close();
            Controls.Add(lbContent);
            AddTitleBar(title).Click += (sender, e) => Close();
        }

        protected override bool ShowWithoutActivation
        {
            get { return true; }
        }

        public static void Show(EnumType.LoadMode mode, string title, string content)
        {
            PromptForm form = new PromptForm(title, content);
            if (mode == EnumType.LoadMode.Auto)
            {
                form.closeTimer = new Timer();
                form.closeTimer.Interval = 8000;
                form.closeTimer.Tick += (sender, e) => form.Close();
                form.closeTimer.Start();
            }
            if (CommonAuth.NoticeVoice)
                SystemSounds.Asterisk.Play();
            form.Show();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            if (closeTimer != null)
                closeTimer.Dispose();
            base.OnFormClosed(e);
        }
    }
}
