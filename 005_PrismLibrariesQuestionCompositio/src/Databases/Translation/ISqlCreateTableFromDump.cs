/*
 * Request to build a named table from a dump file.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface ISqlCreateTableFromDump
    {
        String TableName { get; }
        String FileName { get; }
    }
}
