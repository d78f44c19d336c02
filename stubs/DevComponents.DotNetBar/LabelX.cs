// Stand-in for DevComponents DotNetBar: LabelX label control.
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class LabelX : Label
    {
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public eBorderSide BorderSide { get; set; }
        public eBorderType BorderType { get; set; }
        /// <summary>
        /// AntiAlias and Style are only stored, and the text is drawn by the base Label, unlike
        /// DotNetBar, where AntiAlias and Style change how LabelX renders.
        /// </summary>
        public bool AntiAlias { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public new StringAlignment TextAlignment { get => TextAlign == System.Drawing.ContentAlignment.MiddleCenter ? StringAlignment.Center : TextAlign == System.Drawing.ContentAlignment.MiddleRight ? StringAlignment.Far : StringAlignment.Near; set => TextAlign = value == StringAlignment.Center ? System.Drawing.ContentAlignment.MiddleCenter : value == StringAlignment.Far ? System.Drawing.ContentAlignment.MiddleRight : System.Drawing.ContentAlignment.MiddleLeft; }
        public Color SingleLineColor { get; set; } = SystemColors.ControlDark;
        public bool WordWrap { get => !AutoSize; set { if (value) AutoSize = false; } }
        /// <summary>
        /// TextLineAlignment is only stored, and TextAlignment always sets a Middle alignment, so
        /// the text stays vertically centred, unlike DotNetBar, where this property sets the
        /// vertical alignment.
        /// </summary>
        public StringAlignment TextLineAlignment { get; set; } = StringAlignment.Center;
        public int PaddingLeft { get => Padding.Left; set => Padding = new Padding(value, Padding.Top, Padding.Right, Padding.Bottom); }
        public int PaddingRight { get => Padding.Right; set => Padding = new Padding(Padding.Left, Padding.Top, value, Padding.Bottom); }
        public int PaddingTop { get => Padding.Top; set => Padding = new Padding(Padding.Left, value, Padding.Right, Padding.Bottom); }
        public int PaddingBottom { get => Padding.Bottom; set => Padding = new Padding(Padding.Left, Padding.Top, Padding.Right, value); }

        protected override void OnPaint(PaintEventArgs e)
        {
            BackgroundStyle.Paint(e.Graphics, ClientRectangle);
            base.OnPaint(e);
            if (BorderType == eBorderType.None || BorderSide == eBorderSide.None) return;
            var r = ClientRectangle;
            using (var p = new Pen(SingleLineColor))
            {
                if ((BorderSide & eBorderSide.Top) != 0) e.Graphics.DrawLine(p, r.Left, r.Top, r.Right - 1, r.Top);
                if ((BorderSide & eBorderSide.Bottom) != 0) e.Graphics.DrawLine(p, r.Left, r.Bottom - 1, r.Right - 1, r.Bottom - 1);
                if ((BorderSide & eBorderSide.Left) != 0) e.Graphics.DrawLine(p, r.Left, r.Top, r.Left, r.Bottom - 1);
                if ((BorderSide & eBorderSide.Right) != 0) e.Graphics.DrawLine(p, r.Right - 1, r.Top, r.Right - 1, r.Bottom - 1);
            }
        }
    }
}
