/*
 * Defines a context menu item that is never global, collapses its menu when clicked, and carries a
 * caller-supplied tag along with an optional array of further tags and a destination rectangle.
 */
using System.Drawing;

using Prism.Runtime.AES;
using Prism.Runtime.Common.Menus;

/**
 * ElementMenuItem
 *
 * Context menu to handle interaction within an element of the widget designer
 */

namespace LanveRel.InformationSharing.Views
{
    public class ElementMenuItem : PrismContextMenuItem
    {
        public ElementMenuItem(string caption, Image img, string key, 
                                object tag)
            : base(caption, img, key)
        {
            base.GlobalItem = false;

            base.AutoCollapsOnClick = true;
            this.Tag = tag;
        }

        private object[] _tags;

        public object[] Tags
        {
            get { return _tags; }
            set { _tags = value; }
        }

        /// <summary>
        /// Starts at position (int.MinValue, int.MinValue) with zero width and height until a
        /// caller assigns DestRectangle.
        /// </summary>
        private Rectangle _destRec = new Rectangle(int.MinValue, int.MinValue, 0, 0);

        public Rectangle DestRectangle
        {
            get { return _destRec; }
            set { _destRec = value; }
        }
    }
}
