/*
 * Declares a time-aware level contract and two enums. TimeSchema lists the level chains a time
 * hierarchy may follow, and TimeLevelType names each kind of time level.
 */
using Prism.Libraries.QuestionComposition.Data.Slicers;
namespace Prism.Libraries.QuestionComposition.Data.Time {
    public interface ITimeLevel : ILevel {
        bool CanGetMemberFromDateTime { get; }
        TimeLevelType TimeLevelType { get; }
    }

    public enum TimeSchema {
        YearMonthDay,
        YearQuarterMonth,
        YearQuarterMonthDay,
		YearQuarterMonthDayHour,
        YearQuarterMonthDayHourMinute,
        YearQuarterMonthDayHourMinuteSecond,
        YearMonth,
        YearMonthDayHour,
        YearMonthDayHourMinute,
		YearMonthDayHourMinuteSecond
    }

    /// <summary>
    /// The explicit values run from 0 to 8, so Weeks (4) comes after Days (3) in numeric order
    /// rather than between Months and Days.
    /// </summary>
    public enum TimeLevelType {
        Years = 0,
        Quarters = 1,
        Months = 2,
        Days = 3,
        Weeks = 4,
        Hours = 5,
        Minutes = 6,
        Seconds = 7,
        Unknown = 8
    }
}
