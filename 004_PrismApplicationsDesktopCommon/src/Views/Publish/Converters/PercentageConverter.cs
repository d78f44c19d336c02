/*
 * Formats a double as whole-number percent text, treating the input as already on a 0–100 scale.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Prism.Applications.Desktop.Common.Views.Publish.Converters
{
    public class PercentageConverter : IValueConverter
    {
        public static readonly PercentageConverter Instance = new PercentageConverter();
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null) return "0%";
            var doubleValue = (double)value;
            // "N0" rounds to no decimals and adds the current culture's group separators, so 42.6
            // becomes "43%" and, in en-US, 1234 becomes "1,234%".
            return doubleValue.ToString("N0") + "%";
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
    }
}
