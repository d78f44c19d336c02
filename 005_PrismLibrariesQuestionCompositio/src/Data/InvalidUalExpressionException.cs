/*
 * Exception type for invalid UAL expressions, constructible only inside its assembly.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Data
{
    public class InvalidUalExpressionException : Exception
    {
        internal InvalidUalExpressionException(string message) : base(message) { }
    }
}
