/*
 * Declares the contract for a time dimension. It exposes fixed levels from year down to second,
 * finds date members by year and month with or without a day, lists the day members between two
 * dates, and gets time values for a slicer and a measured value.
 */
using System;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Libraries.QuestionComposition.Data.Time {
    public interface ITimeDimension : IDimension {
        int FirstYear { get; set; }
        int FirstFiscalMonth { get; set; }
        ILevel YearLevel { get; }
        ILevel QuarterLevel { get; }
        ILevel MonthLevel { get; }
        ILevel WeekLevel { get; }
        ILevel DayLevel { get; }
        ILevel HourLevel { get; }
        ILevel MinuteLevel { get; }
        ILevel SecondLevel { get; }
        YearReadOnlyDictionary Years { get; }
        ISlicer Slicer { get; set; }
        MeasuredValue MeasuredValue { get; set; }
        bool HasDateTimeMembers { get; }
        
        IMember FindDateTimeMember(int year, int month, int day);
        IMember FindDateTimeMember(int year, int month);
        IMember[] GetDaysBetween(DateTime day1, DateTime day2);
        TimeValueCollection GetValues(ISlicer slicer, MeasuredValue measuredValue);
        

        /// <summary>
        /// GetLevelType and GetLevelByType map between this dimension's levels and TimeLevelType
        /// entries, one direction each.
        /// </summary>
        TimeLevelType GetLevelType(ILevel level);
        ILevel GetLevelByType(TimeLevelType levelType);
    }
}
