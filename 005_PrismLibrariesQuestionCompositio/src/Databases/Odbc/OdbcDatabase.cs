/*
 * Exposes an ODBC data source as a storage database by reading catalog and column metadata,
 * converting values, and building SQL text. Table and view rows come from OdbcConnection.GetSchema
 * and become TableSchema objects through GetBasicSchemas. AddColumnsToSchemas then attaches
 * DataColumn entries, each with a normalized SqlDbType and a byte size. The schema readers cast
 * the inherited connection field to OdbcConnection, and GetSchema needs that connection to be
 * open. The nested SqlGenerator builds the bracket-quoted CREATE, DROP, DELETE, SELECT and INSERT
 * strings, while the Cast* overrides turn raw values into column types and report the result as
 * DataTypeCastResult flags.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Text;
using Prism.Libraries.QuestionComposition.Databases.Oledb.Translation;
using System.Data.Odbc;
using Prism.Libraries.QuestionComposition.Data.MetaDataConsumers;
using Prism.Runtime.UAS.Providers;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using System.Globalization;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.LocalData;
using System.Data.Common;

namespace Prism.Libraries.QuestionComposition.Databases.Odbc
{
    /// <summary>
    /// These attributes pair SqlQuery with SqlQueryRunner for this database type and name SqlQuery
    /// as its default query type.
    /// </summary>
    [QueryRunner(typeof(SqlQuery), typeof(SqlQueryRunner))]
    [DefaultQuery(typeof(SqlQuery))]
    public class OdbcDatabase : StorageDatabase
    {
        /// <summary>
        /// ProviderName returns PROVIDER, and GetBasicSchemas stamps it on every TableSchema.
        /// QUERY_PROVIDER_NAME is returned by QueryProviderName and is also the key
        /// OdbcMetadataProvider uses to look up its IProvider.
        /// </summary>
        public const string PROVIDER = "ODBC";
        public const string QUERY_PROVIDER_NAME = "sql";

        /// <summary>
        /// GetBasicSchemas stores each table's type text under this key, or "Unknown" when the
        /// catalog value is not a string.
        /// </summary>
        private const string PROPERTY_TABLETYPE = "TableType";
        private const int TEXT_COLUMN_MAX_SIZE = 100;
        private const int SQL_SERVER_MAX_ROW_SIZE = 8060;
        private const int SQL_SERVER_MAX_COL_SIZE = 8000;
        private const int SQL_SERVER_MAX_INDEX_SIZE = 900;
        private const int MAX_COLUMNS_PER_INDEX = 16;
        /// <summary>
        /// These are the limits the MaxRowSize, MaxColumnSize, MaxIndexSize and MaxColumnsPerIndex
        /// properties report.
        /// </summary>
        private const int MAX_ROW_SIZE = 7860;
        private const int MAX_COLUMN_SIZE = 8000;
        private const int MAX_INDEX_SIZE = 900;
        /// <summary>
        /// Ordinals of the schema, name and type columns in the "Tables" schema rows, as
        /// GetBasicSchemas reads them.
        /// </summary>
        private const int COLUMN_INDEX_TABLE_SCHEMA = 1;
        private const int COLUMN_INDEX_TABLE_NAME = 2;
        private const int COLUMN_INDEX_TABLE_TYPE = 3;

        #region Constructor

        /// <summary>
        /// Chains to the string constructor with cp.ConnectionString, so passing a null cp throws
        /// NullReferenceException before any field is set.
        /// </summary>
        public OdbcDatabase(OdbcConnectionProperties cp)
            : this(cp.ConnectionString)
        {
        }

        #endregion

        #region OdbcQuerySupport Instance Members

        #region private int GetDataTypeSize(SqlDbType dataType)

        /// <summary>
        /// Maps fixed-length SqlDbType values to their storage width in bytes. For example, BigInt,
        /// Money, DateTime and Timestamp give 8, Int, SmallMoney and SmallDateTime give 4, SmallInt
        /// gives 2 and TinyInt gives 1. Any type not tested here, such as Bit or a text type, falls
        /// through to 0. AddColumnsToSchemas calls it for columns that are neither text nor Float,
        /// Real or Decimal.
        /// </summary>
        private int GetDataTypeSize(SqlDbType dataType)
        {
            if (dataType == SqlDbType.BigInt)
                return 8;
            if (dataType == SqlDbType.Int)
                return 4;
            if (dataType == SqlDbType.SmallInt)
                return 2;
            if (dataType == SqlDbType.TinyInt)
                return 1;
            if (dataType == SqlDbType.Int)
                return 4;
            if (dataType == SqlDbType.Int)
                return 4;
            if (dataType == SqlDbType.Money)
                return 8;
            if (dataType == SqlDbType.SmallMoney)
                return 4;
            if (dataType == SqlDbType.Int)
                return 4;
            if (dataType == SqlDbType.DateTime)
                return 8;
            if (dataType == SqlDbType.SmallDateTime)
                return 4;
            if (dataType == SqlDbType.Timestamp)
                return 8;
            else
                return 0;
        }
        #endregion

        #region private int GetDecimalDataSize(int precision)
        /// <summary>
        /// Gives decimal storage bytes by precision band: 1–9 gives 5, 10–19 gives 9, 20–28 gives
        /// 13, and 29–38 gives 17. For example, precision 18 gives 9 bytes. A precision of 0, which
        /// is what a column with no reported precision can carry, or anything above 38 gives 0.
        /// </summary>
        private int GetDecimalDataSize(int precision)
        {
            if (precision >= 1 && precision <= 9)
                return 5;
            if (precision >= 10 && precision <= 19)
                return 9;
            if (precision >= 20 && precision <= 28)
                return 13;
            if (precision >= 29 && precision <= 38)
                return 17;
            return 0;
        }
        #endregion

        #region private int GetRealTypeDataSize(int precision)
        /// <summary>
        /// Real is sized with the same precision bands as Float, so a Real with precision 24 is 4
        /// bytes.
        /// </summary>
        private int GetRealTypeDataSize(int precision)
        {
            return GetFloatDataSize(precision);
        }
        #endregion

        #region private int GetFloatDataSize(int precision)
        /// <summary>
        /// Precision 1–24 gives 4 bytes and 25–53 gives 8. For example, precision 53 gives 8. Zero
        /// or anything outside those bands gives 0.
        /// </summary>
        private int GetFloatDataSize(int precision)
        {
            if (precision >= 1 && precision <= 24)
                return 4;
            if (precision >= 25 && precision <= 53)
                return 8;
            return 0;
        }
        #endregion

        #region private List<TableSchema> GetBasicSchemas(DataSet dataset)
        /// <summary>
        /// Passes a null sql, so the resulting schemas keep whatever SqlExpression TableSchema sets
        /// by default.
        /// </summary>
        private List<TableSchema> GetBasicSchemas(DataSet dataset)
        {
            return GetBasicSchemas(dataset, null);
        }

        /// <summary>
        /// Reads only the first DataTable of the set, whose rows are catalog rows (tables, possibly
        /// with view rows appended), and indexes them by the COLUMN_INDEX_* ordinals. It creates
        /// one TableSchema per row that has a table name, in row order. Rows with a null or DBNull
        /// name are skipped, so the list can be shorter than the row count or empty. Callers that
        /// index schemas[0] then fail when nothing matched.
        /// </summary>
        private List<TableSchema> GetBasicSchemas(DataSet dataset, string sql)
        {
            DataTable tables = dataset.Tables[0];
            List<TableSchema> schemas = new List<TableSchema>();
            for (int i = 0; i < tables.Rows.Count; i++)
            {
                object oTableName = tables.Rows[i][COLUMN_INDEX_TABLE_NAME];
                object oTableType = tables.Rows[i][COLUMN_INDEX_TABLE_TYPE];
                // The 'as string' cast turns DBNull or any non-string schema value into null, and
                // that null is what reaches the TableSchema constructor's last argument.
                string specialConnectionString = tables.Rows[i][COLUMN_INDEX_TABLE_SCHEMA] as string;
                if (oTableName != null && oTableName != DBNull.Value)
                {
                    // Both timestamps are DateTime.MinValue and the fifth argument is an empty
                    // string; only the name, provider, database and schema value come from the
                    // row.
                    TableSchema t = new TableSchema(ProviderName, DatabaseName, oTableName.ToString(), DateTime.MinValue, DateTime.MinValue, string.Empty, specialConnectionString);
                    if (oTableType is string)
                        t.Properties.Add(PROPERTY_TABLETYPE, oTableType as string);
                    else
                        t.Properties.Add(PROPERTY_TABLETYPE, "Unknown");
                    // Only the overload that receives query text sets SqlExpression;
                    // GetRawTableSchema(string, string) uses this path.
                    if (sql != null)
                        t.SqlExpression = sql;
                    schemas.Add(t);
                }
            }
            return schemas;
        }
        #endregion

        #region private void AddColumnsToSchemas(List<TableSchema> schemas, DataSet dataSet)
        /// <summary>
        /// Turns the rows of dataSet's first table into DataColumn entries on the matching
        /// TableSchema. Each row is read by the field names ColumnName, DataType, ColumnSize,
        /// NumericPrecision and NumericScale, which is the layout of a data reader's schema table.
        /// Columns are appended in row order.
        /// </summary>
        private void AddColumnsToSchemas(List<TableSchema> schemas, DataSet dataSet)
        {
            DataTable dataTable = dataSet.Tables[0];

            // Create expedient lookup dictionary for the schema relations to columns.
            Dictionary<string, TableSchema> lookUpDictionary = new Dictionary<string, TableSchema>(schemas.Count);

            for (int i = 0; i < schemas.Count; i++)
            {
                TableSchema modifiedSchema = schemas[i];

                string tableName;

                // The lookup key is the schema name joined to the table name with no separator,
                // for example schema "dbo" and table "Orders" give "dboOrders". With no schema
                // name the key is the bare table name.
                if (modifiedSchema.SchemaName == null)
                {
                    tableName = modifiedSchema.TableName;
                }
                else
                {
                    tableName = modifiedSchema.SchemaName + modifiedSchema.TableName;
                }


                // When two schemas produce the same key, the first one stays in the dictionary and
                // later ones receive no columns.
                if (!lookUpDictionary.ContainsKey(tableName))
                    if (!lookUpDictionary.ContainsKey(tableName))
                        lookUpDictionary.Add(tableName, modifiedSchema);
            }

            // Iterate columns and add to the correct table.
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                System.Data.DataRow c = dataTable.Rows[i];

                // The names matched for every column row come from schemas[0], not from the row
                // itself, so each column goes to the first schema's entry. Callers pass schemas
                // built from a catalog already filtered to one table name. If schemas is empty and
                // the column table has rows, this indexer throws ArgumentOutOfRangeException.
                object oTableName = schemas[0].TableName;
                object oSchemaName = schemas[0].SchemaName;



                if (oTableName != null && oTableName != DBNull.Value)
                {
                    if (oTableName is string)
                    {
                        string tableName = oTableName as string;
                        string schemaName = oSchemaName as string;
                        string qualifiedName;
                        if (schemaName == null)
                        {
                            qualifiedName = tableName;
                        }
                        else
                        {
                            qualifiedName = schemaName + tableName;
                        }

                        TableSchema correctTable;
                        if (lookUpDictionary.TryGetValue(qualifiedName, out correctTable))
                        {
                            // The direct string cast throws InvalidCastException when ColumnName
                            // holds DBNull; an empty or null name reaches the ArgumentException
                            // below and stops the whole schema build.
                            string columnName = (string)c["ColumnName"];
                            if (string.IsNullOrEmpty(columnName))
                            {
                                throw new ArgumentException("ODBC query contains undefined column name");
                            }

                            // DataType must hold a System.Type; the cast throws for DBNull or any
                            // other value.
                            Type dataType = (System.Type)c["DataType"];
                            bool typeWasResolved = true;
                            SqlDbType normalizedType = SqlDbType.NVarChar;
                            // If GetNormalizedTypeGroup throws for this CLR type, typeWasResolved
                            // becomes false and the column is left out of the schema entirely
                            // rather than failing the build. The NVarChar default is therefore
                            // never used for a column that gets added.
                            try
                            {
                                normalizedType = TableSchemaDifferencesHandler.GetNormalizedTypeGroup(dataType);
                            }
                            catch (Exception)
                            {
                                typeWasResolved = false;
                            }

                            if (typeWasResolved)
                            {
                                object columnSize = c["ColumnSize"];
                                object numericPrecision = c["NumericPrecision"];
                                object numericScale = c["NumericScale"];

                                DataColumn newColumn = new DataColumn(columnName, columnName, normalizedType, 0);

                                // For text columns only the reported size matters. Convert.ToInt64
                                // accepts int or long sizes, and Math.Min clamps anything beyond
                                // int.MaxValue, so a reported 4294967295 becomes 2147483647. A
                                // DBNull size makes Convert.ToInt64 throw InvalidCastException.
                                if (newColumn.IsText)
                                {
                                    //Handle Large COL Size for text (Higher than INT32 Max)
                                    int columnSizeFromLong = (int)Math.Min(Convert.ToInt64(columnSize), int.MaxValue);
                                    newColumn.DataSize = columnSizeFromLong;

                                }
                                else
                                {
                                    // Precision and scale are copied whenever a value is
                                    // present; a null value leaves the column's default.
                                    if (numericPrecision != null && numericPrecision != DBNull.Value)
                                        newColumn.NumericPrecision = Convert.ToByte(numericPrecision);
                                    if (numericScale != null && numericScale != DBNull.Value)
                                        newColumn.NumericScale = Convert.ToInt32(numericScale);

                                    // The size is derived from the type group. For example,
                                    // Decimal with precision 18 gives 9 bytes, Float with
                                    // precision 53 gives 8, and Real with precision 7 gives 4.
                                    // Every other type uses GetDataTypeSize, so Int gives 4 and an
                                    // unlisted type gives 0. These three branches read
                                    // NumericPrecision after the copy above, so a column with no
                                    // reported precision is sized from whatever default DataColumn
                                    // holds.
                                    if (normalizedType == SqlDbType.Float)
                                        newColumn.DataSize = GetFloatDataSize(newColumn.NumericPrecision);
                                    else if (normalizedType == SqlDbType.Real)
                                        newColumn.DataSize = GetRealTypeDataSize(newColumn.NumericPrecision);
                                    else if (normalizedType == SqlDbType.Decimal)
                                        newColumn.DataSize = GetDecimalDataSize(newColumn.NumericPrecision);
                                    else
                                        newColumn.DataSize = GetDataTypeSize(normalizedType);
                                }

                                correctTable.DataColumns.Add(newColumn);
                            }
                        }
                    }
                }
            }

        }
        #endregion

        /// <summary>
        /// Falls back to serverName, which the string constructor fills with the whole connection
        /// string. Each call returns a new OdbcConnection that the OdbcConnection constructor does
        /// not open; opening and disposing it is the caller's job.
        /// </summary>
        public override IDbConnection GetPreparedConnection()
        {
            if (connectionString == null)
                connectionString = serverName;
            OdbcConnection connection = new OdbcConnection(connectionString);
            return connection;
        }

        /// <summary>
        /// Each call returns a new script generator from the OLE DB translation namespace.
        /// </summary>
        public override ISqlScripter GetSqlScripter()
        {
            return new OledbScriptGenerator();
        }

        /// <summary>
        /// Builds the schema first, then reads every row with an unfiltered SELECT * FROM
        /// [tableName] on the inherited connection, which must already be open. Each row is copied
        /// into its own object array sized to FieldCount, with DBNull values kept as returned by
        /// GetValues, and appended to table.DataRows.
        /// </summary>
        public override Table GetRawTable(string tableName)
        {
            TableSchema tableSchema = GetRawTableSchema(tableName);
            Table table = new Table(tableSchema);
            OdbcConnection cnn = ((OdbcConnection)connection);
            OdbcCommand cmd = cnn.CreateCommand();
            cmd.CommandText = SqlGenerator.SelectRows(tableName, null, null, culture);

            using (OdbcDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    object[] row = new object[reader.FieldCount];
                    reader.GetValues(row);
                    table.DataRows.Add(row);
                }
            }
            return table;
        }

        /// <summary>
        /// Same as GetRawTableSchema but with siplified Sql
        /// </summary>
        public TableSchema GetRawTableSchema(string tableName, string sql)
        {
            // A null name throws before any catalog call; an empty name passes and simply matches
            // no catalog row.
            if (tableName == null)
                throw new ArgumentNullException("tableName");

            OdbcConnection connection = (OdbcConnection)this.connection;
            DataSet dstSet = new DataSet();
            // Starts from the "Tables" collection and appends the "Views" rows to it, so one
            // DataTable holds both kinds of object for the name filter below.
            DataTable table = connection.GetSchema("Tables");
            DataTable tableView;
            int counter;
            try
            {
                // Drivers that cannot return a "Views" collection make GetSchema throw; the empty
                // catch keeps the table rows gathered so far and goes on without views.
                tableView = connection.GetSchema("Views");
                for (counter = 0; counter < tableView.Rows.Count; counter++)
                {
                    table.ImportRow(tableView.Rows[counter]);
                }
            }
            catch (Exception) { }

            // Picks the catalog column whose name contains both "table" and "name" in any case,
            // and the last such column wins. With the usual TABLE_CAT, TABLE_SCHEM, TABLE_NAME and
            // TABLE_TYPE columns this picks TABLE_NAME; if no column matches, the literal
            // "TABLE_NAME" is used.
            string tableNameColumn = "TABLE_NAME";
            for (int m = 0; m < table.Columns.Count; m++)
            {
                if (table.Columns[m].ToString().ToLower().Contains("table") && table.Columns[m].ToString().ToLower().Contains("name"))
                {
                    tableNameColumn = table.Columns[m].ToString();
                }

            }
            // Removes every row whose name differs from tableName, using a case-sensitive ordinal
            // comparison, so "orders" does not keep "Orders". The i-- after RemoveAt keeps the
            // loop on the row that slid into the freed slot. Several rows can survive, for example
            // the same name in two schemas.
            for (int i = 0; i < table.Rows.Count; i++)
            {
                if (!table.Rows[i][tableNameColumn].ToString().Equals(tableName))
                {
                    table.Rows.RemoveAt(i);
                    i--;
                }
            }
            dstSet.Tables.Add(table);
            // The sql text is stored as each schema's SqlExpression.
            List<TableSchema> schemas = GetBasicSchemas(dstSet, sql);

            // Create an empty "dummy" command with only the query in it (we need this
            // for GetSchema to work in casess when we have multiple queries that return
            // multiple tables.
            OdbcCommand cmd = connection.CreateCommand();
            // The command holds only the query text, so GetSchemaTable describes exactly the
            // columns that query returns.
            cmd.CommandText = sql;

            // SchemaOnly is tried first. If it reports no fields, that reader is closed and
            // disposed before the same command runs again with KeyInfo, because a second reader
            // cannot be opened while the first is still open on the command's connection.
            OdbcDataReader dataReader = (OdbcDataReader)cmd.ExecuteReader(CommandBehavior.SchemaOnly);
            if (dataReader != null && dataReader.FieldCount < 1)
            {
                dataReader.Close();
                dataReader.Dispose();
                dataReader = (OdbcDataReader)cmd.ExecuteReader(CommandBehavior.KeyInfo);
            }
            try
            {
                dstSet = new DataSet();
                // The reader's schema table supplies ColumnName, DataType, ColumnSize,
                // NumericPrecision and NumericScale in the shape AddColumnsToSchemas reads. Only
                // the first schema is returned, and it carries the query's columns.
                table = dataReader.GetSchemaTable();
                dstSet.Tables.Add(table);
                AddColumnsToSchemas(schemas, dstSet);
                return schemas[0];
            }
            catch (Exception e)
            {
                throw e;
            }
            finally
            {
                // The active reader, whichever behaviour produced it, is disposed here both on
                // success and when building the schema throws.
                if (dataReader != null)
                    dataReader.Dispose();
            }

        }

        /// <summary>
        /// Filters the merged table and view catalog to rows whose TABLE_NAME equals tableName
        /// (case-sensitive), builds the basic schemas, then filters the "Columns" collection the
        /// same way and passes it to AddColumnsToSchemas. Unlike the overload that takes query
        /// text, this one reads TABLE_NAME by that fixed name and sets no SqlExpression.
        /// </summary>
        protected override TableSchema GetRawTableSchema(string tableName)
        {
            if (tableName == null)
                throw new ArgumentNullException("tableName");
            OdbcConnection connection = (OdbcConnection)this.connection;
            DataSet dstSet = new DataSet();
            DataTable table = connection.GetSchema("Tables");
            DataTable tableView;
            int counter;
            try
            {
                tableView = connection.GetSchema("Views");
                for (counter = 0; counter < tableView.Rows.Count; counter++)
                {
                    table.ImportRow(tableView.Rows[counter]);
                }
            }
            catch (Exception) { }

            // The i-- after RemoveAt re-checks the row that moved into index i, so no row is
            // skipped while deleting in place.
            for (int i = 0; i < table.Rows.Count; i++)
            {

                if (!table.Rows[i]["TABLE_NAME"].ToString().Equals(tableName))
                {

                    table.Rows.RemoveAt(i);
                    i--;
                }
            }
            dstSet.Tables.Add(table);

            List<TableSchema> schemas = GetBasicSchemas(dstSet);

            dstSet = new DataSet();
            table = connection.GetSchema("Columns");
            // The "Columns" collection is narrowed to the same table name before the column pass,
            // so AddColumnsToSchemas only sees this table's rows.
            for (int i = 0; i < table.Rows.Count; i++)
            {
                if (!table.Rows[i]["TABLE_NAME"].ToString().Equals(tableName))
                {
                    table.Rows.RemoveAt(i);
                    i--;
                }
            }
            dstSet.Tables.Add(table);
            AddColumnsToSchemas(schemas, dstSet);

            return schemas[0];
        }

        /// <summary>
        /// Runs the same steps as GetRawTableSchema(string): table and view catalog filtered by
        /// TABLE_NAME, basic schemas, then "Columns" rows filtered by the same name and attached to
        /// the first schema.
        /// </summary>
        protected override TableSchema GetTableSchema2(string tableName)
        {
            if (tableName == null)
                throw new ArgumentNullException("tableName");
            OdbcConnection connection = (OdbcConnection)this.connection;
            DataSet dstSet = new DataSet();
            DataTable table = connection.GetSchema("Tables");
            DataTable tableView;
            int counter;
            try
            {
                tableView = connection.GetSchema("Views");
                for (counter = 0; counter < tableView.Rows.Count; counter++)
                {
                    table.ImportRow(tableView.Rows[counter]);
                }
            }
            catch (Exception) { }

            for (int i = 0; i < table.Rows.Count; i++)
            {

                if (!table.Rows[i]["TABLE_NAME"].ToString().Equals(tableName))
                {

                    table.Rows.RemoveAt(i);
                    i--;
                }
            }
            dstSet.Tables.Add(table);
            List<TableSchema> schemas = GetBasicSchemas(dstSet);
            dstSet = new DataSet();
            table = connection.GetSchema("Columns");
            for (int i = 0; i < table.Rows.Count; i++)
            {
                if (!table.Rows[i]["TABLE_NAME"].ToString().Equals(tableName))
                {
                    table.Rows.RemoveAt(i);
                    i--;
                }
            }
            dstSet.Tables.Add(table);
            AddColumnsToSchemas(schemas, dstSet);
            return schemas[0];
        }

        /// <summary>
        /// Returns one TableSchema per named table or view in the catalog. No column information is
        /// attached on this path.
        /// </summary>
        protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
        {
            OdbcConnection connection = (OdbcConnection)this.connection;
            DataTable table = connection.GetSchema("Tables");
            DataTable tableView;
            int counter;
            try
            {
                tableView = connection.GetSchema("Views");
                for (counter = 0; counter < tableView.Rows.Count; counter++)
                {
                    table.ImportRow(tableView.Rows[counter]);
                }
            }
            catch (Exception) { }

            DataSet dstSet = new DataSet();
            dstSet.Tables.Add(table);
            List<TableSchema> schemas = GetBasicSchemas(dstSet);
            return schemas;

        }

        /// <summary>
        /// Builds a three-column foreign-key table for tableName. The DataTable.Select filter
        /// doubles single quotes so that a name like O'Brien stays inside the literal, and a null
        /// tableName filters on an empty string. From each matching row, ordinals 9, 2 and 3 are
        /// copied, in that order, into FK_COLUMN_NAME, PK_TABLE_NAME and PK_COLUMN_NAME.
        /// </summary>
        protected override System.Data.DataTable GetSchemaRelationshipDataTable(string tableName)
        {
            OdbcConnection connection = (OdbcConnection)this.connection;
            DataTable table = connection.GetSchema("ForeignKeys");
            System.Data.DataRow[] foreignKeyRows = table.Select("FK_TABLE_NAME='" + (tableName ?? string.Empty).Replace("'", "''") + "'");

            // Table for the results.
            DataTable resultTable = new DataTable();
            resultTable.Columns.Add("FK_COLUMN_NAME");
            resultTable.Columns.Add("PK_TABLE_NAME");
            resultTable.Columns.Add("PK_COLUMN_NAME");

            for (int i = 0; i < foreignKeyRows.Length; i++)
            {
                object[] values = new object[] { foreignKeyRows[i][9], foreignKeyRows[i][2], foreignKeyRows[i][3] };
                resultTable.Rows.Add(values);
            }
            return resultTable;
        }

        protected override string QueryProviderName
        {
            get { return QUERY_PROVIDER_NAME; }
        }

        protected override bool IsOlap
        {
            get { return false; }
        }

        protected override bool UseGlobalConnectionPool
        {
            get { return false; }
        }

        #region IDatabase

        /// <summary>
        /// Every call returns the same shared OdbcExceptionProvider.Instance.
        /// </summary>
        internal override IExceptionProvider GetExceptionProvider()
        {
            return OdbcExceptionProvider.Instance;
        }

        /// <summary>
        /// Each call creates a new metadata provider bound to this database instance.
        /// </summary>
        internal override IMetadataProvider GetMetadataProvider()
        {
            return new OdbcMetadataProvider(this);
        }

        /// <summary>
        /// Answers dimension and member metadata requests by delegating to the IProvider registered
        /// under "sql". Each method wraps the caller's callbacks in a consumer object and takes the
        /// data source, dimension and level from its argument. It then gets an open connection from
        /// the database, assigns it to the provider's Connection, makes the one provider call and
        /// hands the connection back through CloseConnection.
        /// </summary>
        private class OdbcMetadataProvider : IMetadataProvider
        {
            private OdbcDatabase database;
            private IProvider metadataProvider;

            public OdbcMetadataProvider(OdbcDatabase database)
            {
                if (database == null)
                    throw new ArgumentNullException("database");
                this.database = database;

                // The provider is looked up once per OdbcMetadataProvider and reused by every
                // method, with its Connection replaced on each call.
                this.metadataProvider = ProviderInfo.GetProvider(OdbcDatabase.QUERY_PROVIDER_NAME);
            }

            #region IMetadataProvider Members

            /// <summary>
            /// Casts member's parent dimension and level to Data.Dimension and Data.Level; other
            /// implementations make the cast throw InvalidCastException before any connection is
            /// opened.
            /// </summary>
            public void GetAncestorMember(Data.Member member, Data.Level level, Data.MetaDataConsumers.MemberConsumerMethod callback1, Data.MetaDataConsumers.TimeMemberConsumerMethod callback2)
            {
                MemberConsumer handler = new MemberConsumer(callback1, callback2);
                Data.DataSource ds = member.ParentDimension.ParentDataSource;
                Data.Dimension d = (Data.Dimension)member.ParentDimension;
                Data.Level l = (Data.Level)member.ParentLevel;
                OdbcConnection cnn = (OdbcConnection)database.GetOpenConnection();
                metadataProvider.Connection = cnn;
                metadataProvider.GetAncestorMember(ds, d, l, member, level, handler);
                database.CloseConnection(cnn);
            }

            /// <summary>
            /// The data source comes from the dimension itself; the consumer receives the
            /// dimension's default member through callback1 or callback2.
            /// </summary>
            public void GetDefaultMember(Data.Dimension dimension, Data.MetaDataConsumers.MemberConsumerMethod callback1, Data.MetaDataConsumers.TimeMemberConsumerMethod callback2)
            {
                MemberConsumer handler = new MemberConsumer(callback1, callback2);
                Data.DataSource ds = dimension.ParentDataSource;
                OdbcConnection cnn = (OdbcConnection)database.GetOpenConnection();
                metadataProvider.Connection = cnn;
                metadataProvider.GetDefaultMemberForDimension(ds, dimension, handler);
                database.CloseConnection(cnn);
            }

            /// <summary>
            /// The callback is wrapped in a MeasureConsumer, and the lookup asks for the measure
            /// dimension's default member.
            /// </summary>
            public void GetDefaultMeasure(Data.Dimension dimension, Data.MetaDataConsumers.MeasureConsumerMethod callback)
            {
                MeasureConsumer handler = new MeasureConsumer(callback);
                Data.DataSource ds = dimension.ParentDataSource;
                OdbcConnection cnn = (OdbcConnection)database.GetOpenConnection();
                metadataProvider.Connection = cnn;
                metadataProvider.GetDefaultMemberForMeasureDimension(ds, dimension, handler);
                database.CloseConnection(cnn);

            }

            /// <summary>
            /// Lists the member attributes available for the level, taking the data source from the
            /// level's parent dimension.
            /// </summary>
            public void GetLevelAttributes(Data.Level level, Data.MetaDataConsumers.MemberAttributeConsumerMethod callback)
            {
                MemberAttributeConsumer handler = new MemberAttributeConsumer(callback);
                Data.DataSource ds = level.ParentDimension.ParentDataSource;
                Data.Dimension d = (Data.Dimension)level.ParentDimension;
                OdbcConnection cnn = (OdbcConnection)database.GetOpenConnection();
                metadataProvider.Connection = cnn;
                metadataProvider.GetAvailableMemberAttributesForLevel(ds, d, level, handler);
                database.CloseConnection(cnn);
            }

            /// <summary>
            /// Reads the attributes of one member, taking data source, dimension and level from the
            /// member's parents, with the same casts as GetAncestorMember.
            /// </summary>
            public void GetMemberAttributes(Data.Member member, Data.MetaDataConsumers.MemberAttributeConsumerMethod callback)
            {
                MemberAttributeConsumer handler = new MemberAttributeConsumer(callback);
                Data.DataSource ds = member.ParentDimension.ParentDataSource;
                Data.Dimension d = (Data.Dimension)member.ParentDimension;
                Data.Level l = (Data.Level)member.ParentLevel;
                OdbcConnection cnn = (OdbcConnection)database.GetOpenConnection();
                metadataProvider.Connection = cnn;
                metadataProvider.GetMemberAttributes(ds, d, l, member, handler);
                database.CloseConnection(cnn);
            }

            #endregion
        }
        #endregion

        public override DateTime TableLastModified(string tableName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        /// <summary>
        /// The limit properties report 900 bytes per index key, 7860 per row, 8000 per column and
        /// 16 columns per index.
        /// </summary>
        public override int MaxIndexSize
        {
            get { return MAX_INDEX_SIZE; }
        }

        public override int MaxRowSize
        {
            get { return MAX_ROW_SIZE; }
        }

        public override int MaxColumnSize
        {
            get { return MAX_COLUMN_SIZE; }
        }

        public override int MaxColumnsPerIndex
        {
            get { return MAX_COLUMNS_PER_INDEX; }
        }

        public override string ProviderName
        {
            get
            {
                return PROVIDER;
            }
        }

        #endregion

        protected readonly string localMachine = Environment.MachineName;
        /// <summary>
        /// LCID 1033 (en-US) with useUserOverride false, so local user settings never change the
        /// formats. GetRawTable passes it to SelectRows.
        /// </summary>
        protected readonly CultureInfo culture = new CultureInfo(1033, false);


        /// <summary>
        /// The full connection string is kept in serverName; GetPreparedConnection falls back to it
        /// and ConnectionProperties hands it back.
        /// </summary>
        public OdbcDatabase(string connectionString)
        {
            this.serverName = connectionString;
        }

        /// <summary>
        /// Converts to long and always sets newValue, starting at long.MinValue, which is what null
        /// and DBNull leave behind with Success. Doubles and decimals go through Convert.ToInt64,
        /// which rounds to the nearest integer with ties to even. Truncated is added when there was
        /// a fraction, so 2.7 gives 3 with Success|Truncated while 4.0 gives 4 with Success. Values
        /// beyond long's range throw OverflowException. Strings use long.TryParse in the current
        /// culture, so "12" succeeds and "1.5" gives Failure. Float, byte, bool and other types
        /// give Failure.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToBigInt(object value, out long newValue)
        {
            newValue = long.MinValue;

            if (value == null || value == DBNull.Value)
                return AnalyticDatabase.DataTypeCastResult.Success;
            else if (value is long)
            {
                newValue = (long)value;
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is int)
            {
                newValue = Convert.ToInt64((int)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is short)
            {
                newValue = Convert.ToInt64((short)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is double)
            {
                double d = (double)value;
                newValue = Convert.ToInt64((double)value);
                return d - Math.Floor(d) == 0d ? AnalyticDatabase.DataTypeCastResult.Success : AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            }
            else if (value is decimal)
            {
                decimal d = (decimal)value;
                newValue = Convert.ToInt64((decimal)value);
                return d - Math.Floor(d) == 0m ? AnalyticDatabase.DataTypeCastResult.Success : AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            }
            else if (value is String)
            {
                long i64;
                if (long.TryParse(value.ToString(), out i64))
                {
                    newValue = i64;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                return AnalyticDatabase.DataTypeCastResult.Failure;
            }

            return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Converts to int and boxes the result. Null and DBNull give Success with a null newValue.
        /// Every long, short, double or decimal input returns Success|Truncated even when the value
        /// fits exactly, for example short 5 gives 5 with Truncated. Doubles round to nearest with
        /// ties to even (3.5 gives 4), and values outside int's range throw OverflowException.
        /// Strings that int.TryParse accepts give plain Success.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToInt(object value, out object newValue)
        {
            newValue = null;

            if (value == null || value == DBNull.Value)
                return AnalyticDatabase.DataTypeCastResult.Success;
            else if (value is int)
            {
                newValue = value;
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is long)
            {
                newValue = Convert.ToInt32((long)value);
                return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            }
            else if (value is short)
            {
                newValue = Convert.ToInt32((short)value);
                return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            }
            else if (value is double)
            {
                newValue = Convert.ToInt32((double)value);
                return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            }
            else if (value is decimal)
            {
                newValue = Convert.ToInt32((decimal)value);
                return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            }
            else if (value is String)
            {
                int i32;
                if (int.TryParse(value.ToString(), out i32))
                {
                    newValue = i32;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                return AnalyticDatabase.DataTypeCastResult.Failure;
            }
            return AnalyticDatabase.DataTypeCastResult.Failure;

        }

        /// <summary>
        /// Converts to short, following the same pattern as CastToInt. Any long, int, double or
        /// decimal input gets Success|Truncated. A value outside −32768..32767, such as 40000,
        /// makes Convert.ToInt16 throw OverflowException rather than returning Failure. Strings
        /// accepted by Int16.TryParse give plain Success.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToSmallInt(object value, out object newValue)
        {
            newValue = null;

            if (value == null || value == DBNull.Value)
                return AnalyticDatabase.DataTypeCastResult.Success;
            else if (value is short)
            {
                newValue = value;
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is long)
            {
                newValue = Convert.ToInt16((long)value);
                return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            }
            else if (value is int)
            {
                newValue = Convert.ToInt16((int)value);
                return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            }
            else if (value is double)
            {
                newValue = Convert.ToInt16((double)value);
                return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            }
            else if (value is decimal)
            {
                newValue = Convert.ToInt16((decimal)value);
                return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            }
            else if (value is String)
            {
                Int16 i16;
                if (Int16.TryParse(value.ToString(), out i16))
                {
                    newValue = i16;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                return AnalyticDatabase.DataTypeCastResult.Failure;
            }
            return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Converts to decimal with newValue starting at 0m, which null and DBNull leave with
        /// Success. Every numeric conversion reports plain Success without Truncated.
        /// Convert.ToDecimal throws OverflowException for a NaN or infinite double, or one beyond
        /// decimal's range. Strings parse with the current culture, so the accepted decimal
        /// separator depends on it. Float and other types give Failure.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToDecimal(object value, out decimal newValue)
        {
            newValue = 0m;

            if (value == null || value == DBNull.Value)
                return AnalyticDatabase.DataTypeCastResult.Success;
            else if (value is decimal)
            {
                newValue = (decimal)value;
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is long)
            {
                newValue = Convert.ToDecimal((long)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is int)
            {
                newValue = Convert.ToDecimal((int)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is short)
            {
                newValue = Convert.ToDecimal((short)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is double)
            {
                newValue = Convert.ToDecimal((double)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is String)
            {
                decimal dec;
                if (decimal.TryParse(value as string, out dec))
                {
                    newValue = dec;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                return AnalyticDatabase.DataTypeCastResult.Failure;
            }
            return AnalyticDatabase.DataTypeCastResult.Failure;

        }

        /// <summary>
        /// Null and DBNull give a null string; any other value becomes its ToString() text in the
        /// current culture, and both branches always report Success.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToNChar(object value, out string newValue)
        {
            newValue = null;

            if (value == null || value == DBNull.Value)
                return AnalyticDatabase.DataTypeCastResult.Success;
            else if (value is string)
            {
                newValue = value.ToString();
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else
            {
                newValue = value.ToString();
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
        }

        /// <summary>
        /// Null and DBNull give Success with DateTime.MinValue. Only boxed DateTime values succeed;
        /// any string, even one holding a date, returns Failure.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToDateTime(object value, CultureInfo culture, out DateTime newValue)
        {
            newValue = DateTime.MinValue;

            if (value == null || value == DBNull.Value)
                return AnalyticDatabase.DataTypeCastResult.Success;
            if (culture == null)
            {
                culture = CultureInfo.CurrentCulture;
            }

            if (value is DateTime)
            {
                newValue = (DateTime)value;
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else
            {
                return AnalyticDatabase.DataTypeCastResult.Failure;
            }
        }

        protected override bool SupportsSqlRankFunction
        {
            get { return false; }
        }

        protected override bool SupportsSqlRunningAggregationFunction
        {
            get { return false; }
        }

        public override bool SupportsGracefulCancellation
        {
            get { throw new Exception("The method or operation is not implemented."); }
        }

        /// <summary>
        /// Builds one INSERT statement per row, walking DataRows after Reset so iteration starts
        /// from the first row. Values are written in DataColumns order. An empty row writes NULL
        /// for every column. DateTime values pass through RaiseTo1900 and are quoted as "yyyy-MM-dd
        /// HH:mm:ss", with the "u" format's trailing Z trimmed. Decimals use the column's
        /// NumericScale in invariant culture, so 12.3 with scale 2 becomes 12.30. Long and int
        /// values are written unquoted and Single uses invariant culture. Any other value is quoted
        /// with single quotes doubled, so O'Brien becomes 'O''Brien'.
        /// </summary>
        protected override List<string> InsertSQL(string tableName, ITable table)
        {
            table.DataRows.Reset();

            List<string> sqlList = new List<string>();

            while (table.DataRows.MoveNext())
            {
                IDataRow row = table.DataRows.CurrentRow;

                string comma = ", ";
                StringBuilder columns = new StringBuilder();

                for (int i = 0; i < table.DataColumns.Count; i++)
                {
                    if (row.IsEmpty)
                    {
                        columns.Append("NULL");
                    }
                    else if (row[i] is ErroneousRowItem || row[i] == DBNull.Value || row[i] == null)
                    {
                        columns.Append("NULL");
                    }
                    else if (row[i] is DateTime)
                    {
                        DateTime d = (DateTime)row[i];
                        d = Helpers.RaiseTo1900(d);
                        columns.Append("'" + d.ToString("u").TrimEnd(new char[] { 'Z' }) + "'");


                    }
                    else if (row[i] is decimal)
                    {
                        decimal d = (decimal)row[i];
                        columns.Append(d.ToString("F" + table.DataColumns[i].NumericScale, CultureInfo.InvariantCulture));
                    }
                    else if (row[i] is long)
                    {
                        long l = (long)row[i];
                        columns.Append(l);
                    }
                    else if (row[i] is int)
                    {
                        int j = (int)row[i];
                        columns.Append(j);
                    }
                    else if (row[i] is Single)
                    {
                        Single f = (Single)row[i];
                        columns.Append(f.ToString(CultureInfo.InvariantCulture));
                    }
                    else if (row[i] != null)
                    {
                        string s = row[i].ToString();
                        columns.Append("'" + s.Replace("'", "''") + "'");
                    }

                    // A separator follows every value except the last, so three columns give "a,
                    // b, c".
                    if (i < table.DataColumns.Count - 1)
                        columns.Append(comma);
                }

                // InsertColumn wraps tableName in brackets and adds the value list unchanged.
                sqlList.Add(SqlGenerator.InsertColumn(tableName, columns.ToString()));
            }
            return sqlList;
        }
        /// <summary>
        /// Returns a list holding exactly one CREATE TABLE statement built from the table's column
        /// definitions.
        /// </summary>
        protected override List<string> CreateTableSQL(string tableName, ITable table)
        {
            string sql;
            sql = SqlGenerator.CreateTable(tableName, table.DataColumns);
            return new List<string> { sql };
        }

        /// <summary>
        /// Produces one CREATE INDEX statement per index, in the dictionary's index order.
        /// </summary>
        protected override List<string> CreateIndexSQL(string tableName, ITableIndexDictionary indexes)
        {
            List<string> sqlCommands = new List<string>();
            for (int i = 0; i < indexes.Count; i++)
            {
                sqlCommands.Add(SqlGenerator.CreateIndex(tableName, indexes[i]));
            }
            return sqlCommands;
        }
        /// <summary>
        /// GetQualifiedTableName brackets the name, so "a]b" is dropped as [a]]b].
        /// </summary>
        protected override List<string> DropTableSQL(string tableName)
        {
            return new List<string> { SqlGenerator.DeleteTable(tableName) };
        }

        /// <summary>
        /// Removes every row while keeping the table, using the same bracket quoting as
        /// DropTableSQL.
        /// </summary>
        protected override List<string> DeleteAllRowsSQL(string tableName)
        {
            return new List<string> { SqlGenerator.DeleteTableContent(tableName) };
        }

        protected override List<string> DeleteRowsByColumnValueSQL(string tableName, string filterColumnName, object filterColumnValue)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        protected override List<string> UpdateRowsByColumnValueSQL(string tableName, string columnName, object columnValue, string filterColumnName, object filterColumnValue)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        protected override string SelectRowsByColumnValueSQL(string tableName, string filterColumnName, object filterColumnValue)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        protected override string SelectAllRowsSQL(string tableName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        protected override string SelectAllTableNamesSQL(string database, out string tableColumnName)
        {
            tableColumnName = "tbl_name";
            return SqlGenerator.TableSchema(database, null);
        }

        #region protected abstract class SqlGenerator
        /// <summary>
        /// Static string builders for the SQL statements this class sends. Identifiers go in square
        /// brackets and text literals in single quotes, with the quote character inside each
        /// doubled.
        /// </summary>
        protected abstract class SqlGenerator
        {
            /// <summary>
            /// Builds one WHERE term, with any ']' in the column name doubled. Null or DBNull gives
            /// "[c] IS NULL", and numeric values are written unquoted, for example "[Qty] = 5".
            /// DateTime values pass through RaiseTo1900 and are formatted with culture (the current
            /// culture when null) inside CAST(N'...' AS DATETIME). Any other value becomes an N''
            /// literal with quotes doubled, so "[Name] = N'O''Brien'".
            /// </summary>
            private static string EqualsToValue(string columnName, object value, CultureInfo culture)
            {
                columnName = columnName.Replace("]", "]]");
                if (value == null || value == DBNull.Value)
                {
                    return "[" + columnName + "] IS NULL";
                }
                else if (value is short || value is int ||
                    value is long || value is double ||
                    value is decimal || value is double ||
                    value is float || value is short)
                    return "[" + columnName + "] = " + value;
                else if (value is DateTime)
                {
                    if (culture == null)
                    {
                        culture = CultureInfo.CurrentCulture;
                    }
                    DateTime d = (DateTime)value;
                    d = Helpers.RaiseTo1900(d);
                    return "[" + columnName + "] = CAST(N'" + d.ToString(culture) + "' AS DATETIME)";
                }
                else
                    return "[" + columnName + "] = N'" + value.ToString().Replace("'", "''") + "'";
            }

            /// <summary>
            /// Builds "CREATE TABLE [t] (...)" with one entry per column: the bracketed name, then
            /// the lowercased text of its DataType. A column with NumericPrecision above zero gets
            /// "(precision, scale)", for example "(18, 2)". Otherwise a text column gets its
            /// DataRealSize in parentheses.
            /// </summary>
            public static string CreateTable(string tableName, IDataColumnContainer columns)
            {
                StringBuilder sql = new StringBuilder();

                tableName = GetQualifiedTableName(tableName);

                sql.Append("CREATE TABLE ");
                sql.Append(tableName);
                sql.Append(" (");
                bool primaryKeyDeclared = false;
                for (int i = 0; i < columns.Count; i++)
                {
                    IDataColumn column = columns[i];
                    sql.Append("[");
                    sql.Append(column.Name);
                    sql.Append("]");
                    sql.Append(" ");
                    sql.Append(column.DataType.ToString().ToLower());
                    if (column.NumericPrecision > 0)
                    {
                        sql.Append("(" + column.NumericPrecision + ", " + column.NumericScale + ")");
                    }
                    else if (column.IsText)
                    {
                        sql.Append("(");
                        sql.Append(column.DataRealSize);
                        sql.Append(")");
                    }

                    // NOTE: We have to decide exactly how to declare key constraint...
                    // There are many ways to declare primary key.  We may make them part
                    // of the CREATE TABLE expression.  We can also try to declare them 
                    // separately.  Additionally there are issues with multicolumn primary
                    // keys.  For the moment we will only add primary keys consisting of 
                    // a single column and only if they have been declared (like identity).
                    if (column.IsPrimaryKey)
                    {
                        // A second column flagged IsPrimaryKey throws OdbcDBException, so the
                        // generated statement never declares more than one PRIMARY KEY.
                        if (primaryKeyDeclared)
                        {
                            throw new OdbcDBException("Cannot assign two columns as primary keys.");
                        }
                        sql.Append(" PRIMARY KEY");
                        primaryKeyDeclared = true;
                    }
                    if (i != columns.Count - 1)
                        sql.Append(", ");
                }
                sql.Append(")");
                return sql.ToString();
            }

            /// <summary>
            /// Builds "CREATE [UNIQUE] [CLUSTERED] INDEX [name] ON [table] ([c1], [c2], ...)".
            /// Columns[0] is read unconditionally, so the index must hold at least one column.
            /// </summary>
            public static string CreateIndex(string tableName, ITableIndex index)
            {
                tableName = GetQualifiedTableName(tableName);

                StringBuilder sql = new StringBuilder();

                sql.Append("CREATE");
                if (index.IsUnique)
                {
                    sql.Append(" UNIQUE");
                }
                if (index.IsClustered)
                {
                    sql.Append(" CLUSTERED");
                }

                sql.Append(" INDEX [");
                sql.Append(index.Name);
                sql.Append("] ON ");
                sql.Append(tableName);
                sql.Append(" (");

                sql.Append("[");
                sql.Append(index.Columns[0].Name);
                sql.Append("]");

                for (int i = 1; i < index.Columns.Count; i++)
                {
                    sql.Append(", ");
                    sql.Append("[");
                    sql.Append(index.Columns[i].Name);
                    sql.Append("]");
                }
                sql.Append(")");
                return sql.ToString();
            }

            public static string DeleteTable(string tableName)
            {
                tableName = GetQualifiedTableName(tableName);
                return "DROP TABLE " + tableName;
            }

            public static string DeleteTableContent(string tableName)
            {
                tableName = GetQualifiedTableName(tableName);
                return "DELETE FROM " + tableName;
            }

            /// <summary>
            /// Returns the name unchanged when its first four characters equal ".sys" in any case.
            /// Otherwise it doubles every ']' and wraps the result in brackets, so a]b becomes
            /// [a]]b]. A null tableName throws NullReferenceException when Length is read.
            /// </summary>
            public static string GetQualifiedTableName(string tableName)
            {
                if (tableName.Length >= 4 && tableName.Substring(0, 4).ToLower() == ".sys")
                    return tableName;
                StringBuilder sb = new StringBuilder();
                for (int i = 0; i < tableName.Length; i++)
                {
                    if (tableName[i] == ']')
                    {
                        sb.Append("]]");
                    }
                    else
                        sb.Append(tableName[i]);
                }
                return "[" + sb + "]";
            }

            /// <summary>
            /// Both arrays null gives "SELECT * FROM [t]". Differing nullness, differing lengths or
            /// a null element throws ArgumentException, so EqualsToValue's IS NULL branch is only
            /// reached with DBNull.Value. Two empty arrays fall into the multi-column branch, where
            /// columnNames[0] throws IndexOutOfRangeException. For example, names {"A","B"} with
            /// values {1,"x"} give "SELECT * FROM [t] WHERE [A] = 1 AND [B] = N'x'".
            /// </summary>
            public static string SelectRows(string tableName, string[] columnNames, object[] columnValues, CultureInfo culture)
            {
                if ((columnNames != null && columnValues == null) ||
                    (columnNames == null && columnValues != null))
                {
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
                }
                if (columnNames != null && columnNames.Length != columnValues.Length)
                {
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
                }

                tableName = GetQualifiedTableName(tableName);
                if (columnNames == null)
                {
                    return "SELECT * FROM " + tableName;
                }
                if (columnNames.Length == 1)
                {
                    if (columnNames[0] == null)
                    {
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    }
                    if (columnValues[0] == null)
                    {
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                    }

                    return "SELECT * FROM " + tableName + " WHERE " + EqualsToValue(columnNames[0], columnValues[0], culture);
                }
                else
                {
                    StringBuilder sql = new StringBuilder();
                    if (columnNames[0] == null)
                    {
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    }
                    if (columnValues[0] == null)
                    {
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                    }

                    sql.Append("SELECT * FROM " + tableName + " WHERE " + EqualsToValue(columnNames[0], columnValues[0], culture));

                    for (int i = 1; i < columnNames.Length; i++)
                    {
                        if (columnNames[i] == null)
                        {
                            throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                        }
                        if (columnValues[i] == null)
                        {
                            throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                        }

                        sql.Append(" AND " + EqualsToValue(columnNames[i], columnValues[i], culture));
                    }
                    return sql.ToString();
                }
            }

            /// <summary>
            /// Lists distinct tbl_name and type values for tables and views. When tableName is
            /// given, it adds an equality filter with single quotes doubled; databaseName is not
            /// part of the text.
            /// </summary>
            public static string TableSchema(string databaseName, string tableName)
            {
                string sql = "SELECT DISTINCT [tbl_name], [type] FROM sqlite_master WHERE [TYPE] IN ('table', 'view')";

                if (tableName != null)
                    sql += " AND [tbl_name] = '" + tableName.Replace("'", "''") + "'";

                return sql;
            }

            public static string ColumnSchema(string databaseName, string tableName)
            {
                string sql = "PRAGMA table_info ([";

                if (tableName != null)
                    sql += tableName.Replace("]", "]]") + "])";

                return sql;
            }

            /// <summary>
            /// tableName is placed inside the brackets as given, and rowValues must already be the
            /// comma-separated, literal-formatted list that InsertSQL builds.
            /// </summary>
            public static string InsertColumn(string tableName, string rowValues)
            {
                string sql = "INSERT INTO [" + tableName + "] VALUES (" + rowValues + ")";
                return sql;
            }
        }
        #endregion

        /// <summary>
        /// Returns "serverName_dataBaseName.db" when dataBaseName is non-null, non-empty and
        /// different from PrismDatabase.Database, so ("srv", "sales") gives "srv_sales.db". In
        /// every other case it returns serverName unchanged.
        /// </summary>
        public static string GetSQLiteFileName(string serverName, string dataBaseName)
        {
            if (dataBaseName != null & dataBaseName != "" && dataBaseName != PrismDatabase.Database)
                return serverName + "_" + dataBaseName + ".db";
            else
                return serverName;
        }

        /// <summary>
        /// Each read builds a new OdbcConnectionProperties from serverName, an empty string and the
        /// current Culture, so changes to the returned object do not flow back.
        /// </summary>
        public override ConnectionProperties ConnectionProperties
        {
            get { return new OdbcConnectionProperties(serverName, string.Empty, this.Culture); }
        }
    }
}
