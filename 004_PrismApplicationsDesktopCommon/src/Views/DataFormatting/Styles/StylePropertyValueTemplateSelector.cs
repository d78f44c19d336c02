/*
 * StylePropertyValueTemplateSelector adds nothing to the base DataTemplateSelector.
 * ItemStyleSelector chooses a container style by view-model type: property items and group items
 * each get a style looked up by key, and anything else gets no style.
 */
using System.Windows;
using System.Windows.Controls;
using LanveRel.InformationSharing.ViewModels.DataFormatting;

namespace Prism.Applications.Desktop.Common.Views.DataFormatting.Styles
{
    class StylePropertyValueTemplateSelector : DataTemplateSelector
    {
        public StylePropertyValueTemplateSelector()
        {

        }

        public static StylePropertyValueTemplateSelector Instance = new StylePropertyValueTemplateSelector();
    }

    public class ItemStyleSelector : StyleSelector
    {
        public override Style SelectStyle(object item, DependencyObject container)
        {
            // A container that is not a FrameworkElement makes this cast throw. A null container
            // passes the cast and leads to null.
            var element = (FrameworkElement)container;
            if (element == null)
                return null;

            // FindResource throws if the key is not found in the element's resource scope.
            if (item is PropertyVM)
                return (Style)element.FindResource("stylePropertyItem_style");

            else if (item is PropertiesGroupVM)
                return (Style)element.FindResource("groupItem_style");

            return null;
        }

        public static readonly ItemStyleSelector Instance = new ItemStyleSelector();
    }
}
