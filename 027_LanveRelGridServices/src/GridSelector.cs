/*
 * Wraps a report for selection work; GetSelectionRectangles returns null for every strategy.
 */
namespace LanveRel.GridServices
{
	public class GridSelector
	{
		private Report report;


		public GridSelector(Report report)
		{
			this.report = report;
		}

		public GridSelectionStrategy GetSelectionRectangles(GridSelectionStrategy strategy)
		{
			return null;
		}

	}
}
