/*
 * Static helpers that answer questions about cells in a report's matrix. A Rectangle's Y and
 * Bottom span rows, and its X and Right span columns. Hit testing uses half-open bounds. The
 * counting and extraction methods look up each cell through Matrix.FindRangeFromPosition and drop
 * duplicates. FixStringFormat sets horizontal text alignment from a style. No state is kept
 * between calls, and the protected constructor only permits subclassing.
 */
namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	using System;
	using System.Collections;
	using System.Drawing;
	using System.Drawing.Drawing2D;

	using Prism.Runtime.Common.Drawing;
	using LanveRel.GridServices;

	using Prism.Libraries.QuestionComposition.Data;
	using Prism.Libraries.QuestionComposition.Data.Calculations;

	public class GridViewHelper
	{
		protected GridViewHelper ()
		{
		}

		/// <summary>
		/// Fixes the string format.
		/// </summary>
		/// <param name="report">The report.</param>
		/// <param name="range">The range.</param>
		/// <param name="style">The style.</param>
		/// <param name="stringFormat">The string format.</param>
		/// <returns></returns>
		public static StringFormat FixStringFormat (Report report, MemberRange range, Style style, StringFormat stringFormat)
		{
			PanelRange rowPanel = report.Matrix.FindPanelRangeByDirection (range.Direction);

			// On every path that changes the format, the vertical alignment ends up Near.
			StringAlignment lineAlignment = StringAlignment.Near;

			// If the last dimension range of the panel for this direction holds the member's own
			// dimension, the format is returned untouched. The last entry is read as a
			// DimensionRange.
			if (rowPanel.DimensionRanges.Count>0 &&
			    (rowPanel.DimensionRanges[rowPanel.DimensionRanges.Count-1] as DimensionRange).Dimensionality == range.Member.ParentDimension)
			{
				return stringFormat;
			}
			if (range.LevelRange.DimensionRange.MultipleFieldsPerDimension && range.SlicerRange.Slicer.GetLevels ().Count> 1)
				lineAlignment = StringAlignment.Near;

			// Only the column of the nine-way ContentAlignment matters: Left, Center and Right map
			// to Near, Center and Far, so MiddleRight and BottomRight both give Far. The
			// StringFormat passed in is changed in place and the same object is returned.
			if (style.TextAlignment.Equals (ContentAlignment.TopLeft) || style.TextAlignment.Equals (ContentAlignment.MiddleLeft) || style.TextAlignment.Equals (ContentAlignment.BottomLeft))
			{
				stringFormat.Alignment = StringAlignment.Near;
				stringFormat.LineAlignment = lineAlignment;
			}

			else if (style.TextAlignment.Equals (ContentAlignment.TopCenter) || style.TextAlignment.Equals (ContentAlignment.MiddleCenter) || style.TextAlignment.Equals (ContentAlignment.BottomCenter))
			{
				stringFormat.Alignment = StringAlignment.Center;
				stringFormat.LineAlignment = lineAlignment;
			}

			else if (style.TextAlignment.Equals (ContentAlignment.TopRight) || style.TextAlignment.Equals (ContentAlignment.MiddleRight) || style.TextAlignment.Equals (ContentAlignment.BottomRight))
			{
				stringFormat.Alignment = StringAlignment.Far;
				stringFormat.LineAlignment = lineAlignment;
			}
			return stringFormat;
		}

		/// <summary>
		/// Determines whether the [is point inside rectangle] [the specified point].
		/// </summary>
		/// <param name="point">The point.</param>
		/// <param name="spannedRect">The spanned rect.</param>
		/// <returns>
		/// 	<c>true</c> if [is point inside rectangle] [the specified point]; otherwise, <c>false</c>.
		/// </returns>
		public static bool IsPointInsideRectangle (Point point, Rectangle spannedRect)
		{
			// Left and top edges count as inside, while right and bottom edges do not. For a
			// rectangle at (2,3) sized 4 by 5, X runs from 2 to 5 and Y from 3 to 7, so the point
			// (6,3) is outside.
			return point.X >= spannedRect.X && point.X < spannedRect.Right && point.Y >= spannedRect.Y && point.Y < spannedRect.Bottom;
		}

		/// <summary>
		/// Counts the dimensions from rectangle.
		/// </summary>
		/// <param name="report">The report.</param>
		/// <param name="rect">The rect.</param>
		/// <returns></returns>
		public static int CountDimensionsFromRectangle (Report report, Rectangle rect)
		{
			int numDims = 0;
			IDimension currentDimension = null;
			ArrayList seenDimensions = new ArrayList ();

			// Rectangle.Empty returns 0 at once. Other zero-area rectangles also give 0, because
			// the loops never run.
			if (rect == Rectangle.Empty)
				return 0;

			for (int r = rect.Y; r < rect.Bottom; r++)
			{
				for (int c = rect.X; c < rect.Right; c++)
				{
					// Cells with no range, or whose range is not a MemberRange, are skipped.
					MemberRange mr = report.Matrix.FindRangeFromPosition (r, c) as MemberRange;

					if (mr != null)
					{
						currentDimension = mr.Member.ParentDimension;

						// Dimensions are told apart by UniqueName, so one met in many cells counts
						// once. For example, six cells holding members of two dimensions give 2.
						if (!seenDimensions.Contains (currentDimension.UniqueName))
						{
							seenDimensions.Add (currentDimension.UniqueName);
							numDims++;
						}
					}
				}
			}

			return numDims;
		}

		/// <summary>
		/// Extracts the spanning members from rect.
		/// </summary>
		/// <param name="report">The report.</param>
		/// <param name="rect">The rect.</param>
		/// <returns></returns>
		public static MatrixRangeCollection ExtractSpanningMembersFromRect (Report report, Rectangle rect)
		{
			MatrixRangeCollection range = new MatrixRangeCollection ();
			// The range at the top-left cell sets the scan direction. If that cell has no range,
			// the result is empty.
			IMatrixRange current = report.Matrix.FindRangeFromPosition (rect.Y, rect.X);

			if (current == null)
				return range;

			// A horizontal range walks down column rect.X through every row, and a vertical one
			// walks along row rect.Y through every column. Any other direction leaves the
			// collection empty.
			if (current.Direction == LayoutDirection.horizontal)
			{
				for (int r = rect.Y; r < rect.Bottom; r++)
				{
					current = report.Matrix.FindRangeFromPosition (r, rect.X);

					// A range that covers several cells is added once, matched by its Key.
					if (current != null && !range.ContainsKey (current.Key))
						range.Add (current);
				}
			}
			else if (current.Direction == LayoutDirection.vertical)
			{
				for (int c = rect.X; c < rect.Right; c++)
				{
					current = report.Matrix.FindRangeFromPosition (rect.Y, c);

					if (current != null && !range.ContainsKey (current.Key))
						range.Add (current);
				}
			}

			return range;
		}

		/// <summary>
		/// Extracts the ranges from rect.
		/// </summary>
		/// <param name="report">The report.</param>
		/// <param name="rect">The rect.</param>
		/// <returns></returns>
		public static MatrixRangeCollection ExtractRangesFromRect (Report report, Rectangle rect)
		{
			MatrixRangeCollection dims = new MatrixRangeCollection ();

			IMatrixRange range = null;

			if (rect == Rectangle.Empty)
				return dims;

			// Every cell is looked up, row by row. Each distinct range, matched by Key, is added
			// once in the order it is first met.
			for (int r = rect.Y; r < rect.Bottom; r++)
			{
				for (int c = rect.X; c < rect.Right; c++)
				{
					range = report.Matrix.FindRangeFromPosition (r, c);

					if (range != null && !dims.ContainsKey (range.Key))
						dims.Add (range);
				}
			}
			return dims;
		}
	}
}
