// Stand-in for DevComponents DotNetBar: TabStrip control with TabItem tabs, tab color scheme and tab events.
using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class TabItem : System.ComponentModel.Component
    {
        private string _text = "";
        public TabItem() { }
        public TabItem(System.ComponentModel.IContainer c) { c?.Add(this); }
        public string Name { get; set; }
        public string Text { get => _text; set { _text = value ?? ""; Parent?.Invalidate(); } }
        /// <summary>
        /// The TabStrip in this stub never shows Tooltip when the mouse rests on a tab, whereas the
        /// library pops it up.
        /// </summary>
        public string Tooltip { get; set; }
        public object Tag { get; set; }
        public Image Image { get; set; }
        public Icon Icon { get; set; }
        public bool Visible { get; set; } = true;
        public Color BackColor { get; set; }
        public Color BackColor2 { get; set; }
        public int BackColorGradientAngle { get; set; } = 90;
        public Color TextColor { get; set; }
        public bool CloseButtonVisible { get; set; } = true;
        public Control AttachedControl { get; set; }
        public Rectangle DisplayRectangle { get; internal set; }
        public TabStrip Parent { get; internal set; }
        public bool IsSelected => Parent != null && Parent.SelectedTab == this;
    }

    public class TabsCollection : CollectionBase
    {
        private readonly TabStrip _owner;
        internal TabsCollection(TabStrip owner) { _owner = owner; }
        public TabItem this[int i] => (TabItem)List[i];
        public TabItem this[string name] { get { foreach (TabItem t in List) if (t.Name == name) return t; return null; } }
        public int Add(TabItem t) => List.Add(t);
        public void Insert(int i, TabItem t) => List.Insert(i, t);
        public void Remove(TabItem t) { if (List.Contains(t)) List.Remove(t); }
        public bool Contains(TabItem t) => List.Contains(t);
        public bool Contains(string name) => this[name] != null;
        public int IndexOf(TabItem t) => List.IndexOf(t);
        internal void Move(int from, int to) { var t = List[from]; InnerList.RemoveAt(from); InnerList.Insert(to, t); }
        protected override void OnInsertComplete(int index, object value) { ((TabItem)value).Parent = _owner; _owner.OnTabsChanged(); }
        protected override void OnRemoveComplete(int index, object value) { ((TabItem)value).Parent = null; _owner.OnTabRemoved((TabItem)value); }
        protected override void OnClearComplete() => _owner.OnTabRemoved(null);
    }

    public class TabColorScheme
    {
        public TabColorScheme() { }
        /// <summary>
        /// The style argument is ignored, so every scheme starts from the same system colours. The
        /// library's constructor fills the scheme with the colours of the given tab style.
        /// </summary>
        public TabColorScheme(eTabStripStyle style) { }
        public Color TabBackground { get; set; } = SystemColors.Control;
        public Color TabBackground2 { get; set; }
        public Color TabPanelBackground { get; set; }
        public Color TabPanelBackground2 { get; set; }
        public Color TabPanelBorder { get; set; }
        public Color TabBorder { get; set; }
        public Color TabItemBackground { get; set; } = SystemColors.Control;
        public Color TabItemBackground2 { get; set; }
        public Color TabItemBorder { get; set; } = SystemColors.ControlDark;
        public Color TabItemBorderDark { get; set; }
        public Color TabItemBorderLight { get; set; }
        public Color TabItemText { get; set; } = SystemColors.ControlText;
        public Color TabItemHotBackground { get; set; } = Color.FromArgb(255, 231, 162);
        public Color TabItemHotBackground2 { get; set; }
        public Color TabItemHotBorder { get; set; }
        public Color TabItemHotBorderDark { get; set; }
        public Color TabItemHotBorderLight { get; set; }
        public Color TabItemHotText { get; set; }
        public Color TabItemSelectedBackground { get; set; } = SystemColors.Window;
        public Color TabItemSelectedBackground2 { get; set; }
        public Color TabItemSelectedBorder { get; set; }
        public Color TabItemSelectedBorderDark { get; set; }
        public Color TabItemSelectedBorderLight { get; set; }
        public Color TabItemSelectedText { get; set; }
        public Color TabItemSeparator { get; set; }
        public Color TabItemSeparatorShade { get; set; }
    }

    public enum eTabChangeSource { Unknown, Code, Keyboard, Mouse }

    public class TabStripTabChangingEventArgs : EventArgs
    {
        public TabStripTabChangingEventArgs(TabItem oldTab, TabItem newTab, eTabChangeSource source) { OldTab = oldTab; NewTab = newTab; EventSource = source; }
        public TabItem OldTab { get; }
        public TabItem NewTab { get; }
        public eTabChangeSource EventSource { get; }
        public bool Cancel { get; set; }
    }
    public class TabStripTabChangedEventArgs : EventArgs
    {
        public TabStripTabChangedEventArgs(TabItem oldTab, TabItem newTab, eTabChangeSource source) { OldTab = oldTab; NewTab = newTab; EventSource = source; }
        public TabItem OldTab { get; }
        public TabItem NewTab { get; }
        public eTabChangeSource EventSource { get; }
    }
    public class TabStripTabMovedEventArgs : EventArgs
    {
        public TabStripTabMovedEventArgs(TabItem tab, int oldIndex, int newIndex) { Tab = tab; OldIndex = oldIndex; NewIndex = newIndex; }
        public TabItem Tab { get; }
        public int OldIndex { get; }
        public int NewIndex { get; }
        public bool Cancel { get; set; }
    }
    public class RenderTabItemEventArgs : EventArgs
    {
        public RenderTabItemEventArgs(TabItem tab, Graphics g) { TabItem = tab; Graphics = g; }
        public TabItem TabItem { get; }
        public Graphics Graphics { get; }
        public bool Cancel { get; set; }
    }
    public delegate void RenderTabItemEventHandler(object sender, RenderTabItemEventArgs e);

    public class TabStrip : Control, System.ComponentModel.ISupportInitialize
    {
        public delegate void SelectedTabChangingEventHandler(object sender, TabStripTabChangingEventArgs e);
        public delegate void SelectedTabChangedEventHandler(object sender, TabStripTabChangedEventArgs e);
        public delegate void TabMovedEventHandler(object sender, TabStripTabMovedEventArgs e);

        private TabItem _selected, _hot, _drag;

        public TabStrip()
        {
            Tabs = new TabsCollection(this);
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            Height = 26;
        }

        public TabsCollection Tabs { get; }
        public TabColorScheme ColorScheme { get; set; } = new TabColorScheme();
        public eTabStripStyle Style { get; set; }
        /// <summary>
        /// LayoutTabs only tells Bottom apart from every other value, so Left and Right still lay
        /// the tabs out in a horizontal row. TabLayoutType is never read either, so tabs never wrap
        /// onto extra lines as in the library's multi-line layout.
        /// </summary>
        public eTabStripAlignment TabAlignment { get; set; }
        public eTabLayoutType TabLayoutType { get; set; } = eTabLayoutType.SingleLine;
        public Size FixedTabSize { get; set; }
        public bool CanReorderTabs { get; set; }
        /// <summary>
        /// No close button is drawn or hit-tested for CloseButtonVisible, CloseButtonOnTabsVisible
        /// or CloseButtonOnTabsAlwaysDisplayed. The library shows a close box on the strip or on
        /// each tab.
        /// </summary>
        public bool CloseButtonVisible { get; set; }
        public bool CloseButtonOnTabsVisible { get; set; }
        public bool AutoSelectAttachedControl { get; set; } = true;
        public bool ShowFocusRectangle { get; set; }
        public bool AutoHideSystemBox { get; set; }
        public bool CloseButtonOnTabsAlwaysDisplayed { get; set; }
        public bool MdiAutoHide { get; set; }
        public bool AntiAlias { get; set; }
        public Font SelectedTabFont { get; set; }
        /// <summary>
        /// ImageList is never read, and of a tab's pictures only TabItem.Image is painted. The
        /// library also draws a tab's Icon or an image taken from this list.
        /// </summary>
        public ImageList ImageList { get; set; }
        public int SelectedTabIndex { get => _selected == null ? -1 : Tabs.IndexOf(_selected); set => SelectedTab = value >= 0 && value < Tabs.Count ? Tabs[value] : null; }

        public event SelectedTabChangingEventHandler SelectedTabChanging;
        public event SelectedTabChangedEventHandler SelectedTabChanged;
        public event TabMovedEventHandler TabMoved;
        public event RenderTabItemEventHandler PreRenderTabItem, PostRenderTabItem;

        public TabItem SelectedTab { get => _selected; set => Select(value, eTabChangeSource.Code); }

        private bool Select(TabItem t, eTabChangeSource src)
        {
            if (t == _selected) return true;
            var a = new TabStripTabChangingEventArgs(_selected, t, src);
            SelectedTabChanging?.Invoke(this, a);
            if (a.Cancel) return false;
            var old = _selected; _selected = t;
            if (AutoSelectAttachedControl) { if (old?.AttachedControl != null) old.AttachedControl.Visible = false; if (t?.AttachedControl != null) t.AttachedControl.Visible = true; }
            SelectedTabChanged?.Invoke(this, new TabStripTabChangedEventArgs(old, t, src));
            Invalidate();
            return true;
        }

        internal void OnTabsChanged() { if (_selected == null && Tabs.Count > 0) _selected = Tabs[0]; Invalidate(); }
        internal void OnTabRemoved(TabItem t)
        {
            if (t == null || t == _selected) { var n = Tabs.Count > 0 ? Tabs[0] : null; if (!Select(n, eTabChangeSource.Code)) _selected = n; }
            if (_hot == t) _hot = null;
            Invalidate();
        }

        public void BeginInit() { }
        public void EndInit() => RecalcLayout();
        public void RecalcLayout() { LayoutTabs(); Invalidate(); }

        private void LayoutTabs()
        {
            int x = 2;
            foreach (TabItem t in Tabs)
            {
                if (!t.Visible) { t.DisplayRectangle = Rectangle.Empty; continue; }
                var f = t == _selected && SelectedTabFont != null ? SelectedTabFont : Font;
                int w = FixedTabSize.Width > 0 ? FixedTabSize.Width : TextRenderer.MeasureText(t.Text, f).Width + 16 + (t.Image?.Width ?? 0);
                int h = FixedTabSize.Height > 0 ? Math.Min(FixedTabSize.Height, Height) : Height - 2;
                t.DisplayRectangle = TabAlignment == eTabStripAlignment.Bottom ? new Rectangle(x, 0, w, h) : new Rectangle(x, Height - h, w, h);
                x += w + 1;
            }
        }

        public TabItem HitTest(int x, int y)
        {
            LayoutTabs();
            foreach (TabItem t in Tabs) if (t.Visible && t.DisplayRectangle.Contains(x, y)) return t;
            return null;
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            LayoutTabs();
            var cs = ColorScheme;
            using (var b = new SolidBrush(cs.TabBackground.IsEmpty ? BackColor : cs.TabBackground)) e.Graphics.FillRectangle(b, ClientRectangle);
            foreach (TabItem t in Tabs)
            {
                if (!t.Visible) continue;
                var pre = new RenderTabItemEventArgs(t, e.Graphics);
                PreRenderTabItem?.Invoke(this, pre);
                if (pre.Cancel) continue;
                var r = t.DisplayRectangle;
                bool sel = t == _selected, hot = t == _hot;
                Color c1 = !t.BackColor.IsEmpty ? t.BackColor : sel ? cs.TabItemSelectedBackground : hot ? cs.TabItemHotBackground : cs.TabItemBackground;
                Color c2 = !t.BackColor2.IsEmpty ? t.BackColor2 : sel ? cs.TabItemSelectedBackground2 : hot ? cs.TabItemHotBackground2 : cs.TabItemBackground2;
                if (r.Width > 0 && r.Height > 0)
                    using (Brush b = c2.IsEmpty ? (Brush)new SolidBrush(c1) : new LinearGradientBrush(r, c1, c2, t.BackColorGradientAngle)) e.Graphics.FillRectangle(b, r);
                var bc = sel ? cs.TabItemSelectedBorder : hot ? cs.TabItemHotBorder : cs.TabItemBorder;
                if (!bc.IsEmpty && bc.A > 0) using (var p = new Pen(bc)) e.Graphics.DrawRectangle(p, r.X, r.Y, r.Width - 1, r.Height - 1);
                var tc = !t.TextColor.IsEmpty ? t.TextColor : sel && !cs.TabItemSelectedText.IsEmpty ? cs.TabItemSelectedText : hot && !cs.TabItemHotText.IsEmpty ? cs.TabItemHotText : cs.TabItemText;
                var tr = r;
                if (t.Image != null) { e.Graphics.DrawImage(t.Image, r.X + 4, r.Y + (r.Height - t.Image.Height) / 2); tr = Rectangle.FromLTRB(r.X + t.Image.Width + 4, r.Y, r.Right, r.Bottom); }
                TextRenderer.DrawText(e.Graphics, t.Text, sel && SelectedTabFont != null ? SelectedTabFont : Font, tr, tc, TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter | TextFormatFlags.EndEllipsis);
                PostRenderTabItem?.Invoke(this, new RenderTabItemEventArgs(t, e.Graphics));
            }
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            var t = HitTest(e.X, e.Y);
            if (t != null && e.Button == MouseButtons.Left) { Select(t, eTabChangeSource.Mouse); _drag = CanReorderTabs ? t : null; }
            base.OnMouseDown(e);
        }
        protected override void OnMouseMove(MouseEventArgs e)
        {
            var t = HitTest(e.X, e.Y);
            if (t != _hot) { _hot = t; Invalidate(); }
            if (_drag != null && t != null && t != _drag && e.Button == MouseButtons.Left)
            {
                int from = Tabs.IndexOf(_drag), to = Tabs.IndexOf(t);
                var a = new TabStripTabMovedEventArgs(_drag, from, to);
                TabMoved?.Invoke(this, a);
                if (!a.Cancel) { Tabs.Move(from, to); Invalidate(); }
            }
            base.OnMouseMove(e);
        }
        protected override void OnMouseUp(MouseEventArgs e) { _drag = null; base.OnMouseUp(e); }
        protected override void OnMouseLeave(EventArgs e) { _hot = null; Invalidate(); base.OnMouseLeave(e); }
    }
}
