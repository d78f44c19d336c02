/*
 * Pivot grid web data that keeps its owning PivotExt and supplies a PivotDatasourceExt as the list
 * data source, and that source creates the extended data controller. The other overrides only call
 * the base class.
 */
using DevExpress.Web.ASPxPivotGrid.Data;
using DevExpress.XtraPivotGrid;
using DevExpress.XtraPivotGrid.Data;

namespace Maestro.Server {
    public class PivotDataExt : PivotGridWebData {
        public PivotDataExt(PivotExt owner) : base(owner) {
            Pivot = owner;
        }

        public PivotExt Pivot { get; private set; }        

        protected override void DoRefreshCore() {
            base.DoRefreshCore();          
        }

        protected override void Dispose(bool disposing) {
            base.Dispose(disposing);        
        }

        protected override PivotChartDataSourceBase CreateChartDataSource() {
            return base.CreateChartDataSource();
        }

        protected override IPivotListDataSource CreateListDataSource() {
            return new PivotDatasourceExt(this);                       
        }
    }
}
