/*
 * Draws the frame around a tool window as a vector picture: header gradient, close button, title,
 * subtitle, white client area and an inactive overlay. The constructor copies theme colours from
 * the three static Color_ properties into the designer-built elements and styles. SetBoundsCore
 * lays the elements out from the frame size, and Draw renders the whole picture once into _cache
 * and afterwards only copies that bitmap. Each setter and mouse trigger that changes appearance
 * disposes the cache, so the next Draw renders again. Hit testing turns frame coordinates into
 * NCHITTEST results and FormButtons, using the close button rectangle grown by 2 pixels and the
 * top of _verticalSep as the header boundary.
 */
using System.Drawing;
using Prodige.Drawing;
using static Prism.Runtime.Common.Controls.Forms.TopLevelFormPrism;
using Prism.Runtime.Common.Win32;
using Prism.Runtime.Base.Win32;
using System;

namespace Prism.Runtime.Common.Controls.Forms
{
    using Runtime.Common.Drawing;
    using System.Reflection;
    using Prodige.Drawing.Styles;
    /// <summary>
    ///   Class to represent the frame around a TopLevelForm.
    ///   The frame object contains the text, titlebars, buttons, and the like,
    ///   but does not know any specifics about the form it's rendering.
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public partial class PrismToolFrame : Picture, IPrismFormFrame
    {
        
        public enum Tab
        {
            Documents,
            Help,
            Samples
        }
        #region Constructor / Dcstr

        public PrismToolFrame()
        {
            // InitializeComponent must run first because it creates _body, its stroke and fill,
            // and the "header" and "sep" styles recoloured below. The direct casts throw if the
            // designer types change, and the `as` casts yield null, so the next line would throw.
            InitializeComponent();

            ((FillParent)this._body.Stroke).Color = Color_FrameBorder;
            ((Prodige.Drawing.Styles.SolidFill)_body.Fill).Color = Color_HeaderBottom;
            {
                var fill = this.Styles["header"].Fill as LinearGradientFill;
                fill.StartColor = Color_HeaderTop;
                fill.EndColor = Color_HeaderBottom;
            }
            {
                // The separator fades from fully transparent to the header-bottom colour at alpha
                // 102 of 255.
                var fill = this.Styles["sep"].Fill as LinearGradientFill;
                fill.StartColor = Color.Transparent;
                fill.EndColor = Color.FromArgb(102, Color_HeaderBottom);
            }
        }

        #endregion

        #region Caching

        /// <summary>
        /// The full rendered frame, or null when it must be rendered again. This object owns it and
        /// disposes it on every invalidation and in Dispose.
        /// </summary>
        private System.Drawing.Image _cache;

        /// <summary>
        /// Does nothing when there is no cache. Otherwise it disposes the bitmap before dropping
        /// the reference, so its GDI+ memory is freed at once rather than at collection.
        /// </summary>
        private void ClearCachedImage()
        {
            if (_cache == null)
                return;

            _cache.Dispose();
            _cache = null;
        }

        /// <summary>
        /// Gets a rectangle suitable for placement of the close button.
        /// </summary>
        internal System.Drawing.Rectangle CloseButtonRectangle
        {
            get
            {
                // Floor for the origin and ceiling for the size keep the fractional button inside
                // the integer rectangle. For example, left 403.5, top 4 and size 15x14 give (403,
                // 4, 15, 14).
                var x = Convert.ToInt32(Math.Floor(this._xbutton.Left));
                var y = Convert.ToInt32(Math.Floor(this._xbutton.Top));
                var w = Convert.ToInt32(Math.Ceiling(this._xbutton.Width));
                var h = Convert.ToInt32(Math.Ceiling(this._xbutton.Height));
                return new System.Drawing.Rectangle(x, y, w, h);
            }
        }

        #endregion

        #region Overrides

        public override void Dispose()
        {
            base.Dispose();
            // The cached bitmap is not released by the base class, so it is disposed here as well.
            this.ClearCachedImage();
        }

        /// <summary>
        ///   The drawing area changed, so all the positions of the objects in the frame
        ///   have to change as well.
        /// </summary>
        /// <param name="newBounds"> The new bounds specified by the frameopaque. </param>
        /// <param name="changes"> Describes if the size changed, or only the location. </param>
        protected override bool SetBoundsCore(FRectangle newBounds, BoundsChanges changes)
        {
            // Layout constants in pixels. For 422x392 bounds, width = 422 - 8 = 414 and height =
            // 392 - 20 - 4 = 368, the white client area placed at (4, 20).
            var headerInset = 1;
            var margin = 4;
            var headerHeight = 20;
            var yHeight = 4;
            var width = (int)Math.Round(newBounds.Width - margin * 2);
            var height = (int)Math.Round(newBounds.Height - headerHeight - margin);
            _deactivated.Bounds = _body.Bounds = new FRectangle(Vector.Empty, newBounds.Size);
            // The outer light border sits 1 pixel inside the edge. The inner one wraps the client
            // area with 1 pixel to spare on each side, e.g. (3, 19, 416, 370).
            this._borderLight.Bounds = new FRectangle(1, 1, newBounds.Width - 2, newBounds.Height - 2);
            this._borderLightInner.Bounds = new FRectangle(margin - 1, headerHeight - 1, width + 2, height + 2);
            this._header.Bounds = new FRectangle(headerInset, headerInset, newBounds.Width - headerInset * 2, headerHeight);
            this._verticalSep.Bounds = new FRectangle(margin, headerHeight, width - 2, yHeight);
            this._bodyWhite.Bounds = new FRectangle(margin, headerHeight, width, height);
            // The close button is right-aligned with a 4 pixel margin, e.g. x = 422 - 15 - 4 =
            // 403. _x is centred on it at (410.5, 11). The subtitle is anchored 4 pixels left of
            // the button at y = 10, with integer division.
            this._xbutton.Location = new Vector(newBounds.Width - this._xbutton.Width - margin, margin);
            this._x.Location = new Vector(this._xbutton.Left + this._xbutton.Width / 2f, this._xbutton.Top + this._xbutton.Height / 2f);
            this._subtitle.Location = new Vector(this._xbutton.Left - 4, headerHeight/2);

            
            return true;
        }

        #endregion

        #region IPrismFormFrame Members

        /// <summary>
        ///   Gets a rectangle suitable for placement of the close button.
        /// </summary>
        /// <param name="button"> </param>
        public System.Drawing.Rectangle GetButtonBounds(FormButtons button)
        {
            // Only the close button has bounds, and every other button gets Rectangle.Empty.
            if (button == FormButtons.Close)
                return CloseButtonRectangle;

            return System.Drawing.Rectangle.Empty;
        }

        /// <summary>
        ///   Sets the size of the frame; size is pixel precise.
        /// </summary>
        /// <param name="size"> </param>
        public void SetSize(Size size)
        {
            this.Size = new FSize(size);
            // The next Draw renders a bitmap at the new size instead of reusing the old one.
            ClearCachedImage();
        }

        public void Draw(Graphics g)
        {
            // Renders only when the cache was invalidated, so repeated paints with no change cost
            // one DrawImage.
            if (_cache == null)
            {
                // The bitmap size is rounded up to whole pixels. Bitmap throws ArgumentException
                // if either side is zero, so the frame needs a non-zero size before its first
                // Draw.
                _cache = new Bitmap(
                    (int)Math.Ceiling(this.Width),
                    (int)Math.Ceiling(Height));
                using (var gg = Graphics.FromImage(_cache))
                {
                    gg.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
                    gg.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
                    gg.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
                    gg.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver; 
                    RenderTo(gg);
                }
            }

            // Drawn at the origin, so g must already be in frame coordinates.
            g.DrawImage(_cache, Point.Empty);
        }
        #endregion

        #region Properties

        public bool Active
        {
            get { return !_deactivated.Visible; }
            set
            {
                // When the frame is inactive, the translucent overlay covering the whole frame is
                // shown.
                _deactivated.Visible = !value;
                ClearCachedImage();
            }
        }

        public string Title
        {
            get { return _title.Text; }
            set
            {
                _title.Text = value;
                ClearCachedImage();
            }
        }

        public string SubTitle
        {
            get { return _subtitle.Text; }
            set
            {
                _subtitle.Text = value;
                ClearCachedImage();
            }
        }

        /// <summary>
        /// Gets padding of client inside drawing area.
        /// </summary>
        public System.Windows.Forms.Padding ClientPadding
        {
            get
            {
                // Derived from _verticalSep, which SetBoundsCore places at (margin, headerHeight),
                // so the result is normally (4, 20, 4, 4). Right and bottom reuse the left value.
                int left = (int)Math.Ceiling(_verticalSep.Left);
                int top = (int)Math.Ceiling(_verticalSep.Top);
                int right = left;
                int bottom = left;
                return new System.Windows.Forms.Padding(left, top, right, bottom);
            }
        }

        /// <summary>
        /// Gets a maximum client rectangle inside the form frame.
        /// </summary>
        public System.Drawing.Rectangle ClientRectangle
        {
            get
            {
                var left = (int)Math.Ceiling(_verticalSep.Left);
                var x = left;
                var top = (int)Math.Ceiling(_verticalSep.Top);
                // For a 422x392 frame this gives (4, 20, 414, 368): the width loses the left
                // padding on both sides and the height loses the header and the bottom padding.
                var width = (int)Math.Round(this.Width - left * 2);
                var height = (int)Math.Round(_body.Bottom - top - left);
                return new System.Drawing.Rectangle(x, top, width, height);
            }
        }

        #endregion

        #region Mouse functionality

        /// <summary>
        /// The mouse has entered the area of a standard button.
        /// </summary>
        /// <param name="button"></param>
        public void TriggerMouseEnterButton(FormButtons button)
        {
            if (button == FormButtons.Close)
            {
                _xbutton.Style = "x_mouseover";
            }

            // The cache is cleared even for buttons whose style is not changed.
            ClearCachedImage();
        }

        public void TriggerMouseLeaveButton(FormButtons button)
        {
            if (button == FormButtons.Close)
            {
                _xbutton.Style = "x_default";
            }
            ClearCachedImage();
        }

        public NCHITTESTResult TriggerMouseMove(int x, int y)
        {

            {
                var closeButtonRectangle = CloseButtonRectangle;
                // Growing by 2 on every side turns (403, 4, 15, 14) into (401, 2, 19, 18), giving
                // a larger target than the drawn button.
                closeButtonRectangle.Inflate(2, 2);

                if (closeButtonRectangle.Contains(x, y))
                    return NCHITTESTResult.HTCLOSE;
            }

            {
                var padding = this.ClientPadding;
                // The caption band covers rows 5 to 19 and columns strictly inside the side
                // padding. For example, (50, 10) is HTCAPTION, while (50, 2) or (2, 10) falls
                // through to HTCLIENT.
                if (y < padding.Top && y > padding.Left && x > padding.Left && x < Width - padding.Left)
                    return NCHITTESTResult.HTCAPTION;
            }

            return NCHITTESTResult.HTCLIENT;
        }

        public FormButtons TriggerLeftButtonDown(int x, int y)
        {
            // The cache is cleared before the test, so the next Draw renders again whether or not
            // the close button was hit.
            ClearCachedImage();

            {
                var r = this.CloseButtonRectangle;
                r.Inflate(2, 2);

                if (r.Contains(x, y))
                    return FormButtons.Close;
            }
            return FormButtons.None;
        }
        public NCHITTESTResult TriggerHittest(int x, int y)
        {
            {
                var closeButtonRectangle = CloseButtonRectangle;
                closeButtonRectangle.Inflate(2, 2);

                if (closeButtonRectangle.Contains(x, y))
                    return NCHITTESTResult.HTCLOSE;
            }
            // Unlike TriggerMouseMove, anything above the top padding counts as caption without a
            // side inset, and everything else is HTBORDER, never HTCLIENT.
            if (y < ClientPadding.Top)
                return NCHITTESTResult.HTCAPTION;
            else return NCHITTESTResult.HTBORDER;
        }

        #endregion

        public static System.Drawing.Color Color_FrameBorder
        {
            get
            {
                // Black and NA share one colour, and any theme not listed falls back to black. The
                // constructor reads these values when it recolours the elements.
                switch (Runtime.Common.Drawing.ThemedColors.CurrentTheme)
                {
                    default:
                        return Color.Black;
                    case Runtime.Common.Drawing.ThemeColor.Black:
                    case Runtime.Common.Drawing.ThemeColor.NA:
                        return Color.FromArgb(64, 64, 64);
                    case Runtime.Common.Drawing.ThemeColor.Silver:
                        return Color.FromArgb(72, 72, 72);
                    case Runtime.Common.Drawing.ThemeColor.Blue:
                        return Color.FromArgb(67, 67, 67);
                }
            }
        }

        public static Color Color_HeaderTop
        {
            get
            {
                switch (Runtime.Common.Drawing.ThemedColors.CurrentTheme)
                {
                    default:
                        return Color.Black;
                    case Runtime.Common.Drawing.ThemeColor.Black:
                    case Runtime.Common.Drawing.ThemeColor.NA: return Color.FromArgb(169, 169, 169);
                    case Runtime.Common.Drawing.ThemeColor.Silver: return Color.FromArgb(164, 168, 172);
                    case Runtime.Common.Drawing.ThemeColor.Blue: return Color.FromArgb(96, 161, 240);
                }
            }
        }

        public static System.Drawing.Color Color_HeaderBottom
        {
            get
            {
                switch (Runtime.Common.Drawing.ThemedColors.CurrentTheme)
                {
                    default:
                        return Color.Black;
                    case Runtime.Common.Drawing.ThemeColor.Black:
                    case Runtime.Common.Drawing.ThemeColor.NA: return Color.FromArgb(105, 105, 105);
                    case Runtime.Common.Drawing.ThemeColor.Silver: return Color.FromArgb(149, 151, 153);
                    case Runtime.Common.Drawing.ThemeColor.Blue: return Color.FromArgb(74, 143, 228);
                }
            }
        }

    }
}
