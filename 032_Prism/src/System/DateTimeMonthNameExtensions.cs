namespace System
{
    using System.Globalization;

    /// <summary>
    /// Month name of a date (used by the About dialog of LanveRel.InformationSharing for the licence date).
    /// </summary>
    public static class DateTimeMonthNameExtensions
    {
        /// <summary>
        /// Gets the month name of the date in the current culture.
        /// </summary>
        public static string GetMonthName(this DateTime dtime)
        {
            return CultureInfo.CurrentCulture.DateTimeFormat.GetMonthName(dtime.Month);
        }
    }
}
