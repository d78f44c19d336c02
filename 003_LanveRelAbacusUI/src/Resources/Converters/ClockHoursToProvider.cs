/*
 * Returns a rotation angle in 30-degree steps that advances by one step on every Convert call. The
 * angle comes from a static hour counter that wraps at 12. Because _hour is static, every instance
 * shares and advances the same counter, so the results depend on how many bindings call Convert
 * and in what order.
 */
using System;
using System.Windows.Data;

namespace LanveRel.Abacus.UI.Resources.Converters
{
    public class ClockHoursToProvider : IValueConverter
    {
        #region +Public+

        public static ClockHoursToProvider Instance = new ClockHoursToProvider(0);
        private static int _hour;

        #endregion

        #region +Constructor+

        public ClockHoursToProvider() { }

        public ClockHoursToProvider(int startHour)
        {
            Hour = startHour;
        }

        #endregion

        #region +Static+

        public static int Hour
        {
            get { return _hour; }
            // The value is stored modulo 12, so setting 13 stores 1 and setting 12 stores 0.
            set { _hour = value % 12; }
        }

        #endregion

        #region IValueConverter Members

        public object Convert(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            // The counter is incremented before use. With Hour at 0 the result is 30; with Hour at
            // 11 the setter wraps 12 to 0 and the result is 0.
            Hour++;
            const int degree = 30;
            return degree * (Hour);

        }

        public object ConvertBack(object value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
        {
            throw new NotSupportedException();
        }

        #endregion
    }
}
