using System;
using System.Data;
using System.IO;
using System.Linq;
using Xunit;

namespace Prism.StudioModel.Tests
{
    // The Studio model's jobs on tests/data/sales.psm, a dashboard 010 wrote: sheet "Sales" with a
    // pivot and a column chart, sheet "Regions" with a pivot (no data source bound).
    public class StudioModelJobTests
    {
        static readonly string Sample = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "../../../../data/sales.psm"));

        static string TempFile(string extension)
        {
            return Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + extension);
        }

        static string[] Layout(PrismDocument document)
        {
            return document.Pages.Select(p => p.Title + ": " + string.Join(", ", p.Widgets.Select(w => w.GetType().Name + " " + w.Title))).ToArray();
        }

        // Job: open a dashboard headless and list its pages and widgets.
        [Fact]
        public void Open_ListsPagesAndWidgets()
        {
            StudioHost.Run(() =>
            {
                using (var document = PSM.Open(Sample))
                {
                    Assert.Equal(new[] { "Sales: PrismPivotWidget Pivot, PrismChartWidget Column", "Regions: PrismPivotWidget Pivot" }, Layout(document));
                    var ids = document.Pages.SelectMany(p => p.Widgets).Select(w => w.ID).ToArray();
                    Assert.All(ids, id => Assert.False(string.IsNullOrEmpty(id)));
                    Assert.Equal(ids.Length, ids.Distinct().Count());
                }
            });
        }

        // Job: a pivot widget's data as a DataTable and as CSV - the header row gives the columns,
        // every further row a record; CSV values are quoted when the separator is a comma.
        [Fact]
        public void PivotWidget_DataAsDataTableAndCsv()
        {
            StudioHost.Run(() =>
            {
                using (var document = PSM.Open(Sample))
                {
                    var pivot = document.Pages.First().Widgets.OfType<PrismPivotWidget>().Single();

                    DataTable table = pivot.Data.AsDataTable();
                    Assert.Equal("Pivot", table.TableName);
                    Assert.Equal(2, table.Columns.Count);
                    Assert.Equal("columnsPanel1", table.Columns[1].ColumnName);
                    Assert.Equal(new object[] { "rowsPanel1", null }, table.Rows.Cast<DataRow>().Single().ItemArray.Select(v => v is DBNull ? null : v).ToArray());

                    Assert.Equal(",columnsPanel1\n\"rowsPanel1\",\n", pivot.Data.AsCsv(new CSVSettings(true, ",", "\n")));
                    Assert.Equal("\tcolumnsPanel1\nrowsPanel1\t\n", pivot.Data.AsCsv(new CSVSettings(true, "\t", "\n")));
                }
            });
        }

        // Jobs: refresh the dashboard and save it under another name: the copy opens again with the
        // same pages and widgets.
        [Fact]
        public void Refresh_SaveAs_WritesADashboardThatOpens()
        {
            string copy = TempFile(".psm");
            try
            {
                StudioHost.Run(() =>
                {
                    string[] layout;
                    using (var document = PSM.Open(Sample))
                    {
                        document.Refresh();
                        layout = Layout(document);
                        document.SaveAs(copy);
                    }
                    using (var reopened = PSM.Open(copy))
                        Assert.Equal(layout, Layout(reopened));
                });
            }
            finally
            {
                File.Delete(copy);
            }
        }

        // Error path: a file that is not there is reported before the engine reads anything.
        [Fact]
        public void Open_MissingFile_FileNotFound()
        {
            string missing = TempFile(".psm");
            StudioHost.Run(() =>
            {
                var e = Assert.Throws<FileNotFoundException>(() => PSM.Open(missing));
                Assert.Contains(missing, e.Message);
            });
        }
    }
}
