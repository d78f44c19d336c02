/*
 * Condition that a column lies within a range whose bounds are general expressions.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface IBetweenExpression : IBooleanExpression
    {
        ISqlColumn Column { get; }
        IExpression LowerBound { get; }
        IExpression UpperBound { get; }
    }
}
