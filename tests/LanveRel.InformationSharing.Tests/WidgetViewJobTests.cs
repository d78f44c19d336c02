using System.Linq;
using LanveRel.GridServices.Appearance;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Common.Sorting;
using Xunit;

namespace LanveRel.InformationSharing.Tests
{
    // The canvas views of a pivot and a chart on a dashboard, made by their sheet's visual.
    public class WidgetViewJobTests
    {
        // The sheet shown on its canvas, as the main view shows the active sheet: the widgets' views.
        static void Show(SheetDocument sheet)
        {
            ((SheetCanvasVisual)sheet.Visual).Canvas.UpdateCanvas(sheet);
        }

        // Job: a pivot added to a sheet gets its grid view; bound to the sum of Amount by Region, its
        // rows are laid out; Largest to Smallest on an Amount cell lays them out again by Amount.
        [Fact]
        public void Pivot_GetsItsGridView_RowsLaidOut()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var doc = ViewJobTests.NewDashboard(app);
                var dsd = DataJobTests.ImportCsv(doc.GetEnvironment(), "Region,Product,Amount\nEast,Widget,10\nEast,Gadget,5\nWest,Widget,7\nNorth,Gadget,3\n");
                var sheet = (SheetDocument)doc.Children[0];
                var pivot = Dashboards.AddWidget<PivotDocument>(sheet, 0);
                Show(sheet);
                Assert.IsType<GridView>(pivot.View);
                BoundDashboardJobTests.Bind(pivot, dsd, "Region", MemberSlicer.CreateFromMember(dsd.DataSource.FindMeasureByCaption("Amount")[0]));
                DataViewJobTests.Filled(pivot, "|Amount;Region|Amount;East|15;North|3;West|7");
                // a click on a value cell selects its column (as the grid's selector does), the
                // cell's menu item runs the sort
                var m = pivot.Report.Matrix;
                int column = Enumerable.Range(0, m.ColCount).First(c => Enumerable.Range(0, m.RowCount).Any(r => m[r, c] != null && m[r, c].Value == "15"));
                m.SelectedColumnTuple = m.GetRangeTupleByColumn(column, RangeTypes.HorizontalMembers);
                var sort = (SortCommand)pivot.CreateContextCommand(SortCommand.Key);
                sort.SortingType = SortingType.HighToLow;
                sort.Execute();
                DataViewJobTests.Filled(pivot, "|Amount;Region|Amount;East|15;West|7;North|3");
            });
        }

        // Job: a chart added to a sheet gets its chart view.
        [Fact]
        public void Chart_GetsItsView()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var doc = ViewJobTests.NewDashboard(app);
                var sheet = (SheetDocument)doc.Children[0];
                var chart = Dashboards.AddWidget<ChartDocument>(sheet, 5);
                Show(sheet);
                Assert.IsType<ChartView>(chart.View);
            });
        }

        // Job: a pivot's placeholder in the query error state offers "Click here to Refresh": a
        // click on the link runs the pivot's query again.
        [Fact]
        public void PivotQueryErrorLink_RunsTheQueryAgain()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                LanveRel.InformationSourceManager.Documents.DataSourceDocument dsd;
                var pivot = DataViewJobTests.SalesPivot(app, out dsd);
                Show((SheetDocument)pivot.Parent);
                // the placeholder as the grid view makes it, on the pivot's canvas
                var empty = new GridEmptyElement(((LanveRel.Visualization.Canvas.GraphicElements.Grid.GridContainer)((GridView)pivot.View).Host).Canvas, pivot);
                empty.Type = GridEmptyElement.ElementType.QueryError;
                int queries = 0;
                System.EventHandler started = (s, e) => queries++;
                var thread = pivot.IntelliApp.QueryManager.QueryThread;
                thread.ExecutionStarted += started;
                try
                {
                    empty.LinkElement.TriggerMouseUp(new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.Left, 1, 0, 0, 0));
                    SharingApp.WaitFor(() => queries > 0, "the pivot's query did not run");
                    DataViewJobTests.Filled(pivot, "|Amount;Region|Amount;East|15;North|3;West|7");
                }
                finally
                {
                    thread.ExecutionStarted -= started;
                }
            });
        }
    }
}
