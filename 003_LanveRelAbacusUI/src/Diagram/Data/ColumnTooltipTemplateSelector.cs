using System.Windows;
using System.Windows.Controls;

using Prism.Dravovex;

namespace LanveRel.Abacus.UI.Diagram.Data
{
    /// <summary>
    /// Returns the default column tooltip template only when the container sits inside a ToolTip.
    /// Anywhere else it returns null.
    /// </summary>
    public class ColumnTooltipTemplateSelector : DataTemplateSelector
    {
        /// <summary>
        /// Gets the singleton instance of the <see cref="ColumnTooltipTemplateSelector"/> class.
        /// </summary>
        public static readonly ColumnTooltipTemplateSelector Instance = new ColumnTooltipTemplateSelector ();

        /// <summary>
        /// When overridden in a derived class, returns a <see cref="T:System.Windows.DataTemplate"/> based on custom logic.
        /// </summary>
        /// <param name="item">The data object for which to select the template.</param>
        /// <param name="container">gets the container inside our tooltip we are in.</param>
        /// <returns>
        /// Returns a <see cref="T:System.Windows.DataTemplate"/> or null. The default value is null.
        /// </returns>
        public override DataTemplate SelectTemplate (object item, DependencyObject container)
        {
            FrameworkElement element = container as FrameworkElement;
            ToolTip tt = DependencyTools.FindAncestor<ToolTip> (container);
            if (tt == null)
                return null;

            // This assumes the container is a FrameworkElement, and the resource is looked up from
            // that element.
            return (DataTemplate)element.FindResource ("defaultColumnTooltipTemplate");
        }
    }
}
