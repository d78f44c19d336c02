/*
 * Picks the numeric type a base column is cast to, or None to leave it unchanged.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public enum BaseColumnCast
    {
        None,
        Decimal,
        Double
    }
}
