/*
 * Draws and drives the small 17x17 action buttons that a canvas shows on or beside a header-owning
 * element, plus a plain clickable variant and a checkable variant. SetElement attaches a button to
 * an element, subscribes to its scale and drag events and calls UpdateElementLocation. That method
 * picks a spot in the element's title bar, beside it, or above or below it, and caches both canvas
 * and absolute bounds. Scrolling the owner canvas and finishing a scale rerun that placement,
 * while starting a scale or drag hides the button. Mouse triggers track hover and press, queue or
 * hide tooltips, and select the element; the variants then call a method named after the button
 * key plus "_Execute" on the element, or on the control it hosts, through reflection.
 */
using System;
using System.Drawing;
using System.Reflection;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Base.Exceptions;
using System.Xml.Serialization ;

namespace LanveRel.Visualization.Canvas.CanvasHeader
{
    public abstract class HeaderButtonBase : IDrawable, IDisposable
    {

        #region  CLASS NESTED

        /// <summary>
        /// Screen-pixel gap between neighbouring buttons and between buttons and the element;
        /// placement converts it to canvas units through DeZoomFloat, while tooltip offsets use it
        /// as is.
        /// </summary>
        protected internal const int _ButtonMargin = 2 ;
        #endregion
        #region  CLASS FIELDS & PROPERTIES
        /// <summary>
        /// Defaults to the runtime type name; it is the prefix of the reflected method names
        /// "&lt;Key&gt;_Execute" and "&lt;Key&gt;_GetState".
        /// </summary>
        private string _key ;
        protected System.Windows.Forms.Cursor _cursor ;
        /// <summary>
        /// Canvas whose ScrollPositionChanged event the constructor subscribes to; Dispose clears
        /// it, and a null value marks the button as disposed.
        /// </summary>
        protected Canvas _owner ;

        /// <summary>
        /// Set by SetElement and at scale end, and cleared by ClearElement, scale start and drag
        /// start; Draw and UpdateElementLocation do nothing while it is false.
        /// </summary>
        protected bool _visible;

        protected ICanvasHeaderOwner _element;
        
        /// <summary>
        /// Button rectangle in canvas coordinates, so its size is the dezoomed _Size.
        /// </summary>
        protected System.Drawing.RectangleF _bounds;
        /// <summary>
        /// Button rectangle in absolute coordinates, with the raw _Size and X/Y rounded to whole
        /// pixels; the parameterless Draw paints here.
        /// </summary>
        protected System.Drawing.RectangleF _absbounds ;
        protected Image _image;
        protected bool _mouseDown;
        protected bool _mouseOver ;


        /// <summary>
        /// When set, UpdateElementLocation first tries to place the button inside the element's
        /// title bar.
        /// </summary>
        private bool _tryLocatingInElementTitle ;
        internal static readonly Size _Size = new Size(17, 17);
        /// <summary>
        /// Starts false, so Draw lays a dark overlay on the button until Enabled is set to true.
        /// </summary>
        private bool _enabled = false ;

        /// <summary>
        /// Position of this button among the visible header buttons; placement counts it forward
        /// from the element's left or top edge, or backward as VisibleButtonsCount - 1 - Index from
        /// the opposite edge.
        /// </summary>
        protected int _index ;

        /// <summary>
        /// Flags recording which side of the element the button ended up on (Up or Down, Left or
        /// Right); PrepareTooltip reads them to put the tooltip away from the element.
        /// </summary>
        protected ScaleType _orientation = ScaleType.None;

        protected internal   int Index { get { return _index ; }  set { _index = value ; } }
        /// <summary>
        /// Top-left corner of the button in canvas coordinates, written by UpdateElementLocation.
        /// </summary>
        protected PointF _location = PointF.Empty;

        private TooltipData _tooltip ;


        public Image Image { get { return _image; } set { _image = value ; } }

        public string Key { get { return _key; } }
        public bool Enabled { get { return _enabled; } set { _enabled = value; } }

