/*
 * Row area whose sorting runs only while the owning pivot's IsSorting flag is set;
 * PivotDataControllerExt installs it in place of the default row area.
 */
namespace Maestro.Server {
    using DevExpress.Data.PivotGrid;

    public class RowPivotDataControllerAreaExt : RowPivotDataControllerArea {
        public RowPivotDataControllerAreaExt(PivotDataControllerExt controller, PivotDataControllerArea cols) : base(controller, cols) { }

        public new PivotDataControllerExt Controller {
            get { return (PivotDataControllerExt) base.Controller; }
        }

        protected override void DoSortRows() {
            if (!Controller.Datasource.GridData.Pivot.IsSorting) {
                return;
            }
            base.DoSortRows();
        }        
    }    
}
