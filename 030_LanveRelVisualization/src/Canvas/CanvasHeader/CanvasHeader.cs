/*
 * Keeps one canvas element at a time fitted with a header: a widened hit area, a set of header
 * buttons, and edge handling for resize and drag. The constructor registers buttons by key; for an
 * EnvCanvas they come from attributes on every loaded package. Attach first detaches any previous
 * element, then picks the element's listed buttons and subscribes to its size and location events,
 * which call Recalc to refresh bounds and button positions. Canvas mouse events come in through
 * the Trigger methods, where buttons get the first chance and the element's edge band then sets
 * the cursor, drag mode or a scale start. Dettach unsubscribes, can fade the buttons out, and
 * resets all state.
 */
using System;
using System.Windows.Forms;
using System.Drawing.Drawing2D;
using System.Drawing;
using System.Collections.Generic;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Packages;
using LanveRel.Visualization.Canvas.AES;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Timeline;
using LanveRel.Visualization.Canvas.Timeline.Functions;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Canvas.CanvasHeader
{
    /// <summary>
    /// Scaling feature on a selected element in canvas.
    /// </summary>
    public class CanvasHeader : IDisposable
    {
        // Fields
        internal static readonly int _HeaderMargin = Selections.Distance + HeaderButtonBase._Size.Width + 5; // Selection distance + button width + gap between buttons and element.

        /// <summary>
        /// Elements narrower or shorter than this get a border thickness of zero on that axis in
        /// TriggerMouseMove, so on that axis only points outside the element count as edge.
        /// </summary>
        private const        int      cDiameter        = 4;
        /// <summary>
        /// IsOver grows each button rectangle by this on every side; a 16x16 button at (100,50) is
        /// tested as 24x24 from (96,46).
        /// </summary>
        private const        int      cExtraMouseMargin= 4; // this allow to break from the deadlock caused when the mouse over the SE-"corner" but is not movable, in such case the button rectangle will not cause WinForm to activate MouseEnter again and the mouse will trigger endless MouseLeave.
        
        /// <summary>
        /// Set by TriggerMouseEnter and cleared by TriggerMouseLeave and Dettach; Dettach uses it
        /// to decide whether buttons still need a leave notification.
        /// </summary>
        private bool _mouseOver;
        private bool _mouseDown;
        private Canvas _owner;
        private ICanvasHeaderOwner _element;
        private Rectangle _canvasWorldBounds;
        /// <summary>
        /// Result of GetWidenBounds for the attached element; reset to Empty on detach.
        /// </summary>
        private RectangleF _canvasExtendedBounds = Rectangle.Empty;
        /// <summary>
        /// Element rectangle shrunk by its border width on each side; mouse downs inside it never
        /// start a scale or drag.
        /// </summary>
        private Rectangle _innerBounds;
        /// <summary>
        /// Filled by Attach in the order of the element's HeaderButtonsKeys; the first matching
        /// button in this order takes each mouse event.
        /// </summary>
        private System.Collections.Generic.List<HeaderButtonBase> _attachedButtons;        // Buttons in rendering order.
        /// <summary>
        /// Every button that can be attached, keyed by its Key; Attach throws for a key missing
        /// here.
        /// </summary>
        private System.Collections.Generic.Dictionary<string, HeaderButtonBase> _registeredButtonsMap;
        private bool _dragMode;     // Means that mouse is over but not in resize scaleMode so mouse down means TriggerMouseDragStart
        /// <summary>
        /// Also the source of each attached button's Index, so it runs 0,1,2 in attach order.
        /// </summary>
        private int _visibleButtonsCount;
        
        // C'tor
        internal CanvasHeader(Canvas owner)
        {
            _owner = owner;
            _attachedButtons = new List<HeaderButtonBase>();
            _registeredButtonsMap = new Dictionary<string, HeaderButtonBase>();

            // Register 'main' AES buttons
            if (_owner is AES.EnvCanvas)
            {
                // Each package can declare several HeaderButtonAttribute entries, each naming one
                // button type.
                foreach (Manifest manifest in ApplicationInstance.Instance.PackageManager.Manifests)
                {
                    IPackage p = manifest.Package;

                    // Passing true also returns attributes inherited from base classes of the
                    // package type.
                    HeaderButtonAttribute[] attributies = p.GetType().GetCustomAttributes(typeof(HeaderButtonAttribute), true) as HeaderButtonAttribute[];

                    foreach (HeaderButtonAttribute att in attributies)
                    {
                        // The button is built with the canvas as its only constructor argument; a
                        // type that is not a HeaderButtonBase yields null and the next line
                        // throws.
                        HeaderButtonBase tool = Activator.CreateInstance(att.Type, new object[] { owner }) as HeaderButtonBase;

                        if (tool == null)
                            throw new TypeErrorException("Error creating " + att.Type.ToString());
                        // A second button with the same Key makes the dictionary throw, which
                        // aborts the constructor.
                        RegisterButton(tool);
                    }
                }
            }
        }

        // Properties
        public int VisibleButtonsCount 
        { 
            get { return _visibleButtonsCount; } 
        }

        /// <summary>
        /// Bounds of the header, extended from the original element's bound by HEADER_MARGIN.
        /// </summary>
        public RectangleF Bounds
        {
            get 
            {
                return _canvasExtendedBounds;
            }
        }
        public bool MouseDown
        {
            get
            {
                return _mouseDown;
            }
        }

        public Rectangle CanvasBounds 
        {
            get
            {
                return _canvasWorldBounds;
            }
        }

        public Canvas Canvas 
        {
            get { return _owner; }
        }

        public bool HasElement
        {
            get
            {
                return (_element != null);
            }
        }
        public ICanvasHeaderOwner Element
        {
            get
            {
                return _element;
            }
        }

        // Functions

        /// <devdoc>
        ///     Calculates the bounds of the element including space for the header.
        /// </devdoc>
        internal static RectangleF GetWidenBounds(Interfaces.ICanvasHeaderOwner element, Rectangle bounds, Canvas canvas)
        {
            // The fixed 5 and the header margin are both turned from screen pixels into canvas
            // units, so the visible margin stays the same at every zoom.
            float htBarMargin = canvas.DeZoomFloat(5f) ;
            float marginFixed = canvas.DeZoomFloat(_HeaderMargin);		// size in header of elemnt that holds it close to its border

            // A titled element with a visible title keeps its buttons in the title, so it needs
            // only the thin margin on both axes.
            if (element is ITitled && ((ITitled)element).TitleVisible )
            {
                marginFixed = htBarMargin;
            }

            // The wide margin goes on the orientation axis; with h=5 and m=20 a horizontal element
            // at (100,100,50,30) gives (80,95,90,40).
            if (element.HeaderOrientation == HeaderOrientation.Horizontal)
                return new RectangleF(bounds.X - marginFixed, bounds.Y - htBarMargin, bounds.Width + marginFixed * 2, bounds.Height + htBarMargin * 2);
            else
                return new RectangleF(bounds.X - htBarMargin, bounds.Y - marginFixed, bounds.Width + htBarMargin * 2, bounds.Height + marginFixed * 2);
        }

        /// <summary>
        /// Buttons can sit outside the widened bounds, so a point counts as over the header if it
        /// is inside either the bounds or any inflated button rectangle.
        /// </summary>
        public bool IsOver(Point p)
        {
            if (_element == null)
                return false;

            if (Bounds.Contains(p))
            {
                return true;
            }

            for (int i = 0; i < _attachedButtons.Count; i++)
            {
                RectangleF bounds = _attachedButtons[i].Bounds;
                bounds.Inflate(cExtraMouseMargin, cExtraMouseMargin);
                if (bounds.Contains(p))
                {
                    return true;
                }
            }
            return false;
        }

        public void RegisterButton(HeaderButtonBase button)
        {
            PrismNullArgumentException.VerifyNotNull(button, "button");

            // Only registers; the button becomes visible when an element listing its key is
            // attached.
            _registeredButtonsMap.Add(button.Key, button);
        }

        public void Update()
        {
            if (_element == null)
                return;

            // Re-attaching the same element rebuilds the button list from its current state, such
            // as read-only, locked or overlap.
            Attach(_element);
        }

        internal void Attach(ICanvasHeaderOwner element)
        {
            // Detaching first drops the old handlers, so attaching the same element twice never
            // subscribes it twice; Attach(null) only detaches.
            Dettach(false);

            if (element == null)
                return;
            
            _element = element;

            Element.SizeChanged += oElement_SizeChanged;
            Element.LocationChanged += oElement_LocationChanged;

            RecalcBounds();

            _visibleButtonsCount = 0;

            // With the header disabled the element is still tracked and bounds are computed, but
            // no buttons are attached.
            if (element.IsCanvasHeaderEnabled == false)
            {
                InvalidationAnim.Invalidate(_owner);
                return;
            }

            GraphicElementsCollection visibleElements = null;
            // Only for a visible title is the title strip queried for overlapping elements;
            // otherwise visibleElements stays null.
            if (_element is ITitled && ((ITitled)_element).TitleVisible)
            {
                visibleElements = _owner.ElementsManager.GetVisibleElements(new Rectangle(_element.X, _element.Y, _element.Width, ((ITitled)_element).TitleHeight));
            }

            // to avoid pulse animation for overlapping parents
            bool isHostedAsEditor = (_owner.InnerTextBox != null && _owner.InnerTextBox.CurrentTextBox != null && _owner.InnerTextBox.CurrentTextBox.TopLevelElement == _element) ||
                            (_owner.InnerTXTextWrap != null && _owner.InnerTXTextWrap.CurrentTextBox != null && _owner.InnerTXTextWrap.CurrentTextBox.TopLevelElement == _element);

            // The last element found in the title strip is treated as the one on top; no query or
            // an empty result also counts as top-most.
            var isTopMostElement =  visibleElements == null || visibleElements.IsEmpty || visibleElements[visibleElements.Count - 1] == _element;
            
            if (_element.HeaderButtonsKeys != null)
            {
                foreach (string buttonName in _element.HeaderButtonsKeys)
                {
                    HeaderButtonBase button;

                    // Every key the element lists must have been registered, otherwise attaching
                    // throws.
                    if (_registeredButtonsMap.TryGetValue(buttonName, out button) == false)
                        throw new TypeErrorException(buttonName + " Is not registered");

                    // Non-grip buttons always pass; a DragGrip needs an editable canvas, an
                    // unlocked element, and either no title query, an empty result, or another
                    // element last in the strip.
                    if ( !(button is DragGrip ) || ( ! Canvas.ReadOnly && !element.Locked && (visibleElements == null || visibleElements.IsEmpty || visibleElements[visibleElements.Count - 1] != _element) ) )
                    {
                        // Both the button and the element can reject the pairing; rejected buttons
                        // are not counted or indexed.
                        if (button.IsValid(_element) && _element.CanLoadHeaderButton(button))
                        {
                            _attachedButtons.Add(button);
                            button.Enabled = true;
                            button.Visible = true;

                            // Buttons try to sit in the title only when the element is on top and
                            // not currently hosted by an inline text editor.
                            button.TryLocatingInElementTitle = !isHostedAsEditor && isTopMostElement;

                            button.Index = _visibleButtonsCount;

                            button.SetElement(_element);
                            _visibleButtonsCount++;
                        }
                    }
                }
            }

            // Locations are updated only after the loop, when every Index and VisibleButtonsCount
            // are final.
            for (int i = 0; i < _attachedButtons.Count; i++)
            {
                _attachedButtons[i].UpdateElementLocation();
            }
            InvalidationAnim.Invalidate(_owner);
        }

        /// <summary>
        /// Stop watching Element
        /// </summary>
        internal void Dettach( bool animateOut )
        {
            // Nothing is attached, so there is nothing to unsubscribe or reset.
            if (_element == null)
                return;

            _element.SizeChanged -= oElement_SizeChanged;
            _element.LocationChanged -= oElement_LocationChanged;

            // Leave is sent before the buttons are cleared so each hovered button still gets its
            // MouseLeave.
            if (_mouseOver)
            {
                TriggerMouseLeave(new MouseEventArgs(MouseButtons.None, 0, 0, 0, 0));
            }

            // The fade-out copies the attached buttons into one bitmap that spans from the first
            // button's top-left to the last button's bottom-right.
            if ( animateOut && _visibleButtonsCount > 0)
            {
                HeaderButtonBase first = _attachedButtons[0];
                HeaderButtonBase last = _attachedButtons[_attachedButtons.Count - 1];

                var data = first.AbsBounds;
                    Rectangle bounds = Rectangle.FromLTRB(data.X, first.AbsBounds.Y, last.AbsBounds.Right, last.AbsBounds.Bottom);
                Bitmap map = new Bitmap(bounds.Width, bounds.Height);
                // Orientation decides whether the copies are laid out along x or y in the bitmap.
                bool horz = HeaderButtonBase.GetOrientation(_element) == HeaderOrientation.Horizontal;

                using (Graphics g1 = Graphics.FromImage(map))
                {
                    ExtendedGraphics eg = ExtendedGraphics.CreateForScreen(g1, DrawingConstants.MaxsizeRectangle, _owner.Theme);

                    // Manualy create the floating bitmap
                    int x = 0, y = 0;

                    for (int i = 0; i < _attachedButtons.Count; i++)
                    {
                        // Buttons are redrawn 2 pixels apart starting at the bitmap origin; with
                        // size s the i-th lands at offset i*(s+2).
                        _attachedButtons[i].Draw(eg  ,new Rectangle( new Point( x ,y ),HeaderButtonBase._Size) );
                        if (horz)
                            x += HeaderButtonBase._Size.Width + 2;
                        else
                            y += HeaderButtonBase._Size.Width + 2; // width, don't mess it's square
                    }
                }

                // The bitmap drifts 2 pixels down from its start while its opacity goes to 0 over
                // 13 frames.
                BitmapAnimation anim = new BitmapAnimation(map , _owner);
                anim.Start = bounds.Location;
                anim.End = new Point(bounds.X, bounds.Y + 2);
                anim.OpacityEnd = 0;
                anim.VerticalFunction = new sin0to90();
                anim.OpacityFunction = new sqrt_sin0to90();
                anim.TotalFrames = 13;
            }

            // Buttons stay registered for later reuse; only their link to this element is cleared.
            for (int i = 0; i < _attachedButtons.Count; i++)
                _attachedButtons[i].ClearElement();

            _attachedButtons.Clear();
            _element = null;
            // With the element gone, IsOver and every conversion return their empty results.
            _canvasExtendedBounds = _canvasWorldBounds = Rectangle.Empty;
            _mouseDown = false;
            _mouseOver = false;
            _visibleButtonsCount = 0;
            InvalidationAnim.Invalidate(_owner);
        }

        /// <summary>
        /// Header offsets are unzoomed and then moved by the element's canvas origin; at zoom 2,
        /// x=40 with CanvasBounds.X=100 gives 120.
        /// </summary>
        private Point ConvertHeaderToCanvas(int x, int y)
        {
            if (!HasElement)
                return Point.Empty;
            x = (int)Math.Round(x / Canvas.ZoomFactor) + CanvasBounds.X;
            y = (int)Math.Round(y / Canvas.ZoomFactor) + CanvasBounds.Y;
            return new Point(x, y);
        }
        private Point ConvertHeaderToCanvas(Point p)
        {
            return ConvertHeaderToCanvas(p.X, p.Y);
        }
        /// <summary>
        /// Only subtracts the element's origin with no zoom step; canvas x=130 with
        /// CanvasBounds.X=100 gives 30.
        /// </summary>
        private Point ConvertCanvasToHeader(int x, int y)
        {
            if (!HasElement)
                return Point.Empty;
            x = (x - CanvasBounds.X);
            y = (y - CanvasBounds.Y);
            return new Point(x, y);
        }

        /// <summary>
        /// Gives no scale when there is no element, the element is disabled, or it is in the
        /// selection without being the focused one.
        /// </summary>
        private ScaleType GetCurrentScale(int x, int y)
        {
            if (!HasElement)
                return ScaleType.None;

            if (!_element.Enabled)
                return ScaleType.None;

            if (this.Canvas.Selections.Contains(_element as MovableGraphicElement) && this.Canvas.Selections.FocusedSelection != _element)
                return ScaleType.None;


            // Works in header coordinates, so the element spans from 0,0 to its width and height.
            Rectangle r = new Rectangle(0, 0, _canvasWorldBounds.Width, _canvasWorldBounds.Height);
            int cSensitivity = 5;
            int cBorder = 1;
            if (_element is ITitled)
                cBorder = Math.Max(cBorder, ((ITitled)_element).BorderWidth);

            // A point counts for an edge if it is within 5 outside the element or within the
            // border inside it; with width 100 and border 1, x=-3 is West and x=99 is East.
            bool bHori = x >= -cSensitivity && x < r.Width + cSensitivity;
            bool bVert = y >= -cSensitivity && y < r.Height + cSensitivity;
            bool bTouchNorth = bHori && y <= cBorder && !(y < -cSensitivity);
            bool bTouchSouth = bHori && y >= r.Height - cBorder && !(y > r.Height - 1 + cSensitivity);
            bool bTouchWest = bVert && x <= cBorder && !(x < -cSensitivity);
            bool bTouchEast = bVert && x >= r.Width - cBorder && !(x > r.Width - 1 + cSensitivity);

            // Flags combine, so x=-3 and y=-2 give Top|Left for a corner drag.
            ScaleType e = ScaleType.None;
            if (bTouchNorth)
                e |= ScaleType.Top;

            if (bTouchSouth)
                e |= ScaleType.Bottom;

            if (bTouchWest)
                e |= ScaleType.Left;

            if (bTouchEast)
                e |= ScaleType.Right;


            return e;
        }
        private void RecalcBounds()
        {
            if (!HasElement)
                return;

            // Find the bounds of the element
            Point p = _element.CanvasWorldLocation;
            // Canvas world location plus the element size; all edge tests measure against this
            // rectangle.
            _canvasWorldBounds = new Rectangle(p.X, p.Y, _element.Width, _element.Height);

            // this part searches for border width
            int cBorder = 1;
            if (_element is ITitled)
                cBorder = Math.Max(cBorder, ((ITitled)_element).BorderWidth);

            // Find the bounds that are free of elements, where it is possible to drag resize
            _innerBounds = new Rectangle(p.X + cBorder, p.Y + cBorder, _element.Width - 2 * cBorder, _element.Height - 2 * cBorder);

            // This header's bounds in this class are widen and in zoom
            _canvasExtendedBounds = GetWidenBounds( _element, _canvasWorldBounds, _owner);
        }

        public void DrawButtons(ExtendedGraphics eg)
        {
            // Buttons draw in device space, so the zoom transform is removed; a clone is saved so
            // restoring is not affected by the reset.
            Matrix save = eg.Graphics.Transform.Clone();
            eg.Graphics.ResetTransform();
            for (int i = 0; i < _attachedButtons.Count; i++)
            {
                _attachedButtons[i].Draw( eg);
            }

            eg.Graphics.Transform = save;
        }

        /// <returns>true if handled.</returns>
        private bool TryMouseMoveOnButton(HeaderButtonBase button, MouseEventArgs e)
        {
            // Enter fires on the first move inside the button, and Leave fires once the pointer is
            // outside it again.
            if (button.Visible && button.Bounds.Contains(e.X, e.Y))
            {
                if (!button.MouseOver)
                    button.TriggerMouseEnter();
                button.TriggerMouseMove(e);
                return true;
            }
            else
            {
                if (button.MouseOver)
                    button.TriggerMouseLeave();
                return false;
            }
        }

        /// <summary>
        /// Hover state decides who takes the press; a disabled button still takes it but gets no
        /// MouseDown.
        /// </summary>
        private bool TryMouseDownOnButton(HeaderButtonBase button, MouseEventArgs e)
        {
            if (button.MouseOver)
            {
                if (button.Enabled)
                    button.TriggerMouseDown(e);
                return true;
            }
            return false;
        }

        private bool TryMouseHoverButton(HeaderButtonBase button, MouseEventArgs e)
        {
            if (button.MouseOver)
            {
                button.TriggerMouseHover(e);
                return true;
            }
            return false;
        }
        private bool TryMouseUpButton(HeaderButtonBase button, MouseEventArgs e)
        {
            // The button that took the press gets the release, wherever the pointer is now.
            if (button.MouseDown)
            {
                if (button.Enabled)
                    button.TriggerMouseUp(e);
                return true;
            }
            return false;
        }
        private bool TryMouseClickOnButton(HeaderButtonBase button)
        {
            if (button.MouseOver && button.Enabled)
            {
                button.TriggerMouseClick();
                return true;
            }
            return false;
        }
        /// <summary>
        /// Returns true only when a Leave was actually sent.
        /// </summary>
        private bool TryMouseLeaveOnButton(HeaderButtonBase button)
        {
            if (button.MouseOver)
            {
                button.TriggerMouseLeave();
                return true;
            }
            else
                return false;
        }
        /// <summary>
        /// Stops at the first button under the pointer, so buttons after it are not visited on this
        /// move.
        /// </summary>
        private bool TriggerMouseMoveOnButtons(MouseEventArgs e)
        {
            for (int i = 0; i < _attachedButtons.Count; i++)
            {
                if (TryMouseMoveOnButton(_attachedButtons[i], e))
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Resets press, hover and drag state, puts back the default cursor, and sends Leave to
        /// every hovered button.
        /// </summary>
        internal void TriggerMouseLeave(MouseEventArgs e)
        {
            _mouseDown = false;
            _mouseOver = false;
            _dragMode = false;

            Canvas.Cursor = Cursors.Default;

            for (int i = 0; i < _attachedButtons.Count; i++)
            {
                TryMouseLeaveOnButton(_attachedButtons[i]);
            }
        }

        internal void TriggerMouseEnter(MouseEventArgs e)
        {
            _mouseOver = true;
            _dragMode = false;
        }

        /// <summary>
        /// Buttons get the move first; only if none is under the pointer is the edge band checked
        /// for drag or resize.
        /// </summary>
        internal bool TriggerMouseMove(MouseEventArgs e)
        {
            if (!MouseOver)
                TriggerMouseEnter(e);

            // Sub-Component mouse Trigger:
            if (TriggerMouseMoveOnButtons(e))
                return true;

            // Now fix mouse cursor according to location
            Point p = ConvertCanvasToHeader(e.X, e.Y);

            int cBorder = 1;
            int cLeftBorder = 1;

            if (_element is ITitled)
                cLeftBorder = cBorder = Math.Max(cBorder, ((ITitled)_element).BorderWidth);

            // A zero border on an axis leaves only points outside the element in the edge band for
            // that axis.
            if (_element.Width < cDiameter)         // disable scaling for very small elements 
                cLeftBorder = 0;
            if (_element.Height < cDiameter)
                cBorder = 0;

            // The point is in the edge band: inside the border or outside the element on some
            // side.
            if (p.X < cLeftBorder ||
                p.Y < cBorder ||
                p.X >= CanvasBounds.Width - cLeftBorder ||
                p.Y >= CanvasBounds.Height - cBorder)
            {
                // Moving with the left button held while in drag mode starts a real drag, of the
                // element alone if it is not selected, or else of the whole selection.
                if (_dragMode && e.Button == System.Windows.Forms.MouseButtons.Left)
                {
                    if (this.Element is MovableGraphicElement)
                    {
                        MovableGraphicElement element = this.Element as MovableGraphicElement;
                        // lose focus if focused element is not one of the current selection
                        if (!_owner.Selections.Contains(element))
                            _owner.DragManager.TriggerMovableDragStart(this.Element as MovableGraphicElement);
                        else
                            _owner.DragManager.TriggerSelectionDragStart();

                        // The DragManager takes over, so the header drops its press and drag
                        // state.
                        _dragMode = false;
                        _mouseDown = false;
                        return true;
                    }
                }
				else if(this.Canvas.AllowResizeDrag && !_element.Locked)
				{
					// Drag mode is cleared first and set again only if this point still qualifies.
					_dragMode = false;
					// Determine the current scale direction			
					ScaleType scale = GetCurrentScale(p.X, p.Y);

					// Set the cursor
					this.Canvas.Scaler.SetMouseCursor(scale, _element);

					// If the option is On - then start scale mode
					if ((this.Canvas.Scaler.ScaleFromCursor == ScaleType.None) && (scale != ScaleType.None))
					{
						// On an edge for which the scaler set no scale direction, the header takes
						// input as a move handle instead.
						this.Canvas.Cursor = Cursors.SizeAll;
						_dragMode = true;
						return true; // Means that header want to catch input
					}
					else if (this.Canvas.Scaler.ScaleFromCursor != ScaleType.None )
						return true;
				}
            }

            return false;
        }

        /// <summary>
        /// Buttons get the press first; a press outside the inner bounds then starts a scale if the
        /// scaler has a direction, or else marks a pending drag.
        /// </summary>
        internal bool TriggerMouseDown(MouseEventArgs e)
        {
            _mouseDown = false;

            for (int i = 0; i < _attachedButtons.Count; i++)
            {
                _mouseDown |= TryMouseDownOnButton(_attachedButtons[i], e);
                if (_mouseDown)
                    break;
            }

            if (!_mouseDown && !_innerBounds.Contains(e.X, e.Y))
            {
                if (this.Canvas.Scaler.ScaleFromCursor != ScaleType.None && e.Button == MouseButtons.Left)
				{
					// Scaling only starts with the left button and uses the direction chosen
					// during the last mouse move.
					this.Canvas.Scaler.OnScaleStart(Element, new ScaleArgs(e.Button, e.X, e.Y, e.Clicks, e.Delta, this.Canvas.Scaler.ScaleFromCursor));
					_mouseDown = true;
				}
                else if (_dragMode)
                {
                    this.Canvas.Cursor = Cursors.SizeAll;
                    _mouseDown = true;
                }
            }
            return _mouseDown;
        }

        /// <summary>
        /// A release with no button taking it and drag mode still set means the pointer never moved
        /// far enough to drag, so it acts as a click that selects or focuses the element.
        /// </summary>
        internal void TriggerMouseUp(MouseEventArgs e)
        {
            _mouseDown = false;

            bool triggered = false;
            for (int i = 0; i < _attachedButtons.Count; i++)
            {
                triggered |= TryMouseUpButton(_attachedButtons[i], e);
                if (triggered)
                    break;
            }

            if (!triggered)
            {
                if (_dragMode)
                {
                    MovableGraphicElement element = this.Element as MovableGraphicElement;

                    // An unselected element becomes the selection with focus; an already selected
                    // one only receives focus.
                    if (!_owner.Selections.Contains(element))
                        _owner.SelectElement(element, true);	// select the object that was clicked, and give it the focus
                    else
                    {
                        // if the element was in the selection set but not the focused element then give it the focus
                        _owner.Selections.GiveFocusTo(element, true);	// fires OnSelectionChanged
                        _owner.Invalidate();
                    }
                    _dragMode = false;
                }
            }
        }

        /// <summary>
        /// Hover goes to the first button already marked as hovered.
        /// </summary>
        internal bool TriggerMouseHover(MouseEventArgs e)
        {
            for (int i = 0; i < _attachedButtons.Count; i++)
            {
                if (TryMouseHoverButton(_attachedButtons[i], e))
                    return true;
            }
            return false;

        }


        /// <summary>
        /// Only an enabled, hovered button takes the click; the first one found ends the search.
        /// </summary>
        internal bool TriggerMouseClick()
        {
            for (int i = 0; i < _attachedButtons.Count; i++)
            {
                if (TryMouseClickOnButton(_attachedButtons[i]))
                    return true;
            }
            return false;
        }

        internal bool MouseOver
        {
            get { return _mouseOver; }
        }
        /// <summary>
        /// Runs on every size or location change of the element, keeping bounds and button
        /// positions in step.
        /// </summary>
        internal void Recalc()
        {
            if (!HasElement)
                return;
            RecalcBounds();

            for (int i = 0; i < _attachedButtons.Count; i++)
            {
                _attachedButtons[i].UpdateElementLocation();
            }
        }

        private void oElement_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            this.Recalc();
        }

        private void oElement_LocationChanged(object sender, LocationChangedEventArgs e)
        {
            this.Recalc();
        }

        /// <summary>
        /// Disposes every registered button, attached or not, and drops all references, so the
        /// header cannot be used afterwards.
        /// </summary>
        public void Dispose()
        {
            // Dispose of all buttons.
            foreach (var item in _registeredButtonsMap)
            {
                item.Value.Dispose();
            }
            _registeredButtonsMap.Clear();
            _registeredButtonsMap = null;
            _attachedButtons = null;
            _element = null;
            _owner = null;
        }
    }
}