        public TooltipData Tooltip { get { return _tooltip ; } set { _tooltip = value; } }

        public bool MouseDown { get { return _mouseDown; } }

        public bool MouseOver { get { return _mouseOver ; } }

        
        public RectangleF Bounds { get { return _bounds; } }

        public Rectangle AbsBounds { get { return Rectangle.Round(_absbounds); } }

        public bool Visible { get { return _visible; } set { _visible = value; } }
        
        
        public ICanvasHeaderOwner Element { get { return _element; } }
        
        internal bool TryLocatingInElementTitle { get { return _tryLocatingInElementTitle; } set { _tryLocatingInElementTitle = value; } }

        #endregion

        /// <summary>
        /// Rejects a null owner, takes the type name as the default key and the hand cursor, and
        /// subscribes to scrolling so the button can follow the view.
        /// </summary>
        protected HeaderButtonBase(Canvas owner)
        {
            PrismNullArgumentException.VerifyNotNull(owner, "owner");

            _owner = owner;
            _key = this.GetType().ToString();
            _cursor = System.Windows.Forms.Cursors.Hand;

            _owner.ScrollPositionChanged += new ScrollHandler(_owner_ScrollPositionChanged);

        }

        /// <summary>
        /// The chained constructor runs first, so the given key replaces the type-name default and
        /// the scroll subscription is already in place.
        /// </summary>
        protected HeaderButtonBase(Canvas owner, string key)
            : this(owner)
        {
            
            PrismNullArgumentException.VerifyNotNull(key, "key");
            _key = key;

        }

        /// <summary>
        /// Renders the button through a capture graphics at the origin into a bitmap one pixel
        /// wider and taller than _Size; because Draw returns early, the bitmap stays empty when the
        /// button is hidden or has no element.
        /// </summary>
        protected internal System.Drawing.Image RenderToImage()
        {
            Size size = _Size;
            Bitmap bitmap = new Bitmap(size.Width + 1, _Size.Height + 1);
            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                ExtendedGraphics eg = ExtendedGraphics.CreateForCapture
                    (  graphics                                
                     , Prism.Runtime.Common.Drawing.DrawingConstants.MaxsizeRectangle 
                     , null
                    ); 
                this.Draw(eg, new RectangleF(Point.Empty, _Size));
            }
            return bitmap;
        }

        /// <summary>
        /// Passing null detaches through ClearElement; otherwise the button is reset to shown and
        /// not pressed, hooked to the element's events and then placed.
        /// </summary>
        protected internal virtual void SetElement(ICanvasHeaderOwner element)
        {

            if (element == null)
            {
                this.ClearElement();
                return;
            }
            
            _mouseDown = false;
            _visible = true ;

            _element = element;

            _element.ScaleStart += new LanveRel.Visualization.Canvas.Common.ScaleEventHandler(_element_ScaleStart);
            _element.ScaleEnd += new EventHandler(_element_ScaleEnd);
            _element.DragStart += new EventHandler(_element_DragStart);

            // Placement runs after _visible is set to true, because UpdateElementLocation returns
            // early while the button is hidden.
            UpdateElementLocation();
        }
        protected internal virtual void ClearElement()
        {
            if (_element == null) return;
            
            // Removing newly created delegates works because delegate equality compares the target
            // and the method, so these match the handlers added in SetElement.
            _element.ScaleStart -= new LanveRel.Visualization.Canvas.Common.ScaleEventHandler(_element_ScaleStart);
            _element.ScaleEnd -= new EventHandler(_element_ScaleEnd);
            _element.DragStart -= new EventHandler(_element_DragStart);

            // Resets orientation, bounds and location so no stale position survives until the next
            // SetElement.
            _orientation = ScaleType.None;

            _element = null;
            _bounds = Rectangle.Empty;
            _location = Point.Empty;

            _visible = false ;
            _mouseDown = false ;
            _mouseOver = false ;

        }

