/*
 * Appends each exception with a timestamp and its full text to one file per day, creating the Logs
 * folder when needed. A null exception writes nothing, a static lock keeps writers in this process
 * from interleaving, and an IOException is swallowed.
 */
using System;
using System.IO;

namespace TelreLio.Common
{
    /// <summary>
    /// Writes errors to a log file per day under the user's settings folder (Logs/yyyyMMdd.log).
    /// </summary>
    public class Logs
    {
        private static readonly object locker = new object();

        public static void WriteLog(Exception ex)
        {
            if (ex == null)
                return;
            try
            {
                string folder = Path.Combine(Constants.APPDATA_PATH, "Logs");
                lock (locker)
                {
                    Directory.CreateDirectory(folder);
                    // The file name comes from today's date, so the first error after midnight
                    // starts a new file. The format ends each entry with two newlines, which
                    // leaves a blank line between entries.
                    File.AppendAllText(Path.Combine(folder, DateTime.Now.ToString("yyyyMMdd") + ".log"),
                        string.Format("{0:yyyy-MM-dd HH:mm:ss} {1}{2}{2}", DateTime.Now, ex, Environment.NewLine));
                }
            }
            catch (IOException)
            {
            }
        }
    }
}
