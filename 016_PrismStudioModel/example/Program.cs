using System;
using System.IO;
using Prism.StudioModel;

namespace Prism.StudioModel.Example
{
    /// <summary>
    /// Opens the dashboard file named on the command line with the Studio model, refreshes it,
    /// prints its pages and widgets and writes each pivot widget as CSV into a folder (the second
    /// argument, or a folder named after the dashboard in the temporary folder).
    /// </summary>
    static class Program
    {
        [STAThread]
        static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 2)
            {
                Console.Error.WriteLine("usage: Prism.StudioModel.Example <dashboard.psm> [csv folder]");
                return 2;
            }

            string file = Path.GetFullPath(args[0]);
            string folder = args.Length > 1 ? args[1] : Path.Combine(Path.GetTempPath(), Path.GetFileNameWithoutExtension(file));
            Directory.CreateDirectory(folder);

            // Headless: no window takes user input, so no waiting state filters it.
            Prism.Runtime.AES.Host.WaitingStateMessageFilter.IsEnabled = false;

            using (PrismDocument document = PSM.Open(file))
            {
                document.Refresh();
                Console.WriteLine("dashboard {0}", Path.GetFileName(file));
                foreach (PrismPage page in document.Pages)
                {
                    Console.WriteLine("page \"{0}\"", page.Title);
                    foreach (PrismWidget widget in page.Widgets)
                    {
                        Console.WriteLine("  {0} \"{1}\"", widget.GetType().Name, widget.Title);
                        if (widget is PrismPivotWidget)
                        {
                            string csv = Path.Combine(folder, widget.ID + ".csv");
                            widget.Data.WriteCSV(csv, new CSVSettings());
                            Console.WriteLine("    csv {0} ({1} lines)", csv, File.ReadAllLines(csv).Length);
                        }
                    }
                }
            }
            return 0;
        }
    }
}
