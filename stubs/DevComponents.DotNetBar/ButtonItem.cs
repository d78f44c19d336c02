// Stand-in for DevComponents DotNetBar: ButtonItem, the button/menu command item.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class ButtonItem : PopupItem
    {
        private bool _checked;
        private Image _image;

        public ButtonItem() { }
        public ButtonItem(string name) : base(name) { }
        public ButtonItem(string name, string text) : base(name, text) { }

        public Image Image { get => _image; set { _image = value; Refresh(); } }
        /// <summary>
        /// HoverImage, DisabledImage and PressedImage are only stored here, and Paint always draws
        /// Image, grayed when disabled, unlike DotNetBar, which shows these images in the hot,
        /// disabled and pressed states.
        /// </summary>
        public Image HoverImage { get; set; }
        public Image DisabledImage { get; set; }
        public Image PressedImage { get; set; }
        public Icon Icon { get; set; }
        /// <summary>
        /// Only stored and never used to pick an image here, unlike DotNetBar, where it selects an
        /// image from the owning control's image list.
        /// </summary>
        public int ImageIndex { get; set; } = -1;
        public eButtonStyle ButtonStyle { get; set; }
        public eImagePosition ImagePosition { get; set; }
        public eButtonColor ColorTable { get; set; }
        public bool AutoCheckOnClick { get; set; }
        public bool AutoExpandOnClick { get; set; }
        public bool FontBold { get; set; }
        public bool HotFontBold { get; set; }
        public string OptionGroup { get; set; }
        public string ShortcutText { get; set; }
        public Size FixedSize { get; set; }
        public bool SplitButton { get; set; }
        public Color ForeColor { get; set; }
        public Color HotForeColor { get; set; }
        public int ImagePaddingHorizontal { get; set; } = 10;
        public int ImagePaddingVertical { get; set; } = 6;
        public Size ImageFixedSize { get; set; }
        public bool RibbonWordWrap { get; set; } = true;

        public event EventHandler CheckedChanged;

        public bool Checked
        {
            get => _checked;
            set
            {
                if (_checked == value) return;
                _checked = value;
                if (value && !string.IsNullOrEmpty(OptionGroup) && Parent != null)
                    foreach (BaseItem s in Parent.SubItems)
                        if (s != this && s is ButtonItem b && b.OptionGroup == OptionGroup) b.Checked = false;
                CheckedChanged?.Invoke(this, EventArgs.Empty);
                Refresh();
            }
        }

        public override void RaiseClick()
        {
            if (!Enabled) return;
            if (AutoCheckOnClick) Checked = string.IsNullOrEmpty(OptionGroup) ? !Checked : true;
            base.RaiseClick();
        }

        public override void RecalcSize()
        {
            base.RecalcSize();
            if (!FixedSize.IsEmpty) { DisplayRectangle = new Rectangle(DisplayRectangle.Location, FixedSize); return; }
            if (Image != null && ButtonStyle == eButtonStyle.Default && Parent != null && !(Parent is PopupItem && Parent.Parent != null))
                DisplayRectangle = new Rectangle(DisplayRectangle.Location, new Size(Image.Width + 8, Math.Max(Image.Height + 6, 22)));
            else if (Image != null)
            {
                var r = DisplayRectangle;
                DisplayRectangle = ImagePosition == eImagePosition.Top || ImagePosition == eImagePosition.Bottom
                    ? new Rectangle(r.Location, new Size(Math.Max(r.Width, Image.Width + 8), r.Height + Image.Height + 2))
                    : new Rectangle(r.Location, new Size(r.Width + Image.Width + 4, Math.Max(r.Height, Image.Height + 6)));
            }
        }

        public override void Paint(ItemPaintArgs p)
        {
            if (p?.Graphics == null) return;
            Rectangle r = DisplayRectangle;
            var g = p.Graphics;
            if ((p.Hot == this && Enabled) || Checked)
                using (var b = new SolidBrush(Checked ? Color.FromArgb(255, 213, 140) : Color.FromArgb(255, 231, 162))) g.FillRectangle(b, r);
            Rectangle tr = r;
            Image img = Image;
            if (img != null)
            {
                Point ip = ImagePosition == eImagePosition.Top ? new Point(r.X + (r.Width - img.Width) / 2, r.Y + 3)
                    : ImagePosition == eImagePosition.Right ? new Point(r.Right - img.Width - 4, r.Y + (r.Height - img.Height) / 2)
                    : new Point(r.X + 4, r.Y + (r.Height - img.Height) / 2);
                if (Enabled) g.DrawImage(img, new Rectangle(ip, ImageFixedSize.IsEmpty ? img.Size : ImageFixedSize)); else ControlPaint.DrawImageDisabled(g, img, ip.X, ip.Y, Color.Transparent);
                if (ImagePosition == eImagePosition.Top) tr = Rectangle.FromLTRB(r.X, r.Y + img.Height + 3, r.Right, r.Bottom);
                else if (ImagePosition == eImagePosition.Right) tr = Rectangle.FromLTRB(r.X, r.Y, r.Right - img.Width - 4, r.Bottom);
                else tr = Rectangle.FromLTRB(r.X + img.Width + 4, r.Y, r.Right, r.Bottom);
                if (ButtonStyle == eButtonStyle.Default && tr.Width < 8) return;
            }
            var fc = !Enabled ? SystemColors.GrayText : !ForeColor.IsEmpty ? ForeColor : p.ForeColor.IsEmpty ? SystemColors.ControlText : p.ForeColor;
            using (var f = FontBold && p.Font != null ? new Font(p.Font, FontStyle.Bold) : null)
                TextRenderer.DrawText(g, Text, f ?? p.Font ?? SystemFonts.MenuFont, tr, fc, TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
            if (SubItems.Count > 0 && ShowSubItems)
                using (var b = new SolidBrush(fc)) g.FillPolygon(b, new[] { new Point(r.Right - 9, r.Y + r.Height / 2 - 1), new Point(r.Right - 3, r.Y + r.Height / 2 - 1), new Point(r.Right - 6, r.Y + r.Height / 2 + 2) });
        }

        internal override ToolStripItem CreateMenuEntry()
        {
            var m = (ToolStripMenuItem)base.CreateMenuEntry();
            m.Image = Image; m.Checked = Checked;
            m.ShortcutKeyDisplayString = ShortcutText ?? (Shortcuts.Count > 0 ? new KeysConverter().ConvertToString((Keys)Shortcuts[0]) : null);
            if (FontBold) m.Font = new Font(m.Font, FontStyle.Bold);
            if (!ForeColor.IsEmpty) m.ForeColor = ForeColor;
            return m;
        }

        protected override void CopyToItem(BaseItem c)
        {
            base.CopyToItem(c);
            var b = (ButtonItem)c;
            b._image = _image; b.HoverImage = HoverImage; b.DisabledImage = DisabledImage; b.ImageIndex = ImageIndex; b.ButtonStyle = ButtonStyle; b.ImagePosition = ImagePosition;
            b.ColorTable = ColorTable; b.AutoCheckOnClick = AutoCheckOnClick; b.AutoExpandOnClick = AutoExpandOnClick; b._checked = _checked; b.FontBold = FontBold;
            b.HotFontBold = HotFontBold; b.OptionGroup = OptionGroup; b.ShortcutText = ShortcutText; b.FixedSize = FixedSize; b.ForeColor = ForeColor; b.CheckedChanged = CheckedChanged;
        }
    }
}
