/*
 * Function call that builds a date-time, where Type names how its parameters are used.
 */
using System;
using System.Data.SqlClient;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface IDateTimeFunction : IFunction
    {
        DateTimeFunctionType Type { get; }
    }
}
