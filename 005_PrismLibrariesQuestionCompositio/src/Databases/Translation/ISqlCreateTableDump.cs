/*
 * Request to dump a named table to a file.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface ISqlCreateTableDump
    {
        String TableName { get; }
        String FileName { get; }
    }
}
