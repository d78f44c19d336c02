// Stand-in for DevComponents DotNetBar: PopupItem, an item whose sub items open in a popup menu (shown with a WinForms ContextMenuStrip).
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

namespace DevComponents.DotNetBar
{
    public class PopupOpenEventArgs : EventArgs
    {
        public bool Cancel { get; set; }
    }

    public class PopupItem : BaseItem
    {
        private ContextMenuStrip _menu;

        public PopupItem() { }
        public PopupItem(string name) : base(name) { }
        public PopupItem(string name, string text) : base(name, text) { }

        public ePopupType PopupType { get; set; }
        /// <summary>
        /// Popup never reads PopupAnimation, PopupWidth or PopupSide: the menu opens at the given
        /// point with its own size and no animation. The library animates the popup, widens it to
        /// PopupWidth and places it on the chosen side.
        /// </summary>
        public ePopupAnimation PopupAnimation { get; set; }
        public int PopupWidth { get; set; }
        public Font PopupFont { get; set; }
        public ePopupSide PopupSide { get; set; }
        /// <summary>The control shown in a Container popup (set by PopupContainerLoad handlers).</summary>
        public Control PopupContainerControl { get => _popupContainer ?? (PopupType == ePopupType.Container ? (_popupContainer = new PopupContainerControl { Size = new Size(150, 100) }) : null); set => _popupContainer = value; }
        private Control _popupContainer;
        public Control PopupControl => _menu;
        public bool PopupOpened => _menu != null && _menu.Visible;

        public event DotNetBarManager.PopupOpenEventHandler PopupOpen;
        public event EventHandler PopupShowing, PopupClose, PopupFinalized, PopupContainerLoad, PopupContainerUnload;

        public override bool Expanded
        {
            get => PopupOpened;
            set { if (value == PopupOpened) return; if (value) { var c = ContainerControl as Control; Popup(c == null ? Cursor.Position : c.PointToScreen(new Point(DisplayRectangle.Left, DisplayRectangle.Bottom))); } else ClosePopup(); }
        }

        public void Popup(int x, int y) => Popup(new Point(x, y));

        /// <summary>Shows the sub items at a screen point; PopupOpen may cancel.</summary>
        public virtual void Popup(Point p)
        {
            var e = new PopupOpenEventArgs();
            PopupOpen?.Invoke(this, e);
            if (!e.Cancel) Owner?.RaisePopupOpen(this, e);
            if (e.Cancel) return;
            ClosePopup();
            // The sub items open in a plain WinForms ContextMenuStrip built anew on each Popup.
            // The library shows its own styled popup menu instead.
            _menu = new ContextMenuStrip { ShowImageMargin = true };
            if (PopupFont != null) _menu.Font = PopupFont;
            if (PopupType == ePopupType.Container)
            {
                PopupContainerLoad?.Invoke(this, EventArgs.Empty);
                Owner?.Relay(this, "load");
                if (PopupContainerControl != null) _menu.Items.Add(new ToolStripControlHost(PopupContainerControl) { AutoSize = false, Size = PopupContainerControl.Size });
            }
            MenuBuilder.Fill(_menu.Items, SubItems);
            var menu = _menu;
            menu.Closed += (s, a) =>
            {
                if (PopupType == ePopupType.Container) { PopupContainerUnload?.Invoke(this, EventArgs.Empty); Owner?.Relay(this, "unload"); }
                MenuBuilder.Release(menu.Items);
                PopupClose?.Invoke(this, EventArgs.Empty);
                Owner?.Relay(this, "close");
                RaiseExpandChange();
                PopupFinalized?.Invoke(this, EventArgs.Empty);
                if (_menu == menu) _menu = null;
                menu.BeginInvoke(new Action(menu.Dispose));
            };
            PopupShowing?.Invoke(this, EventArgs.Empty);
            if (_menu.Items.Count == 0) { _menu.Dispose(); _menu = null; return; }
            _menu.Show(p);
            RaiseExpandChange();
        }

        public void ClosePopup() { if (_menu != null && _menu.Visible) _menu.Close(); }

        protected override void CopyToItem(BaseItem c)
        {
            base.CopyToItem(c);
            var p = (PopupItem)c;
            p.PopupType = PopupType; p.PopupWidth = PopupWidth; p.PopupFont = PopupFont; p.PopupSide = PopupSide;
            p.PopupOpen = PopupOpen; p.PopupShowing = PopupShowing; p.PopupClose = PopupClose; p.PopupContainerLoad = PopupContainerLoad; p.PopupContainerUnload = PopupContainerUnload;
        }
    }

    public enum ePopupSide { Default, Left, Right, Top, Bottom }

    /// <summary>Turns items into WinForms menu entries whose clicks run the items.</summary>
    internal static class MenuBuilder
    {
        public static void Fill(ToolStripItemCollection target, SubItemsCollection items)
        {
            foreach (BaseItem i in items)
            {
                if (!i.Visible) continue;
                if (i.BeginGroup && target.Count > 0) target.Add(new ToolStripSeparator());
                target.Add(i.CreateMenuEntry());
            }
        }

        /// <summary>Gives hosted controls back to their items before the menu is disposed.</summary>
        public static void Release(ToolStripItemCollection items)
        {
            var all = new ToolStripItem[items.Count];
            items.CopyTo(all, 0);
            foreach (ToolStripItem t in all)
            {
                if (t is ToolStripControlHost h) { items.Remove(h); h.Control?.Parent?.Controls.Remove(h.Control); GC.SuppressFinalize(h); }
                if (t is ToolStripMenuItem m) Release(m.DropDownItems);
            }
        }
    }
}
