namespace System
{
    using System;
    using System.Collections.Generic;
    using System.Text;
    using Resources;
    using System.Globalization;
    using System.Runtime.CompilerServices;
    using System.Diagnostics.CodeAnalysis;
    using System.Linq;

    /// <summary>
    /// Converts DateTime.
    /// </summary>
    public static class DateTimeExtensions
    {
        /// <summary>
        /// Gets the date's quarter.
        /// </summary>
        /// <param name="dtime">The date.</param>
        /// <returns>The quarter.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int GetQuarter(this DateTime dtime)
        {
            // Integer division maps months 1–3 to quarter 1, 4–6 to 2, and so on. For example,
            // August (8) gives (7 / 3) + 1 = 3.
            return ((dtime.Month - 1) / 3) + 1;
        }
    }

    /// <summary>
    /// Converts DateTime.
    /// </summary>
    public static class DateTimeConverter
    {
        /// <summary>
        /// The quarter char pattern.
        /// </summary>
        public const string Quarter = "Q";

        /// <summary>
        /// Represents all the quarters placeholder pattern.
        /// </summary>
        public const string QuartersPlaceholder = "QQ";

        /// <summary> Appends the friendly difference string time unit. </summary>
        ///
        /// <param name="t">            The StringBuilder to process. </param>
        /// <param name="unit">         The unit. </param>
        /// <param name="singleUnitName">   Name of the single unit. </param>
        /// <param name="multiUnitName">    Name of the multi unit. </param>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static void AppendFriendlyDifferenceStringTimeUnit(StringBuilder t, int unit, string singleUnitName, string multiUnitName)
        {
            if (unit == 1)
            {
                // Only the first letter picks the article, so "hour" gets "an" and every other
                // unit gets "a".
                if (singleUnitName[0] == 'h')
                    t.Append(" an ");
                else
                    t.Append(" a ");

                t.Append(singleUnitName);
            }
            else
            {
                // Any count other than 1, including 0, is written as a number with the plural
                // name, e.g. 3 gives "3 minutes ago".
                t.Append(unit);
                t.Append(' ');
                t.Append(multiUnitName);
            }

            t.Append(" ago");
        }

