/*
 * A banner that shows a wrapped message, an optional image on the left and a column of link
 * buttons to the right of a separator. A StateElementPic background with an X button is drawn
 * under it. Changing the text, image or buttons measures the text and sets Size; the size-change
 * handler passes the size and separator position to the background and moves the banner so its
 * bottom edge sits at y 16. Mouse events over the X button are kept from the children. A click
 * there raises XClicked and then clears the host's StateElement. The layout formulas keep 16
 * pixels of the height apart from the content.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.Themes;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Canvas.GraphicElements.StateElement
{
    public class StateElement : GraphicElementContainer
    {
        #region Consts

        public const int _Height = 22;
        public const int _MinWidth = 120;
        /// <summary>
        /// The text is wrapped at this width when measured, so the text column is never wider than
        /// 400 pixels.
        /// </summary>
        public const int _MaxTextWidth = 400;
        public const int _MaxButtonsWidth = 120;
        private const int _ButtonsVMargin = 2;
        private const int _VMargin = 6;
        private const int _HMargin = 6;

        #endregion Consts


        #region Data members

        private bool _useCanvasTheme = true;
        /// <summary>
        /// The last theme fill colour applied, so the background colours are reassigned only when
        /// the theme's colour changes.
        /// </summary>
        private Color _lastDrawnColor;
        
        private IStateHost _host;
        private Image _image;
        private string _text;
        private Font _font = DrawingConstants.DefaultFont;
        private StringFormat _sformat;
        /// <summary>
        /// Protected so subclasses such as ElementError can set the background colours directly.
        /// </summary>
        protected StateElementPic _background;
        private Size _textSize;
        protected List<SITextElement> _buttons;
        /// <summary>
        /// The backing delegate for XClicked, raised by TriggerXClicked.
        /// </summary>
        private EventHandler xClick;

        #endregion Data members


        #region Constructor

        public StateElement(Canvas canvas, string eid) : base(canvas, eid)
        {
            BorderPen = MouseOverPen = null;
            _background = new StateElementPic();
            _sformat = StringFormat.GenericTypographic;
        }

        #endregion Constructor


        #region Properties

        /// <summary>
        /// With an image, it is centred vertically in the height left after the 16 reserved pixels
        /// and 2 more. For example, Height 60 and a 16-pixel image give y = (60-16-16-2)/2 = 13.
        /// </summary>
        private Point ImageLocation
        {
            get
            {
                int _y = _VMargin;
                if (_image != null)
                    _y = (int)System.Math.Round((double)(this.Height - 16 - this._image.Height - 2) / 2);

                return new Point(_HMargin, _y);
            }
        }
        /// <summary>
        /// This sits one margin right of the text's end. The separator and the buttons column are
        /// both placed from it, and it also decides the width.
        /// </summary>
        protected int SeparatorX
        {
            get { return TextLocation.X + _textSize.Width + _HMargin; }
        }
        /// <summary>
        /// The text moves right past the image plus a margin. For example, Height 50 and text
        /// height 14 give y = (50-16-14-2)/2 = 9.
        /// </summary>
        private Point TextLocation
        {
            get
            {
                int _x = _HMargin;
                int _y = _VMargin;

                if (_image != null)
                    _x += _image.Width + _HMargin;
                if (Height != _textSize.Height)
                    _y = (int)System.Math.Round((double)(Height - 16 - _textSize.Height - 2) / 2);

                return new Point(_x, _y);
            }
        }
        private int ButtonsX
        {
            get { return SeparatorX + _HMargin; }
        }

        /// <summary>
        /// Width example with no image, text 100 wide and no buttons: SeparatorX = 6+100+6 = 112,
        /// so the width is 112+6+12 = 130. A widest button of 80 adds 6+80+6, giving 222. Height
        /// example with text 14 high and no buttons: 16 + max(26, 6+6) = 42.
        /// </summary>
        private void RecalcSize()
        {
            int _w = SeparatorX + _HMargin + 12;
            bool _buttonsExist = _buttons != null && _buttons.Count > 0;
            _background.SeparatorVisible = _buttonsExist;

            if (_buttonsExist)
                _w += _HMargin + MaxButtonWidth + _HMargin;

            int _h = 16 + System.Math.Max(12 + _textSize.Height, BottomOfButtons + _VMargin);
            Size = new Size(_w, _h);
        }
        
        /// <summary>
        /// The widest button, capped at 120; 0 when there are no buttons.
        /// </summary>
        private int MaxButtonWidth
        {
            get
            {
                int retval = 0;

                if (_buttons != null)
                    for (int i = 0; i < _buttons.Count; i++)
                        retval = System.Math.Max(_buttons[i].Width, retval);

                retval = System.Math.Min(_MaxButtonsWidth, retval);

                return retval;
            }
        }
        /// <summary>
        /// Gives where the next button goes and how far the content extends downward: the last
        /// button's bottom plus 2, or 6 when there are none.
        /// </summary>
        private int BottomOfButtons
        {
            get
            {
                int ret = _VMargin;
                if (_buttons != null && _buttons.Count > 0)
                    ret = _buttons[_buttons.Count - 1].Bottom + _ButtonsVMargin;

                return ret;
            }
        }
        /// <summary>
        /// Stacks the buttons from the top margin at ButtonsX with 6 pixels between them, in list
        /// order.
        /// </summary>
        private void RecalcButtonsLocation()
        {
            if (_buttons == null)
                return;

            int x = this.ButtonsX;
            int y = _VMargin;

            for (int i = 0; i < _buttons.Count; i++)
            {
                _buttons[i].Location = new Point(x, y);
                y += _buttons[i].Height + _VMargin;
            }
        }
        /// <summary>
        /// Narrows each button to the capped maximum, so only buttons wider than 120 pixels change.
        /// </summary>
        private void RecalcButtonsWidth()
        {
            if (_buttons == null)
                return;

            int _m = MaxButtonWidth;
            for (int i = 0; i < _buttons.Count; i++)
                _buttons[i].Width = System.Math.Min(_buttons[i].Width, _m);
        }

        /// <summary>
        /// A scratch 400x1024 bitmap supplies a Graphics for measuring. The text wraps at 400
        /// pixels, and both dimensions are rounded up so the drawn text is not clipped.
        /// </summary>
        private void RecalcTextRectangle()
        {
            Rectangle r = new Rectangle(0, 0, _MaxTextWidth, 1024);
            using (Bitmap bmp = new Bitmap(r.Width, r.Height))
            {
                using (Graphics g = Graphics.FromImage(bmp))
                {
                    SizeF sf = g.MeasureString(_text, _font, _MaxTextWidth, _sformat);
                    _textSize = new Size((int)System.Math.Ceiling(sf.Width), (int)System.Math.Ceiling(sf.Height));
                }
            }
        }

        /// <summary>
        /// The cursor is set on every call. The early return keeps repeated mouse moves over the X
        /// from repainting each time.
        /// </summary>
        private void TriggerMouseEnterXButton()
        {
            this.Cursor = Cursors.Hand;

            if (_background.MouseOverXButton)
                return;

            _background.TriggerMouseEnterButton();
            Invalidate();
        }
        private void TriggerMouseLeaveXButton()
        {
            if (!_background.MouseOverXButton)
                return;

            // The cursor is reset only when no child is under the mouse and the hand cursor is
            // still the current one, so a hovered link keeps its cursor.
            if (this.CurrentObject == null && this.Cursor == Cursors.Hand)
                this.Canvas.Cursor = this.Cursor = Cursors.Default;

            _background.TriggerMouseLeaveButton();
            Invalidate();
        }

        public bool UseCanvasTheme
        {
            get { return _useCanvasTheme; }
            set { _useCanvasTheme = value; }
        }
        public Image Image
        {
            get { return _image; }
            set
            {
                // The text is measured again after an image change because the image width moves
                // TextLocation and so the separator and the width.
                _image = value;
                RecalcTextRectangle();
                RecalcSize();
            }
        }
        public string Text
        {
            get { return _text; }
            set
            {
                if (value == null)
                    value = string.Empty;

                _text = value;
                RecalcTextRectangle();
                // The buttons are narrowed before the size is recalculated, since RecalcSize reads
                // MaxButtonWidth.
                RecalcButtonsWidth();
                RecalcSize();
            }
        }
        public IStateHost Host
        {
            get { return _host; }
            internal set { _host = value; }
        }

        #endregion Properties


        #region Methods

        /// <summary>
        /// Each new button goes at ButtonsX, directly under the previous one. The first is at y 6,
        /// and each later one is the last button's bottom plus 2. Its width is its text width plus
        /// padding on both sides. It is added to _buttons for layout and to the container's
        /// children so it is drawn and gets mouse events.
        /// </summary>
        public void AddButton(string text, EventHandler clickCallback)
        {
            PrismNullArgumentException.VerifyNotNull(text, "text");
            PrismNullArgumentException.VerifyNotNull(clickCallback, "clickCallback");

            if (_buttons == null)
                _buttons = new List<SITextElement>();

            // The previous maximum is kept so the buttons are narrowed when the new button
            // changes it or is wider than the capped maximum.
            int _m = MaxButtonWidth; // To compare later with newMaxButtonWidth...

            SITextElement _el;
            _el = new SITextElement(this.Canvas, text);
            _el.AutoScale = false;
            _el.MouseOverGradient = false;
            _el.Font = DrawingConstants.DefaultHyperlinkFont;
            _el.ForeColor = Color.Navy;
            _el.Cursor = Cursors.Hand;
            _el.Text = text;
            _el.Location = new Point(this.ButtonsX, this.BottomOfButtons);
            _el.Width = _el.TextWidth + _el.HorizontalPadding * 2;
            _el.MouseClickOnText += clickCallback;

            _buttons.Add(_el);
            Add(_el);

            if (MaxButtonWidth != _m || _el.Width > MaxButtonWidth) 
                RecalcButtonsWidth();
            RecalcSize();            
        }

        #endregion Methods


        #region Events

        public event EventHandler XClicked
        {
            add { xClick += value; }
            remove { xClick -= value; }
        }
        /// <summary>
        /// Subscribers run first, then the host's StateElement is cleared. Without a host, only the
        /// event is raised.
        /// </summary>
        protected virtual void TriggerXClicked()
        {
            if (xClick != null)
                xClick(this, EventArgs.Empty);

            if (_host == null)
                return;

            _host.StateElement = null;
        }

        #endregion Events


        #region Event Handlers

        /// <summary>
        /// The X hover state is cleared before the base leave handling so the background does not
        /// stay highlighted.
        /// </summary>
        protected override void OnMouseLeave(EventArgs e)
        {
            this.TriggerMouseLeaveXButton();
            base.OnMouseLeave(e);
        }
        /// <summary>
        /// Over the X, the base handler is not called, so children get no move event, and the child
        /// under the mouse is sent a leave so its hover state ends.
        /// </summary>
        protected override void OnMouseMoveOnGE(MouseEventArgs e)
        {
            if (this._background.IsOverXButton(new Point(e.X, e.Y)))
            {
                this.TriggerMouseEnterXButton();
                if (this.CurrentObject != null)
                    this.CurrentObject.TriggerMouseLeave(EventArgs.Empty);
            }
            else
            {
                this.TriggerMouseLeaveXButton();
                base.OnMouseMoveOnGE(e);
            }
        }
        /// <summary>
        /// A click on the X is handled here and is not passed to the base, so no child button
        /// receives it.
        /// </summary>
        protected override void OnMouseClickOnGE(MouseEventArgs e)
        {
            if (this._background.IsOverXButton(new Point(e.X, e.Y)))
            {
                Cursor = Cursors.Hand;
                this.TriggerXClicked();
            }
            else
                base.OnMouseClickOnGE(e);
        }

        #endregion Event Handlers


        #region Drawing

        /// <summary>
        /// The theme colours apply only when the canvas theme defines "StateElementTheme";
        /// otherwise the current background colours stay.
        /// </summary>
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
            eg.SaveSettings();

            if (_useCanvasTheme)
                if (this.Canvas.Theme != null)
                {
                    if (this.Canvas.Theme.CustomDefinitions.Contains("StateElementTheme"))
                    {
                        StateElementTheme _theme = this.Canvas.Theme["StateElementTheme"] as StateElementTheme;
                        if (!CColors.Equals(_theme.Fill.MainColor, _lastDrawnColor))
                        {
                            _lastDrawnColor = _theme.Fill.MainColor;
                            _background.BackgroundColor = _lastDrawnColor;
                            _background.BorderColor = _theme.Border.Color;
                        }
                    }
                }

            // The background is given the current graphics transform so it draws in the same
            // coordinates as the element. The cloned matrix restores the transform afterwards.
            Matrix m = eg.Graphics.Transform.Clone();
            _background.ResetTransformation();
            _background.TransformBy(new Prodige.Drawing.FMatrix(eg.Graphics.Transform));
            _background.RenderTo(eg.Graphics);
            eg.Graphics.Transform = m;

            eg.RestoreSettings();
            // The text and image are drawn with smoothing turned off.
            eg.Graphics.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.None;
            eg.Graphics.DrawString(_text, _font, Brushes.Black, new Rectangle(TextLocation, _textSize), _sformat);

            if (_image != null)
                eg.Graphics.DrawImage(_image, new Rectangle(ImageLocation, _image.Size), new Rectangle(Point.Empty, _image.Size), GraphicsUnit.Pixel);
            eg.RestoreSettings();
        }
        /// <summary>
        /// The background gets the separator position and size before the base handler runs. On a
        /// height change the banner is moved so its bottom edge is at y 16; for example, Height 42
        /// gives Y = -26.
        /// </summary>
        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            _background.SeparatorX = SeparatorX;
            _background.Size = new Prodige.Drawing.FSize(Width, Height);
            base.OnSizeChanged(e);

            Size s = e.NewSize;
            if (s.Height != e.PreviousSize.Height)
            {
                this.Y = 16 - this.Height;
            }
        }
        /// <summary>
        /// The path covers the full width and the height minus 12. For example, Height 42 gives a
        /// 30-pixel-high rectangle from the top, so the lowest 12 pixels lie outside the path.
        /// </summary>
        protected override void RecalcGraphicsPath()
        {
            if (oGraphicsPath != null)
                oGraphicsPath.Dispose();

            oGraphicsPath = new System.Drawing.Drawing2D.GraphicsPath();
            Rectangle rct = new Rectangle(Point.Empty, new Size(Width, Height - 16 + 4));
            oGraphicsPath.AddRectangle(rct);

            oPathBounds = oGraphicsPath.GetBounds();
        }

        #endregion Drawing
    }
}
