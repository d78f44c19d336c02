/*
 * Kinds of shift applied to a date-time value: a relative offset or a parallel period.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public enum DateTimeModifierType
    {
        Relative,
        ParallelPeriod
    }
}