        /// <summary>
        /// The base accepts every element; subclasses can override it to restrict which elements
        /// get this button.
        /// </summary>
        protected internal virtual bool IsValid(ICanvasHeaderOwner element)
        {
            return true;
        }
        /// <summary>
        /// The buttons fit in the title when the element is ITitled with a visible title, is wider
        /// than the whole button row, and its top-right corner lies within the canvas size; for
        /// example, 3 header keys need a width above 3 * (2 + 17) = 57.
        /// </summary>
        public static bool CanLoadIntoTitle(ICanvasHeaderOwner element)
        {
            if (element == null) return false ;

            int titleButtons = element.HeaderButtonsKeys.Count * (_ButtonMargin + _Size.Width);
            System.Drawing.Point location = element.Canvas.ConvertCanvasToAbsolute(element.X + element.Width, element.Y);

            return  element is ITitled && ((ITitled)element).TitleVisible && element.Width > titleButtons &&
                     location.X <= element.Canvas.Width &&
                     location.Y <= element.Canvas.Height;

        }
        /// <summary>
        /// A null element reports Horizontal, and a vertical element reports Horizontal too when
        /// its buttons fit in the title, so callers treat title placement like a horizontal row.
        /// </summary>
        public static HeaderOrientation GetOrientation(ICanvasHeaderOwner element)
        {
            if (element == null) return HeaderOrientation.Horizontal;
            HeaderOrientation ret = element.HeaderOrientation;

            if (ret == HeaderOrientation.Vertical && HeaderButtonBase.CanLoadIntoTitle(element))
                ret = HeaderOrientation.Horizontal;
            
            return ret;
        }
        protected virtual void ReBuildTooltip()
        {
            
        }
        /// <summary>
        /// Picks one of three layouts, then caches the location and both rectangles; title
        /// placement is tried first only when _tryLocatingInElementTitle is set and the title can
        /// hold the buttons.
        /// </summary>
        protected internal virtual void UpdateElementLocation()
        {
            if (_element == null || !_visible ) return ;


            float x = 0;
            float y = 0;


            // Title layout: y centres the dezoomed button height in the title band, and x counts
            // back from the right edge past the border, half the corner diameter and one margin;
            // at zoom 1 with 3 visible buttons, Index 0 sits 17 + 19 * 2 = 55 further left than
            // Index 2, so Index 2 ends nearest the right edge.
            if (_tryLocatingInElementTitle && CanLoadIntoTitle(_element))
            {
                ITitled t = _element as ITitled;
                _orientation = ScaleType.Up | ScaleType.Right ;
                y = _element.Y + t.BorderWidth + (t.TitleHeight - _owner.DeZoomFloat(_Size.Height)) / 2f;
                
                x =  _element.X + _element.Width - t.BorderWidth - t.CornerDiameter/2 - _ButtonMargin - _owner.DeZoomFloat(_Size.Width + (_Size.Width + _ButtonMargin) * (_owner.ElementsManager.CanvasHeader.VisibleButtonsCount - 1 - Index));
  
            }
            else if (_element.HeaderOrientation == HeaderOrientation.Vertical)
            {
                // Vertical layout: a column left of the element, one Selections.Distance plus a
                // margin away, with each button 19 pixels below the previous one; at zoom 1, Index
                // 1 starts at Y + 23.
                _orientation = ScaleType.Up | ScaleType.Left;
                y = _element.Y + _owner.DeZoomFloat((_Size.Height + _ButtonMargin) * Index + 2 * _ButtonMargin );
                x = _element.X - _owner.DeZoomFloat((_Size.Width + Selections.Distance + _ButtonMargin));
                
                // Converts the column position to absolute coordinates to test whether the
                // element's top or the column has scrolled past the top or left edge of the view.
                PointF absLocation = _owner.ConvertCanvasToAbsoluteFloat(x, Element.Y);
                // When the top is hidden, the column is anchored to the element's bottom edge
                // instead and counted backward from the last visible button.
                if (absLocation.Y < 0)
                {
                    _orientation |= ScaleType.Down;
                    _orientation &= ~ScaleType.Up;
                    y = _element.Y + _element.Height - _owner.DeZoomFloat(2 * _ButtonMargin + _Size.Height + (_Size.Height + _ButtonMargin) * (_owner.ElementsManager.CanvasHeader.VisibleButtonsCount - 1- Index));  
                }
                // When the column would be left of the view, it moves to the element's right side.
                if (absLocation.X < 0)
                {
                    _orientation |= ScaleType.Right;
                    _orientation &= ~ScaleType.Left;
                    x = _element.X + _element.Width + _owner.DeZoomFloat(Selections.Distance + _ButtonMargin);
                }
            }
            else
            {
                // Horizontal layout: a row above the element, with each button 19 pixels right of
                // the previous one; the x step uses _Size.Height, which equals _Size.Width here.
                _orientation = ScaleType.Up | ScaleType.Left;
                y = _element.Y - _owner.DeZoomFloat(_Size.Height + Selections.Distance + _ButtonMargin);
                x = _element.X + _owner.DeZoomFloat((_Size.Height + _ButtonMargin) * Index + 2 * _ButtonMargin) ;

                // The row moves below the element when it would be above the view, or when the
                // element hosts a visible state element.
                PointF absLocation = _owner.ConvertCanvasToAbsoluteFloat(_element.X, y);
                if (absLocation.Y < 0 || (_element is LanveRel.Visualization.Canvas.GraphicElements.StateElement.IStateHost &&
                     ( _element as LanveRel.Visualization.Canvas.GraphicElements.StateElement.IStateHost).StateElement != null && 
                     ( _element as LanveRel.Visualization.Canvas.GraphicElements.StateElement.IStateHost).StateElement.Visible))
                {
                    _orientation |= ScaleType.Down;
                    _orientation &= ~ScaleType.Up;
                    y = _element.Y + _element.Height + _owner.DeZoomFloat((Selections.Distance + _ButtonMargin));
                }
                // When the row starts left of the view, it is anchored to the element's right edge
                // and counted backward from the last visible button.
                if (absLocation.X < 0)
                {
                    _orientation |= ScaleType.Right;
                    _orientation &= ~ScaleType.Left;
                    x = _element.X + _element.Width - _owner.DeZoomFloat(2 * _ButtonMargin + _Size.Width + (_Size.Width + _ButtonMargin) * (_owner.ElementsManager.CanvasHeader.VisibleButtonsCount - 1 - Index)); 
                }
            }



            _location = new PointF(x, y);
            // The canvas rectangle uses the dezoomed size, while the absolute rectangle keeps the
            // raw 17x17 pixel size.
            _bounds = new RectangleF(_location, _owner.DeZoomFloat(_Size));
            _absbounds = new RectangleF (_owner.ConvertCanvasToAbsoluteFloat (_location), _Size);
            _absbounds.X = (float)Math.Round(_absbounds.X);
            _absbounds.Y = (float)Math.Round(_absbounds.Y);

        }


