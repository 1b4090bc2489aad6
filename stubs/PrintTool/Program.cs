// Stand-in for the dot-matrix printer tools PrintTool\H\Printer.exe (wide paper) and PrintTool\P\Printer.exe
// (narrow paper), which the Common TextPrint starts as: Printer.exe <text file>  <printer key>.
// There is no printer here: the job is "printed" to Printer.out in the text file's folder, the key on the
// first line and the text, as it was read, after it.
using System;
using System.IO;
using System.Text;

namespace PrintTool
{
    class Program
    {
        static int Main(string[] args)
        {
            if (args.Length < 2 || !File.Exists(args[0]))
            {
                Console.Error.WriteLine("usage: Printer.exe <text file> <printer key>");
                return 1;
            }
            string text = File.ReadAllText(args[0], Encoding.Default);
            string job = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(args[0])), "Printer.out");
            File.WriteAllText(job + ".part", args[1] + "\r\n" + text, Encoding.Default);
            File.Copy(job + ".part", job, true);
            File.Delete(job + ".part");
            return 0;
        }
    }
}
