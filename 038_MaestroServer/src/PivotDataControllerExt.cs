/*
 * Extends the pivot data controller so grouping follows the owning pivot's IsGrouped flag, and
 * swaps in a row area whose sorting follows IsSorting.
 */
namespace Maestro.Server {
    using System.Reflection;
    using DevExpress.Data;
    using DevExpress.Data.PivotGrid;

    public class PivotDataControllerExt : PivotDataController {
        public PivotDataControllerExt(PivotDatasourceExt datasource){          
            // Depends on the base class having a private instance field named rowArea. Datasource
            // is set first because the new row area reads it through Controller.
            var rowAreaValue = typeof(PivotDataController).GetField("rowArea", BindingFlags.NonPublic | BindingFlags.Instance);
            Datasource = datasource;

            var x = new RowPivotDataControllerAreaExt(this, this.ColumnArea);
            rowAreaValue.SetValue(this, x);             
        }

        public PivotDatasourceExt Datasource { get; private set; }        

        protected override bool IsEqualGroupValues(object val1, object val2, int listSourceRow1, int listSourceRow2, DataColumnInfo columnInfo) {
            // Returning false makes every pair of rows differ, so no rows merge into one group.
            if (!Datasource.GridData.Pivot.IsGrouped) {
                return false;
            }
            return base.IsEqualGroupValues(val1, val2, listSourceRow1, listSourceRow2, columnInfo);
        }
    }
}
