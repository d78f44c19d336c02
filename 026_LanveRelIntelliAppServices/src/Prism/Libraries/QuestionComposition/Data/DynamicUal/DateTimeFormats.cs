/*
 * Supplies date-time format strings for each time granularity. Years through months and days of
 * the week are fixed patterns. Days, hours, minutes and seconds are rebuilt from the current
 * culture on every read, so they follow whatever culture the thread has at that moment.
 */
#region Imports
using System.Globalization;
#endregion

namespace Prism.Libraries.QuestionComposition.Data.DynamicUal
{
    public static class DateTimeFormats
    {
        public const string years = "yyyy";
        public const string halfYears = "yyyy hy";
        public const string quarters = "QQ yyyy";
        public const string months = "MMMM yyyy";
        public static string days { get { return CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern; } }
        public const string daysOfWeek = "ddd d MMMM";
        /// <summary>
        /// "HH" is the 24-hour hour.
        /// </summary>
        public static string hours { get { return CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " HH"; } }
        /// <summary>
        /// Appends hour and minute to the culture's short date; e.g. a short date pattern of
        /// "M/d/yyyy" yields "M/d/yyyy HH:mm".
        /// </summary>
        public static string minutes { get { return CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " HH:mm"; } }
        public static string seconds { get { return CultureInfo.CurrentCulture.DateTimeFormat.FullDateTimePattern; } }
    }
}
