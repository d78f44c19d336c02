/*
 * Joins two boolean expressions with AND or OR, and NotAnOperator marks that there is no join.
 */
using Prism.Libraries.QuestionComposition.Databases.Serialization;


namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public enum BooleanOperator
    {
        And,
        Or,
        NotAnOperator
    }
}
