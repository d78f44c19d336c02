/*
 * Serves an Oracle schema as a table store: it builds a pooled connection string, reads table,
 * view and synonym metadata from the ALL_ dictionary views, converts cell values between numeric,
 * text and date types, and produces statement text through the nested SqlGenerator. Schema reads
 * run the TableSchema query and turn its rows into TableSchema objects in GetBasicSchemas. They
 * then run ColumnSchema and attach columns in AddColumnsToSchemas by matching owner plus name. The
 * overrides ending in SQL return statement text rather than executing it; InsertSQL first writes
 * the rows to a temporary file that its BULK INSERT statement names. Member metadata lookups go
 * through OracleMetadataProvider, which opens and closes a connection around each call.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.IO;
using System.Text;
using Microsoft.Win32;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.MetaDataConsumers;
using Prism.Runtime.UAS.Providers;
using UasEntities = Prism.Runtime.UAS.Providers;
using System.Data.SqlClient;
using Devart.Data.Oracle;

#endregion Using Directives

namespace Prism.Libraries.QuestionComposition.Databases.Oracle
{
    /// <summary>
    /// Each QueryRunner attribute pairs a query type with the runner type registered for it on this
    /// database, and DefaultQuery names TableQuery as the default; the two table runners take
    /// OracleDatabase as their type argument.
    /// </summary>
    [QueryRunner(typeof(TableQuery), typeof(TableQueryRunner<OracleDatabase>))]
    [QueryRunner(typeof(TableWhereColumnQuery), typeof(TableWhereColumnQueryRunner<OracleDatabase>))]
    [DefaultQuery(typeof(TableQuery))]
    [QueryRunner(typeof(SqlQuery), typeof(SqlQueryRunner))]
    public class OracleDatabase : StorageDatabase, IStorageDatabase
    {
        #region Constructors

        /// <summary>
        /// Hands the seven connection values to the full constructor and then copies TimeOut, which
        /// only this constructor sets; the four-argument constructor leaves ConnectionTimeOut
        /// untouched.
        /// </summary>
        public OracleDatabase(DatabaseConnectionProperties cp)
            : this(cp.Server, cp.Database, cp.UserName, cp.Password, cp.IsUsingDirectConnection, cp.ServiceId, cp.Port)
        {
            this.ConnectionTimeOut = cp.TimeOut;
        }

        /// <summary>
        /// Fills in the direct-connection defaults: direct mode on, DEFAULT_SID as service ID and
        /// port 1521, so GetPreparedConnection will set Direct, Sid and Port on the builder.
        /// </summary>
        public OracleDatabase(string serverName, string databaseName, string userName, string password)
            : this(serverName, databaseName, userName, password, DEFAULT_USE_DIRECT_CONNECTION, DEFAULT_SID, DEFAULT_PORT)
        {
        }

        protected readonly string localMachine = Environment.MachineName;
        /// <summary>
        /// Fixed culture built from identifier 1033 with user overrides off. It formats dates in
        /// InsertSQL and is passed to SelectRows and UpdateTable, so dates formatted with it do not
        /// depend on the machine's current culture.
        /// </summary>
        protected readonly CultureInfo culture = new CultureInfo(1033, false);

        /// <summary>
        /// Null server and database names become empty strings, so later string building never sees
        /// null for them. User name, password and service ID are stored as given, null included.
        /// Port is stored even when negative, and in that case GetPreparedConnection leaves the
        /// builder's port alone.
        /// </summary>
        public OracleDatabase(string serverName, string databaseName, string userName, 
            string password, bool isUsingDirectConnection, string serviceId, int port)
        {
            if (serverName == null)
            {
                serverName = string.Empty;
            }

            if (databaseName == null)
            {
                databaseName = string.Empty;
            }

            this.serverName = serverName;
            this.databaseName = databaseName;
            this.userName = userName;
            this.password = password;
            this.useDirectConnection = isUsingDirectConnection;
            this.serviceId = serviceId;
            this.port = port;
        }

        #endregion Constructors

        #region Constants

        /// <summary>
        /// QUERY_PROVIDER_NAME is returned by QueryProviderName. PROVIDER is returned by
        /// ProviderName, stamped on every TableSchema built here and used to look up the metadata
        /// provider.
        /// </summary>
        public const string QUERY_PROVIDER_NAME = "OracleSql";
        public const string PROVIDER = "Oracle";

        private const string SQL_TABLE_SCHEMA =
            @"SELECT * from INFORMATION_SCHEMA.Tables WHERE (TABLE_TYPE = N'Base Table' OR TABLE_TYPE = N'Table')";
        private const string SCHEMA_TABLE_NAME_FIELD = "table_name";
        /// <summary>
        /// InsertSQL writes the field separator and row terminator into the temporary file and
        /// passes them unchanged into the BulkInsert statement, so file and statement agree.
        /// </summary>
        private const string BULK_INSERT_FIELD_SEPARATOR = "|";
        private const string BULK_INSERT_ROW_TERMINATOR = "^";
        /// <summary>
        /// Key in TableSchema.Properties under which GetBasicSchemas records the TABLE_TYPE column.
        /// </summary>
        private const string PROPERTY_TABLETYPE = "TableType";
        private const int TEXT_COLUMN_MAX_SIZE = 100;

        /// <summary>The maximum size in byte of a SQL server table row.</summary>
        private const int SQL_SERVER_MAX_ROW_SIZE = 8060;

        /// <summary>The maximum size in byte of a SQL server table column.</summary>
        private const int SQL_SERVER_MAX_COL_SIZE = 8000;

        /// <summary>The maximum size in byte of a SQL server table index.</summary>
        private const int SQL_SERVER_MAX_INDEX_SIZE = 900;
        private const string ORACLE_REGISTRY_KEY = @"SOFTWARE\ORACLE\ODP.NET";
        private const string ORACLE_REGISTRY_KEY_VALUE_NAME = @"DllPath";
        /// <summary>
        /// These four limits back the MaxColumnsPerIndex, MaxRowSize, MaxColumnSize and
        /// MaxIndexSize overrides below. MAX_ROW_SIZE differs from SQL_SERVER_MAX_ROW_SIZE, while
        /// the column and index limits equal their SQL_SERVER_ counterparts.
        /// </summary>
        private const int MAX_COLUMNS_PER_INDEX = 16;
        private const int MAX_ROW_SIZE = 7860;
        private const int MAX_COLUMN_SIZE = 8000;
        private const int MAX_INDEX_SIZE = 900;
        /// <summary>
        /// Defaults the four-argument constructor passes on; with them a connection is built in
        /// direct mode on port 1521.
        /// </summary>
        public const int DEFAULT_PORT = 1521;
        public const bool DEFAULT_USE_DIRECT_CONNECTION = true;
        public const string DEFAULT_SID = "";

        #endregion Constants

        /// <summary>
        /// Fixed capability answer that does not depend on any connection setting.
        /// </summary>
        public override bool SupportsGracefulCancellation
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Each size limit returns its constant directly, so changing a limit means changing the
        /// constant, not the property.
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
            get
            {
                return PROVIDER;
            }
        }

        /// <summary>
        /// Exposes the constructor's direct-connection flag; ConnectionProperties copies it,
        /// together with ServiceId, onto the properties it returns.
        /// </summary>
        public bool IsUsingDirectConnection
        {
            get
            {
                return this.useDirectConnection;
            }
        }

        public string ServiceId
        {
            get
            {
                return this.serviceId;
            }
        }

        /// <summary>
        /// Adds the two Oracle-only settings to the base properties by writing them onto the object
        /// the base returned, so the caller sees the direct-connection flag and service ID
        /// alongside the common values.
        /// </summary>
        public override ConnectionProperties ConnectionProperties
        {
            get
            {
                ConnectionProperties props = base.ConnectionProperties;
                // Any result that is not DatabaseConnectionProperties, null included, gives null,
                // because only that type has fields for the Oracle settings.
                if (props == null || !(props is DatabaseConnectionProperties))
                    return null;

                (props as DatabaseConnectionProperties).IsUsingDirectConnection = this.IsUsingDirectConnection;
                (props as DatabaseConnectionProperties).ServiceId = this.ServiceId;

                return props;
            }
        }


        /// <summary>
        /// Maps a decimal precision to a storage size by range: 1–9 gives 5, 10–19 gives 9, 20–28
        /// gives 13 and 29–38 gives 17. Precision 0, a negative value or anything above 38 falls
        /// through to 0. For example, a column read with precision 12 gets DataSize 9.
        /// </summary>
        int GetDecimalDataSize(int precision)
        {
            if (precision >= 1 && precision <= 9)
                return 5;
            else if (precision >= 10 && precision <= 19)
                return 9;
            else if (precision >= 20 && precision <= 28)
                return 13;
            else if (precision >= 29 && precision <= 38)
                return 17;

            return 0;
        }
        /// <summary>
        /// Shares the float table, so a real and a float column of equal precision get the same
        /// DataSize.
        /// </summary>
        int GetRealTypeDataSize(int precision)
        {
            return GetFloatDataSize(precision);
        }
        /// <summary>
        /// Precision 1–24 gives 4 and 25–53 gives 8; anything else, such as 0 or 60, gives 0.
        /// Example: precision 53 yields 8.
        /// </summary>
        int GetFloatDataSize(int precision)
        {
            if (precision >= 1 && precision <= 24)
                return 4;
            else if (precision >= 25 && precision <= 53)
                return 8;
            return 0;
        }
        /// <summary>
        /// Turns the first result table of the TableSchema query into one TableSchema per row, in
        /// row order. Each uses OWNER as the schema name, DateTime.MinValue for both dates and an
        /// empty string for the next argument. Rows whose TABLE_NAME is null or DBNull are dropped,
        /// so the list can be shorter than the result.
        /// </summary>
        private List<TableSchema> GetBasicSchemas(DataSet dataSet)
        {
            List<TableSchema> schemas = new List<TableSchema>();
            // Only the first result table is read; the TableSchema query produces a single one.
            DataTable tables = dataSet.Tables[0];
            for (int row = 0; row < tables.Rows.Count; row++)
            {
                object tableName = tables.Rows[row]["TABLE_NAME"];
                object tableType = tables.Rows[row]["TABLE_TYPE"];
                // The as cast turns DBNull into null, and AddColumnsToSchemas then keys that
                // schema by table name alone.
                string schemaName = tables.Rows[row]["OWNER"] as string;
                if (tableName != null && tableName != DBNull.Value)
                {
                    TableSchema schema = new TableSchema(ProviderName, DatabaseName, tableName.ToString(), DateTime.MinValue, DateTime.MinValue, string.Empty, schemaName);
                    // The TableSchema query fills this column with the literal TABLE, VIEW or
                    // SYNONYM, so Unknown is recorded only when the value is not a string, for
                    // instance DBNull.
                    if (tableType is String)
                        schema.Properties.Add(PROPERTY_TABLETYPE, tableType as string);
                    else
                        schema.Properties.Add(PROPERTY_TABLETYPE, "Unknown");

                    schemas.Add(schema);
                }
            }
            return schemas;
        }

        /// <summary>
        /// Attaches column definitions from the ColumnSchema result to schemas already built by
        /// GetBasicSchemas. Both sides are keyed by owner joined directly to table name, with no
        /// separator: owner HR and table EMP give HREMP. Column rows are skipped when their key
        /// matches no schema, their TABLE_NAME is not a string, or the mapper rejects their type.
        /// The rest are appended to DataColumns in result order.
        /// </summary>
        private void AddColumnsToSchemas(List<TableSchema> schemas, DataSet dataSet)
        {
            DataTable columns = dataSet.Tables[0];
            Dictionary<string, TableSchema> hashedSchemas = new Dictionary<string, TableSchema>(schemas.Count);
            for (int i = 0; i < schemas.Count; i++)
            {
                TableSchema tableSchema = schemas[i];
                string prefixedName;
                unchecked
                {
                    if (tableSchema.SchemaName == null)
                        prefixedName = tableSchema.TableName;
                    else
                        prefixedName = tableSchema.SchemaName + tableSchema.TableName;
                }

                // Dictionary.Add throws on a repeated key, so the schema list must not hold two
                // entries that join to the same owner-plus-name string.
                hashedSchemas.Add(prefixedName, tableSchema);
            }

            for (int row = 0; row < columns.Rows.Count; row++)
            {
                System.Data.DataRow dataColumn = columns.Rows[row];
                object columnTableName = dataColumn["TABLE_NAME"];
                object columnTableSchema = dataColumn["TABLE_SCHEMA"];
                if (columnTableName != null && columnTableName != DBNull.Value && columnTableName is String)
                {
                    string tableName = columnTableName as string;
                    string tableSchema = columnTableSchema as string;
                    string prefixedName;
                    unchecked
                    {
                        // Builds the key exactly as for the schemas above, so a null TABLE_SCHEMA
                        // matches a schema with a null SchemaName.
                        if (tableSchema == null)
                            prefixedName = tableName;
                        else
                            prefixedName = tableSchema + tableName;
                    }
                    TableSchema schema;
                    // Column rows whose owner-plus-name key is not in the schema list are ignored.
                    if (hashedSchemas.TryGetValue(prefixedName, out schema))
                    {
                        // Direct casts: a DBNull COLUMN_NAME or DATA_TYPE throws
                        // InvalidCastException here instead of being skipped.
                        string colName = (string)dataColumn["COLUMN_NAME"];
                        string colType = (string)dataColumn["DATA_TYPE"];
                        bool mapped = true;
                        SqlDbType dataType = SqlDbType.NVarChar;
                        // Any exception from the type mapper marks the column unmapped. Such a
                        // column is left out of the schema rather than kept with the NVarChar
                        // default.
                        try
                        {
                            dataType = SqlDbTypeMapper.FromOracleSqlDbTypeName(colType);
                        }
                        catch (Exception)
                        {
                            mapped = false;
                        }
                        if (mapped)
                        {
                            object dataLength = dataColumn["DATA_LENGTH"];
                            object dataPrecision = dataColumn["DATA_PRECISION"];
                            object dataScale = dataColumn["DATA_SCALE"];
                            DataColumn column = new DataColumn(colName, colName, dataType, 0);
                            // Text columns take their size straight from DATA_LENGTH; precision
                            // and scale are not read for them.
                            if (column.IsText)
                            {
                                column.DataSize = Convert.ToInt32(dataLength);
                            }
                            else
                            {
                                // Precision is taken only when the provider boxes it as byte, and
                                // scale only when it is boxed as int. Any other boxed type, DBNull
                                // included, leaves the column's current values, and those then
                                // feed the size lookups below.
                                if (dataPrecision is byte)
                                    column.NumericPrecision = (byte)dataPrecision;

                                if (dataScale is int)
                                    column.NumericScale = (int)dataScale;

                                // Float, Real and Decimal sizes come from precision rather than
                                // DATA_LENGTH. Example: a Decimal with precision 10 gets 9 and a
                                // Float with precision 24 gets 4, while every other numeric type
                                // keeps DATA_LENGTH.
                                if (dataType == SqlDbType.Float)
                                {
                                    column.DataSize = GetFloatDataSize(column.NumericPrecision);
                                }
                                else if (dataType == SqlDbType.Real)
                                {
                                    column.DataSize = GetRealTypeDataSize(column.NumericPrecision);
                                }
                                else if (dataType == SqlDbType.Decimal)
                                {
                                    column.DataSize = GetDecimalDataSize(column.NumericPrecision);
                                }
                                else
                                {
                                    column.DataSize = Convert.ToInt32(dataLength);
                                }
                            }
                            schema.DataColumns.Add(column);
                        }
                    }
                }
            }
        }

        private bool IsOracleDllInstalled(string dll)
        {
            String applicationPath = Prism.Runtime.Base.CommonConstants.ApplicationPath;
            String oledbPath = Path.Combine(applicationPath.ToString(), dll);
            if (!File.Exists(oledbPath))
            {
                return false;
            }
            return true;
        }


        #region StorageDatabase Members

        /// <summary>
        /// Builds the connection string only while connectionString is null and caches it, so later
        /// calls reuse it. Each call then returns a new, unopened OracleConnection on that string.
        /// Driver pooling is on with 5 to 60 connections.
        /// </summary>
        public override IDbConnection GetPreparedConnection()
        {
            if (this.connectionString == null)
            {
                OracleConnectionStringBuilder sb = new OracleConnectionStringBuilder();
                sb.Server = this.serverName;
                sb.Pooling = true;
                sb.MinPoolSize = 5;
                sb.MaxPoolSize = 60;

                sb.UserId = this.userName;
                sb.Password = this.password;
                sb.Direct = false; ;//DLV-6138 Since Connection Not working if we give port No and Direct is false we should set "Direct=false" 
                // Only direct mode sets Sid and Port; otherwise the Server value alone names the
                // target and both are left to the builder.
                if (this.useDirectConnection)
                {
                    sb.Direct = true;
                    sb.Sid = this.serviceId;
                    // A negative port keeps the builder's own default, while 0 and positive values
                    // are set. The 1521 default from the short constructor is therefore written
                    // explicitly.
                    if (this.port >= 0)
                    {
                        sb.Port = this.port;
                    }
                }


                // Once set, the string is reused for the life of this object, so later changes to
                // the fields read above are not reflected.
                this.connectionString = sb.ConnectionString;
            }
            return new OracleConnection(this.connectionString);
        }

        /// <summary>
        /// Returns a fresh scripter on every call; no state is kept here.
        /// </summary>
        public override Databases.Translation.ISqlScripter GetSqlScripter()
        {
            return new Translation.OracleScriptGenerator();
        }

        /// <summary>
        /// Reads the schema first, then every row of the table through a SELECT * built by
        /// SqlGenerator, copying each reader row into its own object array. Values keep the
        /// result's column order and count, as given by FieldCount.
        /// </summary>
        public override Table GetRawTable(string tableName)
        {
            TableSchema schema = this.GetRawTableSchema(tableName);

            Table table = new Table(schema);
            // Uses GetOpenConnection, while the schema read above uses the connection field
            // directly.
            OracleConnection connection = (OracleConnection)this.GetOpenConnection();
            OracleCommand command = connection.CreateCommand();
            command.CommandText = OracleDatabase.SqlGenerator.SelectRows(tableName, null, null, this.culture);

            using (OracleDataReader reader = command.ExecuteReader())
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
        /// Runs the table query and the column query, both filtered to owner databaseName and this
        /// exact table name, and returns the first schema found. If no table, view or synonym of
        /// that name exists, tables[0] throws ArgumentOutOfRangeException.
        /// </summary>
        protected override TableSchema GetRawTableSchema(string tableName)
        {
            if (tableName == null)
            {
                throw new ArgumentNullException("tableName");
            }
            // Takes the connection field as it stands; it is not opened or closed here.
            OracleConnection connection = (OracleConnection)this.connection;

            // Retrieve all tables.
            string sqlSchema = OracleDatabase.SqlGenerator.TableSchema(this.databaseName, tableName);
            OracleDataAdapter da = new OracleDataAdapter(sqlSchema, connection);
            DataSet oleDbSchemaTable = new DataSet();
            // GetBasicSchemas must build the schemas from this first fill before the column query
            // runs, because AddColumnsToSchemas only attaches columns to schemas that already
            // exist.
            da.Fill(oleDbSchemaTable);
            List<TableSchema> tables = this.GetBasicSchemas(oleDbSchemaTable);

            // Retrieve all columns.
            string sqlColumns = OracleDatabase.SqlGenerator.ColumnSchema(this.databaseName, tableName);
            da = new OracleDataAdapter(sqlColumns, connection);
            oleDbSchemaTable = new DataSet();
            da.Fill(oleDbSchemaTable);
            this.AddColumnsToSchemas(tables, oleDbSchemaTable);
            return tables[0];
        }

        /// <summary>
        /// Same steps and same result as GetRawTableSchema, so the two have to be changed together
        /// to stay alike.
        /// </summary>
        protected override TableSchema GetTableSchema2(string tableName)
        {
            if (tableName == null)
            {
                throw new ArgumentNullException("tableName");
            }
            OracleConnection connection = (OracleConnection)this.connection;

            // Retrieve all tables.
            string sqlSchema = OracleDatabase.SqlGenerator.TableSchema(this.databaseName, tableName);
            OracleDataAdapter da = new OracleDataAdapter(sqlSchema, connection);
            DataSet oleDbSchemaTable = new DataSet();
            da.Fill(oleDbSchemaTable);
            List<TableSchema> tables = this.GetBasicSchemas(oleDbSchemaTable);

            // Retrieve all columns.
            string sqlColumns = OracleDatabase.SqlGenerator.ColumnSchema(this.databaseName, tableName);
            da = new OracleDataAdapter(sqlColumns, connection);
            oleDbSchemaTable = new DataSet();
            da.Fill(oleDbSchemaTable);
            this.AddColumnsToSchemas(tables, oleDbSchemaTable);
            return tables[0];
        }

        /// <summary>
        /// Passing null as table name drops the name filter, so the list holds every table, view
        /// and synonym owned by databaseName. Columns are attached only when fetchColumns is true;
        /// otherwise each schema gets no columns from this method.
        /// </summary>
        protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
        {
            OracleConnection connection = (OracleConnection)this.GetOpenConnection();

            // Retrieve all tables.
            string sqlSchema = OracleDatabase.SqlGenerator.TableSchema(this.databaseName, null);
            OracleDataAdapter da = new OracleDataAdapter(sqlSchema, connection);
            DataSet oleDbSchemaTable = new DataSet();
            da.Fill(oleDbSchemaTable);
            List<TableSchema> tables = this.GetBasicSchemas(oleDbSchemaTable);

            // Retrieve all columns.
            if (fetchColumns)
            {
                // Retrieve all columns.
                string sqlColumns = OracleDatabase.SqlGenerator.ColumnSchema(this.databaseName, null);
                da = new OracleDataAdapter(sqlColumns, connection);
                oleDbSchemaTable = new DataSet();
                da.Fill(oleDbSchemaTable);
                this.AddColumnsToSchemas(tables, oleDbSchemaTable);
            }

            return tables;
        }

        protected override string QueryProviderName
        {
            get
            {
                return OracleDatabase.QUERY_PROVIDER_NAME;
            }
        }

        protected override bool IsOlap
        {
            get
            {
                return false;
            }
        }

        #endregion

        /// <summary>
        /// The driver pooling set in GetPreparedConnection is a separate setting and stays on
        /// whatever this returns.
        /// </summary>
        protected override bool UseGlobalConnectionPool
        {
            get
            {
                // Do not used pooling for reusable connections. Reusable connections are used by query
                // runners, which are very performance sensitive. Thus their connection caching must be
                // optimized for speed.
                return false;
            }
        }

        /// <summary>
        /// Wraps the base command in OracleGenericCommand. The cast expects the base to return an
        /// OracleCommand and throws InvalidCastException otherwise.
        /// </summary>
        public override IDbCommand CreateCommand()
        {
            return new OracleGenericCommand((OracleCommand)base.CreateCommand());
        }

        /// <summary>
        /// Converts to long and reports whether digits were lost. Null or DBNull succeeds with
        /// newValue left at long.MinValue, and whole-number types copy exactly. Double and decimal
        /// are rounded by Convert.ToInt64, to the nearest even on a tie, and flagged Truncated when
        /// they had a fraction: 3.7 gives 4 with Success | Truncated, 2.5 gives 2. Strings parse
        /// with the current culture; any other type fails.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToBigInt(object value, out long newValue)
        {
            newValue = long.MinValue;
            if (value == null || value == DBNull.Value)
            {
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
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
                // Values beyond the long range, or NaN, make Convert.ToInt64 throw
                // OverflowException before the fraction test runs.
                double d = (double)value;
                newValue = Convert.ToInt64((double)d);
                // For negatives Floor moves down, so -2.5 leaves a remainder of 0.5 and is flagged
                // Truncated, while Convert returns -2.
                if ((d - Math.Floor(d)) == 0.0)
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
                decimal m = (decimal)value;
                newValue = Convert.ToInt64((decimal)m);
                if ((m - Math.Floor(m)) == 0.0M)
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
                long i;
                if (long.TryParse(value.ToString(), out i))
                {
                    newValue = i;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else
                    return AnalyticDatabase.DataTypeCastResult.Failure;
            }
            return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Converts to int. Null or DBNull succeeds with a null newValue, and an int passes
        /// through. Every long, short, double or decimal is flagged Truncated even when nothing is
        /// lost, so short 7 gives 7 with Success | Truncated. Values outside the int range make
        /// Convert.ToInt32 throw OverflowException instead of clipping, and doubles round to
        /// nearest even, so 2.5 gives 2. Strings succeed only if int.TryParse accepts them; float,
        /// byte and other types fail.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToInt(object value, out object newValue)
        {
            newValue = null;
            if (value == null || value == DBNull.Value)
            {
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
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
            else if (value is string)
            {
                int i;
                if (int.TryParse(value.ToString(), out i))
                {
                    newValue = i;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else
                    return AnalyticDatabase.DataTypeCastResult.Failure;
            }
            return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Same pattern for short. Null gives null and a short passes through, while the four other
        /// numeric types are converted and always flagged Truncated. Out-of-range input such as int
        /// 40000 throws OverflowException from Convert.ToInt16 rather than returning Failure.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToSmallInt(object value, out object newValue)
        {
            newValue = null;
            if (value == null || value == DBNull.Value)
            {
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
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
            else if (value is string)
            {
                short s;
                if (short.TryParse(value.ToString(), out s))
                {
                    newValue = s;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else
                    return AnalyticDatabase.DataTypeCastResult.Failure;
            }
            return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Converts to decimal without ever setting Truncated. Null or DBNull succeeds with 0, so
        /// the result alone does not tell it apart from a real zero, and integer types convert
        /// exactly. A double goes through Convert.ToDecimal, which throws OverflowException for
        /// NaN, infinity or values beyond the decimal range. Strings go through decimal.TryParse
        /// with the current culture, so the same text can parse differently on machines with
        /// different settings.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToDecimal(object value, out decimal newValue)
        {
            newValue = 0;
            if (value == null || value == DBNull.Value)
            {
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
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

            else if (value is string)
            {
                decimal s;
                if (decimal.TryParse(value as string, out s))
                {
                    newValue = s;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else
                    return AnalyticDatabase.DataTypeCastResult.Failure;
            }
            return AnalyticDatabase.DataTypeCastResult.Failure;

        }

        /// <summary>
        /// Never fails: null or DBNull gives a null string, and every other value becomes its
        /// ToString text, which for numbers and dates follows the current culture.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToNChar(object value, out string newValue)
        {
            newValue = null;
            if (value == null || value == DBNull.Value)
            {
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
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
        /// Only an actual DateTime succeeds. Strings and other types are not parsed and return
        /// Failure, while null or DBNull succeeds with DateTime.MinValue.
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
                return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Both SQL feature flags are fixed to true here.
        /// </summary>
        protected override bool SupportsSqlRankFunction
        {
            get
            {
                return true;
            }
        }

        protected override bool SupportsSqlRunningAggregationFunction
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Each call wraps this database in a new OracleMetadataProvider, whereas the exception
        /// provider below is one shared instance.
        /// </summary>
        internal override IMetadataProvider GetMetadataProvider()
        {
            return new OracleMetadataProvider(this);
        }

        internal override IExceptionProvider GetExceptionProvider()
        {
            return OracleExceptionProvider.Instance;
        }

        /// <summary>
        /// Writes every row of the table to a new temporary file, then returns one BULK INSERT
        /// statement naming that file; the file is not deleted here. Fields are separated by
        /// BULK_INSERT_FIELD_SEPARATOR with no leading separator, and each row ends with
        /// BULK_INSERT_ROW_TERMINATOR instead of a newline. So the row 1, null, a becomes 1||a^.
        /// </summary>
        protected override List<string> InsertSQL(string tableName, ITable table)
        {
            // Rewinds the row cursor so rows already visited by earlier reads are written too.
            table.DataRows.Reset();

            string fileName = Path.GetTempFileName();
            // Encoding.Unicode writes UTF-16, which is what the statement's DATAFILETYPE =
            // 'widechar' declares, so the two must change together.
            StreamWriter sw = new StreamWriter(fileName, false, Encoding.Unicode);
            while (table.DataRows.MoveNext())
            {
                IDataRow row = table.DataRows.CurrentRow;

                string separator = string.Empty;
                // Only as many cells as the table has columns are written from each row.
                for (int i = 0; i < table.DataColumns.Count; i++)
                {
                    sw.Write(separator);
                    // Missing or erroneous cells write DBNull.Value, whose text is empty, so they
                    // become empty fields between separators.
                    if (row[i] is ErroneousRowItem || row[i] == DBNull.Value || row[i] == null)
                    {
                        sw.Write(DBNull.Value);
                    }
                    else if (row[i] is DateTime)
                    {
                        DateTime value = (DateTime)row[i];
                        // Dates before 1900 are moved to year 1900 with the same month, day and
                        // time, dropping milliseconds, so 1850-03-15 10:00 becomes 1900-03-15
                        // 10:00. A 29 February before 1900 throws ArgumentOutOfRangeException,
                        // because 1900 has no 29 February.
                        if (value.Year < 1900)
                        {
                            value = new DateTime(
                                1900,
                                value.Month,
                                value.Day,
                                value.Hour,
                                value.Minute,
                                value.Second);
                        }
                        // Formatted with the fixed culture field, so date text does not follow the
                        // machine's settings.
                        sw.Write(value.ToString(this.culture));
                    }
                    else if (row[i] is decimal)
                    {
                        decimal value = (decimal)row[i];
                        // Decimals are written with exactly the column's NumericScale digits after
                        // the point, using the current culture. With a period as decimal
                        // separator, 3.14159 in a scale-2 column becomes 3.14 and 5 becomes 5.00.
                        sw.Write(value.ToString("F" + table.DataColumns[i].NumericScale));
                    }
                    else if (row[i] != null)
                    {
                        // Everything else, including numbers other than decimal, uses plain
                        // ToString with the current culture.
                        string str = row[i].ToString();
                        sw.Write(str);
                    }
                    separator = BULK_INSERT_FIELD_SEPARATOR;
                }
                sw.Write(BULK_INSERT_ROW_TERMINATOR);
            }

            // Flush and Close write the buffered text out and release the file before the
            // statement naming it is returned.
            sw.Flush();
            sw.Close();

            // The temporary file path is embedded in the statement, so the file must still exist
            // when the statement is executed.
            return new List<string>(new string[] 
            {
                OracleDatabase.SqlGenerator.BulkInsert(
                tableName,
                fileName,
                BULK_INSERT_FIELD_SEPARATOR,
                BULK_INSERT_ROW_TERMINATOR)
            });
        }

        protected override List<string> CreateTableSQL(string tableName, ITable table)
        {
            return new List<string>(new string[]
            {
                OracleDatabase.SqlGenerator.CreateTable(tableName, table.DataColumns)
            });
        }

        /// <summary>
        /// Produces one statement per index in dictionary order; an empty dictionary gives an empty
        /// list.
        /// </summary>
        protected override List<string> CreateIndexSQL(string tableName, ITableIndexDictionary indexes)
        {
            List<string> sql = new List<string>();
            for (int i = 0; i < indexes.Count; i++)
            {
                sql.Add(OracleDatabase.SqlGenerator.CreateIndex(tableName, indexes[i]));
            }
            return sql;
        }

        protected override List<string> DropTableSQL(string tableName)
        {
            return new List<string>(new string[]
            {
                OracleDatabase.SqlGenerator.DeleteTable(tableName)
            });
        }

        protected override List<string> DeleteAllRowsSQL(string tableName)
        {
            return new List<string>(new string[]
            {
                OracleDatabase.SqlGenerator.DeleteTableContent(tableName)
            });
        }

        /// <summary>
        /// Wraps the single column and value into one-element arrays. DeleteRowsAnd then writes the
        /// value as an N'...' text literal whatever its type, and a null value throws
        /// ArgumentException.
        /// </summary>
        protected override List<string> DeleteRowsByColumnValueSQL(string tableName, string columnName, object columnValue)
        {
            string[] columnNames = { columnName };
            object[] columnValues = { columnValue };
            return new List<string>(new string[]
            {
                OracleDatabase.SqlGenerator.DeleteRowsAnd(tableName, columnNames, columnValues)
            });
        }

        /// <summary>
        /// Builds a one-column SET with a one-column filter. A null or DBNull new value is written
        /// as = NULL, while a null filter value becomes IS NULL through EqualsToValue.
        /// </summary>
        protected override List<string> UpdateRowsByColumnValueSQL(string tableName, string columnName, object columnValue, string filterColumnName, object filterColumnValue)
        {
            string[] columnNames = { columnName };
            object[] columnValues = { columnValue };
            string[] filterColumnNames = { filterColumnName };
            object[] filterColumnValues = { filterColumnValue };
            return new List<string>(new string[]
            {
                OracleDatabase.SqlGenerator.UpdateTable(
                tableName,
                columnNames, columnValues,
                filterColumnNames, filterColumnValues,
                this.culture)
            });
        }

        /// <summary>
        /// A null filter value throws ArgumentException in SelectRows, while DBNull is accepted and
        /// turns into an IS NULL condition.
        /// </summary>
        protected override string SelectRowsByColumnValueSQL(string tableName, string filterColumnName, object filterColumnValue)
        {
            string[] filterColumnNames = { filterColumnName };
            object[] filterColumnValues = { filterColumnValue };

            return OracleDatabase.SqlGenerator.SelectRows(
                tableName, filterColumnNames, filterColumnValues, this.culture);

        }

        protected override string SelectAllRowsSQL(string tableName)
        {
            return OracleDatabase.SqlGenerator.SelectRows(
                tableName, null, null, this.culture);
        }

        /// <summary>
        /// TABLE_NAME is the result column name because UNION takes its column names from the first
        /// branch of the TableSchema query, the one reading ALL_TABLES.
        /// </summary>
        protected override string SelectAllTableNamesSQL(string database, out string tableColumnName)
        {
            tableColumnName = "TABLE_NAME";
            return OracleDatabase.SqlGenerator.TableSchema(database, null);
        }

        /// <summary>
        /// No prerequisites are checked here, so the returned list is empty.
        /// </summary>
        public override List<string> GetMissingPrerequisites()
        {
            List<string> missing = new List<string>();
            return missing;
        }

        public override void CreateTable(ITable table)
        {
        }

        public override void AppendTable(ITable table)
        {
        }

        public override DateTime TableLastModified(string tableName)
        {
            return DateTime.MinValue;
        }

        /// <summary>
        /// Adapts the metadata interface to the provider registered under PROVIDER, which is looked
        /// up once in the constructor and shared by all five methods. Each method opens a
        /// connection from the owning database, assigns it to the provider's Connection, delegates
        /// and then closes it, so Connection is overwritten at the start of every call.
        /// </summary>
        private class OracleMetadataProvider : IMetadataProvider
        {
            private OracleDatabase database;
            private IProvider metadataProvider;

            public OracleMetadataProvider(OracleDatabase database)
            {
                // Rejects a null database, so the methods below can call GetOpenConnection without
                // further checks.
                if (database == null)
                {
                    throw new ArgumentNullException("database");
                }
                this.database = database;
                this.metadataProvider = ProviderInfo.GetProvider(OracleDatabase.PROVIDER);
            }

            /// <summary>
            /// Wraps both callbacks in a MemberConsumer and passes the member's data source,
            /// dimension and level along with the target level. The casts throw
            /// InvalidCastException if the member's parents are not Dimension and Level.
            /// </summary>
            public void GetAncestorMember(Member member, Level level, MemberConsumerMethod callback1, TimeMemberConsumerMethod callback2)
            {
                MemberConsumer member2 = new MemberConsumer(callback1, callback2);
                Prism.Libraries.QuestionComposition.Data.DataSource dataSourceObj = member.ParentDimension.ParentDataSource;
                Dimension dimensionObj = (Dimension)member.ParentDimension;
                Level levelObj = (Level)member.ParentLevel;

                IDbConnection connection = this.database.GetOpenConnection();
                this.metadataProvider.Connection = connection;
                this.metadataProvider.GetAncestorMember(dataSourceObj, dimensionObj, levelObj, member, level, member2);
                this.database.CloseConnection(connection);
            }

            /// <summary>
            /// Looks up the default member of a dimension and reports it through the two callbacks,
            /// using the dimension's own data source.
            /// </summary>
            public void GetDefaultMember(Prism.Libraries.QuestionComposition.Data.Dimension dimension, QuestionComposition.Data.MetaDataConsumers.MemberConsumerMethod callback1, QuestionComposition.Data.MetaDataConsumers.TimeMemberConsumerMethod callback2)
            {
                MemberConsumer member = new MemberConsumer(callback1, callback2);
                Data.DataSource dataSourceObj = dimension.ParentDataSource;

                IDbConnection connection = this.database.GetOpenConnection();
                this.metadataProvider.Connection = connection;
                this.metadataProvider.GetDefaultMemberForDimension(dataSourceObj, dimension, member);
                this.database.CloseConnection(connection);
            }

            /// <summary>
            /// Same open, assign, call, close sequence, asking for the default of a measure
            /// dimension and reporting through a MeasureConsumer.
            /// </summary>
            public void GetDefaultMeasure(Prism.Libraries.QuestionComposition.Data.Dimension dimension, QuestionComposition.Data.MetaDataConsumers.MeasureConsumerMethod callback)
            {
                MeasureConsumer measure = new MeasureConsumer(callback);
                Data.DataSource dataSourceObj = dimension.ParentDataSource;

                IDbConnection connection = this.database.GetOpenConnection();
                this.metadataProvider.Connection = connection;
                this.metadataProvider.GetDefaultMemberForMeasureDimension(dataSourceObj, dimension, measure);
                this.database.CloseConnection(connection);
            }

            /// <summary>
            /// Lists the member attributes available for a level. The level's parent dimension is
            /// cast to Dimension, which throws for any other type.
            /// </summary>
            public void GetLevelAttributes(Prism.Libraries.QuestionComposition.Data.Level level, QuestionComposition.Data.MetaDataConsumers.MemberAttributeConsumerMethod callback)
            {
                MemberAttributeConsumer member = new MemberAttributeConsumer(callback);
                Data.DataSource dataSourceObj = level.ParentDimension.ParentDataSource;
                Dimension dimensionObj = (Dimension)level.ParentDimension;

                IDbConnection connection = this.database.GetOpenConnection();
                this.metadataProvider.Connection = connection;
                this.metadataProvider.GetAvailableMemberAttributesForLevel(dataSourceObj, dimensionObj, level, member);
                this.database.CloseConnection(connection);
            }

            /// <summary>
            /// Reads the attributes of one member; its dimension and level are cast the same way as
            /// in GetAncestorMember.
            /// </summary>
            public void GetMemberAttributes(Prism.Libraries.QuestionComposition.Data.Member member, QuestionComposition.Data.MetaDataConsumers.MemberAttributeConsumerMethod callback)
            {
                MemberAttributeConsumer member2 = new MemberAttributeConsumer(callback);
                Data.DataSource dataSourceObj = member.ParentDimension.ParentDataSource;
                Dimension dimensionObj = (Dimension)member.ParentDimension;
                Level levelObj = (Level)member.ParentLevel;

                IDbConnection connection = this.database.GetOpenConnection();
                this.metadataProvider.Connection = connection;
                this.metadataProvider.GetMemberAttributes(dataSourceObj, dimensionObj, levelObj, member, member2);
                this.database.CloseConnection(connection);
            }
        }


        /// <summary>
        /// Static builders of statement text. The class is abstract and has only static members, so
        /// it is used by name and never instantiated. Table names pass through
        /// GetQualifiedTableName, and text literals have single quotes doubled by QuoteLiteral.
        /// </summary>
        protected abstract class SqlGenerator
        {
            /// <summary>
            /// Example: O'Brien becomes O''Brien, while null stays null, which string concatenation
            /// then writes as nothing.
            /// </summary>
            private static string QuoteLiteral(string value)
            {
                // Double every single quote so the value stays inside its literal.
                return value == null ? null : value.Replace("'", "''");
            }

            /// <summary>
            /// Builds one column-equals-value condition, testing in order for null or DBNull,
            /// numeric types, DateTime, then anything else as quoted text. Examples: Price with
            /// 2.5m gives [Price] = 2.5, Name with O'Hara gives [Name] = N'O''Hara', and a]b with
            /// null gives [a]]b] IS NULL. Types not listed, such as byte or bool, fall to the text
            /// branch, so bool true gives N'True'.
            /// </summary>
            private static string EqualsToValue(string columnName, object value, CultureInfo culture)
            {
                // Prefix every ] with a ]. Then surround with [ and ].
                columnName = columnName.Replace("]", "]]");

                if (value == null || value == DBNull.Value)
                {
                    return "[" + columnName + "] IS NULL";
                }

                // Numbers are written unquoted with the invariant culture, so the decimal
                // separator is always a period.
                if (value is short || value is int || value is long || value is double|| value is decimal|| value is double|| value is float|| value is short)
                {
                    return "[" + columnName + "] = " + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                }

                // Dates use the culture's default ToString pattern, so the text depends on the
                // culture passed in, and a null culture falls back to the current one. Years
                // before 1900 are moved to 1900 as in InsertSQL.
                if (value is DateTime)
                {
                    // Convert date to partitioned time string.

                    if (culture == null)
                    {
                        culture = CultureInfo.CurrentCulture;
                    }

                    DateTime dateTimeValue = (DateTime)value;
                    if (dateTimeValue.Year < 1900)
                    {
                        dateTimeValue = new DateTime(
                            1900,
                            dateTimeValue.Month,
                            dateTimeValue.Day,
                            dateTimeValue.Hour,
                            dateTimeValue.Minute,
                            dateTimeValue.Second);
                    }

                    // The formatted date sits inside a CAST of a Unicode literal, giving the form
                    // [D] = CAST(N'date text' AS DATETIME).
                    return "[" + columnName + "] = CAST(N\'" + dateTimeValue.ToString(culture) + "\' AS DATETIME)";
                }
                return "[" + columnName + "] = N\'" + QuoteLiteral(value.ToString()) + "\'";

            }

            /// <summary>
            /// Names whose first four characters lowercase to .sys are returned untouched. All
            /// others get every ] doubled and are wrapped in brackets, so My]Tab becomes [My]]Tab].
            /// A null name throws NullReferenceException at the Length test.
            /// </summary>
            public static string GetQualifiedTableName(string tableName)
            {
                // Check for system tables.
                if (tableName.Length > 3 && tableName.Substring(0, 4).ToLower() == ".sys")
                {
                    return tableName;
                }

                // Prefix every ] with a ]. Then surround with [ and ].

                StringBuilder quasiQualifiedTableName = new StringBuilder();
                for (int i = 0; i < tableName.Length; i++)
                {
                    if (tableName[i] == ']')
                    {
                        quasiQualifiedTableName.Append("]]");
                    }
                    else
                    {
                        quasiQualifiedTableName.Append(tableName[i]);
                    }
                }
                return "[" + quasiQualifiedTableName.ToString() + "]";
            }

            /// <summary>
            /// Writes one definition per column in container order: the bracketed name as given,
            /// the SqlDbType enum name, then (precision, scale) when precision is above 0, or
            /// (DataRealSize) for text. Take table T with Id, a non-text Int of precision 0 marked
            /// as primary key, and Name, an NVarChar of real size 50. That gives CREATE TABLE [T]
            /// ([Id] Int PRIMARY KEY, [Name] NVarChar(50)). A second primary-key column throws
            /// OracleProviderException.
            /// </summary>
            public static string CreateTable(string tableName, IDataColumnContainer columns)
            {
                StringBuilder sql = new StringBuilder();

                // Build the quashi qualified table name.
                tableName = GetQualifiedTableName(tableName);

                sql.Append("CREATE TABLE ");
                sql.Append(tableName);
                sql.Append(" (");
                bool primaryKeyFound = false;
                for (int i = 0; i < columns.Count; i++)
                {
                    IDataColumn columnProperties = columns[i];

                    sql.Append("[");
                    sql.Append(columnProperties.Name);
                    sql.Append("]");
                    sql.Append(" ");
                    sql.Append(columnProperties.DataType.ToString());
                    // Precision takes priority over text size, so a column with both set gets
                    // (precision, scale).
                    if (columnProperties.NumericPrecision > 0)
                    {
                        sql.Append("(" + columnProperties.NumericPrecision.ToString() + ", " + columnProperties.NumericScale.ToString() + ")");
                    }
                    else if (columnProperties.IsText)
                    {
                        sql.Append("(");
                        sql.Append(columnProperties.DataRealSize);
                        sql.Append(")");
                    }

                    if (columnProperties.IsPrimaryKey)
                    {
                        if (primaryKeyFound)
                        {
                            throw new OracleProviderException("Cannot assign two columns as primary keys.");
                        }
                        sql.Append(" PRIMARY KEY");
                        primaryKeyFound = true;
                    }

                    // A comma goes only between definitions, never after the last, and an empty
                    // container yields CREATE TABLE [T] ().
                    if (i != columns.Count - 1)
                    {
                        sql.Append(", ");
                    }
                }
                sql.Append(")");
                return sql.ToString();
            }

            /// <summary>
            /// Writes CREATE, then UNIQUE and CLUSTERED when set, the bracketed index name, the
            /// table and the column list in index order. A unique index IX on columns A and B of
            /// table T gives CREATE UNIQUE INDEX [IX] ON [T] ([A], [B]). The first column is read
            /// unconditionally, so an index with no columns throws.
            /// </summary>
            public static string CreateIndex(string tableName, ITableIndex index)
            {
                int i;

                // Build the quashi qualified table name.
                tableName = GetQualifiedTableName(tableName);

                StringBuilder sql = new StringBuilder();
                sql.Append("CREATE");
                if (index.IsUnique)
                {
                    sql.Append(" UNIQUE");
                }
                // When both flags are set, UNIQUE is written before CLUSTERED.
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
                for (i = 1; i < index.Columns.Count; i++)
                {
                    sql.Append(", ");
                    sql.Append("[");
                    sql.Append(index.Columns[i].Name);
                    sql.Append("]");
                }
                sql.Append(")");
                return sql.ToString();
            }

            /// <summary>
            /// Has no WHERE clause, so the statement removes every row, as in DELETE [T].
            /// </summary>
            public static string DeleteTableContent(string tableName)
            {
                // Build the quashi qualified table name.
                tableName = GetQualifiedTableName(tableName);

                return "DELETE " + tableName;
            }

            /// <summary>
            /// Builds SELECT * FROM the qualified table, adding one EqualsToValue condition per
            /// name and value, joined with AND. Names A and B with values 1 and x give WHERE [A] =
            /// 1 AND [B] = N'x', and both arrays null means no WHERE. Mismatched nullness or
            /// lengths, a null name or a null value throw ArgumentException, while DBNull values
            /// are allowed and become IS NULL.
            /// </summary>
            public static string SelectRows(string tableName, string[] columnNames, object[] columnValues,
                CultureInfo culture)
            {
                if ((columnNames != null && columnValues == null) ||
                    (columnNames == null && columnValues != null))
                {
                    throw new ArgumentException(
                        "Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
                }

                if (columnNames != null)
                {
                    if (columnNames.Length != columnValues.Length)
                    {
                        throw new ArgumentException(
                            "Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
                    }
                }

                // Build the quashi qualified table name.
                tableName = GetQualifiedTableName(tableName);

                if (columnNames == null)
                {
                    return "SELECT * FROM " + tableName;
                }

                // The one-element branch gives the same text the loop would. Zero-length arrays
                // pass the checks above and throw IndexOutOfRangeException when element 0 is read.
                if (columnNames.Length == 1)
                {
                    if (columnNames[0] == null)
                    {
                        throw new ArgumentException(
                            "Argument 'columnNames' must not contain null elements.");
                    }
                    if (columnValues[0] == null)
                    {
                        throw new ArgumentException(
                            "Argument 'columnValues' must not contain null elements.");
                    }
                    return "SELECT * FROM " + tableName + " WHERE " +
                        OracleDatabase.SqlGenerator.EqualsToValue(columnNames[0], columnValues[0], culture);
                }
                else
                {
                    StringBuilder queryString = new StringBuilder();

                    if (columnNames[0] == null)
                    {
                        throw new ArgumentException(
                            "Argument 'columnNames' must not contain null elements.");
                    }
                    if (columnValues[0] == null)
                    {
                        throw new ArgumentException(
                            "Argument 'columnValues' must not contain null elements.");
                    }

                    queryString.Append("SELECT * FROM " + tableName + " WHERE " +
                        OracleDatabase.SqlGenerator.EqualsToValue(columnNames[0], columnValues[0], culture));

                    for (int i = 1; i < columnNames.Length; i++)
                    {
                        if (columnNames[i] == null)
                        {
                            throw new ArgumentException(
                                "Argument 'columnNames' must not contain null elements.");
                        }
                        if (columnValues[i] == null)
                        {
                            throw new ArgumentException(
                                "Argument 'columnValues' must not contain null elements.");
                        }
                        queryString.Append(" AND " +
                                OracleDatabase.SqlGenerator.EqualsToValue(columnNames[i], columnValues[i], culture));
                    }

                    return queryString.ToString();
                }
            }

            public static string AllColumnsNoRows(string tableName)
            {
                // Build the quashi qualified table name.
                tableName = GetQualifiedTableName(tableName);

                return "SELECT TOP 0 * FROM " + tableName;
            }

            /// <summary>
            /// Unlike SelectRows, column names are written bare, without brackets. Every value is
            /// written as an N'...' literal from its ToString text, whatever its type, and
            /// conditions are joined with AND. Names Id and Code with values 5 and x give DELETE
            /// [T] WHERE Id = N'5' AND Code = N'x'. Null and length rules match SelectRows, and
            /// DBNull becomes N'' because its text is empty.
            /// </summary>
            public static string DeleteRowsAnd(string tableName, string[] columnNames, object[] columnValues)
            {
                if ((columnNames != null && columnValues == null) ||
                    (columnNames == null && columnValues != null))
                {
                    throw new ArgumentException(
                        "Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
                }

                if (columnNames != null)
                {
                    if (columnNames.Length != columnValues.Length)
                    {
                        throw new ArgumentException(
                            "Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
                    }
                }

                // Build the quashi qualified table name.
                tableName = GetQualifiedTableName(tableName);

                if (columnNames == null)
                {
                    return "DELETE " + tableName;
                }

                if (columnNames.Length == 1)
                {
                    if (columnNames[0] == null)
                    {
                        throw new ArgumentException(
                            "Argument 'columnNames' must not contain null elements.");
                    }
                    if (columnValues[0] == null)
                    {
                        throw new ArgumentException(
                            "Argument 'columnValues' must not contain null elements.");
                    }
                    return "DELETE " + tableName + " WHERE " + columnNames[0] +
                        " = N\'" + QuoteLiteral(columnValues[0].ToString()) + "\'";
                }
                else
                {
                    StringBuilder queryString = new StringBuilder();

                    if (columnNames[0] == null)
                    {
                        throw new ArgumentException(
                            "Argument 'columnNames' must not contain null elements.");
                    }
                    if (columnValues[0] == null)
                    {
                        throw new ArgumentException(
                            "Argument 'columnValues' must not contain null elements.");
                    }

                    queryString.Append("DELETE " + tableName + " WHERE " + columnNames[0] +
                        " = N\'" + QuoteLiteral(columnValues[0].ToString()) + "\'");

                    for (int i = 1; i < columnNames.Length; i++)
                    {
                        if (columnNames[i] == null)
                        {
                            throw new ArgumentException(
                                "Argument 'columnNames' must not contain null elements.");
                        }
                        if (columnValues[i] == null)
                        {
                            throw new ArgumentException(
                                "Argument 'columnValues' must not contain null elements.");
                        }
                        queryString.Append(" AND " + columnNames[i] +
                                " = N\'" + QuoteLiteral(columnValues[i].ToString()) + "\'");
                    }

                    return queryString.ToString();
                }
            }

            /// <summary>
            /// Removes the table itself, as in DROP TABLE [T].
            /// </summary>
            public static string DeleteTable(string tableName)
            {
                // Build the quashi qualified table name.
                tableName = GetQualifiedTableName(tableName);

                return "DROP TABLE " + tableName;
            }

            /// <summary>
            /// Builds UPDATE with a comma-separated SET list and an optional WHERE whose filter
            /// conditions are joined with OR. Name A with value 1, filtered by K, K with values 2
            /// and 3, gives UPDATE [T] SET [A] = 1 WHERE [K] = 2 OR [K] = 3. The name arrays must
            /// be non-empty and as long as their value arrays. Filter lengths are not compared, so
            /// a shorter filter value array throws when indexed.
            /// </summary>
            public static string UpdateTable(string tableName, string[] columnNames, object[] columnValues,
                string[] filterColumnNames, object[] filterColumnValues, CultureInfo culture)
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
                    throw new ArgumentException(
                        "Arguments 'columnNames' and 'columnValues' must have the same number of elements.");
                }
                if (columnNames.Length == 0)
                {
                    throw new ArgumentException(
                        "Arguments 'columnNames' and 'columnValues' must not be empty.");
                }
                if ((filterColumnNames != null && filterColumnValues == null) ||
                    (filterColumnNames == null && filterColumnValues != null))
                {
                    throw new ArgumentException(
                        "Arguments 'filterColumnNames' and 'filterColumnNames' must both be null or contain the same number of elements.");
                }

                // Build the quashi qualified table name.
                tableName = GetQualifiedTableName(tableName);

                StringBuilder queryString = new StringBuilder();

                queryString.Append("UPDATE ");
                queryString.Append(tableName);
                queryString.Append(" SET ");

                // SET pairs go through EqualsToValue, except that a null or DBNull value is
                // assigned NULL.
                if (columnNames[0] == null)
                {
                    throw new ArgumentException(
                        "Argument 'columnNames' must not contain null elements.");
                }
                // EqualsToValue would write IS NULL for a missing value, which is a test rather
                // than an assignment, so null and DBNull are spelled out as = NULL here.
                queryString.Append((columnValues[0] == null || columnValues[0] == DBNull.Value) ? "[" + columnNames[0].Replace("]", "]]") + "] = NULL" : OracleDatabase.SqlGenerator.EqualsToValue(columnNames[0], columnValues[0], culture));

                for (int i = 1; i < columnNames.Length; i++)
                {
                    if (columnNames[i] == null)
                    {
                        throw new ArgumentException(
                            "Argument 'columnNames' must not contain null elements.");
                    }
                    queryString.Append(", " + ((columnValues[i] == null || columnValues[i] == DBNull.Value) ? "[" + columnNames[i].Replace("]", "]]") + "] = NULL" : OracleDatabase.SqlGenerator.EqualsToValue(columnNames[i], columnValues[i], culture)));
                }

                // A null filter array omits WHERE, so every row is updated, and a null filter
                // value becomes IS NULL through EqualsToValue.
                if (filterColumnNames != null)
                {
                    queryString.Append(" WHERE ");

                    if (filterColumnNames[0] == null)
                    {
                        throw new ArgumentException(
                            "Argument 'filterColumnNames' must not contain null elements.");
                    }
                    queryString.Append(OracleDatabase.SqlGenerator.EqualsToValue(filterColumnNames[0], filterColumnValues[0], culture));

                    for (int i = 1; i < filterColumnNames.Length; i++)
                    {
                        // Because filters are joined with OR, a row matching any one filter pair
                        // is updated.
                        queryString.Append(" OR ");

                        if (filterColumnNames[i] == null)
                        {
                            throw new ArgumentException(
                                "Argument 'filterColumnNames' must not contain null elements.");
                        }
                        queryString.Append(OracleDatabase.SqlGenerator.EqualsToValue(filterColumnNames[i], filterColumnValues[i], culture));
                    }
                }



                return queryString.ToString();
            }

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

                // Build the quashi qualified table name.
                tableName = GetQualifiedTableName(tableName);

                StringBuilder sql = new StringBuilder();
                sql.Append("SELECT INDEXPROPERTY (OBJECT_ID('");
                sql.Append(QuoteLiteral(tableName));
                sql.Append("'), N'");
                sql.Append(QuoteLiteral(indexName));
                sql.Append("', N'");
                sql.Append(QuoteLiteral(indexPropertyName));
                sql.Append("')");
                return sql.ToString();
            }

            public static string IndexNames(string tableName)
            {
                if (tableName == null)
                {
                    throw new ArgumentNullException("tableName");
                }

                // Build the quashi qualified table name.
                tableName = GetQualifiedTableName(tableName);

                StringBuilder sql = new StringBuilder();
                sql.Append("EXEC sp_helpindex ");
                sql.Append(tableName);
                return sql.ToString();
            }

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
                sql.Append(QuoteLiteral(indexName));
                sql.Append("'");
                sql.Append(" AND dbo.sysobjects.name = N'");
                sql.Append(QuoteLiteral(tableName));
                sql.Append("')");
                return sql.ToString();
            }

            public static string BulkInsert(string tableName, string fileName,
                string fieldSeparator, string rowTerminator)
            {
                // Build the quashi qualified table name.
                tableName = GetQualifiedTableName(tableName);

                // Joins the parts into one statement; with the constants from InsertSQL it reads
                // BULK INSERT [T] FROM 'path' WITH (FIELDTERMINATOR = '|', ROWTERMINATOR = '^',
                // DATAFILETYPE = 'widechar'). Only the file path is quote-doubled, while separator
                // and terminator are inserted as given.
                return "BULK INSERT " + tableName + " FROM '" + QuoteLiteral(fileName) + "' " +
                    "WITH (" +
                    "FIELDTERMINATOR = '" + fieldSeparator + "', " +
                    "ROWTERMINATOR = '" + rowTerminator + "', " +
                    "DATAFILETYPE = 'widechar'" + ")";
            }

            /// <summary>Metadata of tables.</summary>
            public static string TableSchema(string databaseName, string tableName)
            {
                // Unions three owner-filtered reads of the data dictionary for the tables, views
                // and synonyms owned by databaseName, each with an exact-name filter when
                // tableName is given. UNION takes column names from this first branch, so view and
                // synonym rows also arrive as OWNER, TABLE_NAME and TABLE_TYPE, with TABLE, VIEW
                // or SYNONYM as the type. UNION also drops exact duplicate rows.
                string sql = @"SELECT DISTINCT OWNER, TABLE_NAME, ('TABLE') AS TABLE_TYPE FROM ALL_TABLES WHERE OWNER = '" + QuoteLiteral(databaseName) + "'";
                if (tableName != null)
                {
                    sql += @" AND TABLE_NAME = '" + QuoteLiteral(tableName) + "'";
                }

                string viewSql = @" UNION SELECT DISTINCT OWNER, VIEW_NAME, ('VIEW') AS VIEW_TYPE FROM ALL_VIEWS WHERE OWNER = '" + QuoteLiteral(databaseName) + "'";
                if (tableName != null)
                {
                    viewSql += @" AND VIEW_NAME = '" + QuoteLiteral(tableName) + "'";
                }

                string synonymsSql = @" UNION SELECT DISTINCT OWNER, SYNONYM_NAME, ('SYNONYM') AS TABLE_TYPE FROM  ALL_SYNONYMS WHERE OWNER = '" + QuoteLiteral(databaseName) + "'";
                if (tableName != null)
                {
                    synonymsSql += @" AND SYNONYM_NAME = '" + QuoteLiteral(tableName) + "'";
                }

                return sql + viewSql + synonymsSql;
            }

            /// <summary>Metadata of columns.</summary>
            public static string ColumnSchema(string databaseName, string tableName)
            {
                // Aliases OWNER as TABLE_SCHEMA so AddColumnsToSchemas can rebuild the
                // owner-plus-name key that GetBasicSchemas made from OWNER and TABLE_NAME.
                string columnsSql = @"SELECT DISTINCT OWNER AS ""TABLE_SCHEMA"", TABLE_NAME, COLUMN_NAME, DATA_TYPE, DATA_LENGTH, DATA_PRECISION, DATA_SCALE FROM ALL_TAB_COLUMNS WHERE OWNER = N'" + QuoteLiteral(databaseName) + "'";

                if (tableName != null)
                {
                    columnsSql += @" AND TABLE_NAME = '" + QuoteLiteral(tableName) + "'";
                }

                // Synonym columns come from joining each synonym to the columns of the table it
                // points at, matching table name and owner. They are reported under the synonym's
                // own owner and name, so they attach to the SYNONYM schema from TableSchema rather
                // than to the target table.
                string synonymsColumnsSql = @" UNION SELECT DISTINCT SN.OWNER AS ""TABLE_SCHEMA"", SN.SYNONYM_NAME, TC.COLUMN_NAME, TC.DATA_TYPE, TC.DATA_LENGTH, TC.DATA_PRECISION, TC.DATA_SCALE FROM ALL_SYNONYMS SN, ALL_TAB_COLUMNS TC WHERE SN.TABLE_NAME = TC.TABLE_NAME AND SN.TABLE_OWNER = TC.OWNER AND SN.OWNER = N'" + QuoteLiteral(databaseName) + "'";
                if (tableName != null)
                {
                    synonymsColumnsSql += @" AND SN.SYNONYM_NAME = '" + QuoteLiteral(tableName) + "'";
                }
                // UNION removes duplicate column rows that both branches return.
                return columnsSql + synonymsColumnsSql;
            }
        }
    }
}
