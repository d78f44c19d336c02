// Stand-in for DevComponents DotNetBar: Bar (toolbar, menu bar, status bar), ItemPanel and DockSite.
using System;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class Bar : ItemControl
    {
        public Bar() { Dock = DockStyle.Top; }
        public Bar(string text) : this() { Text = text; }

        public DotNetBarManager Owner { get; internal set; }
        public eBarType BarType { get; set; }
        public bool MenuBar { get => BarType == eBarType.MenuBar; set => BarType = value ? eBarType.MenuBar : BarType; }
        public bool Stretch { get; set; }
        /// <summary>
        /// The docking flags here and most options below are only stored, because this stub has no
        /// dragging, floating or tab docking, whereas the real bar uses them to limit where a user
        /// can dock it.
        /// </summary>
        public bool CanHide { get; set; }
        public bool CanUndock { get; set; } = true;
        public bool CanDockLeft { get; set; } = true;
        public bool CanDockRight { get; set; } = true;
        public bool CanDockTop { get; set; } = true;
        public bool CanDockBottom { get; set; } = true;
        public bool CanCustomize { get; set; } = true;
        public eGrabHandleStyle GrabHandleStyle { get; set; }
        public bool RoundCorners { get; set; }
        public bool AlwaysDisplayDockTab { get; set; }
        public bool AntiAlias { get; set; }
        public bool ThemeAware { get; set; }
        public eRenderMode RenderMode { get; set; }
        public int DockLine { get; set; }
        public int DockOffset { get; set; }
        public eDockSide DockSide { get; set; }
        public System.Drawing.Color BackColor2 { get; set; }
        public bool IsMaximized => false;
        public bool AutoHide { get; set; }
        public bool WrapItemsDock { get; set; }
        public bool WrapItemsFloat { get; set; }
        public bool TabNavigation { get; set; }
        public bool AutoSyncBarCaption { get; set; }
        public bool CloseSingleTab { get; set; }
        public bool FadeEffect { get; set; }
        public bool DisplayMoreItemsOnMenu { get; set; }
        public bool IsStatusBar => BarType == eBarType.StatusBar;
        public bool AlwaysDisplayKeyAccelerators { get; set; }
        public bool AutoCreateCaptionMenu { get; set; }
        public bool CanAutoHide { get; set; }
        public bool CanDockTab { get; set; }
        public bool CanReorderTabs { get; set; }
        public bool CustomBar { get; set; }
        public bool SaveLayoutChanges { get; set; }
        public eTabStripAlignment DockTabAlignment { get; set; }
        public eBorderType DockedBorderStyle { get; set; }
        public System.Drawing.Color SingleLineColor { get; set; }
        public Rendering.BaseRenderer Renderer { get; set; }
        public int PaddingLeft { get => Padding.Left; set => Padding = new Padding(value, Padding.Top, Padding.Right, Padding.Bottom); }
        public int PaddingRight { get => Padding.Right; set => Padding = new Padding(Padding.Left, Padding.Top, value, Padding.Bottom); }
        public int PaddingTop { get => Padding.Top; set => Padding = new Padding(Padding.Left, value, Padding.Right, Padding.Bottom); }
        public int PaddingBottom { get => Padding.Bottom; set => Padding = new Padding(Padding.Left, Padding.Top, Padding.Right, value); }

        /// <summary>Fired after the bar painted its items, so callers can draw over them.</summary>
        public event RenderBarEventHandler PostRender;
        /// <summary>Fired before items are painted.</summary>
        public event RenderBarEventHandler PreRender;

        protected override void OnPaint(PaintEventArgs e)
        {
            var pre = new RenderBarEventArgs(this, e.Graphics, ClientRectangle);
            PreRender?.Invoke(this, pre);
            if (!pre.Cancel) base.OnPaint(e);
            PostRender?.Invoke(this, new RenderBarEventArgs(this, e.Graphics, ClientRectangle));
        }

        public override System.Drawing.Size GetPreferredSize(System.Drawing.Size proposedSize)
        {
            var s = base.GetPreferredSize(proposedSize);
            return LayoutOrientation == eOrientation.Horizontal ? new System.Drawing.Size(Math.Max(s.Width, proposedSize.Width), Math.Max(s.Height, 24)) : s;
        }

        protected override void OnLayout(LayoutEventArgs e)
        {
            base.OnLayout(e);
            if ((Dock == DockStyle.Top || Dock == DockStyle.Bottom) && LayoutOrientation == eOrientation.Horizontal)
            { int h = Math.Max(24, PerformLayoutItems().Height); if (Height != h) Height = h; }
        }
    }

    public enum eGrabHandleStyle { None, Single, Double, Office2003 }

    public class RenderBarEventArgs : EventArgs
    {
        public RenderBarEventArgs(Bar bar, System.Drawing.Graphics g, System.Drawing.Rectangle bounds) { Bar = bar; Graphics = g; Bounds = bounds; }
        public Bar Bar { get; }
        public System.Drawing.Graphics Graphics { get; }
        public System.Drawing.Rectangle Bounds { get; }
        public bool Cancel { get; set; }
    }
    public delegate void RenderBarEventHandler(object sender, RenderBarEventArgs e);

    /// <summary>A panel of items (scrolls when they do not fit).</summary>
    public class ItemPanel : ItemControl
    {
        public ItemPanel() { LayoutOrientation = eOrientation.Vertical; AutoScroll = true; ItemClicked += i => ItemClick?.Invoke(i, EventArgs.Empty); }
        public bool AutoScroll { get; set; }
        public string LicenseKey { get; set; }
        /// <summary>Raised with the clicked item as sender.</summary>
        public event EventHandler ItemClick;
    }

    /// <summary>The docking area at one side of a form that holds bars.</summary>
    public class DockSite : Panel
    {
        public DockSite() { }
        public DockSite(DockStyle dock) { Dock = dock; }
        public DotNetBarManager Owner { get; set; }
        public System.Drawing.Color BackColor2 { get; set; }
        public bool NeedsLayout { get; set; }
        public Bar[] Bars { get { var l = new System.Collections.Generic.List<Bar>(); foreach (Control c in Controls) if (c is Bar b) l.Add(b); return l.ToArray(); } }
        public void RecalcLayout() => PerformLayout();
    }
}
