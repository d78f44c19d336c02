/*
 * Adds SQL expression text to the base connection settings.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    public interface ISqlExpressionConnectionProperties : IConnectionProperties {
        string SqlExpression { get; set; }
    }
}