        /// <summary>
        /// Fills a tooltip with a main anchor point and an alternative ("Other") anchor point on
        /// opposite sides of the button, with matching alignments, so the tooltip can show on
        /// either side; both points start at _location in canvas coordinates and are converted to
        /// screen coordinates at the end.
        /// </summary>
        protected internal virtual void PrepareTooltip(TooltipData tooltip , out int delayedShowInterval)
        {
            PrismNullArgumentException.VerifyNotNull(tooltip, "tooltip");


            Point absLocation = Point.Round(_location);
            Point absOther = Point.Round(_location);

            // Rows, including title placement, put the tooltip above or below the button and
            // centred on it; columns put it left or right and vertically centred.
            if ((_element.HeaderOrientation == HeaderOrientation.Horizontal || CanLoadIntoTitle(_element)))
            {//vertical alignment
                // A button below the element gets the tooltip hanging under it (top-aligned), with
                // the alternative above; a button above gets the reverse.
                if ((_orientation & ScaleType.Down) != 0)
                {
                    absLocation.Y += _Size.Height  + 2* _ButtonMargin ;
                    tooltip.VerticalAlignment = TooltipVerticalAlignment.Top;
                    absOther.Y -= 2 * _ButtonMargin;
                    tooltip.OtherVertialAlignment = TooltipVerticalAlignment.Bottom;
                }
                else if ((_orientation & ScaleType.Up) != 0)
                {
                    absLocation.Y -= 2 * _ButtonMargin;
                    tooltip.VerticalAlignment = TooltipVerticalAlignment.Bottom;
                    absOther.Y += _Size.Height + 2 * _ButtonMargin;
                    tooltip.OtherVertialAlignment = TooltipVerticalAlignment.Top;
                }

                // horizontal alignment
                absLocation.X += _Size.Width / 2;
                tooltip.HorizontalAlignment = TooltipHorizontallAlignment.Center;
            }
            else
            {
                // A column on the left side puts the tooltip to the left (right-aligned) with the
                // alternative to the right; any other column gets the mirror image.
                if ((_orientation & ScaleType.Left) != 0)
                {
                    absLocation.X -= 2 * _ButtonMargin ;
                    tooltip.HorizontalAlignment = TooltipHorizontallAlignment.Right;
                    absOther.X += _Size.Width + 2 * _ButtonMargin;
                    tooltip.OtherHorizontalAlignment = TooltipHorizontallAlignment.Left;
                }
                else 
                {
                    absLocation.X += _Size.Width + 2 * _ButtonMargin;
                    tooltip.HorizontalAlignment = TooltipHorizontallAlignment.Left;
                    absOther.X -= 2 * _ButtonMargin;
                    tooltip.OtherHorizontalAlignment = TooltipHorizontallAlignment.Right;
                }

                // vertical alignment
                absLocation.Y += _Size.Height / 2;
                tooltip.VerticalAlignment = TooltipVerticalAlignment.Middle;
            }
            
            
            
            // Switching and immediate showing are allowed only between tooltips whose Source
            // compares equal, which here is the attached element.
            tooltip.SupportSwitch = true;
            tooltip.CanSwitchToCustomHandler = TTIP_CanSwitch;
            tooltip.CanSwitchFromCustomHandler = TTIP_CanSwitch;
            tooltip.CanShowImmidateAfterCustomHandler = TTIP_CanImmidateShow;


            
            tooltip.Location = _owner.PointToScreen(_owner.ConvertCanvasToAbsolute(absLocation));
            tooltip.OtherLocation = _owner.PointToScreen(_owner.ConvertCanvasToAbsolute(absOther));
            tooltip.Source = _element  ;

            // When a visible tooltip already belongs to the same element, the shorter delay of 73
            // is used instead of 994.
            if (_owner.CurrentTooltip != null && _owner.CurrentTooltip.IsVisible &&  _owner.CurrentTooltip.Source == this._element)
            {
                delayedShowInterval = 73;
            }
            else
            {
                delayedShowInterval = 994;
            }
        }

