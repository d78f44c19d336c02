/*
 * Defines selections that span whole report columns. Each one works out its column span as the
 * smaller of Start.Left and End.Left through the larger of Start.Right and End.Right, so a drag in
 * either direction gives the same span. ColumnSpanSelection covers every row from 0. The values
 * and members variants begin at a row derived from GridView.GetColumnsPanelHeight and test only
 * positions below it. GetMatrixRanges fills _cachedMatrixRange only while that field is null, and
 * otherwise returns the stored collection.
 */
using System;
using System.Collections;
using System.Linq;
using System.Drawing;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using Prism.Runtime.Base.Exceptions;
using LanveRel.GridServices;
using LanveRel.GridServices.Matrix;
using LanveRel.Visualization.SIGrid;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common.Resources;

namespace LanveRel.InformationSharing.Documents.Widgets.Grid.Selection
{
    using Range = LanveRel.Visualization.SIGrid.Range; // PivotRanges.cs declares a LanveRel.InformationSharing.Range
    /// <summary>
    /// Adds nothing beyond passing host and selection type to SelectionBase. Its constructor is
    /// protected, so instances come only through the span classes below.
    /// </summary>
    public class SpanSelectionBase : SelectionBase
    {
        protected SpanSelectionBase(LanveRel.GridServices.Report host, SelectionType selectionType)
            : base(host, selectionType)
        {
        }
    }

