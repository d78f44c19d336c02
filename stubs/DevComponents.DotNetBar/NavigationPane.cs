// Stand-in for DevComponents DotNetBar: NavigationPane (Outlook-style buttons switching panels) with NavigationBar and NavigationPanePanel.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class NavigationPanePanel : PanelEx
    {
        public BaseItem ParentItem { get; set; }
    }

    public class PanelChangingEventArgs : EventArgs
    {
        public PanelChangingEventArgs(NavigationPanePanel oldPanel, NavigationPanePanel newPanel) { OldPanel = oldPanel; NewPanel = newPanel; }
        public NavigationPanePanel OldPanel { get; }
        public NavigationPanePanel NewPanel { get; }
        public bool Cancel { get; set; }
    }
    public delegate void PanelChangingEventHandler(object sender, PanelChangingEventArgs e);

    public class PanelPopupEventArgs : EventArgs
    {
        public PanelPopupEventArgs(Rectangle bounds) { PopupBounds = bounds; }
        public Rectangle PopupBounds { get; set; }
        public bool Cancel { get; set; }
    }
    public delegate void PanelPopupEventHandler(object sender, PanelPopupEventArgs e);

    /// <summary>The stacked buttons at the bottom of a NavigationPane.</summary>
    public class NavigationBar : ItemControl
    {
        public NavigationBar() { LayoutOrientation = eOrientation.Vertical; Dock = DockStyle.Bottom; }
        public eRenderMode RenderMode { get; set; }
        public bool ThemeAware { get; set; }
        public bool SplitterVisible { get; set; }
        public bool SummaryLineVisible { get; set; }
        public Rendering.BaseRenderer Renderer { get; set; }
    }

    public class NavigationPane : Panel
    {
        private bool _expanded = true;
        private int _expandedWidth;

        public NavigationPane()
        {
            // The title panel is created but never added to Controls, so the pane shows no title
            // bar, unlike DotNetBar, which shows the selected panel's title at the top.
            TitlePanel = new PanelEx { Dock = DockStyle.Top, Height = 24 };
            NavigationBar = new NavigationBar();
            Controls.Add(NavigationBar);
            ItemsWatch();
        }

        public PanelEx TitlePanel { get; }
        public NavigationBar NavigationBar { get; }
        public SubItemsCollection Items => NavigationBar.Items;
        public int NavigationBarHeight { get => NavigationBar.Height; set => NavigationBar.Height = value; }
        /// <summary>
        /// These Configure flags are only stored, and no configure menu is built, unlike DotNetBar,
        /// which shows or hides the matching buttons and menu entries.
        /// </summary>
        public bool ConfigureAddRemoveVisible { get; set; }
        public bool ConfigureItemVisible { get; set; }
        public bool ConfigureNavOptionsVisible { get; set; }
        public bool ConfigureShowHideVisible { get; set; }
        /// <summary>
        /// AnimationTime is only stored, and Expanded resizes the pane at once, unlike DotNetBar,
        /// which animates the change over this time.
        /// </summary>
        public int AnimationTime { get; set; }
        public int ItemPaddingBottom { get; set; }
        public int ItemPaddingTop { get; set; }
        public bool CanCollapse { get; set; }
        public eDotNetBarStyle Style { get; set; }
        public Size ImageSizeSummaryLine { get; set; }
        public eTitleButtonAlignment TitleButtonAlignment { get; set; }
        public NavigationPanePanel SelectedPanel { get; private set; }
        /// <summary>Width of the pane when expanded (kept while collapsed).</summary>
        public int ExpandedSize => _expanded ? Width : _expandedWidth;
        public void RecalcLayout() { NavigationBar.RecalcLayout(); PerformLayout(); }

        public event PanelPopupEventHandler BeforePanelPopup;
        public event PanelChangingEventHandler PanelChanging;
        public event ExpandChangeEventHandler ExpandedChanged;

        /// <summary>Collapsed, the pane shrinks to a strip; expanding restores its width.</summary>
        public bool Expanded
        {
            get => _expanded;
            set
            {
                if (value == _expanded || (!value && !CanCollapse)) return;
                _expanded = value;
                if (!value) { _expandedWidth = Width; Width = 32; } else if (_expandedWidth > 0) Width = _expandedWidth;
                if (SelectedPanel != null) SelectedPanel.Visible = value;
                ExpandedChanged?.Invoke(this, new ExpandedChangeEventArgs(eEventSource.Code, value));
            }
        }

        private void ItemsWatch()
        {
            NavigationBar.ItemClicked += item =>
            {
                if (!_expanded)
                {
                    var a = new PanelPopupEventArgs(new Rectangle(PointToScreen(new Point(Width, 0)), new Size(_expandedWidth, Height)));
                    BeforePanelPopup?.Invoke(this, a);
                    if (a.Cancel) { SelectPanelOf(item); return; }
                }
                SelectPanelOf(item);
            };
        }

        /// <summary>Shows the panel whose ParentItem is the clicked button (PanelChanging may cancel).</summary>
        private void SelectPanelOf(BaseItem item)
        {
            NavigationPanePanel target = null;
            foreach (Control c in Controls) if (c is NavigationPanePanel p && p.ParentItem == item) target = p;
            if (target == null || target == SelectedPanel) return;
            var a = new PanelChangingEventArgs(SelectedPanel, target);
            PanelChanging?.Invoke(this, a);
            if (a.Cancel) return;
            if (SelectedPanel != null) SelectedPanel.Visible = false;
            SelectedPanel = target;
            target.Visible = _expanded;
            target.BringToFront();
            if (item is ButtonItem b) b.Checked = true;
            TitlePanel.Text = item.Text;
        }
    }
}
