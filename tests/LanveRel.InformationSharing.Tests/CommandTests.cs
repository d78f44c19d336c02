using System;
using System.Linq;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSourceManager.Documents;
using Prism.Runtime.Common.Sorting;
using Xunit;

namespace LanveRel.InformationSharing.Tests
{
    // Commands of the dashboard and of its pivots, run as the toolbar and the menus run them.
    public class CommandTests
    {
        // Job: a dashboard made read-only (the Read-only toggle) and the step undone: the
        // dashboard can be edited again.
        [Fact]
        public void ReadOnly_Undone_TheDashboardIsEditableAgain()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                var doc = Dashboards.New(Dashboards.NewEnvironment(app));
                var readOnly = (SetReadOnlyCommand)doc.CreateContextCommand(SetReadOnlyCommand.Key);
                readOnly.State = true;
                SharingApp.Execute(readOnly, () => readOnly.Execute(true));
                Assert.True(doc.ReadOnly);

                readOnly.Undo();
                Assert.False(doc.ReadOnly);
            });
        }

        // Job: a pivot redrawn from the data it holds (RefreshGrid without fetching): the command
        // ends and the pivot shows the same figures.
        [Fact]
        public void RefreshGrid_FromHeldData_Ends()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                DataSourceDocument dsd;
                var pivot = DataViewJobTests.SalesPivot(app, out dsd);
                var refresh = (RefreshGridCommand)pivot.CreateContextCommand("RefreshGrid");
                SharingApp.Execute(refresh, () => refresh.Execute(false));
                Assert.Equal("|Amount;Region|Amount;East|15;North|3;West|7", DataViewJobTests.Text(pivot));
            });
        }

        // Job: the regions sorted A to Z, then Z to A, the Z to A step undone and redone: the
        // pivot's regions are sorted Z to A again.
        [Fact]
        public void TextSort_ReplacingATextSort_UndoneAndRedone_IsReapplied()
        {
            var app = SharingApp.Start();
            app.Run(() =>
            {
                DataSourceDocument dsd;
                var pivot = DataViewJobTests.SalesPivot(app, out dsd);
                DataViewJobTests.Select(pivot, "East");
                var ascending = (SortCommand)pivot.CreateContextCommand(SortCommand.Key);
                ascending.SortingType = SortingType.Ascending;
                ascending.Execute();
                var descending = (SortCommand)pivot.CreateContextCommand(SortCommand.Key);
                descending.SortingType = SortingType.Descending;
                descending.Execute();
                Func<string> sorts = () => string.Join(";", pivot.Report.Matrix.SortingInfoCollection.Select(si => si.Type + " " + si.DimensionForTextualSort));
                Assert.Equal("DescendingByCaption Region", sorts());

                descending.Undo();
                Assert.Equal("AscendingByCaption Region", sorts());
                descending.Redo();
                Assert.Equal("DescendingByCaption Region", sorts());
            });
        }
    }
}
