/*
 * Kinds of value a query column can hold: plain numbers and text, or time parts from years down to
 * seconds, plus weekdays, weeks and a full timestamp.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public enum ColumnType
    {
        Integers,
        Decimals,
        Strings,
        Years,
        Quarters,
        Months,
        Days,
        Hours,
        Minutes,
        Seconds,
        DaysOfWeek,
        TimeStemp,
        Weeks,
    }
}
