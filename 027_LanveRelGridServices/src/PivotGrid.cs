/*
 * Sets up a Report as a pivot grid with its own matrix, query, pivot layout, pivot styles and an
 * empty part table, then restarts body layout and refreshes the ranges.
 */
using System.Collections;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.GridServices
{
	public class PivotGrid : Report
	{
		public PivotGrid()
		{
			matrix = new ReportMatrix(this);
			query = new ReportQuery(this);
			layout = new ReportLayout(this, ReportLayoutStyle.Pivot);
			styles = StylesFactory.GetPivotStyles();
			oPivotParts = new Hashtable();

			layout.RestartBodyLayout();
			matrix.RefreshRanges();
		}

		public PivotGrid(DataSource ualDataSource):this(){}
	
		public void SwitchAxes()
		{
			// Hands the query's data source and the current column, row and background sets, in
			// that order, to an async batch refresh.
			InitiateAsyncBatchRefresh(Query.DataSource, ColumnSets, RowSets, BackgroundSets);
		}

		#region Properties

		public override bool ShouldCheckForValues
		{
			get
			{
				// False whenever either the row axis or the column axis has no slicers.
				return RowSlicers.Length > 0 && ColumnsSlicers.Length > 0;
			}
		}

		#endregion
	}
}
