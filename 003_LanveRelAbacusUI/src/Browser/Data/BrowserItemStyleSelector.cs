/*
 * Picks a browser tree item's container style by the item's runtime type, looking servers and
 * clouds up by resource key from the container; other items get none.
 */
using System.Windows;
using System.Windows.Controls;


namespace LanveRel.Abacus.UI.Browser.Data
{
    public class BrowserItemStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // A null container gives null and returns below; a container that is not a
            // FrameworkElement throws here.
            var itemContainer = (FrameworkElement)container;
            if (itemContainer == null)
            {
                return null;
            }

            if (item is AvailableServer)
            {
                return (Style)itemContainer.FindResource("serverItem_style");
            }
            else if (item is AvailableCloud)
            {
                return (Style)itemContainer.FindResource("cloudItem_style");
            }

            return null;
        }

        /// <summary>
        /// Instance
        /// </summary>
        public static readonly BrowserItemStyleSelector Instance = new BrowserItemStyleSelector();
    }
}
