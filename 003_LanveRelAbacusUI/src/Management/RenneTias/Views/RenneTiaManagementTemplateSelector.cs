/*
 * Picks the detailed template for the selected list row and the short one for every other row.
 */
using System.Windows;
using System.Windows.Controls;
using LanveRel.Abacus.UI.Browser.Data;

namespace LanveRel.Abacus.UI.Management.RenneTias.Views
{
    public class RenneTiaManagementTemplateSelector : DataTemplateSelector
    {
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            // Returns null, meaning no template, when the item, the container or its ListViewItem
            // is missing. FindResource throws if a key cannot be found.
            if (item == null) return null;

            var e = container as FrameworkElement;
            if (e == null) return null;

            var p = e.TemplatedParent as ListViewItem;

            if (p == null) return null;

            if (p.IsSelected )
                return e.FindResource("DataTemplateAvailableCloudDetailed") as DataTemplate;
           
            return e.FindResource("DataTemplateAvailableCloudShort") as DataTemplate;
        }
    }
}
