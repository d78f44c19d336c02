/*
 * Gives true whenever any value is bound and false for null or UnsetValue. The value itself is
 * never inspected, so any object, even false or 0, enables.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace Prism.Applications.Desktop.Common.Views.Publish.Converters
{
    public class SelectedFodlerToStateEnabledResolver : IValueConverter
    {
        public static SelectedFodlerToStateEnabledResolver Instance = new SelectedFodlerToStateEnabledResolver();

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue) return false;
            return true;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
