using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Linq;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Printing;
using LanveRel.InformationSharing.Serialization;
using Prism.Runtime.AES.Documents;
using Xunit;

namespace LanveRel.InformationSharing.Tests
{
    public class SerializationTests
    {
        // Job: printing "pages 3 to 4" of a dashboard with two sheets prints nothing and ends the
        // job, instead of failing.
        [Fact]
        public void Print_RangeBeyondTheSheets_EndsTheJob()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var doc = Dashboards.New(Dashboards.NewEnvironment(app));
                SharingApp.Execute(doc.CreateContextCommand(AddSheetCommand.Key));
                // the sheets PrintCommand hands to the dashboard's print manager
                var printing = (PrintingManger)doc.PrintManager;
                printing.DidsToPrint = doc.Children.Cast<IDocument>().Select(c => c.DID).ToArray();
                var settings = new PageSettings();
                settings.PrinterSettings.PrintRange = PrintRange.SomePages;
                settings.PrinterSettings.FromPage = 3;
                settings.PrinterSettings.ToPage = 4;
                using (var bitmap = new Bitmap(10, 10))
                using (var g = Graphics.FromImage(bitmap))
                {
                    var e = new PrintPageEventArgs(g, new Rectangle(0, 0, 10, 10), new Rectangle(0, 0, 10, 10), settings);
                    e.HasMorePages = true;
                    printing.oPrintDocument_PrintPage(null, e);
                    Assert.False(e.HasMorePages);
                }
            });
        }
    }
}
