using System;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using DevComponents.DotNetBar;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Serialization;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Applications.Desktop.Common.AppWindow;
using Prism.Applications.Desktop.Common.AppWindow.MainView;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Documents;
using Xunit;

namespace Prism.StudioModel.Tests
{
    // The Studio model's hidden window (a viewer window of the desktop program, 004) shows the
    // dashboard it opens on its main view, as the desktop program's windows do.
    public class MainViewJobTests
    {
        static string TempFile(string extension)
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
        }

        // A dashboard with two sheets and, on the first, a pivot bound to a CSV source (Region by
        // Amount), saved with the dashboard storage.
        static void SaveDashboard(string csv, string file)
        {
            ComboJobTests.RegisterProviders();
            var env = ApplicationInstance.Instance.CreateEnvironment(PrismEnvironmentType.Author);
            var create = NewPrismDocumentCommand.GetCommand(env);
            ComboJobTests.Execute(create);
            var doc = create.CreatedDocument;
            ComboJobTests.Execute(doc.CreateContextCommand(AddSheetCommand.Key));
            var dsd = ComboJobTests.ImportCsv(env, csv);
            var sheet = (SheetDocument)doc.Children[0];
            var add = (AddElementCommand)sheet.CreateContextCommand(AddElementCommand.Key);
            ComboJobTests.Execute(add, () => add.Execute(HierarchyFactory.GetManifest(typeof(PivotDocument)), 0));
            var pivot = (PivotDocument)add.NewDocument;
            // the panels as the data editor applies them
            var panels = pivot.Panels;
            panels.First(p => p.Type == PanelType.Rows).Sets.Add(dsd.DataSource.Dimensions.Cast<IDimension>().First(d => d.Caption == "Region").CreateAllMembersSet());
            panels.First(p => p.Type == PanelType.Columns).Sets.Add(new Set(MemberSlicer.CreateFromMember(dsd.DataSource.FindMeasureByCaption("Amount")[0])));
            var bind = (BatchUpdateWidgetDataCommand)pivot.CreateContextCommand(BatchUpdateWidgetDataCommand.key);
            ComboJobTests.Execute(bind, () => bind.Execute(panels, dsd.DID));
            using (var storage = new PrismDocumentStorage(doc, file))
            {
                storage.Connect(false);
                Assert.True(storage.UpdateStorage());
                storage.Disconnect(true, false);
            }
        }

        // Saves the dashboard and hands its file to the job, on the engine's thread.
        static void WithSavedDashboard(Action<string> job)
        {
            string csv = TempFile(".csv"), file = TempFile(".psm");
            File.WriteAllText(csv, "Region,Amount\nEast,10\nWest,7\nNorth,3\n");
            try
            {
                StudioHost.Run(() =>
                {
                    SaveDashboard(csv, file);
                    job(file);
                });
            }
            finally
            {
                File.Delete(csv);
                File.Delete(file);
            }
        }

        // The main view of the window the opened dashboard's environment has.
        static MainView MainViewOf(LanveRel.InformationSharing.Documents.PrismDocument document)
        {
            return (MainView)((AppWindowBase)document.GetEnvironment().GetEnvironmentWindow()).View;
        }

        static string[] Tabs(MainView view)
        {
            return view.Controls.OfType<TabStrip>().Single().Tabs.Cast<TabItem>().Select(t => t.Text).Where(t => t.Trim().Length > 0).ToArray();
        }

