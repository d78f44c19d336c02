/*
 * Arithmetic expression that applies plus, minus, multiply or divide to a left and a right numeric
 * expression, nesting as a tree.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface IBinaryNumeric : INumericExpression
    {
        NumericOperator Operator { get; }
        INumericExpression LExpression { get; }
        INumericExpression RExpression { get; }

    }
}
