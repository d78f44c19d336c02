/*
 * Supplies the WPF helpers behind the overview. A multi-value converter yields a table's provider
 * display name. Two template selectors pick a table or column template, for the editor or for the
 * list item, by the type of the overview entry.
 */
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using LanveRel.InformationSourceManager;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    public class TableProviderNameProvider : IMultiValueConverter
    {
        public static readonly TableProviderNameProvider Instance = new TableProviderNameProvider();
        /// <summary>
        /// Expects exactly four bound values and reads only index 1, the table, and index 3, the
        /// provider string. Any other count, a non-Table at index 1, or a null or empty provider
        /// string gives null. A table with an SQL transformation shows the localized SQL expression
        /// label whatever its provider.
        /// </summary>
        public object Convert(object[] values, System.Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            if (values.Length != 4)
            {
                return null;
            }
            var table = values[1] as InformationSourceManager.Abacus.Model.Table;
            if (table == null) return null;
            if (table.Transformation is LanveRel.InformationSourceManager.Abacus.Model.Transformations.TableSqlTransformation )
            {
                return UI.Resources.Localized.Diagram.Table_SqlExpression_ProviderName;
            } 
            string model = null;
            if (string.IsNullOrEmpty(model = values[3] as string)) return null;
            return ProvidersService.GetProviderFriendlyName(model);
        }

        /// <summary>
        /// The conversion is one-way; converting back throws.
        /// </summary>
        public object[] ConvertBack(object value, System.Type[] targetTypes, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new System.NotSupportedException();
        }
    }
    public class OverviewEditorTemplateSelector : DataTemplateSelector
    {
        public static readonly OverviewEditorTemplateSelector Instance = new OverviewEditorTemplateSelector();

        /// <summary>
        /// The container is cast directly, so it must be a FrameworkElement. Templates are found by
        /// key through the container's resource lookup, and other item types fall back to the base
        /// selector.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var fe = (FrameworkElement) container;
            if (item is OverviewTableModel)
            {
                return (DataTemplate) fe.FindResource("tableEditorTemplate");
            }
            if (item is OverviewColumnModel)
            {
                return (DataTemplate)fe.FindResource("columnEditorTemplate");
            }
            return base.SelectTemplate(item, container);
        }
    }

    public class OverviewItemTemplateSelector : DataTemplateSelector
    {
        public static readonly OverviewItemTemplateSelector Instance = new OverviewItemTemplateSelector();

        /// <summary>
        /// Same lookup as the editor selector, but it returns the list-item templates.
        /// </summary>
        public override DataTemplate SelectTemplate(object item, DependencyObject container)
        {
            var fe = (FrameworkElement)container;
            if (item is OverviewTableModel)
            {
                return (DataTemplate)fe.FindResource("tableItemTemplate");
            }
            if (item is OverviewColumnModel)
            {
                return (DataTemplate)fe.FindResource("columnItemTemplate");
            }
            return base.SelectTemplate(item, container);
        }
    }
}
