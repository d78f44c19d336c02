/*
 * Request to drop a table, given by name and schema.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface ISqlDropTable
    {
        String TableName { get; }
        String SchemaName { get; }
    }
}
