/*
 * Decides whether a column's accumulativity element is shown. It is Visible only for a non-custom
 * numeric or date-time column of a non-derived table that has connection properties and whose
 * provider ProvidersService reports as accumulative. Every other case collapses it.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Abacus;
using LanveRel.InformationSourceManager.Abacus.Model;

namespace LanveRel.Abacus.UI.Diagram.Data
{
    [ValueConversion(typeof (Column), typeof (Visibility))]
    public class ColumnAccumulativityVisibilityConverter : IValueConverter
    {
        public static readonly ColumnAccumulativityVisibilityConverter Instance = new ColumnAccumulativityVisibilityConverter();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            var column = value as Column;

            // The null check on column runs first, so the later member accesses never run on null.
            // The ConnectionProperties check guards the Provider access further down.
            if (column == null
                || column.IsCustom
                || column.Table.IsDerived
                || column.Table.ConnectionProperties == null)
            {
                return Visibility.Collapsed;
            }

            // For example, a text column stays collapsed even when its provider is accumulative.
            if (!column.IsNumeric && !column.IsDateTime)
                return Visibility.Collapsed;

            if (ProvidersService.IsAccumulativeProvider(column.Table.ConnectionProperties.Provider))
                return Visibility.Visible;

            return Visibility.Collapsed;
        }


        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
