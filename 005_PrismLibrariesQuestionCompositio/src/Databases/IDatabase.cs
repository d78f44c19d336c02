/*
 * Declares the base database contract. It covers testing, opening and closing connections, reading
 * tables, listing table schemas, engine size limits, connection details and culture. It also runs
 * DatabaseQuery objects with untyped arguments and creates commands on the underlying ADO.NET
 * connection.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IDatabase: IDisposable {
        void TestConnection();
        void OpenConnection();
        void CloseConnection();
        List<string> GetMissingPrerequisites();
        ITable GetTable(string tableName);
        /// <summary>
        /// GetTable2 returns a reader over the named table, while GetTable returns an ITable.
        /// </summary>
        IDbReader GetTable2(string tableName);
        ITableSchema GetTableSchema(string tableName);
        ITableSchema GetTableSchemaWithChildTables(string tableName);
        List<ITableSchema> GetAllTables(bool fetchColumns, bool fetchIndexes);
        DateTime TableLastModified(string tableName);
        int MaxIndexSize { get;}
        int MaxRowSize { get;}
        int MaxColumnSize { get;}
        int MaxColumnsPerIndex { get;}        
        string ProviderName { get; }
        string ServerName { get; }
        string DatabaseName { get; }
        string UserName { get; }
        int ConnectionTimeOut { get; }
        bool UseConnectionPool { get; set; }
        bool IsOlapDatabase { get; }
        bool IsConnected { get; }
        CultureInfo Culture { get; set; }
        NotificationCallback OnNotify { get; set; }
        ConnectionProperties ConnectionProperties { get; }
        
        object Query(DatabaseQuery query, object qargs);
        IDbConnection UnderlyingConnection { get; }
        IDbCommand CreateCommand();

        /// <summary>
        /// The settings that follow control header and row skipping: whether the first row gives
        /// field names, how many leading and trailing rows to drop, and text that marks rows to
        /// drop by their start or content.
        /// </summary>
        bool FirstRowAsFieldsName { get; set; }
        int  IgnoreFirstRows { get; set; }
        int  IgnoreLastRows { get; set; }
        string IgnoreRowsStartsWith { get; set; }
        string IgnoreRowsContains { get; set; }
    }
}
