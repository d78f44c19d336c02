using System;
using System.Linq;
using LanveRel.GridServices;
using LanveRel.Visualization.SIGrid;

namespace LanveRel.InformationSharing.Documents.Widgets.Grid.Selection
{
    using Range = LanveRel.Visualization.SIGrid.Range; // PivotRanges.cs declares a LanveRel.InformationSharing.Range
    /// <summary>
    /// Represents the row span selection kind.
    /// </summary>
    public class RowSpanSelection : SpanSelectionBase
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="RowSpanSelection" /> class.
        /// </summary>
        /// <param name="host">The report host.</param>
        public RowSpanSelection(Report host)
            : base(host, SelectionType.SpannedRow)
        {
            IsSpanSelection = true;
            SelectionMode = RangeSelectionMode.SpannedRow;
        }
        #region SpanSelectionBase impl

        /// <summary>
        /// Gets the selected range.
        /// </summary>
        /// <value>The selected range.</value>
        public override Range Range
        {
            get
            {
                // Start and End can be in either order, so the row bounds are normalised with
                // Min/Max; the range always runs from the leftmost selected column to the matrix
                // column count, so a spanned row covers everything to its right.
                var top = Math.Min(Start.Top, End.Top);
                var bottom = Math.Max(Start.Bottom, End.Bottom);
                var left = Math.Min(Start.Left, End.Left);
                return new Range(top, left, bottom, Report.Matrix.ColCount);
            }
        }

        /// <summary>
        /// Determines whether the specified row, column pair is contained in the current selection.
        /// </summary>
        /// <param name="position">The position to check.</param>
        /// <param name="checkAdditionalRanges">if set to <c>true</c>, the presence of all additional ranges should be checked; otherwise, <c>false</c>.</param>
        /// <returns>
        /// <c>true</c> if the position is contained in the selection; otherwise, <c>false</c>.
        /// </returns>
        public override bool Contains(Position position, bool checkAdditionalRanges)
        {
            // Columns left of the selection's start column are never part of a spanned row
            // selection.
            if (position.Column < Math.Min(Start.Left, End.Left))
                return false;

            // Exclusions win over the span: an excluded cell is reported as unselected even inside
            // the row band.
            if (_exclusions.Any(e => e.Contains(position)))
                return false;

            var top = Math.Min(Start.Top, End.Top);
            var bottom = Math.Max(Start.Bottom, End.Bottom);

            // Each row of the band is probed at the start column; a hit on any cell whose rows
            // cover the position counts as contained.
            for (var i = top; i <= bottom; i++)
            {
                var range = Report.Matrix.FindRangeFromPosition(i, Start.Left);
                if (range != null)
                {
                    var enumerator = range.Cells.GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        var rect = (enumerator.Value as GridServices.Matrix.ICell).GetRectangle();
                        // The rectangle's Bottom is exclusive, so a cell with Top 3 and Bottom 5
                        // covers rows 3 and 4.
                        if (position.Row >= rect.Top && position.Row <= rect.Bottom - 1)
                            return true;
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Determines whether the specified range is supported within the specified selection.
        /// </summary>
        /// <param name="range">The range to check.</param>
        /// <param name="position">The position of the range being tested.</param>
        /// <returns>
        /// <c>true</c> if the specified range is supported; otherwise, <c>false</c>.
        /// </returns>
        public override bool IsSupported(IMatrixRange range, Range position)
        {
            // A range the base supports is still rejected when it starts left of the selection's
            // start column.
            return base.IsSupported(range, position) ? position.Left >= Start.Left : false;
        }
        #endregion
    }
}
