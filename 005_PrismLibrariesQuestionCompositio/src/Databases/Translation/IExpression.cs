/*
 * Base of boolean and numeric expressions, and InParentheses marks whether the expression is
 * wrapped in brackets.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface IExpression
    {
        Boolean InParentheses { get; }
    }
}
