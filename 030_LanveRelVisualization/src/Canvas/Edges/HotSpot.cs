#region Using Directives

using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Xml.Serialization;
using System.Collections.Generic;

using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Runtime.Common.Drawing;

#endregion

namespace LanveRel.Visualization.Canvas.Edges
{
    #region HotSpot (Class)

    /// <summary>
    /// This class represents a vertex added on each side of the ellipse 
    /// so that edges can be connected to and from it.
    /// </summary>
    [Serializable]
    [ System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", 
        Justification = "Reviewed. Suppression is OK here.")]
    public class HotSpot : GraphicElementBase, IDragSource, IDropable, IHotspot
    {
        #region Properities

        /// <summary>
        /// Gets/sets the transparency factor. 0 = invisible, 255 = opaque
        /// </summary>
        public int Alpha
        {
            get { return _alpha; }
            set { _alpha = value; }
        }

        /// <summary>
        /// Gets the points that are used to draw the hot spot
        /// </summary>
        public virtual Point[] HotSpotPoints
        {
            get 
            {
                // Stays null when no connectable hosts the spot; RecalcGraphicsPath checks for
                // that and leaves the path empty.
                Point[] pts = null;
                if( _connectable == null)
                {
                    return pts;
                }

                // Top and Bottom spots are 16 wide and 10 high. Left and Right swap the two so the
                // tab always sticks out from the shape, which makes them 10 wide and 16 high.
                Size spotSize = new Size();
                if (oHSLocation == HotSpotLocation.Top || oHSLocation == HotSpotLocation.Bottom)
                {
                    spotSize = cOutSpotSize;
                }
                else
                {
                    spotSize = new Size(cOutSpotSize.Height, cOutSpotSize.Width);
                }
                // Pulls in two corners by one pixel so the polygon is a slight trapezoid. For Top
                // the points are (1,0), (15,0), (16,10), (0,10), so the outer edge at y 0 is 14
                // pixels long and the edge facing the shape is 16.
                int tabOffset = 1;

                switch (oHSLocation)
                {
                    case (HotSpotLocation.Top):
                        // Each polygon repeats its first point at the end to close the outline.
                        // The side facing the shape is the full width, and the side facing away is
                        // narrowed by tabOffset.
                        pts = new Point[] 
                        { 
                            new Point( tabOffset , 0 ), 
                            new Point( spotSize.Width - tabOffset, 0), 
                            new Point( spotSize.Width, spotSize.Height), 
                            new Point( 0, spotSize.Height), 
                            new Point( tabOffset , 0 ), 
                        };
                        break;
                    case (HotSpotLocation.Bottom):
                        pts = new Point[] 
                        { 
                            new Point( 0, 0), 
                            new Point( spotSize.Width, 0), 
                            new Point( spotSize.Width - tabOffset , spotSize.Height), 
                            new Point( tabOffset, spotSize.Height), 
                            new Point(0, 0) 
                        };
                        break;
                    case (HotSpotLocation.Left):
                        pts = new Point[] 
                        {
                            new Point(0, tabOffset), 
                            new Point(spotSize.Width, 0), 
                            new Point(spotSize.Width, spotSize.Height), 
                            new Point(0, spotSize.Height - tabOffset),
                            new Point(0, tabOffset) 
                        };
                        break;
                    case (HotSpotLocation.Right):
                        pts = new Point[] 
                        {
                            new Point( 0, 0), 
                            new Point( 0, spotSize.Height), 
                            new Point( spotSize.Width, spotSize.Height - tabOffset), 
                            new Point( spotSize.Width, tabOffset), 
                            new Point( 0, 0) 
                        };
                        break;
                }
                return pts;
        }
        }

        /// <summary>
        /// returns the arrow path used to define the hot spot arrow shape
        /// </summary>
        public GraphicsPath ArrowPath
        {
            get { return oArrowPath; }
        }

        /// <summary>
        /// returns the docking vector used to extend the endpoint and determine its position
        /// </summary>
        public Point DockingVector
        {
            get { return oDockingVector; }
        }

        /// <summary>
        /// The edge argument is ignored, so every edge attached to this spot gets the same side.
        /// </summary>
        public HotSpotLocation GetHotSpotLocation(Edge e)
        {
            return oHSLocation;
        }

        /// <summary>
        /// Moves the point delta pixels away from the shape, in the same direction as the docking
        /// vector. For Top, (50,50) with delta 10 becomes (50,40). Any other location value returns
        /// the point unchanged.
        /// </summary>
        public Point GetVectorPoint(Edge e, Point location, int delta)
        {
            switch (oHSLocation)
            {
                case (HotSpotLocation.Bottom):
                    location.Y += delta;
                    break;
                case (HotSpotLocation.Top):
                    location.Y -= delta;
                    break;
                case (HotSpotLocation.Left):
                    location.X -= delta;
                    break;
                case (HotSpotLocation.Right):
                    location.X += delta;
                    break;
            }
            return location;
        }

        /// <summary>
        /// Gets the IEdgeConnectorbase associated with the Hotspot.
        /// </summary>
        public IEdgeConnector HostingConnectable
        {
            get { return _connectable; }
        }

        /// <summary>
        /// returns a point that is used by the parent component as a connection point for the associated edge
        /// </summary>
        public virtual Point GetConnectionPoint(Edge e)
        {
            // Starts at the centre of the spot, then moves half the extent outward, which gives
            // the middle of the outer edge. For a Top spot at world (100,40) that is 16x10, the
            // centre is (108,45) and the result is (108,40). Integer division drops the half pixel
            // on odd sizes.
            Point p = CanvasWorldLocation;
            p.X += Width / 2;
            p.Y += Height / 2;

            switch (oHSLocation)
            {
                case (HotSpotLocation.Top):
                    p.Y -= Height / 2;
                    break;
                case (HotSpotLocation.Bottom):
                    p.Y += Height / 2;
                    break;
                case (HotSpotLocation.Left):
                    p.X -= Width / 2;
                    break;
                case (HotSpotLocation.Right):
                    p.X += Width / 2;
                    break;
            }
            return p;
        }

        /// <summary>
        /// Draws the hot spot body with its drop shadow, highlight mask and arrow.
        /// </summary>
        /// <param name="eg">The graphics object on which to draw the hot spot</param>
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            // The shadow alpha is a fifth of the spot alpha, so 255 gives 51. This lets the shadow
            // fade together with the spot.
            this.oShadowColor = Color.FromArgb(_alpha / 5, Canvas.ShadowColor);
            DrawObjectShadow(eg);

            SolidBrush b = null;

            // A spot turns yellow when an edge is dragged over it, or when it is hovered and
            // dragging out is allowed. This line reads _connectable, so a spot must have a
            // connectable whenever it is drawn.
            if (oDragOver || (oMouseOver && _connectable.AllowDragOut))
            {
                b = CBrushes.GetSolidBrush(Color.FromArgb(this._alpha, Color.Yellow));
            }
            else
            {
                b = CBrushes.GetSolidBrush(Color.FromArgb(this._alpha, Color.White));
            }

            eg.Graphics.FillPath(b, oGraphicsPath);

            // The gradient mask is added only when the spot is nearly opaque, above 220. During
            // most of a fade the flat fill is shown alone.
            if (this._alpha > 220)
            {
                eg.Graphics.FillPath(oMaskBrush, oGraphicsPath);
            }

            // The arrow is drawn in a rotated frame. The rotation is prepended and the translation
            // is applied after it in the same prepend order, so the offset from
            // ArrowTranslationLocation is measured in the rotated coordinates.
            Point moveLocation = ArrowTranslationLocation;
            Matrix mat = eg.Graphics.Transform.Clone();
            eg.Graphics.RotateTransform(ArrowRotationValue, MatrixOrder.Prepend);
            eg.Graphics.TranslateTransform(moveLocation.X, moveLocation.Y);
            eg.Graphics.DrawPath(CPens.GetPen( 1F , Color.FromArgb(this._alpha, oBorderPen.Color)), oArrowPath);
            // Restores the saved transform so the outline below, and anything drawn after this
            // spot, is not rotated.
            eg.Graphics.Transform = mat;
            eg.Graphics.DrawPath(CPens.GetPen(1F , Color.FromArgb(this._alpha, oBorderPen.Color)), oGraphicsPath);
        }

        #region RecalcGraphicsPath()

        /// <summary>
        /// Recalculates the GraphicsPath that represents this ellipse, based on the Width and Height properties.
        /// </summary>
        protected override void RecalcGraphicsPath()
        {
            // The old path is disposed before it is replaced. A new path is created even when
            // there is no connectable, so oGraphicsPath is never null after this method.
            if (oGraphicsPath != null)
            {
                oGraphicsPath.Dispose();
            }

            oGraphicsPath = new GraphicsPath();

            if (_connectable == null)
            {
                return;
            }

            Point[] pts = HotSpotPoints;
            if (pts != null)
            {
                oGraphicsPath.AddPolygon(HotSpotPoints);
            }

            // The size follows the polygon bounds, for example 16x10 for Top. When the method
            // returns early for a missing connectable, oSize keeps its previous value.
            oPathBounds = oGraphicsPath.GetBounds();
            oSize = oPathBounds.Size.ToSize();
        }

        #endregion

        /////////////////////////////////////////////////////////////////////////////////////////

        #region Public Methods
        /////////////////////////////////////////////////////////////////////////////////////////

        #region Constructors
        #region HotSpot (internal)

        /// <summary>
        /// Initiates a HotSpot box on the given canvas at the given location.
        /// </summary>
        /// <param name="canvas">The Canvas control on which to display this HotSpot box</param>
        /// <param name="hsLocation">The side of the connectable on which this box is placed</param>
        /// <param name="connectable">The connectable hosting this box</param>
        internal HotSpot(Canvas canvas, HotSpotLocation hsLocation, IEdgeConnector connectable)
            : base(canvas)
        {
            // Location and connectable must be set before RecalcDockingVector and
            // RecalcGraphicsPath, because both of them read these fields.
            this.oHSLocation = hsLocation;
            this._connectable = connectable;
            Cursor = Cursors.Hand;
            AllowFocus = false;

            this.RecalcDockingVector();

            RecalcGraphicsPath();
            // This call does nothing while the spot has no parent. The manager positions the spot
            // again when it builds its combined path.
            RecalcLocation();

            // The mouse-over pen is the same object as the border pen, so hovering does not change
            // the border.
            oMouseOverPen = oBorderPen = CPens.ElementBorder;
            oShadowXOffset = 2f;
            oShadowYOffset = 2f;

            oArrowPath = new GraphicsPath();
            // This is a chevron pointing along +X, 4 wide and 8 high, centred on the origin.
            // Rotation by ArrowRotationValue turns it to point away from the shape.
            oArrowPath.AddLine(-2, -4, 2, 0);
            oArrowPath.AddLine(2, 0, -2, 4);

            // The gradient angle equals the arrow rotation, so the highlight runs along the
            // outward direction. The brush rectangle is taken from LocalRectangle once, here, and
            // is not rebuilt if the spot size changes later.
            oMaskBrush = new LinearGradientBrush(LocalRectangle, Color.White, Color.White, ArrowRotationValue, false);
            System.Drawing.Drawing2D.ColorBlend blend = new ColorBlend();
            blend.Colors = new Color[] 
            {   Color.White,
                Color.FromArgb(150, Color.White) , 
                Color.Transparent, 
                Color.FromArgb(20, Color.Black), 
            };

            // GDI+ requires as many positions as colors, starting at 0 and ending at 1. Here the
            // highlight fades out by 0.95, and a faint dark band fills the last 5 percent.
            blend.Positions = new float[] 
            { 
                0.0f , 
                0.4f, 
                0.95F, 
                1.0f 
            };
            

            oMaskBrush.InterpolationColors = blend;
        }
        #endregion
        #endregion

        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion

        /////////////////////////////////////////////////////////////////////////////////////////

        #region Private Methods

        #region Recalculation methods

        #region RecalcDockingVector()

        /// <summary>
        /// recalculates the docking vector
        /// </summary>
        protected virtual void RecalcDockingVector()
        {
            // This is a unit vector pointing away from the shape, for example (-1,0) for Left. An
            // unknown location leaves it at (0,0).
            oDockingVector = Point.Empty;

            switch (oHSLocation)
            {
                case (HotSpotLocation.Left):
                    oDockingVector.X = -1;
                    break;
                case (HotSpotLocation.Right):
                    oDockingVector.X = 1;
                    break;
                case (HotSpotLocation.Top):
                    oDockingVector.Y = -1;
                    break;

                case (HotSpotLocation.Bottom):
                    oDockingVector.Y = 1;

                    break;
            }
        }
        #endregion

        #region RecalcLocation()

        /// <summary>
        /// Recalculates the position of the graphic element based on its size and placement
        /// </summary>
        internal virtual void RecalcLocation()
        {
            if (oParent == null)
            {
                return;
            }

            // The negative extension makes each spot overlap the parent by 5 pixels. For Top with
            // Height 10, y is 5 - 10 = -5, so the spot spans -5 to 5. With parent width 100 and
            // spot width 16, x is (100 - 16) / 2 = 42. Coordinates are relative to the parent
            // because only r.Width and r.Height are used, not r.X or r.Y.
            int selectBoundsExtension = -5;
            Rectangle r = Parent.Bounds;
            switch (oHSLocation)
            {

                case HotSpotLocation.Top:
                    Location = new Point((r.Width - Width) / 2, 
                                      -selectBoundsExtension - Height);
                    break;

                case HotSpotLocation.Bottom:
                    Location = new Point((r.Width - Width) / 2, 
                                      r.Height  + selectBoundsExtension);
                    break;
                case HotSpotLocation.Left:
                    Location = new Point(-Width - selectBoundsExtension,
                                       (r.Height - Height) / 2);
                    break;

                case HotSpotLocation.Right:
                    Location = new Point((r.Width + selectBoundsExtension),
                                      (r.Height - Height) / 2);
                    break;
            }
        }
        #endregion

        #endregion

        #region LocationToArrowRotation
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Converts a HotSpot location to a rotating value for the arrow inside.
        /// </summary>
        /// <param name="loc">The HotSpot location</param>
        /// <returns>A rotating value (left = 180 , bottom = 90, ...</returns>
        public int LocationToArrowRotation(HotSpotLocation loc)
        {
            // Angles are in degrees, clockwise on the y-down canvas. 0 keeps the chevron pointing
            // right and 90 points it down. Any unknown value falls through to 0.
            switch (loc)
            {
                case HotSpotLocation.Bottom:
                    return 90;
                case HotSpotLocation.Top:
                    return 270;
                case HotSpotLocation.Left:
                    return 180;
                case HotSpotLocation.Right:
                    return 0;
            }
            return 0;
        }
        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion

        /////////////////////////////////////////////////////////////////////////////////////////

        #region ArrowRotationValue
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Returns the rotating angle based on the HotSpot's location
        /// </summary>
        public int ArrowRotationValue
        {
            get
            {
                return LocationToArrowRotation(oHSLocation);
            }
        }
        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion

        /////////////////////////////////////////////////////////////////////////////////////////

        #region ArrowTranslationLocation
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Returns the translating value for the arrow for placement aesthetics.
        /// </summary>
        public Point ArrowTranslationLocation
        {
            get
            {
                // The offsets are given in the rotated frame and always land on the spot centre.
                // For Right (10x16) the result is ((10-4)/2+2, (16-8)/2+4) = (5,8). For Bottom
                // (16x10) it is (5,-8), which a 90 degree rotation maps to (8,5).
                switch (oHSLocation)
                {
                    case HotSpotLocation.Bottom:
                        return new Point((this.Height-4) / 2 + 2, -(this.Width-(8)) / 2 - 4);

                    case HotSpotLocation.Top:
                        return new Point(-(this.Height - 4) / 2 - 2, (this.Width - (8)) / 2 + 4);

                    case HotSpotLocation.Left:
                        return new Point(-(this.Width - 4) / 2 - 2, -(this.Height - (8)) / 2 - 4);

                    case HotSpotLocation.Right:
                        return new Point((this.Width - 4) / 2 + 2, (this.Height - 8) / 2 + 4);
                }
                return Point.Empty;
            }
        }
        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion

        /////////////////////////////////////////////////////////////////////////////////////////

        #region InitiateDrag
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Initiate a drag action on the Hotspot
        /// </summary>
        private void InitiateDrag()
        {
            // The new edge starts at this spot and travels with the drag data. The drag manager is
            // told the start point so the drop target can connect to it.
            EndPoint ep = new EndPoint(EndPointTypes.StartPoint, this);
            Edge e = new Edge(oCanvas);

            this.oCanvas.DragManager.EdgeStartPoint = ep;
            oMouseOver = false;

            // The flag is cleared before the drag starts. DoDragDrop blocks until the drop ends,
            // and mouse events raised during or after the drag must not start a second drag.
            this.oMouseDownForDrag = false;
            // do drag and drop operation
            oCanvas.DoDragDrop(new DragData(this,
                                            e,
                                            null),
                                            DragDropEffects.All);
        }
        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion

        #region Dispose
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Releases the drawing resources held by the hot spot.
        /// </summary>
        public override void Dispose()
        {
            // A second Dispose returns here. Without this guard, the brush and arrow path, which
            // are already null, would be disposed again.
            if (Disposed)
            {
                return;
            }

            base.Dispose();
            oMaskBrush.Dispose();
            oMaskBrush = null;
            oArrowPath.Dispose();
            oArrowPath = null;
        }
        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion

        #region Draw
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Draws the hot spot when it is visible and has a size.
        /// </summary>
        /// <param name="eg">The graphics object on which to draw</param>
        public override void Draw(ExtendedGraphics eg)
        {
            if (!oVisible)
            {
                return;
            }

            if (eg == null)
            {
                return;
            }

            // Skips drawing while the path is empty, for example when the spot had no connectable
            // and the size never got past zero.
            if (oSize.Width < 1 || oSize.Height < 1)
            {
                return;
            }

            OnBeforeDraw(eg);
            DrawObjectBody(eg);
            OnAfterDraw(eg);
        }
        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion

        #endregion

        /////////////////////////////////////////////////////////////////////////////////////////

        #region Private Members
        /////////////////////////////////////////////////////////////////////////////////////////

        private static Size cOutSpotSize = new Size(16, 10);
        protected GraphicsPath oArrowPath = null;
        protected LinearGradientBrush oMaskBrush;

        #region Constants
        private const int cArrowHeight = 8;
        private const int cArrowWidth = 4;
        #endregion

        #region Padding
        /// <summary>
        /// Represents amount (in pixels), that Hotspots are visibly extended
        /// beyond the bounds of the modeling component
        /// </summary>
        public const int cHotSpotPadding = 7;
        #endregion

        #region HotSpot Location
        private HotSpotLocation oHSLocation;
        #endregion

        #region Docking Location and Vector
        protected Point oDockingVector = Point.Empty;
        #endregion

        #region Connectable
        /// <summary>
        /// Reference to the IEdgeConnectorbase object that contains this adorner (Used when placing new edges, to refer back to the parent)
        /// </summary>
        protected IEdgeConnector _connectable;
        #endregion

        #region Alpha
        private int _alpha;
        #endregion

        #region oDragOver
        protected bool oDragOver = false;
        #endregion

        private Edge oDragOverEdge = null;
        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion

        #region Mouse Handling
        /// <summary>
        /// Indicates whether the mouse is currently down on this graphic element (and can be possibly drag)
        /// </summary>
        protected bool oMouseDownForDrag;
        /////////////////////////////////////////////////////////////////////////////////////////     
        #endregion

        #region OnMouseUp
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Overridden. Resets the pending drag state.
        /// </summary>
        /// <param name="e">Contains the event data.</param>
        protected override void OnMouseUpOnGE(MouseEventArgs e)
        {
            // Releasing the button cancels a pending drag that never moved off the press.
            oMouseDownForDrag = false;
            base.OnMouseUpOnGE(e);
        }
        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion

        #region OnMouseLeave
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Overridden. Initiate Drag opetation.
        /// </summary>
        /// <param name="e">Contains the event data.</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            // If the pointer leaves the spot with the button still down, the drag still starts, so
            // a quick flick off the tab is not lost.
            if (oMouseDownForDrag)
            {
                // do drag & drop operation here
                this.InitiateDrag();
            }

            base.OnMouseLeave(e);
        }
        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion

        #region OnMouseEnter
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Overridden.
        /// </summary>
        /// <param name="e">Contains the event data.</param>
        protected override void OnMouseEnter(EventArgs e)
        {
            // Entering the spot clears any stale press left over from earlier, so only a press
            // made on this spot can start a drag.
            oMouseDownForDrag = false;

            base.OnMouseEnter(e);
        }
        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion

        #region OnMouseMove
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Overridden. Initiate drag operation.
        /// </summary>
        /// <param name="e">Contains the event data.</param>
        protected override void OnMouseMoveOnGE(MouseEventArgs e)
        {
            // The first move after a qualifying press starts the drag. No distance threshold is
            // applied.
            if (oMouseDownForDrag)
            {
                // do drag & drop operation here
                this.InitiateDrag();
            }

            base.OnMouseMoveOnGE(e);
        }
        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion

        /////////////////////////////////////////////////////////////////////////////////////////

        #region OnMouseDown
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// Overridden.
        /// </summary>
        /// <param name="e">Contains the event data.</param>
        protected override void OnMouseDownOnGE(MouseEventArgs e)
        {
            base.OnMouseDownOnGE(e);
            // Only a left press on a connectable that allows dragging out arms the drag.
            // HostingConnectable must be non-null here.
            if (this.HostingConnectable.AllowDragOut && e.Button == MouseButtons.Left)
            {
                oMouseDownForDrag = true;
            }
        }
        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion

        #region DragDropped
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// This event handler is called upon succesful completion of Drag and Drop operation with this graphic element as destination.
        /// </summary>
        /// <param name="dd">The DragData object that contains the information regarding the drag / drop operation</param>
        public void DragDropped(DragData dd)
        {
        }
        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion

        #region DragCanceled
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// This event handler is called when Drag and Drop operation with this graphic element as source was canceled.
        /// </summary>
        /// <param name="dd">The DragData object that contains the information regarding the drag / drop operation</param>
        public void DragCanceled(DragData dd)
        {
            Edge e = dd.Data as Edge;
            // Removes the provisional edge created by InitiateDrag. The repaint then covers both
            // the area the edge occupied and this spot.
            this.oCanvas.Edges.Remove(dd.Data as Edge, false);
            GraphicsPath gp = new GraphicsPath();

            gp.AddRectangle(this.oCanvas.ConvertCanvasToAbsolute(e.BoundingRectangle));
            gp.AddRectangle(this.Bounds);
            oCanvas.Invalidate(new Region(gp));

        }
        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion


        #region AllowDrop
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// defines whether the hotspot accepts the dragged data
        /// </summary>
        /// <param name="dd">dragged data</param>
        /// <param name="mousePos">location of mouse cursor</param>
        /// <returns>true if this element can be dropped on, false if it can not</returns>
        public virtual bool AllowDrop(DragData dd, Point mousePos)
        {
            // Only edges are accepted, and only when the host takes input.
            if (!(dd.Data is Edge))
            {
                return false;
            }

            if (!this._connectable.AllowInput)
            {
                return false;
            }

            Edge e = dd.Data as Edge;
            // A DummyEdge from the same connectable is always accepted, so an existing link can be
            // dropped back onto its own shape.
            if (e is DummyEdge)
            {
                if ((e as DummyEdge).HostingConnectable == this.HostingConnectable)
                {
                    return true;
                }
            }

            if (e.StartPoint != null)
            {
                // The edge's end must be free, or already snapped to this spot by DragEnter for
                // this same drag. This line assumes EndPoint is non-null whenever StartPoint is.
                if (e.EndPoint.HotSpot == null || (e.EndPoint.HotSpot == this && oDragOverEdge == e))
                {

                    // An edge may not link a connectable to itself.
                    if (e.StartPoint.HotSpot.HostingConnectable == this.HostingConnectable)
                    {
                        return false;
                    }

                    List<Edge> currEdges = this.oCanvas.Edges.GetEndingPoints(this.HostingConnectable);
                    if (currEdges.Count == 0)
                    {
                        return true;
                    }

                    // With single input, a second incoming edge is refused. The only one allowed
                    // is the edge already ending here, as happens when DragEnter has pre-attached
                    // it.
                    if (this._connectable.SingleInput)
                    {
                        if (currEdges.Count > 0 && currEdges[0] != e)
                        {
                            return false;
                        }
                    }
                    return true;
                }
            }
            return false;
        }
        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion

        #region DragOver
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// This event handler is called while the source of the Drag and Drop operation is currently over this graphic element.
        /// </summary>
        /// <param name="dd">The DragData object that contains the information regarding the drag / drop operation</param>
        public void DragOver(DragData dd, Point mousePos)
        {
        }
        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion

        #region DragEnter
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// This event handler is called while the source of the Drag and Drop operation
        /// enters the graphic element.
        /// </summary>
        /// <param name="dd">The DragData object that contains the information regarding the drag / drop operation</param>
        public void DragEnter(DragData dd)
        {
            if (!(dd.Data is Edge))
            {
                return;
            }

            // The edge is remembered so DragLeave can undo the preview and AllowDrop can recognise
            // it.
            oDragOverEdge = dd.Data as Edge;

            // The free end snaps to this spot only if it is not attached elsewhere. This gives a
            // live preview of the link before the drop.
            if (oDragOverEdge.StartPoint != null && oDragOverEdge.EndPoint.HotSpot == null)
            {
                oDragOver = true;
                oDragOverEdge.EndPoint.SetHotSpot(this);
                oCanvas.Edges.UpdateEdge(oDragOverEdge, false);
                oCanvas.Invalidate();
            }

            Invalidate();
        }
        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion
 
        #region DragLeave
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// This event handler is called while the source of the Drag and Drop 
        /// left the graphic element.
        /// </summary>
        public void DragLeave()
        {
            oMouseOver = false;
            oDragOver = false;
            oMouseDownForDrag = false;
            if (oDragOverEdge == null)
            {
                return;
            }

            // The preview is undone only if the end is still on this spot. Otherwise it was moved
            // elsewhere and must be left alone.
            if (oDragOverEdge.StartPoint != null && oDragOverEdge.EndPoint.HotSpot == this)
            {
                oDragOverEdge.EndPoint.SetHotSpot(null);
                this.oCanvas.Edges.RemoveFromMapping(this.HostingConnectable, oDragOverEdge);
                oCanvas.Invalidate();
            }

            oDragOverEdge = null;
        }
        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion
 
        #region DragDrop
        /////////////////////////////////////////////////////////////////////////////////////////

        /// <summary>
        /// finalizes drag action on this hotspot
        /// </summary>
        /// <param name="dd"></param>
        /// <param name="mousePos"></param>
        public void DragDrop(DragData dd, Point mousePos)
        {
            // Hover state is cleared first so the highlight ends whatever data was dropped.
            oDragOver = false;
            oDragOverEdge = null;
            if (!(dd.Data is Edge))
            {
                return;
            }

            Edge e = dd.Data as Edge;

            // A DummyEdge carries a reconnection. The moved end is copied onto the original edge,
            // then the dummy is removed. Any other edge stays where it is and is announced as a
            // new edge.
            if (e is DummyEdge)
            {
                DummyEdge de = e as DummyEdge;

                if (de.UpdatedEndPoint == EndPointTypes.EndPoint)
                {
                    de.OriginalEdge.SetEndPoint(de.EndPoint);
                }
                else
                {
                    de.OriginalEdge.SetStartPoint(de.StartPoint);
                }

                this.oCanvas.OnEdgeUpdated(new EdgeEventArgs(de.OriginalEdge));
                oCanvas.Edges.Remove(e, false);
            }
            else
            {
                this.oCanvas.OnEdgeAdded(new EdgesEventArgs(new Edge[] { e }));

            }
            oCanvas.Invalidate();
        }
        #endregion

        /////////////////////////////////////////////////////////////////////////////////////////
        #endregion
    }
    #endregion

    /////////////////////////////////////////////////////////////////////////////////////////
}