        bool TTIP_CanSwitch(TooltipData a,TooltipData b )
        {
            return a.Source == b.Source  ;
        }
        bool TTIP_CanImmidateShow(TooltipData a, TooltipData b)
        {
            return a.Source == b.Source;
        }
        
        /// <summary>
        /// Looks up a public method named Key + "_Execute" on the element, using the runtime type
        /// of args as the parameter type; for a MovableControlContainer it falls back to the hosted
        /// Control. With no match it throws MethodAccessException; with no element it does nothing.
        /// </summary>
        protected virtual void ExecuteButton(ButtonExeArgs args)
        {
            PrismNullArgumentException.VerifyNotNull(args, "args");

            if (_element == null) return;


            object target = _element;
            string methodName = Key + "_Execute";
            MethodInfo method = target.GetType().GetMethod(methodName, new Type []{args.GetType ()});
            if (method == null && _element is LanveRel.Visualization.Canvas.GraphicElements.MovableControlContainer)
            {
                target = (_element as LanveRel.Visualization.Canvas.GraphicElements.MovableControlContainer).Control;
                method = target.GetType().GetMethod(methodName, new Type[] { args.GetType() });
            }

            if (method == null) { throw new MethodAccessException(_element.GetType().ToString() + " is not defined with " + methodName); }

            method.Invoke(target, new object[] { args });


        }

