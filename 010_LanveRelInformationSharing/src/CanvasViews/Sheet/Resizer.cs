/*
 * Drives interactive column-width and row-height resizing for a GridView by dragging cell edges.
 * While no mouse button is down, TryMouseMoveOnResizeArea turns the hovered cell edge into a
 * target cell and a direction. InvokeMouseDown then starts a session, InvokeMouseMoveWhenActive
 * resizes the host row or column live, and InvokeMouseUp stores the final size in the report
 * appearance and invalidates the grid. Draw paints a dotted guide line along the edge being
 * dragged, and a left-button double-click on a vertical edge runs the AutoSizeColumn command
 * instead. The session, its target and its direction persist across events until Reset clears
 * them.
 */
using Prism.Runtime.AES;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Brushes = Prism.Runtime.Common.Drawing.CBrushes;
using Colors = Prism.Runtime.Common.Drawing.CColors;
using Pens = Prism.Runtime.Common.Drawing.CPens;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Widgets;
using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;
using LanveRel.Visualization.SIGrid;
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    using Range = LanveRel.Visualization.SIGrid.Range; // PivotRanges.cs declares a LanveRel.InformationSharing.Range
    public class Resizer
    {
		/// <summary>
		/// Lowest height CalculateRowHeight returns; column widths are clamped to 1 inline.
		/// </summary>
		private const int MinRowHeight = 1;
		private const int MinColumnWidth = 1;
		internal const int DefaultRowHeight = 25;
        /// <summary>
        /// Grid whose rows, columns and report appearance every resize reads and writes; it is set
        /// once in the constructor.
        /// </summary>
        private GridView _host;
        /// <summary>
        /// Becomes true on the first mouse move during an active session. It is cleared only by
        /// Reset.
        /// </summary>
        private bool _wasResized;
        private bool _isSessionStarted;
        /// <summary>
        /// horizontal means a column width is being changed, and vertical means a row height; none
        /// means no edge is targeted.
        /// </summary>
        private LayoutDirection _direction;
        /// <summary>
        /// Cell whose right or bottom edge is being dragged. A hovered left or top edge is stored
        /// as the neighbouring previous column or row.
        /// </summary>
        private Position _coordinate = Position.Empty;
        /// <summary>
        /// Let Draw paint the guide line for row and column resizing respectively.
        /// </summary>
        private bool _drawRowResize = true;
        private bool _drawColumnResize = true;
        private bool _autoUpdateRows = true;
        private bool _autoUpdateColumns = true;
		internal Resizer(GridView host)
		{
			PrismNullArgumentException.VerifyNotNull(host, "host");
		    _host = host;
		}

		/// <summary>
		/// Widest a dragged column may become: the host width less 8 pixels.
		/// </summary>
		public int MaxColumnWidth
		{
            get
            {
                return _host.Width - 8;
            }
        }

        /// <summary>
        /// Tallest a non-fixed row may become: the space below the headers less 8 pixels.
        /// </summary>
        public int MaxRowHeight
        {
            get
            {
                return _host.Height - _host.HeadersHeight - 8;
            }
        }

        /// <summary>
        /// Caps fixed (header) rows. For example, Height 600 with FixedRows 4 gives 600/3-20=180.
        /// FixedRows 1 divides by Max(1,0)=1, giving 580. The result is never below 20.
        /// </summary>
        public Int32 MaxHeaderRowHeight
        {
            get
            {
                return Math.Max(20, (int) Math.Round((float) _host.Height / (float) Math.Max(1, _host.FixedRows - 1) - 20));
            }
        }

        /// <summary>
        /// -1 unless a column (horizontal) resize is targeted; ResizingRow mirrors this for rows.
        /// </summary>
        public int ResizingColumn
        {
            get
            {
                if (_direction != LayoutDirection.horizontal)
                {
                    return -1;
                }
                return _coordinate.Column;
            }
        }

        public int ResizingRow
        {
            get
            {
                if (_direction != LayoutDirection.vertical)
                {
                    return -1;
                }
                return _coordinate.Row;
            }
        }

        public GridView Host
        {
            get
            {
                return _host;
            }
        }

        /// <summary>
        /// Resizing is allowed only while the host environment lock state is None.
        /// </summary>
        public bool IsSupported
        {
            get
            {
                return _host.Environment.LockState == EnvironmentLockState.None;
            }
        }

        public bool IsActive
        {
            get
            {
                return _isSessionStarted;
            }
        }

        /// <summary>
        /// True only after TryMouseMoveOnResizeArea has found a resizable edge under the pointer.
        /// </summary>
        public bool CanStart
        {
            get
            {
                return _direction != LayoutDirection.none && !_coordinate.IsEmpty();
            }
        }

		public bool WasResized
		{
			get { return _wasResized; }
		}

		/// <summary>
		/// Left and right edges give the vertical-split cursor, top and bottom edges the horizontal
		/// one, and anything else the default.
		/// </summary>
		public static Cursor GetCursor(CellEdge cellEdge)
		{
			Cursor Result = Cursors.Default;
			if (cellEdge == CellEdge.Left || cellEdge == CellEdge.Right)
			{
				Result = Cursors.VSplit;
			}
			else if (cellEdge == CellEdge.Top || cellEdge == CellEdge.Bottom)
			{
				Result = Cursors.HSplit;
			}
			return Result;
		}

		/// <summary>
		/// Callers set Handled only when this returns a non-default cursor, so direction none
		/// leaves events unhandled.
		/// </summary>
		public static Cursor GetCursor(LayoutDirection direction)
		{
			Cursor Result = Cursors.Default;
			if (direction == LayoutDirection.horizontal)
			{
				Result = Cursors.VSplit;
			}
			else if (direction == LayoutDirection.vertical)
			{
				Result = Cursors.HSplit;
			}
			return Result;
		}

		/// <summary>
		/// Reapplies row heights across a panel range after a row resize. Automatic top/left
		/// recalculation is suspended for the duration and restored at the end, and size refresh is
		/// frozen around each loop.
		/// </summary>
		protected virtual void Resize_UpdateRowHeight(int row, LayoutDirection panelLayout)
		{
			// Captured before any row is rewritten. From InvokeMouseUp this is the height the drag
			// already applied, so it is what the other rows copy.
			int HeaderRowHeight = _host.Rows[row].Height;
			Header Header = null;
			_host.Rows.AutoCalculateTop = false;
			_host.Columns.AutoCalculateLeft = false;
			PanelRange rowPanelRange = _host.Report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
			PanelRange columnPanelRange = _host.Report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
			// Horizontal layout walks the rows of the row panel range. Rows whose header spans a
			// panel range take the header's stored size; rows with fields take
			// VerticalFieldsRowHeight, defaulting to HEADER_DEFAULT_HEIGHT when not positive. The
			// rest take the captured height.
			if (rowPanelRange != null && panelLayout == LayoutDirection.horizontal)
			{
				_host.FreezeSizeRefresh = true;
				Rectangle rect = rowPanelRange.GetRectangle();
				for (int i = rect.Top; i < rect.Bottom; ++i)
				{
					Header = _host.Report.Matrix.RowHeaders[i];
					if (Header.MaxRange is PanelRange)
					{
						_host.Rows[i].Height = Header.Size;
						continue;
					}
					if (i > _host.Rows.Count)
					{
						break;
					}
					if (Header.HasFields)
					{
						if (_host.Report.Appearance.VerticalFieldsRowHeight <= 0)
						{
							_host.Report.Appearance.VerticalFieldsRowHeight = Header.HEADER_DEFAULT_HEIGHT;
						}
						_host.Rows[i].Height = _host.Report.Appearance.VerticalFieldsRowHeight;
					}
					else
					{
						_host.Rows[i].Height = HeaderRowHeight;
					}
					// Writes the applied height back so the header and the grid row agree.
					Header.Size = _host.Rows[i].Height;
				}
				_host.FreezeSizeRefresh = false;
			}
			// Vertical layout walks the column panel range. Its first row changes only when it has
			// fields; later rows take HorizontalFieldsRowHeight if they have fields and the
			// captured height otherwise.
			if (columnPanelRange != null && panelLayout == LayoutDirection.vertical)
			{
				_host.FreezeSizeRefresh = true;
				Rectangle rect = columnPanelRange.GetRectangle();
				for (int i = rect.Top; i < rect.Bottom; ++i)
				{
					Header = _host.Report.Matrix.RowHeaders[i];
					if (i > _host.Rows.Count)
					{
						break;
					}
					if (i == rect.Top)
					{
						if (Header.HasFields)
						{
							if (_host.Report.Appearance.HorizontalFieldsRowHeight <= 0)
							{
								_host.Report.Appearance.HorizontalFieldsRowHeight = Header.HEADER_DEFAULT_HEIGHT;
							}
							_host.Rows[i].Height = _host.Report.Appearance.HorizontalFieldsRowHeight;
						}
					}
					else if (Header.HasFields)
					{
						if (_host.Report.Appearance.HorizontalFieldsRowHeight <= 0)
						{
							_host.Report.Appearance.HorizontalFieldsRowHeight = Header.HEADER_DEFAULT_HEIGHT;
						}
						_host.Rows[i].Height = _host.Report.Appearance.HorizontalFieldsRowHeight;
					}
					else
					{
						_host.Rows[i].Height = HeaderRowHeight;
					}
				}
				_host.FreezeSizeRefresh = false;
			}
			_host.Rows.AutoCalculateTop = true;
			_host.Columns.AutoCalculateLeft = true;
		}

		/// <summary>
		/// Ends the session and clears the target, so CanStart is false until the next hover finds
		/// an edge.
		/// </summary>
		public void Reset()
        {
            _isSessionStarted = false;
            _wasResized = false;
            _coordinate = Position.Empty;
            _direction = LayoutDirection.none;
        }

		/// <summary>
		/// Collapses the full column span to a zero-width rectangle at its right edge, or the full
		/// row span to a zero-height one at its bottom, and draws it as a line.
		/// </summary>
		public void Draw(PaintEventArgs e)
		{
			PrismNullArgumentException.VerifyNotNull(e, "e");
			Rectangle tmpRangeRectangle = Rectangle.Empty;
			if (_direction == LayoutDirection.horizontal)
			{
			    if (_drawColumnResize)
			    {
			        tmpRangeRectangle = _host.ConvertIndexToControl(new Range(0, _coordinate.Column, _host.Rows.Count - 1, _coordinate.Column));
			        tmpRangeRectangle.X = tmpRangeRectangle.Right;
			        tmpRangeRectangle.Width = 0;
			    }
			}
			else if (_direction == LayoutDirection.vertical)
			{
			    if (_drawRowResize)
			    {
			        tmpRangeRectangle = _host.ConvertIndexToControl(new Range(_coordinate.Row, 0, _coordinate.Row, _host.Columns.Count - 1));
			        tmpRangeRectangle.Y = tmpRangeRectangle.Bottom;
			        tmpRangeRectangle.Height = 0;
			    }
			}
			// Rectangle.IsEmpty requires position and size all zero, so a collapsed guide still
			// draws, while direction none leaves Rectangle.Empty and draws nothing.
			if (!tmpRangeRectangle.IsEmpty)
			{
				SmoothingMode Smoothing = e.Graphics.SmoothingMode;
				e.Graphics.SmoothingMode = SmoothingMode.None;
				// A solid white line is drawn under the dotted black one so the gaps stay visible
				// on dark cells. Smoothing is switched off for a crisp one-pixel line and restored
				// afterwards.
				e.Graphics.DrawLine(Pens.GetPen(0, Color.White), tmpRangeRectangle.Left, tmpRangeRectangle.Top, tmpRangeRectangle.Right, tmpRangeRectangle.Bottom);
				e.Graphics.DrawLine(Pens.DottedBlack, tmpRangeRectangle.Left, tmpRangeRectangle.Top, tmpRangeRectangle.Right, tmpRangeRectangle.Bottom);
				e.Graphics.SmoothingMode = Smoothing;
			}
		}
       
        /// <summary>
        /// Starts a session only for the left button and only when a prior hover targeted an edge.
        /// </summary>
        internal void InvokeMouseDown(GridMouseEvent e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            if (!CanStart)
            {
                return;
            }
            _isSessionStarted = true;
            e.Cursor = GetCursor(_direction);
            e.Handled = e.Cursor != Cursors.Default;
        }

        /// <summary>
        /// Auto-sizes the targeted column on a left or right edge. A left edge was already mapped
        /// to the previous column during hover.
        /// </summary>
        internal void InvokeDoubleClick(GridMouseEvent e)
        {
            if (e.Button != MouseButtons.Left)
            {
                return;
            }
            if (!CanStart)
            {
                return;
            }
            if (!IsValid(e.CellEdge, e.Position))
            {
                return;
            }
            if (e.CellEdge != CellEdge.Right && e.CellEdge != CellEdge.Left)
            {
                return;
            }
            if (e.Grid.Report.IsEmptyResultSet)
            {
                return;
            }
            FieldRange fieldRange = _host.Report.Matrix.FindVerticalFieldRangeByColumn(_coordinate.Column);
            MatrixRangeCollection mrcOfColumn = null;
            IMatrixRange row = null;
            // Without a vertical field range, the column's stored size is removed under the member
            // tuple's string key, and the tuple's last range is auto-sized. Otherwise the size
            // stored under the field key is removed and the range at the target cell is used.
            if (fieldRange == null)
            {
                mrcOfColumn = _host.Report.Matrix.GetRangeTupleByColumn(_coordinate.Column, RangeTypes.HorizontalMembers);
                if (mrcOfColumn.Count > 0)
                {
                    _host.Report.Appearance.ModifiedTupleSizes.Remove(mrcOfColumn.ToString());
                }
                row = mrcOfColumn[mrcOfColumn.Count - 1];
            }
            else
            {
                if (_host.Report.Appearance.ModifiedTupleSizes.ContainsKey(fieldRange.Key))
                {
                    _host.Report.Appearance.ModifiedTupleSizes.Remove(fieldRange.Key);
                }
                row = _host.Report.Matrix.FindRangeFromPosition(_coordinate.Row, _coordinate.Column);
            }
            // The collection is new, so it receives the range whenever that range is not null.
            MatrixRangeCollection mrc = new MatrixRangeCollection();
            if (mrc.Count > 0 && !mrc.ContainsKey(row.Key))
            {
                mrc.Add(row);
            }
            else if (mrc.Count == 0 && row != null)
            {
                mrc.Add(row);
            }
            var cmd = _host.GridDocument.CreateContextCommand("AutoSizeColumn") as AutoSizeColumnCommand;
            // Executed without undo support, with the single range as its argument.
            cmd.SupportUndo = false;
            cmd.Execute(mrc);
            e.Handled = true;

        }
        /// <summary>
        /// Commits the drag. The session flag stays set until Reset.
        /// </summary>
        internal void InvokeMouseUp(GridMouseEvent e)
        {
            if (!_isSessionStarted)
            {
                return;
            }
            bool invalidateGrid = false;
            bool forceInvalidation = false;

            e.Cursor = GetCursor(_direction);
            // Row heights are persisted only in two cases: a fixed row with fields sets
            // VerticalFieldsRowHeight, and a host with a global row height first reapplies panel
            // row heights and then sets GlobalRowHeight. In any other case only the height applied
            // during the drag remains.
            if (_direction == LayoutDirection.vertical)
            {
                int newSize = CalculateRowHeight(_coordinate.Row, e.GridCoord.Y);
                if (_coordinate.Row < _host.FixedRows && _host.Report.Matrix.RowHeaders[_coordinate.Row].HasFields)
                {
                    forceInvalidation = true;
                    invalidateGrid = true;
                    _host.Report.Appearance.VerticalFieldsRowHeight = newSize;
                }
                else if (_host.HasGlobalRowHeight)
                {
                    forceInvalidation = true;
                    invalidateGrid = true;
                    Resize_UpdateRowHeight(_coordinate.Row, LayoutDirection.horizontal);
                    _host.Report.Appearance.GlobalRowHeight = newSize;
                }
            }
            else if (_direction == LayoutDirection.horizontal)
            {
                // Width is pointer X minus the column's left, clamped to 1..MaxColumnWidth. For
                // example, X=250 with Left=100 gives 150, and X=90 gives 1.
                int newSize = Math.Max(1, Math.Min(e.GridCoord.X - _host.Columns[_coordinate.Column].Left, MaxColumnWidth));
                // Columns below the row-set count are keyed by their field range; later columns
                // are keyed by their horizontal member tuple. An assertion reports when neither
                // key is found.
                if (_coordinate.Column < _host.Report.RowSets.Count)
                {
                    FieldRange fieldRange = _host.Report.Matrix.FindFieldRangeByColumn(_coordinate.Column);
                    if (fieldRange != null)
                    {
                        _host.Report.Appearance.AddModifiedTupleSize(fieldRange, newSize);
                    }
                    else
                    {
                        ErrorReporting.Assert(false, "GridView", "OnMouseUpAfterResize", "no tuple");
                    }
                }
                else
                {
                    MatrixRangeCollection rangeTupleByColumn = _host.Report.Matrix.GetRangeTupleByColumn(_coordinate.Column, RangeTypes.HorizontalMembers);
                    if (rangeTupleByColumn != null && rangeTupleByColumn.Count > 0)
                    {
                        _host.Report.Appearance.AddModifiedTupleSize(rangeTupleByColumn, newSize);
                    }
                    else
                    {
                        ErrorReporting.Assert(false, "GridView", "OnMouseUpAfterResize", "no tuple");
                    }
                }
                _host.Columns[_coordinate.Column].Width = newSize;
                forceInvalidation = true;
                invalidateGrid = true;
            }
            // Every committed resize clears the host cache, marks the whole grid for repaint and
            // raises the size-changed event.
            if (forceInvalidation)
            {
				_host.InvalidateAllCache();
                e.UnionInvalidationRange(new Range(0, 0, _host.RowsCount, _host.ColumnsCount));
            }
            if (invalidateGrid)
			{
				_host.OnGridSizeChanged(EventArgs.Empty);
            }
            e.Handled = e.Cursor != Cursors.Default;
        }

        /// <summary>
        /// Re-targets on every hover. State is cleared first, so moving off an edge or pressing a
        /// button leaves CanStart false.
        /// </summary>
        internal void TryMouseMoveOnResizeArea(GridMouseEvent e)
        {
            _coordinate = Position.Empty;
            _direction = LayoutDirection.none;
            if (e.Button != MouseButtons.None)
            {
                return;
            }
            if (e.CellEdge == CellEdge.None)
            {
                return;
            }
            if (!IsSupported)
            {
                return;
            }
            if (e.IsValueRangeEvent)
            {
                return;
            }
            if (!IsValid(e.CellEdge, e.Position))
            {
                return;
            }
            // A right edge resizes its own column. A left edge resizes the column before it, so
            // column 0's left edge does nothing.
            if (e.CellEdge == CellEdge.Right && _host.ResizeHorizontally)
            {
                _coordinate = e.Position;
                _direction = LayoutDirection.horizontal;
            }
            else if (e.CellEdge == CellEdge.Left && _host.ResizeHorizontally)
            {
                
                if (e.Position.Column > 0)
                {
                    _coordinate = new Position(e.Position.Row, e.Position.Column - 1);
                    _direction = LayoutDirection.horizontal;
                }
            }
            else if (e.CellEdge ==  CellEdge.Bottom && _host.ResizeVertically)
            {
                _coordinate = e.Position;
                _direction = LayoutDirection.vertical;
            }
            else if (e.CellEdge == CellEdge.Top && _host.ResizeVertically)
            {
                // A top edge resizes the row above. When the row is the first one scrolled into
                // view under the fixed rows, the row above on screen is the last fixed row. For
                // example, with FixedRows 3 and row 10 first in view, row 2 is targeted.
                if (e.Position.Row > 0)
                {
                    if (e.Position.Row ==  e.Grid.CustomScrollIndex.Y)
                    {
                        _coordinate = new Position(e.Grid.FixedRows - 1, e.Position.Column);
                    }
                    else
                    {
						_coordinate = new Position(e.Position.Row - 1, e.Position.Column);
                    }
                    _direction = LayoutDirection.vertical;
                }
            }
            e.Cursor = GetCursor(_direction);
            e.Handled = e.Cursor != Cursors.Default;
        }

        /// <summary>
        /// Applies the size live on each move, to the host column or row only. The report
        /// appearance is updated later by InvokeMouseUp.
        /// </summary>
        internal void InvokeMouseMoveWhenActive(GridMouseEvent e)
        {
            if (!IsActive)
            {
                return;
            }
            _wasResized = true;
            bool invalidateGrid = false;
            e.Cursor = GetCursor(_direction);
            if (_direction == LayoutDirection.horizontal)
            {
                int newSize = Math.Max(1, Math.Min(e.GridCoord.X - _host.Columns[_coordinate.Column].Left, MaxColumnWidth));
                if (newSize > 0)
                {
                    invalidateGrid = true;
                    _host.Columns[_coordinate.Column].Width = newSize;
                }
            }
            else
            {
                int newSize = CalculateRowHeight(_coordinate.Row, e.GridCoord.Y);
                if (newSize > 0)
                {
                    _host.Rows[_coordinate.Row].Height = newSize;
                    invalidateGrid = true;
                }
            }
            if (invalidateGrid)
			{
				_host.OnGridSizeChanged(EventArgs.Empty);
            }
            e.Handled = e.Cursor != Cursors.Default;
        }

        /// <summary>
        /// Height is pointer Y minus the row's top, at least MinRowHeight. For example, Top 40 with
        /// Y 70 gives 30. Fixed rows are capped by MaxHeaderRowHeight, other rows by MaxRowHeight.
        /// </summary>
        private int CalculateRowHeight(int row, int yCoord)
        {
            int newSize = Math.Max(MinRowHeight, yCoord - _host.Rows[row].Top);
            if (row < _host.FixedRows)
            {
                newSize = Math.Min(MaxHeaderRowHeight, newSize);
            }
            else
            {
                newSize = Math.Min(MaxRowHeight, newSize);
            }
            return newSize;
        }

        /// <summary>
        /// Left and right edges need ResizeVertically and must lie in a fixed row. The column's
        /// left edge must not be at column 0, and its right edge must be inside the column count.
        /// </summary>
        private bool IsValid(CellEdge cellEdge, Position position)
        {
            if (!IsSupported)
            {
                return false;
            }
            if (cellEdge == CellEdge.Left || cellEdge == CellEdge.Right)
            {
                if (!_host.ResizeVertically)
                {
                    return false;
                }
                if (position.Row >= _host.FixedRows)
                {
                    return false;
                }
                if (position.Column >= _host.Columns.Count && cellEdge == CellEdge.Right)
                {
                    return false;
                }
                if (position.Column == 0 && cellEdge == CellEdge.Left)
                {
                    return false;
                }
                return true;
            }
            else if (cellEdge == CellEdge.Bottom || cellEdge == CellEdge.Top)
            {
                if (!_host.ResizeHorizontally)
                {
                    return false;
                }
                if (position.Row >= _host.Rows.Count || position.Row < _host.FixedRows - 1)
                {
                    if (cellEdge == CellEdge.Bottom)
                        return false;
                }
                if (position.Row < _host.FixedRows && cellEdge == CellEdge.Top)
                {
                    return false;
                }
                return true;
            }
            return false;
        }
    }
}
