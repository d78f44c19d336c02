// Stand-in for DevComponents DotNetBar: the control base that lays out, paints and clicks a list of items (used by Bar, ItemPanel, ItemContainer).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class ItemControl : Control, ISupportInitialize
    {
        private readonly BaseItem _root;
        private BaseItem _hot, _pressed;

        public ItemControl() : this(null) { }
        internal ItemControl(BaseItem root)
        {
            _root = root ?? new GenericItemContainer();
            _root.ContainerControl = this;
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public SubItemsCollection Items => _root.SubItems;
        internal BaseItem RootItem => _root;
        /// <summary>
        /// Style and ColorScheme are only stored or handed to items here, and no renderer is chosen
        /// from Style, whereas DotNetBar draws its items with the look of the chosen style.
        /// </summary>
        public virtual eOrientation LayoutOrientation { get; set; } = eOrientation.Horizontal;
        public bool MultiLine { get; set; }
        public int ItemSpacing { get; set; }
        public eDotNetBarStyle Style { get; set; } = eDotNetBarStyle.Office2007;
        public ElementStyle BackgroundStyle { get; } = new ElementStyle();
        public ColorScheme ColorScheme { get; set; } = new ColorScheme();

        public void BeginInit() => SuspendLayout();
        public void EndInit() { ResumeLayout(false); RecalcLayout(); }
        public void RecalcLayout() { PerformLayoutItems(); Invalidate(); }
        public void Refresh(bool _) => RecalcLayout();

        /// <summary>Places every visible item (and its hosted control) one after another.</summary>
        internal Size PerformLayoutItems()
        {
            int x = Padding.Left + 2, y = Padding.Top + 2, lineMax = 0, maxW = 0, maxH = 0;
            bool horiz = LayoutOrientation == eOrientation.Horizontal;
            foreach (BaseItem i in Items)
            {
                var hc = (i as HostItem)?.HostedControl;
                if (!i.Visible) { if (hc != null && hc.Parent == this) hc.Visible = false; continue; }
                i.RecalcSize();
                var s = i.DisplayRectangle.Size;
                if (horiz && i.BeginGroup && x > 2) x += 6; else if (!horiz && i.BeginGroup && y > 2) y += 4;
                if (horiz && MultiLine && x + s.Width > Width - 2 && x > 2) { x = Padding.Left + 2; y += lineMax + ItemSpacing; lineMax = 0; }
                i.DisplayRectangle = new Rectangle(new Point(x, y), s);
                if (hc != null)
                {
                    if (hc.Parent != this) { hc.Parent?.Controls.Remove(hc); Controls.Add(hc); }
                    hc.Bounds = i.DisplayRectangle; hc.Visible = true; hc.Enabled = i.Enabled;
                }
                if (horiz) { x += s.Width + ItemSpacing; lineMax = Math.Max(lineMax, s.Height); } else { y += s.Height + ItemSpacing; lineMax = Math.Max(lineMax, s.Width); }
                maxW = Math.Max(maxW, i.DisplayRectangle.Right); maxH = Math.Max(maxH, i.DisplayRectangle.Bottom);
            }
            if (!horiz && Width > 0) foreach (BaseItem i in Items) if (i.Visible && i.Stretch) i.DisplayRectangle = new Rectangle(i.DisplayRectangle.X, i.DisplayRectangle.Y, Width - 4 - Padding.Horizontal, i.DisplayRectangle.Height);
            return new Size(maxW + 2 + Padding.Right, maxH + 2 + Padding.Bottom);
        }

        public override Size GetPreferredSize(Size proposedSize) => PerformLayoutItems();

        protected override void OnLayout(LayoutEventArgs e) { base.OnLayout(e); PerformLayoutItems(); }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            if (!BackgroundStyle.BackColor.IsEmpty) BackgroundStyle.Paint(e.Graphics, ClientRectangle);
            PerformLayoutItems();
            var args = new ItemPaintArgs(this, this, e.Graphics, ColorScheme) { Hot = _hot, ForeColor = ForeColor, ClipRectangle = e.ClipRectangle };
            foreach (BaseItem i in Items)
            {
                if (!i.Visible) continue;
                if (i.BeginGroup && i != Items[0])
                    using (var p = new Pen(SystemColors.ControlDark))
                        if (LayoutOrientation == eOrientation.Horizontal) e.Graphics.DrawLine(p, i.DisplayRectangle.X - 4, i.DisplayRectangle.Y + 2, i.DisplayRectangle.X - 4, i.DisplayRectangle.Bottom - 2);
                        else e.Graphics.DrawLine(p, i.DisplayRectangle.X + 2, i.DisplayRectangle.Y - 2, i.DisplayRectangle.Right - 2, i.DisplayRectangle.Y - 2);
                i.Paint(args);
            }
            PaintItems?.Invoke(this, e);
        }
        internal event PaintEventHandler PaintItems;
        internal event Action<BaseItem> ItemClicked;

        public BaseItem HitTest(Point p)
        {
            foreach (BaseItem i in Items) if (i.Visible && i.DisplayRectangle.Contains(p)) return i;
            return null;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            var h = HitTest(e.Location);
            if (h != _hot) { _hot?.RaiseHover(false); _hot = h; _hot?.RaiseHover(true); Invalidate(); }
            h?.RaiseMouse(2, e);
        }
        protected override void OnMouseLeave(EventArgs e) { base.OnMouseLeave(e); _hot?.RaiseHover(false); _hot = null; Invalidate(); }
        protected override void OnMouseDown(MouseEventArgs e) { base.OnMouseDown(e); _pressed = HitTest(e.Location); _pressed?.RaiseMouse(0, e); }
        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            var i = HitTest(e.Location);
            i?.RaiseMouse(1, e);
            if (i == null || i != _pressed || e.Button != MouseButtons.Left) return;
            _pressed = null;
            if (i is PopupItem p && ((p.SubItems.Count > 0 && p.ShowSubItems) || p.PopupType == ePopupType.Container) && !(p is ButtonItem b && b.SplitButton && e.X < i.DisplayRectangle.Right - 12))
                p.Popup(PointToScreen(LayoutOrientation == eOrientation.Horizontal ? new Point(i.DisplayRectangle.Left, i.DisplayRectangle.Bottom) : new Point(i.DisplayRectangle.Right, i.DisplayRectangle.Top)));
            else
            {
                i.RaiseClick();
                ItemClicked?.Invoke(i);
                if (i.AutoCollapseOnClick) for (Control c = Parent; c != null; c = c.Parent) if (c is ToolStripDropDown d) { d.Close(); break; }
            }
            Invalidate();
        }
    }

    /// <summary>Invisible root item whose sub items a control shows.</summary>
    public class GenericItemContainer : BaseItem { }
}
