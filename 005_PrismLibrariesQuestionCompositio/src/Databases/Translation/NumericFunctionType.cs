/*
 * Numeric functions that can be generated, such as rank, running aggregation, date difference and
 * coalesce, with None meaning no function.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public enum NumericFunctionType
    {
        None,
        Rank,
        RunningAggregation,
        DateDiff,
        Coalesce,
        ConditionalAggregation
    }
}
