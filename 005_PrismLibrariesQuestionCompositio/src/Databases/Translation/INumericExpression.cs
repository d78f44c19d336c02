/*
 * Base of numeric expressions, with a value to use in place of null and a clone that keeps the
 * numeric type.
 */
using System;
using System.Data.SqlClient;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface INumericExpression : IExpression
    {
        Object ValueIfNull { get; }
        INumericExpression Clone();
    }
}
