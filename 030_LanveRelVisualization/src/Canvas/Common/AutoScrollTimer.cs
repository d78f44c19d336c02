/*
 * Scrolls a canvas automatically while the mouse pointer is within 20 pixels of an edge of its
 * client area, using a Windows Forms timer that fires every 48 ms. Each tick reads the pointer
 * position and calls one handler per edge the pointer is near. Each handler moves the matching
 * scrollbar by a grid-aligned step that grows over successive ticks, or, when the bar is at its
 * end and ResizeCanvas is set, enlarges the scroll area instead. The handlers OR their direction
 * into one value; if any edge scrolled, the canvas selections are recalculated and Tick is raised
 * with that value, which also advances the tick count that drives the step growth. A tick that
 * scrolls nothing resets the count, and an optional IAutoScrollOwner can veto a direction through
 * AllowScroll.
 */
using System;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements.ScrollBars;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Drawing;
using System.Drawing;
using System.Windows.Forms;

namespace LanveRel.Visualization.Canvas.Common
{
    /// <summary>
    /// AutoScrollTimer class
    /// </summary>
    public class AutoScrollTimer : IDisposable
    {
        /// <summary>
        /// Timer intveral
        /// </summary>
        internal const int _Interval = 48;
        /// <summary>
        /// Width in pixels of the band along each client edge that triggers scrolling;
        /// GetMaxScrollValue also measures the step size from it.
        /// </summary>
        private const int _Margin = 20;
        private Canvas oOwner;
        private Timer oTimer;
        private IAutoScrollOwner oParent;
        /// <summary>
        /// Number of ticks that raised Tick since Start or since the last tick that scrolled
        /// nothing; GetCurrentDelta uses it to ease the step in.
        /// </summary>
        private int oTicks;
        /// <summary>
        /// Step computed on the last tick; both deltas are reset to 0 at the start of every tick,
        /// so an axis whose edge was not reached reads 0.
        /// </summary>
        private int _lastVerticalDelta = 0;
        private int _lastHorizontalDelta = 0;
        /// <summary>
        /// When true, reaching the end of a scrollbar grows the scroll area; when false, scrolling
        /// stops at the end and a bar already there reports no direction.
        /// </summary>
        private bool oResizeCanvas = true;

        /// <summary>
        /// The timer is created stopped; Start must be called before any tick arrives.
        /// </summary>
        internal AutoScrollTimer(Canvas owner)
        {
            oOwner = owner;
            oTimer = new Timer();
            oTimer.Interval = AutoScrollTimer._Interval;
            oTimer.Tick += new EventHandler(oTimer_Tick);
        }

        /// <summary>
        /// When parent is given, each edge handler below is called only if parent.AllowScroll
        /// returns true for that direction.
        /// </summary>
        internal AutoScrollTimer(Canvas owner, IAutoScrollOwner parent)
            : this(owner)
        {
            oParent = parent;
        }

        /// <summary>
        /// dispose the object
        /// </summary>
        public void Dispose()
        {
            // Guarded so Dispose can run more than once; Start, Stop and Enabled use the timer
            // without a null check and must not be called after Dispose.
            if (oTimer != null)
            {
                oTimer.Dispose();
                oTimer.Tick -= new EventHandler(oTimer_Tick);
                oTimer = null;
            }
            oOwner = null;
        }

        /// <summary>
        /// Start
        /// </summary>
        internal void Start()
        {
            oTimer.Start();
            // Resetting the count makes the first step after Start zero, so scrolling always eases
            // in from rest.
            oTicks = 0;
        }

        /// <summary>
        /// Stop 
        /// </summary>
        internal void Stop()
        {
            oTimer.Stop();
        }

        /// <summary>
        /// LastDelta
        /// </summary>
        internal Point LastDelta
        {
            get { return new Point(_lastHorizontalDelta, _lastVerticalDelta); }
        }

        internal int LastVerticalDelta
        {
            get { return _lastVerticalDelta; }
        }

        internal int LastHorizontalDelta
        {
            get { return _lastHorizontalDelta; }
        }

        /// <summary>
        /// check ticking
        /// </summary>
        internal bool Ticking
        {
            // True once at least one tick has scrolled since the ramp last restarted.
            get { return oTicks > 0; }
        }

        /// <summary>
        /// check if it's eanbled
        /// </summary>
        internal bool Enabled
        {
            get { return oTimer.Enabled; }
        }

        /// <summary>
        /// ResizeCanvas
        /// </summary>
        internal bool ResizeCanvas
        {
            get 
            {
                return oResizeCanvas;
            }
            set
            {
                oResizeCanvas = value;
            }
        }

        /// <summary>
        /// Te tick
        /// </summary>
        public event AutoScrollHandler Tick;

