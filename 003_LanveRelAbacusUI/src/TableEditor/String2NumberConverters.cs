using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LanveRel.Abacus.UI.TableEditor
{
    /// <summary>
    /// Shows a number as text and reads typed text back as an int (Converters.GetConverter,
    /// String2Int). Text that is not a whole number is not written back, so the bound value stays.
    /// </summary>
    public class String2IntConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? string.Empty : System.Convert.ToString(value, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            int result;
            return int.TryParse(value as string, NumberStyles.Integer, culture, out result) ? (object)result : DependencyProperty.UnsetValue;
        }
    }

    /// <summary>
    /// The same for a double (String2Double).
    /// </summary>
    public class String2DoubleConverter : IValueConverter
    {
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return value == null ? string.Empty : System.Convert.ToString(value, culture);
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            double result;
            return double.TryParse(value as string, NumberStyles.Float | NumberStyles.AllowThousands, culture, out result) ? (object)result : DependencyProperty.UnsetValue;
        }
    }
}
