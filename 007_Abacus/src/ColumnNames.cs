/*
 * Defines shared column-name texts for date columns and aggregated time parts, plus suffix forms
 * made by putting the separator character in front of each name.
 */
using System;

namespace Abacus
{
    public static class ColumnNames
    {
        /// <summary>
        /// Static initializers run in declaration order, so this separator and each base name must
        /// stay above the suffixes built from them. If moved below, they would still hold '\0' or
        /// null when a suffix is computed.
        /// </summary>
        public static readonly char ColumnPostfixSeparator = '_';
        /// <summary>
        /// Yields "_key".
        /// </summary>
        public static readonly string KeyColumnPostfix = ColumnPostfixSeparator.ToString() + "key";
        public static readonly string DaysColumn = "DayDate";
        public static readonly string QuartersColumn = "QuarterDate";
        public static readonly string MonthsColumn = "MonthDate";
        public static readonly string YearsColumn = "YearDate";
        /// <summary>
        /// For example, this yields "_DayDate"; the other date suffixes follow the same pattern.
        /// </summary>
        public static readonly string DaysColumnPostfix = ColumnPostfixSeparator.ToString() + DaysColumn;
        public static readonly string QuartersColumnPostfix = ColumnPostfixSeparator.ToString() + QuartersColumn;
        public static readonly string MonthsColumnPostfix = ColumnPostfixSeparator.ToString() + MonthsColumn;
        public static readonly string YearsColumnPostfix = ColumnPostfixSeparator.ToString() + YearsColumn;
        public static readonly string AggYearsColumn = "Year";
        public static readonly string AggQuartersOfYearColumn = "Quarter";
        public static readonly string AggMonthOfYearColumn = "Month";
        public static readonly string AggWeekOfYearColumn = "WeekOfYear";
        public static readonly string AggDayOfMonthColumn = "Day";
        public static readonly string AggDayOfWeekColumn = "DayOfWeek";
        public static readonly string AggHourOfDayColumn = "Hour";
        /// <summary>
        /// The aggregated suffixes use the same rule and give, for example, "_Year" and
        /// "_WeekOfYear".
        /// </summary>
        public static readonly string AggYearsColumnPostfix = ColumnPostfixSeparator.ToString() + AggYearsColumn;
        public static readonly string AggQuartersOfYearColumnPostfix = ColumnPostfixSeparator.ToString() + AggQuartersOfYearColumn;
        public static readonly string AggMonthOfYearColumnPostfix = ColumnPostfixSeparator.ToString() + AggMonthOfYearColumn; 
        public static readonly string AggWeekOfYearColumnPostfix = ColumnPostfixSeparator.ToString() + AggWeekOfYearColumn;
        public static readonly string AggDayOfMonthColumnPostfix = ColumnPostfixSeparator.ToString() + AggDayOfMonthColumn;
        public static readonly string AggDayOfWeekColumnPostfix = ColumnPostfixSeparator.ToString() + AggDayOfWeekColumn;
        public static readonly string AggHourOfDayColumnPostfix = ColumnPostfixSeparator.ToString() + AggHourOfDayColumn;
    }
}
