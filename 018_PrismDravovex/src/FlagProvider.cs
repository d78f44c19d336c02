/*
 * Converts every input, in either direction, to null, whatever the value, target type, parameter
 * or culture; the Key property is stored for callers to set and read.
 */
using System;
using System.Globalization;
using System.Windows.Data;

namespace Prism.Dravovex
{
    public class FlagProvider : IValueConverter
    {
        #region IValueConverter Members

        public string Key { get; set; }

        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            return null;
        }

        #endregion
    }
}
