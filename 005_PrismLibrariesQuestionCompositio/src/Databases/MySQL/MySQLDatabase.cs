/*
 * Connects the question-composition storage layer to a MySQL server through the MySqlConnection
 * and MySqlDataAdapter classes. It builds and caches a connection string, reads table and column
 * metadata from INFORMATION_SCHEMA into TableSchema objects, loads whole tables, converts values
 * between column types, and produces SQL text for creating, filling, updating and dropping tables.
 * Schema reads run a table query and then a column query on the shared connection field and merge
 * the two results with GetBasicSchemas and AddColumnsToSchemas, so that field must already hold an
 * open MySqlConnection. All SQL text comes from the nested static SqlGenerator. A nested metadata
 * provider opens a connection for each request, hands it to a provider looked up by the "sql"
 * name, and closes it afterwards.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Text;
using System.IO;
using System.Collections.Generic;
using System.Globalization;
using System.Data.Common;


using Devart.Data.MySql;

using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.UAS.Providers;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.MetaDataConsumers;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Data.Slicers;





namespace Prism.Libraries.QuestionComposition.Databases.MySQL
{
    /// <summary>
    /// The attributes map each query type to the runner that executes it against this database:
    /// SqlQuery, TableQuery and TableWhereColumnQuery. TableQuery is the default query type.
    /// </summary>
    [QueryRunner(typeof(SqlQuery), typeof(SqlQueryRunner))]
    [QueryRunner(typeof(TableQuery), typeof(TableQueryRunner<MySQLDatabase>))]
    [QueryRunner(typeof(TableWhereColumnQuery), typeof(TableWhereColumnQueryRunner<MySQLDatabase>))]
    [DefaultQuery(typeof(TableQuery))]
    public class MySQLDatabase : StorageDatabase, IStorageDatabase, IAnalyticDatabase
    {
        #region Constants

        /// <summary>
        /// Returned by QueryProviderName and also used by MySQLMetadataProvider to look up its
        /// IProvider, so both must keep the same value.
        /// </summary>
        public const string QUERY_PROVIDER_NAME = "sql";
        /// <summary>
        /// Returned by ProviderName and stamped into every TableSchema that GetBasicSchemas builds.
        /// </summary>
        public const string PROVIDER = "MySql";
        private const string SQL_TABLE_SCHEMA = "SELECT * from INFORMATION_SCHEMA.Tables WHERE (TABLE_TYPE = N'Base Table' OR TABLE_TYPE = N'Table')";
        private const string SCHEMA_TABLE_NAME_FIELD = "table_name";
        /// <summary>
        /// The field separator and row terminator are written into the temporary data file by
        /// InsertSQL and passed to BulkInsert. Both must be the same pair, or the statement will
        /// split the file differently from how it was written.
        /// </summary>
        private const string BULK_INSERT_FIELD_SEPARATOR = "|";
        private const string BULK_INSERT_ROW_TERMINATOR = "^";

        /// <summary>
        /// GetBasicSchemas stores each table's TABLE_TYPE under this key in TableSchema.Properties,
        /// or "Unknown" when the value isn't a string.
        /// </summary>
        private const string PROPERTY_TABLETYPE = "TableType";  // Table types can be e.g. Base Table (regular base table) or View (a view)

        private const int TEXT_COLUMN_MAX_SIZE = 100;

        /// <summary>
        /// MaxColumnSize reports 8000 and MaxIndexSize reports 900 from these constants.
        /// </summary>
        private const int SQL_SERVER_MAX_ROW_SIZE = 8060;// total row size
        private const int SQL_SERVER_MAX_COL_SIZE = 8000;// column width
        private const int SQL_SERVER_MAX_INDEX_SIZE = 900;// max index width
        /// <summary>
        /// Reported by MaxColumnsPerIndex.
        /// </summary>
        private const int MAX_COLUMNS_PER_INDEX = 16;

        /// <summary>
        /// MaxRowSize reports this 7860, not SQL_SERVER_MAX_ROW_SIZE.
        /// </summary>
        private const int MAX_ROW_SIZE = 7860;// total row size
        private const int MAX_COLUMN_SIZE = 8000;// column width
        private const int MAX_INDEX_SIZE = 900;// max index width


        #endregion

        /// <summary>
        /// Returns the byte width of fixed-size types. Any type not listed, such as Bit or any text
        /// type, gives 0. AddColumnsToSchemas uses this for every non-text column that is not
        /// Float, Real or Decimal; for example, BigInt gives 8 and SmallDateTime gives 4.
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
            return 0;
        }

        /// <summary>
        /// Maps decimal precision to storage bytes in bands. Precision 12 falls in 10–19 and gives
        /// 9, and precision 30 gives 17. Precision 0, negative, or above 38 falls through to 0.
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
        /// <summary>
        /// Real uses the same precision bands as Float, so precision 12 gives 4.
        /// </summary>
        private int GetRealTypeDataSize(int precision)
        {
            return GetFloatDataSize(precision);
        }
        /// <summary>
        /// Precision 1–24 gives 4 bytes and 25–53 gives 8. For example, 24 gives 4 and 25 gives 8,
        /// while 0 or anything above 53 gives 0.
        /// </summary>
        private int GetFloatDataSize(int precision)
        {
            if (precision >= 1 && precision <= 24)
                return 4;
            if (precision >= 25 && precision <= 53)
                return 8;
            return 0;
        }

        /// <summary>
        /// Turns the first table of an INFORMATION_SCHEMA.TABLES result into bare TableSchema
        /// objects that have no columns yet. The result set must contain TABLE_NAME, TABLE_TYPE and
        /// TABLE_SCHEMA, which SqlGenerator.TableSchema selects.
        /// </summary>
        private List<TableSchema> GetBasicSchemas(DataSet dataSet)
        {
            List<TableSchema> returnValue = new List<TableSchema>();

            DataTable tableDataTable = dataSet.Tables[0];

            for (int i = 0; i < tableDataTable.Rows.Count; i++)
            {
                object tableName = tableDataTable.Rows[i]["TABLE_NAME"];
                object tableType = tableDataTable.Rows[i]["TABLE_TYPE"];
                // With `as string`, a DBNull schema becomes null. AddColumnsToSchemas then keys
                // that table by its name alone.
                string schemaName = tableDataTable.Rows[i]["TABLE_SCHEMA"] as string;

                // Rows with a null or DBNull name are skipped, so the list can be shorter than the
                // row count. An empty result gives an empty list.
                if (tableName != null && tableName != DBNull.Value)
                {
                    TableSchema schema = new TableSchema(this.ProviderName, this.DatabaseName, tableName.ToString(), DateTime.MinValue, DateTime.MinValue, string.Empty, schemaName);
                    if (tableType is string)
                        schema.Properties.Add(PROPERTY_TABLETYPE, tableType as string);
                    else
                        schema.Properties.Add(PROPERTY_TABLETYPE, "Unknown");

                    returnValue.Add(schema);
                }
            }

            return returnValue;
        }

        /// <summary>
        /// Adds column definitions from an INFORMATION_SCHEMA.COLUMNS result to the matching
        /// schemas in place. The result set must contain the columns that SqlGenerator.ColumnSchema
        /// selects.
        /// </summary>
        private void AddColumnsToSchemas(List<TableSchema> schemas, DataSet dataSet)
        {
            DataTable columnDataTable = dataSet.Tables[0];

            // Create a dictionary of schemas indexed by their unique name

            Dictionary<string, TableSchema> schemaDictionary = new Dictionary<string,TableSchema>(schemas.Count);
            for (int i = 0; i < schemas.Count; i++)
            {
                TableSchema schema = schemas[i];

                string schemaName;
                
                // The lookup key is the schema name followed directly by the table name with no
                // separator, so "shop" and "orders" give "shoporders". The key for column rows
                // further down is built the same way, and the two must stay identical or no column
                // will find its table.
                if (schema.SchemaName == null)
                    schemaName = schema.TableName;
                else
                    schemaName = schema.SchemaName + schema.TableName;

                // Dictionary.Add throws ArgumentException if two schemas produce the same key.
                schemaDictionary.Add(schemaName, schema);
            }

            for (int i = 0; i < columnDataTable.Rows.Count; i++)
            {
                System.Data.DataRow dataRow = columnDataTable.Rows[i];
                object tableName = dataRow["TABLE_NAME"];
                object schemaName = dataRow["TABLE_SCHEMA"];

                // Column rows whose table name is missing or not a string are ignored.
                if (tableName != null && tableName != DBNull.Value && tableName is string)
                {
                    string table = tableName as string;
                    string schema = schemaName as string;

                    string uniqueName;
                    
                    if (schema == null)
                        uniqueName = table;
                    else
                        uniqueName = schema + table;

                    TableSchema tableSchema;
                    // Column rows for tables that are not in the list are dropped. This lets a
                    // single-table read and an all-tables read share this method.
                    if (schemaDictionary.TryGetValue(uniqueName, out tableSchema))
                    {
                        string columnName = (string)dataRow["COLUMN_NAME"];
                        string typeName = (string)dataRow["DATA_TYPE"];

                        bool success = true;

                        // NVarChar is only a placeholder. If the type name cannot be mapped, the
                        // exception is swallowed and the column is left out of the schema rather
                        // than failing the whole read.
                        SqlDbType sqlType = SqlDbType.NVarChar;
                        
                        try
                        {
                            sqlType = SqlDbTypeMapper.FromMySQLTypeName(typeName);
                        }
                        catch (Exception)
                        {
                            success = false;
                        }

                        if (success)
                        {
                            object charMaxLengthFieldObj = dataRow["CHARACTER_MAXIMUM_LENGTH"];
                            object numPrecisionObj = dataRow["NUMERIC_PRECISION"];
                            object numSaleObj = dataRow["NUMERIC_SCALE"];
                            DataColumn dataColumn = new DataColumn(columnName, columnName, sqlType, 0);

                            if (dataColumn.IsText)
                            {
                                // The reported length is clamped to int range, so 4294967295
                                // becomes 2147483647.
                                int size = (int)Math.Min(Convert.ToInt64(charMaxLengthFieldObj), int.MaxValue);
                                dataColumn.DataSize = size;
                            }
                            else
                            {
                                // Precision is taken only when it arrives boxed as a byte, and
                                // scale only when it arrives boxed as an int. Any other boxed type
                                // leaves the column's existing values, and the size helpers below
                                // then work from those.
                                if (numPrecisionObj is byte)
                                    dataColumn.NumericPrecision = (byte)numPrecisionObj;
                                if (numSaleObj is int)
                                    dataColumn.NumericScale = (int)numSaleObj;

                                // DataSize depends on the type. For example, Decimal with
                                // precision 10 gives 9 bytes, Float with precision 53 gives 8, and
                                // BigInt gives 8 through GetDataTypeSize.
                                if (sqlType == SqlDbType.Float)
                                    dataColumn.DataSize = GetFloatDataSize(dataColumn.NumericPrecision);
                                else if (sqlType == SqlDbType.Real)
                                    dataColumn.DataSize = GetRealTypeDataSize(dataColumn.NumericPrecision);
                                else if (sqlType == SqlDbType.Decimal)
                                    dataColumn.DataSize = GetDecimalDataSize(dataColumn.NumericPrecision);
                                else
                                    dataColumn.DataSize = GetDataTypeSize(sqlType);
                            }
                            // Columns are appended in the order of the result rows.
                            tableSchema.DataColumns.Add(dataColumn);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// get a connection and open it (lazily caching the connection string being generated)
        /// </summary>
        /// <returns>the connection</returns>
        public override IDbConnection GetPreparedConnection()
        {
            // The string is built only on the first call and kept in connectionString. Changing
            // serverName, userName or ConnectionTimeOut after that does not affect later
            // connections.
            if (connectionString == null)
            {
                ConnectionInfo connectionInfo = new ConnectionInfo();
                connectionInfo.Add("Data Source", this.serverName);
                connectionInfo.Add("Database", this.databaseName);
                // Pooling is turned off, so each connection returned here opens its own physical
                // connection.
                connectionInfo.Add("Pooling", "false");
                connectionInfo.Add("Connection Timeout", this.ConnectionTimeOut.ToString());
                connectionInfo.Add("Unicode", "true");
                // A null or empty user name adds "Integrated Security=SSPI" and leaves out User Id
                // and Password.
                if (!string.IsNullOrEmpty(this.userName))
                {
                    connectionInfo.Add("User Id", this.userName);
                    connectionInfo.Add("Password", this.password);
                }
                else
                    connectionInfo.Add("Integrated Security", "SSPI");

                this.connectionString = connectionInfo.ToString();
            }
         
            // A new connection object is created on every call. This method does not call Open on
            // it.
            MySqlConnection conn= new MySqlConnection(connectionString);

			// Need to extract and remove port number (if any) from the host name specified in the connection string 
		
			string host = conn.Host;
			if (!string.IsNullOrWhiteSpace(host))
			{
				//Since the host and port can only be determined by parsing like this, can't use a constant value for the colon char here
				
				int port = -1;
				// A host such as "db1:3307" is split. The text after the first colon must parse as
				// an int of 0 or more. "db1:abc" and "db1:-5" are left untouched.
				if(host.Contains(":") && int.TryParse(host.Substring(host.IndexOf(":") + 1), out port) && port > -1)
				{

					// Port becomes 3307, and every ":3307" is removed from the connection string
					// so Host reads "db1". The cached connectionString still contains the port, so
					// this parse runs again on every call.
					conn.Port = port;
					//Strip off the port from the host string, there doesn't seem to be a way to do this more cleanly
					conn.ConnectionString = conn.ConnectionString.Replace(":" + conn.Port.ToString(), "");
				}
	
			}
			// Returned unopened. The caller decides when to open it.
			return conn;
        }

        /// <summary>
        /// A new script generator is created on each call.
        /// </summary>
        public override ISqlScripter GetSqlScripter()
        {
            return new Prism.Libraries.QuestionComposition.Databases.MySQL.Translation.MySQLScriptGenerator();
        }

        /// <summary>
        /// Reads the schema first, then loads every row of the table into memory, with no paging.
        /// </summary>
        public override Table GetRawTable(string tableName)
        {
            TableSchema schema = this.GetRawTableSchema(tableName);
            Table table = new Table(schema);

            // The shared connection field must hold an open MySqlConnection. Any other connection
            // type makes this cast throw InvalidCastException.
            MySqlConnection openMySQLConnection = (MySqlConnection)this.connection;

            MySqlCommand sqlCommand = openMySQLConnection.CreateCommand();

            // Produces "SELECT * FROM `name`" with no filter.
            sqlCommand.CommandText = MySQLDatabase.SqlGenerator.SelectRows(tableName, null, null, this.culture);

            using (MySqlDataReader reader = sqlCommand.ExecuteReader())
            {
                while (reader.Read())
                {
                    object[] rowItems = new object[reader.FieldCount];

                    // GetValues fills the array in the reader's column order, and the whole array
                    // is added as one row.
                    reader.GetValues(rowItems);
                    table.DataRows.Add(rowItems);
                }
            }

            return table;
        }

        /// <summary>
        /// Runs two queries for one table: a table query gives the bare schema, and a column query
        /// fills in its columns. Both are filtered by databaseName and tableName.
        /// </summary>
        protected override TableSchema GetRawTableSchema(string tableName)
        {
            if (tableName == null)
                throw new ArgumentNullException("tableName");

            MySqlConnection openMySQLConnection = (MySqlConnection)this.connection;

            string tableSchemaSql = MySQLDatabase.SqlGenerator.TableSchema(this.databaseName, tableName);

            MySqlDataAdapter sqlDataAdapter = new MySqlDataAdapter(tableSchemaSql, openMySQLConnection);
            DataSet dataSet = new DataSet();
            sqlDataAdapter.Fill(dataSet);

            List<TableSchema> tableSchemas = GetBasicSchemas(dataSet);

            string columnSchemaSQL = MySQLDatabase.SqlGenerator.ColumnSchema(databaseName, tableName);

            MySqlCommand sql = openMySQLConnection.CreateCommand();
            sql.CommandText = columnSchemaSQL;
            sqlDataAdapter = new MySqlDataAdapter(columnSchemaSQL, openMySQLConnection);
            dataSet = new DataSet();
            sqlDataAdapter.Fill(dataSet);

            this.AddColumnsToSchemas(tableSchemas, dataSet);

            // If the table does not exist, the list is empty and this index throws
            // ArgumentOutOfRangeException.
            return tableSchemas[0];
        }

        /// <summary>
        /// Follows the same steps and gives the same result as GetRawTableSchema, but disposes each
        /// data adapter in a finally block.
        /// </summary>
        protected override TableSchema GetTableSchema2(string tableName)
        {
            if (tableName == null)
                throw new ArgumentNullException("tableName");

            MySqlConnection openMySQLConnection = (MySqlConnection)this.connection;

            string tableSchemaSql = MySQLDatabase.SqlGenerator.TableSchema(this.databaseName, tableName);

            MySqlDataAdapter sqlDataAdapter = new MySqlDataAdapter(tableSchemaSql, openMySQLConnection);
            DataSet dataSet = new DataSet();
            try
            {
                sqlDataAdapter.Fill(dataSet);
            }
            finally
            {
                sqlDataAdapter.Dispose();
            }
            List<TableSchema> tableSchemas = GetBasicSchemas(dataSet);

            string columnSchemaSQL = MySQLDatabase.SqlGenerator.ColumnSchema(databaseName, tableName);

            MySqlCommand sql = openMySQLConnection.CreateCommand();
            sql.CommandText = columnSchemaSQL;
            sqlDataAdapter = new MySqlDataAdapter(columnSchemaSQL, openMySQLConnection);
            dataSet = new DataSet();
            try
            {
                sqlDataAdapter.Fill(dataSet);
            }
            finally
            {
                sqlDataAdapter.Dispose();
            }
            this.AddColumnsToSchemas(tableSchemas, dataSet);

            return tableSchemas[0];
        }

        /// <summary>
        /// Lists every table and view of the current database, optionally with columns, in two
        /// queries rather than one per table.
        /// </summary>
        protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
        {
            MySqlConnection openMySQLConnection = (MySqlConnection)this.connection;

            // A null table name leaves out the TABLE_NAME filter, so every row for this database's
            // schema is returned.
            string tableSchemaSql = MySQLDatabase.SqlGenerator.TableSchema(databaseName, null);

            MySqlDataAdapter sqlDataAdapter = new MySqlDataAdapter(tableSchemaSql, openMySQLConnection);
            DataSet dataSet = new DataSet();
            sqlDataAdapter.Fill(dataSet);

            List<TableSchema> tableSchemas = GetBasicSchemas(dataSet);

            // Without fetchColumns, the returned schemas have empty column lists.
            if (fetchColumns)
            {
                string columnSchemaSQL = MySQLDatabase.SqlGenerator.ColumnSchema(databaseName, null);

                sqlDataAdapter = new MySqlDataAdapter(columnSchemaSQL, openMySQLConnection);
                dataSet = new DataSet();
                sqlDataAdapter.Fill(dataSet);

                this.AddColumnsToSchemas(tableSchemas, dataSet);
            }

            return tableSchemas;
        }

        /// <summary>
        /// GetSchemaRelationshipDataTable
        /// returns the dataTable of a specific db table which has tableName
        /// does not contain primary tables or primary keys
        /// tableName could be null
        /// </summary>
        /// <param name="tableName">NULL is valid</param>
        /// <returns></returns>
        protected override DataTable GetSchemaRelationshipDataTable(string tableName)
        {
            // Lists foreign-key columns of the database, or of one table when tableName is not
            // null. Each row holds column_name, referenced_table_name and referenced_column_name,
            // and only rows with both referenced values set are returned.
            IDataAdapter dataAdapter = new MySqlDataAdapter(SqlGenerator.PublicForeignKeys(this.DatabaseName, tableName), (MySqlConnection)connection);
            DataSet dataSet = new DataSet();
            dataAdapter.Fill(dataSet);
            // Only the first table of the filled DataSet is returned.
            return dataSet.Tables[0];
        }

        protected override string QueryProviderName
        {
            get { return QUERY_PROVIDER_NAME; }
        }

        /// <summary>
        /// Reports that this database is relational, not OLAP.
        /// </summary>
        protected override bool IsOlap
        {
            get
            {
                return false;
            }
            
        }

        /// <summary>
        /// Together with Pooling=false in the connection string, connections are not shared through
        /// the global pool.
        /// </summary>
        protected override bool UseGlobalConnectionPool
        {
            get
            {
                return false;
            }
        }


        /// <summary>
        /// Converts a value to long and reports whether the conversion was exact. The result flags
        /// are combined with |, so Success|Truncated means a value was produced but its fraction
        /// was lost.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToBigInt(object value, out long newValue)
        {
            // If the input is null or DBNull, the result is Success and newValue keeps
            // long.MinValue.
            newValue = long.MinValue;

            if (value == null || value == DBNull.Value)
                return AnalyticDatabase.DataTypeCastResult.Success;

            if (value is long)
            {
                newValue = (long)value;
                return AnalyticDatabase.DataTypeCastResult.Success; ;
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
                double v2 = (double)value;
                // Convert.ToInt64 rounds to the nearest integer, and halves go to the even
                // neighbour, so 2.5 becomes 2 and 3.7 becomes 4. Values outside the long range
                // throw OverflowException.
                newValue = Convert.ToInt64(v2);

                // The fraction test uses the original value. 3.7 - 3 = 0.7 gives
                // Success|Truncated, while 7.0 gives plain Success.
                if (v2 - Math.Floor(v2) == 0.0)
                    return AnalyticDatabase.DataTypeCastResult.Success;
                else
                    return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            }
            else if (value is decimal)
            {
                decimal v2 = (decimal)value;
                newValue = Convert.ToInt64(v2);

                // Decimal follows the double case: 2.5M becomes 2 with Truncated, and 8M becomes 8
                // with Success.
                if (v2 - Math.Floor(v2) == 0.0M)
                    return AnalyticDatabase.DataTypeCastResult.Success;
                else
                    return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            }
            else if (value is string)
            {
                long v2;
                // Strings are parsed as whole numbers with the current culture. "42" gives 42, and
                // "1.5" or "" gives Failure. Any type not listed, such as float or byte, also
                // gives Failure.
                if (long.TryParse(value.ToString(), out v2))
                {
                    newValue = v2;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else
                    return AnalyticDatabase.DataTypeCastResult.Failure;
            }
            else
                return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Converts to a boxed int. A null or DBNull input yields null with Success.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToInt(object value, out object newValue)
        {
            newValue = null;

            if (value == null || value == DBNull.Value)
                return AnalyticDatabase.DataTypeCastResult.Success;

            if (value is int)
            {
                newValue = value;
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is long)
            {
                // Every long, short, double or decimal input is flagged Truncated, even when it
                // converts exactly; 5L gives 5 with Success|Truncated. A long outside the int
                // range throws OverflowException.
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
                // Doubles round half to even, so 2.5 becomes 2 and 3.5 becomes 4. Values beyond
                // the int range throw OverflowException.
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
                int v2;
                // Only strings that int.TryParse accepts succeed without the Truncated flag.
                if (int.TryParse(value.ToString(), out v2))
                {
                    newValue = v2;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else
                    return AnalyticDatabase.DataTypeCastResult.Failure;
            }
            else
                return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Follows the same pattern as CastToInt, but for short. Any non-short numeric input is
        /// flagged Truncated, and values outside −32768..32767 throw, for example int 40000.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToSmallInt(object value, out object newValue)
        {
            newValue = null;

            if (value == null || value == DBNull.Value)
                return AnalyticDatabase.DataTypeCastResult.Success;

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
                short v2;
                if (short.TryParse(value.ToString(), out v2))
                {
                    newValue = v2;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else
                    return AnalyticDatabase.DataTypeCastResult.Failure;
            }
            else
                return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Converts to decimal. Null or DBNull gives 0M with Success, and no numeric conversion
        /// here sets Truncated.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToDecimal(object value, out decimal newValue)
        {
            newValue = 0M;

            if (value == null || value == DBNull.Value)
                return AnalyticDatabase.DataTypeCastResult.Success;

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
                // NaN, infinity or doubles beyond the decimal range make Convert.ToDecimal throw
                // OverflowException.
                newValue = Convert.ToDecimal((double)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is string)
            {
                decimal v;
                // Parsing uses the current culture, so "1,5" can mean one and a half or fifteen
                // depending on the thread's culture.
                if (decimal.TryParse(value as string, out v))
                {

                    newValue = v;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else
                    return AnalyticDatabase.DataTypeCastResult.Failure;
            }

            return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Every non-null value becomes its ToString text, for example 42 becomes "42", so this
        /// never returns Failure.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToNChar(object value, out string newValue)
        {
            newValue = null;

            if (value == null || value == DBNull.Value)
                return AnalyticDatabase.DataTypeCastResult.Success;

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
        /// Only a value that is already a DateTime succeeds. Strings and any other type give
        /// Failure, and null gives Success with DateTime.MinValue.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToDateTime(object value, CultureInfo culture, out DateTime newValue)
        {
            newValue = DateTime.MinValue;

            if (value == null || value == DBNull.Value)
                return AnalyticDatabase.DataTypeCastResult.Success;

            if (culture == null)
                culture = CultureInfo.CurrentCulture;

            if (value is DateTime)
            {
                newValue = (DateTime)value;
                return AnalyticDatabase.DataTypeCastResult.Success;
            }

            return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        /// <summary>
        /// A new metadata provider bound to this database is created on each call.
        /// </summary>
        internal override IMetadataProvider GetMetadataProvider()
        {
            return new MySQLMetadataProvider(this);
        }

        /// <summary>
        /// Returns the single shared exception provider instance rather than a new one.
        /// </summary>
        internal override IExceptionProvider GetExceptionProvider()
        {
            return MySQLExceptionProvider.Instance;
        }

        /// <summary>
        /// Both SQL features are reported as unsupported for this database.
        /// </summary>
        protected override bool SupportsSqlRankFunction { get { return false; } }

        protected override bool SupportsSqlRunningAggregationFunction { get { return false; } }

        #region Internal Database_....SQL Implementation
        /// <summary>
        /// Writes the table's rows to a temporary UTF-16 file and returns one BULK INSERT statement
        /// that reads it. The file is not deleted here and must stay on disk until the statement
        /// has run.
        /// </summary>
        protected override List<string> InsertSQL(string tableName, ITable table)
        {
            // Reset rewinds the row enumerator, so every row is written even if the caller has
            // already iterated the table.
            table.DataRows.Reset();
            // GetTempFileName creates an empty file with a unique name, and the writer then
            // overwrites it.
            string fileName = Path.GetTempFileName();
            // Encoding.Unicode writes UTF-16, which matches DATAFILETYPE = 'widechar' in the
            // generated statement.
            StreamWriter streamWriter = new StreamWriter(fileName, false, Encoding.Unicode);
            while (table.DataRows.MoveNext() == true)
            {
                IDataRow row = table.DataRows.CurrentRow;
                // The first field gets no separator and later fields are preceded by "|". A row
                // (1, null, "x") is written as "1||x^".
                string delimiter = string.Empty;
                for (int i = 0; i < table.DataColumns.Count; i++)
                {
                    streamWriter.Write(delimiter);
                    // Writing DBNull.Value writes its empty ToString text, so nulls, DBNull and
                    // erroneous items all become empty fields.
                    if (row[i] is Prism.Libraries.QuestionComposition.Databases.ErroneousRowItem || row[i] == DBNull.Value || row[i] == null)
                        streamWriter.Write(DBNull.Value);
                    else if (row[i] is System.DateTime)
                    {
                        DateTime value = (DateTime)row[i];
                        // Dates before 1900 keep their month, day and time but move to 1900, and
                        // milliseconds are dropped. 1896-02-29 has no match in 1900 and becomes
                        // 1900-02-28. Dates are written with the en-US culture
                        // field.
                        value = Helpers.RaiseTo1900(value);
                        streamWriter.Write(value.ToString(culture));
                    }
                    else if (row[i] is decimal)
                    {
                        decimal value = (decimal)row[i];
                        // Decimals are formatted with exactly the column's scale, so with scale 2,
                        // 3.14159 becomes "3.14" and 2.5 becomes "2.50". This ToString overload
                        // uses the current culture's decimal separator.
                        streamWriter.Write(value.ToString("F" + table.DataColumns[i].NumericScale));
                    }
                    else if (row[i] != null)
                    {
                        // Other values are written with plain ToString and no escaping, so any "|"
                        // or "^" inside the text is written as it is.
                        string value = row[i].ToString();
                        streamWriter.Write(value);
                    }
                    delimiter = BULK_INSERT_FIELD_SEPARATOR;
                }
                // Rows end with "^" only, with no newline, and the statement's ROWTERMINATOR must
                // match.
                streamWriter.Write(BULK_INSERT_ROW_TERMINATOR);
            }
            // The file is flushed and closed before the statement is built, so it is complete and
            // unlocked when read.
            streamWriter.Flush();
            streamWriter.Close();
            return new List<string>(new string[] { SqlGenerator.BulkInsert(tableName, fileName, BULK_INSERT_FIELD_SEPARATOR, BULK_INSERT_ROW_TERMINATOR) });
        }

        /// <summary>
        /// One CREATE TABLE statement is built from the table's columns.
        /// </summary>
        protected override List<string> CreateTableSQL(string tableName, ITable table)
        {
            return new List<string>(new string[]{(SqlGenerator.CreateTable(tableName, table.DataColumns))});
        }

        /// <summary>
        /// One CREATE INDEX statement is produced per index, in dictionary order. An empty
        /// dictionary gives an empty list.
        /// </summary>
        protected override List<string> CreateIndexSQL(string tableName, ITableIndexDictionary indexes)
        {
            List<string> indexesStrings = new List<string>();

            for (int i = 0; i < indexes.Count; i++)
            {
                string str = SqlGenerator.CreateIndex(tableName, indexes[i]);

                indexesStrings.Add(str);
            }
            return indexesStrings;
        }

        /// <summary>
        /// One DROP TABLE statement.
        /// </summary>
        protected override List<string> DropTableSQL(string tableName) 
        { 
            return new List<string>(new string[]{(SqlGenerator.DeleteTable(tableName))}); 
        }

        /// <summary>
        /// One statement that deletes every row but keeps the table.
        /// </summary>
        protected override List<string> DeleteAllRowsSQL(string tableName) 
        { 
            return new List<string>(new string[]{(SqlGenerator.DeleteTableContent(tableName))}); 
        }

        /// <summary>
        /// Wraps the single name and value into arrays for DeleteRowsAnd, which compares the value
        /// as quoted text and throws ArgumentException on a null value.
        /// </summary>
        protected override List<string> DeleteRowsByColumnValueSQL(string tableName, string columnName, object columnValue)
        {
            string[] names = new string[] { columnName };
            object[] values = new object[] { columnValue };
            return new List<string>(new string[] { (SqlGenerator.DeleteRowsAnd(tableName, names, values)) });
        }

        /// <summary>
        /// Builds one UPDATE that sets a single column where a single filter column matches. Dates
        /// and text are rendered through EqualsToValue with the en-US culture field.
        /// </summary>
        protected override List<string> UpdateRowsByColumnValueSQL(string tableName, string columnName, object columnValue, string filterColumnName, object filterColumnValue)
        {
            string[] names = new string[] { columnName };
            object[] values = new object[] { columnValue };
            string[] filterNames = new string[] { filterColumnName };
            object[] filterValues = new object[] { filterColumnValue };
            return new List<string>(new string[] { SqlGenerator.UpdateTable(tableName, names, values, filterNames, filterValues, this.culture) });
        }

        /// <summary>
        /// A null filter value makes SelectRows throw ArgumentException, while DBNull produces an
        /// IS NULL test.
        /// </summary>
        protected override string SelectRowsByColumnValueSQL(string tableName, string filterColumnName, object filterColumnValue)
        {
            string[] filterNames = new string[] { filterColumnName };
            object[] filterValues = new object[] { filterColumnValue };
            return SqlGenerator.SelectRows(tableName, filterNames, filterValues, this.culture);
        }

        protected override string SelectAllRowsSQL(string tableName) 
        {
            return SqlGenerator.SelectRows(tableName, null, null, this.culture);
        }

        /// <summary>
        /// The out name matches the TABLE_NAME column selected by SqlGenerator.TableSchema, which
        /// the caller reads table names from.
        /// </summary>
        protected override string SelectAllTableNamesSQL(string database, out string tableColumnName)
        {
            tableColumnName = "TABLE_NAME";
            return SqlGenerator.TableSchema(database, null);
        }
        /// <summary>
        /// Builds a SELECT model over every schema column in schema order. DateTime columns are
        /// marked TimeStemp so they can be treated as time columns.
        /// </summary>
        protected override SqlTable CreateSelectAllSqlTable(ITableSchema tableSchema)
        {
            SqlTable sqlTable = new SqlTable(tableSchema.TableName, tableSchema.SchemaName);
            SqlTable selectAll = new SqlTable(sqlTable);
            for (int i = 0; i < tableSchema.DataColumns.Count; i++)
            {
                IDataColumn dc = tableSchema.DataColumns[i];
                SqlColumn col = new SqlColumn(dc.Name, sqlTable, null);
                if (dc.DataType == SqlDbType.DateTime)
                    col.Type = ColumnType.TimeStemp;
                selectAll.AddColumn(col, i);
            }
            return selectAll;
        }
        
        /// <summary>
        /// Works like CreateSelectAllSqlTable, with an optional row limit.
        /// </summary>
        protected override SqlTable CreateFilteredSelectAllSqlTable(ITableSchema tableSchema, SlicerCollection filters, int restrictRows)
        {
            // A null filter collection is replaced by an empty one.
            if (filters == null)
                filters = new SlicerCollection();
            
            SqlTable sqlTable = new SqlTable(tableSchema.TableName, tableSchema.SchemaName);
            SqlTable selectAll = new SqlTable(sqlTable);

            // The row limit is applied only when it is positive; 0 or a negative number leaves the
            // query unrestricted.
            if (restrictRows > 0)
                selectAll.RestrictRows = restrictRows;

            for (int i = 0; i < tableSchema.DataColumns.Count; i++)
            {
                IDataColumn dc = tableSchema.DataColumns[i];
                SqlColumn col = new SqlColumn(dc.Name, sqlTable, null);
                if (dc.DataType == SqlDbType.DateTime)
                    col.Type = ColumnType.TimeStemp;
                selectAll.AddColumn(col, i);
            }

            return selectAll;
        }

        #endregion

        /// <summary>
        /// MySQLDatabase constructor.
        /// </summary>
        public MySQLDatabase(DatabaseConnectionProperties cp) : this(cp.Server, cp.Database, cp.UserName, cp.Password)
        {
            // The timeout is set after the chained constructor runs and before any connection
            // string is cached, so it reaches the first connection.
            this.ConnectionTimeOut = cp.TimeOut;
        }

        protected readonly string localMachine = System.Environment.MachineName;

        /// <summary>
        /// LCID 1033 is en-US, and useUserOverride false ignores local user overrides. Dates
        /// therefore format the same way on every machine.
        /// </summary>
        protected readonly CultureInfo culture = new CultureInfo(1033, false);

        /// <summary>
        /// Null server and database names become empty strings so that later string building never
        /// sees null. userName and password are stored as given, and a null or empty userName
        /// selects integrated security.
        /// </summary>
        public MySQLDatabase(string serverName, string databaseName, string userName, string password)
        {
            if (serverName == null)
                serverName = string.Empty;
            if (databaseName == null)
                databaseName = string.Empty;
            this.serverName = serverName;
            this.databaseName = databaseName;
            this.userName = userName;
            this.password = password;
        }

        /// <summary>
        /// Tables are always updated; we have no way to know
        /// </summary>
        /// <param name="tableName"></param>
        /// <returns></returns>
        public override DateTime TableLastModified(string tableName) { return DateTime.MinValue; }

        /// <summary>
        /// Tells callers that running operations on this database can be cancelled.
        /// </summary>
        public override bool SupportsGracefulCancellation { get { return true;  } }

        #region Constants

        /// <summary>
        /// These limits come from the constants above: 8000 column width, 900 index width, 7860 row
        /// size and 16 columns per index.
        /// </summary>
        public override int MaxColumnSize
        {
            get { return SQL_SERVER_MAX_COL_SIZE; }
        }

        public override int MaxIndexSize
        {
            get { return SQL_SERVER_MAX_INDEX_SIZE; }
        }

        public override int MaxRowSize
        {
            get { return MAX_ROW_SIZE; }
        }

        public override int MaxColumnsPerIndex
        {
            get { return MAX_COLUMNS_PER_INDEX; }
        }

        #endregion
        
        public override string ProviderName
        {
            get { return PROVIDER; }
        }

        #region MySQLMetadataProvider class

        /// <summary>
        /// Answers metadata requests for dimensions, levels and members. Each request opens a
        /// connection from the owning database, runs the provider's query through a consumer that
        /// wraps the callbacks, and then closes the connection.
        /// </summary>
        private class MySQLMetadataProvider : IMetadataProvider
        {
            #region Fields

            private MySQLDatabase database;
            private IProvider metadataProvider = null;

            #endregion

            #region Constructor

            public MySQLMetadataProvider(MySQLDatabase database)
            {
                if (database == null)
                    throw new ArgumentNullException("database");

                this.database = database;
                // The provider is looked up once by the "sql" name and reused for every request
                // made through this instance.
                this.metadataProvider = ProviderInfo.GetProvider(MySQLDatabase.QUERY_PROVIDER_NAME);
            }

            #endregion

            /// <summary>
            /// Finds the ancestor of a member at the given level. Its dimension and level are cast
            /// to the concrete Dimension and Level types, which throws InvalidCastException for
            /// other implementations.
            /// </summary>
            public void GetAncestorMember(Member member, Level level, MemberConsumerMethod callback1, TimeMemberConsumerMethod callback2)
            {
                var consumer = new MemberConsumer(callback1, callback2);
                DataSource dataSource = member.ParentDimension.ParentDataSource;
                Dimension dimension = (Dimension)member.ParentDimension;
                Level hier = (Level)member.ParentLevel;

                MySqlConnection conn = (MySqlConnection)database.GetOpenConnection();
                // The shared provider's Connection is reassigned on each call, so it always refers
                // to the connection opened for the current request.
                metadataProvider.Connection = conn;
                metadataProvider.GetAncestorMember(dataSource, dimension, hier, member, level, consumer);
                database.CloseConnection(conn);
            }

            /// <summary>
            /// Gets the default member of a dimension through the same open, query and close
            /// sequence.
            /// </summary>
            public void GetDefaultMember(Dimension dimension, MemberConsumerMethod callback1, TimeMemberConsumerMethod callback2)
            {
                var consumer = new MemberConsumer(callback1, callback2);
                DataSource dataSource = dimension.ParentDataSource;

                MySqlConnection conn = (MySqlConnection)database.GetOpenConnection();
                metadataProvider.Connection = conn;
                metadataProvider.GetDefaultMemberForDimension(dataSource, dimension, consumer);
                database.CloseConnection(conn);
            }

            /// <summary>
            /// Gets the default member of a measure dimension and passes it to the measure
            /// callback.
            /// </summary>
            public void GetDefaultMeasure(Dimension dimension, MeasureConsumerMethod callback)
            {
                var consumer = new MeasureConsumer(callback);
                DataSource dataSource = dimension.ParentDataSource;

                MySqlConnection conn = (MySqlConnection)database.GetOpenConnection();
                metadataProvider.Connection = conn;
                metadataProvider.GetDefaultMemberForMeasureDimension(dataSource, dimension, consumer);
                database.CloseConnection(conn);
            }

            /// <summary>
            /// Lists the member attributes available on a level and reports them through the
            /// callback.
            /// </summary>
            public void GetLevelAttributes(Level level, MemberAttributeConsumerMethod callback)
            {
                var consumer = new MemberAttributeConsumer(callback);
                DataSource dataSource = level.ParentDimension.ParentDataSource;
                Dimension dimension = (Dimension)level.ParentDimension;

                MySqlConnection conn = (MySqlConnection)database.GetOpenConnection();
                metadataProvider.Connection = conn;
                metadataProvider.GetAvailableMemberAttributesForLevel(dataSource, dimension, level, consumer);
                database.CloseConnection(conn);
            }

            /// <summary>
            /// Reads the attributes of one member, using its parent dimension and level.
            /// </summary>
            public void GetMemberAttributes(Member member, MemberAttributeConsumerMethod callback)
            {
                var consumer = new MemberAttributeConsumer(callback);
                DataSource dataSource = member.ParentDimension.ParentDataSource;
                Dimension dimension = (Dimension)member.ParentDimension;
                Level hier = (Level)member.ParentLevel;

                MySqlConnection conn = (MySqlConnection)database.GetOpenConnection();
                metadataProvider.Connection = conn;
                metadataProvider.GetMemberAttributes(dataSource, dimension, hier, member, consumer);
                database.CloseConnection(conn);
            }
        }

        #endregion

        #region SQL string generation class

        /// <summary>
        /// Holds only static helpers that build SQL text. It is abstract so it is used only as
        /// MySQLDatabase.SqlGenerator.
        /// </summary>
        protected abstract class SqlGenerator
        {
            #region Helpers

            /// <summary>
            /// Doubles backslashes and single quotes for use inside a quoted literal, so a'b\c
            /// becomes a''b\\c. Null returns null, which string concatenation in callers turns into
            /// nothing.
            /// </summary>
            private static string EscapeLiteral(string value)
            {
                if (value == null)
                    return null;
                return value.Replace("\\", "\\\\").Replace("'", "''");
            }

            /// <summary>
            /// Doubles backticks and wraps the name, so a`b becomes `a``b`. A null name
            /// throws NullReferenceException.
            /// </summary>
            private static string QuoteName(string name)
            {
                return "`" + name.Replace("`", "``") + "`";
            }

            /// <summary>
            /// Renders a "column = value" comparison whose form depends on the value's runtime
            /// type.
            /// </summary>
            private static string EqualsToValue(string columnName, object value, CultureInfo culture)
            {
                columnName = QuoteName(columnName);

                // Null and DBNull become "IS NULL" instead of "= NULL".
                if (value == null || value == DBNull.Value)
                    return columnName + " IS NULL";
                else if (value is short || value is int || value is long || value is double || value is decimal || value is double || value is float || value is short)
                    return columnName + " = " + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                else if (value is DateTime)
                {
                    // Numbers above are written with the invariant culture, so 1.5 always becomes
                    // "1.5". Dates, by contrast, use the passed culture, or the current culture
                    // when none is given.
                    if (culture == null)
                        culture = CultureInfo.CurrentCulture;
                    DateTime d = (DateTime)value;
                    // Dates are raised to 1900 and wrapped in a CAST to DATETIME.
                    d = Helpers.RaiseTo1900(d);
                    // Anything else becomes escaped quoted text, so O'Neil gives `name` =
                    // N'O''Neil' and true gives N'True'.
                    return columnName + " = CAST(N'" + d.ToString(culture) + "' AS DATETIME)";
                }
                else
                    return columnName + " = N'" + EscapeLiteral(value.ToString()) + "'";
            }

            #endregion

            /// <summary>
            /// Names that start with ".sys", in any letter case, are returned unquoted. All others
            /// are wrapped in backticks with ` doubled, so my`t becomes `my``t`.
            /// </summary>
            public static string GetQualifiedTableName(string tableName)
            {
                // A null name throws NullReferenceException here, and names shorter than four
                // characters are always quoted.
                if (tableName.Length >= 4 && tableName.Substring(0, 4).ToLower() == ".sys")
                    return tableName;

                return QuoteName(tableName);
            }

            /// <summary>
            /// Produces, for example, "CREATE TABLE `t` (`id` Int PRIMARY KEY, `name`
            /// NVarChar(50))". An empty column list gives "CREATE TABLE `t` ()".
            /// </summary>
            public static string CreateTable(string tableName, IDataColumnContainer columns)
            {
                StringBuilder builder = new StringBuilder();
                tableName = SqlGenerator.GetQualifiedTableName(tableName);

                builder.Append("CREATE TABLE ");
                builder.Append(tableName);
                builder.Append(" (");

                bool primarySpecified = false;

                for (int i = 0; i < columns.Count; ++i)
                {
                    IDataColumn column = columns[i];

                    builder.Append(QuoteName(column.Name));
                    builder.Append(" ");
                    // The type name is the SqlDbType enum name, such as "NVarChar" or "Decimal".
                    builder.Append(((SqlDbType)column.DataType).ToString());

                    // Any column with a positive precision gets "(precision, scale)", so precision
                    // 10 and scale 2 give "(10, 2)". Otherwise, text columns get their
                    // DataRealSize.
                    if (column.NumericPrecision > 0)
                        builder.Append("(" + column.NumericPrecision.ToString() + ", " + column.NumericScale.ToString() + ")");
                    else if (column.IsText)
                    {
                        builder.Append("(");
                        builder.Append(column.DataRealSize);
                        builder.Append(")");
                    }

                    if (column.IsPrimaryKey)
                    {
                        // Only one column may be a primary key; a second one throws
                        // MySQLException.
                        if (primarySpecified)
                            throw new MySQLException("Cannot assign two columns as primary keys.");

                        builder.Append(" PRIMARY KEY");
                        primarySpecified = true;
                    }
                    // Commas go between columns only, never after the last one.
                    if (i != columns.Count - 1)
                        builder.Append(", ");
                }

                builder.Append(")");

                return builder.ToString();
            }

            /// <summary>
            /// Produces, for example, "CREATE UNIQUE CLUSTERED INDEX `ix` ON `t` (`a`, `b`)". The
            /// index must have at least one column, because the first column is read without a
            /// check.
            /// </summary>
            public static string CreateIndex(string tableName, ITableIndex index)
            {
                tableName = SqlGenerator.GetQualifiedTableName(tableName);
                StringBuilder builder = new StringBuilder();

                builder.Append("CREATE");

                if (index.IsUnique)
                    builder.Append(" UNIQUE");
                if (index.IsClustered)
                    builder.Append(" CLUSTERED");

                builder.Append(" INDEX ");
                builder.Append(QuoteName(index.Name));
                builder.Append(" ON ");
                builder.Append(tableName);
                builder.Append(" (");
                builder.Append(QuoteName(index.Columns[0].Name));

                for (int i = 1; i < index.Columns.Count; ++i)
                {
                    builder.Append(", ");
                    builder.Append(QuoteName(index.Columns[i].Name));
                }

                builder.Append(")");

                return builder.ToString();
            }

            /// <summary>
            /// Produces "DELETE `t`" with no WHERE clause.
            /// </summary>
            public static string DeleteTableContent(string tableName)
            {
                tableName = SqlGenerator.GetQualifiedTableName(tableName);
                return "DELETE " + tableName;
            }

            /// <summary>
            /// Builds "SELECT * FROM `t`", optionally followed by AND-joined equality tests. Names
            /// {a, b} with values {1, "x"} give WHERE `a` = 1 AND `b` = N'x'.
            /// </summary>
            public static string SelectRows(string tableName, string[] columnNames, object[] columnValues, CultureInfo culture)
            {
                // The two arrays must both be null or have equal lengths. Non-empty arrays are
                // required, because a length of 0 reaches the [0] index below and throws
                // IndexOutOfRangeException.
                if ((columnNames != null && columnValues == null) || (columnNames == null && columnValues != null))
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
                if (columnNames != null && columnNames.Length != columnValues.Length)
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");

                tableName = SqlGenerator.GetQualifiedTableName(tableName);

                if (columnNames == null)
                    return "SELECT * FROM " + tableName;
                else if (columnNames.Length == 1)
                {
                    // A null element throws, but DBNull is allowed and becomes an IS NULL test.
                    if (columnNames[0] == null)
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    if (columnValues[0] == null)
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                    return "SELECT * FROM " + tableName + " WHERE " + EqualsToValue(columnNames[0], columnValues[0], culture);
                }
                else
                {
                    StringBuilder builder = new StringBuilder();
                    if (columnNames[0] == null)
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    if (columnValues[0] == null)
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");

                    builder.Append("SELECT * FROM " + tableName + " WHERE " + EqualsToValue(columnNames[0], columnValues[0], culture));

                    for (int i = 1; i < columnNames.Length; i++)
                    {
                        if (columnNames[i] == null)
                            throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                        if (columnValues[i] == null)
                            throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                        builder.Append(" AND " + EqualsToValue(columnNames[i], columnValues[i], culture));
                    }

                    return builder.ToString();
                }
            }

            /// <summary>
            /// Produces "SELECT TOP 0 * FROM `t`".
            /// </summary>
            public static string AllColumnsNoRows(string tableName)
            {
                tableName = SqlGenerator.GetQualifiedTableName(tableName);
                return "SELECT TOP 0 * FROM " + tableName;
            }

            /// <summary>
            /// Builds DELETE with AND-joined tests. Every value is compared as quoted text through
            /// ToString, so 5 becomes `id` = N'5' and DBNull becomes N''.
            /// </summary>
            public static string DeleteRowsAnd(string tableName, string[] columnNames, object[] columnValues)
            {
                if ((columnNames != null && columnValues == null) || (columnNames == null && columnValues != null))
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
                if (columnNames != null && columnNames.Length != columnValues.Length)
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");

                tableName = SqlGenerator.GetQualifiedTableName(tableName);

                if (columnNames == null)
                    return "DELETE " + tableName;
                else if (columnNames.Length == 1)
                {
                    if (columnNames[0] == null)
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    if (columnValues[0] == null)
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                    // A single pair gives "DELETE `t` WHERE `c` = N'v'".
                    return "DELETE " + tableName + " WHERE " + QuoteName(columnNames[0]) + " = N'" + EscapeLiteral(columnValues[0].ToString()) + "'";
                }
                else
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    if (columnNames[0] == null)
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    if (columnValues[0] == null)
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                    stringBuilder.Append("DELETE " + tableName + " WHERE " + QuoteName(columnNames[0]) + " = N'" + EscapeLiteral(columnValues[0].ToString()) + "'");
                    for (int i = 1; i < columnNames.Length; i++)
                    {
                        if (columnNames[i] == null)
                            throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                        if (columnValues[i] == null)
                            throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                        stringBuilder.Append(" AND " + QuoteName(columnNames[i]) + " = N'" + EscapeLiteral(columnValues[i].ToString()) + "'");
                    }
                    return stringBuilder.ToString();
                }
            }

            /// <summary>
            /// Produces "DROP TABLE `t`".
            /// </summary>
            public static string DeleteTable(string tableName)
            {
                tableName = SqlGenerator.GetQualifiedTableName(tableName);
                return "DROP TABLE " + tableName;
            }

            /// <summary>
            /// Builds "UPDATE `t` SET ..." with an optional WHERE. For example, SET status to
            /// "done" where id is 7 gives UPDATE `t` SET `status` = N'done' WHERE `id` = 7.
            /// </summary>
            public static string UpdateTable(string tableName, string[] columnNames, object[] columnValues, string[] filterColumnNames, object[] filterColumnValues, CultureInfo culture)
            {
                if (columnNames == null)
                    throw new ArgumentNullException("columnNames");
                if (columnValues == null)
                    throw new ArgumentNullException("columnValues");
                if (columnNames.Length != columnValues.Length)
                    throw new ArgumentException("Arguments 'columnNames' and 'columnValues' must have the same number of elements.");
                // There must be at least one column to set. Filter arrays must both be null or
                // both be given, and their lengths are not compared here.
                if (columnNames.Length == 0)
                    throw new ArgumentException("Arguments 'columnNames' and 'columnValues' must not be empty.");
                if ((filterColumnNames != null && filterColumnValues == null) || (filterColumnNames == null && filterColumnValues != null))
                    throw new ArgumentException("Arguments 'filterColumnNames' and 'filterColumnNames' must both be null or contain the same number of elements.");

                tableName = SqlGenerator.GetQualifiedTableName(tableName);

                StringBuilder builder = new StringBuilder();
                builder.Append("UPDATE ");// table_name SET column_1 = expression_1, or_more = expression_2, WHERE filter_column = filter_value";
                builder.Append(tableName);
                builder.Append(" SET ");
                if (columnNames[0] == null)
                    throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                // Null or DBNull values are assigned with "= NULL". Other values reuse
                // EqualsToValue, whose "column = value" output doubles as an assignment.
                builder.Append(columnValues[0] == null || columnValues[0] == DBNull.Value ? QuoteName(columnNames[0]) + " = NULL" : EqualsToValue(columnNames[0], columnValues[0], culture));
                for (int i = 1; i < columnNames.Length; ++i)
                {
                    if (columnNames[i] == null)
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    builder.Append(", ");
                    builder.Append(columnValues[i] == null || columnValues[i] == DBNull.Value ? QuoteName(columnNames[i]) + " = NULL" : EqualsToValue(columnNames[i], columnValues[i], culture));
                }

                if (filterColumnNames != null)
                {
                    builder.Append(" WHERE ");
                    if (filterColumnNames[0] == null)
                        throw new ArgumentException("Argument 'filterColumnNames' must not contain null elements.");

                    builder.Append(EqualsToValue(filterColumnNames[0], filterColumnValues[0], culture));
                    for (int i = 1; i < filterColumnNames.Length; ++i)
                    {
                        // Filter pairs are joined with OR, so a row matching any one filter is
                        // updated. A null filter value gives an IS NULL test.
                        builder.Append(" OR ");
                        if (filterColumnNames[i] == null)
                            throw new ArgumentException("Argument 'filterColumnNames' must not contain null elements.");
                        builder.Append(EqualsToValue(filterColumnNames[i], filterColumnValues[i], culture));
                    }
                }

                return builder.ToString();
            }

            /// <summary>
            /// Produces "SELECT INDEXPROPERTY (OBJECT_ID('...'), N'index', N'property')". The
            /// backtick-quoted table name is escaped into the OBJECT_ID literal, and a null
            /// property name becomes empty text.
            /// </summary>
            public static string IndexProperty(string tableName, string indexName, string indexPropertyName)
            {
                if (tableName == null)
                    throw new ArgumentNullException("tableName");
                if (indexName == null)
                    throw new ArgumentNullException("indexName");

                tableName = SqlGenerator.GetQualifiedTableName(tableName);

                StringBuilder builder = new StringBuilder();
                builder.Append("SELECT INDEXPROPERTY (OBJECT_ID('");
                builder.Append(EscapeLiteral(tableName));
                builder.Append("'), N'");
                builder.Append(EscapeLiteral(indexName));
                builder.Append("', N'");
                builder.Append(EscapeLiteral(indexPropertyName));
                builder.Append("')");
                return builder.ToString();
            }

            /// <summary>
            /// Produces "EXEC sp_helpindex `t`", with the name quoted by GetQualifiedTableName.
            /// </summary>
            public static string IndexNames(string tableName)
            {
                if (tableName == null)
                    throw new ArgumentNullException("tableName");

                tableName = SqlGenerator.GetQualifiedTableName(tableName);

                StringBuilder builder = new StringBuilder();
                builder.Append("EXEC sp_helpindex ");
                builder.Append(tableName);
                return builder.ToString();
            }

            /// <summary>
            /// Builds a join across sysindexes, sysindexkeys, sysobjects and syscolumns that lists
            /// the distinct column names of one index. Here the table name is escaped but not
            /// backtick-quoted, because it is compared with sysobjects.name.
            /// </summary>
            public static string IndexColumns(string tableName, string indexName)
            {
                if (tableName == null)
                    throw new ArgumentNullException("tableName");
                if (indexName == null)
                    throw new ArgumentNullException("indexName");

                StringBuilder builder = new StringBuilder();
                builder.Append("SELECT distinct dbo.syscolumns.name AS ColumnName ");
                builder.Append("FROM dbo.sysindexes INNER JOIN ");
                builder.Append("dbo.sysindexkeys ON dbo.sysindexes.id = dbo.sysindexkeys.id AND ");
                builder.Append("dbo.sysindexes.indid = dbo.sysindexkeys.indid INNER JOIN ");
                builder.Append("dbo.sysobjects ON dbo.sysindexkeys.id = dbo.sysobjects.id INNER JOIN ");
                builder.Append("dbo.syscolumns ON dbo.sysobjects.id = dbo.syscolumns.id AND ");
                builder.Append("dbo.sysindexkeys.colid = dbo.syscolumns.colid ");
                builder.Append("WHERE (dbo.sysindexes.name = N'");
                builder.Append(EscapeLiteral(indexName));
                builder.Append("'");
                builder.Append(" AND dbo.sysobjects.name = N'");
                builder.Append(EscapeLiteral(tableName));
                builder.Append("')");
                return builder.ToString();
            }

            /// <summary>
            /// Embeds the file path and separators as given, with no escaping. InsertSQL passes "|"
            /// and "^" with the temporary file's path.
            /// </summary>
            public static string BulkInsert(string tableName, string fileName, string fieldSeparator, string rowTerminator)
            {
                tableName = SqlGenerator.GetQualifiedTableName(tableName);
                return "BULK INSERT " + tableName + " FROM '" + fileName + "' WITH (FIELDTERMINATOR = '" + fieldSeparator + "', ROWTERMINATOR = '" + rowTerminator + "', DATAFILETYPE = 'widechar')";
            }

            /// <summary>
            /// Selects distinct TABLE_NAME, TABLE_TYPE and TABLE_SCHEMA, the three columns
            /// GetBasicSchemas reads, for tables whose TABLE_SCHEMA equals the database name. A
            /// null tableName returns all of them.
            /// </summary>
            public static string TableSchema(string databaseName, string tableName)
            {
                string schema = "SELECT DISTINCT `TABLE_NAME`, `TABLE_TYPE`, (TABLE_SCHEMA) AS `TABLE_SCHEMA` FROM INFORMATION_SCHEMA.TABLES WHERE" +
                " `TABLE_SCHEMA` = N'" + EscapeLiteral(databaseName) + "'";

                if (tableName != null)
                    schema += " AND `TABLE_NAME` = N'" + EscapeLiteral(tableName) + "'";

                return schema;
            }

            /// <summary>
            /// Selects the seven columns AddColumnsToSchemas reads, for one table or, when
            /// tableName is null, for every table in the database.
            /// </summary>
            public static string ColumnSchema(string databaseName, string tableName)
            {
                string columnInfo = "SELECT DISTINCT (TABLE_SCHEMA) AS `TABLE_SCHEMA`, `TABLE_NAME`, `COLUMN_NAME`, `DATA_TYPE`, `CHARACTER_MAXIMUM_LENGTH`, `NUMERIC_PRECISION`, `NUMERIC_SCALE` FROM INFORMATION_SCHEMA.COLUMNS WHERE" +
                    " `TABLE_SCHEMA` = N'" + EscapeLiteral(databaseName) + "'";

                if (tableName != null)
                    columnInfo += " AND `TABLE_NAME` = N'" + EscapeLiteral(tableName) + "'";

                return columnInfo;
            }

            /// <summary>
            /// Selects foreign-key rows from key_column_usage for the database, optionally one
            /// table, and keeps only rows whose referenced table and column are both set. The
            /// statement ends with a semicolon.
            /// </summary>
            public static string PublicForeignKeys(string databaseName, string tableName)
            {
                StringBuilder sqlBuilder = new StringBuilder();
                sqlBuilder.Append("select column_name, referenced_table_name, referenced_column_name from information_schema.key_column_usage where table_schema='");
                sqlBuilder.Append(EscapeLiteral(databaseName));
                sqlBuilder.Append("'");
                if (tableName != null)
                {
                    sqlBuilder.Append(" and table_name='");
                    sqlBuilder.Append(EscapeLiteral(tableName));
                    sqlBuilder.Append("'");
                }
                sqlBuilder.Append(" and referenced_table_name is not null and referenced_column_name is not null;");
                return sqlBuilder.ToString();
            }
        }

        #endregion
    }
}
