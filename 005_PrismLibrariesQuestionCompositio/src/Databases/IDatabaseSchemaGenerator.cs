/*
 * Reads table names, every table schema, or one named schema from a database. The generic
 * constraint ties each generator to a specific Database subclass.
 */
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IDatabaseSchemaGenerator<TDatabase>
        where TDatabase : Database {
        IEnumerable<string> GetAllTableNames(TDatabase database);
        IEnumerable<ITableSchema> GetAllTables(TDatabase database);
        ITableSchema GetTableSchema(TDatabase database, string tableName);
    }
}
