// Stand-in for DevComponents DotNetBar: the Controls namespace input controls (ComboBoxEx, TextBoxX, CheckBoxX, DataGridViewX, GroupPanel).
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar.Controls
{
    public class ComboBoxEx : ComboBox
    {
        public eDotNetBarStyle Style { get; set; }
        /// <summary>
        /// Only stored and never drawn here, unlike DotNetBar, which shows the watermark text while
        /// the box is empty.
        /// </summary>
        public string WatermarkText { get; set; }
        public bool DisableInternalDrawing { get; set; }
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
    }

    public class TextBoxX : TextBox
    {
        public ElementStyle Border { get; } = new ElementStyle();
        /// <summary>
        /// As in ComboBoxEx, the watermark is only stored here and never drawn, unlike DotNetBar.
        /// </summary>
        public string WatermarkText { get; set; }
        public Color WatermarkColor { get; set; }
    }

    public class CheckBoxX : CheckBox
    {
        public eDotNetBarStyle Style { get; set; }
        /// <summary>
        /// Setting RadioButton only stores the value, and the control still draws and toggles as a
        /// check box, unlike DotNetBar, where this style draws a radio button.
        /// </summary>
        public eCheckBoxStyle CheckBoxStyle { get => Appearance == Appearance.Button ? eCheckBoxStyle.RadioButton : _style; set => _style = value; }
        private eCheckBoxStyle _style;
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public Color TextColor { get => ForeColor; set => ForeColor = value.IsEmpty ? SystemColors.ControlText : value; }
    }
    public enum eCheckBoxStyle { CheckBox, RadioButton }

    public class DataGridViewX : DataGridView
    {
        public bool HighlightSelectedColumnHeaders { get; set; }
        public bool SelectAllSignVisible { get; set; }
        public bool PaintEnhancedSelection { get; set; }
    }

    /// <summary>A panel with a caption over its border.</summary>
    public class GroupPanel : Panel
    {
        public eDotNetBarStyle ColorSchemeStyle { get; set; }
        public Color CanvasColor { get; set; }
        public bool DrawTitleBox { get; set; } = true;
        public ElementStyle Style { get; } = new ElementStyle();
        public ElementStyle StyleMouseDown { get; } = new ElementStyle();
        public ElementStyle StyleMouseOver { get; } = new ElementStyle();
        public ElementStyle TitleStyle { get; } = new ElementStyle();
        public GroupPanel() { SetStyle(ControlStyles.ResizeRedraw | ControlStyles.OptimizedDoubleBuffer, true); Padding = new Padding(4, 18, 4, 4); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            var f = TitleStyle.Font ?? Font;
            int th = string.IsNullOrEmpty(Text) ? 0 : TextRenderer.MeasureText(Text, f).Height;
            var r = new Rectangle(0, th / 2, Width - 1, Height - 1 - th / 2);
            Style.Paint(e.Graphics, Rectangle.Inflate(r, 0, 0));
            using (var p = new Pen(Style.BorderColor.IsEmpty ? SystemColors.ControlDark : Style.BorderColor)) e.Graphics.DrawRectangle(p, r);
            if (th == 0) return;
            var ts = TextRenderer.MeasureText(Text, f);
            var tr = new Rectangle(8, 0, ts.Width + 4, ts.Height);
            using (var b = new SolidBrush(BackColor)) e.Graphics.FillRectangle(b, tr);
            TextRenderer.DrawText(e.Graphics, Text, f, tr, TitleStyle.TextColor.IsEmpty ? ForeColor : TitleStyle.TextColor);
        }
        protected override void OnTextChanged(System.EventArgs e) { base.OnTextChanged(e); Invalidate(); }
    }
}
