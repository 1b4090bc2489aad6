/*
 * Starts the WinForms application: it registers handlers that log unhandled exceptions from UI and
 * non-UI threads, prepares the settings files, then shows the login dialog. IniData copies default
 * ini files from the startup folder into the app data folder when they are missing, then loads the
 * login-window options into CommonAuth. Only after a successful login is MainForm shown and the
 * message loop started. MainForm starts as null, so it must be assigned before that branch shows
 * it.
 */
using System;
using System.Threading;
using System.Windows.Forms;
using System.IO;
using TelreLio.Common;

namespace TelreLio
{
    static class Program
    {
        private static MainForm _mainForm = null;
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            // CatchException sends UI-thread exceptions to the ThreadException event instead of
            // the default error dialog, and it has to be set before any window is created.
            Application.SetUnhandledExceptionMode(UnhandledExceptionMode.CatchException);
            Application.ThreadException += new ThreadExceptionEventHandler(Application_ThreadException);//程序抛出委托捕获并处理异常
            AppDomain.CurrentDomain.UnhandledException += new UnhandledExceptionEventHandler(CurrentDomain_UnhandledException);//程序抛出非UI线程的异常、用户界面线程异常、后台线程异常捕获
            IniData();
            if (frmLogin.Login())
            {
                MainForm.Show();
                // Run is called without a form, so the loop keeps going after windows close and
                // ends only when Application.Exit or ExitThread is called.
                Application.Run();
            }
            else
            {
                Application.Exit();
                return;
            }
            
        }

        private static void CurrentDomain_UnhandledException(object sender, UnhandledExceptionEventArgs e)
        {
            // ExceptionObject is not guaranteed to be an Exception, and in that case err is null
            // when it is logged.
            Exception err = e.ExceptionObject as Exception;
            Logs.WriteLog(err);
        }

        private static void Application_ThreadException(object sender, ThreadExceptionEventArgs e)
        {
            Logs.WriteLog(e.Exception);
        }

        public static MainForm MainForm
        {
            get { return _mainForm; }
            set { _mainForm = value; }
        }
        private static void IniData()
        {
            try
            {
                if (!Directory.Exists(Constants.APPDATA_PATH))
                {
                    Directory.CreateDirectory(Constants.APPDATA_PATH);
                }
                string iniPath = Constants.INI_CONFIG_PATH;
                if (!File.Exists(iniPath))
                {
                    // The overwrite flag is true, but the existence check means the copy only
                    // happens when the target file is absent.
                    File.Copy(Path.Combine(Application.StartupPath, "user.ini"), iniPath,true);
                }
                if (!File.Exists(Constants.INI_UPDATE_PATH))
                {
                    File.Copy(Path.Combine(Application.StartupPath, "update.ini"), Constants.INI_UPDATE_PATH, true);
                }
                if (File.Exists(iniPath))
                {
                    var i = new IniFile(iniPath);

                    var size = i.IniReadValue("LoginWindow", "DefaultFontSize");
                    if (!string.IsNullOrEmpty(size))
                        CommonAuth.FontSize = size;

                    var autoUpdate = i.IniReadValue("LoginWindow", "AutoUpdate");
                    // Only an exact "N" turns the option off, and any other value, including an
                    // empty one, leaves it on.
                    if (autoUpdate.Equals("N"))
                        CommonAuth.AutoUpdate = false;
                    else
                        CommonAuth.AutoUpdate = true;

                    var topMost = i.IniReadValue("LoginWindow", "TopMost");
                    if (topMost.Equals("N"))
                        CommonAuth.TopMost = false;
                    else
                        CommonAuth.TopMost = true;

                    var searchDate = i.IniReadValue("LoginWindow", "SearchDate");
                    if (!string.IsNullOrEmpty(searchDate))
                        CommonAuth.SearchDays = searchDate;

                    var noticeVoice = i.IniReadValue("LoginWindow", "Notice");
                    if (noticeVoice.Equals("N"))
                        CommonAuth.NoticeVoice = false;
                    else
                        CommonAuth.NoticeVoice = true;

                }

            }
            catch (Exception ex)
            {
                // Any failure, such as a missing template file, is logged and startup continues
                // with whatever values CommonAuth already holds.
                Logs.WriteLog(ex);
            }
        }
    }
}
