/*
 * Arithmetic operator between two numeric expressions, with NotAnOperator marking that there is
 * none.
 */
using Prism.Libraries.QuestionComposition.Databases.Serialization;


namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public enum NumericOperator
    {
        Plus,
        Minus,
        Multiply,
        Divide,
        NotAnOperator
    }

}