        /// <summary>
        /// On Tick
        /// </summary>
        /// <param name="e">AutoScrollEventArgs</param>
        protected void OnTick(AutoScrollEventArgs e)
        {
            // Counting only here, after a tick that scrolled, is what makes the step grow, since
            // GetCurrentDelta reads this count on the next tick.
            oTicks++;

            if (Tick != null)
            {
                Tick(this, e);
            }
        }

        /// <summary>
        /// Maximum step for a pointer distFromEdge pixels from an edge, computed as
        /// gridSize*(20-distFromEdge)/2 in integer math. Example: gridSize 10 and distance 5 give
        /// 10*15/2 = 75; a pointer on or past the edge (negative distance) is clamped to -1, giving
        /// the largest value 10*21/2 = 105.
        /// </summary>
        private int GetMaxScrollValue(int gridSize, int distFromEdge)
        {
            if (distFromEdge < 0)
            {
                distFromEdge = -1;
            }

            return (gridSize * (_Margin - distFromEdge)) / 2;
        }

        /// <summary>
        /// Scales val by sin(oTicks*3 degrees), capped at 90 degrees, then rounds down to a
        /// multiple of gridSize. With val 75 and gridSize 10: tick 0 gives 0; tick 10 gives sin 30
        /// = 0.5, so 37.5 floors to 30; from tick 30 on the full 75 floors to 70.
        /// </summary>
        private int GetCurrentDelta(int val, int gridSize)
        {
            double angle = Math.Sin(Math.Min(oTicks * 3, 90) * Math.PI / 180);
            double ret = angle * val;
            return (int)Math.Floor(ret/gridSize)*gridSize;
        }

        /// <summary>
        /// Per axis, the larger of the custom scroll size and the dezoomed client size, so growing
        /// the scroll area starts from at least the visible area.
        /// </summary>
        private Size MaxSizeFromScrollAndClient
        {
            get 
            {
                Size scrollSize = oOwner.CustomScrollSize;
                Size clientSize = oOwner.DeZoom(oOwner.ClientSize);
                return new Size(Math.Max(scrollSize.Width, clientSize.Width),
                    Math.Max(scrollSize.Height, clientSize.Height));
            }
        }

        /// <summary>
        /// Moves the vertical bar up by the eased step. If the new position would be 0 or less the
        /// bar is pinned at 0; with ResizeCanvas the document rectangle is shifted up by the step
        /// and the scroll height grows by the same amount, and without it a bar already at 0
        /// reports no movement.
        /// </summary>
        private void HandleScrollUp(ref Directions scrollType, Point ctrlPt, Size scrollSize)
        {
            Directions type = Directions.Up;

            //Get the real sccroll
            ScrollBarBase verticalSbar = oOwner.VerticalScrollbar.Scrollbar;

            // Negated because GetCurrentDelta returns a non-negative step and scrolling up lowers
            // the position.
            _lastVerticalDelta = -GetCurrentDelta(GetMaxScrollValue(oOwner.GridSize, ctrlPt.Y), oOwner.GridSize);
            int newPos = verticalSbar.CurrentPosition + _lastVerticalDelta;
            if (newPos > 0)
            {
                verticalSbar.UpdateCurrentPosition(newPos, true);
            }
            else
            {
                if (oResizeCanvas)
                {
                    Rectangle documentRect = oOwner.DocumentRectangle;
                    oOwner.oDocumentRectangle = new Rectangle(documentRect.X,documentRect.Y+_lastVerticalDelta,documentRect.Width,documentRect.Height);
                    oOwner.UpdateScrollSize(new Size(oOwner.CustomScrollSize.Width,
                        scrollSize.Height - _lastVerticalDelta), true, true, false);
                }
                else
                {
                    if (verticalSbar.CurrentPosition == 0)
                    {
                        type = Directions.None;
                    }
                }
                verticalSbar.UpdateCurrentPosition(0, true);
            }

            scrollType |= type;
        }

        /// <summary>
        /// Moves the vertical bar down by the step measured from the bottom edge. At or past
        /// Maximum, ResizeCanvas grows the scroll height by the step before the new position is
        /// set, so that position fits the enlarged range; otherwise the bar is clamped to Maximum,
        /// and a bar already there reports no movement.
        /// </summary>
        private void HandleScrollDown(ref Directions scrollType, Point ctrlPt, Size scrollSize)
        {
            Directions type = Directions.Down;

            //Get the real sccroll
            ScrollBarBase verticalSbar = oOwner.VerticalScrollbar.Scrollbar;

            _lastVerticalDelta = GetCurrentDelta(GetMaxScrollValue(oOwner.GridSize, oOwner.CustomClientSize.Height - ctrlPt.Y), oOwner.GridSize);
            int newPos = verticalSbar.CurrentPosition + _lastVerticalDelta;
            if (newPos < verticalSbar.Maximum)
            {
                verticalSbar.UpdateCurrentPosition(newPos, true);
            }
            else
            {
                if (oResizeCanvas)
                {
                    oOwner.UpdateScrollSize(new Size(oOwner.CustomScrollSize.Width,
                        scrollSize.Height + _lastVerticalDelta), true, false, false);
                    verticalSbar.UpdateCurrentPosition(newPos, true);
                }
                else
                {
                    if (verticalSbar.CurrentPosition == verticalSbar.Maximum)
                    {
                        type = Directions.None;
                    }
                    else
                    {
                        verticalSbar.UpdateCurrentPosition(verticalSbar.Maximum, true);
                    }
                }
            }

            scrollType |= type;
        }

