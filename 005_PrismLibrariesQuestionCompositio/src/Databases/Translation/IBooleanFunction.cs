/*
 * Condition built from a function call with parameters, where Type picks the text match to apply.
 */
using System;
using System.Data.SqlClient;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface IBooleanFunction : IBooleanExpression, IFunction
    {
        BooleanFunctionType Type { get; }
    }
}
