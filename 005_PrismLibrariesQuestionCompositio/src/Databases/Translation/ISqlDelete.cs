/*
 * Request to delete rows from a table in a schema, limited by a condition.
 */
using System;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    public interface ISqlDelete
    {
        String TableName { get; }
        string SchemaName { get; }
        IBooleanExpression WhereClause { get; }
    }
}
