using System.Linq;
using LanveRel.GridServices;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.IntelliAppServices;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Xunit;

namespace LanveRel.InformationSharing.Tests
{
    public class PivotTotalJobTests
    {
        // Job: with a region header of a pivot selected, the toolbar's Sum total (TotalSum, no
        // dimension named by a menu) adds a sum below the regions.
        [Fact]
        public void SumTotal_OnTheSelectedHeadersDimension()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                DataSourceDocument dsd;
                var pivot = DataViewJobTests.SalesPivot(app, out dsd);
                var m = pivot.Report.Matrix;
                var east = Enumerable.Range(0, m.RowCount).SelectMany(r => Enumerable.Range(0, m.ColCount).Select(c => m[r, c])).First(range => range is MemberRange && range.Value == "East");
                var select = (SelectRangesCommand)pivot.CreateContextCommand(SelectRangesCommand.Key);
                select.Ranges = new MatrixRangeCollection { east };
                select.Execute();

                var total = (TotalCommand)pivot.CreateContextCommand("TotalSum");
                total.State = true;
                total.Execute();
                // (the command reports no end of its own: the pivot's new row set is waited for)
                System.Func<Set> rows = () => (Set)pivot.Panels.First(p => p.Type == PanelType.Rows).Sets[0];
                SharingApp.WaitFor(() => rows().CalculationsBelow.Count > 0, "no total was added");
                Assert.Equal(AggregationTypes.Sum, rows().CalculationsBelow.Cast<Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember>().Single().AggregationType);
            });
        }
    }
}
