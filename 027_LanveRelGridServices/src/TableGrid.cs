/*
 * A report set up for tabular display. It builds the matrix, query and tabular layout, takes table
 * styles and turns off automatic sizing in both directions, then restarts the body layout and
 * refreshes the matrix ranges. By default it reports one virtual row and one virtual column.
 */
using Prism;
using Prism.Runtime.Base;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager.Dimensions;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using LanveRel.GridServices.Matrix;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Sets;


namespace LanveRel.GridServices
{
    public class TableGrid : Report
    {
        public TableGrid()
            : base()
        {
            this.matrix = new ReportMatrix(this);
            this.query = new ReportQuery(this);
            this.layout = new ReportLayout(this, ReportLayoutStyle.Tabular);
            this.styles = StylesFactory.GetTableStyles();
            this.VerticalAutoSize = false;
            this.HorizontalAutoSize = false;
            this.hideAllFields = false;
            // The layout constructor has already added the tabular rows panel, so this restart
            // works on it.
            this.layout.RestartBodyLayout();
            this.matrix.RefreshRanges();
        }
        public TableGrid(DataSource ualDataSource): this() {
        }

        public override int DefaultNumberOfVirtualRows {
            get {
                return 1;
            }
        }
        public override int DefaultNumberOfVirtualColumns {
            get {
                return 1;
            }
        }
    }
}
