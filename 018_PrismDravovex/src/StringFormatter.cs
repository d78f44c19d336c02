/*
 * Formats a bound value into a composite format string, taken from the converter parameter or else
 * from BaseString, with an optional case change. The shared Instance has no BaseString and so
 * depends on the parameter.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Prism.Dravovex
{
    [ValueConversion(typeof(string), typeof (string))]
    public class StringFormatter : IValueConverter
    {
        public static readonly StringFormatter Instance = new StringFormatter();

        public string BaseString { get; set; }

        public bool ConvertToLower { get; set; }

        public bool ConvertToUpper { get; set; }

        #region Converters Members

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            string baseString = parameter as string;
            
            if (string.IsNullOrEmpty(baseString))
            {
                baseString = BaseString;

                if (string.IsNullOrEmpty(baseString))
                {
                    return null;
                }
            }

            string result = string.Format(baseString, value);

            if (result != null)
            {
                // ConvertToLower wins when both flags are set; e.g. format "Item {0}" with value 3
                // gives "Item 3", or "ITEM 3" with only ConvertToUpper set.
                if (ConvertToLower)
                {
                    result = result.ToLower();
                }
                else if (ConvertToUpper)
                {
                    result = result.ToUpper();
                }
            }

            return result;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            // Formatting is one-way; a binding that converts back gets this exception.
            throw new NotImplementedException();
        }

        #endregion
    }
}
