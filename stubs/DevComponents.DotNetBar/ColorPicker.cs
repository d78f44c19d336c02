// Stand-in for DevComponents DotNetBar: ColorPickerDropDown (button with a color palette popup), ColorItem swatch and PopupContainerControl.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class ColorItem : BaseItem
    {
        private Color _color;
        public ColorItem() { }
        public ColorItem(string name) : base(name) { }
        public ColorItem(string name, string text, Color color) : base(name, text) { _color = color; }
        public Color Color { get => _color; set { _color = value; Refresh(); } }
        public Size DesiredSize { get; set; } = new Size(13, 13);
        public Size Size { get => DisplayRectangle.Size; set => DisplayRectangle = new Rectangle(DisplayRectangle.Location, value); }
        public Color BorderColor { get; set; } = Color.Gray;
        public override void RecalcSize() => DisplayRectangle = new Rectangle(DisplayRectangle.Location, DesiredSize);
        public override void Paint(ItemPaintArgs p)
        {
            if (p?.Graphics == null) return;
            var r = DisplayRectangle;
            using (var b = new SolidBrush(_color)) p.Graphics.FillRectangle(b, r);
            using (var pen = new Pen(p.Hot == this ? Color.DarkOrange : BorderColor)) p.Graphics.DrawRectangle(pen, r.X, r.Y, r.Width - 1, r.Height - 1);
        }
        protected override void CopyToItem(BaseItem c) { base.CopyToItem(c); ((ColorItem)c)._color = _color; ((ColorItem)c).DesiredSize = DesiredSize; }
    }

    public class ColorPickerDropDown : ButtonItem
    {
        private static readonly Color[] Theme = { Color.White, Color.Black, Color.FromArgb(238, 236, 225), Color.FromArgb(31, 73, 125), Color.FromArgb(79, 129, 189), Color.FromArgb(192, 80, 77), Color.FromArgb(155, 187, 89), Color.FromArgb(128, 100, 162), Color.FromArgb(75, 172, 198), Color.FromArgb(247, 150, 70) };
        private static readonly Color[] Standard = { Color.FromArgb(192, 0, 0), Color.Red, Color.FromArgb(255, 192, 0), Color.Yellow, Color.FromArgb(146, 208, 80), Color.FromArgb(0, 176, 80), Color.FromArgb(0, 176, 240), Color.FromArgb(0, 112, 192), Color.FromArgb(0, 32, 96), Color.FromArgb(112, 48, 160) };
        private const string Gen = "cpdd_generated";
        private Color _selected = Color.Empty;
        private bool _built;

        public ColorPickerDropDown() { }
        public ColorPickerDropDown(string name) : base(name) { }
        public ColorPickerDropDown(string name, string text) : base(name, text) { }

        public bool DisplayThemeColors { get; set; } = true;
        public bool DisplayStandardColors { get; set; } = true;
        public bool DisplayMoreColors { get; set; } = true;
        /// <summary>
        /// ImagePaddingHorizontal and ImagePaddingVertical are only stored in this stub and change
        /// no layout, unlike DotNetBar, where they add space around the item's image.
        /// </summary>
        public int ImagePaddingHorizontal { get; set; }
        public int ImagePaddingVertical { get; set; }
        public Color[] CustomColors { get; set; }
        public Size Size { get { RecalcSize(); return DisplayRectangle.Size; } set => FixedSize = value; }

        public Color SelectedColor { get => _selected; set { if (_selected == value) return; _selected = value; SelectedColorChanged?.Invoke(this, EventArgs.Empty); } }
        public event EventHandler SelectedColorChanged;

        /// <summary>Builds the palette (theme rows, standard row, More Colors last) around the caller's own sub items, then opens.</summary>
        public override void Popup(Point p)
        {
            if (!_built) BuildPalette();
            base.Popup(p);
        }

        private void BuildPalette()
        {
            _built = true;
            int at = 0;
            if (DisplayThemeColors)
            {
                SubItems.Insert(at++, new LabelItem("lblThemeColors", "Theme Colors") { BackColor = Color.FromArgb(221, 231, 238), Tag = Gen, BorderType = eBorderType.SingleLine, BorderSide = eBorderSide.Bottom });
                SubItems.Insert(at++, Row("themeColors", Theme));
                for (int shade = 1; shade <= 5; shade++)
                {
                    var cs = new Color[Theme.Length];
                    for (int i = 0; i < cs.Length; i++) cs[i] = ControlPaint.Light(Theme[i], shade / 6f);
                    SubItems.Insert(at++, Row("themeShades" + shade, cs));
                }
            }
            if (DisplayStandardColors)
            {
                SubItems.Insert(at++, new LabelItem("lblStandardColors", "Standard Colors") { BackColor = Color.FromArgb(221, 231, 238), Tag = Gen, BorderType = eBorderType.SingleLine, BorderSide = eBorderSide.Bottom });
                SubItems.Insert(at++, Row("standardColors", Standard));
            }
            if (CustomColors != null && CustomColors.Length > 0) SubItems.Insert(at++, Row("customColors", CustomColors));
            if (DisplayMoreColors)
            {
                var more = new ButtonItem("bMoreColors", "&More Colors...") { BeginGroup = true, Tag = Gen };
                more.Click += (s, e) =>
                {
                    using (var d = new ColorDialog { Color = SelectedColor.IsEmpty ? Color.Black : SelectedColor, FullOpen = true })
                        if (d.ShowDialog() == DialogResult.OK) { SelectedColor = d.Color; RaiseClick(); }
                };
                SubItems.Add(more);
            }
        }

        private ItemContainer Row(string name, Color[] colors)
        {
            var row = new ItemContainer(name) { LayoutOrientation = eOrientation.Horizontal, ItemSpacing = 3, Tag = Gen };
            for (int i = 0; i < colors.Length; i++)
            {
                var ci = new ColorItem(name + i, "", colors[i]);
                ci.Click += (s, e) => { SelectedColor = ((ColorItem)s).Color; RaiseClick(); };
                row.SubItems.Add(ci);
            }
            return row;
        }

        protected override void CopyToItem(BaseItem c)
        {
            base.CopyToItem(c);
            var d = (ColorPickerDropDown)c;
            d._selected = _selected; d.DisplayThemeColors = DisplayThemeColors; d.DisplayStandardColors = DisplayStandardColors; d.DisplayMoreColors = DisplayMoreColors;
            d.CustomColors = CustomColors; d.SelectedColorChanged = SelectedColorChanged;
            for (int i = d.SubItems.Count - 1; i >= 0; i--) if ((d.SubItems[i].Tag as string) == Gen) d.SubItems.RemoveAt(i);
        }
    }

    /// <summary>The panel shown in a Container popup of a ButtonItem.</summary>
    public class PopupContainerControl : Panel
    {
        public PopupContainerControl() { BackColor = SystemColors.Window; }
    }
}
