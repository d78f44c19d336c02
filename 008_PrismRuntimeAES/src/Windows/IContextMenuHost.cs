/*
 * Declares a host that shows context menus, finds one by name, reports whether one is visible and
 * closes it.
 */
using System.Drawing;
using System.Windows.Forms;
using Prism.Runtime.Common.Menus;

namespace Prism.Runtime.AES.Windows
{
    public interface IContextMenuHost
    {
        bool IsContextMenuVisible { get; }
        PrismContextMenuItem GetContextMenu(string name);
        void CloseContextMenu();
        /// <summary>
        /// The four overloads show custom items for a control, optionally with an existing menu
        /// name, a position or both.
        /// </summary>
        void ShowContextMenu(PrismCustomContextMenuItems items, Control ctrl, string existingMenu);
        void ShowContextMenu(PrismCustomContextMenuItems items, Control ctrl);
        void ShowContextMenu(PrismCustomContextMenuItems items, Control ctrl, string existingMenu, Point pos);
        void ShowContextMenu(PrismCustomContextMenuItems items, Control ctrl, Point pos);
    }
}
