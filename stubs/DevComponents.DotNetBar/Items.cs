// Stand-in for DevComponents DotNetBar: label, combo, text box, container, control-host and progress items.
using System;
using System.Drawing;
using System.Windows.Forms;
using DevComponents.DotNetBar.Controls;

namespace DevComponents.DotNetBar
{
    /// <summary>An item shown by a hosted WinForms control (placed by the bar, or wrapped in a menu entry).</summary>
    public abstract class HostItem : BaseItem
    {
        protected HostItem() { }
        protected HostItem(string name, string text) : base(name, text) { }
        internal abstract Control HostedControl { get; }
        internal override ToolStripItem CreateMenuEntry()
        {
            var c = HostedControl;
            if (c == null) return new ToolStripLabel(Text);
            c.Parent?.Controls.Remove(c);
            return new ToolStripControlHost(c) { AutoSize = false, Size = c.Size, Enabled = Enabled, Tag = this };
        }
        public override void RecalcSize()
        {
            var c = HostedControl;
            if (c == null) base.RecalcSize(); else DisplayRectangle = new Rectangle(DisplayRectangle.Location, c.Size);
        }
        public override void Paint(ItemPaintArgs p) { }
        /// <summary>Whether the hosted control belongs to the item (and goes with it).</summary>
        internal virtual bool OwnsControl => true;
        protected override void Dispose(bool disposing)
        {
            if (disposing && OwnsControl) HostedControl?.Dispose();
            base.Dispose(disposing);
        }
        public override bool Enabled { get => base.Enabled; set { base.Enabled = value; if (HostedControl != null) HostedControl.Enabled = value; } }
    }

    public class LabelItem : BaseItem
    {
        public LabelItem() { }
        public LabelItem(string name) : base(name) { }
        public LabelItem(string name, string text) : base(name, text) { }
        public Image Image { get; set; }
        /// <summary>
        /// ImagePosition is only stored and copied, and Paint always puts the image at the left of
        /// the text, unlike DotNetBar, where the image can sit on any side of the text.
        /// </summary>
        public eImagePosition ImagePosition { get; set; }
        public eBorderType BorderType { get; set; }
        public eBorderSide BorderSide { get; set; }
        public Color BorderColor { get; set; }
        public Color BackColor { get; set; }
        public Color ForeColor { get; set; }
        public Font Font { get; set; }
        public StringAlignment TextAlignment { get; set; }
        public StringAlignment TextLineAlignment { get; set; } = StringAlignment.Center;
        public bool WordWrap { get; set; }
        public int Width { get; set; }
        public int Height { get; set; }
        public int PaddingLeft { get; set; }
        public int PaddingRight { get; set; }
        public int PaddingTop { get; set; }
        public int PaddingBottom { get; set; }
        public Color SingleLineColor { get; set; } = SystemColors.ControlDark;
        public bool DividerStyle { get; set; }
        public Size Size { get { RecalcSize(); return DisplayRectangle.Size; } }

        private Font ItemFont => Font ?? (ContainerControl as Control)?.Font ?? SystemFonts.MenuFont;

        /// <summary>Measures text (markup, wrapping at Width when WordWrap), image and padding.</summary>
        public override void RecalcSize()
        {
            Size ts;
            int wrapW = WordWrap && Width > 0 ? Width - PaddingLeft - PaddingRight - (Image?.Width ?? 0) : 0;
            using (var bmp = new Bitmap(1, 1)) using (var g = Graphics.FromImage(bmp))
                ts = TextMarkup.IsMarkup(Text) ? TextMarkup.Render(g, Text, ItemFont, SystemColors.ControlText, Point.Empty, wrapW, false)
                    : TextRenderer.MeasureText(g, Text ?? "", ItemFont, wrapW > 0 ? new Size(wrapW, int.MaxValue) : Size.Empty, wrapW > 0 ? TextFormatFlags.WordBreak : TextFormatFlags.SingleLine);
            int w = Width > 0 ? Width : ts.Width + PaddingLeft + PaddingRight + (Image != null ? Image.Width + 2 : 0) + 2;
            int h = Height > 0 ? Height : Math.Max(ts.Height, Image?.Height ?? 0) + PaddingTop + PaddingBottom;
            DisplayRectangle = new Rectangle(DisplayRectangle.Location, new Size(w, h));
        }

