#region Imports
using System.Globalization;
#endregion

namespace Prism.Libraries.QuestionComposition.Data.DynamicUal
{
    /// <summary>
    /// Display formats per date level; days, hours, minutes and seconds follow the current culture
    /// at each read, so output changes with the thread culture.
    /// </summary>
    public static class DateTimeFormats
    {
        public const string years = "yyyy";
        public const string halfYears = "yyyy hy";
        public const string quarters = "QQ yyyy";
        public const string months = "MMMM yyyy";
        public static string days { get { return CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern; } }
        public const string daysOfWeek = "ddd d MMMM";
        /// <summary>
        /// "hh" is the 12-hour hour, with no AM/PM marker.
        /// </summary>
        public static string hours { get { return CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " hh"; } }
        public static string minutes { get { return CultureInfo.CurrentCulture.DateTimeFormat.ShortDatePattern + " hh:mm"; } }
        public static string seconds { get { return CultureInfo.CurrentCulture.DateTimeFormat.FullDateTimePattern; } }
    }
}
