/*
 * Extends the base database contract with query execution. A Query can be translated to text or
 * run as a pivot or table reader. Tables can also be read by schema and table name, by
 * ITableSchema, with slicer filters, or with restrictions joined by boolean operators.
 */
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Databases.Translation;

namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IAnalyticDatabase : IDatabase {
        void CancelExecution();
        string Translate(Query query);
        IDbReader ExecutePivotReader(Query query);
        IDbReader ExecuteTableReader(Query query);
        IDbReader ExecuteTableReader(string schemaName, string tableName, bool useOnlineReader);
        /// <summary>
        /// These overloads add restrictRows to limit how many rows the reader returns.
        /// </summary>
        IDbReader ExecuteTableReader(string schemaName, string tableName, bool useOnlineReader, int restrictRows);
        IDbReader ExecuteTableReader(ITableSchema tableSchema, bool useOnlineReader);
        IDbReader ExecuteTableReader(ITableSchema tableSchema, bool useOnlineReader, int restrictRows);
        IDbReader ExecuteTableReader(ITableSchema tableSchema, SlicerCollection filters, bool useOnlineReader);
        IDbReader ExecuteTableReader(ITableSchema tableSchema, DbRestriction[] restrictions, BooleanOperator[] operators);
        /// <summary>
        /// Reports whether the engine supports graceful cancellation through CancelExecution.
        /// </summary>
        bool SupportsGracefulCancellation { get; }
        ITableInfo GetUniversalTable(string tableName, DataSource dataSource);
    }
}
