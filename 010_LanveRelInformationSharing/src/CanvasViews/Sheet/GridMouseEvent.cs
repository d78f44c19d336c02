using System;
using System.Drawing;

using LanveRel.Visualization.SIGrid;

using LanveRel.InformationSharing.CanvasViews.TopLayers;

using LanveRel.GridServices;

using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Exceptions;


namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    using Range = LanveRel.Visualization.SIGrid.Range; // PivotRanges.cs declares a LanveRel.InformationSharing.Range
	/// <summary>
	/// 	State class describing the current grid event.
	/// </summary>
	public class GridMouseEvent : System.Windows.Forms.MouseEventArgs
	{
		/// <summary>
		/// 	The size of the "padding" footprint for the boundaries of cells.
		/// </summary>
		private const int CellEdgeMousePadding = 2;

		#region Fields

		bool			_handled;
		bool			_isPointer;
		bool			_isNewRange;

		string			_currText;

		StringFormat	_currStringFormat;

		Style			_currStyle;

		private Point _gridCoord = Point.Empty;

		private Point _rangeCoord = Point.Empty;

		private Range _clippedMergedRange = Range.Empty;

		private Range _range = Range.Empty;

		private Range _prevRange = Range.Empty;

		private Rectangle _rangeRect = Rectangle.Empty;

		private Rectangle _clippedMergedRect = Rectangle.Empty;

		private CellEdge _cellEdge;

		private CellPositions _dragCellPosition;

		private CellPositions _selectionCellPosition;

		private System.Windows.Forms.Cursor _cursor = System.Windows.Forms.Cursors.Default;

		/// <summary>
		/// 	The position of this event, assigning the most recent position of this event of any event.
		/// </summary>
		private Position _position;

		private Position _truePosition;

		private IMatrixRange _matrixRange;

		private System.Windows.Forms.MouseEventArgs _sourceEvent;

		private Range _invalidationRange;
		
		#endregion
		#region Constructor

		/// <summary>
		/// The base event reports grid coordinates, not the control coordinates of sourceEvent; the
		/// untranslated event stays reachable through SourceEvent.
		/// </summary>
		protected GridMouseEvent(GridView grid, System.Windows.Forms.MouseEventArgs sourceEvent, Point gridCoord)
			: base(sourceEvent.Button, sourceEvent.Clicks, gridCoord.X, gridCoord.Y, sourceEvent.Delta)
		{
			_grid = grid;
			_sourceEvent = sourceEvent;
			_gridCoord = gridCoord;
		}
		#endregion
		#region Properties

		/// <summary>
		/// 	Gets the true position.  Not rounded to the grid, and not necessarily within the range of the grid.
		/// </summary>
		public Position TruePosition {
			get { return this._truePosition; }
		}

		/// <summary>
		/// 	Gets whether or not the position that this event is working with has been rounded to the grid.
		/// </summary>
		public bool IsRoudedToGrid {
			// A column or row of -1 in the true position marks a point that fell outside the grid
			// and was snapped to it, so any -1 counts as rounded.
			get { return this._truePosition.Column == -1 || this._truePosition.Row == -1; }
		}

		/// <summary>
		///     Gets whether or not this event registers the range to which it occurs to this event.
		/// </summary>
		public bool SuggestConsumeRangeEvent {
			// Only a pointer that is on a real, non-empty matrix range without snapping claims the
			// range; this and SuggestConsumeMouseButtonEvent use the same test.
			get { return !this.IsRoudedToGrid && this.IsMatrixRangeEvent && !this.IsEmptyRangeEvent; }
		}

		/// <summary>
		///     Gets whether or not this event should be consumes the mouse click for the global selection service.
		/// </summary>
		public bool SuggestConsumeMouseButtonEvent {
			get { return !this.IsRoudedToGrid && this.IsMatrixRangeEvent && !this.IsEmptyRangeEvent; }
		}

		public bool IsEmptyRangeEvent {
			get {
				// EmptyRange and a MemberRange over an EmptyMember are both treated as empty, so
				// neither is offered for consumption.
				return (this.MatrixRange is EmptyRange)
				    || (this.MatrixRange is MemberRange && (this.MatrixRange as MemberRange).Member is Prism.Libraries.QuestionComposition.Data.EmptyMember);
			}
		}

		public bool IsSubTotalEvent {
			get {
				var mr = this.MatrixRange as MemberRange;
				if (mr == null) {
					return false;
				}

				return mr.IsSubTotal;
			}
		}

		#region IsEventConsumed

		/// <summary>
		/// 	Repersents whether or not the event has been comsumed within the scope of the event.
		/// </summary>
		public bool Handled {
			get { return this._handled; }
			set { this._handled = value; }
		}

		#endregion
		#region Grid
		GridView _grid;

		/// <summary>
		/// 	The grid involved in the event.
		/// </summary>
		public GridView Grid {
			get { return this._grid; }
		}

		#endregion
		#region IsNewRange

		public bool IsNewRange {
			get { return this._isNewRange; }
		}
		#endregion
		#region IsPointer

		/// <summary>
		/// 	Whether or not the position supplied did, in fact, return a valid matrix range. Passed back from the matrix
		/// 	get matrix(position...) function given to the event.
		/// </summary>
		public bool IsPointer {
			get { return this._isPointer; }
		}

		#endregion

		/// <summary>
		///     The ranges to paint outside of the widget canvas.
		/// </summary>
		public Range InvalidationRange {
			get { return this._invalidationRange; }
		}

		/// <summary>
		/// 	Repersents whether or not the mouse event has a valid range.
		/// </summary>
		public bool IsMatrixRangeEvent {
			get { return this._matrixRange != null; }
		}

		public bool IsValueRangeEvent {
			get { return this._matrixRange is ValueRange; }
		}

		public bool IsMemberRangeEvent {
			get { return this._matrixRange is MemberRange; }
		}

		public bool IsFieldRangeEvent {
			get { return this._matrixRange is FieldRange; }
		}

		public bool IsOverColumnsPanel {
			// A range laid out by rows sits in the columns panel, and one laid out by columns sits
			// in the rows panel; the names are crossed on purpose to match the layout.
			get { return (this._matrixRange != null) && (this._matrixRange.Direction == LayoutDirection.vertical); }
		}

		public bool IsOverRowsPanel {
			get { return (this._matrixRange != null) && (this._matrixRange.Direction == LayoutDirection.horizontal); }
		}

		/// <summary>
		/// 	Returns the row of the event.
		/// </summary>
		public int Row {
			get { return this._position.Row; }
		}

		/// <summary>
		/// 	Returns the column of the event.
		/// </summary>
		public int Column {
			get { return this._position.Column; }
		}

		/// <summary>
		/// 	Gets the cell-edge of this event.
		/// </summary>
		public CellEdge CellEdge {
			get { return this._cellEdge; }
		}

		/// <summary>
		///     Returns the current 3x3 cell position that an event was clicked in.
		/// </summary>
		public CellPositions SelectionCellPosition {
			get {
				// Computed on first read and cached; None doubles as the "not yet computed"
				// marker, so a real None result is recomputed on each read.
				if (this._selectionCellPosition == CellPositions.None) {
					// Uses the clipped rectangle, so the 3x3 cell zone matches the visible part of
					// a merged cell rather than its full extent.
					this._selectionCellPosition = CellPositionsTools.GetCellPositionForSelection(this._gridCoord, this._clippedMergedRect);
				}
				return this._selectionCellPosition;
			}
		}

		public CellPositions DragCellPosition {
			get {
				if (this._dragCellPosition == CellPositions.None) {
					this._dragCellPosition = CellPositionsTools.GetCellPositionForDrag(this._gridCoord, this._clippedMergedRect);
				}
				return this._dragCellPosition;
			}
		}

		public System.Windows.Forms.MouseEventArgs SourceEvent {
			get { return this._sourceEvent; }
		}

		public Position Position {
			get { return this._position; }
		}

		public Range Range {
			get { return this._range; }
		}

		public Range ClippedMergedRange {
			get { return this._clippedMergedRange; }
		}

		public Range PrevRange {
			get { return this._prevRange; }
		}

		public IMatrixRange MatrixRange {
			get { return this._matrixRange; }
		}

		public Rectangle RangeRect {
			get { return this._rangeRect; }
		}

		public Rectangle ClippedMergedRect {
			get { return this._clippedMergedRect; }
		}

		public Point RangeCoord {
			get { return this._rangeCoord; }
		}

		public Point GridCoord {
			get { return this._gridCoord; }
		}

		public System.Windows.Forms.Cursor Cursor {
			get { return this._cursor; }
			set {
				// Null is refused; callers that want the plain arrow should assign
				// Cursors.Default.
				PrismNullArgumentException.VerifyNotNull(value, "Cursor");

				this._cursor = value;
			}
		}

		public Style CurrStyle {
			get { return this._currStyle; }
		}

		public StringFormat CurrStringFormat {
			get { return this._currStringFormat; }
		}

		public string CurrText {
			get { return this._currText; }
		}

		#endregion

		public void UnionInvalidationRange(Range range)
		{
			// Grows the area to repaint; handlers add their own ranges on top of the previous and
			// current range set up at creation.
			this._invalidationRange = Range.Union(range, this._invalidationRange);
		}

		#region Static Functions

		internal static Point PointToRange(Point gridCoord, Rectangle cellRectangle) {
			// Makes the point relative to the cell's top-left, e.g. (105, 42) in a cell at (100,
			// 40) becomes (5, 2).
			gridCoord.X -= cellRectangle.X;
			gridCoord.Y -= cellRectangle.Y;

			return gridCoord;
		}

		/// <summary>
		/// Checks right, left, bottom, top in that order, so in a corner the vertical edges win;
		/// each edge band is CellEdgeMousePadding + 1 pixels wide, counting the border pixel
		/// itself.
		/// </summary>
		internal static CellEdge GetCellEdge(Point gridCoord, Rectangle cellRect)
		{
			CellEdge ret = LanveRel.GridServices.CellEdge.None;

			if ((gridCoord.X >= (cellRect.Right - CellEdgeMousePadding)
				&& gridCoord.X <= cellRect.Right
				))
			{
				ret = LanveRel.GridServices.CellEdge.Right;
			}
			else if (gridCoord.X <= (cellRect.Left + CellEdgeMousePadding)
				&& gridCoord.X >= cellRect.Left)
			{
				ret = LanveRel.GridServices.CellEdge.Left;
			}
			else if (gridCoord.Y >= (cellRect.Bottom - CellEdgeMousePadding)
				&& gridCoord.Y <= cellRect.Bottom
				)
			{
				ret = LanveRel.GridServices.CellEdge.Bottom;
			}
			else if (gridCoord.Y <= (cellRect.Top + CellEdgeMousePadding)
				&& gridCoord.Y >= cellRect.Top)
			{
				ret = LanveRel.GridServices.CellEdge.Top;
			}

			return ret;
		}

		internal static GridMouseEvent CreateEvent(GridView grid, Position roundedPosition, Position truePosition, Point gridCoord)
		{
			// Synthetic event with no button or clicks, and an empty previous range, so every real
			// range it finds counts as new.
			var result = GridMouseEvent.CreateEvent(grid, new System.Windows.Forms.MouseEventArgs(System.Windows.Forms.MouseButtons.None, 0, gridCoord.X, gridCoord.Y, 0), roundedPosition, truePosition, gridCoord, Range.Empty);

			return result;
		}

		internal static GridMouseEvent CreateEvent(GridView grid, System.Windows.Forms.MouseEventArgs sourceEvent, Position roundedPosition, Position truePosition, Point gridCoord, Range prevRange)
		{
			PrismNullArgumentException.VerifyNotNull(grid, "grid");
			PrismNullArgumentException.VerifyNotNull(sourceEvent, "sourceEvent");

			bool isPointer;

			// The rounded position is passed by ref and may be moved by the lookup; the event
			// stores the adjusted value.
			var matrixRange = GridView.GetMatrixRangeFromPosition(grid.Report, ref roundedPosition, out isPointer);

			GridMouseEvent result = new GridMouseEvent(grid, sourceEvent, gridCoord);

			result._position = roundedPosition;
			result._truePosition = truePosition;

			result._isPointer = isPointer;
			result._prevRange = prevRange;
			result._isNewRange = false;

			// Without a usable range every range field stays empty, IsMatrixRangeEvent is false
			// and the invalidation range stays unset.
			if (matrixRange != null && !(matrixRange is EmptyRange)) {
				result._matrixRange = matrixRange;
				result._range = GridView.GetMatrixRangeMergedRange(grid.Report, matrixRange, roundedPosition);
				result._rangeRect = result._range.GetBounds(grid);
				result._rangeCoord = GridMouseEvent.PointToRange(gridCoord, result._rangeRect);
				// Compared with the range of the previous event, so a move inside the same merged
				// cell is not a new range.
				result._isNewRange = !prevRange.Equals(result._range);
				result._cellEdge = GetCellEdge(gridCoord, result._rangeRect);
				// Covers both old and new range so the previous highlight is cleared while the new
				// one is drawn.
				result._invalidationRange = Range.Union(result._prevRange, result._range);
				result._clippedMergedRect = result._rangeRect;
				result._clippedMergedRange = result._range;

				result._currStyle = grid.Report.Matrix.GetStyleByRangeAndPosition(result._matrixRange, result._range.Start.ToPoint());
				// With no style the event is returned early, leaving text, string format and
				// clipped bounds unclipped at their full merged values.
				if (!ErrorReporting.Assert(result._currStyle != null, "GridMouseEvent", "CreateEvent", "Null Style"))
					return result;
				result._currStringFormat = GridView.GetStringFormatFromStyle(grid.GridDocument, result._matrixRange, result._currStyle);
				result._currText = GridPaintEvent.ExtractRangeText(result._matrixRange, result._currStyle);

				// compute a new clip rectangle by getting the min of the row/column boundaires.

				Point topLeft = grid.ConvertControlToGrid(Point.Empty);
				// Maps the control's visible area into grid coordinates so the merged range can be
				// clipped to what is on screen.
				Point bottomRight = grid.ConvertControlToGrid(new Point(grid.Width, grid.Height));

				Rectangle bounds = Rectangle.FromLTRB(topLeft.X, topLeft.Y, bottomRight.X, bottomRight.Y);

				// convert them to range coordinates
				int left = grid.Columns.ColumnAtPoint(topLeft.X, true);
				// that's pixel to index
				grid.Columns.ColumnAtPoint(bottomRight.X, true);
				// that's pixel to index
				int right = grid.Columns.ColumnAtPoint(bottomRight.X, true);
				// that's pixel to index

				int realbottom = grid.Rows.RowAtPoint(bottomRight.Y, true);
				// that's pixel to index

				int scaledLeft = grid.Columns[grid.CustomScrollIndex.X].Left;
				// that's index to pixel
				int scaledTop = grid.Rows[grid.CustomScrollIndex.Y].Top;
				// that's index to pixel

				if (GridView.IsHeader(result._matrixRange)) {
					// top = row 0
					int top = 0;
					// since everything's inclusive, subtract 1 cause zero based
					int bottom = grid.FixedRows - 1;

					// header range
					Range headerRange = new Range(top, left, bottom, right);

					// Header ranges are clipped to the fixed rows and to the visible columns, then
					// to the visible pixel bounds.
					result._clippedMergedRange = result._clippedMergedRange.Intersect(headerRange);
					result._clippedMergedRect = result._clippedMergedRange.GetBounds(grid);
					result._clippedMergedRect = Rectangle.Intersect(result._clippedMergedRect, bounds);
				}
				else {
					// rows
					int topRow = Math.Max(grid.CustomScrollIndex.Y, grid.Rows.RowAtPoint(topLeft.Y, true));
					Math.Max(topRow, grid.Rows.RowAtPoint(bottomRight.Y, true));

					// Body ranges are clipped from the scroll index to the last visible row and
					// column, so parts scrolled under the headers are dropped.
					Range pivotAxisRange = new Range(grid.CustomScrollIndex.Y, grid.CustomScrollIndex.X, realbottom, right);
					result._clippedMergedRange = result.ClippedMergedRange.Intersect(pivotAxisRange);
					result._clippedMergedRect = result._clippedMergedRange.GetBounds(grid);

					// Height is capped to what fits below the scroll origin; e.g. grid height 300,
					// rect top 250, scaledTop 100 leaves at most 150.
					result._clippedMergedRect.Height = Math.Min(result._clippedMergedRect.Height, grid.Height - (result._clippedMergedRect.Top - scaledTop));
				}

				// Width is capped the same way for both headers and body, measured from the left
				// edge of the scrolled-to column.
				result._clippedMergedRect.Width = Math.Min(result._clippedMergedRect.Width, grid.Width - (result._clippedMergedRect.Left - scaledLeft));
			}

			return result;
		}

		#endregion
	}
}
