using System.Drawing;
using System.Windows.Forms;
using TelreLio.Common;

namespace TelreLio.Forms
{
    /// <summary>
    /// The borderless base of the program's windows; _Language is the language the window shows.
    /// </summary>
    public class BaseForm : Form
    {
        protected string _Language;

        public BaseForm()
        {
            FormBorderStyle = FormBorderStyle.None;
            _Language = CommonAuth.Language;
        }

        /// <summary>
        /// The text for the current language (CommonAuth.Language): EN, SC or else TC.
        /// </summary>
        public static string LanguageText(string en, string sc, string tc)
        {
            if (CommonAuth.Language == EnumType.Language.EN.ToString())
                return en;
            if (CommonAuth.Language == EnumType.Language.SC.ToString())
                return sc;
            return tc;
        }

        /// <summary>
        /// Sets up a small window: white, centred on the screen, out of the taskbar, with the title strip.
        /// </summary>
        protected void SetUpSmallWindow(string title, int width, int height)
        {
            Text = title;
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(width, height);
            BackColor = Color.White;
            ShowInTaskbar = false;
            TopMost = CommonAuth.TopMost;
            AddTitleBar(title);
        }

        protected Label AddLabel(string text, int left, int top, int width)
        {
            Label label = new Label();
            label.Text = text;
            label.SetBounds(left, top, width, 20);
            Controls.Add(label);
            return label;
        }

        protected Button AddButton(string name, string text, int left, int top, int width, DialogResult result)
        {
            Button button = new Button();
            button.Name = name;
            button.Text = text;
            button.DialogResult = result;
            button.SetBounds(left, top, width, 28);
            Controls.Add(button);
            return button;
        }

        /// <summary>
        /// The blue title strip of the small windows.
        /// </summary>
        protected Label AddTitleBar(string title)
        {
            Label bar = new Label();
            bar.Text = title;
            bar.Dock = DockStyle.Top;
            bar.Height = 32;
            bar.TextAlign = ContentAlignment.MiddleLeft;
            bar.Padding = new Padding(10, 0, 0, 0);
            bar.BackColor = ColorTranslator.FromHtml("#2e82b7");
            bar.ForeColor = Color.White;
            Controls.Add(bar);
            return bar;
        }
    }
}