        /// <summary>
        /// Hides the button while the element is being resized; the position is recomputed only at
        /// scale end.
        /// </summary>
        void _element_ScaleStart(object sender, Common.ScaleArgs e)
        {
            _visible = false;
            _mouseDown = false;
        }
        void _element_DragStart(object sender, EventArgs e)
        {
            _visible = false;
            _mouseDown = false;
        }
        /// <summary>
        /// Shows the button again and recomputes its position for the element's new size.
        /// </summary>
        void _element_ScaleEnd(object sender, EventArgs e)
        {
            _visible = true;
            _mouseDown = false;
            UpdateElementLocation();
        }
        /// <summary>
        /// Placement depends on absolute positions that change with scrolling, so a visible
        /// attached button is placed again.
        /// </summary>
        void _owner_ScrollPositionChanged(object sender, Common.ScrollChangedEventArgs e)
        {
            if (!_visible || Element == null) return;
            UpdateElementLocation();
        }


        internal virtual void TriggerMouseHover(System.Windows.Forms.MouseEventArgs e)
        {

            if (_tooltip == null) return;

            TooltipData shownTooltip = this._owner.CurrentTooltip;

            if (shownTooltip == _tooltip) return;

        }

        /// <summary>
        /// Needs an attached element, since it invalidates it so the hover frame is drawn.
        /// ReBuildTooltip lets subclasses refresh _tooltip before it is queued, and nothing is
        /// queued when that tooltip is already current.
        /// </summary>
        protected internal virtual void TriggerMouseEnter()
        {
            _mouseOver = true;
            _element.Invalidate();

            this.ReBuildTooltip();

            if (_tooltip == null ) return;

            if (_owner.CurrentTooltip == _tooltip) return;

            int delayedShowInterval = 0;

            this.PrepareTooltip(_tooltip, out delayedShowInterval);

            
            _owner.ShowTooltipDelayed(_tooltip, delayedShowInterval);
            
            
        }
        /// <summary>
        /// Hides the tooltip only when it is this button's own tooltip, so a tooltip from another
        /// source stays open.
        /// </summary>
        protected internal virtual void TriggerMouseLeave()
        {
            _mouseOver = false;

            if (_tooltip != null && _owner.CurrentTooltip == _tooltip)
            {
                _owner.HideTooltip();
            }
            
            _element.Invalidate();

        }
        /// <summary>
        /// Applies this button's cursor to the canvas; the base sets the hand cursor, and
        /// subclasses can change _cursor.
        /// </summary>
        protected internal virtual void TriggerMouseMove(System.Windows.Forms.MouseEventArgs e)
        {
            _owner.Cursor = _cursor;

        }

        /// <summary>
        /// Marks the button pressed and closes its own tooltip; the base always returns true.
        /// </summary>
        protected internal virtual bool TriggerMouseDown(System.Windows.Forms.MouseEventArgs e)
        {
            _mouseDown = true ;

            if (_tooltip != null && _owner.CurrentTooltip == _tooltip)
            {
                _owner.HideTooltip();
            }

            return true;
        }

        /// <summary>
        /// Clears the press, then selects the element if it is not yet selected, or otherwise gives
        /// it focus and repaints the canvas.
        /// </summary>
        protected internal virtual void TriggerMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            _mouseDown = false;
            LanveRel.Visualization.Canvas.GraphicElements.MovableGraphicElement elm = Element as LanveRel.Visualization.Canvas.GraphicElements.MovableGraphicElement ;

