/*
 * Formats a TimeSpan as short localized text for display. It uses the largest unit present:
 * "hh:mm" plus an hours unit, or whole minutes, or whole seconds, and "< 1" second for sub-second
 * values. Non-TimeSpan input, zero and MinValue give an empty string.
 */
using System;
using System.Globalization;
using System.Windows;
using System.Windows.Data;
using LanveRel.Abacus.UI.Resources.Localized;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class DurationProvider : IValueConverter
    {
        public static DurationProvider Instance = new DurationProvider();
        #region ctor
        #endregion ctor

        #region IValueConverter
        public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
        {
            if (value == null || value == DependencyProperty.UnsetValue || !(value is TimeSpan)) return String.Empty;
            var duration = (TimeSpan)value;

            if (duration == TimeSpan.MinValue || duration == TimeSpan.Zero)
            {
                return String.Empty;
            }

            // Hours come from TotalHours, so whole days fold into the hour count: 1 day 2 h 5 min
            // gives 26 hours. Negative parts are clamped to 0.
            var hours = Math.Max(0, (int) Math.Floor(duration.TotalHours));
            var minutes = Math.Max(0, duration.Minutes) % 60;
            var seconds = Math.Max(0, duration.Seconds) % 60;

            // In the hour form, hours and minutes are zero-padded and seconds are dropped. 1 h 0
            // min gives "01:00" with the singular unit, while 1 h 30 min gives "01:30" with the
            // plural unit.
            if (hours > 0)
            {
                var sHour = (hours >= 10) ? hours.ToString() : "0" + hours.ToString();
                var sMinute = (minutes >= 10) ? minutes.ToString() : "0" + minutes.ToString();
                return String.Format("{0}:{1} {2}", sHour, sMinute, (hours == 1 && minutes == 0) ? Logs.Unit_Hour : Logs.Unit_Hours);
            }
            if (minutes > 0)
            {
                return String.Format("{0} {1}", minutes.ToString(), (minutes == 1 ? Logs.Unit_Minute : Logs.Unit_Minutes));
            }

            if (seconds > 0)
            {
                return String.Format("{0} {1}", seconds.ToString(), (seconds == 1 ? Logs.Unit_Second : Logs.Unit_Seconds));
            }

            // A positive duration under one second shows as "< 1" plus the second unit.
            if (duration.Milliseconds > 0)
            {
                return String.Format("< 1 {0}", Logs.Unit_Second);
            }
            // Reached when every part is zero or negative. Examples are a negative TimeSpan such
            // as -5 s, or a positive one shorter than a millisecond.
            return null;
        }

        public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
        {
            throw new NotImplementedException();
        }
        #endregion IValueConverter
    }
}
