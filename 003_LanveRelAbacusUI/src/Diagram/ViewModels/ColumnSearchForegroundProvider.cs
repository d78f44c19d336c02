/*
 * A multi-binding converter that applies ColumnForegroundProvider's error and default rule
 * directly to a ColumnViewModel, without a selected state. It reuses that class's static brushes,
 * so its first use also loads them from resources.
 */
using System;
using System.Globalization;
using System.Windows.Data;
using LanveRel.Abacus.UI.Diagram.ViewModels;

namespace LanveRel.Abacus.UI.Diagram.ViewModels
{
    public class ColumnSearchForegroundProvider : IMultiValueConverter
    {
        public static readonly ColumnSearchForegroundProvider Instance = new ColumnSearchForegroundProvider();

        public object Convert(object[] value, Type targetType, object parameter, CultureInfo culture)
        {
            // Only the first bound value is read. Anything that is not a ColumnViewModel with a
            // Model yields null.
            ColumnViewModel colViewModel = value[0] as ColumnViewModel;
            if (colViewModel == null || colViewModel.Model == null) return null;

            if (colViewModel.Model.IsCustom)
            {
                if (!colViewModel.Model.IsValid || colViewModel.Model.FirstTransformation.IsDefaultExpression)
                    return ColumnForegroundProvider.ErrorBrush;
            }

            return ColumnForegroundProvider.DefaultBrush;
        }

        public object[] ConvertBack(object value, Type[] targetType, object parameter, CultureInfo culture)
        {
            throw new NotSupportedException();
        }
    }
}
