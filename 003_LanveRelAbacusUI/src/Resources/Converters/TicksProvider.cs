/*
 * Formats a TimeSpan as a clock reading, "h:mm:ss" or "mm:ss" when there are no hours.
 * Non-TimeSpan input gives null.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class TicksProvider : IValueConverter
    {
        public static TicksProvider Instance = new TicksProvider();
        #region ctor
        #endregion ctor

        #region IValueConverter
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue || !(value is TimeSpan)) return null;
            var duration = (TimeSpan)value;

            // Hours comes from Hours, not TotalHours, so whole days are dropped: 26 hours shows as
            // "2:00:00".
            int seconds = duration.Seconds % 60;
            int minutes = duration.Minutes % 60;
            int hours = duration.Hours;

            //Handle provider's value: "hh:mm:ss".
            String toReturn = String.Empty;
            // Hours appear only when positive and are not padded. 1:02:03 gives "1:02:03", and
            // 0:05:07 gives "05:07".
            if (hours > 0)
            {
                toReturn = hours.ToString() + ":";
            }
            if (minutes < 10) toReturn += "0";
            toReturn += minutes.ToString() + ":";
            if (seconds < 10) toReturn += "0";
            return toReturn + seconds.ToString();
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion IValueConverter
    }
}
