/*
 * Prints the jian-pin code of the text argument, writes that text into a temp folder, zips the
 * folder and logs its byte size through LogHelper.
 */
using System;
using System.IO;
using Dratelor.ThreeApp.Common;
using Dratelor.ThreeApp.Common.PinYin;
using Dratelor.ThreeApp.Common.Zip;

namespace ThreeAppExample
{
    /// <summary>
    /// 示例：拼音检索码、日志、压缩文件夹（part 006, Dratelor.ThreeApp.Common）
    /// </summary>
    class Program
    {
        static void Main(string[] args)
        {
            // BasicConfigurator sends log4net output to the console. It must run before
            // LogHelper.Info, or the final message goes nowhere.
            log4net.Config.BasicConfigurator.Configure(log4net.LogManager.GetRepository(typeof(LogHelper).Assembly));
            string text = args.Length > 0 ? args[0] : "重庆新闻 2026";
            Console.WriteLine("{0}: {1}", text, PinYin.GetJianPinCode(text));

            // The same folder is reused on each run, and news.txt is overwritten each time.
            string folder = Path.Combine(Path.GetTempPath(), "ThreeAppExample");
            Directory.CreateDirectory(folder);
            File.WriteAllText(Path.Combine(folder, "news.txt"), text);
            Compress zip = new Compress();
            zip.Zip(folder);
            LogHelper.Info(string.Format("{0}: {1} bytes, zipped to {0}.zip", folder, zip.SpaceSize(folder)));
        }
    }
}
