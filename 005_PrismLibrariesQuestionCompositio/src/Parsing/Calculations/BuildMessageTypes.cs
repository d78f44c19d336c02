/*
 * Severity of a build message: error or warning.
 */
namespace Prism.Libraries.QuestionComposition.Parsing.Calculations
{
    public enum BuildMessageTypes
    {
        BuildError,
        BuildWarning
    }
}
