// Stand-in for DevComponents DotNetBar: ElementStyle (background, border and text style of panels and containers) and ColorScheme.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace DevComponents.DotNetBar
{
    public class ElementStyle
    {
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public int BackColorGradientAngle { get; set; }
        public Color BorderColor { get; set; }
        public Color TextColor { get; set; }
        public eStyleBorderType Border { get; set; }
        public eStyleBorderType BorderTop { get; set; }
        public eStyleBorderType BorderBottom { get; set; }
        public eStyleBorderType BorderLeft { get; set; }
        public eStyleBorderType BorderRight { get; set; }
        public int BorderWidth { get; set; } = 1;
        public int BorderTopWidth { get; set; }
        public int BorderBottomWidth { get; set; }
        public int BorderLeftWidth { get; set; }
        public int BorderRightWidth { get; set; }
        public eStyleTextAlignment TextAlignment { get; set; }
        public eStyleTextAlignment TextLineAlignment { get; set; } = eStyleTextAlignment.Center;
        public eCornerType CornerType { get; set; }
        public int CornerDiameter { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }
        public int PaddingTop { get; set; }
        public int PaddingBottom { get; set; }
        public int MarginLeft { get; set; }
        public int MarginRight { get; set; }
        public int MarginTop { get; set; }
        public int MarginBottom { get; set; }
        public eColorSchemePart BackColorSchemePart { get; set; }
        public eColorSchemePart BackColor2SchemePart { get; set; }
        public eColorSchemePart TextColorSchemePart { get; set; }
        public eColorSchemePart BorderColorSchemePart { get; set; }
        public eColorSchemePart BorderTopColorSchemePart { get; set; }
        public eColorSchemePart BorderLeftColorSchemePart { get; set; }
        public Color BorderBottomColor { get; set; }
        public Color BorderColor2 { get; set; }
        public Color BorderColorLight { get; set; }
        public Color BorderColorLight2 { get; set; }
        public int BorderGradientAngle { get; set; }
        public Color TextShadowColor { get; set; }
        public Point TextShadowOffset { get; set; }
        public BackgroundColorBlendCollection BackColorBlend { get; } = new BackgroundColorBlendCollection();
        public string Class { get; set; } = "";
        public Font Font { get; set; }
        public bool WordWrap { get; set; }

        /// <summary>Fills the background (gradient when BackColor2 is set) and draws the border.</summary>
        public void Paint(Graphics g, Rectangle r)
        {
            if (r.Width <= 0 || r.Height <= 0) return;
            if (BackColorBlend.Count > 1)
            {
                using (var lb = new LinearGradientBrush(r, Color.Black, Color.Black, BackColorGradientAngle) { InterpolationColors = BackColorBlend.ToColorBlend() }) g.FillRectangle(lb, r);
            }
            else if (!BackColor.IsEmpty)
                using (Brush b = BackColor2.IsEmpty ? (Brush)new SolidBrush(BackColor) : new LinearGradientBrush(r, BackColor, BackColor2, BackColorGradientAngle))
                    g.FillRectangle(b, r);
            // Every border type, Dash and Double included, is drawn as one solid line in
            // BorderColor at BorderWidth; side colors, side widths, scheme parts, CornerType and
            // padding are ignored here, unlike DotNetBar, which draws the chosen border type and
            // rounded corners.
            if ((Border != eStyleBorderType.None || BorderTop != eStyleBorderType.None || BorderBottom != eStyleBorderType.None) && !BorderColor.IsEmpty)
                using (var p = new Pen(BorderColor, Math.Max(1, BorderWidth)))
                {
                    if (Border != eStyleBorderType.None) g.DrawRectangle(p, r.X, r.Y, r.Width - 1, r.Height - 1);
                    if (BorderTop != eStyleBorderType.None) g.DrawLine(p, r.Left, r.Top, r.Right - 1, r.Top);
                    if (BorderBottom != eStyleBorderType.None) g.DrawLine(p, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
                    if (BorderLeft != eStyleBorderType.None) g.DrawLine(p, r.Left, r.Top, r.Left, r.Bottom - 1);
                    if (BorderRight != eStyleBorderType.None) g.DrawLine(p, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
                }
        }

        internal static StringAlignment Align(eStyleTextAlignment a) => a == eStyleTextAlignment.Center ? StringAlignment.Center : a == eStyleTextAlignment.Far ? StringAlignment.Far : StringAlignment.Near;
        /// <summary>
        /// Only colors and border types are reset here; padding, margins, corners, alignment, font
        /// and widths keep their values, unlike DotNetBar, which resets every property.
        /// </summary>
        public void ResetAllProperties() { BackColor = BackColor2 = BorderColor = TextColor = Color.Empty; Border = BorderTop = BorderBottom = BorderLeft = BorderRight = eStyleBorderType.None; }
    }

    public class BackgroundColorBlend
    {
        public BackgroundColorBlend() { }
        public BackgroundColorBlend(Color color, float position) { Color = color; Position = position; }
        public Color Color { get; set; }
        /// <summary>0..1 relative position (values above 1 are pixels, treated as the end).</summary>
        public float Position { get; set; }
    }

    public class BackgroundColorBlendCollection : System.Collections.CollectionBase
    {
        public BackgroundColorBlend this[int i] => (BackgroundColorBlend)List[i];
        public int Add(BackgroundColorBlend b) => List.Add(b);
        public void AddRange(BackgroundColorBlend[] a) { foreach (var b in a) Add(b); }
        internal ColorBlend ToColorBlend()
        {
            var cb = new ColorBlend(Count);
            for (int i = 0; i < Count; i++) { cb.Colors[i] = this[i].Color; cb.Positions[i] = Math.Min(1f, Math.Max(0f, this[i].Position)); }
            cb.Positions[0] = 0; cb.Positions[Count - 1] = 1;
            return cb;
        }
    }

    /// <summary>Named colors of the bars and panels; a part with no set color falls back to the system colors.</summary>
    public class ColorScheme
    {
        private readonly Dictionary<eColorSchemePart, Color> _c = new Dictionary<eColorSchemePart, Color>();
        public ColorScheme() { }
        /// <summary>
        /// The style is only stored here, and parts with no set color fall back to fixed system
        /// colors, unlike DotNetBar, which derives its palette from the style.
        /// </summary>
        public ColorScheme(eDotNetBarStyle style) { Style = style; }
        public eDotNetBarStyle Style { get; set; }
        public Color this[eColorSchemePart part]
        {
            get
            {
                if (_c.TryGetValue(part, out var c)) return c;
                switch (part)
                {
                    case eColorSchemePart.BarText: case eColorSchemePart.ItemText: case eColorSchemePart.PanelText: case eColorSchemePart.ItemHotText: case eColorSchemePart.ItemPressedText: return SystemColors.ControlText;
                    case eColorSchemePart.Border: case eColorSchemePart.PanelBorder: case eColorSchemePart.BarDockedBorder: return SystemColors.ControlDark;
                    case eColorSchemePart.PanelBackground2: case eColorSchemePart.BarBackground2: return SystemColors.ControlLight;
                    case eColorSchemePart.None: return Color.Empty;
                    default: return SystemColors.Control;
                }
            }
            set => _c[part] = value;
        }
        public Color BarBackground { get => this[eColorSchemePart.BarBackground]; set => this[eColorSchemePart.BarBackground] = value; }
        public Color BarBackground2 { get => this[eColorSchemePart.BarBackground2]; set => this[eColorSchemePart.BarBackground2] = value; }
        public Color BarDockedBorder { get => this[eColorSchemePart.BarDockedBorder]; set => this[eColorSchemePart.BarDockedBorder] = value; }
        public Color ItemText { get => this[eColorSchemePart.ItemText]; set => this[eColorSchemePart.ItemText] = value; }
        public Color PanelBackground { get => this[eColorSchemePart.PanelBackground]; set => this[eColorSchemePart.PanelBackground] = value; }
        public Color PanelBackground2 { get => this[eColorSchemePart.PanelBackground2]; set => this[eColorSchemePart.PanelBackground2] = value; }
        public Color PanelBorder { get => this[eColorSchemePart.PanelBorder]; set => this[eColorSchemePart.PanelBorder] = value; }
        public Color PanelText { get => this[eColorSchemePart.PanelText]; set => this[eColorSchemePart.PanelText] = value; }
        public Color BarCaptionBackground { get; set; }
        public Color BarCaptionBackground2 { get; set; }
        public Color BarCaptionInactiveBackground { get; set; }
        public Color BarCaptionInactiveText { get; set; }
        public Color BarFloatingBorder { get; set; }
        public Color BarPopupBorder { get; set; }
        public Color BarStripeColor { get; set; }
        public Color CustomizeBackground { get; set; }
        public Color CustomizeBackground2 { get; set; }
        public Color DockSiteBackColor { get; set; }
        public Color ItemExpandedBackground2 { get; set; }
        public Color ItemExpandedBorder { get; set; }
        public Color MenuBarBackground { get; set; }
        public Color MenuBorder { get; set; }
        public Color ItemHotText { get => this[eColorSchemePart.ItemHotText]; set => this[eColorSchemePart.ItemHotText] = value; }
    }
}
