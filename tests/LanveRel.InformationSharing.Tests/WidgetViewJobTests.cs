using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.Documents;
using Prism.Libraries.QuestionComposition.Data.Slicers;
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
        // rows are laid out.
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
    }
}
