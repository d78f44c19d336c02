/*
 * Adds optional horizontal and vertical scrollbars to a graphic element container. A bar is
 * created when the content size in oRealSize exceeds ClientSize and disposed when it no longer
 * does. UpdateScrollBars does this work and runs when RealSize is set, when the size changes while
 * Layout is on, and when the canvas zoom changes. Mouse moves are hit-tested against the bars
 * first; the bar under the pointer is kept in oCurrScrollBar, and down, up and leave events go to
 * it instead of to the child elements. Coordinate conversion, hit testing and drawing all shift by
 * ScrollPosition, and the X axis is mirrored in right-to-left mode, where the vertical bar sits on
 * the left.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.GraphicElements.ScrollBars;
using Prism.Runtime.AES.IntelliTheme;

namespace LanveRel.Visualization.Canvas.GraphicElements
{
    /// <summary>
    /// Represents <see cref="GraphicElement"/> object, that can show vertical and horizontal scrollbar if needed.
    /// </summary>
    public class ScrollableGraphicElement : GraphicElementContainer, IScrollable, IThemedVisual
    {
        #region Member Variables
        /// <summary>
        /// Null whenever the content fits vertically; most members test for null here rather than
        /// for a separate flag.
        /// </summary>
        protected VerticalScrollBar oVScroll ;
        protected HorizontalScrollBar oHScroll;
        /// <summary>
        /// Full content size, compared against ClientSize to decide which bars exist.
        /// </summary>
        protected Size oRealSize ;
        #endregion
        #region Constructor(s)
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="canvas">Parent <see cref="Canvas"/> object.</param>
        public ScrollableGraphicElement(Canvas canvas)
            : base(canvas)
        {
            // Subscribes to zoom changes so the bars are laid out again at every zoom. Dispose
            // removes this subscription and SetCanvas moves it to the new canvas.
            if (canvas != null)
            {
                oCanvas.ZoomFactorChangedInternal += oCanvas_ZoomFactorChanged;
            }
            
        }
        #endregion

        #region  Dispose
        /// <summary>
        /// Release <see cref="GraphicElement"/> allocated resources.
        /// </summary>
        /// <seealso cref="IGraphicObject.Dispose"/>
        public override void Dispose()
        {
            // Returns early on a second call, so the zoom handler is not removed twice and the
            // bars are not disposed twice.
            if(Disposed == true)
                return;
            if (oCanvas != null)
            {
                oCanvas.ZoomFactorChangedInternal -= oCanvas_ZoomFactorChanged;
            }
            // The base container is released first, then each bar is disposed and its field
            // cleared, so HasVerticalScrollBar and HasHorizontalScrollBar report false afterwards.
            base.Dispose();

            //Release managed resources:
            if(oVScroll != null)
            {
                oVScroll.Dispose();
                oVScroll = null;
            }
            if(oHScroll != null)
            {
                oHScroll.Dispose();
                oHScroll = null;
            }
        }
        #endregion
        #region ScrollBarSize
        /// <summary>
        /// Returns scrollbar size (same in both directions)
        /// </summary>
        /// <returns>Size in local semantics.</returns>
        protected int GetScrollBarSize()
        {
            // The fixed bar thickness in unzoomed units. Callers divide it by ZoomFactor to get
            // world units, or use it as is for the device-sized bar dimensions.
            return 16;
        }

        /// <summary>
        /// Returns the bar under a local point, or null. The bottom band is tested first, so the
        /// corner where both bars meet goes to the horizontal bar. Example: Height 200 and band 16
        /// give Y=190, diff 6, so the horizontal bar is picked. If there is no horizontal bar, a
        /// point in that band falls through to the vertical test.
        /// </summary>
        protected ScrollBarBase GetScrollBarByMousePos(Point mousePos)
        {
            ScrollBarBase scrl = null;
            var scrlSize = ScrollBarLengthInZoomedWorld();
            var rtl = IsRightToLeft();
            var diff = mousePos.Y - (Height - scrlSize);
            if (oHScroll != null && diff>=0)
            {
                scrl = oHScroll;    
            }
            else
            {

                // In right-to-left mode the vertical bar is at the left edge, so the hit is X ≤
                // scrlSize rather than X ≥ Width - scrlSize.
                if (rtl)
                {
                    diff = scrlSize - mousePos.X;
                }
                else
                {
                    diff = mousePos.X - (Width - scrlSize);
                }
                if (oVScroll !=null && diff >= 0) scrl = oVScroll;
            }
            return scrl;
        }


        /// <summary>
        /// Converts the 16-unit thickness to world units and rounds up. Zoom 2 gives 8, zoom 0.5
        /// gives 32, and zoom 3 gives ceil(5.33) = 6.
        /// </summary>
        internal int ScrollBarLengthInZoomedWorld()
        {
           return (int)Math.Ceiling((double)GetScrollBarSize() / ZoomFactor);
        }

        #endregion
        #region VSBarLocation
        /// <summary>
        /// Returns vertical scrollbar location.
        /// </summary>
        protected Point VSBarLocation
        {
            // The bar is at the right edge in left-to-right mode and at x = 0 in right-to-left
            // mode. It always starts at the top.
            get
            {
                int x = 0;
                int y = 0;
                if(!IsRightToLeft())
                    x = Width - ScrollBarLengthInZoomedWorld();
                return new Point(x, y);
            }
        }
        #endregion
        #region HSBarLocation
        /// <summary>
        /// Returns horizontal scrollbar location.
        /// </summary>
        protected Point HSBarLocation
        {
            get
            {
                int x = 0;
                // The bar lies along the bottom edge, one zoomed bar thickness up from Height.
                int y = Height - ScrollBarLengthInZoomedWorld();
                return new Point(x, y);
            }
        }
        #endregion

        #region ConvertPointToScrollersCoordinates
        /// <summary>
        /// Converts point from ScrollableObject coordinates into coordinates, relative to the digram ScrollPosition.
        /// </summary>
        /// <param name="p">Point to convert.</param>
        /// <returns>Converted point.</returns>
        internal Point ConvertPointToScrollersCoordinates(Point p)
        {
            // Adds the scroll offset only. Unlike ConvertToLocal, it does not mirror X for
            // right-to-left mode.
            var scrPos = ScrollPosition;
            return new Point(p.X + scrPos.X, p.Y + scrPos.Y);
        }
        
        internal Point ConvertPointToScrollersCoordinates(int x, int y)
        {
            var scrPos = ScrollPosition;
            return new Point(x + scrPos.X, y + scrPos.Y);
        }
        #endregion

        #region UpdateScrollBars
        /// <summary>
        /// Updates control scrollbars.
        /// </summary>
        public virtual void UpdateScrollBars()
        {
            // The raw size and the zoomed length are kept apart. The bars' Width and Height are in
            // zoomed units, while PageSize and Location are in world units, and the overlap
            // correction below needs both.
            var scrollBarSize = GetScrollBarSize();
            var scrollBarLength = ScrollBarLengthInZoomedWorld();
            // ClientSize already subtracts any bar that exists, so this test depends on the bars
            // left over from the previous update.
            if(oRealSize.Width > ClientSize.Width)
            {
                //Show/Update Horizontal scrollbar
                if (oHScroll == null)
                {
                    oHScroll = new HorizontalScrollBar(oCanvas, this);
                    // The Added event is raised only when the bar object is created, not on each
                    // resize.
                    OnScrollBarsChanged(new ScrollbarStatusChangedEventArgs(ScrollBarType.Horizontal, ScrollBarChangeType.Added));
                }
                oHScroll.SuspendLayout();
                // The bar length is in zoomed units because Draw paints bars without the zoom
                // scale. For example, Width 300 at zoom 1.5 gives 450.
                oHScroll.Width = (int)Math.Ceiling(Width * ZoomFactor);
                oHScroll.Location = HSBarLocation;
                // PageSize is the visible element width and ScrollSize is the content width; the
                // bar's range comes from these two values.
                oHScroll.PageSize = oSize.Width;
                oHScroll.ScrollSize = oRealSize.Width;
                oHScroll.ResumeLayout();
            }
            else
                if(oHScroll != null)
            {
                //Hide horizontal scrollbar.
                oHScroll.Dispose();
                oHScroll = null;
                OnScrollBarsChanged(new ScrollbarStatusChangedEventArgs(ScrollBarType.Horizontal, ScrollBarChangeType.Removed));
            }
            // The vertical check runs after the horizontal one, so ClientSize.Height already
            // accounts for a horizontal bar created a moment ago.
            if(oRealSize.Height > ClientSize.Height)
            {
                //Show/Update vertical scrollbar.
                if (oVScroll == null)
                {
                    oVScroll = new VerticalScrollBar(oCanvas, this);
                    OnScrollBarsChanged(new ScrollbarStatusChangedEventArgs(ScrollBarType.Vertical, ScrollBarChangeType.Added));
                }
                oVScroll.Height = (int)Math.Ceiling(Height * ZoomFactor);
                oVScroll.SuspendLayout();
                oVScroll.Location = VSBarLocation;
                oVScroll.PageSize = oSize.Height;
                oVScroll.ScrollSize = oRealSize.Height;
                oVScroll.ResumeLayout();

            }
            else
                if(oVScroll != null)
            {
                //Hide vertical scrollbar.
                oVScroll.Dispose();
                oVScroll = null;
                OnScrollBarsChanged(new ScrollbarStatusChangedEventArgs(ScrollBarType.Vertical, ScrollBarChangeType.Removed));
            }

            //Update position of opposite scrollbar in case of both scrollbars are visible.
            if(oVScroll != null && oHScroll != null)
            {
                if (IsRightToLeft())
                {
                    oHScroll.X += ScrollBarLengthInZoomedWorld();
                }

                oHScroll.Width -= scrollBarSize;
                oHScroll.PageSize -= scrollBarLength;
                oHScroll.ResumeLayout();
            }
            // The same condition applied to the vertical bar: it loses the corner at the bottom,
            // with its Height reduced by the raw size and its PageSize by the zoomed length.
            if(oHScroll != null && oVScroll != null)
            {
                oVScroll.Height -= scrollBarSize;
                oVScroll.PageSize -= scrollBarLength;
                oVScroll.ResumeLayout();
            }
        }
        #endregion
        #region Events

        #region ScrollBarsChanged

        /// <summary>
        /// Raised with Added or Removed each time UpdateScrollBars creates or disposes a bar.
        /// </summary>
        public event ScrollbarStatusChangedHandler ScrollBarsChanged;

        /// <summary>
        /// Calls the <see cref="ScrollBarsChanged"/> event handler.
        /// </summary>
        /// <param name="e">An instance of the <see cref="ScrollbarStatusChangedEventArgs"/> class.</param>
        protected virtual void OnScrollBarsChanged(ScrollbarStatusChangedEventArgs e)
        {
            if (ScrollBarsChanged != null)
                ScrollBarsChanged(this, e);
        }

        #endregion

        #region ScrollPositionChanged

        /// <summary>
        /// Occurs when scroll position changed.
        /// </summary>
        public event ScrollHandler ScrollPositionChanged;

        /// <summary>
        /// Calls the <see cref="ScrollPositionChanged"/> event handler.
        /// </summary>
        /// <param name="e">An instance of the <see cref="ScrollChangedEventArgs"/> class.</param>
        protected virtual void OnScrollPositionChanged(ScrollChangedEventArgs e)
        {
            if (ScrollPositionChanged != null)
                ScrollPositionChanged(this, e);
        }

        #endregion

        #endregion

        #region IScrollableElement members
        /// <summary>
        /// Show or set control theme.
        /// </summary>
        public Theme Theme { get; set; }

        /// <summary>
        /// Returns true, if control has visible vertical scrollbar, otherwise - false.
        /// </summary>
        public bool HasVerticalScrollBar
        {
            // Reports that the bar object exists. CanScroll, ClientSize and ScrollPosition also
            // require Visible.
            get { return (oVScroll != null); }
        }

        /// <summary>
        /// Returns true, if control has visible horizontal scrollbar, otherwise - false.
        /// </summary>
        public bool HasHorizontalScrollBar
        {
            get { return (oHScroll != null); }
        }
        #endregion

        #region ConvertToLocal
        /// <summary>
        /// Converts canvas coordinates, into local element coordinates.
        /// </summary>
        /// <param name="x">X canvas coordinate.</param>
        /// <param name="y">Y canvas coordinate.</param>
        /// <returns>Translated coordinates, relative to control.</returns>
        protected override Point ConvertToLocal(int x, int y)
        {
            // Maps canvas coordinates to content coordinates by adding the scroll offset. In
            // right-to-left mode the left vertical bar is subtracted and the X scroll is negated.
            // Example: RTL, scroll (30,10), zoomed length 8, input (50,20) gives x = 42, then
            // (42-30, 20+10) = (12, 30).
            var scrlPos = ScrollPosition;
            if (IsRightToLeft())
            {
                if (oVScroll != null)
                {
                    x-=ScrollBarLengthInZoomedWorld();
                }
                scrlPos.X = -scrlPos.X;
            }
            return new Point(scrlPos.X + x, scrlPos.Y + y);
        }

        /// <summary>
        /// The point is moved into scrolled content space before the base container searches its
        /// children. Otherwise scrolled items would be hit at their unscrolled places.
        /// </summary>
        protected override GraphicElementBase GetItemAt(Point p)
        {
            var scrPos = ScrollPosition;
            p.X += scrPos.X;
            p.Y += scrPos.Y;
            return base.GetItemAt(p);
        }
        #endregion

        #region IMouseInput members
        /// <summary>
        /// Returns flag, that indicates, wheter mouse cursor over element, or not.
        /// </summary>
        public override bool MouseOver
        {
            get
            {
                // Counts the pointer as over the element when it is over either bar as well as
                // over the body.
                return (
                    oMouseOver ||
                    ((oVScroll != null) ? oVScroll.MouseOver : false) ||
                    ((oHScroll != null) ? oHScroll.MouseOver : false)
                    );
            }
        }
        #endregion

        #region CanvasWorldLocation
        /// <summary>
        /// Gives the world location of the scrolled content origin: the parent's world location
        /// plus X and Y, minus the scroll. Example, left-to-right: parent (100,50), X=10, Y=0,
        /// scroll (20,5) gives (90, 45). In right-to-left mode the bar offset is rounded rather
        /// than rounded up, and the scroll is added on X.
        /// </summary>
        public override Point CanvasWorldLocation
        {
            get
            {
                int parentX = 0;
                int parentY = 0;
                if (oParent != null)
                {
                    var p = oParent.CanvasWorldLocation;
                    parentX = p.X;
                    parentY = p.Y;
                }
                Point ScrlPos = ScrollPosition;
                //Negate scroll position
                if (IsRightToLeft())
                {
                    if (oVScroll != null)
                    {
                        parentX += (int)Math.Round((double)GetScrollBarSize() / ZoomFactor);
                    }
                    ScrlPos.X = -ScrlPos.X;
                }

                return new Point(X + parentX - ScrlPos.X, Y + parentY - ScrlPos.Y);
            }
        }
        #endregion

        #region Draw
        /// <summary>
        /// Draw an object on the specified <see cref="Graphics"/>.
        /// </summary>        
        /// <param name="eg">Draw bject.</param>        
        public override void Draw(ExtendedGraphics eg)
        {
            // Nothing is drawn when hidden, without graphics, or with a zero-sized area.
            if (!oVisible)
                return;
            if (eg == null)
                return;
            if (oSize.Width < 1 || oSize.Height < 1)
                return;

            OnBeforeDraw(eg);
            DrawObjectShadow(eg);

            // The transform is cloned and the clip saved because the children's translation and
            // clipping must not leak into the scrollbar, border or sibling drawing.
            Matrix oldTransform = eg.Graphics.Transform.Clone();
            RectangleF oldClip = eg.Graphics.ClipBounds;

            Size cSize = ClientSize;
            // In right-to-left mode with a vertical bar, the content starts after the bar on the
            // left, so the clip and the children are shifted by its zoomed length.
            int scrollBarLength = (IsRightToLeft() && oVScroll != null) ? ScrollBarLengthInZoomedWorld() : 0;
            // The clip is intersected with the client area so the body and the children cannot
            // paint over the scrollbars.
            eg.Graphics.SetClip(new Rectangle(scrollBarLength, 0, cSize.Width, cSize.Height), CombineMode.Intersect);
            DrawObjectBody(eg);

            // The body is drawn before this translation and the children after it, so only the
            // children move past the left bar.
            eg.Graphics.TranslateTransform(scrollBarLength, 0);
            DrawElements(eg);

            //Restore transformation matrix and clip bounds.
            eg.Graphics.Transform = oldTransform;
            eg.Graphics.SetClip(oldClip, CombineMode.Replace);

            //Offset vertical scrollbar.
            if (oVScroll != null)
            {
                // Moves to the bar's location, reads back the resulting device offset, then resets
                // the transform and applies only that offset. This drops the zoom scale so the bar
                // paints at its zoomed-unit size as computed in UpdateScrollBars.
                eg.Graphics.TranslateTransform(oVScroll.X, oVScroll.Y);
                PointF p = new PointF(eg.Graphics.Transform.OffsetX, eg.Graphics.Transform.OffsetY);
                eg.Graphics.ResetTransform();
                eg.Graphics.TranslateTransform(p.X, p.Y);
                oVScroll.Draw(eg);
                eg.Graphics.Transform = oldTransform;
            }
            //Offset horizontal scrollbar.
            if (oHScroll != null)
            {
                eg.Graphics.TranslateTransform(oHScroll.X, oHScroll.Y);
                PointF p = new PointF(eg.Graphics.Transform.OffsetX, eg.Graphics.Transform.OffsetY);
                eg.Graphics.ResetTransform();
                eg.Graphics.TranslateTransform(p.X, p.Y);
                oHScroll.Draw(eg);
                eg.Graphics.Transform = oldTransform;
            }

            //Restore transformation matrix and clip bounds.
            eg.Graphics.Transform = oldTransform;
            eg.Graphics.SetClip(oldClip, CombineMode.Replace);
            DrawObjectBorder(eg);

            OnAfterDraw(eg);
        }
        #endregion

        #region OnSizeChanged
        /// <summary>
        /// Layout work happens only while Layout is on. Each existing bar keeps its relative place;
        /// for example, position 50 with the old height 200 and the new height 300 becomes ceil(75)
        /// = 75.
        /// </summary>
        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);
            if(Layout)
            {
                UpdateScrollBars();
                //Calculate new scroll position.
                //Check, that we have any scrollbar.
                if(oVScroll != null)
                {
                    oVScroll.CurrentPosition = (int)Math.Ceiling((float)oVScroll.CurrentPosition / (float)e.PreviousSize.Height * e.NewSize.Height);
                }
                if(oHScroll != null)
                {
                    oHScroll.CurrentPosition = (int)Math.Ceiling((float)oHScroll.CurrentPosition / (float)e.PreviousSize.Width * e.NewSize.Width);
                }
            }
        }
        #endregion

        #region  OnMouseEnter
        /// <summary>
        /// Calls the <see cref="GraphicElement.MouseEnter">MouseEnter</see> event handler.
        /// </summary>
        /// <param name="e">An instance of the <see cref="EventArgs"/> class.</param>
        protected override void OnMouseEnter(System.EventArgs e)
        {
            base.OnMouseEnter(e);
            // Resets the canvas cursor on entry. OnMouseMoveOnGE also calls this when the pointer
            // leaves a bar.
            oCanvas.Cursor = Cursors.Default;
        }
        #endregion

        #region  OnMouseWheel
        /// <summary>
        /// Calls the <see cref="GraphicElement.MouseWheel">MouseWheel</see> event handler.
        /// </summary>
        /// <param name="e">An instance of the <see cref="EventArgs"/> class.</param>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // The hovered child gets a leave first, because the content will move under the
            // pointer.
            if (oCurrentObject != null)
            {
                oCurrentObject.TriggerMouseLeave(new EventArgs());
                oCurrentObject = null;
            }
            ScrollBarBase scrl;
            // Only Shift alone selects the horizontal bar, since the test is an equality with
            // ModifierKeys. If the chosen bar does not exist, nothing scrolls.
            if (Control.ModifierKeys == Keys.Shift)
            {
                scrl = oHScroll;
            }
            else
            {
                scrl = oVScroll;
            }
            if (scrl != null)
            {
                var result = false;
                // A negative delta, the wheel turned toward the user, moves forward; a positive
                // one moves back. The step size comes from the canvas.
                if (e.Delta < 0)
                {
                    result = scrl.MoveForward(-this.Canvas.GetScrollValue(e.Delta), true);
                }
                else
                {
                    result = scrl.MoveBack(this.Canvas.GetScrollValue(e.Delta), true);
                }
                if (result)
                {
                    // After a scroll, a synthetic move at the current cursor position is
                    // dispatched, so hover state follows the content now under the pointer. Then
                    // the element is repainted.
                    var ep = CanvasToLocalCoordinate(
                            oCanvas.ConvertAbsoluteToCanvas(oCanvas.PointToClient(Control.MousePosition)));
                    MouseEventArgs me = new MouseEventArgs(e.Button, e.Clicks, ep.X, ep.Y, e.Delta);
                    OnMouseMoveOnGE(me);
                    Invalidate();
                }
            }

            // The base handler runs whether or not scrolling happened.
            base.OnMouseWheel(e);
        }
        #endregion
        #region  OnMouseUpOnGE
        protected override void OnMouseUpOnGE(System.Windows.Forms.MouseEventArgs e)
        {
            // While the pointer is over a bar, the release goes only to that bar and the children
            // never see it.
            if(oCurrScrollBar != null)
            {
                oCurrScrollBar.TriggerMouseUp(e);
                return;
            }
            base.OnMouseUpOnGE(e);
        }
        #endregion
        #region  OnMouseLeave
        /// <summary>
        /// Calls the <see cref="GraphicElement.MouseLeave">MouseLeave</see> event handler.
        /// </summary>
        /// <param name="e">An instance of the <see cref="EventArgs"/> class.</param>
        protected override void OnMouseLeave(EventArgs e)
        {
            // Both the bar and the child hover states are cleared, so neither keeps a stale hover
            // after the pointer leaves the element.
            if (oCurrScrollBar != null)
            {
                oCurrScrollBar.TriggerMouseLeave(new EventArgs());
                oCurrScrollBar = null;
            }
            if (oCurrentObject != null)
            {
                oCurrentObject.TriggerMouseLeave(new EventArgs());
                oCurrentObject = null;
            }
            base.OnMouseLeave(e);
        }
        #endregion
        #region  OnMouseDownOnGE
        protected override void OnMouseDownOnGE(System.Windows.Forms.MouseEventArgs e)
        {
            if (oCurrScrollBar != null)
            {
                oCurrScrollBar.TriggerMouseDown(e);
                return;
            }
            base.OnMouseDownOnGE(e);
        }
        #endregion
        #region  OnMouseMoveOnGE
        /// <summary>
        /// The bar currently under the pointer, or null. It is set only in OnMouseMoveOnGE and read
        /// by the down, up and leave handlers to route events.
        /// </summary>
        private ScrollBarBase oCurrScrollBar = null;
        protected override void OnMouseMoveOnGE(System.Windows.Forms.MouseEventArgs e)
        {
            var scrl = GetScrollBarByMousePos(new Point(e.X, e.Y));
            if (scrl != null)
            {
                // On entering a different bar, the previous bar and the hovered child get a leave.
                // The bar then becomes both the current object and the current scrollbar, so the
                // base container treats it as the hovered item.
                if (oCurrScrollBar != scrl)
                {
                    if (oCurrScrollBar != null)
                    {
                        oCurrScrollBar.TriggerMouseLeave(new EventArgs());
                    }
                    if (oCurrentObject != null)
                    {
                        oCurrentObject.TriggerMouseLeave(new EventArgs());
                    }

                    oCurrentObject = scrl;
                    oCurrScrollBar = scrl;
                    oCurrScrollBar.TriggerMouseEnter(e);
                }
                else
                {
                    // The pointer stays on the same bar, so only a move is forwarded.
                    oCurrScrollBar.TriggerMouseMove(e);
                }
            }
            else
            {
                // When the pointer moves off a bar onto the content, the bar gets a leave and
                // OnMouseEnter resets the cursor. The base handler then does normal child hit
                // testing.
                if (oCurrScrollBar != null)
                {
                    oCurrScrollBar.TriggerMouseLeave(new EventArgs());
                    oCurrScrollBar = null;
                    OnMouseEnter(new System.EventArgs());
                }
                base.OnMouseMoveOnGE(e);
            }


        }
        #endregion
        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
        }
        #region IntelliZoom
        /// <summary>
        /// The zoom subscription moves from the old canvas to the new one, and both bars are
        /// pointed at the new canvas.
        /// </summary>
        public override void SetCanvas(Canvas canvas)
        {
            if (Canvas != null)
            {
                Canvas.ZoomFactorChangedInternal -= oCanvas_ZoomFactorChanged;
            }
            base.SetCanvas(canvas);
            if (Canvas != null)
            {
                Canvas.ZoomFactorChangedInternal += oCanvas_ZoomFactorChanged;
            }
            if (oHScroll != null)
            {
                oHScroll.SetCanvas(canvas);
            }
            if (oVScroll != null)
            {
                oVScroll.SetCanvas(canvas);
            }
        }
        #endregion

        #region RecalcGraphicsPath
        /// <summary>
        /// The hit and clip path is the plain local rectangle, and its bounds are cached in
        /// oPathBounds.
        /// </summary>
        protected override void RecalcGraphicsPath()
        {
            if (oGraphicsPath != null)
            {
                oGraphicsPath.Dispose();
            }
            oGraphicsPath = new GraphicsPath();
            oGraphicsPath.AddRectangle(LocalRectangle);
            oPathBounds = oGraphicsPath.GetBounds();
        }
        #endregion
        #region DrawObjectBody
        /// <summary>
        /// The whole local rectangle is filled with BackColor. Draw applies the client clip, so the
        /// bar areas are not covered.
        /// </summary>
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            using (SolidBrush backgroundBrush = new SolidBrush(BackColor))
                eg.Graphics.FillRectangle(backgroundBrush, LocalRectangle);
        }
        #endregion

        #region  IScrollableElement
        #region  CanScroll
        /// <summary>
        /// True only when at least one bar exists and is visible.
        /// </summary>
        public bool CanScroll
        {
            get
            {
                return ((oVScroll != null) && (oVScroll.Visible)) ||
                       ((oHScroll != null) && (oHScroll.Visible));
            }
        }
        #endregion
        #region MaxVerticalValue
        /// <summary>
        /// Returns 0 when there is no vertical bar, so callers need no null check.
        /// </summary>
        public int MaxVerticalValue 
        {
            get
            {
                if(oVScroll == null)
                    return 0;
                return oVScroll.Maximum;
            }
        }
        #endregion
        #region MaxHorizontalValue
        /// <summary>
        /// Returns 0 when there is no horizontal bar.
        /// </summary>
        public int MaxHorizontalValue 
        {
            get
            {
                if(oHScroll == null)
                    return 0;
                return oHScroll.Maximum;
            }
        }
        #endregion
        #region TriggerScrollPositionChanged
        /// <summary>
        /// Raises ScrollPositionChanged with the current ScrollPosition, the bar type that moved
        /// and the silent flag.
        /// </summary>
        public void TriggerScrollPositionChanged(ScrollBarType type, bool silent)
        {
            OnScrollPositionChanged(new ScrollChangedEventArgs(ScrollPosition, type, silent));
        }
        #endregion
        #region InvalidateScrollBars
        /// <summary>
        /// Any type other than Vertical selects the horizontal bar. That bar must exist, because
        /// its Rectangle is read without a null check.
        /// </summary>
        public void InvalidateScrollBars(ScrollBarType type)
        {
            ScrollBarBase scrlBar;
            if (type == ScrollBarType.Vertical)
            {
                scrlBar = oVScroll;
            }
            else
            {
                scrlBar = oHScroll;
            }
            // The bar rectangle is local, so the element's bounds are added. Its zoomed size is
            // divided by ZoomFactor to get back to canvas units before it is converted to absolute
            // coordinates for invalidation.
            var r = Bounds;
            var r1 = scrlBar.Rectangle;
            r1.X += r.X;
            r1.Y += r.Y;
            r1.Width = (int)Math.Ceiling(r1.Width / ZoomFactor);
            r1.Height = (int)Math.Ceiling(r1.Height / ZoomFactor);
            oCanvas.Invalidate(oCanvas.ConvertCanvasToAbsolute(r1));
        }
        #endregion

        #region RealSize
        /// <summary>
        /// The getter returns a new Size value. The setter stores both dimensions and then runs
        /// UpdateScrollBars, so setting the content size shows or hides bars at once.
        /// </summary>
        public Size RealSize
        {
            get
            {
                return new Size(oRealSize.Width, oRealSize.Height);
            }
            set
            {
                oRealSize.Width = value.Width;
                oRealSize.Height = value.Height;
                UpdateScrollBars();
            }
        }
        #endregion
        #region ClientSize
        /// <summary>
        /// Returns realization size.
        /// </summary>
        public  Size ClientSize
        {
            get
            {
                int width = oSize.Width;
                int height = oSize.Height;
                // Each visible bar takes its zoomed length plus one unit. Example at zoom 1: width
                // 300 with a vertical bar gives 300 - 17 = 283.
                int scrlBarLength = ScrollBarLengthInZoomedWorld()+1;

                if((oVScroll != null) && (oVScroll.Visible))
                {
                    width -= scrlBarLength;
                }
                if((oHScroll != null) && (oHScroll.Visible))
                {
                    height -= scrlBarLength;
                }
                return new Size(width, height);
            }
        }
        #endregion
        #region ScrollPosition
        /// <summary>
        /// Only visible bars add to the offset, and a position below Minimum counts as 0. A
        /// position above Maximum is clamped; for example, position 450 with Maximum 400 yields
        /// 400.
        /// </summary>
        public Point ScrollPosition
        {
            get
            {
                int scrlX = 0;
                int scrlY = 0;
                if (oVScroll != null && oVScroll.Visible && oVScroll.CurrentPosition >= oVScroll.Minimum)
                {
                    scrlY = Math.Min(oVScroll.CurrentPosition, oVScroll.Maximum);
                }
                if (oHScroll != null && oHScroll.Visible && oHScroll.CurrentPosition >= oHScroll.Minimum)
                {
                    scrlX = Math.Min(oHScroll.CurrentPosition, oHScroll.Maximum);
                }
                return new Point(scrlX, scrlY);
            }
            // The setter writes to existing bars without clamping and without checking Visible. A
            // missing bar ignores its axis.
            set
            {
                if (oVScroll != null)
                {
                    oVScroll.CurrentPosition = value.Y;
                }
                if (oHScroll != null)
                {
                    oHScroll.CurrentPosition = value.X;
                }
            }
        }
        #endregion
        #endregion
        #region Event Handlers
        /// <summary>
        /// The bar thickness in world units depends on zoom, so every zoom change lays the bars out
        /// again.
        /// </summary>
        protected virtual void oCanvas_ZoomFactorChanged(object sender, ZoomFactorChangedEventArgs e)
        {
            UpdateScrollBars();
        }
        #endregion
    }
}
