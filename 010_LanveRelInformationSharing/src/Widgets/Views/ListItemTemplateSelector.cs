/*
 * Chooses a list item's DataTemplate from resources reachable from the container: empty_template
 * for items that are not an AssignedValue, set_template for a Set, member_template for an IMember.
 */
using System.Windows.Controls;
using LanveRel.IntelliAppServices.Data;
using System.Windows;
using Prism.Libraries.QuestionComposition.Data.Sets;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.InformationSharing.Widgets.Views
{
    public class ListItemTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// One shared instance usable from any list.
        /// </summary>
        public static ListItemTemplateSelector Instance = new ListItemTemplateSelector();

        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            FrameworkElement parent = container as FrameworkElement;
            AssignedValue assignedValue = item as AssignedValue;

            if (assignedValue == null)
                return (DataTemplate)parent.FindResource("empty_template");
            // Set is checked first, so a value that is both a Set and an IMember gets
            // set_template. Anything else returns null, leaving WPF its default template.
            if (assignedValue.Assignable is Set)
                return (DataTemplate)parent.FindResource("set_template");
            else if (assignedValue.Assignable is IMember)
                return (DataTemplate)parent.FindResource("member_template");
            return null;
        }
    }
}
