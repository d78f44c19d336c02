/*
 * Tooltip template selector that passes every choice to the base DataTemplateSelector, which
 * returns null.
 */
using System.Windows;
using System.Windows.Controls;

namespace LanveRel.InformationSharing.Views.DatasourceReplacement
{
    public class TooltipContentSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            return base.SelectTemplate(item, container);
        }
    }
}