        // Jobs: the opened dashboard is the main view's, with a tab per sheet and its first sheet on
        // the canvas (the pivot with it); File > Close empties the view.
        [Fact]
        public void Open_MainViewShowsTheSheets_CloseEmptiesIt()
        {
            WithSavedDashboard(file =>
            {
                var doc = PSM.Open(file).UnderlyingModel;
                var env = doc.GetEnvironment();
                var view = MainViewOf(doc);
                Assert.Same(doc, view.PrismDocument);
                Assert.Equal(2, doc.Children.Count);
                Assert.Equal(doc.Children.Cast<IDocument>().Select(s => s.Title), Tabs(view));
                var sheet = (SheetDocument)doc.Children[0];
                Assert.Same(sheet, view.Canvas.PageDocument);
                var pivot = sheet.Children.Cast<IDocument>().OfType<PivotDocument>().Single();
                Assert.Same(pivot.VisualHost, view.Canvas.Elements[pivot.DID]);

                var close = (ClosePrismDocumentCommand)doc.CreateContextCommand(ClosePrismDocumentCommand.Key);
                // (runs at once; it stays Running, as a command whose document is gone does)
                close.Execute();
                Assert.Null(view.PrismDocument);
                Assert.Empty(Tabs(view));
                Assert.Empty(view.Canvas.Elements);
                ApplicationInstance.Instance.CloseEnvironment(env);
            });
        }

        // Job: the refreshed pivot's picture, as Export to PDF takes it, has its header row and its
        // cells drawn below the title.
        [Fact]
        public void RefreshedPivotPicture_HasItsCells()
        {
            WithSavedDashboard(file =>
            {
                using (var opened = PSM.Open(file))
                {
                    opened.Refresh();
                    var pivot = ((SheetDocument)opened.UnderlyingModel.Children[0]).Children.Cast<IDocument>().OfType<PivotDocument>().Single();
                    var host = (GraphicElementContainer)pivot.VisualHost;
                    using (var picture = (Bitmap)host.RenderToBitmap(new GraphicElementsCollection(1) { host }, null))
                    {
                        // rows below the title with anything but the background on them
                        Color background = picture.GetPixel(0, picture.Height - 1);
                        int inked = Enumerable.Range(((ITitled)host).TitleHeight + 1, picture.Height - ((ITitled)host).TitleHeight - 2)
                            .Count(y => Enumerable.Range(0, picture.Width).Any(x => picture.GetPixel(x, y) != background));
                        Assert.True(inked > picture.Height / 2, inked + " of " + picture.Height + " rows drawn");
                    }
                }
            });
        }

        // Jobs: a column chart added from the widgets gallery to the shown sheet goes onto the canvas
        // with its visual host, and the sheet then exports to a one-page PDF with both widgets;
        // removed, the chart comes off the canvas.
        [Fact]
        public void GalleryChart_IsOnTheCanvas_SheetExportsToPdf_RemovedComesOff()
        {
            string pdf = TempFile(".pdf");
            try
            {
                WithSavedDashboard(file =>
                {
                    using (var opened = PSM.Open(file))
                    {
                        var view = MainViewOf(opened.UnderlyingModel);
                        var sheet = (SheetDocument)view.Canvas.PageDocument;
                        var add = (AddElementCommand)sheet.CreateContextCommand(AddElementCommand.Key);
                        ComboJobTests.Execute(add, () => add.Execute(HierarchyFactory.GetManifest(typeof(ChartDocument)), 5));
                        var chart = (ChartDocument)add.NewDocument;
                        Assert.NotNull(chart.VisualHost);
                        Assert.Same(chart.VisualHost, view.Canvas.Elements[chart.DID]);

                        opened.Pages.First().SaveAsPdf(pdf);

                        // removed from the sheet, it comes off the canvas
                        var remove = (RemoveElementsCommand)sheet.CreateContextCommand(RemoveElementsCommand.Key);
                        ComboJobTests.Execute(remove, () => remove.Execute(chart.DID));
                        Assert.False(view.Canvas.Elements.Contains(chart.DID));
                    }
                });
                string text = Encoding.ASCII.GetString(File.ReadAllBytes(pdf));
                Assert.StartsWith("%PDF", text);
                Assert.Equal(1, Regex.Matches(text, @"/Type\s*/Page\b").Count);
                Assert.Equal(2, Regex.Matches(text, @"/Subtype\s*/Image").Count);
            }
            finally
            {
                File.Delete(pdf);
            }
        }
    }
}
