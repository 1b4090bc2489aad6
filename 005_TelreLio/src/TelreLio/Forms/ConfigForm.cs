/*
 * Fills the controls from the current CommonAuth values, repairing any value that is out of range.
 * Save then copies the controls back into CommonAuth, writes each value to the config ini and
 * closes the dialog with OK. Cancel or Escape closes it without changing anything.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using TelreLio.Common;

namespace TelreLio.Forms
{
    /// <summary>
    /// The settings dialog: the five [LoginWindow] settings of user.ini that Program.IniData reads
    /// (DefaultFontSize, AutoUpdate, TopMost, SearchDate, Notice). Save writes them and sets
    /// CommonAuth, so they apply without a restart.
    /// </summary>
    public class ConfigForm : BaseForm
    {
        /// <summary>
        /// These are the stored values, in the same order as the combo items, so one index serves
        /// both: index 1 stands for Medium and is saved as "mid".
        /// </summary>
        private static readonly string[] fontSizes = { "min", "mid", "max" };
        private ComboBox cbFontSize = new ComboBox();
        private CheckBox chkAutoUpdate = new CheckBox();
        private CheckBox chkTopMost = new CheckBox();
        private NumericUpDown numSearchDate = new NumericUpDown();
        private CheckBox chkNotice = new CheckBox();
        private Button btnSave;
        private Button btnCancel;

        public ConfigForm()
        {
            SetUpSmallWindow(LanguageText("Settings", "设置", "設置"), 340, 270);

            AddLabel(LanguageText("Font size", "字体大小", "字體大小"), 20, 50, 135);
            cbFontSize.Name = "cbFontSize";
            cbFontSize.DropDownStyle = ComboBoxStyle.DropDownList;
            cbFontSize.Items.AddRange(new object[] {
                LanguageText("Small", "小", "小"), LanguageText("Medium", "中", "中"), LanguageText("Large", "大", "大") });
            cbFontSize.SetBounds(160, 47, 150, 24);
            // IndexOf returns -1 for an unknown or missing FontSize, and Math.Max turns that into
            // 0, which selects Small. The selected index is therefore always 0 to 2, which
            // btnSave_Click depends on.
            cbFontSize.SelectedIndex = Math.Max(0, Array.IndexOf(fontSizes, CommonAuth.FontSize));
            Controls.Add(cbFontSize);

            AddLabel(LanguageText("Search days", "搜索天数", "搜索天數"), 20, 85, 135);
            numSearchDate.Name = "numSearchDate";
            numSearchDate.Minimum = 1;
            numSearchDate.Maximum = 3650;
            numSearchDate.SetBounds(160, 82, 150, 24);
            int days;
            // Text that does not parse, or lies outside 1 to 3650, becomes 30. For example, "90"
            // gives 90, while "0" or "abc" gives 30.
            numSearchDate.Value = int.TryParse(CommonAuth.SearchDays, out days) && days >= 1 && days <= 3650 ? days : 30;
            Controls.Add(numSearchDate);

            AddCheck(chkAutoUpdate, "chkAutoUpdate", LanguageText("Check for updates at start", "启动时检测更新", "啟動時檢測更新"), 120, CommonAuth.AutoUpdate);
            AddCheck(chkTopMost, "chkTopMost", LanguageText("Keep the window on top", "窗口置顶", "窗口置頂"), 150, CommonAuth.TopMost);
            AddCheck(chkNotice, "chkNotice", LanguageText("Sound for new items", "新消息声音提示", "新消息聲音提示"), 180, CommonAuth.NoticeVoice);

            // DialogResult.None keeps the window open when Save is clicked. Only a successful
            // btnSave_Click sets OK and closes the dialog.
            btnSave = AddButton("btnSave", LanguageText("Save", "保存", "保存"), 140, 225, 80, DialogResult.None);
            btnSave.Click += new EventHandler(btnSave_Click);
            btnCancel = AddButton("btnCancel", LanguageText("Cancel", "取消", "取消"), 235, 225, 80, DialogResult.Cancel);
            // Enter runs Save and Escape cancels.
            AcceptButton = btnSave;
            CancelButton = btnCancel;
        }

        private void AddCheck(CheckBox box, string name, string text, int top, bool value)
        {
            box.Name = name;
            box.Text = text;
            box.Checked = value;
            box.SetBounds(20, top, 300, 24);
            Controls.Add(box);
        }

        private void btnSave_Click(object sender, EventArgs e)
        {
            try
            {
                IniFile ini = new IniFile(Constants.INI_CONFIG_PATH);
                CommonAuth.FontSize = fontSizes[cbFontSize.SelectedIndex];
                // The "0" format writes the whole number as plain text, so 30 is stored as "30".
                CommonAuth.SearchDays = numSearchDate.Value.ToString("0");
                CommonAuth.AutoUpdate = chkAutoUpdate.Checked;
                CommonAuth.TopMost = chkTopMost.Checked;
                CommonAuth.NoticeVoice = chkNotice.Checked;
                ini.IniWriteValue("LoginWindow", "DefaultFontSize", CommonAuth.FontSize);
                ini.IniWriteValue("LoginWindow", "SearchDate", CommonAuth.SearchDays);
                // The three flags are stored as Y or N.
                ini.IniWriteValue("LoginWindow", "AutoUpdate", CommonAuth.AutoUpdate ? "Y" : "N");
                ini.IniWriteValue("LoginWindow", "TopMost", CommonAuth.TopMost ? "Y" : "N");
                ini.IniWriteValue("LoginWindow", "Notice", CommonAuth.NoticeVoice ? "Y" : "N");
                DialogResult = DialogResult.OK;
            }
            catch (Exception ex)
            {
                // DialogResult stays unset here, so after the error is logged and shown the dialog
                // remains open for another try.
                Logs.WriteLog(ex);
                Msg.ShowException(ex);
            }
        }
    }
}
