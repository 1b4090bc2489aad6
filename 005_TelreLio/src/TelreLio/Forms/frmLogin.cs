/*
 * Reads the saved language, builds the login controls in that language and, on Log in, checks the
 * name and password through UserBLL. Only a successful check saves the language, sets the UI
 * culture and creates Program.MainForm. Login() runs the optional update check and then the modal
 * window, and returns true only after a successful check.
 */
using System;
using System.Drawing;
using System.Globalization;
using System.Threading;
using System.Windows.Forms;
using TelreLio.BLL;
using TelreLio.Common;
using TelreLio.Forms;

namespace TelreLio
{
    /// <summary>
    /// The login window: user name, password and language (EN, SC, TC; at first the ini's Language).
    /// A successful login saves the language to the ini and creates Program.MainForm.
    /// </summary>
    public class frmLogin : BaseForm
    {
        /// <summary>
        /// languages, cultures and the cbLanguage items share one order, so the selected index
        /// picks the code and the culture together. For example, index 1 gives SC and "zh-CHS".
        /// </summary>
        private static readonly string[] languages = { EnumType.Language.EN.ToString(), EnumType.Language.SC.ToString(), EnumType.Language.TC.ToString() };
        private static readonly string[] cultures = { "en", "zh-CHS", "zh-CHT" };
        private TextBox txtUser = new TextBox();
        private TextBox txtPassword = new TextBox();
        private ComboBox cbLanguage = new ComboBox();
        private Button btnLogin;
        private Button btnClose;

        public frmLogin()
        {
            Text = "TelreLio";
            StartPosition = FormStartPosition.CenterScreen;
            ClientSize = new Size(360, 250);
            BackColor = Color.White;
            FormBorderStyle = FormBorderStyle.FixedSingle;
            MaximizeBox = false;

            string iniLanguage = CommonFunction.GetIniConfigValue("LoginWindow", "Language");
            // A missing or unknown value falls back to SC. The language is set before any
            // LanguageText call below, but _Language, which the base constructor filled, keeps the
            // earlier value.
            CommonAuth.Language = Array.IndexOf(languages, iniLanguage) > -1 ? iniLanguage : EnumType.Language.SC.ToString();
            AddTitleBar(LanguageText("Log in", "用户登录", "用戶登錄"));

            AddLabel(LanguageText("User", "用户名", "用戶名"), 30, 58, 90);
            txtUser.Name = "txtUser";
            txtUser.SetBounds(120, 55, 210, 24);
            Controls.Add(txtUser);
            AddLabel(LanguageText("Password", "密码", "密碼"), 30, 98, 90);
            txtPassword.Name = "txtPassword";
            txtPassword.PasswordChar = '*';
            txtPassword.SetBounds(120, 95, 210, 24);
            Controls.Add(txtPassword);
            AddLabel(LanguageText("Language", "语言", "語言"), 30, 138, 90);
            cbLanguage.Name = "cbLanguage";
            cbLanguage.DropDownStyle = ComboBoxStyle.DropDownList;
            cbLanguage.Items.AddRange(new object[] { "English", "简体中文", "繁體中文" });
            // The fallback above guarantees a valid index here, never -1.
            cbLanguage.SelectedIndex = Array.IndexOf(languages, CommonAuth.Language);
            cbLanguage.SetBounds(120, 135, 210, 24);
            Controls.Add(cbLanguage);

            btnLogin = AddButton("btnLogin", LanguageText("Log in", "登录", "登錄"), 120, 190, 100, DialogResult.None);
            btnLogin.Click += new EventHandler(btnLogin_Click);
            btnClose = AddButton("btnClose", LanguageText("Close", "关闭", "關閉"), 230, 190, 100, DialogResult.Cancel);
            AcceptButton = btnLogin;
            CancelButton = btnClose;
        }

        private void btnLogin_Click(object sender, EventArgs e)
        {
            try
            {
                int index = cbLanguage.SelectedIndex;
                // The chosen language takes effect before validation, so the warnings below
                // already appear in it, even when the login fails.
                CommonAuth.Language = languages[index];
                string name = txtUser.Text.Trim();
                string password = txtPassword.Text;
                // Only the user name is trimmed, so a name of spaces alone counts as empty.
                if (name == "" || password == "")
                {
                    Msg.Warning(LanguageText("Please enter the user name and the password.", "请输入用户名和密码。", "請輸入用戶名和密碼。"));
                    return;
                }
                Cursor = Cursors.WaitCursor;
                // The call blocks the UI thread under the wait cursor. If it throws, the catch
                // block restores the cursor.
                bool ok = new UserBLL().Login(CommonAuth.Language, name, password);
                Cursor = Cursors.Default;
                if (!ok)
                {
                    Msg.Warning(LanguageText("Login failed: wrong user name or password.", "登录失败：用户名或密码错误。", "登錄失敗：用戶名或密碼錯誤。"));
                    return;
                }
                // The language is saved only after a successful login.
                new IniFile(Constants.INI_CONFIG_PATH).IniWriteValue("LoginWindow", "Language", CommonAuth.Language);
                Thread.CurrentThread.CurrentUICulture = CultureInfo.GetCultureInfo(cultures[index]);
                // MainForm is created before DialogResult closes the window, so a true result from
                // Login() means Program.MainForm is ready.
                Program.MainForm = new MainForm();
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                Cursor = Cursors.Default;
                Logs.WriteLog(ex);
                Msg.ShowException(ex);
            }
        }

        /// <summary>
        /// Shows the login window (after the updater check when AutoUpdate is on); true once a user
        /// has logged in and Program.MainForm is made, false when the window is closed.
        /// </summary>
        public static bool Login()
        {
            // The update check runs before the login window appears.
            if (CommonAuth.AutoUpdate)
                Constants.Update();
            using (frmLogin form = new frmLogin())
            {
                return form.ShowDialog() == DialogResult.OK;
            }
        }
    }
}
