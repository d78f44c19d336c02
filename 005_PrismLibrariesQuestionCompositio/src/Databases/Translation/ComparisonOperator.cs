using Prism.Libraries.QuestionComposition.Databases.Serialization;


namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// Comparison used in a condition: equality, inequality and the four orderings, with
    /// NotAnOperator standing for no comparison.
    /// </summary>
    public enum ComparisonOperator
    {
        EqualTo,
        NotEqualTo,
        GreaterThan,
        GreaterThanOrEqualTo,
        LessThan,
        LessThanOrEqualTo,
        NotAnOperator
    }
}
