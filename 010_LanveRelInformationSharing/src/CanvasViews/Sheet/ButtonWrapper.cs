/*
 * Wraps a canvas button element for use inside a TextButtonView and hands all visual work to a
 * ButtonPicture it owns. Its theme-backed Font, TextAlign and ForeColor properties, and its Text,
 * are what the picture reads when it draws. Mouse enter, leave, down and up are forwarded to the
 * picture as status changes before the base handlers run, and size changes are forwarded to
 * ButtonPicture.SetSize. Its own border and body drawing are empty, and Draw paints only the
 * picture.
 */
using System;
using System.Drawing;
using LanveRel.Visualization.Canvas.GraphicElements;
using System.Drawing.Drawing2D;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public class ButtonWrapper : SIButtonBase
    {
        private string _text;
        private ButtonPicture _picture;


        /// <summary>
        /// Parent must be set before UpdateHeight, because the Font property reads Parent.Theme.
        /// The picture is created last; any handler reached before then finds _picture null and
        /// skips it.
        /// </summary>
        public ButtonWrapper(LanveRel.Visualization.Canvas.Canvas canvas, TextButtonView parent)
            : base(canvas)
        {
            _text = string.Empty;
            if (parent == null)
                throw Prism.Runtime.Base.Exceptions.Exceptions.NullReference("parent");
            this.Parent = parent;
            // The wrapper paints no border, mask or background of its own; all visible parts come
            // from the picture.
            this.DrawMask = false;
            this.AllowFocus = true;
            this.FocusType = LanveRel.Visualization.Canvas.GraphicElements.FocusTypes.FocusBoth;
            this.BorderPen = null;
            this.MouseOverPen = null;
            this.BackColor = this.MouseOverBackColor = this.FocusedBackColor = Color.Transparent;
            UpdateHeight(parent.Theme.GetFontDef(ThemeFontDefs.IndexButtonGroupButtonClient).Font);
            this.RecalcGraphicsPath();
            _picture = new ButtonPicture(this);
        }
        public override void Dispose()
        {
            // The Disposed check makes a second call do nothing, so the picture is disposed at
            // most once.
            if (Disposed) return;
            base.Dispose();
            if (_picture != null)
                _picture.Dispose();
        }
        public ButtonPicture Picture
        {
            get
            {
                return this._picture;
            }
        }
        public System.Windows.Forms.HorizontalAlignment TextAlign
        {
            get
            {
                // TryGetFontDef allows a missing theme entry, in which case text is centered.
                ThemeFontDef fd = this.Parent.Theme.TryGetFontDef(ThemeFontDefs.IndexButtonGroupButtonClient);
                if (fd != null) return fd.TextAlign;
                return System.Windows.Forms.HorizontalAlignment.Center;
            }
        }
        public Font Font
        {
            get
            {
                ThemeFontDef fd = this.Parent.Theme.TryGetFontDef(ThemeFontDefs.IndexButtonGroupButtonClient);
                // Falls back to DrawingConstants.DefaultFont when the theme has no entry for
                // button text.
                if (fd != null) return fd.Font;
                return DrawingConstants.DefaultFont;
            }
        }
        public string Text
        {
            get
            {
                return _text;
            }
            set
            {
                _text = value;
            }
        }
        public Color ForeColor
        {
            get
            {
                // Uses GetFontDef, not TryGetFontDef, so there is no fallback color here.
                return this.Parent.Theme.GetFontDef(ThemeFontDefs.IndexButtonGroupButtonClient).Color;
            }
        }
        /// <summary>
        /// The argument only decides whether to update; the height comes from the theme-based Font
        /// property plus 10, so a font height of 14 gives 24.
        /// </summary>
        internal void UpdateHeight(Font font)
        {
            if (font != null)
                this.Height = this.Font.Height + 10;

        }
        /// <summary>
        /// Hides the base Parent; if the base parent is not a TextButtonView, this returns null.
        /// </summary>
        public new TextButtonView Parent
        {
            get
            {
                return base.Parent as TextButtonView;
            }
            set
            {
                base.Parent = value;
            }
        }
        protected override void OnMouseEnter(EventArgs e)
        {
            if (_picture != null)
                _picture.UpdateButtonStatus(Runtime.Common.Drawing.MouseStatus.MouseOver);
            base.OnMouseEnter(e);
        }
        protected override void OnMouseLeave(EventArgs e)
        {
            if (_picture != null)
                _picture.UpdateButtonStatus(Runtime.Common.Drawing.MouseStatus.None);
            base.OnMouseLeave(e);
        }
        /// <summary>
        /// After a release the pointer is still over the button, so the picture returns to hover
        /// rather than to none.
        /// </summary>
        protected override void OnMouseUpOnGE(System.Windows.Forms.MouseEventArgs e)
        {
            if (_picture != null)
                _picture.UpdateButtonStatus(Runtime.Common.Drawing.MouseStatus.MouseOver);
            base.OnMouseUpOnGE(e);
        }
        protected override void OnMouseDownOnGE(System.Windows.Forms.MouseEventArgs e)
        {
            if (_picture != null)
                _picture.UpdateButtonStatus(Runtime.Common.Drawing.MouseStatus.MouseDown);
            base.OnMouseDownOnGE(e);
        }
        protected override void OnSizeChanged(SizeChangedEventArgs e)
        {
            base.OnSizeChanged(e);

            if (this._picture != null)
                this._picture.SetSize(this.Size);
        }
        public override void Draw(ExtendedGraphics eg)
        {
            // An invisible or zero-sized button draws nothing.
            if (!Visible) return;
            Size g = Size;
            if (g.Height == 0 || Size.Width == 0) return;

            if (_picture != null)
            {
                _picture.Draw(eg);
            }
        }
        protected override void DrawObjectBorder(ExtendedGraphics eg)
        {
        }
        protected override void DrawObjectBody(ExtendedGraphics eg)
        {
        }
        /// <summary>
        /// Keeps the previous path when the width or height is zero or less; otherwise it disposes
        /// the old path before replacing it with a rounded rectangle over LocalRectangle and caches
        /// its bounds.
        /// </summary>
        protected override void RecalcGraphicsPath()
        {
            if (this.Width > 0 && this.Height > 0)
            {
                if (this.oGraphicsPath != null)
                {
                    oGraphicsPath.Dispose();
                }
                this.oGraphicsPath =
                    Prism.Runtime.Common.Drawing.CommonDrawingFunctions.GetRoundRectangle(LocalRectangle, 4);
                
                oPathBounds = oGraphicsPath.GetBounds();
            }
        }
    }
}
