/*
 * Two one-way WPF value converters for the log views. One puts a value into the localized log
 * header, and one shows and parses a kept-logs count that is never below 1.
 */
namespace LanveRel.Abacus.UI.Management.Logs.Views
{
    using System;
    using System.Globalization;
    using System.Windows.Data;

    using LanveRel.Abacus.UI.Resources.Localized;

    public class ViewHeaderConverter : IValueConverter
    {
        /// <summary>
        /// The converter holds no state, so one shared instance serves every binding.
        /// </summary>
        public static readonly ViewHeaderConverter Instance = new ViewHeaderConverter();

        #region IValueConverter Members

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // A value that is not a string becomes null, which string.Format writes as empty text
            // in the header template.
            return string.Format(Logs.RenneTiaLogsHeader, value as string);
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            throw new NotImplementedException();
        }

        #endregion
    }

    public class MaxLogsKeeperConverter : IValueConverter
    {
        public static readonly MaxLogsKeeperConverter Instance = new MaxLogsKeeperConverter();

        #region IValueConverter Members

        public object Convert(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // The unboxing cast needs a boxed int, and null or another type throws; for example 0
            // or -5 display as "1" and 7 as "7".
            var v = (int)value;
            return v <= 1 ? 1.ToString() : v.ToString();
        }

        public object ConvertBack(
            object value,
            Type targetType,
            object parameter,
            CultureInfo culture)
        {
            // TryParse overwrites this value even when it fails, so the fallback of 20 is returned
            // separately below.
            var defaultValue = 20;

            if (!int.TryParse((string)value, out defaultValue))
            {
                return 20;
            }

            // For example "abc" gives 20, "0" or "-3" gives 1, and "35" gives 35.
            return (defaultValue <= 1 ? 1 : defaultValue);
        }

        #endregion
    }
}
