/*
 * Sets up a Report as a list-box grid. It builds a matrix, a query and a list-box layout bound to
 * itself and applies list-box styles. It then turns on auto-sizing both ways and hides all fields,
 * and finally restarts body layout before refreshing the matrix ranges.
 */
using System.Drawing;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common.DragAndDrop;

namespace LanveRel.GridServices
{
	public class ListboxGrid : Report
	{
		public ListboxGrid()
		{
			matrix = new ReportMatrix(this);
			query = new ReportQuery(this);
			layout = new ReportLayout(this, ReportLayoutStyle.ListBox);
			styles = StylesFactory.GetListBoxStyles();

			VerticalAutoSize = true;
			HorizontalAutoSize = true;
			hideAllFields = true;
			layout.RestartBodyLayout();
			matrix.RefreshRanges();
		}

		/// <summary>
		/// The data source argument is not stored; all setup comes from the parameterless
		/// constructor.
		/// </summary>
		public ListboxGrid(DataSource ualDataSource): this(){}

		public override int DefaultNumberOfVirtualRows { get { return 1; } }
		public override int DefaultNumberOfVirtualColumns { get { return 1; } }

		public override bool IsDropAllowed(Point point, CellPositions cellPosition, DragData dragData)
		{
			return base.IsDropAllowed(point, cellPosition, dragData);
		}
	}
}