    /// <summary>
    /// Represents the selection of span column spans from top sheet to bottom sheet.
    /// </summary>
    public class ColumnSpanSelection : SpanSelectionBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ColumnSpanSelection class.
        /// </summary>
         public ColumnSpanSelection(LanveRel.GridServices.Report host)
            : base(host, SelectionType.SpannedColumn)
        {
            IsSpanSelection = true;
            // The two mode flags are combined with a bitwise OR, so this selection has both Third
            // and Fourth set.
            SelectionMode = RangeSelectionMode.Third | RangeSelectionMode.Fourth;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Covers rows 0 through Report.Matrix.RowCount across the normalized column span. For
        /// example, Start spanning columns 5–6 and End spanning 2–3 gives left 2 and right 6.
        /// </summary>
        public override LanveRel.Visualization.SIGrid.Range Range
        {
            get
            {
                int left = Math.Min(Start.Left, End.Left);
                int right = Math.Max(Start.Right, End.Right);

                return new LanveRel.Visualization.SIGrid.Range(0, left, Report.Matrix.RowCount, right);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// A position must be at or below the higher of the two anchors' top rows, and must not lie
        /// in an exclusion. It then has to fall horizontally inside a cell of some matrix range
        /// found on Start.Top within the span. A cell's vertical extent is never tested, so any row
        /// below that point qualifies once its column matches.
        /// </summary>
        public override bool Contains(LanveRel.Visualization.SIGrid.Position position, bool checkAdditionalRanges)
        {
            if (position.Row < Math.Min(this.Start.Top, this.End.Top))
                return false;

            //support for the hidden BMP items.
            //If cell is hidden, do not calculate it
            if (_exclusions.Any(e => e.Contains(position)))
                return false;

            System.Drawing.Rectangle pos;

            int left = Math.Min(Start.Left, End.Left);
            int right = Math.Max(Start.Right, End.Right);

            for (int i = left; i <= right; i++)
            {
                IMatrixRange range = Report.Matrix.FindRangeFromPosition(Start.Top, i);

                if (range != null)
                {
                    IDictionaryEnumerator ide = range.Cells.GetEnumerator();

                    while (ide.MoveNext())
                    {
                        pos = (ide.Value as LanveRel.GridServices.Matrix.ICell).GetRectangle();

                        // Rectangle.Right is exclusive (X + Width), hence Right - 1. A cell at
                        // Left 4 with width 2 covers columns 4 and 5.
                        if (position.Column >= pos.Left && position.Column <= (pos.Right - 1))
                        {
                            return true;
                        }
                    }
                }
            }

            return false;
        }

        public override bool IsSupported(IMatrixRange range, LanveRel.Visualization.SIGrid.Range position)
        {
            // Besides the base checks, the range's top edge must not be above the row the
            // selection was started on.
            return base.IsSupported(range, position) && (position.Top >= Start.Top);
        }

        #endregion
    }

    /// <summary>
    /// Represents the selection of span column spans from top sheet to bottom sheet.
    /// </summary>
    public class ColumnSpanValuesSelection : SpanSelectionBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ColumnSpanValuesSelection class.
        /// </summary>
        public ColumnSpanValuesSelection(LanveRel.GridServices.Report host)
            : base(host, SelectionType.SpannedColumnValues)
        {
            SelectionMode = RangeSelectionMode.Third;
            IsSpanSelection = true;
        }
        #endregion

        #region Properties

        public override LanveRel.Visualization.SIGrid.Range Range
        {
            get
            {
                // The values area starts one less than the columns-panel height. For example, a
                // height of 3 gives row 2, and Contains then accepts only rows 3 and beyond.
                int row = GridView.GetColumnsPanelHeight(Report) - 1;
                int left = Math.Min(Start.Left, End.Left);
                int right = Math.Max(Start.Right, End.Right);

                return new LanveRel.Visualization.SIGrid.Range(row, left, Report.Matrix.RowCount, right);
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Anchors selection commands on the derived row in Start's left column. It uses Start.Left
        /// even when End lies further left.
        /// </summary>
        public override Position GetStartPositionForSelectionCommand()
        {
            int row = GridView.GetColumnsPanelHeight(Report) - 1;
            return new Position(row, Start.Left);
        }

        /// <summary>
        /// A pure geometric test: exclusions first, then rows strictly below the derived row, then
        /// the inclusive normalized column span. No matrix lookup is made.
        /// </summary>
        public override bool Contains(LanveRel.Visualization.SIGrid.Position position, bool checkAdditionalRanges)
        {
            if (_exclusions.Any(e => e.Contains(position)))
                return false;
            int row = GridView.GetColumnsPanelHeight(Report) - 1;

            if (position.Row <= row)
                return false;

            int left = Math.Min(Start.Left, End.Left);
            int right = Math.Max(Start.Right, End.Right);

            return position.Column >= left && position.Column <= right;
        }

        /// <summary>
        /// Probes each column of the span on the derived row. A ValueRange or EmptyRange found
        /// there has its Key rewritten on the matrix object itself to "row_column", for example
        /// "2_5", so each column yields its own entry. Any other range keeps its key, so one range
        /// spanning several columns is added once.
        /// </summary>
        public override MatrixRangeCollection GetMatrixRanges()
        {
            if (this._cachedMatrixRange == null)
            {
                _cachedMatrixRange = new MatrixRangeCollection();

                int row = GridView.GetColumnsPanelHeight(Report) - 1;
                IMatrixRange range;
               
                int left = Math.Min(Start.Left, End.Left);
                int right = Math.Max(Start.Right, End.Right);
                

                for (int i = left; i <= right; i++)
                {
                    range = Report.Matrix.FindRangeFromPosition(row, i);

                    if ((range != null) && ((range as ValueRange != null) || (range is EmptyRange)))
                    {
                        range.Key = row.ToString() + "_" + i.ToString();
                    }
                    if ((range != null) && (!_cachedMatrixRange.ContainsKey(range.Key)))
                    {
                        _cachedMatrixRange.Add(range);
                    }
                }
            }

            return _cachedMatrixRange;
        }

        public override bool IsSupported(IMatrixRange range, LanveRel.Visualization.SIGrid.Range position)
        {
            int rowToUse = GridView.GetColumnsPanelHeight(Report) - 1;

            // Only value ranges whose top edge lies strictly below the derived row qualify.
            return base.IsSupported(range, position) && (range is ValueRange) && (position.Top > rowToUse);
        }
        #endregion
    }

    /// <summary>
    /// Represents the selection of span members of the column dimension from top sheet to bottom sheet.
    /// </summary>
    public class ColumnSpanMembersSelection : SpanSelectionBase
    {
        #region Constructors

        /// <summary>
        /// Initializes a new instance of the ColumnSpanMembersSelection class.
        /// </summary>
        public ColumnSpanMembersSelection(LanveRel.GridServices.Report host)
            : base(host, SelectionType.SpannedColumnMembers)
        {
            SelectionMode = RangeSelectionMode.None;
        }

        #endregion

        #region Properties

        public override LanveRel.Visualization.SIGrid.Range Range
        {
            get
            {
                int row = GridView.GetColumnsPanelHeight(Report) - 1;
                int left = Math.Min(Start.Left, End.Left);
                int right = Math.Max(Start.Right, End.Right);

                // Same geometry as ColumnSpanValuesSelection: from the derived row to
                // Report.Matrix.RowCount across the normalized span.
                return new LanveRel.Visualization.SIGrid.Range(row, left, Report.Matrix.RowCount, right);
            }
        }

        #endregion

        #region Methods

        public override Position GetStartPositionForSelectionCommand()
        {
            int row = GridView.GetColumnsPanelHeight(Report) - 1;
            return new Position(row, Start.Left);
        }

        /// <summary>
        /// Gives the same result as the values variant. Only the order of the row and exclusion
        /// checks differs.
        /// </summary>
        public override bool Contains(LanveRel.Visualization.SIGrid.Position position, bool checkAdditionalRanges)
        {
            int row = GridView.GetColumnsPanelHeight(Report) - 1;

            if (position.Row <= row)
                return false;

            if (_exclusions.Any(e => e.Contains(position)))
                return false;
            int left = Math.Min(Start.Left, End.Left);
            int right = Math.Max(Start.Right, End.Right);

            return position.Column >= left && position.Column <= right;
        }
        /// <summary>
        /// For each column on the derived row that holds a DimensionFieldRange, it resolves the
        /// owning dimension range and collects that dimension's first child as a LevelRange.
        /// Columns that share a dimension add that level only once. Non-field columns, dimensions
        /// with no children, and children that are not LevelRange are skipped.
        /// </summary>
        public override MatrixRangeCollection GetMatrixRanges()
        {
            if (this._cachedMatrixRange == null)
            {
                _cachedMatrixRange = new MatrixRangeCollection();

                int rowToUse = GridView.GetColumnsPanelHeight(Report) - 1;
                IMatrixRange matrixRange;
                LevelRange levelRange;
                int left = Math.Min(Start.Left, End.Left);
                int right = Math.Max(Start.Right, End.Right);

                for (int i = left; i <= right; i++)
                {
                    matrixRange = Report.Matrix.FindRangeFromPosition(rowToUse, i);
                    if (matrixRange != null)
                    {
                        if (matrixRange is DimensionFieldRange)
                        {
                            DimensionRange dimensionRange = Report.Matrix.FindDimensionRangeFromField((matrixRange as DimensionFieldRange));
                           
                            if (dimensionRange != null && dimensionRange.Children.Count > 0)
                            {
                                levelRange = dimensionRange.Children[0] as LevelRange;
                                if (levelRange != null && !_cachedMatrixRange.ContainsKey(levelRange.Key))
                                {
                                    _cachedMatrixRange.Add(levelRange);
                                }
                            }
                        }
                    }
                }
            }
            return _cachedMatrixRange;
        }

        public override bool IsSupported(IMatrixRange range, LanveRel.Visualization.SIGrid.Range position)
        {
            int rowToUse = GridView.GetColumnsPanelHeight(Report) - 1;
            // Requires a vertical MemberRange whose top edge lies below the derived row.
            return base.IsSupported(range, position) && (range is MemberRange) &&
                (range.Direction == LayoutDirection.vertical) && (position.Top > rowToUse);
        }
        #endregion
    }
}
