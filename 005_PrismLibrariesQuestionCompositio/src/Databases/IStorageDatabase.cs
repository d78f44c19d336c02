/*
 * Extends the analytic database with write operations. It creates tables from readers, schemas or
 * ITable objects, and creates views, indexes and dump files. It inserts, appends, updates, deletes
 * and selects rows, empties tables, adds columns, drops tables and views, and checks whether a
 * table exists.
 */
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IStorageDatabase : IAnalyticDatabase {
        bool CreateView(string viewName, ISqlTable viewSql, bool temporary);
        /// <summary>
        /// The reader-based CreateTable and InsertTable pass erroneous rows to errorCallback,
        /// return a bool, and give load statistics through an out parameter.
        /// </summary>
        bool CreateTable(string tableName, IDbReader tableReader, InsertTableCallback errorCallback, out DBStatistics dbStatistics);
        void CreateTable(string tableName, ITableSchema tableSchema, out DBStatistics dbStatistics);
        bool InsertTable(string tableName, IDbReader tableReader, InsertTableCallback errorCallback, out DBStatistics dbStatistics);
        IDbReader ExecuteTableReader(string tableName, ISqlTable sqlSelect);
        void CreateIndexes(string tableName, ITableIndexDictionary indexes);
        void DeleteTable(string tableName);
        void DeleteView(string viewName);
        void DeleteRows(string tableName, string filterColumnName, string filterColumnValue);
        /// <summary>
        /// This overload takes slicer filters and returns an int, while the column-and-value
        /// overload above returns nothing.
        /// </summary>
        int DeleteRows(string tableName, SlicerCollection filters);
        void UpdateRows(string tableName, string columnName, object columnValue, string filterColumnName, object filterColumnValue);
        void AddColumn(string tableName, IDataColumn column);
        void EmptyTable(string tableName);
        void CancelStorageOperation();
        bool TableExists(string tableName);
        /// <summary>
        /// Sets the batch size used for bulk inserts.
        /// </summary>
        int BulkInsertBatchSize { get; set; }

        void CreateTable(ITable table);
        void CreateEmptyTable(ITable table);
        void AppendTable(ITable table);
        ITable SelectRows(string tableName, string filterColumnName, object filterColumnValue);
        /// <summary>
        /// CreateTableDump and CreateTableFromDump write a table described by tableSchema to the
        /// file named by fileName and load it back from that file.
        /// </summary>
        bool CreateTableDump(ITableSchema tableSchema, string fileName);
        bool CreateTableFromDump(ITableSchema tableSchema, string fileName);
    }
}
