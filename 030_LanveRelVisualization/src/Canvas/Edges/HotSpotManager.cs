using System;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Collections.Generic;
using LanveRel.Visualization.Canvas.Timeline;
using LanveRel.Visualization.Canvas.Timeline.Functions;
using LanveRel.Visualization.Canvas.Common;
using System.Windows.Forms;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Canvas.Edges
{
    #region public HotSpotManager (Class)

    /// <summary>
    /// This class manages the basic functionality of the Composition Hotspots.
    /// </summary>
    public class HotSpotManager : EdgeConnectorBase, IAnimated
    {
        private bool oFadeIn;
        private HotSpot oTopSpot;
        private HotSpot oBottomSpot;
        private HotSpot oLeftSpot;
        private HotSpot oRightSpot;
        private GraphicsPath oGraphicsPath;
        private RectangleF oPathBounds;

        #region Event Handling

        #region event MouseClickOnHotSpot
        /// <summary>
        /// Delegates are immutable, so Combine returns a new list. The CompareExchange loop retries
        /// if another thread replaced el between the read and the write, so no subscription is
        /// lost.
        /// </summary>
        private HotSpotMouseHandler el;
        /// <summary>
        /// Occurs when the user clicks on a hotspot.
        /// </summary>
        public event HotSpotMouseHandler MouseClickOnHotSpot
        {
            add
            {
                HotSpotMouseHandler eh = el;
                HotSpotMouseHandler expected;
                do
                {
                    expected = eh;
                    HotSpotMouseHandler eh2 = (HotSpotMouseHandler)Delegate.Combine(expected, value);
                    eh = System.Threading.Interlocked.CompareExchange<HotSpotMouseHandler>(ref el, eh2, expected);
                }
                while (eh != expected);
            }
            // This is the same retry loop as add, using Remove instead of Combine.
            remove
            {
                HotSpotMouseHandler eh = el;
                HotSpotMouseHandler expected;
                do
                {
                    expected = eh;
                    HotSpotMouseHandler eh2 = (HotSpotMouseHandler)Delegate.Remove(expected, value);
                    eh = System.Threading.Interlocked.CompareExchange<HotSpotMouseHandler>(ref el, eh2, expected);
                }
                while (eh != expected);
            }
        }
        #endregion
        #endregion

        #region Constructors
        /// <summary>
        /// Initializes a new instance of the HotSpotManager class.
        /// </summary>
        /// <param name="host">The Host component.</param>
        public HotSpotManager(IConnectable host)
            : base(host)
        {
            this.CreateHotSpots();
        }
        #endregion

        #region Private Methods

        /// <summary>
        /// Creates the Graphic Element Hotspots.
        /// </summary>
        private void CreateHotSpots()
        {
            // All four spots start hidden and become visible only through the fade-in in
            // host_MouseEnter.
            this.oTopSpot = new HotSpot(this.Host.Canvas, HotSpotLocation.Top, this);
            oTopSpot.Visible = false;
            oTopSpot.MouseClickOnGE += HotSpot_MouseClick;
            oTopSpot.RecalcLocation();

            this.oBottomSpot = new HotSpot(this.Host.Canvas, HotSpotLocation.Bottom, this);
            oBottomSpot.Visible = false;
            oBottomSpot.MouseClickOnGE += HotSpot_MouseClick;
            oBottomSpot.RecalcLocation();
            
            this.oLeftSpot = new HotSpot(this.Host.Canvas, HotSpotLocation.Left, this);
            oLeftSpot.Visible = false;
            oLeftSpot.MouseClickOnGE += HotSpot_MouseClick;
            oLeftSpot.RecalcLocation();

            this.oRightSpot = new HotSpot(this.Host.Canvas, HotSpotLocation.Right, this);
            oRightSpot.Visible = false;
            oRightSpot.MouseClickOnGE += HotSpot_MouseClick;
            oRightSpot.RecalcLocation();

            // The spots are added to the host only after they are fully set up.
            Host.Add(oTopSpot);
            Host.Add(oBottomSpot);
            Host.Add(oLeftSpot);
            Host.Add(oRightSpot);
        }
        #endregion

        #region UpdateHotspotsAlpha(int value)

        /// <summary>
        /// Updates the transpareny of the Hotspots to a new value
        /// </summary>
        /// <param name="value"></param>
        private void UpdateHotspotsAlpha(int value)
        {
            oTopSpot.Alpha = value;
            oBottomSpot.Alpha = value;
            oLeftSpot.Alpha = value;
            oRightSpot.Alpha = value;
        }
        #endregion

        #region GetHotSpot(HotSpotLocation loc)

        /// <summary>
        /// returns the hotspot of a given location
        /// </summary>
        /// <param name="loc">Hotspot location</param>
        /// <returns>HotSpot object, null if no such location exists</returns>
        public override IHotspot GetHotSpot(HotSpotLocation loc)
        {
            switch (loc)
            {
                case (HotSpotLocation.Top):
                    return this.oTopSpot;
                case (HotSpotLocation.Bottom):
                    return this.oBottomSpot;
                case (HotSpotLocation.Left):
                    return this.oLeftSpot;
                case (HotSpotLocation.Right):
                    return this.oRightSpot;

            }
            return null;
        }
        #endregion

        /// <summary>
        /// Returns any Hotspot. The actual hotspot returned is server specific - but will always return the same Hotspot.
        /// </summary>
        /// <returns>Any Hotspot object. Will always return the same Hotspot.</returns>
        public override HotSpot GetAnyHotSpot()
        {
            // This always returns the left spot, so callers get a stable answer.
            return this.oLeftSpot;
        }

        #region public override CanvasWorldRect
        /// <summary>
        /// Gets the canvas world rectangle of the host with padding area for the hotspots
        /// </summary>
        public override Rectangle CanvasWorldRect
        {
            get
            {
                Rectangle r = base.CanvasWorldRect;
                // Inflating by 8 on each side covers the spots that hang outside the host. A
                // 10-pixel spot overlapping by 5 extends 5 pixels out, and its 2-pixel shadow
                // reaches 7, which is still within 8.
                r.Inflate(8, 8);
                return r;
            }
        }
        #endregion

        #region IAnimatable Interface

        public void HandleTimelineTick(TimelineArgs args)
        {
            // Every fade tick repaints the whole host area plus the spot margin.
            args.AppendInvalidationRectangle(this.CanvasWorldRect);
        }



        #endregion

        #region HotSpot MouseOver
        /// <summary>
        /// Gets the mouse over status of the Hotspots.
        /// </summary>
        public bool MouseOverHotspots
        {
            get
            {
                // This is true when any of the four spots is under the pointer.
                if (oTopSpot.MouseOver)
                {
                    return true;
                }
                else
                {
                    if (oBottomSpot.MouseOver)
                    {
                        return true;
                    }
                    else
                    {
                        if (oLeftSpot.MouseOver)
                        {
                            return true;
                        }
                        else
                        {
                            if (oRightSpot.MouseOver)
                            {
                                return true;
                            }
                        }
                    }
                }
                return false;
            }
        }
        #endregion

        #region HotSpot Back Color

        /// <summary>
        /// Gets/sets the BackColors of the HotSpots
        /// </summary>
        public Color HotSpotBackColor
        {
            get
            {
                // Only the top spot is read. The setter keeps all four spots equal.
                return this.oTopSpot.BackColor;
            }
            set
            {
                this.oTopSpot.BackColor = value;
                this.oBottomSpot.BackColor = value;
                this.oLeftSpot.BackColor = value;
                this.oRightSpot.BackColor = value;
            }
        }
        #endregion

        #region HotSpot Border Pen
        /// <summary>
        /// Gets / sets the border pen for the HotSpot
        /// </summary>
        public Pen HotSpotBorderPen
        {
            get
            {
                return this.oTopSpot.BorderPen;
            }
            set
            {
                // The mouse-over pen is set to the same pen, so hovering never changes the border.
                this.oTopSpot.BorderPen = this.oTopSpot.MouseOverPen = value;
                this.oBottomSpot.BorderPen = this.oBottomSpot.MouseOverPen = value;
                this.oLeftSpot.BorderPen = this.oLeftSpot.MouseOverPen = value;
                this.oRightSpot.BorderPen = this.oRightSpot.MouseOverPen = value;
            }
        }
        #endregion

        #region HotSpot Visiblity
        /// <summary>
        /// returns the hotspot visiblity status
        /// </summary>
        public bool HotSpotVisiblity
        {
            get
            {
                // Only the top spot is read. UpdateSpotsVisiblity sets all four spots together.
                return oTopSpot.Visible;
            }
        }
        #endregion

        #region HotSpot GraphicsPath
        /// <summary>
        /// returns the underlying graphics oGraphicsPath object that combines the four hotspots
        /// </summary>
        public GraphicsPath GraphicsPath
        {
            get { return oGraphicsPath; }
        }
        #endregion

        #region GetHotSpotByPosition
        /// <summary>
        /// Finds the Hotspot at the mouse position.
        /// </summary>
        /// <param name="p">The position of the mouse.</param>
        /// <param name="reason">The reason the mouse position was changed.</param>
        /// <returns></returns>
        public HotSpot GetHotSpotByPosition(Point p, MouseStatus reason)
        {
            // The spots are checked in the order left, right, bottom, top. Where spots overlap,
            // the first match wins.
            if (oLeftSpot.IsOver(p,reason))
            {
                return oLeftSpot;
            }

            if (oRightSpot.IsOver(p, reason))
            {
                return oRightSpot;
            }

            if (oBottomSpot.IsOver(p, reason))
            {
                return oBottomSpot;
            }

            if (oTopSpot.IsOver(p, reason))
            {
                return oTopSpot;
            }

            return null;
        }
        #endregion

        #region IntersectWith
        /// <summary>
        /// Returns true if the provided rectangle intersects with this hotspot.
        /// </summary>
        /// <param name="r">The Rectangle to check for intersection.</param>
        public bool IntersectWith(Rectangle r)
        {
            // Only edges that start on this manager are tested.
            List<Edge> edges = this.Host.Canvas.Edges.GetStartingPoints(this);

            if (edges == null || edges.Count == 0)
            {
                return false;
            }

            for (int i = 0; i < edges.Count; i++)
            {
                if (edges[i].BoundingRectangle.IntersectsWith(r))
                {
                    return true;
                }
            }

            return false;
        }
        #endregion

        /////////////////////////////////////////////////////////////////////////////////////////

        #region IsEndingOnManger(Edge e)
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Determines if an edge ends on this HotSpotManager.
        /// </summary>
        /// <returns>true if an edge's end point sits on this HotSpotManager.</returns>
        public bool IsEndingOnManger(Edge e)
        {
            if (e == null)
            {
                return false;
            }

            if (e.EndPoint == null)
            {
                return false;
            }

            if (e.EndPoint.HotSpot == null)
            {
                return false;
            }

            return e.EndPoint.HotSpot.HostingConnectable == this;
        }
        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion

        /////////////////////////////////////////////////////////////////////////////////////////

        #region IsStartingOnManger(Edge e)
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Determines if an edge starts on this HotSpotManager.
        /// </summary>
        /// <returns>true if an edge's start point sits on this HotSpotManager.</returns>
        public bool IsStartingOnManger(Edge e)
        {
            if (e == null)
            {
                return false;
            }

            if (e.StartPoint == null)
            {
                return false;
            }

            if (e.StartPoint.HotSpot == null)
            {
                return false;
            }

            return e.StartPoint.HotSpot.HostingConnectable == this;
        }
        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion

        protected void UpdateSpotsVisiblity(bool val)
        {
            oTopSpot.Visible = val;
            oBottomSpot.Visible = val;
            oLeftSpot.Visible = val;
            oRightSpot.Visible = val;
        }
        #region RecalcGraphicsPath()

        /// <summary>
        /// Combines the four hotspots in a single graphics oGraphicsPath
        /// </summary>
        public void RecalcGraphicsPath()
        {
            oGraphicsPath = new GraphicsPath();

            AddSpotGraphicPath(this.oGraphicsPath, this.oTopSpot);
            AddSpotGraphicPath(this.oGraphicsPath, this.oBottomSpot);
            AddSpotGraphicPath(this.oGraphicsPath, this.oLeftSpot);
            AddSpotGraphicPath(this.oGraphicsPath, this.oRightSpot);

            oPathBounds = oGraphicsPath.GetBounds();

            // Edges are refreshed after the path changes so their ends follow the new spot
            // positions.
            this.RecalculateChildEdges();

            if (this.Host.Canvas != null)
            {
                this.Host.Canvas.Invalidate();
            }
        }
        #endregion

        private void AddSpotGraphicPath(GraphicsPath path , HotSpot spot)
        {
            if (spot == null)
            {
                return;
            }

            // The spot is positioned first because its points are local. Adding X and Y moves them
            // into parent coordinates, so a Top spot at (42,-5) shifts (1,0) to (43,-5).
            spot.RecalcLocation();
            GraphicsPath gp = new GraphicsPath();

            Point[] pts = spot.HotSpotPoints;
            for (int i = 0; i < pts.Length; i++)
            {
                pts[i].X += spot.X;
                pts[i].Y += spot.Y;
            }
           
            // The 0.2 tension rounds the corners slightly. The repeated closing point brings the
            // curve back to its start.
            gp.AddCurve(pts, 0.2f);
            path.AddPath(gp, false);
        }

        /////////////////////////////////////////////////////////////////////////////////////////

        #region RecalculateChildEdges()

        /// <summary>
        /// recalculates all the edges that are attached to this hotspot (edge start or end)
        /// </summary>
        private void RecalculateChildEdges()
        {
            if (this.Canvas == null)
            {
                return;
            }
            // These are edges attached at either end. edges[i][this] gives the endpoint that sits
            // on this connector.
            List<Edge> edges = Host.Canvas.Edges[(IEdgeConnector)this];

            for (int i = 0; i < edges.Count; i++)
            {
                EndPoint ep = edges[i][this];
                // An edge listed for this connector but with no endpoint on it is reported and
                // removed instead of refreshed.
                if ( !Prism.Runtime.Base.Online.ErrorReporting.Assert(ep != null, "HSM", "RecalculateChildEdges", "Null Endpoint"))
                {
                    Host.Canvas.Edges.Remove(edges[i] , false);
                    continue;

                }
                edges[i][this].RefreshLocation();
                edges[i].RecalcEdge();
            }
        }
        #endregion

        /// <summary>
        /// At most one fade animation runs at a time. _showing and _hiding record which direction
        /// it runs in.
        /// </summary>
        LanveRel.Visualization.Canvas.Timeline.ValueAnimation _animation;
        bool _hiding;
        bool _showing;

        #region public void Animation_Tick(...

        /// <summary>
        /// gets fired when ever one cycle of this animation is completed.
        /// </summary>
        void Animation_Tick(Animation animation)
        {
            // Map 255 from the Value (which we have set within a curve.
            UpdateHotspotsAlpha((int)System.Math.Round(255d * _animation.GetValueDouble()));
        }
        #endregion

        #region public void Animation_FullyHidden(...

        /// <summary>
        /// This is the end of a fade-out. Alpha goes to 0 and the spots are hidden, so they stop
        /// taking hits.
        /// </summary>
        void Animation_FullyHidden(Animation animation)
        {
            UpdateHotspotsAlpha(0);
            UpdateSpotsVisiblity(false);
            _animation = null;
            _hiding = false;
            _showing = false;

            // Redraw one final time - until we know what caused the mouse to leave the hotspots - no 
            // guarantee that we will ever redraw. (We may have them brought up and then the canvas resized).
            if (this.Host != null)
            {
                this.Host.Invalidate();
            }
        }
        #endregion

        #region public void Animation_FullyShown(...

        /// <summary>
        /// This is the end of a fade-in. Alpha is pinned at 255 in case the last tick rounded below
        /// it.
        /// </summary>
        void Animation_FullyShown(Animation animation)
        {
            UpdateHotspotsAlpha(255);
            _animation = null;
            _hiding = false;
            _showing = false;

            // Redraw one final time - until we know what caused the mouse to leave the hotspots - no 
            // guarantee that we will ever redraw. (We may have them brought up and then the canvas resized).
            if (this.Host != null)
            {
                this.Host.Invalidate();
            }
        }
        #endregion

        #region public void host_LocationChanged(...

        public void host_LocationChanged(object sender, LocationChangedEventArgs e)
        {
            // Moving the host moves the spots, so the attached edges are recalculated.
            this.RecalculateChildEdges();
        }
        #endregion

        #region public void host_MouseEnter(...
        public void host_MouseEnter()
        {
            // no point going forward.
            if (!Host.ShowHotSpots)
            {
                return;
            }

            // Returns if a fade-in is already running, or if the spots are fully shown with no
            // fade-out in progress. A fade-out in progress is reversed.
            if (_showing || (oLeftSpot.Visible && !_hiding))
            {
                return;
            }

            #region Calculate animation

            // A fade-in takes 6 ticks and a fade-out takes 9, so the spots hide more slowly than
            // they appear.
            int count = 6;
            int delay = 0;
            if (this._animation != null && this._animation.IsActive)
            {
                // If we have one running, cancel it, since we are starting a new one
                delay = 0;
                // The running animation is removed before the new one is assigned. The new
                // animation and flags are set afterwards, so they hold even if the removed
                // animation's completion handler runs.
                this.Canvas.Timeline.RemoveElement(this);

            }

            #endregion

            // The spots are made visible before the fade-in starts so the first tick is drawn.
            this.UpdateSpotsVisiblity(true);

            this._animation = new ValueAnimation(new sin0to90(), count, delay);
            this._animation.TickHandler = new AnimationHandler(Animation_Tick);
            this._animation.AfterRemovedFromTimelineHandler = new AnimationHandler(Animation_FullyShown);
            this._showing = true;
            this._hiding = false;
            this.Canvas.Timeline.AddElement(this, _animation);
        }
        #endregion

        #region public void host_MouseLeave(...
        public void host_MouseLeave()
        {
            // no point going forward.
            if (!Host.ShowHotSpots)
            {
                return;
            }

            if (_hiding)
            {
                return;
            }
            // If the spots are already hidden, there is nothing to fade out.
            if (!oLeftSpot.Visible)
            {
                return;
            }

            #region Calculate animation

            int count = 9;
            int delay = 0;
            if (this._animation != null && this._animation.IsActive)
            {
                // If we have one running, cancel it, since we are starting a new one
                delay = 0;
                this.Canvas.Timeline.RemoveElement(this);
            }

            #endregion

            this._animation = new ValueAnimation(new sin90to0(), count, delay);
            this._animation.TickHandler = new AnimationHandler(Animation_Tick);
            this._animation.AfterRemovedFromTimelineHandler = new AnimationHandler(Animation_FullyHidden);
            this._hiding = true;
            this._showing = false;
            this.Canvas.Timeline.AddElement(this, _animation);
        }
        #endregion

        #region HotSpot's MouseClick(...
        /// <summary>
        /// Invokes the 'MouseClickOnHotSpot' event.
        /// </summary>
        /// <param name="sender">The Hotspot that was clicked on.</param>
        /// <param name="e">Contains the event data.</param>
        private void HotSpot_MouseClick(object sender, MouseEventArgs e)
        {
            // See if anyone is listening
            if (this.el != null)
            {
                // sender is the clicked spot. The cast gives null if any other element raised the
                // event.
                this.el(this, sender as HotSpot, e);
            }
        }
        #endregion
    }
    #endregion
}
