/*
 * Aggregate applied to a query column: None leaves values unaggregated, and DistinctCount counts
 * only unique values.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public enum ColumnAggregation
    {
        None,
        Sum,
        Count,
        DistinctCount,
        Avg,
        Min,
        Max,
    }
}
