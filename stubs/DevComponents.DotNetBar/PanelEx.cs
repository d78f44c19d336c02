// Stand-in for DevComponents DotNetBar: PanelEx styled panel and its ItemStyle / ColorEx style values.
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>A color given either directly or as a part of the color scheme.</summary>
    public class ColorEx
    {
        public Color Color { get; set; }
        public eColorSchemePart ColorSchemePart { get; set; }
        public int Alpha { get; set; } = 255;
        public Color Resolve(ColorScheme s)
        {
            var c = ColorSchemePart != eColorSchemePart.None ? (s ?? new ColorScheme())[ColorSchemePart] : Color;
            return c.IsEmpty || Alpha == 255 ? c : Color.FromArgb(Alpha, c);
        }
    }

    public class ItemStyle
    {
        public ColorEx BackColor1 { get; } = new ColorEx();
        public ColorEx BackColor2 { get; } = new ColorEx();
        public ColorEx BorderColor { get; } = new ColorEx();
        public ColorEx ForeColor { get; } = new ColorEx();
        public eBorderType Border { get; set; }
        public eBorderSide BorderSide { get; set; } = eBorderSide.All;
        public int BorderWidth { get; set; } = 1;
        public int GradientAngle { get; set; }
        public StringAlignment Alignment { get; set; }
        public StringAlignment LineAlignment { get; set; } = StringAlignment.Center;
        public Image BackgroundImage { get; set; }
        public eBackgroundImagePosition BackgroundImagePosition { get; set; }
        public int BackgroundImageAlpha { get; set; } = 255;
        public Font Font { get; set; }
        public bool WordWrap { get; set; }
        /// <summary>
        /// Paint never reads CornerType, CornerDiameter or BackgroundImageAlpha, so corners stay
        /// square and background images draw fully opaque. The library rounds the corners and
        /// blends the image by this alpha.
        /// </summary>
        public int CornerDiameter { get; set; }
        public eCornerType CornerType { get; set; }
        public int MarginLeft { get; set; }
        public int MarginRight { get; set; }
        public int MarginTop { get; set; }
        public int MarginBottom { get; set; }

        /// <summary>Paints background (gradient), background image, border and text into a rectangle.</summary>
        public void Paint(Graphics g, Rectangle r, ColorScheme s, string text, Font font)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            Color c1 = BackColor1.Resolve(s), c2 = BackColor2.Resolve(s);
            if (!c1.IsEmpty)
                using (Brush b = c2.IsEmpty ? (Brush)new SolidBrush(c1) : new LinearGradientBrush(r, c1, c2, GradientAngle)) g.FillRectangle(b, r);
            if (BackgroundImage != null)
                if (BackgroundImagePosition == eBackgroundImagePosition.Tile) using (var tb = new TextureBrush(BackgroundImage)) g.FillRectangle(tb, r);
                else if (BackgroundImagePosition == eBackgroundImagePosition.Stretch) g.DrawImage(BackgroundImage, r);
                else g.DrawImage(BackgroundImage, r.X + (r.Width - BackgroundImage.Width) / 2, r.Y + (r.Height - BackgroundImage.Height) / 2);
            var bc = BorderColor.Resolve(s);
            if (Border != eBorderType.None)
            {
                if (Border == eBorderType.Etched || Border == eBorderType.Raised || Border == eBorderType.Sunken) ControlPaint.DrawBorder3D(g, r, Border == eBorderType.Etched ? Border3DStyle.Etched : Border == eBorderType.Raised ? Border3DStyle.Raised : Border3DStyle.Sunken, (Border3DSide)BorderSideMask());
                else using (var p = new Pen(bc.IsEmpty ? SystemColors.ControlDark : bc, BorderWidth))
                {
                    if ((BorderSide & eBorderSide.Top) != 0) g.DrawLine(p, r.Left, r.Top, r.Right - 1, r.Top);
                    if ((BorderSide & eBorderSide.Bottom) != 0) g.DrawLine(p, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
                    if ((BorderSide & eBorderSide.Left) != 0) g.DrawLine(p, r.Left, r.Top, r.Left, r.Bottom - 1);
                    if ((BorderSide & eBorderSide.Right) != 0) g.DrawLine(p, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
                }
            }
            if (string.IsNullOrEmpty(text)) return;
            var fc = ForeColor.Resolve(s);
            r = Rectangle.FromLTRB(r.Left + MarginLeft, r.Top + MarginTop, r.Right - MarginRight, r.Bottom - MarginBottom);
            using (var sf = new StringFormat { Alignment = Alignment, LineAlignment = LineAlignment, Trimming = StringTrimming.EllipsisCharacter })
            using (var b = new SolidBrush(fc.IsEmpty ? SystemColors.ControlText : fc))
            {
                if (!WordWrap) sf.FormatFlags |= StringFormatFlags.NoWrap;
                g.DrawString(text, Font ?? font, b, r, sf);
            }
        }
        private int BorderSideMask() => ((BorderSide & eBorderSide.Left) != 0 ? 1 : 0) | ((BorderSide & eBorderSide.Top) != 0 ? 2 : 0) | ((BorderSide & eBorderSide.Right) != 0 ? 4 : 0) | ((BorderSide & eBorderSide.Bottom) != 0 ? 8 : 0);
    }

    public class PanelEx : Panel
    {
        private bool _over, _down;
        public PanelEx() { SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint, true); }
        public ItemStyle Style { get; } = new ItemStyle();
        public ItemStyle StyleMouseOver { get; } = new ItemStyle();
        public ItemStyle StyleMouseDown { get; } = new ItemStyle();
        public ColorScheme ColorScheme { get; set; } = new ColorScheme();
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        /// <summary>
        /// CanvasColor, AntiAlias, ShowFocusRectangle and ThemeAware are only stored and are not
        /// read when painting. The library fills the area outside rounded corners with CanvasColor
        /// and smooths edges when AntiAlias is on.
        /// </summary>
        public Color CanvasColor { get; set; }
        public bool AntiAlias { get; set; }
        public bool ShowFocusRectangle { get; set; }
        public bool ThemeAware { get; set; }

        protected override void OnPaintBackground(PaintEventArgs e)
        {
            base.OnPaintBackground(e);
            var st = _down && StyleMouseDown.BackColor1.ColorSchemePart != eColorSchemePart.None || _down && !StyleMouseDown.BackColor1.Color.IsEmpty ? StyleMouseDown
                : _over && (StyleMouseOver.BackColor1.ColorSchemePart != eColorSchemePart.None || !StyleMouseOver.BackColor1.Color.IsEmpty) ? StyleMouseOver : Style;
            st.Paint(e.Graphics, ClientRectangle, ColorScheme, Text, Font);
        }
        protected override void OnPaint(PaintEventArgs e) { base.OnPaint(e); }
        protected override void OnTextChanged(System.EventArgs e) { base.OnTextChanged(e); Invalidate(); }
        protected override void OnMouseEnter(System.EventArgs e) { _over = true; Invalidate(); base.OnMouseEnter(e); }
        protected override void OnMouseLeave(System.EventArgs e) { _over = false; _down = false; Invalidate(); base.OnMouseLeave(e); }
        protected override void OnMouseDown(MouseEventArgs e) { _down = true; Invalidate(); base.OnMouseDown(e); }
        protected override void OnMouseUp(MouseEventArgs e) { _down = false; Invalidate(); base.OnMouseUp(e); }
    }
}
