/*
 * Chooses the search result template for column and table view models, looking each one up by key
 * from the container's resources.
 */
using System.Windows;
using System.Windows.Controls;
using LanveRel.Abacus.UI.Diagram.Views;
using Prism.Dravovex.ViewModels;

namespace LanveRel.Abacus.UI.Diagram.ViewModels.UIProviders
{
    public class SearchTemplateSelector : DataTemplateSelector
    {
        public static SearchTemplateSelector Instance = new SearchTemplateSelector();

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // A null item, or a container that is not a FrameworkElement, gives no template rather
            // than a cast failure.
            if (item == null || !(container is FrameworkElement)) return null;

            var fe = container as FrameworkElement;
            if (item is ColumnViewModel)
            {
                return (DataTemplate) fe.FindResource("search_column_template");
            }
            
            if (item is TableViewModel)
            {
                return (DataTemplate)fe.FindResource("search_table_template");
            }
            return base.SelectTemplate(item, container);
        }
    }
}
