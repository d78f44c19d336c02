/*
 * Request to insert rows, read from a data reader, into a named table.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface ISqlInsert
    {
        String TableName { get; }
        IDbReader Values { get; }
    }
}
