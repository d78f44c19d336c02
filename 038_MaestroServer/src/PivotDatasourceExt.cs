/*
 * Native pivot data source that exposes its owner as PivotDataExt and creates a
 * PivotDataControllerExt bound to itself, which links the controller back to the grid data.
 */
namespace Maestro.Server {
    using DevExpress.Data.PivotGrid;
    using DevExpress.Utils;
    using DevExpress.XtraPivotGrid.Data;

    public class PivotDatasourceExt : PivotGridNativeDataSource
    {
        public PivotDatasourceExt(PivotDataExt owner) : base(owner){            
        }

        public new PivotDataExt GridData {
            get { return (PivotDataExt) base.GridData; }
        }

        protected override PivotDataController CreateDataController() {
            return new PivotDataControllerExt(this);
        }            
    }

}
