/*
 * Implements a SQL Server storage database. It builds and caches a connection string, and it reads
 * table and column metadata from INFORMATION_SCHEMA into TableSchema objects. When a table also
 * implements IDataReader, its data is written with SqlBulkCopy; other tables go through the base
 * class, which receives SQL text from the overridden *SQL methods. That SQL text comes from the
 * nested SqlGenerator, which brackets identifiers with ']' doubled and quotes literals with
 * apostrophes doubled. Row inserts are written to a temporary Unicode file and loaded by a
 * returned BULK INSERT statement. A nested metadata provider opens a connection for each lookup
 * and closes it afterwards, and the CastTo* overrides convert raw values to column types with
 * Success, Truncated or Failure flags.
 */
namespace Prism.Libraries.QuestionComposition.Databases.SqlServer
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.Data;
    using System.Text;
    using Prism.Libraries.QuestionComposition.Data;
    using Prism.Libraries.QuestionComposition.Data.MetaDataConsumers;
    using Prism.Libraries.QuestionComposition.Databases.Translation;
    using System.Data.SqlClient;
    using System.IO;
    using Prism.Runtime.UAS.Providers;

    /// <summary>
    /// Each attribute maps a query type to the runner class that executes it against this database,
    /// and TableQuery is named as the default query type.
    /// </summary>
    [QueryRunner(typeof(SqlQuery), typeof(SqlQueryRunner))]

    // SQL specific queries
    [QueryRunner(typeof(TableWhereColumnQuery), typeof(TableWhereColumnQueryRunner<SqlServer8Database>))]
    [DefaultQuery(typeof(TableQuery))]
    [QueryRunner(typeof(TableQuery), typeof(TableQueryRunner<SqlServer8Database>))]
    public class SqlServer8Database : StorageDatabase, IStorageDatabase
    {
        /// <summary>
        /// Provider key returned by both ProviderName and QueryProviderName, and used by
        /// SqlServerMetadataProvider to look up the registered metadata provider.
        /// </summary>
        public const string PROVIDER = "sql";

        #region Schema data Constants

        private const string SQL_TABLE_SCHEMA = "SELECT * from INFORMATION_SCHEMA.Tables WHERE (TABLE_TYPE = N'Base Table' OR TABLE_TYPE = N'Table')";
        private const string SCHEMA_TABLE_NAME_FIELD = "table_name";

        #endregion

        #region Misc constants

        /// <summary>
        /// Written between the values of a row in the temporary bulk insert file and passed to BULK
        /// INSERT as FIELDTERMINATOR, so the file and the statement agree on how fields split.
        /// </summary>
        private const string BULK_INSERT_FIELD_SEPARATOR = "|";
        /// <summary>
        /// Written after every row in the bulk insert file, the last one included, and passed to
        /// BULK INSERT as ROWTERMINATOR.
        /// </summary>
        private const string BULK_INSERT_ROW_TERMINATOR = "^";
        /// <summary>
        /// Key under which GetBasicSchemas stores each table's TABLE_TYPE, or "Unknown", in
        /// TableSchema.Properties.
        /// </summary>
        private const string PROPERTY_TABLETYPE = "TableType";

        private const int TEXT_COLUMN_MAX_SIZE = 100;

        #endregion

        #region Database Limitations

        // Max row size:  8,060 bytes.  Not including LOB data
        private const int SQL_SERVER_MAX_ROW_SIZE = 8060;

        // Max column size:  8,000 bytes.  nvarchar is limited to 4,000 (counted as 2 bytes each so thats 8,000 bytes)
        private const int SQL_SERVER_MAX_COL_SIZE = 8000;

        // Max index size: 900
        private const int SQL_SERVER_MAX_INDEX_SIZE = 900;

        // Maximum of 16 columns per index
        private const int MAX_COLUMNS_PER_INDEX = 16;

        // Row size is less - 7860 is what the create table fails on
        private const int MAX_ROW_SIZE = 7860;

        // Max column size - Use nvarchar because we wont want to deal with unicode issues
        private const int MAX_COLUMN_SIZE = SQL_SERVER_MAX_COL_SIZE;

        // Max index size
        private const int MAX_INDEX_SIZE = SQL_SERVER_MAX_INDEX_SIZE;

        #endregion

        #region Data type methods

        /// <summary>
        /// Returns the fixed storage size in bytes of a SQL Server type, used as DataSize for
        /// schema columns that are neither text, float, real nor decimal.
        /// </summary>
        private int GetDataTypeSize(SqlDbType dataType)
        {
            switch (dataType)
            {
                // sizeof gives 8, 4, 2 and 1 bytes for long, int, short and byte, which match
                // bigint, int, smallint and tinyint storage.
                case SqlDbType.BigInt:
                    return sizeof(long);

                case SqlDbType.Int:
                    return sizeof(int);

                case SqlDbType.SmallInt:
                    return sizeof(short);

                case SqlDbType.TinyInt:
                    return sizeof(byte);

                // Money, DateTime and Timestamp take 8 bytes; SmallMoney and SmallDateTime take 4.
                case SqlDbType.Money:
                    return 8;

                case SqlDbType.SmallMoney:
                    return 4;

                case SqlDbType.DateTime:
                    return 8;

                case SqlDbType.SmallDateTime:
                    return 4;

                case SqlDbType.Timestamp:
                    return 8;
            }

            // Any type without a case, for example Bit or UniqueIdentifier, returns 0, so such
            // columns get DataSize 0.
            return 0;
        }

        /// <summary>
        /// Maps a decimal precision to its storage size in four bands: 1-9 gives 5, 10-19 gives 9,
        /// 20-28 gives 13 and 29-38 gives 17 bytes. For example, decimal(18,2) has precision 18 and
        /// gets 9.
        /// </summary>
        private int GetDecimalDataSize(int precision)
        {
            if (precision >= 1 && precision <= 9)
            {
                return 5;
            }

            if (precision >= 10 && precision <= 19)
            {
                return 9;
            }

            if (precision >= 20 && precision <= 28)
            {
                return 13;
            }

            if (precision >= 29 && precision <= 38)
            {
                return 17;
            }

            // Precision 0, a negative value or anything above 38 falls through to 0. This includes
            // a column whose NUMERIC_PRECISION was not read.
            return 0;
        }

        /// <summary>
        /// Real uses the same precision bands as float. A real column reported with precision 24
        /// therefore gets 4 bytes.
        /// </summary>
        private int GetRealTypeDataSize(int precision)
        {
            return GetFloatDataSize(precision);
        }

        /// <summary>
        /// Float precision 1-24 takes 4 bytes and 25-53 takes 8, so a float column reported with
        /// precision 53 gets 8.
        /// </summary>
        private int GetFloatDataSize(int precision)
        {
            if (precision >= 1 && precision <= 24)
            {
                return 4;
            }

            if (precision >= 25 && precision <= 53)
            {
                return 8;
            }

            // Precision outside 1-53 gives 0, including the case where NumericPrecision was never
            // set from the schema.
            return 0;
        }

        #endregion

        #region Schema methods

        /// <summary>
        /// Turns the TABLE_NAME, TABLE_TYPE and TABLE_SCHEMA rows of a SqlGenerator.TableSchema
        /// result into TableSchema objects that have no columns yet. AddColumnsToSchemas fills in
        /// the columns afterwards, and the list keeps the result's row order.
        /// </summary>
        private List<TableSchema> GetBasicSchemas(DataSet dataSet)
        {
            // There should only be one table
            DataTable dataTable = dataSet.Tables[0];

            List<TableSchema> schemas = new List<TableSchema>();

            // Rows are read in result order. Callers that ask for one table return schemas[0], the
            // first matching row.
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                object tableNameObject = dataTable.Rows[i]["TABLE_NAME"];
                object tableTypeObject = dataTable.Rows[i]["TABLE_TYPE"];
                // The 'as' cast yields null when TABLE_SCHEMA is DBNull.
                string tableSchema = dataTable.Rows[i]["TABLE_SCHEMA"] as string;

                // Add in this schema
                if (tableNameObject != null && tableNameObject != System.DBNull.Value)
                {
                    // Rows whose TABLE_NAME is null or DBNull are skipped and produce no schema;
                    // both dates are set to DateTime.MinValue and the TABLE_SCHEMA text is passed
                    // as the last argument.
                    TableSchema t = new TableSchema(ProviderName, this.DatabaseName, tableNameObject.ToString(), DateTime.MinValue, DateTime.MinValue, string.Empty, tableSchema);
                    
                    // A TABLE_TYPE that is not a string, such as DBNull, is stored as "Unknown",
                    // so every schema built here carries the TableType property.
                    if (tableTypeObject is string)
                    {
                        t.Properties.Add(PROPERTY_TABLETYPE, tableTypeObject as string);
                    }
                    else
                    {
                        t.Properties.Add(PROPERTY_TABLETYPE, "Unknown");
                    }

                    schemas.Add(t);
                }
            }

            return schemas;
        }

        /// <summary>
        /// Attaches column definitions from a ColumnSchema result to the matching schemas in place.
        /// Each row describes one column, and its table is found through a key made from
        /// TABLE_SCHEMA and TABLE_NAME. Rows for tables not in the list are ignored, and columns
        /// whose DATA_TYPE the mapper rejects are left out.
        /// </summary>
        private void AddColumnsToSchemas(List<TableSchema> schemas, DataSet dataSet)
        {
            // There should only be one table
            DataTable dataTable = dataSet.Tables[0];

            // Capacity is preset to the schema count. Add throws on a duplicate key, for example
            // two schemas whose schema and table names concatenate to the same text.
            Dictionary<string, TableSchema> dictionary = new Dictionary<string, TableSchema>(schemas.Count);

            // Add all the schemas to a dictionary so we can access them by name
            for (int i = 0; i < schemas.Count; i++)
            {
                TableSchema schema = schemas[i];
                // The key joins schema and table name with no separator, so dbo and Orders give
                // "dboOrders"; a null SchemaName uses the table name alone.
                string name = (schema.SchemaName == null) ? schema.TableName : schema.SchemaName + schema.TableName;
                dictionary.Add(name, schema);
            }

            // Add the columns to the appropriate schemas
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                // Each row corresponds to a new column
                DataRow row = dataTable.Rows[i];
                object nameObject = row["TABLE_NAME"];
                // TABLE_SCHEMA may be DBNull. The 'as' cast below then gives null and the lookup
                // falls back to the bare table name.
                object schema = row["TABLE_SCHEMA"];

                // Add in this schema
                if (nameObject != null && nameObject != System.DBNull.Value && nameObject is string)
                {
                    // Find the schema
                    string name = nameObject as string;
                    string tableSchema = schema as string;
                    // Built the same way as the dictionary keys, so schema "dbo" and table
                    // "Orders" find the schema stored under "dboOrders".
                    string fullName = (tableSchema == null) ? name : (tableSchema + name);

                    TableSchema t;
                    // A row whose table is not in the dictionary is skipped. This happens when
                    // only one table's schema was fetched but the column query returned others of
                    // the same name.
                    if (dictionary.TryGetValue(fullName, out t))
                    {
                        // Details of the column
                        string columnName = (string)row["COLUMN_NAME"];
                        // These direct casts throw InvalidCastException if COLUMN_NAME or
                        // DATA_TYPE comes back as DBNull.
                        string dataType = (string)row["DATA_TYPE"];

                        // See if its supported
                        bool supported = true;
                        // NVarChar is only the initial value; it is replaced when the mapping
                        // succeeds and is never used when the mapping fails.
                        SqlDbType type = SqlDbType.NVarChar;

                        try
                        {
                            // Any exception from the mapper marks the type unsupported, and the
                            // column is then not added to the schema at all.
                            type = SqlDbTypeMapper.FromSqlDbTypeName(dataType);
                        }
                        catch (Exception)
                        {
                            supported = false;
                        }

                        if (supported)
                        {
                            // Get other stuff
                            object characterMaximumLength = row["CHARACTER_MAXIMUM_LENGTH"];
                            object numericPrecision = row["NUMERIC_PRECISION"];
                            object numericScale = row["NUMERIC_SCALE"];

                            // Build the column
                            Databases.DataColumn column = new Databases.DataColumn(columnName, columnName, type, 0);

                            // Text columns take their size from CHARACTER_MAXIMUM_LENGTH. The
                            // (int) unbox throws if that value is DBNull or boxed as another type.
                            if (column.IsText)
                            {
                                column.DataSize = (int)characterMaximumLength;
                            }
                            else
                            {
                                // NUMERIC_PRECISION is copied only when it arrives as a byte.
                                // Otherwise NumericPrecision keeps the value the DataColumn
                                // constructor gave it.
                                if (numericPrecision is Byte)
                                {
                                    column.NumericPrecision = (Byte)numericPrecision;
                                }

                                // NUMERIC_SCALE is copied only when it is boxed as int; DBNull
                                // leaves the scale unchanged.
                                if (numericScale is int)
                                {
                                    column.NumericScale = (int)numericScale;
                                }

                                // Float and real sizes depend on precision, for example 53 gives 8
                                // bytes. Decimal sizes come from the precision bands, for example
                                // 18 gives 9. Every other type uses the fixed size table.
                                if (type == SqlDbType.Float)
                                {
                                    column.DataSize = GetFloatDataSize(column.NumericPrecision);
                                }
                                else if (type == SqlDbType.Real)
                                {
                                    column.DataSize = GetRealTypeDataSize(column.NumericPrecision);
                                }
                                else if (type == SqlDbType.Decimal)
                                {
                                    column.DataSize = GetDecimalDataSize(column.NumericPrecision);
                                }
                                else
                                {
                                    // Fixed-size types get their byte count, for example 4 for
                                    // int. Any unlisted type gets 0.
                                    column.DataSize = GetDataTypeSize(type);
                                }
                            }

                            // Add it
                            t.DataColumns.Add(column);
                        }
                    }
                }
            }
        }

        #endregion
        #region Member fields

        // The culture we wish to convert dates to - 1033 is US English
        protected readonly CultureInfo culture = new CultureInfo(1033, false);
        /// <summary>
        /// Machine name of the process, read once when the instance is created.
        /// </summary>
        protected readonly string localMachine = Environment.MachineName;

        #endregion

        /// <summary>
        /// Passes the server, database, user name and password from the connection properties to
        /// the four-argument constructor.
        /// </summary>
        public SqlServer8Database(DatabaseConnectionProperties cp) : this(cp.Server, cp.Database, cp.UserName, cp.Password)
        {
        }

        /// <summary>
        /// Only stores the connection settings. No connection is opened, and the connection string
        /// is built on the first call to GetPreparedConnection.
        /// </summary>
        public SqlServer8Database(string serverName, string databaseName, string userName, string password)
        {
            // Null server and database names become empty strings, so the connection string
            // receives empty values rather than nulls.
            if (serverName == null)
            {
                serverName = string.Empty;
            }

            if (databaseName == null)
            {
                databaseName = string.Empty;
            }

            // Create the appropriate connection
            this.serverName = serverName;
            this.databaseName = databaseName;
            // userName and password are stored as given, nulls included. GetPreparedConnection
            // treats a null or empty userName as a request for integrated security.
            this.userName = userName;
            this.password = password;
        }

        /// <summary>
        /// Returns a new, unopened SqlConnection on every call. The connection string is built once
        /// and cached in connectionString.
        /// </summary>
        public override IDbConnection GetPreparedConnection()
        {
            // The string is built only while connectionString is null; later calls in this method
            // reuse the cached text unchanged.
            if (connectionString == null)
            {
                UalClient.ConnectionInfo ci = new UalClient.ConnectionInfo();
                ci.Add("Data Source", serverName);
                ci.Add("Database", databaseName);
                // Async mode, pooling with 5 to 60 pooled connections and a TimeOut of 40 are
                // fixed settings that every connection from this instance shares.
                ci.Add("Async", "true");
                ci.Add("Pooling", "true");
                ci.Add("Max Pool Size", "60");
                ci.Add("Min Pool Size", "5");
                ci.Add("TimeOut", "40");

                // A non-empty user name selects SQL authentication with UID and Password. A null
                // or empty name switches to integrated security through SSPI, and no credentials
                // are sent.
                if (!String.IsNullOrEmpty(userName))
                {
                    ci.Add("UID", userName);
                    ci.Add("Password", password);
                }
                else
                {
                    ci.Add("Integrated Security", "SSPI");
                }

                connectionString = ci.ToString();
            }

            // The connection is handed back unopened, so opening, closing and disposing it are
            // left to the caller.
            SqlConnection dbc = new SqlConnection(connectionString);
            return dbc;
        }

        /// <summary>
        /// Creates a new SqlServerScriptGenerator on every call; no instance is shared.
        /// </summary>
        public override ISqlScripter GetSqlScripter()
        {
            return new Translation.SqlServerScriptGenerator();
        }

        /// <summary>
        /// Loads a whole table into memory. The schema comes from GetRawTableSchema, and every row
        /// is read with an unfiltered SELECT * and appended as an object array in column order.
        /// </summary>
        public override Table GetRawTable(string tableName)
        {
            // Makes sure we can fetch the tables   
            // Get the table schema
            TableSchema t = GetRawTableSchema(tableName);

            // Now build the table
            Table table = new Table(t);

            // Uses the inherited connection as-is. SqlCommand.ExecuteReader throws
            // InvalidOperationException unless that connection is already open.
            SqlConnection db = (SqlConnection)connection;
            SqlCommand c = db.CreateCommand();
            // Null filter arrays make SelectRows return SELECT * FROM the bracketed table name
            // with no WHERE clause.
            c.CommandText = SqlGenerator.SelectRows(tableName, null, null, culture);
            using (SqlDataReader reader = c.ExecuteReader())
            {
                while (reader.Read())
                {
                    // GetValues fills one slot per field, so each row array has FieldCount
                    // entries, and null cells come back as DBNull.Value.
                    object[] values = new object[reader.FieldCount];
                    reader.GetValues(values);
                    table.DataRows.Add(values);
                }
            }

            return table;
        }

        #region Raw methods

        /// <summary>
        /// Runs the table query and then the column query for one name against INFORMATION_SCHEMA
        /// and merges the results into a single TableSchema.
        /// </summary>
        protected override TableSchema GetRawTableSchema(string tableName)
        {
            // A null name is rejected here. Passed on to the generators, it would drop the name
            // filter and select every table.
            if (tableName == null)
            {
                throw new ArgumentNullException("tableName");
            }

            // Relies on the inherited connection. SqlDataAdapter.Fill opens a closed connection
            // itself and closes it again when it is done.
            SqlConnection db = (SqlConnection)connection;

            // Get the schemas
            string tableSchemaSql = SqlGenerator.TableSchema(this.databaseName, tableName);
            // The filter is TABLE_CATALOG equal to databaseName and TABLE_NAME equal to tableName,
            // so same-named tables in different schemas all come back.
            SqlDataAdapter adapter = new SqlDataAdapter(tableSchemaSql, db);
            DataSet dataSet = new DataSet();
            adapter.Fill(dataSet);

            // Build the tables
            List<TableSchema> schemas = GetBasicSchemas(dataSet);

            // The column query uses the same filter as the table query. If no table matched,
            // schemas is empty and the final schemas[0] throws ArgumentOutOfRangeException.
            string columnSchemaSql = SqlGenerator.ColumnSchema(this.databaseName, tableName);
            SqlCommand columnCommand = db.CreateCommand();
            columnCommand.CommandText = columnSchemaSql;
            adapter = new SqlDataAdapter(columnSchemaSql, db);
            dataSet = new DataSet();
            adapter.Fill(dataSet);

            // Add in the columns
            AddColumnsToSchemas(schemas, dataSet);

            // Return the first table - only one
            return schemas[0];
        }

        /// <summary>
        /// Runs the same two-query lookup as GetRawTableSchema, but each adapter is disposed in a
        /// finally block after its Fill, even when Fill throws.
        /// </summary>
        protected override TableSchema GetTableSchema2(string tableName)
        {
            // Null names are rejected before any SQL is built, for the same reason as in
            // GetRawTableSchema.
            if (tableName == null)
            {
                throw new ArgumentNullException("tableName");
            }

            SqlConnection db = (SqlConnection)connection;

            // Get the schemas
            string tableSchemaSql = SqlGenerator.TableSchema(this.databaseName, tableName);
            SqlDataAdapter adapter = new SqlDataAdapter(tableSchemaSql, db);
            DataSet dataSet = new DataSet();
            try
            {
                adapter.Fill(dataSet);
            }
            finally
            {
                adapter.Dispose();
            }


            // Build the tables
            List<TableSchema> schemas = GetBasicSchemas(dataSet);

            // If the table query found nothing, schemas is empty, and the final schemas[0] throws
            // after this second query has run.
            string columnSchemaSql = SqlGenerator.ColumnSchema(this.databaseName, tableName);
            SqlCommand columnCommand = db.CreateCommand();
            columnCommand.CommandText = columnSchemaSql;
            adapter = new SqlDataAdapter(columnSchemaSql, db);
            dataSet = new DataSet();
            try
            {
                adapter.Fill(dataSet);
            }
            finally
            {
                adapter.Dispose();
            }

            // Add in the columns
            AddColumnsToSchemas(schemas, dataSet);

            // Return the first table - only one
            return schemas[0];
        }

        /// <summary>
        /// Lists every table of the current catalog with one unfiltered TableSchema query. When
        /// fetchColumns is true, one unfiltered ColumnSchema query fills in the columns of all of
        /// them at once.
        /// </summary>
        protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
        {
            SqlConnection db = (SqlConnection)connection;

            // Get the schemas
            string tableSchemaSql = SqlGenerator.TableSchema(this.databaseName, null);
            // A null table name drops the TABLE_NAME filter, so every row
            // INFORMATION_SCHEMA.TABLES holds for databaseName comes back, views included.
            SqlDataAdapter adapter = new SqlDataAdapter(tableSchemaSql, db);
            DataSet dataSet = new DataSet();
            adapter.Fill(dataSet);

            // Build the tables
            List<TableSchema> schemas = GetBasicSchemas(dataSet);

            // Without fetchColumns the schemas are returned with empty column lists and only the
            // TableType property set.
            if (fetchColumns)
            {
                string columnSchemaSql = SqlGenerator.ColumnSchema(this.databaseName, null);
                adapter = new SqlDataAdapter(columnSchemaSql, db);
                dataSet = new DataSet();
                adapter.Fill(dataSet);

                // Add in the columns
                AddColumnsToSchemas(schemas, dataSet);
            }

            return schemas;
        }

        /// <summary>
        /// Returns the foreign key columns of the named table with FKColumnName, PKTable and
        /// PKColumnName columns. The sysforeignkeys query runs first, and if it throws, the
        /// sys.foreign_keys catalog-view query runs once in its place.
        /// </summary>
        protected override DataTable GetSchemaRelationshipDataTable(string tableName)
        {
            
            DataSet dataSet = new DataSet();
            SqlDataAdapter adapter = new SqlDataAdapter();

            try
            {
                // The command is created on the inherited connection; Fill opens and closes it if
                // it is not already open.
                adapter.SelectCommand = ((SqlConnection)connection).CreateCommand();
                adapter.SelectCommand.CommandText = SqlGenerator.PublicForeignKeys(tableName);
                adapter.Fill(dataSet);
            }
            catch (Exception)
            {
                //2005, try second way
                //http://msdn.microsoft.com/en-us/library/ms189049.aspx
                adapter.Dispose();

                // The fallback query is not guarded, so an exception from this second attempt
                // reaches the caller.
                adapter.SelectCommand = ((SqlConnection)connection).CreateCommand();
                adapter.SelectCommand.CommandText = SqlGenerator.PublicForeignKeys2(tableName);
                adapter.Fill(dataSet);
            }

            // Tables[0] is the first result set filled by whichever query completed.
            return dataSet.Tables[0];
        }

        #endregion

        #region IDatabase Implementation

        /// <summary>
        /// Tables that also implement IDataReader are created empty and then streamed to the server
        /// with SqlBulkCopy. All other tables are handled by the base implementation.
        /// </summary>
        public override void CreateTable(ITable table)
        {
            if (table is IDataReader)
            {
                // SqlBulkCopy needs an existing destination, so the empty table is created before
                // any rows are written.
                CreateEmptyTable(table);
                SqlConnection db = (SqlConnection)connection;
                // With no column mappings set, SqlBulkCopy matches reader columns to table columns
                // by ordinal position.
                SqlBulkCopy bulkCopy = new SqlBulkCopy(db);
                // The destination is the bracketed name from GetQualifiedTableName, so a table
                // named A]B is written to [A]]B].
                bulkCopy.DestinationTableName = SqlGenerator.GetQualifiedTableName(table.Name);

                try
                {
                    bulkCopy.WriteToServer((IDataReader)table);
                }
                catch (Exception ex)
                {
                    // If the exception provider translates the error, the translated exception is
                    // thrown. If it returns null, 'throw;' rethrows the original with its stack
                    // trace intact.
                    var sqlEx = GetExceptionProvider().QueryExecution(ex);
                    if (sqlEx != null)
                        throw sqlEx;
                    else
                        throw;
                }
                finally
                {
                    // The finally block closes both the bulk copy and the inherited connection,
                    // whether the write succeeded or not.
                    bulkCopy.Close();
                    db.Close();
                }
            }
            else
            {
                base.CreateTable(table);
            }
        }

        /// <summary>
        /// Adds the rows of an IDataReader table to the table of the same name, creating it through
        /// CreateTable first when TableExists reports it missing. Other tables use the base
        /// implementation.
        /// </summary>
        public override void AppendTable(ITable table)
        {
            if (table is IDataReader)
            {
                if (table == null)
                {
                    throw new ArgumentNullException("table");
                }

                // If the table doesnt exist, create it
                if (!this.TableExists(table.Name))
                {
                    // CreateTable also bulk copies the reader's rows before the append below runs.
                    CreateTable(table);
                }

                // Unlike CreateTable, this takes a connection from GetOpenConnection, and the
                // finally block closes that connection.
                SqlConnection db = (SqlConnection)GetOpenConnection();
                SqlBulkCopy bulkCopy = new SqlBulkCopy(db);
                bulkCopy.DestinationTableName = SqlGenerator.GetQualifiedTableName(table.Name);

                try
                {
                    bulkCopy.WriteToServer((IDataReader)table);
                }
                catch (Exception ex)
                {
                    // Errors are translated the same way as in CreateTable, through the shared
                    // exception provider.
                    var sqlEx = GetExceptionProvider().QueryExecution(ex);
                    if (sqlEx != null)
                        throw sqlEx;
                    else
                        throw;
                }
                finally
                {
                    bulkCopy.Close();
                    db.Close();
                }
            }
            else
            {
                base.AppendTable(table);
            }
        }

        /// <summary>
        /// Always reports DateTime.MinValue; no modification time is queried from the server.
        /// </summary>
        public override DateTime TableLastModified(string tableName)
        {
            return DateTime.MinValue;
        }

        public override bool SupportsGracefulCancellation => true;

        #endregion

        #region IStorageDatabase Implementation

        /// <summary>
        /// Adapts IMetadataProvider to the provider registered under PROVIDER. Each method wraps
        /// its callbacks in a consumer, opens a connection from the owning database and assigns it
        /// to the provider. It then runs one lookup and closes the connection. All calls on one
        /// instance share that provider and its Connection property.
        /// </summary>
        private class SqlServerMetadataProvider : IMetadataProvider
        {
            private SqlServer8Database database;
            private IProvider metadataProvider;

            /// <summary>
            /// Throws on a null database. The provider is looked up once, here, and then reused by
            /// every method of this instance.
            /// </summary>
            public SqlServerMetadataProvider(SqlServer8Database database)
            {
                if (database == null)
                {
                    throw new ArgumentNullException("database");
                }

                this.database = database;
                metadataProvider = ProviderInfo.GetProvider(PROVIDER);
            }

            #region IMetaDataProvider Members

            /// <summary>
            /// Finds the ancestor of member at the given level. The data source, dimension and
            /// level come from the member's parents, and the casts throw if those are not the
            /// concrete Dimension and Level types.
            /// </summary>
            public void GetAncestorMember(Data.Member member, Data.Level level, MemberConsumerMethod callback1, TimeMemberConsumerMethod callback2)
            {
                MemberConsumer consumer = new MemberConsumer(callback1, callback2);


                DataSource ds = member.ParentDimension.ParentDataSource;
                Dimension d = (Dimension)(member.ParentDimension);
                Level l = (Level)(member.ParentLevel);

                // The connection is opened just for this lookup and handed back through the owning
                // database's CloseConnection once the lookup returns.
                SqlConnection connection = (SqlConnection)database.GetOpenConnection();
                metadataProvider.Connection = connection;

                metadataProvider.GetAncestorMember(ds, d, l, member, level, consumer);
                database.CloseConnection(connection);
            }

            /// <summary>
            /// Looks up the dimension's default member, with results delivered through the consumer
            /// built from both callbacks.
            /// </summary>
            public void GetDefaultMember(Data.Dimension dimension, MemberConsumerMethod callback1, TimeMemberConsumerMethod callback2)
            {
                MemberConsumer consumer = new MemberConsumer(callback1, callback2);

                DataSource ds = dimension.ParentDataSource;
                SqlConnection connection = (SqlConnection)database.GetOpenConnection();
                metadataProvider.Connection = connection;
                metadataProvider.GetDefaultMemberForDimension(ds, dimension, consumer);
                database.CloseConnection(connection);
            }

            /// <summary>
            /// Looks up the default member of a measure dimension and passes it on through a
            /// MeasureConsumer wrapping callback.
            /// </summary>
            public void GetDefaultMeasure(Data.Dimension dimension, MeasureConsumerMethod callback)
            {
                MeasureConsumer consumer = new MeasureConsumer(callback);

                DataSource ds = dimension.ParentDataSource;
                SqlConnection connection = (SqlConnection)database.GetOpenConnection();
                metadataProvider.Connection = connection;
                metadataProvider.GetDefaultMemberForMeasureDimension(ds, dimension, consumer);
                database.CloseConnection(connection);
            }

            /// <summary>
            /// Lists the member attributes available on a level, using the data source and concrete
            /// Dimension of the level's parent.
            /// </summary>
            public void GetLevelAttributes(Data.Level level, MemberAttributeConsumerMethod callback)
            {
                MemberAttributeConsumer consumer = new MemberAttributeConsumer(callback);

                DataSource ds = level.ParentDimension.ParentDataSource;
                Dimension d = (Dimension)(level.ParentDimension);

                SqlConnection connection = (SqlConnection)database.GetOpenConnection();
                metadataProvider.Connection = connection;
                metadataProvider.GetAvailableMemberAttributesForLevel(ds, d, level, consumer);
                database.CloseConnection(connection);
            }

            /// <summary>
            /// Reads the attribute values of one member, which is located through its parent
            /// dimension and level.
            /// </summary>
            public void GetMemberAttributes(Data.Member member, MemberAttributeConsumerMethod callback)
            {
                MemberAttributeConsumer consumer = new MemberAttributeConsumer(callback);

                DataSource ds = member.ParentDimension.ParentDataSource;
                Dimension d = (Dimension)(member.ParentDimension);
                Level l = (Level)(member.ParentLevel);

                SqlConnection connection = (SqlConnection)database.GetOpenConnection();
                metadataProvider.Connection = connection;
                metadataProvider.GetMemberAttributes(ds, d, l, member, consumer);
                database.CloseConnection(connection);
            }

            #endregion
        }

        #endregion

        #region Properties

        /// <summary>
        /// These limits come from the constants above: 8000-byte columns, 900-byte index keys, at
        /// most 16 columns per index and a 7860-byte row.
        /// </summary>
        public override int MaxColumnSize
        {
            get
            {
                return MAX_COLUMN_SIZE;
            }
        }

        public override int MaxIndexSize
        {
            get
            {
                return MAX_INDEX_SIZE;
            }
        }

        /// <summary>
        /// Callers sizing rows get 7860 bytes, which is 200 below SQL_SERVER_MAX_ROW_SIZE.
        /// </summary>
        public override int MaxRowSize
        {
            get
            {
                return MAX_ROW_SIZE;
            }
        }

        public override int MaxColumnsPerIndex
        {
            get
            {
                return MAX_COLUMNS_PER_INDEX;
            }
        }

        public override string ProviderName
        {
            get { return PROVIDER; }
        }

        #endregion

        protected override string QueryProviderName => PROVIDER;

        protected override bool IsOlap => false;

        protected override bool UseGlobalConnectionPool => false;

        /// <summary>
        /// Converts a raw value to long and reports the outcome as flags. Whole values succeed
        /// plainly, fractional numbers add Truncated, and unparsable strings or unknown types
        /// return Failure.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToBigInt(object value, out long newValue)
        {
            // Null and DBNull return Success with newValue left at long.MinValue.
            newValue = long.MinValue;

            if (value == null || value == DBNull.Value)
            {
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

            if (value is long)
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
                // Convert.ToInt64 rounds to the nearest integer with ties to even, so 2.5 gives 2
                // and 3.7 gives 4. Values beyond the long range throw OverflowException.
                double d = (double)value;

                newValue = Convert.ToInt64(d);

                // d - Math.Floor(d) is zero only for whole numbers, so 7.0 returns Success and
                // 7.25 returns Success | Truncated.
                if (d - Math.Floor(d) == 0)
                {
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else
                {
                    return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
                }
            }
            else if (value is decimal)
            {
                decimal d = (decimal)value;

                // Decimal rounding also goes to the nearest integer with ties to even, and values
                // outside the long range throw OverflowException instead of returning Failure.
                newValue = Convert.ToInt64(d);

                if (d - Math.Floor(d) == 0)
                {
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else
                {
                    return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
                }
            }
            else if (value is string)
            {
                // Attempt to convert - this will return false if it fails
                long l;
                // TryParse uses the current culture and integer style, so "1,000" and "12.0" both
                // fail; newValue then stays long.MinValue.
                bool success = Int64.TryParse(value.ToString(), out l);

                if (success)
                {
                    newValue = l;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else
                {
                    return AnalyticDatabase.DataTypeCastResult.Failure;
                }
            }
            else
            {
                // Any other type, such as bool or DateTime, returns Failure with newValue at
                // long.MinValue.
                return AnalyticDatabase.DataTypeCastResult.Failure;
            }
        }

        /// <summary>
        /// Converts db columns to int
        /// </summary>
        /// <param name="value"></param>
        /// <param name="newValue"></param>
        /// <returns></returns>
        protected override AnalyticDatabase.DataTypeCastResult CastToInt(object value, out object newValue)
        {
            // Null and DBNull return Success and leave newValue null.
            newValue = null;

            if (value == null || value == DBNull.Value)
            {
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

            if (value is int)
            {
                newValue = value;
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is long)
            {
                // Every conversion from another numeric type is flagged Truncated even when it
                // fits, so 5L becomes 5 with Success | Truncated. Values outside the int range
                // throw OverflowException.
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
                // Double and decimal values round to the nearest integer with ties to even, so 2.5
                // becomes 2 and 3.5 becomes 4.
                newValue = Convert.ToInt32((double)value);
                return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            }
            else if (value is decimal)
            {
                newValue = Convert.ToInt32((decimal)value);
                return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            }
            else if (value is string)
            {
                // Attempt to convert - this will return false if it fails
                int i;
                // Strings parse as integers in the current culture: "42" succeeds plainly and
                // "42.0" returns Failure.
                bool success = Int32.TryParse(value.ToString(), out i);

                if (success)
                {
                    newValue = i;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else
                {
                    return AnalyticDatabase.DataTypeCastResult.Failure;
                }
            }
            else
            {
                return AnalyticDatabase.DataTypeCastResult.Failure;
            }
        }

        /// <summary>
        /// Follows the same pattern as CastToInt, for short. An existing short passes through
        /// unflagged, and other numeric types are converted with Truncated set. A value outside the
        /// short range, such as 40000, makes Convert.ToInt16 throw OverflowException.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToSmallInt(object value, out object newValue)
        {
            newValue = null;

            if (value == null || value == DBNull.Value)
            {
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

            if (value is short)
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
            else if (value is string)
            {
                // Attempt to convert - this will return false if it fails
                short i;
                // A string outside the short range, such as "40000", fails TryParse and returns
                // Failure rather than throwing.
                bool success = Int16.TryParse(value.ToString(), out i);

                if (success)
                {
                    newValue = i;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else
                {
                    return AnalyticDatabase.DataTypeCastResult.Failure;
                }
            }
            else
            {
                return AnalyticDatabase.DataTypeCastResult.Failure;
            }
        }

        /// <summary>
        /// Converts to decimal. Every numeric input succeeds without the Truncated flag, and null
        /// or DBNull succeed with newValue 0.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToDecimal(object value, out decimal newValue)
        {
            newValue = 0;

            if (value == null || value == DBNull.Value)
            {
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

            if (value is decimal)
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
                // Convert.ToDecimal on a double keeps at most 15 significant digits. It throws
                // OverflowException for values beyond the decimal range, NaN and infinity
                // included.
                newValue = Convert.ToDecimal((double)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is string)
            {
                // Attempt to convert - this will return false if it fails
                decimal d;
                // Decimal.TryParse uses the current culture and allows group separators, so under
                // US English "3,5" parses as 35 while "abc" returns Failure.
                bool success = Decimal.TryParse(value as string, out d);

                if (success)
                {
                    newValue = d;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else
                {
                    return AnalyticDatabase.DataTypeCastResult.Failure;
                }
            }
            else
            {
                return AnalyticDatabase.DataTypeCastResult.Failure;
            }
        }

        /// <summary>
        /// Any non-null value succeeds, and its ToString result becomes newValue. Numbers and dates
        /// are therefore formatted with the current culture.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToNChar(object value, out string newValue)
        {
            newValue = null;

            if (value == null || value == DBNull.Value)
            {
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

            if (value is string)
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
        /// Only values already typed DateTime succeed. Strings and every other type return Failure
        /// without any parsing, and null or DBNull succeed with DateTime.MinValue.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToDateTime(object value, CultureInfo culture, out DateTime newValue)
        {
            newValue = DateTime.MinValue;

            if (value == null || value == DBNull.Value)
            {
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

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
            get
            {
                return false;
            }
        }

        protected override bool SupportsSqlRunningAggregationFunction
        {
            get
            {
                return false;
            }
        }

        /// <summary>
        /// Each call builds a new metadata provider bound to this database.
        /// </summary>
        internal override IMetadataProvider GetMetadataProvider()
        {
            return new SqlServerMetadataProvider((SqlServer8Database)this);
        }

        /// <summary>
        /// Returns the shared SqlServerExceptionProvider.Instance, which CreateTable and
        /// AppendTable use to translate bulk copy failures.
        /// </summary>
        internal override IExceptionProvider GetExceptionProvider()
        {
            return SqlServerExceptionProvider.Instance;
        }

        #region Sql methods

        /// <summary>
        /// Writes every row of the table to a new temporary file and returns a one-element list
        /// holding a BULK INSERT statement that loads it. The path is read by the SQL Server
        /// process, so the server must be able to reach this machine's temp file, and this method
        /// does not delete it.
        /// </summary>
        protected override List<string> InsertSQL(string tableName, ITable table)
        {
            // Reset rewinds the row enumerator so every row is written, even if the rows were
            // enumerated earlier.
            table.DataRows.Reset();

            // Create a temp file
            string tempFilename = Path.GetTempFileName();

            // Encoding.Unicode writes little-endian UTF-16 with a byte order mark, which is what
            // DATAFILETYPE = 'widechar' in the generated statement reads.
            StreamWriter sw = new StreamWriter(tempFilename, false, System.Text.Encoding.Unicode);

            while (table.DataRows.MoveNext())
            {
                IDataRow row = table.DataRows.CurrentRow;
                // The separator starts empty and becomes '|' after the first field, so a row
                // holding a, b and c is written as a|b|c^.
                string seperator = "";
                for (int i = 0; i < table.DataColumns.Count; i++)
                {
                    sw.Write(seperator);

                    // Erroneous items, null and DBNull are all written as DBNull.Value, whose text
                    // is empty. A row of a, null and c is therefore written as a||c^.
                    if (row[i] is ErroneousRowItem)
                    {
                        sw.Write(DBNull.Value);
                    }
                    else if (row[i] == DBNull.Value || row[i] == null)
                    {
                        sw.Write(DBNull.Value);
                    }
                    else if (row[i] is DateTime)
                    {
                        DateTime d = (DateTime)row[i];
                        // The date goes through Helpers.RaiseTo1900 and is then written with the
                        // US English culture as month/day/year followed by 12-hour time.
                        d = Helpers.RaiseTo1900(d);

                        string t = d.ToString(culture);
                        sw.Write(t);
                    }
                    else if (row[i] is decimal)
                    {
                        decimal d = (decimal)row[i];
                        // The value is rounded to the column's scale with the fixed US English
                        // culture. For example, with NumericScale 2, 3.14159 is written as "3.14".
                        string t = d.ToString("F" + table.DataColumns[i].NumericScale, culture);
                        sw.Write(t);
                    }
                    else if (row[i] != null)
                    {
                        // Other values are written with their own ToString; numbers other than
                        // decimal follow the current culture here, not the fixed culture used for
                        // dates and decimals.
                        string value = row[i].ToString(); // For binary

                        sw.Write(value);
                    }

                    seperator = BULK_INSERT_FIELD_SEPARATOR;
                }

                // Every row, the last one included, ends with '^', so the file also ends with the
                // terminator.
                sw.Write(BULK_INSERT_ROW_TERMINATOR);
            }

            sw.Flush();
            // Flushing and closing before the statement is returned makes the file complete on
            // disk before BULK INSERT reads it.
            sw.Close();

            // BULK inserts are WAY faster!
            List<string> l = new List<string>();
            l.Add(SqlGenerator.BulkInsert(tableName, tempFilename, BULK_INSERT_FIELD_SEPARATOR, BULK_INSERT_ROW_TERMINATOR));
            return l;
        }

        /// <summary>
        /// Returns one CREATE TABLE statement built from the table's columns;
        /// SqlGenerator.CreateTable throws if more than one column is a primary key.
        /// </summary>
        protected override List<string> CreateTableSQL(string tableName, ITable table)
        {
            List<string> l = new List<string>();
            l.Add(SqlGenerator.CreateTable(tableName, table.DataColumns));
            return l;
        }

        /// <summary>
        /// Returns one CREATE INDEX statement per index in index order; an empty dictionary gives
        /// an empty list.
        /// </summary>
        protected override List<string> CreateIndexSQL(string tableName, ITableIndexDictionary indexes)
        {
            List<string> l = new List<string>();
            for (int i = 0; i < indexes.Count; i++)
            {
                l.Add(SqlGenerator.CreateIndex(tableName, indexes[i]));
            }
            return l;
        }

        /// <summary>
        /// Returns one DROP TABLE statement for the bracketed table name.
        /// </summary>
        protected override List<string> DropTableSQL(string tableName)
        {
            List<string> sql = new List<string>();
            sql.Add(SqlGenerator.DeleteTable(tableName));
            return sql;
        }

        /// <summary>
        /// Removes every row with an unfiltered DELETE and leaves the table in place.
        /// </summary>
        protected override List<string> DeleteAllRowsSQL(string tableName)
        {
            List<string> sql = new List<string>();
            sql.Add(SqlGenerator.DeleteTableContent(tableName));
            return sql;
        }

        /// <summary>
        /// Wraps the single name and value in one-element arrays so that DeleteRowsAnd builds a
        /// single WHERE term. A null columnValue makes it throw ArgumentException.
        /// </summary>
        protected override List<string> DeleteRowsByColumnValueSQL(string tableName, string columnName, Object columnValue)
        {
            string[] columnNames = { columnName };
            object[] columnValues = { columnValue };
            List<string> sql = new List<string>();
            sql.Add(SqlGenerator.DeleteRowsAnd(tableName, columnNames, columnValues));
            return sql;
        }

        /// <summary>
        /// Builds a one-column UPDATE whose WHERE tests one filter column, with dates formatted in
        /// the fixed US English culture.
        /// </summary>
        protected override List<string> UpdateRowsByColumnValueSQL(string tableName, string columnName, object columnValue, string filterColumnName, object filterColumnValue)
        {
            string[] columnNames = { columnName };
            object[] columnValues = { columnValue };
            string[] filterColumnNames = { filterColumnName };
            object[] filterColumnValues = { filterColumnValue };
            List<string> sql = new List<string>();
            sql.Add(SqlGenerator.UpdateTable(tableName, columnNames, columnValues, filterColumnNames, filterColumnValues, culture));
            return sql;
        }

        /// <summary>
        /// Wraps the single filter in arrays. SelectRows rejects a null value, but DBNull.Value is
        /// rendered as IS NULL.
        /// </summary>
        protected override string SelectRowsByColumnValueSQL(string tableName, string filterColumnName, object filterColumnValue)
        {
            string[] filterColumnNames = { filterColumnName };
            object[] filterColumnValues = { filterColumnValue };
            return SqlGenerator.SelectRows(tableName, filterColumnNames, filterColumnValues, culture);
        }

        protected override string SelectAllRowsSQL(string tableName)
        {
            return SqlGenerator.SelectRows(tableName, null, null, culture);
        }

        /// <summary>
        /// Reports TABLE_NAME as the result column holding names in the unfiltered TableSchema
        /// query.
        /// </summary>
        protected override string SelectAllTableNamesSQL(string database, out string tableColumnName)
        {
            tableColumnName = "TABLE_NAME";
            return SqlGenerator.TableSchema(database, null);
        }

        /// <summary>
        /// Static helpers that build SQL Server statement text by string concatenation. Identifiers
        /// are wrapped in brackets with ']' doubled, and text literals are written as N'...' with
        /// apostrophes doubled by EscapeLiteral.
        /// </summary>
        protected abstract class SqlGenerator
        {
            /// <summary>
            /// Doubles each apostrophe so the text stays inside its quotes: O'Neil becomes O''Neil.
            /// Null becomes an empty string.
            /// </summary>
            private static string EscapeLiteral(object value)
            {
                return value == null ? string.Empty : value.ToString().Replace("'", "''");
            }

            /// <summary>
            /// Builds one comparison term. Null or DBNull gives IS NULL, and numbers are written
            /// bare using the invariant culture. Dates become CAST(N'...' AS DATETIME), and any
            /// other value becomes an N'...' string literal.
            /// </summary>
            private static string EqualsToValue(string columnName, object value, CultureInfo culture)
            {
                // Escape closing brackets in the column name
                columnName = columnName.Replace("]", "]]");

                // Double quote the value
                if (value == null || value == DBNull.Value)
                {
                    // An '=' test against NULL never matches in SQL, so a null value turns into IS
                    // NULL instead.
                    return "[" + columnName + "] IS NULL";
                }
                else if (value is short || value is int || value is long ||
                    value is double || value is decimal || value is double ||
                    value is float || value is short)
                {
                    // Numbers use the invariant culture.
                    return '[' + columnName + "] = " + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                }
                else if (value is DateTime)
                {
                    // Without a culture the date is formatted with the calling thread's current
                    // culture, and SQL Server must then parse that text.
                    if (culture == null)
                    {
                        culture = CultureInfo.CurrentCulture;
                    }

                    DateTime d = (DateTime)value;
                    d = Helpers.RaiseTo1900(d);

                    // The formatted text is cast on the server, giving for example [Due] =
                    // CAST(N'<date text>' AS DATETIME) with the date written in the given culture.
                    return String.Format("[{0}] = CAST(N'{1}' AS DATETIME)", columnName, d.ToString(culture));
                }
                else
                {
                    // Strings and any other type use ToString and escaping, so a value of O'Neil
                    // gives [Name] = N'O''Neil'.
                    return '[' + columnName + "] = N'" + EscapeLiteral(value) + '\'';
                }
            }

            /// <summary>
            /// Wraps a table name in brackets, doubling each ']' so the name cannot end the bracket
            /// early: Sales]Q1 becomes [Sales]]Q1]. A name whose first four characters are ".sys",
            /// in any case, is returned unchanged.
            /// </summary>
            public static string GetQualifiedTableName(string tableName)
            {
                // The Length > 3 test keeps Substring(0, 4) in range for names shorter than four
                // characters.
                if (tableName.Length > 3 && tableName.Substring(0, 4).ToLower() == ".sys")
                {
                    return tableName;
                }

                StringBuilder builder = new StringBuilder();
                for (int i = 0; i < tableName.Length; i++)
                {
                    if (tableName[i] == ']')
                    {
                        builder.Append("]]");
                    }
                    else
                    {
                        builder.Append(tableName[i]);
                    }
                }

                return '[' + builder.ToString() + ']';
            }

            /// <summary>
            /// Builds one CREATE TABLE statement with a bracketed definition for each column, in
            /// column order and separated by commas. A second primary key column throws before any
            /// text is returned.
            /// </summary>
            public static string CreateTable(string tableName, IDataColumnContainer columns)
            {
                StringBuilder sql = new StringBuilder();
                tableName = GetQualifiedTableName(tableName);

                sql.Append("CREATE TABLE ");
                sql.Append(tableName);
                sql.Append(" (");

                bool primaryKeyDefined = false;

                for (int i = 0; i < columns.Count; i++)
                {
                    IDataColumn column = columns[i];

                    // See http://support.microsoft.com/?id=209155 for some info on choosing the right data type
                    sql.Append("[");
                    sql.Append(column.Name.Replace("]", "]]"));
                    sql.Append("]");
                    sql.Append(" ");
                    // The type is the SqlDbType enum name, so a NVarChar column is written as
                    // NVarChar and an Int column as Int.
                    sql.Append(column.DataType.ToString());

                    // For decimal columns, a positive NumericPrecision takes priority and emits
                    // (precision, scale). Otherwise text columns get (DataRealSize), and all other
                    // types get no size.
                    if (column.NumericPrecision > 0 && column.DataType == SqlDbType.Decimal)
                    {
                        // For example, precision 18 and scale 2 emit Decimal(18, 2).
                        sql.Append("(" + column.NumericPrecision.ToString() + ", " + column.NumericScale.ToString() + ")");
                    }
                    else if (column.IsText)
                    {
                        sql.Append("(");
                        // A text column whose DataRealSize is 255 and whose type is NVarChar is
                        // written as NVarChar(255).
                        sql.Append(column.DataRealSize);
                        sql.Append(")");
                    }

                    // Primary keys
                    if (column.IsPrimaryKey)
                    {
                        // Only one column may carry PRIMARY KEY; a second flagged column throws
                        // MsdeException.
                        if (primaryKeyDefined)
                        {
                            throw new MsdeException("Cannot assign two columns as primary keys.");
                        }

                        sql.Append(" PRIMARY KEY");
                        primaryKeyDefined = true;
                    }

                    // Do we need the delimit?
                    if (i != (columns.Count - 1))
                    {
                        // A comma follows every column except the last, so no trailing comma is
                        // left before the closing parenthesis.
                        sql.Append(", ");
                    }
                }
                sql.Append(")");

                return sql.ToString();
            }

            /// <summary>
            /// Builds CREATE [UNIQUE] [CLUSTERED] INDEX [name] ON [table] ([col1], [col2], ...).
            /// The first column is written before the loop, so an index must have at least one
            /// column.
            /// </summary>
            public static string CreateIndex(string tableName, ITableIndex index)
            {
                tableName = GetQualifiedTableName(tableName);
                int i;

                StringBuilder sql = new StringBuilder();

                sql.Append("CREATE");
                // UNIQUE is appended before CLUSTERED, which gives the T-SQL order CREATE UNIQUE
                // CLUSTERED INDEX.
                if (index.IsUnique)
                {
                    sql.Append(" UNIQUE");
                }

                if (index.IsClustered)
                {
                    sql.Append(" CLUSTERED");
                }

                sql.Append(" INDEX [");
                sql.Append(index.Name.Replace("]", "]]"));
                sql.Append("] ON ");
                sql.Append(tableName);
                sql.Append(" (");
                sql.Append("[");
                sql.Append(index.Columns[0].Name.Replace("]", "]]"));
                sql.Append("]");

                // The remaining columns follow with leading commas in the index's column order,
                // which becomes the key order of the index.
                for (i = 1; i < index.Columns.Count; i++)
                {
                    sql.Append(", ");
                    sql.Append("[");
                    sql.Append(index.Columns[i].Name.Replace("]", "]]"));
                    sql.Append("]");
                }
                sql.Append(")");

                return sql.ToString();
            }

            /// <summary>
            /// DELETE without a WHERE clause removes every row but keeps the table.
            /// </summary>
            public static string DeleteTableContent(string tableName)
            {
                tableName = GetQualifiedTableName(tableName);

                return "DELETE " + tableName;
            }

            /// <summary>
            /// Builds SELECT * on the bracketed table with a WHERE clause of AND-joined
            /// EqualsToValue terms, one per name and value pair. Both arrays null gives no WHERE
            /// clause. One array null without the other, or arrays of different lengths, throws
            /// ArgumentException.
            /// </summary>
            public static string SelectRows(string tableName, string[] columnNames, object[] columnValues, CultureInfo culture)
            {
                if (((columnNames != null) && (columnValues == null)) ||
                    ((columnNames == null) && (columnValues != null)))
                {
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
                }

                if (columnNames != null && (columnNames.Length != columnValues.Length))
                {
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
                }

                tableName = GetQualifiedTableName(tableName);

                if (columnNames == null)
                {
                    return "SELECT * FROM " + tableName;
                }
                else if (columnNames.Length == 1)
                {
                    // A null name or value throws. DBNull.Value is accepted instead and rendered
                    // as IS NULL.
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
                    StringBuilder builder = new StringBuilder();

                    if (columnNames[0] == null)
                    {
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    }

                    if (columnValues[0] == null)
                    {
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                    }

                    // For example, names Id and Name with values 5 and DBNull.Value give WHERE
                    // [Id] = 5 AND [Name] IS NULL.
                    builder.Append("SELECT * FROM " + tableName + " WHERE " + EqualsToValue(columnNames[0], columnValues[0], culture));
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

                        builder.Append(" AND " + EqualsToValue(columnNames[i], columnValues[i], culture));
                    }

                    return builder.ToString();
                }

            }

            /// <summary>
            /// TOP 0 returns the column layout with no rows, for example SELECT TOP 0 * FROM
            /// [Orders].
            /// </summary>
            public static string AllColumnsNoRows(string tableName)
            {
                tableName = GetQualifiedTableName(tableName);

                return "SELECT TOP 0 * FROM " + tableName;
            }

            /// <summary>
            /// Deletes a set of rows with the given values linked with an AND statement
            /// </summary>
            /// <param name="tableName"></param>
            /// <param name="columnNames"></param>
            /// <param name="columnValues"></param>
            /// <returns></returns>
            public static string DeleteRowsAnd(string tableName, string[] columnNames, object[] columnValues)
            {
                if (((columnNames != null) && (columnValues == null)) ||
                    ((columnNames == null) && (columnValues != null)))
                {
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
                }

                if (columnNames != null && (columnNames.Length != columnValues.Length))
                {
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
                }

                tableName = GetQualifiedTableName(tableName);

                // With both arrays null, every row is deleted, the same as DeleteTableContent.
                if (columnNames == null)
                {
                    return "DELETE " + tableName;
                }
                else if (columnNames.Length == 1)
                {
                    if (columnNames[0] == null)
                    {
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    }

                    if (columnValues[0] == null)
                    {
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                    }

                    // Unlike SelectRows, every value is written as an N'...' string literal,
                    // numbers included. The value 5 becomes [Id] = N'5', and SQL Server converts
                    // it to the column's type for the comparison.
                    return "DELETE " + tableName + " WHERE [" + columnNames[0].Replace("]", "]]") + "] = N'" + EscapeLiteral(columnValues[0]) + '\'';
                }
                else
                {
                    StringBuilder builder = new StringBuilder();

                    if (columnNames[0] == null)
                    {
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    }

                    if (columnValues[0] == null)
                    {
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                    }

                    builder.Append("DELETE " + tableName + " WHERE [" + columnNames[0].Replace("]", "]]") + "] = N'" + EscapeLiteral(columnValues[0]) + '\'');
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

                        // Further terms are joined with AND, so only rows matching every pair are
                        // deleted, for example [A] = N'1' AND [B] = N'x'.
                        builder.Append(" AND [" + columnNames[i].Replace("]", "]]") + "] = N'" + EscapeLiteral(columnValues[i]) + '\'');
                    }

                    return builder.ToString();
                }
            }

            /// <summary>
            /// DROP TABLE removes the table definition together with its data.
            /// </summary>
            public static string DeleteTable(string tableName)
            {
                tableName = GetQualifiedTableName(tableName);

                return "DROP TABLE " + tableName;
            }

            /// <summary>
            /// Builds UPDATE [table] SET ... with one term per column and an optional WHERE clause.
            /// The column arrays must be non-null, equal in length and non-empty. The filter arrays
            /// must be both null or both set.
            /// </summary>
            public static string UpdateTable(string tableName, string[] columnNames, object[] columnValues,
                                             string[] filterColumnNames, object[] filterColumnValues,
                                             CultureInfo culture)
            {
                if (columnNames == null)
                {
                    throw new ArgumentNullException("columnNames");
                }

                if (columnValues == null)
                {
                    throw new ArgumentNullException("columnValues");
                }

                if (columnNames.Length != columnValues.Length)
                {
                    throw new ArgumentException("Arguments 'columnNames' and 'columnValues' must have the same number of elements.");
                }

                // An empty SET list would not form a valid statement, so zero columns throw
                // ArgumentException.
                if (columnNames.Length == 0)
                {
                    throw new ArgumentException("Arguments 'columnNames' and 'columnValues' must not be empty.");
                }

                if (((filterColumnNames != null) && (filterColumnValues == null)) ||
                    ((filterColumnNames == null) && (filterColumnValues != null)))
                {
                    throw new ArgumentException("Arguments 'filterColumnNames' and 'filterColumnNames' must both be null or contain the same number of elements.");
                }

                tableName = GetQualifiedTableName(tableName);

                StringBuilder sql = new StringBuilder();
                sql.Append("UPDATE ");
                sql.Append(tableName);
                sql.Append(" SET ");

                if (columnNames[0] == null)
                {
                    throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                }

                // SET terms use EqualsToValue, except that a null or DBNull value is assigned
                // NULL.
                sql.Append((columnValues[0] == null || columnValues[0] == DBNull.Value) ? "[" + columnNames[0].Replace("]", "]]") + "] = NULL" : EqualsToValue(columnNames[0], columnValues[0], culture));
                // Later SET terms follow after commas, so the values 1 and DBNull for columns A
                // and B give SET [A] = 1, [B] = NULL.
                for (int i = 1; i < columnNames.Length; i++)
                {
                    if (columnNames[i] == null)
                    {
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    }

                    sql.Append(", ");
                    sql.Append((columnValues[i] == null || columnValues[i] == DBNull.Value) ? "[" + columnNames[i].Replace("]", "]]") + "] = NULL" : EqualsToValue(columnNames[i], columnValues[i], culture));
                }

                // Without filter arrays there is no WHERE clause, and every row of the table is
                // updated.
                if (filterColumnNames != null)
                {
                    sql.Append(" WHERE ");

                    if (filterColumnNames[0] == null)
                    {
                        throw new ArgumentException("Argument 'filterColumnNames' must not contain null elements.");
                    }

                    // A null or DBNull filter value becomes IS NULL through EqualsToValue.
                    sql.Append(EqualsToValue(filterColumnNames[0], filterColumnValues[0], culture));
                    for (int i = 1; i < filterColumnNames.Length; i++)
                    {
                        // Filter terms are joined with OR, so a row matching any one filter is
                        // updated, for example WHERE [Id] = 1 OR [Id] = 2.
                        sql.Append(" OR ");

                        if (filterColumnNames[i] == null)
                        {
                            throw new ArgumentException("Argument 'filterColumnNames' must not contain null elements.");
                        }

                        sql.Append(EqualsToValue(filterColumnNames[i], filterColumnValues[i], culture));
                    }
                }

                return sql.ToString();
            }

            /// <summary>
            /// Builds a SELECT INDEXPROPERTY call. The object id comes from the bracketed table
            /// name, as in OBJECT_ID('[Orders]'), and the index and property names are N'...'
            /// literals.
            /// </summary>
            public static string IndexProperty(string tableName, string indexName, string indexPropertyName)
            {
                if (tableName == null)
                {
                    throw new ArgumentNullException("tableName");
                }

                if (indexName == null)
                {
                    throw new ArgumentNullException("indexName");
                }

                // The bracketed name is also passed through EscapeLiteral, so apostrophes in it
                // are doubled inside OBJECT_ID('...').
                tableName = GetQualifiedTableName(tableName);

                StringBuilder sql = new StringBuilder();
                sql.Append("SELECT INDEXPROPERTY (OBJECT_ID('");
                sql.Append(EscapeLiteral(tableName));
                sql.Append("'), N'");
                sql.Append(EscapeLiteral(indexName));
                sql.Append("', N'");
                sql.Append(EscapeLiteral(indexPropertyName));
                sql.Append("')");

                return sql.ToString();
            }

            /// <summary>
            /// Runs the sp_helpindex system procedure on the bracketed table name, which lists that
            /// table's indexes.
            /// </summary>
            public static string IndexNames(string tableName)
            {
                if (tableName == null)
                {
                    throw new ArgumentNullException("tableName");
                }

                tableName = GetQualifiedTableName(tableName);

                StringBuilder sql = new StringBuilder();
                sql.Append("EXEC sp_helpindex ");
                sql.Append(tableName);

                return sql.ToString();
            }

            /// <summary>
            /// Lists the distinct column names of a named index by joining sysindexes,
            /// sysindexkeys, sysobjects and syscolumns. The table name is matched as given, without
            /// brackets, against sysobjects.name.
            /// </summary>
            public static string IndexColumns(string tableName, string indexName)
            {
                if (tableName == null)
                {
                    throw new ArgumentNullException("tableName");
                }

                if (indexName == null)
                {
                    throw new ArgumentNullException("indexName");
                }

                StringBuilder sql = new StringBuilder();
                sql.Append("SELECT distinct dbo.syscolumns.name AS ColumnName ");
                sql.Append("FROM dbo.sysindexes INNER JOIN ");
                sql.Append("dbo.sysindexkeys ON dbo.sysindexes.id = dbo.sysindexkeys.id AND ");
                sql.Append("dbo.sysindexes.indid = dbo.sysindexkeys.indid INNER JOIN ");
                sql.Append("dbo.sysobjects ON dbo.sysindexkeys.id = dbo.sysobjects.id INNER JOIN ");
                sql.Append("dbo.syscolumns ON dbo.sysobjects.id = dbo.syscolumns.id AND ");
                sql.Append("dbo.sysindexkeys.colid = dbo.syscolumns.colid ");
                sql.Append("WHERE (dbo.sysindexes.name = N'");
                sql.Append(EscapeLiteral(indexName));
                sql.Append("'");
                sql.Append(" AND dbo.sysobjects.name = N'");
                sql.Append(EscapeLiteral(tableName));
                sql.Append("')");

                return sql.ToString();
            }

            #region Bulk Insert Queries

            /// <summary>
            /// Builds BULK INSERT [table] FROM 'path' with the given field and row terminators.
            /// DATAFILETYPE = 'widechar' makes the server read the UTF-16 file that InsertSQL
            /// writes, and the path is escaped with EscapeLiteral.
            /// </summary>
            public static string BulkInsert(string tableName, string fileName, string fieldSeparator, string rowTerminator)
            {
                tableName = GetQualifiedTableName(tableName);

                return "BULK INSERT " + tableName + " FROM '" + EscapeLiteral(fileName) + "' WITH (FIELDTERMINATOR = '" + fieldSeparator + "', ROWTERMINATOR = '" + rowTerminator + "', DATAFILETYPE = 'widechar')";
            }

            #endregion

            #region Schema methods

            /// <summary>
            /// Selects TABLE_NAME, TABLE_TYPE and TABLE_SCHEMA from INFORMATION_SCHEMA.TABLES for
            /// one catalog, the three columns GetBasicSchemas reads. A non-null tableName adds an
            /// exact name filter, and DISTINCT removes repeated rows.
            /// </summary>
            public static string TableSchema(string databaseName, string tableName)
            {
                string sql = "SELECT DISTINCT [TABLE_NAME], [TABLE_TYPE], [TABLE_SCHEMA] FROM INFORMATION_SCHEMA.TABLES WHERE [TABLE_CATALOG] = N'" + EscapeLiteral(databaseName) + "'";

                if (tableName != null)
                {
                    sql += " AND [TABLE_NAME] = N'" + EscapeLiteral(tableName) + "'";
                }

                return sql;
            }

            /// <summary>
            /// Selects the column metadata that AddColumnsToSchemas reads. NUMERIC_PRECISION is
            /// tinyint and arrives as a byte, NUMERIC_SCALE is int, and CHARACTER_MAXIMUM_LENGTH is
            /// int, with -1 for (max) types and NULL for non-text columns.
            /// </summary>
            public static string ColumnSchema(string databaseName, string tableName)
            {
                string sql = "SELECT DISTINCT [TABLE_NAME], [TABLE_SCHEMA], [COLUMN_NAME], [DATA_TYPE], [CHARACTER_MAXIMUM_LENGTH], [NUMERIC_PRECISION], [NUMERIC_SCALE] FROM INFORMATION_SCHEMA.COLUMNS WHERE [TABLE_CATALOG] = N'" + EscapeLiteral(databaseName) + "'";

                if (tableName != null)
                {
                    sql += " AND [TABLE_NAME] = N'" + EscapeLiteral(tableName) + "'";
                }

                return sql;
            }

            /// <summary>
            /// Reads foreign keys from the sysforeignkeys compatibility view and pairs each
            /// referencing column with the referenced table and column through their column ids.
            /// </summary>
            public static string PublicForeignKeys(string tableName)
            {
                StringBuilder sql = new StringBuilder();
                sql.Append("SELECT c1.[name] AS \'FKColumnName\', OBJECT_NAME(f.rkeyid) AS \'PKTable\', c2.[name] AS \'PKColumnName\' ");
                sql.Append("FROM sysforeignkeys f INNER JOIN syscolumns c1 ON f.fkeyid = c1.[id] AND f.fkey = c1.colid ");
                sql.Append("INNER JOIN syscolumns c2 ON f.rkeyid = c2.[id] AND f.rkey = c2.colid ");
                sql.Append("WHERE OBJECT_NAME(f.fkeyid) = N\'" + EscapeLiteral(tableName) + "\'");
                return sql.ToString();
            }

            /// <summary>
            /// Returns the same three result columns from the sys.foreign_keys and
            /// sys.foreign_key_columns catalog views, resolving names with COL_NAME and
            /// OBJECT_NAME. GetSchemaRelationshipDataTable uses it when the first query throws.
            /// </summary>
            public static string PublicForeignKeys2(string tableName)
            {
                StringBuilder sql = new StringBuilder();
                sql.Append("SELECT COL_NAME(fc.parent_object_id, fc.parent_column_id) AS FKColumnName ");
                sql.Append(",OBJECT_NAME (f.referenced_object_id) AS PKTable, COL_NAME(fc.referenced_object_id, fc.referenced_column_id) AS PKColumnName ");
                sql.Append("FROM sys.foreign_keys AS f ");
                sql.Append("INNER JOIN sys.foreign_key_columns AS fc ON f.object_id = fc.constraint_object_id ");
                sql.Append("WHERE OBJECT_NAME(f.parent_object_id) = N\'" + EscapeLiteral(tableName) + "\'");
                return sql.ToString();
            }

            #endregion
        }

        #endregion
    }
}
