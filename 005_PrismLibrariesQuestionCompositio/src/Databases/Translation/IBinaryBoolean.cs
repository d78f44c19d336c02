/*
 * Boolean expression that joins a left and a right boolean expression with AND or OR, so
 * conditions nest as a tree.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface IBinaryBoolean : IBooleanExpression
    {
        BooleanOperator Operator { get; }
        IBooleanExpression LExpression { get; }
        IBooleanExpression RExpression { get; }

    }
}
