/*
 * A template selector for table-navigator items. A merged-column item gets
 * "mergedColumnItemTemplate" and a table item gets "tableItemTemplate". Both are resolved from the
 * container.
 */
using System.Windows;
using System.Windows.Controls;
using LanveRel.Abacus.UI.Diagram.ViewModels;

namespace LanveRel.Abacus.UI.Diagram.Views.TemplateSelectors
{
    public class TableNavigatorItemTemplateSelector : DataTemplateSelector
    {
        public static readonly TableNavigatorItemTemplateSelector Instance = new TableNavigatorItemTemplateSelector();
        
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if (element == null)
            {
                return null;
            }

            if (item is TableNavigatorMergedColumnViewModel)
            {
                return (DataTemplate) element.FindResource("mergedColumnItemTemplate");
            }

            if (item is TableNavigatorTableViewModel)
            {
                return (DataTemplate) element.FindResource("tableItemTemplate");
            }
            // Any other item, or a container that is not a FrameworkElement, yields null, which
            // leaves WPF to use its default presentation.
            return null;
        }
    }
}
