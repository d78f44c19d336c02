/*
 * Numeric expression for a literal number held as a double.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface INumber : INumericExpression
    {
        double Value { get; }
    }
}