            if (!_owner.Selections.Contains(elm))
            {
                _owner.SelectElement(elm, true);
            }
            else
            {
                _owner.Selections.GiveFocusTo(elm, true);
                _owner.Invalidate();
            }
            
            
        }
        protected internal virtual void TriggerMouseClick()
        {
            
        }



        /// <summary>
        /// Paints in absolute pixels by swapping in an identity transform and restoring the old one
        /// at the end. Layers from bottom to top: a fill inset by one pixel, the image scaled to
        /// the bounds, a black frame on hover, and a dark overlay when disabled.
        /// </summary>
        public virtual void Draw(ExtendedGraphics eg , RectangleF absBounds)
        {
            
            if (!_visible || Element == null || Element.IsScaling) return;
            
            System.Drawing.Drawing2D.Matrix oldTransform = eg.Graphics.Transform.Clone();
            eg.Graphics.Transform = new System.Drawing.Drawing2D.Matrix();

            Prism.Runtime.Common.Drawing.HSL hsl;
            Color c = System.Drawing.Color.White;
            
            if (_owner.Theme != null)
            {
                // The fill is the theme origin colour with its lightness forced to 0.8 and its
                // saturation limited to the range 0.5 to 0.8; without a theme it stays white.
                hsl = Prism.Runtime.Common.Drawing.HSL.RGB_to_HSL(_owner.Theme.Origin);
                hsl.L = 0.8f;
                hsl.RestrictSaturationToColor(0.5, 0.8, false);
                c = Prism.Runtime.Common.Drawing.HSL.HSL_to_RGB(hsl);

            }
            // BACK
            
            RectangleF backBounds = new RectangleF(absBounds.Left + 1, absBounds.Top + 1, _Size.Width - 2, _Size.Height - 2);
            eg.Graphics.FillRectangle(Prism.Runtime.Common.Drawing.CBrushes.GetSolidBrush(c), backBounds);
            
            
            if (_image != null)
            {
                eg.Graphics.DrawImage(_image, absBounds, new RectangleF(Point.Empty, _image.Size), System.Drawing.GraphicsUnit.Pixel);
            }

            if (_mouseOver)
            {
                // Width and height are reduced by one so the outline stays inside the button
                // rectangle.
                eg.Graphics.DrawRectangle(System.Drawing.Pens.Black, absBounds.X, absBounds.Y, absBounds.Width - 1, absBounds.Height - 1);
            }

            if (!_enabled)
            {
                eg.Graphics.FillRectangle(Prism.Runtime.Common.Drawing.CBrushes.Brush_60_0_0_0, absBounds);
            }
                            
            eg.Graphics.Transform = oldTransform;

        }

        #region IDrawable Members

        /// <summary>
        /// Uses the absolute bounds cached by the last UpdateElementLocation.
        /// </summary>
        public void Draw(ExtendedGraphics eg)
        {
            this.Draw(eg , this._absbounds) ;
        }

        #endregion

        #region IDisposable Members

        /// <summary>
        /// Can be called more than once, since the null owner check makes later calls return at
        /// once; it removes the scroll handler and drops references.
        /// </summary>
        public virtual void Dispose()
        {
            if (_owner == null) return;

            _owner.ScrollPositionChanged -= _owner_ScrollPositionChanged;
            _image = null;
            _tooltip = null;
            _element = null;
            _owner = null;
        }

        #endregion
    }

    /// <summary>
    /// Plain button: after the base mouse-up selects the element, it runs the element's
    /// "&lt;Key&gt;_Execute(ButtonExeArgs)" method.
    /// </summary>
    public class HeaderButton : HeaderButtonBase
    {
        protected HeaderButton(Canvas owner, string key)
            : base(owner, key)
        {
        }

        protected internal override void TriggerMouseLeave()
        {
            base.TriggerMouseLeave();
            // Clears the pressed state on leave, which the base leaves set, so dragging out of the
            // button releases it.
            _mouseDown = false;
        }
        protected internal override void TriggerMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.TriggerMouseUp(e);
            ButtonExeArgs args = new ButtonExeArgs(this);
            this.ExecuteButton(args);
        }
    }

    
    /// <summary>
    /// Checked is read from the button each time it is accessed, so a handler sees the state that
    /// was toggled before execution.
    /// </summary>
    public class StateButtonExeArgs : ButtonExeArgs
    {
        public StateButtonExeArgs(HeaderStateButton button) : base(button) { }
        public bool Checked { get { return (this.Button as HeaderStateButton).Checked; } }
        
    }
    /// <summary>
    /// Checkable button whose initial state comes from the element's "&lt;Key&gt;_GetState" method,
    /// and which flips its state on every mouse-up before running "&lt;Key&gt;_Execute".
    /// </summary>
    public abstract class HeaderStateButton : HeaderButtonBase
    {
        private bool _checked;

        protected HeaderStateButton(Canvas owner, string key)
            : base(owner, key)
        {
        }

        public bool Checked
        {
            get { return _checked; }
            // Raises CheckedChanged on every assignment, even when the value is unchanged.
            set
            {
                _checked = value;
                OnCheckedChanged();
            }
        }

        protected virtual void OnCheckedChanged()
        {
            if (CheckedChanged != null)
                CheckedChanged(this, EventArgs.Empty);
        }

        public event EventHandler CheckedChanged;

        /// <summary>
        /// After the base paint, a translucent fill inset by one pixel marks the checked state,
        /// drawn over any disabled overlay.
        /// </summary>
        public override void Draw(ExtendedGraphics eg, RectangleF absBounds)
        {
            base.Draw(eg, absBounds);
            if (!_visible || Element == null || Element.IsScaling) return;
            
            System.Drawing.Drawing2D.Matrix oldTransform = eg.Graphics.Transform.Clone();
            eg.Graphics.Transform = new System.Drawing.Drawing2D.Matrix();
            
            if (_checked)
            {
                Rectangle r = Rectangle.Round(absBounds);
                r.X += 1;
                r.Y += 1;
                r.Width -= 2;
                r.Height -= 2;
                using (SolidBrush b = new SolidBrush(Color.FromArgb(175, 251, 202, 85)))
                {
                    eg.Graphics.FillRectangle(b, r);
                }

            }
            
                eg.Graphics.Transform = oldTransform;


        }
        
        /// <summary>
        /// The state lookup uses GetMethod by name alone, falls back to a hosted Control, and
        /// requires a bool return. Assigning _checked directly leaves CheckedChanged unraised
        /// during attach.
        /// </summary>
        protected internal override void SetElement(ICanvasHeaderOwner element)
        {
            base.SetElement(element);

            if (element == null) return ;

            string methodName = Key + "_GetState";
            object target = _element;

            System.Reflection.MethodInfo method = _element.GetType().GetMethod(methodName);
            if (method == null && _element is LanveRel.Visualization.Canvas.GraphicElements.MovableControlContainer)
            {
                target = (_element as LanveRel.Visualization.Canvas.GraphicElements.MovableControlContainer).Control;
                method = target.GetType().GetMethod(methodName);
            }

            if (method == null) { throw new MethodAccessException(target.GetType().ToString() + " is not defined with " + methodName); }
            if (!method.ReturnParameter.ParameterType.Equals(typeof(bool)))
            {
                throw new MethodAccessException(methodName + " at " + this._element.GetType().ToString() + " is expected to return boolean value, instead it returns " + method.ReturnParameter.ParameterType.ToString());
            }

            _checked = (bool)method.Invoke(target, null);

        }

        protected internal override void TriggerMouseLeave()
        {
            base.TriggerMouseLeave();
            _mouseDown = false;
        }
        /// <summary>
        /// The order matters: the base selects the element, then Checked flips and raises
        /// CheckedChanged, the canvas repaints, and only then does execution run with args
        /// reporting the new state.
        /// </summary>
        protected internal override void TriggerMouseUp(System.Windows.Forms.MouseEventArgs e)
        {
            base.TriggerMouseUp(e);
            Checked = !_checked;
            _owner.Invalidate();
            StateButtonExeArgs args = new StateButtonExeArgs(this);
            this.ExecuteButton(args);

        }

    }
}
