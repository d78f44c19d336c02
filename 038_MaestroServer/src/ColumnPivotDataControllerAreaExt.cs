/*
 * Wraps the pivot column area so that its rows are sorted only when the owning pivot's IsSorting
 * flag is set; grouping goes straight to the base class.
 */
namespace Maestro.Server
{
    using DevExpress.Data.PivotGrid;

    public class ColumnPivotDataControllerAreaExt : ColumnPivotDataControllerArea {
        public ColumnPivotDataControllerAreaExt(PivotDataControllerExt controller) : base(controller) { }
         
        public new PivotDataControllerExt Controller { get { return (PivotDataControllerExt)base.Controller; } }

        /// <summary>
        /// Returning early leaves the rows in source order.
        /// </summary>
        protected override void DoSortRows() {
            if (!Controller.Datasource.GridData.Pivot.IsSorting) {
                return;
            }
            base.DoSortRows();
        }

        protected override void DoGroupRowsCore(int controllerRow, int rowCount, DevExpress.Data.GroupRowInfo parentGroupRow) {
            base.DoGroupRowsCore(controllerRow, rowCount, parentGroupRow);
        }
    }
}
