/*
 * Reads the update address from the user's INI file, then keeps the local updater executable
 * current. Update first sets UPDATE_URL, and getLatestVersion builds its request from it, so the
 * version check only works after that assignment. The local updater's four-part file version is
 * compared as text with the version string fetched from the server. When the two differ, a new
 * copy is downloaded and replaces the old one.
 */
using System;
using System.Text;
using System.IO;
using System.Windows.Forms;
using System.Diagnostics;
using System.Net;

namespace TelreLio.Common
{
    public class Constants
    {
        /// <summary>
        /// Set by Update from the INI's LoginWindow section. The version URL and the download URL
        /// are both built from it.
        /// </summary>
        public static string UPDATE_URL = "";
        public const string UPDATER_EXE_NAME = "AutoUpdate.exe";
        public const string ReleaseConfigFileName = "ReleaseList.xml";

        public const string REMOTE_UPDATER_VERSION_FILE = "UpdaterVerson.txt";

        #region 属性

        public static string APPDATA_PATH
        {
            get
            {
                // Sits under the per-user roaming application data folder; the Create option makes
                // GetFolderPath create that special folder if it is missing.
                return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData, Environment.SpecialFolderOption.Create), "WELVAZO_Market");
            }
        }

        public static string INI_CONFIG_PATH
        {
            get
            {
                return Path.Combine(APPDATA_PATH, "user.ini");
            }
        }

        public static string INI_UPDATE_PATH
        {
            get { return Path.Combine(APPDATA_PATH, "update.ini"); }
        }

        #endregion

        #region 函数

        public static void Update()
        {
            string fileName = Constants.INI_CONFIG_PATH;
            if (File.Exists(fileName))
            {

                IniFile ini = new IniFile(fileName);
                UPDATE_URL = ini.IniReadValue("LoginWindow", "updateUrl");
                string localUpdater = string.Format("{0}{1}", AppDomain.CurrentDomain.BaseDirectory, UPDATER_EXE_NAME);

                // Stays empty when no updater exists, so any non-empty remote version differs and
                // triggers a download.
                string localVersion = string.Empty;
                if (File.Exists(localUpdater))
                {
                    FileVersionInfo fileVersion = FileVersionInfo.GetVersionInfo(localUpdater);
                    localVersion = string.Format("{0}.{1}.{2}.{3}",
                        fileVersion.FileMajorPart,
                        fileVersion.FileMinorPart,
                        fileVersion.FileBuildPart,
                        fileVersion.FilePrivatePart); ;
                }

                string latestVersion = getLatestVersion();
                // A null or empty answer from the server skips the update entirely.
                if (localVersion == latestVersion || string.IsNullOrEmpty(latestVersion))
                    return;


                //下载覆盖:先下载到临时文件,下载失败时本地的更新程序不被删除
                try
                {
                    WebClient myWebclient = new WebClient();
                    string downloadedUpdater = localUpdater + ".tmp";
                    myWebclient.DownloadFile(new Uri(string.Format("{0}/{1}", UPDATE_URL, UPDATER_EXE_NAME)), downloadedUpdater);
                    File.Copy(downloadedUpdater, localUpdater, true);
                    File.Delete(downloadedUpdater);
                }
                catch { }
            }
        }


        private static string getLatestVersion()
        {
            // The version file is expected beside the updater executable under UPDATE_URL.
            string url = string.Format("{0}/{1}", Constants.UPDATE_URL, REMOTE_UPDATER_VERSION_FILE);
            return WebDown.DownHtml(url, Encoding.UTF8);
        }


        #endregion

    }
}
