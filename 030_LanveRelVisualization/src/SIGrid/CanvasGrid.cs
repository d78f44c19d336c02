/*
 * Routes host input into a virtual grid and drives edge auto-scrolling while a button is held. The
 * container forwards mouse, key, focus and drag input through the internal Invoke methods. The
 * mouse ones convert control coordinates to grid pixels and to rounded and true cell positions,
 * then call virtual hooks that subclasses override. While the owner's canvas is in its focus-less
 * state, mouse input goes to the FocusLess hooks instead. A press on the grid followed by a left-
 * or right-button drag near the edges, or off the canvas, starts a timer. Each tick shifts the
 * owner's scroll position and replays the last mouse move until release, leave or dispose.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Windows.Forms;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas.GraphicElements.Grid;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.CanvasHeader;



namespace LanveRel.Visualization.SIGrid
{
	/// <summary>
	/// Grid control hosted by a GridContainer (oOwner), which supplies the canvas and the scroll
	/// position. Every path here that uses oOwner first checks it and its Canvas for null, and
	/// falls back to a neutral result when either is missing.
	/// </summary>
	public class CanvasGrid : GridVirtual, IContainableControl
	{
		#region Default sizes
		public const int DEFAULT_AUTOSIZE_ADDITION = 15;
        public const int DEFAULT_COL_WIDTH = 85;
        public const int DEFAULT_ROW_HEIGHT = 22;
        #endregion
        #region Scroll Constants
        //Constants taken from Windows Forms' ScrollableControl

        internal const int _MinTickValue = 1;
        /// <summary>
        /// Upper bound, in scroll units per tick, for the pointer-inside-edge case in
        /// CalculateAutoScrollDeltas(Point).
        /// </summary>
        internal const int _MaxTickValue = 2;
        /// <summary>
        /// Pixel distance past an edge at which the tick speed reaches _MaxTickValue.
        /// </summary>
        internal const int _MaxTickScrollDistance = 128;
        /// <summary>
        /// Angle, in degrees, added to the overshoot in the sine-based delta formula, so even a
        /// 1-pixel overshoot gives a non-zero step.
        /// </summary>
        internal const int _ScrollStartValue = 15;
        /// <summary>
        /// Largest pixel delta the sine-based overload can return, reached once the angle is capped
        /// at 90 degrees.
        /// </summary>
        internal const int _MaxScrollFactor = 22;
        /// <summary>
        /// Width of the band inside each edge that counts as "near the side" for auto-scrolling. At
        /// the top, the band sits just above the header bottom.
        /// </summary>
        internal const int _ScrollMargin = 8;
        /// <summary>
        /// Tick period of the auto-scroll timer, in milliseconds.
        /// </summary>
        internal const int _ScrollTimerInterval = 100;

        #endregion

		#region Members

        /// <summary>
        /// Container that owns this grid. It is read for its Canvas and its ScrollPosition.
        /// </summary>
        protected GridContainer oOwner;
        /// <summary>
        /// True only while the timer replays a mouse move, so OnGridMouseMove does not start or
        /// stop the timer from inside its own tick.
        /// </summary>
        protected bool _duringTimerTick = false;
        protected bool _drawSelection = true;

        /// <summary>
        /// Auto-scroll timer. It is created stopped in the constructor and set to null on dispose,
        /// which makes the tick handler return at once.
        /// </summary>
        private Timer _scrollTimer;

        /// <summary>
        /// Grid-pixel point of the last single-click press. It is reset to
        /// DrawingConstants.MinPoint on release or leave, and InvokeMouseUp compares against it to
        /// detect a click.
        /// </summary>
        protected Point _mouseDownPoint;
        /// <summary>
        /// Rounded cell of the last single-click press. It is Position.Empty when no press is
        /// active.
        /// </summary>
        protected Position _mouseDownPosition;

        /// <summary>
        /// Last pointer position in control coordinates. The timer uses it both to compute the
        /// scroll step and as the location of the replayed move.
        /// </summary>
        protected Point _lastMouseCoord;
       

		protected Point currentPos=new Point(-1,-1);
        private DragData oCurrDD;
		#endregion

		#region Properties

		#region DrawSelection

		/// <summary>
		/// Flag for subclasses to decide whether to paint the selection. It defaults to true, and
		/// the base class only stores it.
		/// </summary>
		public virtual bool DrawSelection
		{
			get{return _drawSelection;}
			set 
			{
                _drawSelection = value;
			}
		}

		#endregion

        #region MouseDownPosition

        public Position MouseDownPosition
        {
            get
            {
                return _mouseDownPosition;
            }
        }

        /// <summary>
        /// True between a single-click press and the next release or leave. A double click does not
        /// set the press cell, so it does not count as a press here.
        /// </summary>
        public bool MouseDownOnGrid
        {
            get
            {
                return !_mouseDownPosition.IsEmpty();
            }
        }
        #endregion


		#endregion

        /// <summary>
        /// The base grid offers no context menu. Subclasses override this to supply one.
        /// </summary>
        public virtual Canvas.Common.PopupMenuArgs GridContextMenu
        {
            get { return null; }
        }


		#region constructor
		/// <summary>
		/// Enables drops and creates the auto-scroll timer in a stopped state with its tick handler
		/// attached.
		/// </summary>
		public CanvasGrid() 
		{
            AllowDrop = true;
            _scrollTimer = new System.Windows.Forms.Timer();
            _scrollTimer.Interval = _ScrollTimerInterval;
            _scrollTimer.Tick += new EventHandler(_scrollTimer_Elapsed);
		}
		#endregion
	
      

        #region Grid's structure properties

        #region CalculateAutoScrollDeltas

        /// <summary>
        /// Sine-eased pixel deltas for a point outside the rectangle given by top, bottom, left and
        /// right. Each axis computes the angle as the overshoot plus 15 degrees, capped at 90, and
        /// scales its sine by 22. Example: 5 pixels above top gives an angle of 20, and 22*sin(20°)
        /// is about 7.5, which rounds to 8, so dy = -8. Any overshoot of 75 pixels or more gives
        /// the full 22. A point inside the rectangle leaves both deltas at 0.
        /// </summary>
        internal void CalculateAutoScrollDeltas(Point currPos, int top, int bottom, int left, int right, out int dx, out int dy) 
        {
            dx = 0;
            dy = 0;

            if (currPos.Y < top)
                dy = -(int)Math.Round(_MaxScrollFactor * Math.Sin(Math.Min(top - currPos.Y + _ScrollStartValue, 90) * (Math.PI / 180)));
            else if (currPos.Y > bottom)
                dy = (int)Math.Round(_MaxScrollFactor * Math.Sin(Math.Min(currPos.Y - bottom + _ScrollStartValue, 90) * (Math.PI / 180)));

            if (currPos.X < left)
                dx = -(int)Math.Round(_MaxScrollFactor * Math.Sin(Math.Min(left - currPos.X + _ScrollStartValue, 90) * (Math.PI / 180)));
            else if (currPos.X > right)
                dx = (int)Math.Round(_MaxScrollFactor * Math.Sin(Math.Min(currPos.X - right + _ScrollStartValue, 90) * (Math.PI / 180)));
        }

        /// <summary>
        /// Step added to the owner's scroll position on each tick. If the canvas reports the
        /// pointer as outside it, each flagged direction gets a fixed step of 2. Otherwise the
        /// overshoot past the inner margins is divided by 128, clamped to 0..1, scaled by 2,
        /// rounded, and never less than 1. Example: 100 pixels below the bottom margin gives 0.78*2
        /// = 1.56, which rounds to a step of 2.
        /// </summary>
        internal Point CalculateAutoScrollDeltas(Point currPos)
        {
            int top, bottom, left, right;
            Point order;
            // Top edge sits 8 pixels above the header bottom, so the scrollable rows begin
            // scrolling up only once the pointer enters the header band.
            top = HeadersHeight - _ScrollMargin;
            left = _ScrollMargin;
            right = Width - _ScrollMargin;
            bottom = Height - _ScrollMargin;

            order = Point.Empty;
            ScaleType scaleType = GetCanvasMouseOutDirection();
            // Canvas out-of-bounds flags take priority over the pointer position. Top beats bottom
            // and left beats right when both are set.
            if (scaleType != ScaleType.None)
            {
                if ((scaleType & ScaleType.TOP) != ScaleType.None)
                    order.Y = - 2;
                else if ((scaleType & ScaleType.BOTTOM) != ScaleType.None)
                    order.Y = 2;


                if ((scaleType & ScaleType.LEFT) != ScaleType.None)
                    order.X = - 2;
                else if ((scaleType & ScaleType.RIGHT) != ScaleType.None)
                    order.X = 2;
                return order;
            }
            else
            {
                if (currPos.Y < top)
                {
                    float direction = (top - currPos.Y) / (float)_MaxTickScrollDistance;
                    order.Y = -(int)Math.Max(1, Math.Round(_MaxTickValue *
                             (Math.Min(1,Math.Max(0,direction)))));
                }
                else if (currPos.Y > bottom)
                {
                    float direction = (currPos.Y - bottom) / (float)_MaxTickScrollDistance;
                    order.Y = (int)Math.Max(1, Math.Round(_MaxTickValue *
                             (Math.Min(1,Math.Max(0,direction)))));
                }

                if (currPos.X < left)
                {
                    float direction = (left - currPos.X) / (float)_MaxTickScrollDistance;
                    order.X = -(int)Math.Max(1 , Math.Round(_MaxTickValue * 
                             (Math.Min(1, Math.Max(0, direction)))));
                }
                else if (currPos.X > right)
                {
                    float direction = (currPos.X - right) / (float)_MaxTickScrollDistance;
                    order.X = (int)Math.Max(1 , Math.Round(_MaxTickValue *
                             (Math.Min(1, Math.Max(0, direction)))));
                }
                return order;
            }
        }

        #endregion

        /// <summary>
        /// Decides whether a drag at this control point should start auto-scrolling: either it lies
        /// within the side margins, or the screen pointer is off the canvas.
        /// </summary>
        protected virtual bool PerformAutoScrollOnMouseMove(int x, int y)
        {
            return IsOnGridSides(x, y) || IsMouseOutOfCanvas();
            
        }

        private bool IsOnGridSides(int x, int y)
        {
            // Uses the same 8-pixel margins as CalculateAutoScrollDeltas(Point), so a point that
            // triggers the timer also produces a non-zero step there.
            return x < _ScrollMargin || y < HeadersHeight - _ScrollMargin ||
                x > Width - _ScrollMargin || y > Height - _ScrollMargin;
        }

        private bool IsMouseOutOfCanvas()
        {
            if (oOwner == null || oOwner.Canvas == null)
                return false;
            // MousePosition is the screen pointer position, not the x and y passed to the caller.
            return !oOwner.Canvas.IsOverCanvas(MousePosition);
        }

        private ScaleType GetCanvasMouseOutDirection()
        {
            if (oOwner == null || oOwner.Canvas == null)
                return ScaleType.None;
            return oOwner.Canvas.GetMouseOutDirection(MousePosition);
        } 

        #endregion

        #region Methods
        #region Virtual Methods

        #region Virtual MouseEvents Methods

        #region OnGridMouseDown

        /// <summary>
        /// Records the press point and cell that the drag and click logic rely on. Overrides should
        /// call the base method to keep that state.
        /// </summary>
        protected virtual void OnGridMouseDown(MouseEventArgs e, Point gridCoord, Position roundedPosition, Position truePosition)
        {
            _mouseDownPoint = gridCoord;
            _mouseDownPosition = roundedPosition;
        }

        #endregion

        #region OnGridMouseUp

        /// <summary>
        /// Clears the press state and stops auto-scrolling. Overrides should call the base method,
        /// or the timer keeps running after release.
        /// </summary>
        protected virtual void OnGridMouseUp(MouseEventArgs e, Point gridCoord, Position roundedPosition, Position truePosition)
        {
            _mouseDownPoint = DrawingConstants.MinPoint;
            _mouseDownPosition = Position.Empty;
            if (_scrollTimer != null && _scrollTimer.Enabled)
                _scrollTimer.Stop();
        }

        #endregion

        #region OnGridMouseMove

        protected virtual void OnGridMouseMove(MouseEventArgs e, Point gridCoord, Position roundedPosition, Position truePosition)
        {
            // Stored on every move, including replayed ones, so the next tick scrolls toward the
            // latest pointer position.
            _lastMouseCoord = new Point(e.X, e.Y);
            if (!_duringTimerTick)
            {
                if (MouseDownOnGrid && 
                    ( e.Button == MouseButtons.Left || e.Button == MouseButtons.Right ))
                {
                    // Starting the timer and then calling the handler directly gives one immediate
                    // scroll step instead of waiting a full 100 ms interval.
                    if (PerformAutoScrollOnMouseMove(e.X, e.Y) && !_scrollTimer.Enabled)
                    {
                        _scrollTimer.Start();
                        _scrollTimer_Elapsed(_scrollTimer, EventArgs.Empty);
                    }
                }
                else if (_scrollTimer.Enabled)
                {
                    _scrollTimer.Stop();
                }
            }
        }

        #endregion

        #region OnGridClick

        protected virtual void OnGridClick(MouseEventArgs e, Point gridCoord, Position roundedPosition, Position truePosition)
        {

        }

        #endregion

        #region OnGridDoubleClick

        protected virtual void OnGridDoubleClick(MouseEventArgs e, Point gridCoord, Position roundedPosition, Position truePosition)
        {

        }

        #endregion

        #region OnMouseLeave

        /// <summary>
        /// Clears all press and pointer state and stops any auto-scroll. InvokeMouseLeave reaches
        /// this too when the canvas is not focus-less.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            _mouseDownPoint = DrawingConstants.MinPoint;
            _mouseDownPosition = Position.Empty;
            _lastMouseCoord = Point.Empty;
            if (_scrollTimer != null && _scrollTimer.Enabled)
                _scrollTimer.Stop();
        }

        #endregion

        #region OnMouseEnter

        protected override void OnMouseEnter(EventArgs e)
        {
        }

        #endregion

        #endregion

        #region Virtual KeysEvents Methods

        protected virtual void OnGridKeyDown(KeyEventArgs e)
        {
        }


        protected virtual void OnGridKeyUp(KeyEventArgs e)
        {
            
        }


        protected virtual void OnGridKeyPress(KeyPressEventArgs e)
        {
        }

        #endregion

		#region virtual EditableControl methods

        #region IsDropAllowed

        /// <summary>
        /// The base grid rejects every drop even though AllowDrop is set. Subclasses override this
        /// to accept DragData.
        /// </summary>
        public virtual bool IsDropAllowed(DragData dd,Point mousePos)
		{
			return false;
		}

		#endregion

        #region DraggingOver

        public virtual void DraggingOver(DragData dd, Point mousePos)
		{
		}

		#endregion

        #region DragLeave

        public virtual void DragLeave()
		{
		}

		#endregion

        #region DragDrop

        public virtual void DragDrop(DragData dd,Point mousePos)
		{
		}

        #endregion

        #endregion

        #region Virtual FocusLess Methods

        #region OnFocusLessMouseMove

        protected virtual void OnFocusLessMouseMove(MouseEventArgs e, Point gridCoord, Position roundedPosition, Position truePosition)
        {
        }

        #endregion

        #region OnFocusLessMouseEnter

        protected virtual void OnFocusLessMouseEnter(EventArgs e)
        {
        }

        #endregion

        #region OnFocusLessMouseLeave

        protected virtual void OnFocusLessMouseLeave(EventArgs e)
        {
        }

        #endregion

        #region OnFocusLessMouseUp

        protected virtual void OnFocusLessMouseUp(MouseEventArgs e, Point gridCoord, Position roundedPosition, Position truePosition)
        {
        }

        #endregion

        #region OnFocusLessMouseDown

        protected virtual void OnFocusLessMouseDown(MouseEventArgs e, Point gridCoord, Position roundedPosition, Position truePosition)
        {
        }

        #endregion
        #endregion
        #endregion

        #region non-virtual methods
        
        #region Mouse Events

        #region InvokeMouseDown

        /// <summary>
        /// In focus-less state only the FocusLess hook runs. Otherwise a click count of 1 records a
        /// press and 2 raises a double click, and any other count is ignored. The rounded position
        /// is computed with fitToGrid true and the true position with it false.
        /// </summary>
        internal void InvokeMouseDown(MouseEventArgs e)
        {

            Point absolutePosition = ConvertControlToGrid(new Point(e.X, e.Y));
            Position roundedPosition= this.ConvertGridToIndex(absolutePosition, true);
            Position truePosition = this.ConvertGridToIndex(absolutePosition, false);
            if (oOwner != null && oOwner.Canvas != null
                && oOwner.Canvas.FocusLessState)
            {
                this.OnFocusLessMouseDown(e, absolutePosition, roundedPosition, truePosition);
                return;
            }

            switch (e.Clicks)
            {
                case 1:OnGridMouseDown(e, absolutePosition, roundedPosition, truePosition);
                    break;
                case 2:OnGridDoubleClick(e, absolutePosition, roundedPosition, truePosition);
                    break;
            }
        }

        #endregion

        #region InvokeMouseLeave

        internal void InvokeMouseLeave(EventArgs e)
        {
            if (oOwner != null && oOwner.Canvas != null
                && oOwner.Canvas.FocusLessState)
            {
                this.OnFocusLessMouseLeave(e);
                return;
            }
            this.OnMouseLeave(e);
        }

        #endregion

        #region InvokeMouseEnter

        internal void InvokeMouseEnter(EventArgs e)
        {
            if (oOwner != null && oOwner.Canvas != null
                && oOwner.Canvas.FocusLessState)
            {
                this.OnFocusLessMouseEnter(e);
                return;
            }
            this.OnMouseEnter(e);
        }

        #endregion

        #region InvokeMouseMove
        
        internal void InvokeMouseMove(MouseEventArgs e)
        {
            Point absolutePosition = ConvertControlToGrid(new Point(e.X, e.Y));
            Position roundedPosition = ConvertGridToIndex(absolutePosition, true);
            Position truePosition = ConvertGridToIndex(absolutePosition, false);

            if (oOwner != null && oOwner.Canvas != null
                && oOwner.Canvas.FocusLessState)
            {
                OnFocusLessMouseMove(e, absolutePosition, roundedPosition, truePosition);
                return;
            }
            this.OnGridMouseMove(e, absolutePosition, roundedPosition, truePosition);
        }

        #endregion

        #region InvokeMouseUp

        internal void InvokeMouseUp(MouseEventArgs e)
        {
            Point absolutePosition = ConvertControlToGrid(new Point(e.X, e.Y));
            Position roundedPosition = this.ConvertGridToIndex(absolutePosition, true);
            Position truePosition = this.ConvertGridToIndex(absolutePosition, false);
            if (oOwner != null && oOwner.Canvas != null
                && oOwner.Canvas.FocusLessState)
            {
                OnFocusLessMouseUp(e, absolutePosition, roundedPosition, truePosition);
                return;
            }
            // A click needs the release to land on exactly the same grid pixel as the press. This
            // check must run before OnGridMouseUp, which resets _mouseDownPoint.
            if (absolutePosition.X == _mouseDownPoint.X && absolutePosition.Y == _mouseDownPoint.Y)
                this.OnGridClick(e, absolutePosition, roundedPosition, truePosition);

            this.OnGridMouseUp(e, absolutePosition, roundedPosition, truePosition);
        }

        #endregion
        #endregion

        #region Key Events

        /// <summary>
        /// Key input is forwarded straight to the hooks, without the focus-less routing that mouse
        /// input gets.
        /// </summary>
        internal void InvokeKeyUp(KeyEventArgs e)
        {
            this.OnGridKeyUp(e);
        }

        internal void InvokeKeyDown(KeyEventArgs e)
        {
            this.OnGridKeyDown(e);
        }
           
        internal void InvokeKeyPress(KeyPressEventArgs e)
        {
            this.OnGridKeyPress(e);
        }

        #endregion
	
        #region Canvas Events

        #region InvokeZoomSessionEnded

        /// <summary>
        /// Empty hook called when a canvas zoom session ends.
        /// </summary>
        internal protected virtual void InvokeZoomSessionEnded()
		{
		}

        #endregion

        #region InvokeScrollSessionEnded

        internal protected virtual void InvokeScrollSessionEnded()
        {
        }

        #endregion

        #endregion

        #region Ole Drag Events

        #region InvokeLostFocus

        /// <summary>
        /// Raises the control's own LostFocus handling for focus changes the container forwards.
        /// </summary>
        internal void InvokeLostFocus(EventArgs e)
        {
            this.OnLostFocus(e);
        }

        #endregion

        #region InvokeGotFocus

        internal void InvokeGotFocus(EventArgs e)
        {
            this.OnGotFocus(e);
        }
        #endregion

        #endregion
        #endregion

        #region Event Handlers

        #region Dispose

        /// <summary>
        /// After base disposal, stops and releases the timer and sets the field to null, so a late
        /// tick sees null and returns.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            base.Dispose(disposing);
            if (disposing && _scrollTimer != null)
            {
                _scrollTimer.Stop();
                _scrollTimer.Dispose();
                _scrollTimer.Tick -= new EventHandler(_scrollTimer_Elapsed);
                _scrollTimer = null;
            }
        }
        #endregion Dispose

        private void ThreadSafeScrollTimer_InvokeMouseMove(object sender, MouseEventArgs e)
        {
            // Marks the replayed move so OnGridMouseMove skips its timer start and stop logic.
            _duringTimerTick = true;
            InvokeMouseMove(e);
            _duringTimerTick = false;
        }

        private void _scrollTimer_Elapsed(object sender, EventArgs e)
        {
            // Ignores ticks that arrive after Stop or dispose.
            if (_scrollTimer == null || !_scrollTimer.Enabled)
                return;
            if (oOwner == null || oOwner.Canvas == null)
            {
                _scrollTimer.Stop();
                return;
            }
            // Skips scrolling while a subclass reports an ongoing resize, but leaves the timer
            // running.
            if (this.IsResizing())
                return;

            Point order = CalculateAutoScrollDeltas(_lastMouseCoord);
            // A press in a fixed header row scrolls only horizontally, because header rows do not
            // move vertically.
            if (_mouseDownPosition.Row > -1 && _mouseDownPosition.Row < FixedRows)
            {
                order.Y = 0;
            }

            if (order.X != 0 || order.Y != 0)
                oOwner.ScrollPosition = new Point(oOwner.ScrollPosition.X + order.X,
                                                  oOwner.ScrollPosition.Y + order.Y);
            // Replays the last move with the current button state so subclasses can extend the
            // selection or drag over the newly scrolled content.
            ThreadSafeScrollTimer_InvokeMouseMove(this, new MouseEventArgs(MouseButtons, 0, _lastMouseCoord.X, _lastMouseCoord.Y, 0));
        }
        #endregion
        #region Virtual Methods

        #region Grid Information Related Methods
        #region CanLoadHeaderButton

        public virtual bool CanLoadHeaderButton(HeaderButtonBase button)
        {
            return true;
        }

        #endregion

        #region FillGridTooltipArgs

        public virtual void FillGridTooltipArgs(TooltipButtonArgs args)
        {
        }

        #endregion

        #region GetInvisibleTicks
        /// <summary>
        /// Base returns Size.Empty. Subclasses may report hidden scroll ticks.
        /// </summary>
        public virtual Size GetInvisibleTicks()
        {
            return System.Drawing.Size.Empty;
        }

        #endregion

        #region IsPartiallyEmpty

        public virtual bool IsPartiallyEmpty()
        {
            return false;
        }

        #endregion

        #region IsEmpty
        
        public virtual bool IsEmpty()
        {
            return false;
        }

        #endregion

        #region IsResizing

        /// <summary>
        /// Consulted by the auto-scroll tick: while it returns true, no scrolling happens.
        /// </summary>
        public virtual bool IsResizing()
        {
            return false;
        }

		#endregion

        #region IsInAutoSizeMode

        public virtual bool IsInAutoSizeMode()
        {
            return false;
        }

        #endregion

        #endregion
        #region InvokeForcePaint
        /// <summary>
        /// Empty hook for painting into the given ExtendedGraphics, clipped to clipRec.
        /// </summary>
        public virtual void ForcePaint(Canvas.Common.ExtendedGraphics eg, Rectangle clipRec)
        {
        }
        #endregion

        #endregion

        #endregion
	}
}
