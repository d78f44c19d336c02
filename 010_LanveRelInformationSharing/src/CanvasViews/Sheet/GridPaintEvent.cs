/*
 * Holds the drawing state for one cell at a time while a grid view paints. CreateEvent or
 * CreateImageCachingEvent builds the event with clip and visible ranges. MoveToRange then points
 * it at a cell position and resolves the matrix range, its merged range, the pixel bounds, the
 * style, the string format, the text and the selection state. Painting code reads the Curr*
 * properties. These layer data-bound style values over the range style and fall back to fixed
 * defaults when no style is set. The fields are overwritten by each move, and the indented-text
 * bounds are computed lazily and reset on every move.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.GridServices;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.Visualization.SIGrid;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Drawing;
using Prism.Dravovex;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    using Range = LanveRel.Visualization.SIGrid.Range; // PivotRanges.cs declares a LanveRel.InformationSharing.Range
    /// <summary>
    /// Derives from PaintEventArgs, so it carries the Graphics and clip rectangle; the Curr* fields
    /// describe whichever cell the last MoveToRange resolved and are overwritten by the next one.
    /// </summary>
    public class GridPaintEvent : PaintEventArgs
    {
        #region Data Members

        /// <summary>
        /// Set to true only by CreateImageCachingEvent; events from CreateEvent leave it false.
        /// </summary>
        private bool _isCachingEvent;
        private bool _isRangeSelected;
        private Style _currStyle;
        private Range _clipRange;
        private Range _visibleRange;
        private Range _currRange;
        private Position _currPosition;
        private Rectangle _currBounds;
        /// <summary>
        /// Lazy cache for CurrIdentedTextBounds; Rectangle.Empty means it has not been computed for
        /// the current range yet.
        /// </summary>
        private Rectangle _currIdentedTextBounds;
        private string _currText;
        private IMatrixRange _currMatrixRange;
        private StringFormat _currStringFormat;
        private GridView _grid;
        private GridDocument _document;

        #endregion

        #region Cto's

        /// <summary>
        /// Does no null checks or range fitting itself; grid is dereferenced at once, and the
        /// factory methods clamp the ranges before calling this.
        /// </summary>
        public GridPaintEvent(GridView grid, Graphics g, Rectangle clipRec, Range clipRange, Range visibleRange)
            : base(g, clipRec)
        {
            _grid = grid;
            _document = grid.GridDocument;
            _clipRange = clipRange;
            _visibleRange = visibleRange;
        }

        #endregion

        #region Properties

        public GridView Grid
        {
            get { return _grid; }
        }

        public GridDocument Document
        {
            get { return _document; }
        }

        public bool IsRangeSelected
        {
            get { return _isRangeSelected; }
        }

        public bool IsRangeInDataSelection
        {
            // True only when the document selector is in data-selection mode and the last
            // MoveToRange found the current range selected.
            get { return _document.Selector.IsDataSelection && IsRangeSelected; }
        }

        public bool IsValidRange
        {
            get
            {
                // All five checks must hold; a range whose bounds have zero width or height counts
                // as invalid, and MoveToRange returns this value as its result.
                return (_currStyle != null) &&
                       !_currPosition.IsEmpty() &&
                       !_currRange.IsEmpty() &&
                       (_currBounds.Width > 0) &&
                       (_currBounds.Height > 0);
            }
        }

        public StringFormat CurrStringFormat
        {
            get { return _currStringFormat; }
        }

        public Font CurrFont
        {
            get
            {
                // A data-bound font property wins; any size or family it lacks is taken from the
                // range style's font (or the default font when no style is set).
                Font defaultFont = _currStyle == null ? DrawingConstants.DefaultFont : _currStyle.TextFont;
                return _currMatrixRange == null ? defaultFont : _currMatrixRange.DataBoundStyle.TryGetFont(defaultFont);
            }
        }

        public string CurrText
        {
            get
            {
                // Starts from the text captured by ExtractRangeText during the last move;
                // CurrMatrixRange is read without a null check, so this needs a move that resolved
                // a matrix range.
                string val = _currText;

                if (this.CurrMatrixRange.DataBoundStyle != null)
                {
                    Mask mask;

                    // A date-time or numeric mask from the data-bound style replaces the text only
                    // for a MemberRange, where the mask is applied to the member rather than to
                    // the stored text.
                    if (this.CurrMatrixRange.DataBoundStyle.TryGetValue(out mask, StyleProperties.DateTimeMaskProperty, StyleProperties.NumericMaskProperty) && this.CurrMatrixRange is MemberRange)
                    {
                        val = mask.ApplyOn(((MemberRange)this.CurrMatrixRange).Member);
                    }
                }

                return val;
            }
        }

        /// <summary>
        /// Returns the curent event bounds
        /// </summary>
        public Rectangle CurrBounds
        {
            get
            {
                return _currBounds;
            }
        }

        public Rectangle CurrIdentedTextBounds
        {
            get
            {
                if (_currIdentedTextBounds.IsEmpty)
                {
                    // The base rectangle is the style's marginal border rect of the current
                    // bounds; indentation is then applied only to member ranges with a positive
                    // level.
                    _currIdentedTextBounds = Style.GenerateMarginalBorderRect(_currBounds);

                    int ident = 0;

                    if (_currMatrixRange is MemberRange)
                    {
                        MemberRange memberRange = _currMatrixRange as MemberRange;

                        ident = memberRange.LevelIdent;

                        if (ident > 0)
                        {
                            // Vertical layout shifts right by the expand image width and down by
                            // the level, and shrinks the height. For example, level 2, style Ident
                            // 10, image width 16 gives X+16, Y+2, Height-20.
                            if (memberRange.Direction == LayoutDirection.vertical)
                            {
                                _currIdentedTextBounds = new Rectangle(_currIdentedTextBounds.X + GridView.GetExpandImage().Width,
                                                                       _currIdentedTextBounds.Y + ident,
                                                                       _currIdentedTextBounds.Width,
                                                                       _currIdentedTextBounds.Height - (memberRange.DefaultStyle.Ident * ident));
                            }
                            else if (memberRange.Direction == LayoutDirection.horizontal)
                            {
                                // Horizontal layout shifts right by the level and shrinks the
                                // width by Ident times level, e.g. level 3 with Ident 10 gives X+3
                                // and Width-30.
                                _currIdentedTextBounds = new Rectangle(_currIdentedTextBounds.X + ident,
                                                                       _currIdentedTextBounds.Y,
                                                                       _currIdentedTextBounds.Width - (memberRange.DefaultStyle.Ident * ident),
                                                                       _currIdentedTextBounds.Height);
                            }
                        }
                    }
                }

                return _currIdentedTextBounds;
            }
        }

        public Rectangle CurrInnerBeavelBounds
        {
            get
            {
                // One-pixel inset on every side: bounds (10,20,50,30) become (11,21,48,28).
                return new Rectangle(_currBounds.X + 1,
                                     _currBounds.Y + 1,
                                     _currBounds.Width - 2,
                                     _currBounds.Height - 2);
            }
        }

        public Brush CurrForegroundBrush
        {
            get
            {
                object color;
                // Precedence is a data-bound foreground color of WPF Color type, converted to GDI,
                // then the style's ForeColor, then black when there is no style.
                if ((this.CurrMatrixRange.DataBoundStyle != null) && this.CurrMatrixRange.DataBoundStyle.TryGetValue(StyleProperties.ForegroundColorProperty, out color) && color is System.Windows.Media.Color)
                {
                    return CBrushes.GetSolidBrush(ColorTools.ConvertToGdi((System.Windows.Media.Color)color));
                }

                if (_currStyle == null)
                {
                    return Brushes.Black;
                }

                return CBrushes.GetSolidBrush(_currStyle.ForeColor);
            }
        }

        /// <summary>
        /// Returns the current back brush to be used
        /// </summary>
        public Brush CurrBackBrush
        {
            get
            {
                object color;
                // Same precedence as the foreground brush, with white as the no-style default.
                if ((this.CurrMatrixRange.DataBoundStyle != null) && this.CurrMatrixRange.DataBoundStyle.TryGetValue(StyleProperties.BackgroundColorProperty, out color) && color is System.Windows.Media.Color)
                {
                    return CBrushes.GetSolidBrush(ColorTools.ConvertToGdi((System.Windows.Media.Color)color));
                }

                if (_currStyle == null)
                {
                    return Brushes.White;
                }

                return CBrushes.GetSolidBrush(_currStyle.BackColor);
            }
        }

        /// <summary>
        /// Returns the current back pen to be used.
        /// </summary>
        public Pen CurrBackPen
        {
            get
            {
                // One-pixel pen in the style's back color, or white when no style is set.
                if (_currStyle == null)
                {
                    return Pens.White;
                }

                return CPens.GetPen(1, _currStyle.BackColor);
            }
        }

        public bool IsCachingEvent
        {
            get { return _isCachingEvent; }
        }

        public Range VisibleRange
        {
            get { return _visibleRange; }
        }

        public Range CurrRange
        {
            get { return _currRange; }
        }

        public Style CurrStyle
        {
            get { return _currStyle; }
        }

        public Position CurrPosition
        {
            get { return _currPosition; }
        }

        public IMatrixRange CurrMatrixRange
        {
            get { return _currMatrixRange; }
        }

        public Range ClipRange
        {
            get { return _clipRange; }
        }

        #endregion

        #region Sealled

        /// <summary>
        /// Zooms the size by a given zoom factor
        /// </summary>
        /// <param name="size">The size to zoom</param>
        /// <param name="zoomFactor">The zoom factor</param>
        /// <returns>A zoomed size</returns>
        public static Size ZoomSize(Size size, float zoomFactor)
        {
            // Ceiling rounds every fractional result up: 10x7 at factor 1.25 gives 12.5→13 and
            // 8.75→9, so 13x9.
            int zoomWith = (int)Math.Ceiling(size.Width * zoomFactor);
            int zoomHeight = (int)Math.Ceiling(size.Height * zoomFactor);

            return new Size(zoomWith, zoomHeight);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Both arguments are required; a null range or style throws before any text is read.
        /// </summary>
        public static string ExtractRangeText(IMatrixRange range, Style style)
        {
            PrismNullArgumentException.VerifyNotNull(range, "range");
            PrismNullArgumentException.VerifyNotNull(style, "style");

            string val = String.Empty;

            // Only a ValueRange can yield text that differs from range.Value; every other range
            // type returns its Value whatever style is passed.
            if (range is ValueRange)
            {
                if (style == range.CurrentStyle)
                {
                    // whenever the style is the original range style, use the range value
                    // since it may have the prompt mask applied for user manipulation
                    val = range.Value;
                }
                else
                {
                    // a situiation where the specified style is not the style of the range
                    // in this case the style must be checked to see if values are allowed
                    val = style.ShowValues ? style.Mask.GetValue(
                                                     (range as ValueRange).UnMaskedValue) : null;
                }
            }
            else
            {
                val = range.Value;
            }

            return val;
        }

        /// <summary>
        /// Updates the paint event with the current bounds
        /// </summary>
        /// <param name="currBounds">The bounds of the paint event</param>
        internal void UpdateCurrentBounds(Rectangle currBounds)
        {
            // Replaces only the bounds; the indented-text cache is reset by MoveToRange and
            // cleared by CreateImageCachingEvent, not here.
            _currBounds = currBounds;
        }

        /// <summary>
        /// Moves this graphics event to the given range, this method updates the current
        /// range, style, content to the given position.
        /// </summary>
        /// <param name="grid">The grid control</param>
        /// <param name="row">The desired range row position</param>
        /// <param name="col">The desired range column position</param>
        /// <returns>True if this range is visible and valid to be displayed on the current grid canvas</returns>
        internal bool MoveToRange(GridView grid, int row, int col)
        {
            // Wraps row and column into a Position and defers to the overload below.
            return MoveToRange(grid, new Position(row, col));
        }

        /// <summary>
        /// Moves this graphics event to the given range, this method updates the current
        /// range, style, content to the given position.
        /// </summary>
        /// <param name="grid">The grid control</param>
        /// <param name="position">The desired range position</param>
        /// <returns>True if this range is visible and valid to be displayed on the current grid canvas</returns>
        internal bool MoveToRange(GridView grid, Position position)
        {
            // Cleared first so that every early false return leaves the event unselected.
            _isRangeSelected = false;

            if (grid == null)
            {
                return false;
            }

            if (position.IsEmpty())
            {
                return false;
            }

            bool isIdentedProprty = false;

            // Position goes by ref, so the lookup may adjust it; the adjusted value is what gets
            // stored in _currPosition at the end.
            _currMatrixRange = GridView.GetMatrixRangeFromPosition(grid.Report, ref position, out isIdentedProprty);

            // Reset before any early return so the next read of CurrIdentedTextBounds recomputes
            // for the new range.
            _currIdentedTextBounds = Rectangle.Empty;

            if (_currMatrixRange == null)
            {
                // A missing matrix range is reported through the assertion helper and the move
                // fails.
                ErrorReporting.Assert(false, "GridPaintEvent", "MoveToRange", "Null Matrix Range");
                return false;
            }

            // Bounds, style, text and selection below are all taken from this range, not from the
            // single requested cell.
            _currRange = GridView.GetMatrixRangeMergedRange(grid.Report, _currMatrixRange, position);

            if (_currRange.IsEmpty())
            {
                return false;
            }

            // Converts grid indices to a control-pixel rectangle; one with no width or height
            // cannot be painted, so the move fails.
            _currBounds = grid.ConvertIndexToControl(_currRange);

            if (_currBounds.Height < 1 || _currBounds.Width < 1)
            {
                return false;
            }

            // The style is looked up at the range's start point, not at the requested position.
            _currStyle = grid.Report.Matrix.GetStyleByRangeAndPosition(_currMatrixRange, _currRange.Start.ToPoint());

            // The assertion returns its condition, so a null style reports and then fails the
            // move.
            if (!ErrorReporting.Assert(_currStyle != null, "GridPaintEvent", "MoveToRange", "Null Style"))
            {
                return false;
            }

            // String format and text both need the style resolved above, so they must come after
            // it.
            _currStringFormat = GridView.GetStringFormatFromStyle(this.Document, _currMatrixRange, _currStyle);

            _currText = ExtractRangeText(_currMatrixRange, _currStyle);

            // Selection is tested at the range start, matching the point used for the style
            // lookup.
            _isRangeSelected = _document.Selector.IsSelected(_currMatrixRange, _currRange.Start);

            _currPosition = position;

            // Returns the combined check, which also needs the stored position to be non-empty.
            return IsValidRange;
        }

        #endregion

        #region Static Methods

        internal static GridPaintEvent CreateEvent(GridView grid, Graphics g, Rectangle clipRec, Range clipRange, Range visibleRange)
        {
            PrismNullArgumentException.VerifyNotNull(grid, "grid");
            PrismNullArgumentException.VerifyNotNull(g, "g");

            // Both ranges are clamped to the grid's row and column counts before the event is
            // built.
            clipRange.FitTo(grid.RowsCount, grid.ColumnsCount);
            visibleRange.FitTo(grid.RowsCount, grid.ColumnsCount);

            return new GridPaintEvent(grid, g, clipRec, clipRange, visibleRange);
        }

        internal static GridPaintEvent CreateImageCachingEvent(GridView grid, Graphics g, Rectangle clipRec, Range cachingRange)
        {
            PrismNullArgumentException.VerifyNotNull(grid, "grid");
            PrismNullArgumentException.VerifyNotNull(g, "g");

            // The visible range is the whole grid, from (0,0) to the last row and column; the clip
            // range is the range being cached.
            GridPaintEvent chacheEvent = new GridPaintEvent(grid, g, clipRec, cachingRange, new Range(0, 0, grid.Rows.Count - 1, grid.Columns.Count - 1));
            chacheEvent._isCachingEvent = true;

            // The result of the move is ignored here; validity is checked once, at the return.
            chacheEvent.MoveToRange(grid, cachingRange.Start);
            // The location is zeroed so the cell draws at the image origin, and the cache is
            // cleared so indented bounds are recomputed from the moved rectangle.
            chacheEvent._currBounds.Location = Point.Empty;
            chacheEvent._currIdentedTextBounds = Rectangle.Empty;

            // Callers get null whenever the cell at the caching range start cannot be painted.
            return chacheEvent.IsValidRange ? chacheEvent : null;
        }

        #endregion
    }
}