        private void HandleScrollLeftLTR(ref Directions scrollType, Point ctrlPt, Size scrollSize)
        {
            Directions type = Directions.Left;

            //Get the real sccroll
            ScrollBarBase horizontalSbar = oOwner.HorizontalScrollbar.Scrollbar;

            _lastHorizontalDelta = -GetCurrentDelta(GetMaxScrollValue(oOwner.GridSize, ctrlPt.X), oOwner.GridSize);
            int newPos = horizontalSbar.CurrentPosition + _lastHorizontalDelta;
            if (newPos > 0)
            {
                horizontalSbar.UpdateCurrentPosition(newPos, true);
            }
            else
            {
                if (oResizeCanvas)
                {
                    Rectangle documentRect = oOwner.DocumentRectangle;
                    oOwner.oDocumentRectangle = new Rectangle(documentRect.X + _lastHorizontalDelta, documentRect.Y, documentRect.Width, documentRect.Height);
                    oOwner.UpdateScrollSize(new Size(scrollSize.Width - _lastHorizontalDelta,
                        oOwner.CustomScrollSize.Height), true, true, false);
                }
                else
                {
                    if (horizontalSbar.CurrentPosition == 0)
                    {
                        type = Directions.None;
                    }
                }
                horizontalSbar.UpdateCurrentPosition(0, true);
            }

            scrollType |= type;
        }

        /// <summary>
        /// In right-to-left layout the horizontal position runs opposite to the screen direction,
        /// so the negative step is subtracted and the left edge moves toward Maximum; growth at
        /// that end shifts the document rectangle as well as widening the scroll area.
        /// </summary>
        private void HandleScrollLeftRTL(ref Directions scrollType, Point ctrlPt, Size scrollSize)
        {
            Directions type = Directions.Left;

            //Get the real sccroll
            ScrollBarBase horizontalSbar = oOwner.HorizontalScrollbar.Scrollbar;

            _lastHorizontalDelta = -GetCurrentDelta(GetMaxScrollValue(oOwner.GridSize, ctrlPt.X), oOwner.GridSize);

            int newPos = horizontalSbar.CurrentPosition - _lastHorizontalDelta;
            if (newPos < horizontalSbar.Maximum)
            {
                horizontalSbar.UpdateCurrentPosition(newPos, true);
            }
            else
            {
                if (oResizeCanvas)
                {
                    Rectangle documentRect = oOwner.DocumentRectangle;
                    oOwner.oDocumentRectangle = new Rectangle(documentRect.X + _lastHorizontalDelta, documentRect.Y, documentRect.Width, documentRect.Height);
                    oOwner.UpdateScrollSize(new Size(scrollSize.Width - _lastHorizontalDelta,
                        oOwner.CustomScrollSize.Height), true, false, false);
                    horizontalSbar.UpdateCurrentPosition(newPos, true);
                }
                else
                {
                    if (horizontalSbar.CurrentPosition == horizontalSbar.Maximum)
                    {
                        type = Directions.None;
                    }
                    else
                    {
                        horizontalSbar.UpdateCurrentPosition(horizontalSbar.Maximum, true);
                    }
                }
            }

            scrollType |= type;
        }

        private void HandleScrollRightLTR(ref Directions scrollType, Point ctrlPt, Size scrollSize)
        {
            Directions type = Directions.Right;

            //Get the real sccroll 
            ScrollBarBase horizontalSbar = oOwner.HorizontalScrollbar.Scrollbar;

            _lastHorizontalDelta = GetCurrentDelta(GetMaxScrollValue(oOwner.GridSize, oOwner.CustomClientSize.Width - ctrlPt.X), oOwner.GridSize);
            int newPos = horizontalSbar.CurrentPosition + _lastHorizontalDelta;
            if (newPos < horizontalSbar.Maximum)
            {
                horizontalSbar.UpdateCurrentPosition(newPos, true);
            }
            else
            {
                if (oResizeCanvas)
                {
                    oOwner.UpdateScrollSize(new Size(scrollSize.Width + _lastHorizontalDelta,
                        oOwner.CustomScrollSize.Height), true, false, false);
                    horizontalSbar.UpdateCurrentPosition(newPos, true);
                }
                else
                {
                    if (horizontalSbar.CurrentPosition == horizontalSbar.Maximum)
                    {
                        type = Directions.None;
                    }
                    else
                    {
                        horizontalSbar.UpdateCurrentPosition(horizontalSbar.Maximum, true);
                    }
                }
            }
            scrollType |= type;
        }

