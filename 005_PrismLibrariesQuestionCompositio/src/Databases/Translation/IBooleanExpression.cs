/*
 * Base for condition expressions, and Clone returns a boolean expression, so the copy keeps its
 * type.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface IBooleanExpression : IExpression
    {
        IBooleanExpression Clone();
    }
}