        public override void Paint(ItemPaintArgs p)
        {
            if (p?.Graphics == null) return;
            var g = p.Graphics; var r = DisplayRectangle;
            if (!BackColor.IsEmpty && BackColor.A > 0) using (var b = new SolidBrush(BackColor)) g.FillRectangle(b, r);
            var inner = Rectangle.FromLTRB(r.Left + PaddingLeft, r.Top + PaddingTop, r.Right - PaddingRight, r.Bottom - PaddingBottom);
            if (Image != null) { g.DrawImage(Image, inner.X, inner.Y + (inner.Height - Image.Height) / 2, Image.Width, Image.Height); inner = Rectangle.FromLTRB(inner.X + Image.Width + 2, inner.Y, inner.Right, inner.Bottom); }
            var fc = ForeColor.IsEmpty ? (p.ForeColor.IsEmpty ? SystemColors.ControlText : p.ForeColor) : ForeColor;
            if (TextMarkup.IsMarkup(Text)) TextMarkup.Render(g, Text, Font ?? p.Font ?? SystemFonts.MenuFont, fc, inner.Location, WordWrap ? inner.Width : 0, true);
            else
                using (var sf = new StringFormat { Alignment = TextAlignment, LineAlignment = TextLineAlignment, Trimming = StringTrimming.EllipsisCharacter })
                using (var b = new SolidBrush(fc))
                {
                    if (!WordWrap) sf.FormatFlags |= StringFormatFlags.NoWrap;
                    g.DrawString(Text ?? "", Font ?? p.Font ?? SystemFonts.MenuFont, b, inner, sf);
                }
            // Every border type other than None is drawn as one plain line per chosen side, unlike
            // DotNetBar, which draws types such as etched or raised with their own edge effects.
            if (BorderType != eBorderType.None)
                using (var pen = new Pen(BorderColor.IsEmpty ? SingleLineColor : BorderColor))
                {
                    if ((BorderSide & eBorderSide.Top) != 0) g.DrawLine(pen, r.Left, r.Top, r.Right - 1, r.Top);
                    if ((BorderSide & eBorderSide.Bottom) != 0) g.DrawLine(pen, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
                    if ((BorderSide & eBorderSide.Left) != 0) g.DrawLine(pen, r.Left, r.Top, r.Left, r.Bottom - 1);
                    if ((BorderSide & eBorderSide.Right) != 0) g.DrawLine(pen, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
                }
        }

        internal override ToolStripItem CreateMenuEntry()
        {
            var l = new ToolStripLabel(Text) { Image = Image, Enabled = Enabled, ToolTipText = Tooltip, Tag = this };
            if (Font != null) l.Font = Font;
            if (!ForeColor.IsEmpty) l.ForeColor = ForeColor;
            if (!BackColor.IsEmpty) l.BackColor = BackColor;
            l.Click += (s, e) => RaiseClick();
            return l;
        }

        protected override void CopyToItem(BaseItem c)
        {
            base.CopyToItem(c);
            var l = (LabelItem)c;
            l.Image = Image; l.ImagePosition = ImagePosition; l.BorderType = BorderType; l.BorderSide = BorderSide; l.BorderColor = BorderColor; l.BackColor = BackColor;
            l.ForeColor = ForeColor; l.Font = Font; l.TextAlignment = TextAlignment; l.TextLineAlignment = TextLineAlignment; l.WordWrap = WordWrap; l.Width = Width; l.Height = Height;
            l.PaddingLeft = PaddingLeft; l.PaddingRight = PaddingRight; l.PaddingTop = PaddingTop; l.PaddingBottom = PaddingBottom; l.SingleLineColor = SingleLineColor;
        }
    }


    public class ComboBoxItem : HostItem
    {
        private readonly ComboBoxEx _combo = new ComboBoxEx { Width = 120, DropDownStyle = ComboBoxStyle.DropDownList };

        public ComboBoxItem() : this("", "") { }
        public ComboBoxItem(string name) : this(name, "") { }
        public ComboBoxItem(string name, string text) : base(name, text)
        {
            _combo.SelectedIndexChanged += (s, e) => SelectedIndexChanged?.Invoke(this, e);
            _combo.TextChanged += (s, e) => ComboBoxTextChanged?.Invoke(this, e);
            _combo.KeyDown += (s, e) => RaiseKeyDown(e);
            _combo.DropDown += (s, e) => { ComboBoxDropDown?.Invoke(this, e); RaiseExpandChange(); };
        }

        internal override Control HostedControl => _combo;
        public ComboBoxEx ComboBoxEx => _combo;
        public ComboBox.ObjectCollection Items => _combo.Items;
        public int SelectedIndex { get => _combo.SelectedIndex; set => _combo.SelectedIndex = value; }
        public object SelectedItem { get => _combo.SelectedItem; set => _combo.SelectedItem = value; }
        public int ComboWidth { get => _combo.Width; set { _combo.Width = value; Refresh(); } }
        public int DropDownHeight { get => _combo.DropDownHeight; set => _combo.DropDownHeight = value; }
        public int DropDownWidth { get => _combo.DropDownWidth; set => _combo.DropDownWidth = value; }
        public int ItemHeight { get => _combo.ItemHeight; set => _combo.ItemHeight = value; }
        public ComboBoxStyle DropDownStyle { get => _combo.DropDownStyle; set => _combo.DropDownStyle = value; }
        public bool Sorted { get => _combo.Sorted; set => _combo.Sorted = value; }
        /// <summary>
        /// FontCombo is only stored and copied, so the combo box stays empty unless items are
        /// added, unlike DotNetBar, which fills a font combo with the installed fonts.
        /// </summary>
        public bool FontCombo { get; set; }
        public string DisplayMember { get => _combo.DisplayMember; set => _combo.DisplayMember = value; }
        public bool PreventEnterBeep { get; set; }
        public string SelectedText { get => _combo.SelectedText; set => _combo.SelectedText = value; }
        public event EventHandler LostFocus { add => _combo.LostFocus += value; remove => _combo.LostFocus -= value; }
        public bool AlwaysShowCaption { get; set; }
        public string Caption { get; set; }
        /// <summary>The text typed or selected in the combo box.</summary>
        public string ControlText { get => _combo.Text; set => _combo.Text = value; }

        public event EventHandler SelectedIndexChanged, ComboBoxTextChanged, ComboBoxDropDown;

        protected override void CopyToItem(BaseItem c)
        {
            base.CopyToItem(c);
            var b = (ComboBoxItem)c;
            b.DropDownStyle = DropDownStyle; b.ComboWidth = ComboWidth; b.ItemHeight = ItemHeight; b.DropDownHeight = DropDownHeight; b.FontCombo = FontCombo; b.Caption = Caption;
            foreach (var o in Items) b.Items.Add(o is ICloneable cl ? cl.Clone() : o);
            b.SelectedIndex = SelectedIndex;
            b.SelectedIndexChanged = SelectedIndexChanged; b.ComboBoxTextChanged = ComboBoxTextChanged;
        }
    }

    public class TextBoxItem : HostItem
    {
        private readonly TextBoxX _box = new TextBoxX { Width = 100 };

        public TextBoxItem() : this("", "") { }
        public TextBoxItem(string name) : this(name, "") { }
        public TextBoxItem(string name, string text) : base(name, text)
        {
            _box.TextChanged += (s, e) => InputTextChanged?.Invoke(this);
            _box.KeyDown += (s, e) => RaiseKeyDown(e);
            _box.LostFocus += (s, e) => LostFocus?.Invoke(this, e);
            _box.GotFocus += (s, e) => GotFocus?.Invoke(this, e);
        }

        internal override Control HostedControl => _box;
        public TextBoxX TextBox => _box;
        /// <summary>Text typed in the box (Text stays the item's caption).</summary>
        public string ControlText { get => _box.Text; set => _box.Text = value; }
        public int TextBoxWidth { get => _box.Width; set { _box.Width = value; Refresh(); } }
        public int TextBoxHeight { get => _box.Height; set => _box.Height = value; }
        public int MaxLength { get => _box.MaxLength; set => _box.MaxLength = value; }
        public string Caption { get; set; }
        public bool AlwaysShowCaption { get; set; }
        public HorizontalAlignment TextAlign { get => _box.TextAlign; set => _box.TextAlign = value; }

        public event TextBoxItemTextChangedEventHandler InputTextChanged;
        public event EventHandler LostFocus, GotFocus;
        public event KeyPressEventHandler KeyPress { add => _box.KeyPress += value; remove => _box.KeyPress -= value; }

        protected override void CopyToItem(BaseItem c)
        {
            base.CopyToItem(c);
            var t = (TextBoxItem)c;
            t.TextBoxWidth = TextBoxWidth; t.ControlText = ControlText; t.MaxLength = MaxLength; t.Caption = Caption; t.InputTextChanged = InputTextChanged;
        }
    }
    public delegate void TextBoxItemTextChangedEventHandler(object sender);

    public class ControlContainerItem : HostItem
    {
        private Control _control;
        public ControlContainerItem() { }
        public ControlContainerItem(string name) : base(name, "") { }
        public ControlContainerItem(string name, string text) : base(name, text) { }
        public Control Control { get => _control; set { _control = value; Refresh(); } }
        public bool AllowItemResize { get; set; } = true;
        internal override Control HostedControl => _control;
        internal override bool OwnsControl => false;
        protected override void CopyToItem(BaseItem c) { base.CopyToItem(c); ((ControlContainerItem)c).AllowItemResize = AllowItemResize; }
    }

    public class ProgressBarItem : HostItem
    {
        private readonly ProgressBar _bar = new ProgressBar { Width = 100, Height = 16 };
        public ProgressBarItem() { }
        public ProgressBarItem(string name) : base(name, "") { }
        public ProgressBarItem(string name, string text) : base(name, text) { }
        internal override Control HostedControl => _bar;
        public int Minimum { get => _bar.Minimum; set => _bar.Minimum = value; }
        public int Maximum { get => _bar.Maximum; set => _bar.Maximum = value; }
        public int Value { get => _bar.Value; set => _bar.Value = value; }
        public int Step { get => _bar.Step; set => _bar.Step = value; }
        public int Width { get => _bar.Width; set => _bar.Width = value; }
        public int Height { get => _bar.Height; set => _bar.Height = value; }
        public eProgressItemType ProgressType { get => _bar.Style == ProgressBarStyle.Marquee ? eProgressItemType.Marquee : eProgressItemType.Standard; set => _bar.Style = value == eProgressItemType.Marquee ? ProgressBarStyle.Marquee : ProgressBarStyle.Continuous; }
        /// <summary>
        /// ChunkGradientAngle is only stored, and the bar keeps the standard ProgressBar look,
        /// unlike DotNetBar, which fills the chunks with a gradient at that angle.
        /// </summary>
        public float ChunkGradientAngle { get; set; }
        public bool RecentlyUsed { get; set; }
        public void PerformStep() => _bar.PerformStep();
        public void Increment(int v) => _bar.Increment(v);
    }
    public enum eProgressItemType { Standard, Marquee }
}
