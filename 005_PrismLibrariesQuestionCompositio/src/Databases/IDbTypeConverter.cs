/*
 * Tries to convert raw values to date, integer, decimal or string types. Each method returns
 * whether it succeeded and hands back the result through its out parameter.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases
{
    public interface IDbTypeConverter
    {
        bool TryDateTime(object value, out DateTime dt);
        bool TryInt64(object value, out long i);
        bool TryInt32(object value, out int i);
        bool TryDecimal(object value, out decimal d);
        bool TryString(object value, out string s);
    }
}
