using System;
using System.IO;
using System.Linq;
using System.Windows;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base;
using Xunit;

namespace LanveRel.InformationSharing.Tests
{
    // The dashboard jobs of the desktop program, run headless through the dashboard package.
    public class DashboardJobTests
    {
        static string[] Titles(IDocument document)
        {
            return document.Children.Cast<IDocument>().Select(c => c.Title).ToArray();
        }

        static T Single<T>(IDocument sheet) where T : IDocument
        {
            return sheet.Children.Cast<IDocument>().OfType<T>().Single();
        }

        // Job: sheets - add, rename, duplicate, move and remove them through their commands.
        [Fact]
        public void Sheets_AddRenameDuplicateMoveRemove()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var doc = Dashboards.New(Dashboards.NewEnvironment(app));
                Assert.Equal(new[] { "Sheet" }, Titles(doc));

                SharingApp.Execute(doc.CreateContextCommand(AddSheetCommand.Key));
                var second = (SheetDocument)doc.Children[1];
                var rename = (RenameDocumentCommand)second.CreateContextCommand(RenameDocumentCommand.Key);
                SharingApp.Execute(rename, () => rename.Execute("Sales [2024]", false));
                SharingApp.Execute(second.CreateContextCommand(DuplicatePageCommand.Key));
                Assert.Equal(new[] { "Sheet", "Sales (2024)", "Copy of Sales (2024)" }, Titles(doc));

                var move = (MovePageCommand)doc.CreateContextCommand(MovePageCommand.Key);
                SharingApp.Execute(move, () => move.Execute(second.DID, 0));
                Assert.Equal(new[] { "Sales (2024)", "Sheet", "Copy of Sales (2024)" }, Titles(doc));

                var remove = (RemoveSheetsCommand)doc.CreateContextCommand(RemoveSheetsCommand.Key);
                SharingApp.Execute(remove, () => remove.Execute(second.DID));
                Assert.Equal(new[] { "Sheet", "Copy of Sales (2024)" }, Titles(doc));
            });
        }

        // Job: two sheets removed in one step, named last first, and the removal undone: every
        // sheet comes back at its place.
        [Fact]
        public void Sheets_RemovedTogether_UndoRestoresTheirOrder()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var doc = Dashboards.New(Dashboards.NewEnvironment(app));
                for (int i = 0; i < 3; i++)
                    SharingApp.Execute(doc.CreateContextCommand(AddSheetCommand.Key));
                string[] dids = doc.Children.Cast<IDocument>().Select(c => c.DID).ToArray();

                var remove = (RemoveSheetsCommand)doc.CreateContextCommand(RemoveSheetsCommand.Key);
                SharingApp.Execute(remove, () => remove.Execute(new[] { dids[2], dids[1] }));
                Assert.Equal(new[] { dids[0], dids[3] }, doc.Children.Cast<IDocument>().Select(c => c.DID).ToArray());

                remove.Undo();
                Assert.Equal(dids, doc.Children.Cast<IDocument>().Select(c => c.DID).ToArray());
            });
        }

        // Jobs: a dashboard with two sheets, a grid and a chart whose colours are changed, saved
        // with the dashboard storage and opened again: the same sheets and widgets come back, the
        // colours with them.
        [Fact]
        public void Dashboard_GridAndChart_SaveAndOpen()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var env = Dashboards.NewEnvironment(app);
                var doc = Dashboards.New(env);
                SharingApp.Execute(doc.CreateContextCommand(AddSheetCommand.Key));
                var pivot = Dashboards.AddWidget<PivotDocument>((SheetDocument)doc.Children[0], 0);
                var chart = Dashboards.AddWidget<ChartDocument>((SheetDocument)doc.Children[1], 5);
                var colours = (SetValueCommand)chart.CreateContextCommand(SetValueCommand.Key);
                SharingApp.Execute(colours, () => colours.Execute(new PropertyPath("ColorScheme"), PrismChartColorPalette.Iridescent));
                Assert.Equal(PrismChartColorPalette.Iridescent, chart.ColorScheme);

                string file = Dashboards.TempFile(".psm");
                try
                {
                    Dashboards.Save(doc, file);
                    Assert.False(doc.IsDirty);

                    var copy = Dashboards.Open(env, file);
                    Assert.NotSame(doc, copy);
                    Assert.Equal(Titles(doc), Titles(copy));
                    Assert.Equal(pivot.Title, Single<PivotDocument>((IDocument)copy.Children[0]).Title);
                    var chartBack = Single<ChartDocument>((IDocument)copy.Children[1]);
                    Assert.Equal(chart.Title, chartBack.Title);
                    Assert.Equal(PrismChartColorPalette.Iridescent, chartBack.ColorScheme);
                }
                finally
                {
                    Dashboards.Delete(file);
                }

                // the colour change is undone with the value it replaced
                colours.Undo();
                Assert.Equal(PrismChartColorPalette.Pastel, chart.ColorScheme);
            });
        }

        // Job: the test helpers - on a sheet with a pivot and then a chart, "activate the first
        // chart widget" puts the chart in context.
        [Fact]
        public void QA_ActivateFirstChartWidget_ActivatesTheChart()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var doc = Dashboards.New(Dashboards.NewEnvironment(app));
                doc.Title = Guid.NewGuid().ToString("N");
                var sheet = (SheetDocument)doc.Children[0];
                var pivot = Dashboards.AddWidget<PivotDocument>(sheet, 0);
                var chart = Dashboards.AddWidget<ChartDocument>(sheet, 5);
                Assert.True(QA.ActivateFirstChartWidget(doc.Title, sheet.Title));
                Assert.True(chart.IsInContext);
                Assert.False(pivot.IsInContext);
            });
        }

        // Job: the test helpers - on a sheet with a pivot and then a members combo, "activate the
        // first combo widget" puts the combo in context.
        [Fact]
        public void QA_ActivateFirstComboWidget_ActivatesTheCombo()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                DocumentGenerationJobTests.RegisterWidgets();
                var doc = Dashboards.New(Dashboards.NewEnvironment(app));
                doc.Title = Guid.NewGuid().ToString("N");
                var sheet = (SheetDocument)doc.Children[0];
                var pivot = Dashboards.AddWidget<PivotDocument>(sheet, 0);
                var combo = Dashboards.AddWidget<MembersComboBoxDocument>(sheet, 0);
                Assert.True(QA.ActivateFirstComboWidget(doc.Title, sheet.Title));
                Assert.True(combo.IsInContext);
                Assert.False(pivot.IsInContext);
            });
        }

        // Error path: a file that is not a dashboard opens nothing and leaves no document behind.
        [Fact]
        public void Open_FileThatIsNotADashboard_OpensNothing()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var env = Dashboards.NewEnvironment(app);
                string file = Dashboards.TempFile(".psm");
                File.WriteAllText(file.Replace('\\', '/'), "not a dashboard");
                try
                {
                    int before = app.Environments.Sum(e => e.RDT.EnvironmentDocsCount);
                    Assert.Null(Dashboards.Open(env, file));
                    Assert.Equal(before, app.Environments.Sum(e => e.RDT.EnvironmentDocsCount));
                }
                finally
                {
                    Dashboards.Delete(file);
                }
            });
        }
    }
}
