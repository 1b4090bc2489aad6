// Stand-in for AutoUpdate.exe, the product's separate updater program, which is not here.
// It only shows that it was started and with what argument: a line on standard output, the same
// line appended to AutoUpdate.log beside it, and a small window saying so. It updates nothing.
using System;
using System.Drawing;
using System.IO;
using System.Windows.Forms;

namespace AutoUpdate
{
    static class Program
    {
        [STAThread]
        static void Main(string[] args)
        {
            string line = string.Format("AutoUpdate started at {0:yyyy-MM-dd HH:mm:ss}, argument: {1}",
                DateTime.Now, args.Length > 0 ? string.Join(" ", args) : "(none)");
            Console.WriteLine(line);
            File.AppendAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "AutoUpdate.log"), line + Environment.NewLine);

            Form form = new Form { Text = "AutoUpdate", ClientSize = new Size(420, 80), StartPosition = FormStartPosition.CenterScreen };
            form.Controls.Add(new Label { Text = line, Dock = DockStyle.Fill, TextAlign = ContentAlignment.MiddleCenter });
            Application.Run(form);
        }
    }
}