        /// <summary>
        /// Right-to-left counterpart for the right edge: the positive step is subtracted, moving
        /// toward 0, and at 0 the scroll width grows without shifting the document rectangle.
        /// </summary>
        private void HandleScrollRightRTL(ref Directions scrollType, Point ctrlPt, Size scrollSize)
        {
            Directions type = Directions.Right;

            //Get the real sccroll
            ScrollBarBase horizontalSbar = oOwner.HorizontalScrollbar.Scrollbar;

            _lastHorizontalDelta = GetCurrentDelta(GetMaxScrollValue(oOwner.GridSize, oOwner.CustomClientSize.Width - ctrlPt.X), oOwner.GridSize);
            int newPos = horizontalSbar.CurrentPosition - _lastHorizontalDelta;
            if (newPos > 0)
            {
                horizontalSbar.UpdateCurrentPosition(newPos, true);
            }
            else
            {
                if (oResizeCanvas)
                {
                    oOwner.UpdateScrollSize(new Size(scrollSize.Width + _lastHorizontalDelta,
                        oOwner.CustomScrollSize.Height), true, true, false);
                }
                else
                {
                    if (horizontalSbar.CurrentPosition == 0)
                    {
                        type = Directions.None;
                    }
                }
                horizontalSbar.UpdateCurrentPosition(0, true);
            }

            scrollType |= type;
        }

        private void oTimer_Tick(object sender, EventArgs e)
        {
            // Work stops once the canvas is disposed, but the timer itself keeps firing until it
            // is stopped or disposed.
            if (oOwner.IsDisposed)
            {
                return;
            }
            // Control.MousePosition is in screen coordinates; the converted point may be negative
            // or beyond the client size once the pointer has left the control.
            Point ctrlPt = oOwner.PointToClient(Control.MousePosition);

            Directions type = Directions.None;

            // Scrollbar invalidation is held off while several handlers may update positions and
            // sizes, and it is released at the end of the tick.
            oOwner.DisableSbarsInvalidation = true;
            // Read once before any handler runs, so when two edges scroll on the same tick both
            // handlers see the sizes from before this tick.
            Size maxSize = MaxSizeFromScrollAndClient;
            Size clientSize = oOwner.CustomClientSize;
            _lastHorizontalDelta = 0;
            _lastVerticalDelta = 0;
            // A corner sets two flags, so one tick can scroll both axes and OR two directions into
            // type.
            bool top = ctrlPt.Y < _Margin;
            bool left = ctrlPt.X < _Margin;
            bool bottom = ctrlPt.Y > clientSize.Height - _Margin;
            bool right = ctrlPt.X > clientSize.Width - _Margin;
            bool rtol = oOwner.RightToLeft == RightToLeft.Yes;

            if (top)
            {
                if (oParent == null || (oParent != null && oParent.AllowScroll(
                    Directions.Up)))
                {
                    HandleScrollUp(ref type, ctrlPt, maxSize);
                }
            }
            if (left && !rtol)
            {
                if (oParent == null || (oParent != null && oParent.AllowScroll(
                    Directions.Left)))
                {
                    HandleScrollLeftLTR(ref type, ctrlPt, maxSize);
                }
            }
            if (left)
            {
                if (rtol)
                {
                    HandleScrollLeftRTL(ref type, ctrlPt, maxSize);
                }
            }
            if (right)
            {
                if (rtol)
                {
                    if (oParent == null || (oParent != null && oParent.AllowScroll(
                        Directions.Right)))
                    {
                        HandleScrollRightRTL(ref type, ctrlPt, maxSize);
                    }
                }
            }
            if (right && !rtol)
            {
                if (oParent == null || (oParent != null && oParent.AllowScroll(
                    Directions.Right)))
                {
                    HandleScrollRightLTR(ref type, ctrlPt, maxSize);
                }
            }
            if (bottom)
            {
                if (oParent == null || (oParent != null && oParent.AllowScroll(
                    Directions.Down)))
                {
                    HandleScrollDown(ref type, ctrlPt, maxSize);
                }
            }
            // Only a tick that moved something advances the tick count through OnTick; an idle
            // tick resets it so the next approach to an edge starts again from a zero step.
            if (type != Directions.None)
            {
                oOwner.Selections.ReCalculatePoints();

                //Raise event
                OnTick(new AutoScrollEventArgs(type));
            }
            else
            {
                oTicks = 0;
            }

            oOwner.DisableSbarsInvalidation = false;
        }
    }
}
