/*
 * Holds a start cell, an end cell and span settings for a selection over a report's matrix, and
 * walks the matrix ranges between the two cells. The caller sets StartingCell and EndingCell
 * before calling GenerateSelectionRectangles. That method looks up the range under the start cell.
 * When that range is vertical, it collects the range at each row from the start row to the end
 * row, staying in the start column.
 */
using System.Collections.Generic;
using System.Drawing;

namespace LanveRel.GridServices
{
	public class GridSelectionStrategy
	{
		/// <summary>
		/// Points keep X as the column and Y as the row, matching the (row, column) order
		/// FindRangeFromPosition is called with below.
		/// </summary>
		private Point startingCell;
		private Point endingCell;
		private LayoutDirection direction;
		private GridSelectionStrategyMode mode;
		private bool isSpanned;
		private Report report;

		public GridSelectionStrategy(Report report)
		{
			this.report = report;
		}

		internal Rectangle[] GenerateSelectionRectangles()
		{
			IMatrixRange selRange = null, tmpRange = null;
			List<IMatrixRange> selRangesList = new List<IMatrixRange>();
			// This local shadows the field behind SpanDirection, so the direction comes from the
			// range under the start cell and not from the property.
			LayoutDirection direction = LayoutDirection.none;
			// The three rectangles keep their default zero values and are returned as they are.
			Rectangle[] ret = new Rectangle[3];

			// Determine the direction
			selRange = report.Matrix.FindRangeFromPosition(startingCell.Y, startingCell.X);
			direction = selRange != null ? selRange.Direction : LayoutDirection.none;

			// Go from the cell the user marked (startingCell) to the ending Cell (endingCell)
			if (direction == LayoutDirection.vertical)
			{
				// If EndingCell.Y is less than StartingCell.Y the loop runs zero times, and
				// positions with no range are skipped.
				for (int j = startingCell.Y; j <= endingCell.Y; j++)
				{
					// The column stays fixed at startingCell.X while j, bounded by Y values, is
					// passed as the row.
					tmpRange = report.Matrix.FindRangeFromPosition(j, startingCell.X);
					if (tmpRange != null)
						selRangesList.Add(tmpRange);
				}
				// tmpRange holds the lookup for the last row visited, which may be null.
				GetRectangleForSpannedRange(tmpRange);
			}

			return ret;
		}

		/// <summary>
		/// Returns a default Rectangle for any argument, including null.
		/// </summary>
		private Rectangle GetRectangleForSpannedRange(IMatrixRange tmpRange)
		{
			return new Rectangle();
		}

		#region Properties

		public Point StartingCell
		{
			get { return startingCell; }
			set { startingCell = value; }
		}

		public Point EndingCell
		{
			get { return endingCell; }
			set { endingCell = value; }
		}

		public LayoutDirection SpanDirection
		{
			get { return direction; }
			set { direction = value; }
		}

		public GridSelectionStrategyMode Mode
		{
			get { return mode; }
			set { mode = value; }
		}

		public bool IsSpanned
		{
			get { return isSpanned; }
			set { isSpanned = value; }
		}
		#endregion
	}

}
