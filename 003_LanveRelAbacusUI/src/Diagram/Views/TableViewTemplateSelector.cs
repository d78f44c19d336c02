/*
 * A template selector that, for any item, returns the "fullTemplate" resource found from the
 * container. It returns null when the container is not a FrameworkElement.
 */
using System.Windows;
using System.Windows.Controls;
using LanveRel.InformationSourceManager.Abacus.Model;

namespace LanveRel.Abacus.UI.Diagram.Views
{
    public class TableViewTemplateSelector : DataTemplateSelector
    {
        public static readonly TableViewTemplateSelector Instance = new TableViewTemplateSelector();
        
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            if (element == null)
            {
                return null;
            }

            // FindResource throws if no "fullTemplate" resource is reachable from the container.
            return (DataTemplate) element.FindResource("fullTemplate");
        }
    }
}
