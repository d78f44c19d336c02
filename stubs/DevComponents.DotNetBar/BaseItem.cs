// Stand-in for DevComponents DotNetBar: BaseItem, the item model every bar, menu and container holds.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    /// <summary>
    /// Keeps the item tree, events and owner lookup in memory, but draws with plain GDI (Paint
    /// fills one fixed highlight colour and centres the text) and shows popups through WinForms
    /// menu entries, whereas DotNetBar draws items through its style renderers and opens its own
    /// popup windows.
    /// </summary>
    public class BaseItem : Component
    {
        private string _text = "";
        private bool _visible = true, _enabled = true;
        private Control _container;

        public BaseItem() : this("", "") { }
        public BaseItem(string name) : this(name, "") { }
        public BaseItem(string name, string text) { Name = name; _text = text ?? ""; SubItems = new SubItemsCollection(this); Shortcuts = new ShortcutsCollection(); }

        public string Name { get; set; }
        public virtual string Text { get => _text; set { if (_text == value) return; _text = value ?? ""; OnTextChanged(); TextChanged?.Invoke(this, EventArgs.Empty); Owner?.Relay(this, "text"); Refresh(); } }
        public string Tooltip { get; set; }
        public string GlobalName { get; set; } = "";
        public string Category { get; set; }
        public string Description { get; set; }
        public object Tag { get; set; }
        public bool GlobalItem { get; set; } = true;
        public bool BeginGroup { get; set; }
        public bool AutoCollapseOnClick { get; set; } = true;
        public bool Stretch { get; set; }
        public bool CanCustomize { get; set; } = true;
        public bool ClickAutoRepeat { get; set; }
        public bool ShowSubItems { get; set; } = true;
        public eItemAlignment ItemAlignment { get; set; }
        public virtual eDotNetBarStyle Style { get; set; } = eDotNetBarStyle.Office2007;
        public eMenuVisibility MenuVisibility { get; set; }
        public ShortcutsCollection Shortcuts { get; }
        public SubItemsCollection SubItems { get; }
        public BaseItem Parent { get; internal set; }
        public virtual bool Expanded { get; set; }
        public bool Visible { get => _visible; set { if (_visible == value) return; _visible = value; VisibleChanged?.Invoke(this, EventArgs.Empty); Refresh(); } }
        public virtual bool Enabled { get => _enabled; set { if (_enabled == value) return; _enabled = value; EnabledChanged?.Invoke(this, EventArgs.Empty); Refresh(); } }
        public bool IsDisposed { get; private set; }
        public bool SuspendLayout { get; set; }
        public bool ThemeAware { get; set; }
        public bool Displayed => Visible && (Parent == null || Parent.Displayed);
        public bool Focused => (ContainerControl as Control)?.Focused == true;
        public Rectangle DisplayRectangle { get; set; }
        public Point LeftInternal { get; set; }
        public int WidthInternal { get => DisplayRectangle.Width; set => DisplayRectangle = new Rectangle(DisplayRectangle.X, DisplayRectangle.Y, value, DisplayRectangle.Height); }
        public int HeightInternal { get => DisplayRectangle.Height; set => DisplayRectangle = new Rectangle(DisplayRectangle.X, DisplayRectangle.Y, DisplayRectangle.Width, value); }
        public bool IsOnMenu => Parent is PopupItem p && !(ContainerControl is Bar);
        public int VisibleSubItems { get { int n = 0; foreach (BaseItem i in SubItems) if (i.Visible) n++; return n; } }

        /// <summary>The control that shows the item: set by the hosting control, else taken from the parent.</summary>
        public object ContainerControl { get => _container ?? Parent?.ContainerControl as Control; set => _container = value as Control; }

        public event EventHandler Click, TextChanged, VisibleChanged, EnabledChanged, ExpandChange, MouseEnter, MouseLeave;
        public event MouseEventHandler MouseDown, MouseUp, MouseMove;
        public event KeyEventHandler KeyDown;

        protected virtual void OnTextChanged() { }
        protected virtual void OnClick() { }

        /// <summary>Runs the item's click: its Click handlers, then the owning manager's ItemClick.</summary>
        public virtual void RaiseClick()
        {
            if (!Enabled) return;
            OnClick();
            Click?.Invoke(this, EventArgs.Empty);
            Owner?.InvokeItemClick(this);
        }
        internal void RaiseExpandChange() => ExpandChange?.Invoke(this, EventArgs.Empty);
        internal void RaiseMouse(int kind, MouseEventArgs e) { if (kind == 0) MouseDown?.Invoke(this, e); else if (kind == 1) MouseUp?.Invoke(this, e); else MouseMove?.Invoke(this, e); }
        internal void RaiseHover(bool enter) { if (enter) MouseEnter?.Invoke(this, EventArgs.Empty); else MouseLeave?.Invoke(this, EventArgs.Empty); Owner?.Relay(this, enter ? "enter" : "leave"); }
        internal void RaiseKeyDown(KeyEventArgs e) => KeyDown?.Invoke(this, e);

        /// <summary>The manager the item belongs to, through its top parent's hosting control.</summary>
        public DotNetBarManager Owner
        {
            get
            {
                if (_owner != null) return _owner;
                for (BaseItem i = this; i != null; i = i.Parent)
                    if (i._owner != null) return i._owner;
                    else if (i._container is Bar b && b.Owner != null) return b.Owner;
                return null;
            }
        }
        internal DotNetBarManager _owner;

        public virtual BaseItem Copy()
        {
            var c = (BaseItem)Activator.CreateInstance(GetType());
            CopyToItem(c);
            return c;
        }

        protected virtual void CopyToItem(BaseItem c)
        {
            c.Name = Name; c._text = _text; c.Tooltip = Tooltip; c.GlobalName = GlobalName; c.Category = Category; c.Description = Description;
            c.Tag = Tag; c.GlobalItem = GlobalItem; c.BeginGroup = BeginGroup; c.AutoCollapseOnClick = AutoCollapseOnClick; c.Stretch = Stretch;
            c.ItemAlignment = ItemAlignment; c.Style = Style; c._visible = _visible; c._enabled = _enabled; c.ShowSubItems = ShowSubItems;
            c.Click = Click; c.ExpandChange = ExpandChange;
            foreach (eShortcut s in Shortcuts) c.Shortcuts.Add(s);
            foreach (BaseItem s in SubItems) c.SubItems.Add(s.Copy());
        }

        /// <summary>Measures the item for its host: text plus image and padding.</summary>
        public virtual void RecalcSize()
        {
            var f = (ContainerControl as Control)?.Font ?? SystemFonts.MenuFont;
            Size s = TextRenderer.MeasureText(string.IsNullOrEmpty(Text) ? " " : Text, f);
            DisplayRectangle = new Rectangle(DisplayRectangle.Location, new Size(s.Width + 12, Math.Max(s.Height + 6, 22)));
        }

        public virtual void Paint(ItemPaintArgs p)
        {
            if (p?.Graphics == null) return;
            Rectangle r = DisplayRectangle;
            if (p.Hot == this && Enabled) using (var b = new SolidBrush(Color.FromArgb(255, 231, 162))) p.Graphics.FillRectangle(b, r);
            TextRenderer.DrawText(p.Graphics, Text, p.Font ?? SystemFonts.MenuFont, r, Enabled ? (p.ForeColor.IsEmpty ? SystemColors.ControlText : p.ForeColor) : SystemColors.GrayText,
                TextFormatFlags.VerticalCenter | TextFormatFlags.HorizontalCenter | TextFormatFlags.EndEllipsis);
        }

        /// <summary>The WinForms menu entry that shows this item in a popup; clicking it runs the item.</summary>
        internal virtual ToolStripItem CreateMenuEntry()
        {
            var m = new ToolStripMenuItem(Text) { Enabled = Enabled, ToolTipText = Tooltip, Tag = this };
            m.MouseEnter += (s, e) => RaiseHover(true);
            m.MouseLeave += (s, e) => RaiseHover(false);
            if (SubItems.Count > 0 && ShowSubItems) MenuBuilder.Fill(m.DropDownItems, SubItems);
            else m.Click += (s, e) => RaiseClick();
            return m;
        }

        public void Refresh() => (ContainerControl as Control)?.Invalidate();
        public override string ToString() => Text;

        protected override void Dispose(bool disposing)
        {
            if (disposing && !IsDisposed)
            {
                IsDisposed = true;
                Parent?.SubItems.Remove(this);
                var subs = new BaseItem[SubItems.Count];
                SubItems.CopyTo(subs, 0);
                foreach (var s in subs) s.Dispose();
            }
            base.Dispose(disposing);
        }
    }

    public class ShortcutsCollection : CollectionBase
    {
        public int Add(eShortcut s) => List.Add(s);
        public eShortcut this[int i] => (eShortcut)List[i];
        public bool Contains(eShortcut s) => List.Contains(s);
        public void Remove(eShortcut s) => List.Remove(s);
    }

    /// <summary>Child items of an item; adding sets the child's Parent.</summary>
    public class SubItemsCollection : CollectionBase
    {
        private readonly BaseItem _owner;
        public SubItemsCollection(BaseItem owner) { _owner = owner; }
        public BaseItem this[int index] => (BaseItem)List[index];
        public BaseItem this[string name] { get { int i = IndexOf(name); return i < 0 ? null : this[i]; } }
        public int Add(BaseItem item) => List.Add(item);
        public int Add(BaseItem item, int position) { List.Insert(position, item); return position; }
        public void AddRange(BaseItem[] items) { foreach (var i in items) Add(i); }
        public void Insert(int index, BaseItem item) => List.Insert(index, item);
        public void Remove(BaseItem item) { if (List.Contains(item)) List.Remove(item); }
        public void Remove(string name) { int i = IndexOf(name); if (i >= 0) RemoveAt(i); }
        public bool Contains(BaseItem item) => List.Contains(item);
        public bool Contains(string name) => IndexOf(name) >= 0;
        public int IndexOf(BaseItem item) => List.IndexOf(item);
        public int IndexOf(string name) { for (int i = 0; i < Count; i++) if (this[i].Name == name) return i; return -1; }
        public void CopyTo(BaseItem[] array, int index) => List.CopyTo(array, index);
        protected override void OnInsertComplete(int index, object value) { ((BaseItem)value).Parent = _owner; _owner?.Refresh(); }
        protected override void OnRemoveComplete(int index, object value) { var b = (BaseItem)value; if (b.Parent == _owner) b.Parent = null; _owner?.Refresh(); }
        protected override void OnClearComplete() => _owner?.Refresh();
        protected override void OnClear() { foreach (BaseItem b in List) if (b.Parent == _owner) b.Parent = null; }
    }

    public class ItemPaintArgs
    {
        public ItemPaintArgs(object owner, Control control, Graphics g, object colorScheme) { Owner = owner; ContainerControl = control; Graphics = g; Colors = colorScheme as ColorScheme; Font = control?.Font; }
        public object Owner { get; }
        public Control ContainerControl { get; }
        public Graphics Graphics { get; }
        public ColorScheme Colors { get; }
        public Font Font { get; set; }
        public Color ForeColor { get; set; }
        public BaseItem Hot { get; set; }
        public bool IsOnMenu { get; set; }
        public Rectangle ClipRectangle { get; set; }
    }
}
