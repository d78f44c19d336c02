/*
 * Formats a double fraction as a percent string and parses it back; Instance shows two decimals
 * and IntegerInstance none.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Prism.Dravovex
{
    [ValueConversion(typeof (double), typeof (string))]
    public class PercentileProvider : IValueConverter
    {
        #region Static and Constant Declarations

        public static readonly PercentileProvider IntegerInstance = new PercentileProvider();

        public static readonly PercentileProvider Instance = new PercentileProvider {FloatingDigits = 2};

        #endregion

        public int FloatingDigits { get; set; }

        #region Converters Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (!(value is double))
            {
                return null;
            }

            double val = (double) value;

            // E.g. 0.1234 becomes 12.34, shown as "12.34%" with two digits or "12%" with none;
            // formatting uses the current culture, not the culture argument.
            val *= 100;

            if (FloatingDigits > 0)
            {
                return val.ToString("0." + new string('0', FloatingDigits)) + '%';
            }

            return val.ToString("0") + '%';
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string val = ((string) value).Trim(new []{'%'});

            double result;

            // A string that does not parse leaves result at 0, so it converts back to 0; "12.5%"
            // gives 0.125.
            double.TryParse(val, out result);

            return result/100;
        }

        #endregion
    }
}
