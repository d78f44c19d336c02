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
        // Job: an image widget, as the gallery adds it (its default picture, no file path), saved
        // with the dashboard and opened again: it comes back with the theme it was saved with, not
        // a new default one.
        [Fact]
        public void ImageWidget_SaveAndOpen_KeepsItsTheme()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                lock (typeof(HierarchyFactory))
                    if (HierarchyFactory.GetManifest(typeof(ImageDocument)) == null)
                    {
                        // as the desktop program's HierarchyManifest (004) registers the image
                        var manifest = new LmntManifest(typeof(ImageDocument), typeof(SheetDocument), typeof(ImageDocumentWriter), typeof(ImageDocumentReader), "ImageDocument", da: true);
                        manifest.AddAppearance(new LmntVisualManifest(typeof(CanvasViews.Sheet.Image.ImageView), 0, "Image", new Size(164, 164)));
                        HierarchyFactory.Register(manifest);
                    }
                var env = Dashboards.NewEnvironment(app);
                var doc = Dashboards.New(env);
                var image = Dashboards.AddWidget<ImageDocument>((SheetDocument)doc.Children[0], 0);

                string file = Dashboards.TempFile(".psm");
                try
                {
                    Dashboards.Save(doc, file);
                    var copy = Dashboards.Open(env, file);
                    var imageBack = ((IDocument)copy.Children[0]).Children.Cast<IDocument>().OfType<ImageDocument>().Single();
                    Assert.Equal(image.Theme.Key, imageBack.Theme.Key);
                }
                finally
                {
                    Dashboards.Delete(file);
                }
            });
        }

        // Job: a chart saved with the dashboard and opened again: its own grid keeps its title
        // and numbers its next formula after the ones it already has.
        [Fact]
        public void Chart_SaveAndOpen_GridKeepsTitleAndFormulaCounter()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var env = Dashboards.NewEnvironment(app);
                var doc = Dashboards.New(env);
                var chart = Dashboards.AddWidget<ChartDocument>((SheetDocument)doc.Children[0], 5);
                Assert.Equal("Formula0", chart.LinkedGridDocument.GenerateNewFormulaName());
                string file = Dashboards.TempFile(".psm");
                try
                {
                    Dashboards.Save(doc, file);
                    var copy = ((IDocument)Dashboards.Open(env, file).Children[0]).Children.Cast<IDocument>().OfType<ChartDocument>().Single();
                    Assert.Equal(chart.LinkedGridDocument.Title, copy.LinkedGridDocument.Title);
                    Assert.Equal("Formula1", copy.LinkedGridDocument.GenerateNewFormulaName());
                }
                finally
                {
                    Dashboards.Delete(file);
                }
            });
        }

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
