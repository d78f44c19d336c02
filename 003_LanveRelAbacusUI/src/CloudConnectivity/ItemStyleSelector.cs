using System.Windows;
using System.Windows.Controls;

namespace LanveRel.Abacus.UI.CloudConnectivity
{
    /// <summary>
    /// Abacus diagram item template selector.
    /// </summary>
    public class ItemStyleSelector : StyleSelector
    {
        /// <summary>
        /// Itemstyleselector singleton.
        /// </summary>
        public static readonly ItemStyleSelector Instance = new ItemStyleSelector();

        /// <summary>
        /// Select item style.
        /// </summary>
        /// <param name="item">Item.</param>
        /// <param name="container">Container.</param>
        /// <returns>returns a style</returns>
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // A cast rather than "as" means a container that is not a FrameworkElement throws
            // here; only a null container reaches the check below.
            var element = (FrameworkElement)container;

            if (element == null)
            {
                return null;
            }

            // Items that are neither vmDatabase nor vmTable get no style, leaving the container's
            // default.
            if (item is vmDatabase)
            {
                // FindResource walks up from the container, so both style keys must be defined
                // somewhere above the item in the tree or this throws.
                return (Style)element.FindResource("databaseItem_style");
            }
            else if (item is vmTable)
            {
                return (Style)element.FindResource("tableItem_style");
            }

            return null;
        }
    }
}