        /// <summary>
        /// Returns a user friendly difference string.
        /// </summary>
        /// <param name="dtime">The date time to convert.</param>
        /// <returns>The sentence in English friendly language.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string ToFriendlyDifferenceString(this DateTime dtime)
        {
            TimeSpan ts = DateTime.Now.Subtract(dtime);
            StringBuilder t = new StringBuilder();

            // Checks run from the smallest unit upward and each count is truncated. For example,
            // 90 seconds fails the minute test, takes the minutes branch with (int)1.5 = 1 and
            // reads "a minute ago".
            if (ts.TotalSeconds < 1)
            {
                AppendFriendlyDifferenceStringTimeUnit(t, (int)ts.TotalMilliseconds, "ms", "ms");
            }
            else if (ts.TotalMinutes < 1)
            {
                AppendFriendlyDifferenceStringTimeUnit(t, (int)ts.TotalSeconds, "second", "seconds");
            }
            else if (ts.TotalHours < 1)
            {
                AppendFriendlyDifferenceStringTimeUnit(t, (int)ts.TotalMinutes, "minute", "minutes");
            }
            else if (ts.TotalDays < 1)
            {
                AppendFriendlyDifferenceStringTimeUnit(t, (int)ts.TotalHours, "hour", "hours");
            }
            else if (ts.TotalDays < 2)
            {
                // A span of 24 to 48 hours shows the clock time instead of a count.
                t.Append("Yesterday, at ");
                t.Append(dtime.ToShortTimeString());
            }
            else
            {
                // From two days on, the count is followed by the short date and time in the
                // current culture.
                AppendFriendlyDifferenceStringTimeUnit(t, (int)ts.TotalDays, "day", "days");
                t.Append(" (");
                t.Append(dtime.ToShortDateString());
                t.Append(", ");
                t.Append(dtime.ToShortTimeString());
                t.Append(')');
            }

            return t.ToString();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime AddQuarters(this DateTime dtime, int quarters)
        {
            // This relies on AddMonths, which clamps to the month's last day, so Nov 30 plus one
            // quarter gives Feb 28 or 29.
            return dtime.AddMonths(quarters * 3);
        }

        /// <summary>
        /// Parses a date-time along with CLDR formats, correctly converting fiscal quarter pattern, and tries to parse it using a specific format provider and date repentation.
        /// </summary>
        /// <param name="t">The text represents the date or date+time.</param>
        /// <param name="formatProvider">The format provider to act according.</param>
        /// <param name="format">Specific formatting representation in CLDR. If <c>null</c>, the .NET Framework standard is used.</param>
        /// <param name="dtime">The converted date. If failed to convert, it is undefined.</param>
        /// <returns>A boolean representating the convert operation's success state.</returns>
        [SuppressMessage("Microsoft.Naming", "CA1720:IdentifiersShouldNotContainTypeNames", MessageId = "long", Justification = "It is a word!")]
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool TryFromText(string t, IFormatProvider formatProvider, string format, out DateTime dtime)
        {
            if (formatProvider == null)
            {
                formatProvider = Culture.PrismDefaultCulture;
            }

            bool success = false;
            // On failure the parse calls leave dtime at DateTime.MinValue, and the timestamp step
            // does not touch it.
            dtime = default(DateTime);

            // scan for quarter breakpoints
            int q_idx = 0;
            int? q = null;
            // Every "Q" is removed before parsing. A trailing Q ends the scan, a Q followed by a
            // digit records that one digit as the quarter, and any other Q is dropped alone. If
            // several occur, the last digit wins.
            while ((q_idx = t.IndexOf(Quarter)) > -1)
            {
                // if it's the last char, ignore it and continue parsing
                if (q_idx == t.Length - 1)
                {
                    t = t.Substring(0, q_idx);
                    break;
                }
                else if (char.IsDigit(t[q_idx + 1]))
                {
                    // For example, "Q3 2020" becomes "2020" with q = 3.
                    q = int.Parse(t[q_idx + 1].ToString(), NumberStyles.Any, formatProvider);
                    t = t.Remove(q_idx, 2).Trim();
                }
                else
                {
                    t = t.Remove(q_idx, 1);
                }
            }

            // The format loses its Q as well, so it still lines up with the stripped text. An
            // empty result skips exact parsing and falls through to general parsing.
            if (format != null)
            {
                // q is supported, every thing is taken care of
                format = format.Replace(Quarter, string.Empty).Trim();
            }

            // try the exact date format
            if (!string.IsNullOrEmpty(format) && DateTime.TryParseExact(t, format, formatProvider, DateTimeStyles.None, out dtime))
                success = true;

            // try general date parsing
            else if (DateTime.TryParse(t, formatProvider, DateTimeStyles.None, out dtime))
                    success = true;

            // if timestamps are supported, parse as-is.
            else if (long.TryParse(t, NumberStyles.None, formatProvider, out var timestamp))
            {
                // A plain integer is read as a DateTime tick count. NumberStyles.None accepts
                // digits only, with no sign, spaces or separators.
                dtime = new DateTime(timestamp);
                success = true;
            }
            // if the conversion was successful, and the quarter converter is on, change the date to match the quarter.
            if (success && q.HasValue && dtime.Month == 1)
            {
                // The quarter applies only when the parsed month is January. The date moves to the
                // quarter's first day and drops the time, e.g. q = 3 gives July 1.
                if (q.Value < 1 || q.Value > 4)
                {
                    dtime = default(DateTime);
                    return false;
                }

                dtime = new DateTime(dtime.Year, 1 + ((q.Value - 1) * 3), 1);
            }

            return success;
        }

        /// <summary>
        /// Parses a date-time along with CLDR formats, correctly converting fiscal quarter pattern, and tries to parse it using a specific format provider and date repentation.
        /// </summary>
        /// <param name="t">The text represents the date or date+time.</param>
        /// <param name="formatProvider">The format provider to act according.</param>
        /// <param name="format">Specific formatting representation in CLDR. If <c>null</c>, the .NET Framework standard is used.</param>
        /// <returns>The converted date.</returns>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static DateTime FromText(string t, IFormatProvider formatProvider, string format)
        {
            // The success flag is discarded, so text that cannot be parsed yields
            // DateTime.MinValue.
            TryFromText(t, formatProvider, format, out var result);
            return result;
        }
    }
}
