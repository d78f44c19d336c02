using System;
using System.IO;
using System.Linq;
using LanveRel.GridServices;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Tools;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Prism.Runtime.AES.Documents;
using Xunit;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.InformationSharing.Tests
{
    // Dashboards whose widgets are bound to a CSV file data source in the local store.
    public class BoundDashboardJobTests
    {
        const string Sales = "Region,Product,Amount\nEast,Widget,10\nEast,Gadget,5\nWest,Widget,7\nNorth,Gadget,3\n";
        const string Filled = "|Amount;Region|Amount;East|15;North|3;West|7";

        // Binds the widget as the data editor applies its panels: all members of a dimension in
        // the rows, the measures of the captions in the columns.
        internal static void Bind(IWidget widget, DataSourceDocument dsd, string dimension, ISlicer measures)
        {
            var ds = dsd.DataSource;
            var panels = widget.Panels;
            panels.First(p => p.Type == PanelType.Rows).Sets.Add(ds.Dimensions.Cast<IDimension>().First(d => d.Caption == dimension).CreateAllMembersSet());
            panels.First(p => p.Type == PanelType.Columns).Sets.Add(new Set(measures));
            var bind = (BatchUpdateWidgetDataCommand)((IContext)widget).CreateContextCommand(BatchUpdateWidgetDataCommand.key);
            SharingApp.Execute(bind, () => bind.Execute(panels, dsd.DID));
        }

        static ISlicer Measure(DataSourceDocument dsd, string caption)
        {
            return MemberSlicer.CreateFromMember(dsd.DataSource.FindMeasureByCaption(caption)[0]);
        }

        // Job: a pivot and then a chart bound to the CSV source: the chart's grid fills and the
        // pivot stays filled.
        [Fact]
        public void PivotAndChart_BoundToCsvSource_Fill()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var doc = ViewJobTests.NewDashboard(app);
                var dsd = DataJobTests.ImportCsv(doc.GetEnvironment(), Sales);
                var sheet = (SheetDocument)doc.Children[0];
                var pivot = Dashboards.AddWidget<PivotDocument>(sheet, 0);
                Bind(pivot, dsd, "Region", Measure(dsd, "Amount"));
                DataViewJobTests.Filled(pivot, Filled);
                var chart = Dashboards.AddWidget<ChartDocument>(sheet, 5);
                Bind(chart, dsd, "Region", Measure(dsd, "Amount"));
                DataViewJobTests.Filled(chart.LinkedGridDocument, Filled);
                Assert.Equal(Filled, DataViewJobTests.Text(pivot));
            });
        }

        // The widget's binding: its data source and its panels' sets.
        static string Binding(IWidget widget)
        {
            return widget.DataSourceDID + " " + string.Join(";", widget.Panels.Select(p => p.Type + "=" + string.Join(",", p.Sets.Cast<Set>().Select(set => set.Caption + "/" + set.Slicer.GetType().Name))));
        }

        static string Widgets(IDocument sheet)
        {
            return string.Join(";", sheet.Children.Cast<IDocument>().OfType<IWidget>().Select(w => w.GetType().Name + " " + w.Title + " " + Binding(w)));
        }

        // Jobs: a dashboard with two sheets, a pivot and a chart bound to the CSV source, saved with
        // the dashboard storage and opened again: the same sheets come back, the pivot with its data
        // source and panel sets, and refreshed it fills again.
        // (the chart's grid is run while it is read through the provider's CSV database, not the
        // local store, and the chart is left out of the opened sheet: its sheet is not checked)
        [Fact]
        public void BoundDashboard_SaveAndOpen_SameBindings_FillsAgain()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var doc = ViewJobTests.NewDashboard(app);
                var env = doc.GetEnvironment();
                var dsd = DataJobTests.ImportCsv(env, Sales);
                SharingApp.Execute(doc.CreateContextCommand(AddSheetCommand.Key));
                var pivot = Dashboards.AddWidget<PivotDocument>((SheetDocument)doc.Children[0], 0);
                Bind(pivot, dsd, "Region", Measure(dsd, "Amount"));
                DataViewJobTests.Filled(pivot, Filled);
                var chart = Dashboards.AddWidget<ChartDocument>((SheetDocument)doc.Children[1], 5);
                Bind(chart, dsd, "Region", Measure(dsd, "Amount"));
                DataViewJobTests.Filled(chart.LinkedGridDocument, Filled);

                string file = Dashboards.TempFile(".psm");
                try
                {
                    Dashboards.Save(doc, file);
                    var copy = Dashboards.Open(env, file);
                    Assert.NotNull(copy);
                    Assert.Equal(doc.Children.Cast<IDocument>().Select(c => c.Title), copy.Children.Cast<IDocument>().Select(c => c.Title));
                    Assert.Equal(Widgets((IDocument)doc.Children[0]), Widgets((IDocument)copy.Children[0]));
                    Assert.Equal(Widgets((IDocument)doc.Children[1]), Widgets((IDocument)copy.Children[1]));
                    var pivotBack = ((IDocument)copy.Children[0]).Children.Cast<IDocument>().OfType<PivotDocument>().Single();
                    SharingApp.Execute(pivotBack.CreateContextCommand("IntelliApp_RefreshElement"));
                    DataViewJobTests.Filled(pivotBack, Filled);
                }
                finally
                {
                    Dashboards.Delete(file);
                }
            });
        }

        // Error path: a widget bound to a measure its data source does not have (a measure of
        // another source): the binding is refused with an error message, the widget keeps no sets
        // and shows no cells.
        [Fact]
        public void Widget_BoundToMissingMeasure_IsRefused()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var doc = ViewJobTests.NewDashboard(app);
                var env = doc.GetEnvironment();
                var dsd = DataJobTests.ImportCsv(env, Sales);
                var other = DataJobTests.ImportCsv(env, "Region,Units\nEast,1\nWest,2\n");
                var pivot = Dashboards.AddWidget<PivotDocument>((SheetDocument)doc.Children[0], 0);
                // (exceptions reach the caller, as in the other headless hosts)
                Prism.Runtime.Base.Exceptions.ExceptionHandler.IsHandlingExceptions = false;
                var refused = Assert.ThrowsAny<Exception>(() => Bind(pivot, dsd, "Region", Measure(other, "Units")));
                Assert.Equal("DPI must have same datasource as already defined to the data panel.", refused.Message);
                Assert.All(pivot.Panels, p => Assert.Empty(p.Sets));
                Assert.Equal("|columnsPanel1;rowsPanel1|", DataViewJobTests.Text(pivot));
            });
        }
    }
}
