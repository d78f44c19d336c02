/*
 * Chooses tree item templates by data type. A view gets the "hViewDataTemplate" resource and a
 * table gets "hTableDataTemplate", each found by a resource lookup starting at the container. Any
 * other item falls back to the base selector, which returns null.
 */
namespace LanveRel.Abacus.UI.Browser.Controls.Handlers
{
    using System.Windows;
    using System.Windows.Controls;

    using LanveRel.Abacus.UI.Browser.Data;

    /// <summary>
    /// // Template selector for Treeview
    /// </summary>
    internal class HierarchyDataTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var uiElem = container as FrameworkElement;

            if (item is AvailableView)
                return uiElem.FindResource("hViewDataTemplate") as DataTemplate;

            if (item is AvailableTable)
                return uiElem.FindResource("hTableDataTemplate") as DataTemplate;

            return base.SelectTemplate(item, container);
        }
    }
}
