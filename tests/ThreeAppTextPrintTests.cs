/*
 * Tests two TextPrint classes, aliased CommonTextPrint and PrintTextPrint, that fill a text
 * template from an object's properties and send it to print. Template writes the text in
 * Encoding.Default with CRLF line ends into a per-test temp folder. Printed polls for the job
 * file, reads it, strips BOM characters and deletes it so the next print starts clean. Templates
 * use dotted {prop} tags, _R2 for two decimals, {#ROW} for the row number, and a
 * TABLE_BODY_BEGIN[list] to TABLE_BODY_END block repeated per item. A widths map gives a tag a
 * start column and width.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Threading;
using Xunit;
using CommonTextPrint = Dratelor.ThreeApp.Common.TextPrint;
using PrintTextPrint = Dratelor.ThreeApp.Common.Print.TextPrint;

namespace Tests
{
    /// <summary>part 006: both TextPrint classes fill a template and print it through the printer stand-ins
    /// (one class: their row counters and the stand-ins' output files are shared)</summary>
    public class ThreeAppTextPrintTests : IDisposable
    {
        public class Company { public string name_cn { get; set; } }
        public class Line { public string Name { get; set; } public decimal Price { get; set; } }
        public class Bill
        {
            public Company my_company { get; set; }
            public string No { get; set; }
            public DateTime Date { get; set; }
            public DateTime Paid { get; set; }
            public decimal Amount { get; set; }
            public decimal Rate { get; set; }
            public List<Line> items { get; set; }
        }

        /// <summary>
        /// No holds an ASCII comma, which comes out as a full-width comma. Paid stays at its
        /// default and prints empty, and Rate 12.500 prints as 12.5.
        /// </summary>
        static Bill NewBill()
        {
            return new Bill
            {
                my_company = new Company { name_cn = "ACME" },
                No = "B-17,a",
                Date = new DateTime(2026, 12, 13),
                Amount = 1234.5m,
                Rate = 12.500m,
                items = new List<Line> { new Line { Name = "Pen", Price = 3.5m }, new Line { Name = "Notebook", Price = 12m } }
            };
        }

        readonly string dir = Path.Combine(Path.GetTempPath(), "threeapp-print-" + Guid.NewGuid().ToString("N"));

        public ThreeAppTextPrintTests()
        {
            Directory.CreateDirectory(dir);
        }

        public void Dispose()
        {
            Directory.Delete(dir, true);
        }

        string Template(string text)
        {
            string file = Path.Combine(dir, Guid.NewGuid().ToString("N") + ".txt");
            File.WriteAllText(file, text.Replace("\n", "\r\n"), Encoding.Default);
            return file;
        }

        /// <summary>waits for a printer stand-in's job file (the printer tools run as their own process)</summary>
        static string[] Printed(string file)
        {
            // Up to 300 waits of 100 ms, 30 seconds in all; after that ReadAllText throws
            // FileNotFoundException and the test fails.
            for (int i = 0; i < 300 && !File.Exists(file); i++)
                Thread.Sleep(100);
            string text = File.ReadAllText(file, Encoding.Default).Replace("\uFEFF", "");
            File.Delete(file);
            // Line ends are changed to \n before the split, so CRLF and LF jobs compare alike.
            return text.Replace("\r\n", "\n").Split('\n');
        }

        [Fact]
        public void CommonTextPrintFillsAndPrintsWideAndNarrow()
        {
            // The wide-paper job path is built from the TEMP variable itself, so the test needs it
            // set.
            string temp = Environment.GetEnvironmentVariable("TEMP");
            Assert.False(string.IsNullOrEmpty(temp), "TEMP must be set (the README's test command sets TEMP=/tmp)");
            string job = Path.Combine(temp, "Printer.out");
            File.Delete(job);
            string tmp = Template("{my_company.name_cn}\nNo:{No} Date:{Date} Paid:{Paid}|\nTABLE_BODY_BEGIN[items]\n{#ROW}.{Name}|{Price_R2}|\nTABLE_BODY_END\nRate:{Rate} Total:{Amount_R2}");
            // Name from column 2, 6 wide (a longer one goes on below); Price right-aligned, 8 wide
            Dictionary<string, string> widths = new Dictionary<string, string> { { "Name", "2,6" }, { "Price", "9,8" } };

            // true selects wide paper, so the job starts with PRINTER_KEY_H.
            new CommonTextPrint().Print(tmp, NewBill(), widths, true);

            // Pen fits 6 wide and is padded to "Pen   ", while Notebook is cut to "Notebo" and its
            // rest "ok" goes on its own line after the rows. Prices are right-aligned in 8, as "
            // 3.50".
            Assert.Equal(new[]
            {
                "PRINTER_KEY_H",
                "ACME",
                "No:B-17，a Date:" + new DateTime(2026, 12, 13).ToString("D") + " Paid:|",
                "1.Pen   |    3.50|",
                "2.Notebo|   12.00|",
                " ok    ",
                "Rate:12.5 Total:1,234.50"
            }, Printed(job));

            // narrow paper: the other tool and key; rows are numbered from 1 again
            new CommonTextPrint().Print(tmp, NewBill(), null, false);
            // With no widths, tags are written without padding or cutting.
            string[] narrow = Printed(job);
            Assert.Equal("PRINTER_KEY_P", narrow[0]);
            Assert.Contains("1.Pen|3.50|", narrow);
            Assert.Contains("2.Notebook|12.00|", narrow);
        }

        [Fact]
        public void CommonTextPrintKeepsEachTagsFormatAndColumn()
        {
            Bill bill = NewBill();
            bill.my_company.name_cn = "ACME-CO";
            // Rate after a right-aligned tag; No at the line's start, 8 wide, written without its spaces;
            // the name from column 5, 4 wide: the rest goes on a row below as wide as its line, at column 5
            Dictionary<string, string> widths = new Dictionary<string, string> { { "No", "0,8" }, { "my_company.name_cn", "5,4" } };

            // FillDataToTmpstring returns the filled text without printing, so formats and columns
            // can be compared directly.
            string text = new CommonTextPrint().FillDataToTmpstring("{Amount_R2}|{Rate}\r\n{No}|\r\nRef: {my_company.name_cn}|Tel: 5550123|\r\nEnd", bill, widths, true);

            // No is 7 characters padded to 8, "B-17，a ". "Ref: ACME|Tel: 5550123|" is 23
            // characters long, so the row below is five spaces, "-CO " padded to 4, then padding
            // to 23.
            Assert.Equal("1,234.50|12.5\r\nB-17，a |\r\nRef: ACME|Tel: 5550123|\r\n" + "     -CO ".PadRight(23) + "\r\nEnd", text);
        }

        [Fact]
        public void PrintTextPrintFillsAndPrintsThroughTextPrintDll()
        {
            // This class writes its job to TextPrint.out in the temp folder.
            string job = Path.Combine(Path.GetTempPath(), "TextPrint.out");
            File.Delete(job);
            string tmp = Template("No:{No}\nTABLE_BODY_BEGIN[items]\n{#ROW}.{Name} {Price}\nTABLE_BODY_END\nSign:{Signer}\n\nEnd");
            PrintTextPrint print = new PrintTextPrint();
            // Init's three numbers come back in the job's first line, PrintFile 800 3000 500.
            print.Init(800, 3000, 500);
            // OnGetSpecialValue supplies values for tags the bill lacks: Signer gets a fixed text
            // and any other tag gets null.
            print.OnGetSpecialValue += (sender, e) => e.tag == "Signer" ? "王" : null;

            print.Print(tmp, NewBill());

            // Without _R2, prices print in plain decimal form, 3.5 and 12, and the blank template
            // line survives as an empty line.
            Assert.Equal(new[] { "PrintFile 800 3000 500", "No:B-17，a", "1.Pen 3.5", "2.Notebook 12", "Sign:王", "", "End" }, Printed(job));
        }
    }
}
