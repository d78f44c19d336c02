// Stand-in for DevComponents DotNetBar: DotNetBarManager (global items, bars, context menus, shortcuts) and ContextMenuBar.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class DotNetBarManager : Component, ISupportInitialize
    {
        private Form _form;
        private readonly BaseItem _items = new GenericItemContainer(), _menus = new GenericItemContainer();

        public DotNetBarManager() { _items._owner = this; _menus._owner = this; Bars = new Bars(this); }
        public DotNetBarManager(IContainer container) : this() { container?.Add(this); }

        public Bars Bars { get; }
        /// <summary>Items registered with the manager (customization catalogue).</summary>
        public SubItemsCollection Items => _items.SubItems;
        public SubItemsCollection ContextMenus => _menus.SubItems;
        /// <summary>
        /// Style, the color scheme, the dock sites, the image lists and the menu and tooltip
        /// options are only stored by this class, which neither docks bars nor repaints by them,
        /// unlike DotNetBar, whose manager applies them.
        /// </summary>
        public eDotNetBarStyle Style { get; set; } = eDotNetBarStyle.Office2007;
        public bool Enabled { get; set; } = true;
        public bool ShowToolTips { get; set; } = true;
        public bool ShowShortcutKeysInToolTips { get; set; }
        public bool AlwaysShowFullMenus { get; set; } = true;
        public bool UseGlobalColorScheme { get; set; }
        public bool UseHook { get; set; }
        public bool ThemeAware { get; set; }
        public eMenuDropShadow MenuDropShadow { get; set; }
        public ePopupAnimation PopupAnimation { get; set; }
        public ColorScheme ColorScheme { get; set; } = new ColorScheme();
        public DockSite TopDockSite { get; set; }
        public DockSite BottomDockSite { get; set; }
        public DockSite LeftDockSite { get; set; }
        public DockSite RightDockSite { get; set; }
        public DockSite FillDockSite { get; set; }
        public DockSite ToolbarTopDockSite { get; set; }
        public DockSite ToolbarBottomDockSite { get; set; }
        public DockSite ToolbarLeftDockSite { get; set; }
        public DockSite ToolbarRightDockSite { get; set; }
        public ImageList Images { get; set; }
        public ImageList ImagesMedium { get; set; }
        public ImageList ImagesLarge { get; set; }
        public string DefinitionName { get; set; }
        public bool IsDisposed { get; private set; }
        public bool AllowUserBarCustomize { get; set; }
        public bool AlwaysDisplayKeyAccelerators { get; set; }
        public bool DispatchShortcuts { get; set; }
        public bool EnableFullSizeDock { get; set; }
        public bool HideMdiSystemMenu { get; set; }
        public bool IgnoreF10Key { get; set; }
        public bool MdiSystemItemVisible { get; set; }
        public bool ShowCustomizeContextMenu { get; set; }
        public string LicenseKey { get; set; }
        public Control ParentUserControl { get; set; }
        /// <summary>Shortcuts left to the focused text control instead of running an item.</summary>
        public ShortcutsCollection AutoDispatchShortcuts { get; } = new ShortcutsCollection();
        public delegate void PopupOpenEventHandler(object sender, PopupOpenEventArgs e);

        /// <summary>Form whose keys run item shortcuts.</summary>
        public Form ParentForm
        {
            get => _form;
            set
            {
                if (_form != null) _form.KeyDown -= FormKeyDown;
                _form = value;
                if (_form != null) { _form.KeyPreview = true; _form.KeyDown += FormKeyDown; }
            }
        }

        public event EventHandler ItemClick, ItemTextChanged, MouseEnter, MouseLeave, PopupClose, PopupContainerLoad, PopupContainerUnload;
        public event PopupOpenEventHandler PopupOpen;

        internal void InvokeItemClick(BaseItem item) => ItemClick?.Invoke(item, EventArgs.Empty);

        private void FormKeyDown(object sender, KeyEventArgs e)
        {
            if (!Enabled) return;
            var item = FindShortcut((eShortcut)e.KeyData);
            if (item == null) return;
            if (AutoDispatchShortcuts.Contains((eShortcut)e.KeyData) && (_form.ActiveControl is TextBoxBase || _form.ActiveControl is ComboBox)) return;
            item.RaiseClick();
            e.Handled = true;
        }

        /// <summary>The enabled, displayed item (on a bar or context menu) that owns a shortcut.</summary>
        public BaseItem FindShortcut(eShortcut s)
        {
            foreach (var i in AllItems()) if (i.Enabled && i.Visible && i.Shortcuts.Contains(s)) return i;
            return null;
        }

        private IEnumerable<BaseItem> AllItems()
        {
            var roots = new List<BaseItem>();
            foreach (Bar b in Bars) roots.Add(b.RootItem);
            roots.Add(_menus); roots.Add(_items);
            foreach (var r in roots) foreach (var i in Walk(r)) yield return i;
        }
        private static IEnumerable<BaseItem> Walk(BaseItem root)
        {
            foreach (BaseItem i in root.SubItems) { yield return i; foreach (var j in Walk(i)) yield return j; }
        }

        public BaseItem GetItem(string name) => GetItem(name, false);

        /// <summary>Finds an item by Name (or GlobalName); fullSearch also looks inside sub items.</summary>
        public BaseItem GetItem(string name, bool fullSearch)
        {
            foreach (var i in fullSearch ? AllItems() : Top()) if (i.Name == name || i.GlobalName == name) return i;
            return null;
        }
        private IEnumerable<BaseItem> Top()
        {
            foreach (Bar b in Bars) foreach (BaseItem i in b.Items) yield return i;
            foreach (BaseItem i in ContextMenus) yield return i;
            foreach (BaseItem i in Items) yield return i;
        }

        public ArrayList GetItems(string name) => GetItems(name, null, true);
        public ArrayList GetItems(string name, Type type) => GetItems(name, type, true);
        public ArrayList GetItems(string name, Type type, bool fullSearch)
        {
            var l = new ArrayList();
            foreach (var i in fullSearch ? AllItems() : Top()) if ((i.Name == name || i.GlobalName == name) && (type == null || type.IsInstanceOfType(i))) l.Add(i);
            return l;
        }

        public void RecalcLayout() { foreach (Bar b in Bars) b.RecalcLayout(); }
        public void BeginInit() { }
        public void EndInit() { }

        /// <summary>Shows a context menu item at a screen point.</summary>
        public void ShowPopup(PopupItem item, System.Drawing.Point p) => item.Popup(p);
        internal void RaisePopupOpen(object s, PopupOpenEventArgs e) => PopupOpen?.Invoke(s, e);
        /// <summary>Relays item events to the manager's events (kind: close, container load/unload, text, mouse enter/leave).</summary>
        internal void Relay(object item, string kind)
        {
            var h = kind == "close" ? PopupClose : kind == "load" ? PopupContainerLoad : kind == "unload" ? PopupContainerUnload : kind == "text" ? ItemTextChanged : kind == "enter" ? MouseEnter : MouseLeave;
            h?.Invoke(item, EventArgs.Empty);
        }

        protected override void Dispose(bool disposing) { if (disposing) { ParentForm = null; IsDisposed = true; } base.Dispose(disposing); }
    }

    public class Bars : CollectionBase
    {
        private readonly DotNetBarManager _owner;
        internal Bars(DotNetBarManager owner) { _owner = owner; }
        public Bar this[int i] => (Bar)List[i];
        public Bar this[string name] { get { foreach (Bar b in List) if (b.Name == name) return b; return null; } }
        public int Add(Bar b) => List.Add(b);
        public void Remove(Bar b) => List.Remove(b);
        public bool Contains(Bar b) => List.Contains(b);
        public bool Contains(string name) => this[name] != null;
        public int IndexOf(Bar b) => List.IndexOf(b);
        protected override void OnInsertComplete(int index, object value) => ((Bar)value).Owner = _owner;
        protected override void OnRemoveComplete(int index, object value) => ((Bar)value).Owner = null;
    }

    /// <summary>Holds context menus (popup items) and opens them on right click of the controls they are set on.</summary>
    public class ContextMenuBar : Bar
    {
        private readonly Dictionary<Control, BaseItem> _map = new Dictionary<Control, BaseItem>();
        public ContextMenuBar() { Visible = false; Dock = DockStyle.None; }
        public ContextMenuBar(IContainer container) : this() { }

        public void SetContextMenuEx(Control control, BaseItem item)
        {
            if (_map.ContainsKey(control)) { control.MouseUp -= ControlMouseUp; _map.Remove(control); }
            if (item == null) return;
            _map[control] = item;
            control.MouseUp += ControlMouseUp;
        }
        /// <summary>Finds a context menu (top level item) by name.</summary>
        public BaseItem GetItem(string name) { foreach (BaseItem i in Items) if (i.Name == name || i.GlobalName == name) return i; return null; }
        public BaseItem GetContextMenuEx(Control control) => _map.TryGetValue(control, out var i) ? i : null;

        private void ControlMouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Right && _map.TryGetValue((Control)sender, out var i) && i is PopupItem p) p.Popup(Control.MousePosition);
        }
    }
}
