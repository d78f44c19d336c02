/*
 * Numeric expression built from a function call, where Type picks the function, such as rank or
 * coalesce.
 */
using System;
using System.Data.SqlClient;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface INumericFunction : IFunction, INumericExpression
    {
        NumericFunctionType Type { get; }
    }
}
