using System;
using System.Data;
using System.Data.Common;
using System.Data.SqlClient;
using System.IO;
using System.Text;
using System.Collections.Generic;
using System.Globalization;
using Microsoft.Data.Sqlite;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Data.MetaDataConsumers;

using Prism.Runtime.UAS.Providers;

namespace Prism.Libraries.QuestionComposition.Databases.SQLite
{
    /// <summary>
    /// SQLite database.
    /// </summary>
    [QueryRunnerAttribute(typeof(TableQuery), typeof(TableQueryRunner<SQLiteDatabase>))]
    [QueryRunnerAttribute(typeof(SqlQuery), typeof(SqlQueryRunner))]
    public class SQLiteDatabase :
        StorageDatabase, IStorageDatabase, IAnalyticDatabase, IDatabase, IDisposable
    {
        /// <summary>
        /// Returned by ProviderName, which ConnectionProperties and every TableSchema built here
        /// carry as their provider.
        /// </summary>
        public const string PROVIDER = "SQLite";
        /// <summary>
        /// Returned by QueryProviderName and used by SQLiteMetadataProvider to look up its
        /// IProvider through ProviderInfo.
        /// </summary>
        public const string QUERY_PROVIDER_NAME = "sql";

        /// <summary>
        /// Key under which GetAllRawTables stores each entry's uppercased sqlite_master type, so a
        /// schema's Properties hold "TABLE" or "VIEW".
        /// </summary>
        private const string PROPERTY_TABLETYPE = "TableType";
        /// <summary>
        /// Not read by any member of this class.
        /// </summary>
        private const int TEXT_COLUMN_MAX_SIZE = 100;
        /// <summary>
        /// Reported through MaxColumnsPerIndex.
        /// </summary>
        private const int MAX_COLUMNS_PER_INDEX = 16;

        /// <summary>
        /// MaxIndexSize and MaxColumnSize read from this group, while MaxRowSize reads MAX_ROW_SIZE
        /// from the group below.
        /// </summary>
        private const int SQL_SERVER_MAX_ROW_SIZE = 8060;
        private const int SQL_SERVER_MAX_COL_SIZE = 8000;
        private const int SQL_SERVER_MAX_INDEX_SIZE = 900;

        /// <summary>
        /// Backs MaxRowSize.
        /// </summary>
        private const int MAX_ROW_SIZE = 7860;
        private const int MAX_COLUMN_SIZE = 8000;
        private const int MAX_INDEX_SIZE = 900;

        protected readonly string localMachine = Environment.MachineName;
        /// <summary>
        /// Built with useUserOverride set to false, so the machine's user settings for that culture
        /// don't change its formats.
        /// </summary>
        protected readonly CultureInfo culture = new CultureInfo(1033, false);
        /// <summary>
        /// Set only by the (path, fileName) constructor; ConnectionProperties prefers these two
        /// over serverName and databaseName, so the reported database is the bare file name without
        /// ".db".
        /// </summary>
        private string _filename;
        private string _server;
        /// <summary>
        /// Full path of the database file; when it is non-empty, GetSQLiteFileName returns it
        /// unchanged and the server and database names no longer decide the location.
        /// </summary>
        private string dataBaseFileName;
        /// <summary>
        /// The two string arguments select the (path, fileName) constructor, so Server is taken as
        /// a folder and Database as a file name without extension.
        /// </summary>
        public SQLiteDatabase(DatabaseConnectionProperties cp) : this(cp.Server, cp.Database)
        {
            
        }
        /// <summary>
        /// Initializes a new instance of the <see cref="SQLiteDatabase"/> class.
        /// </summary>
        /// <remarks>
        /// This constructor expects the database connection properties in a particular order, by index:
        /// <item>
        /// <description>Index 0 - The database server name.</description>
        /// </item>
        /// <item>
        /// <description>Index 1 - The datatbase name.</description>
        /// </item>
        /// <item>
        /// <description>Index 2 - The user name for database access.</description>
        /// </item>
        /// <item>
        /// <description>Index 3 - The pasword for database access.</description>
        /// </item>
        /// </remarks>
        public SQLiteDatabase(string serverName, string databaseName, string userName, string password)
        {
            
            // Only databaseName is checked; a null serverName is accepted and simply ends up as an
            // empty piece of the path that GetSQLiteFileName builds.
            if (databaseName == null)
            {
                throw new ArgumentNullException("databaseName");
            }
            this.serverName = serverName;
            this.databaseName = databaseName;
            this.userName = userName;
            this.password = password;
            // Clearing the explicit file makes GetSQLiteFileName derive the location from the
            // repository folder, the server name and the database name.
            this.dataBaseFileName = null;
        }

        /// <summary>
        /// Runs the four-argument constructor first and then sets the explicit file, which from
        /// then on wins over the derived path.
        /// </summary>
        public SQLiteDatabase(string fileName, string serverName, string databaseName, string userName, string password) : this(serverName, databaseName, userName, password)
        {
            this.dataBaseFileName = fileName;
        }

        public SQLiteDatabase(string path, string fileName)
        {

            // The name is kept without its extension so ConnectionProperties hands back values
            // that, passed to the DatabaseConnectionProperties constructor, rebuild the same path:
            // path "C:\data" and name "survey" round-trip to "C:\data\survey.db".
            _filename = fileName;
            _server = path;
            
            // FileInfo.FullName resolves a relative folder against the process's current
            // directory, so the stored file name is absolute whatever form path had.
            FileInfo fi = new FileInfo(path + "\\" + fileName + ".db");
            this.dataBaseFileName = fi.FullName;

            // databaseName carries the extension here, but it isn't used for locating the file
            // because dataBaseFileName is already set.
            databaseName = fileName+".db";
            serverName = path;  
        }
        

        #region Private members

        /// <summary>
        /// Gives the byte size of fixed-width SqlDbType values, e.g. BigInt 8 and SmallDateTime 4;
        /// every other type, such as text or decimal, yields 0 and has to be sized elsewhere, for
        /// example by precision.
        /// </summary>
        private int GetDataTypeSize(SqlDbType dataType)
        {
            if (dataType == SqlDbType.BigInt)
                return 8;
            else if (dataType == SqlDbType.Int)
                return 4;
            else if (dataType == SqlDbType.SmallInt)
                return 2;
            else if (dataType == SqlDbType.TinyInt)
                return 1;
            else if (dataType == SqlDbType.Int)
                return 4;
            else if (dataType == SqlDbType.Int)
                return 4;
            else if (dataType == SqlDbType.Money)
                return 8;
            else if (dataType == SqlDbType.SmallMoney)
                return 4;
            else if (dataType == SqlDbType.Int)
                return 4;
            else if (dataType == SqlDbType.DateTime)
                return 8;
            else if (dataType == SqlDbType.SmallDateTime)
                return 4;
            else if (dataType == SqlDbType.Timestamp)
                return 8;

            return 0;
        }

        /// <summary>
        /// Maps decimal precision to storage bytes in four bands: precision 12 falls in 10..19 and
        /// gives 9; precision 0 or anything above 38 gives 0.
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
        /// Real shares the float precision rule, so precision 24 gives 4 bytes here too.
        /// </summary>
        private int GetRealTypeDataSize(int precision)
        {
            return GetFloatDataSize(precision);
        }

        /// <summary>
        /// Precision 1..24 gives 4 bytes and 25..53 gives 8; precision 0 or 54 and up gives 0.
        /// </summary>
        private int GetFloatDataSize(int precision)
        {
            if (precision >= 1 && precision <= 24)
                return 4;
            if (precision >= 25 && precision <= 53)
                return 8;

            return 0;
        }

        private List<TableSchema> GetBasicSchemas(IDbReader reader)
        {
            return null;
        }

        private void AddColumnsToSchemas(List<TableSchema> schemas, System.Data.IDataReader reader)
        {
            Dictionary<string, TableSchema> dictionary = new Dictionary<string, TableSchema>(schemas.Count);

            for (int i = 0; i < schemas.Count; i++)
            {
                TableSchema schema = schemas[i];
                dictionary.Add(schema.TableName, schema);
            }


            while (reader.Read())
            {
                TableSchema schema = schemas[0];
                
                string columnName = (string)reader[1];
                string dataTypeNameSqlite = (string)reader[2];
                SqlDbType dataType = SqlDbTypeMapper.FromSqliteDbTypeName(dataTypeNameSqlite);

                DataColumn column = new DataColumn(columnName, columnName, dataType, 0);
                schema.DataColumns.Add(column);
            }

            // The reader is closed here rather than by the caller; GetRawTableSchema hands
            // ExecuteReader() straight in without a using block.
            reader.Close();
        }
        #endregion

        public override ConnectionProperties ConnectionProperties
        {
            get 
            {  
                // Falls back to serverName and databaseName when the path-based constructor wasn't
                // used, so instances built from server and database names report those instead.
                return new DatabaseConnectionProperties(this.ProviderName, this._server ?? this.serverName, this.Port, this._filename ?? this.databaseName, this.UserName, this.Password, this.Culture); 
            }
        }


        /// <summary>
        /// Returns a new, unopened connection to the database file; opening creates the file when
        /// it is missing. Connections are not pooled, so a closed connection lets go of the file
        /// (the local store backs it up, restores and deletes it).
        /// </summary>
        public override System.Data.IDbConnection GetPreparedConnection()
        {
            // The native provider has to be set before any SqliteConnection is used, so it runs on
            // every call, and the static flag keeps repeat calls cheap.
            InitializeProvider();
            SqliteConnectionStringBuilder builder = new SqliteConnectionStringBuilder();
            // The file name is resolved on each call from the current fields, so a later change to
            // DataBaseFileName affects only connections created after it.
            builder.DataSource = GetSQLiteFileName(this.dataBaseFileName, this.serverName, this.databaseName);
            builder.Pooling = false;
            return new SqliteConnection(builder.ToString());
        }

        private static readonly object providerLock = new object();
        private static bool providerInitialized;

        /// <summary>
        /// Microsoft.Data.Sqlite runs on the sqlite3 library of the system, set once per process.
        /// </summary>
        internal static void InitializeProvider()
        {
            // The lock stops two threads from both seeing the flag as false and setting the
            // provider twice; the flag is static, so one call covers every instance.
            lock (providerLock)
            {
                if (!providerInitialized)
                {
                    SQLitePCL.raw.SetProvider(new SQLitePCL.SQLite3Provider_sqlite3());
                    providerInitialized = true;
                }
            }
        }

        public override ISqlScripter GetSqlScripter()
        {
            // A new script generator is created on each call and none is cached.
            return new Translation.SQLiteScriptGenerator();
        }

        /// <summary>
        /// Wraps the column schema in a Table without reading any rows.
        /// </summary>
        public override Table GetRawTable(string tableName)
        {
            TableSchema tschema = GetRawTableSchema(tableName);
            Table table = new Table(tschema);
            return table;
        }

        /// <summary>
        /// Reads the table's columns from "PRAGMA table_info" on a connection of its own.
        /// </summary>
        protected override TableSchema GetRawTableSchema(string tableName)
        {
            // A null name fails here, before any connection is opened.
            if (tableName == null)
            {
                throw new ArgumentNullException("tableName");
            }
            TableSchema schema = new TableSchema(this.ProviderName, this.databaseName, tableName, DateTime.MinValue, DateTime.MinValue, string.Empty, null);
            IDbConnection conn = this.GetOpenConnection();
            try
            {
                using (IDbCommand command = conn.CreateCommand())
                {
                    command.CommandText = SqlGenerator.ColumnSchema(this.databaseName, tableName);
                    this.AddColumnsToSchemas(new List<TableSchema> { schema }, command.ExecuteReader());
                }
            }
            finally
            {
                this.CloseConnection(conn);
            }
            return schema;
        }

        protected override TableSchema GetTableSchema2(string tableName)
        {
            return this.GetRawTableSchema(tableName);
        }

        /// <summary>
        /// Lists the tables and views of sqlite_master; their columns are read only when asked for.
        /// </summary>
        protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
        {
            List<TableSchema> schemas = new List<TableSchema>();
            IDbConnection conn = this.GetOpenConnection();
            try
            {
                using (IDbCommand command = conn.CreateCommand())
                {
                    // With a null table name the query has no name filter and returns one row per
                    // distinct table or view name together with its type.
                    command.CommandText = SqlGenerator.TableSchema(this.databaseName, null);
                    using (IDataReader reader = command.ExecuteReader())
                    {
                        while (reader.Read())
                        {
                            string tableName = reader.GetString(0);
                            // With fetchColumns set, every table opens a second connection through
                            // GetRawTableSchema while this reader is still open, so listing N
                            // tables costs N extra connections.
                            TableSchema schema = fetchColumns ? this.GetRawTableSchema(tableName) : new TableSchema(this.ProviderName, this.databaseName, tableName, DateTime.MinValue, DateTime.MinValue, string.Empty, null);
                            // The sqlite_master type comes back lowercase, so "view" is stored as
                            // "VIEW".
                            schema.Properties.Add(PROPERTY_TABLETYPE, reader.GetString(1).ToUpper());
                            schemas.Add(schema);
                        }
                    }
                }
            }
            finally
            {
                this.CloseConnection(conn);
            }
            return schemas;
        }

        #region Overrides from AnalyticDatabase


        /// <summary>
        /// Used by the base analytic layer to pick the query provider, and matches the name
        /// SQLiteMetadataProvider looks up.
        /// </summary>
        protected override string QueryProviderName
        {
            get { return SQLiteDatabase.QUERY_PROVIDER_NAME; }
        }


        protected override bool IsOlap
        {
            get { return false; }
        }


        /// <summary>
        /// Kept false in line with the unpooled connections GetPreparedConnection builds.
        /// </summary>
        protected override bool UseGlobalConnectionPool
        {
            get { return false; }
        }

        #endregion


        #region Layer 2 overrides

        internal override IExceptionProvider GetExceptionProvider()
        {
            // Every call returns the same shared exception provider instance.
            return SQLiteExceptionProvder.Instance;
        }

        internal override IMetadataProvider GetMetadataProvider()
        {
            // A new metadata provider is built on each call, each holding a reference back to this
            // database.
            return new SQLiteMetadataProvider(this);
        }


        private class SQLiteMetadataProvider : IMetadataProvider
        {
            SQLiteDatabase database;
            IProvider metadataProvider;

            /// <summary>
            /// A null database throws at construction, and the IProvider is looked up once per
            /// instance by QUERY_PROVIDER_NAME.
            /// </summary>
            public SQLiteMetadataProvider(SQLiteDatabase database)
            {
                if (database == null)
                {
                    throw new ArgumentNullException("database");
                }

                this.database = database;
                this.metadataProvider = ProviderInfo.GetProvider(QUERY_PROVIDER_NAME);
            }

            public void GetAncestorMember(Member member, Level level, MemberConsumerMethod callback1, TimeMemberConsumerMethod callback2)
            {
            }

            public void GetDefaultMember(Dimension dimension, MemberConsumerMethod callback1, TimeMemberConsumerMethod callback2)
            {
            }

            public void GetDefaultMeasure(Dimension dimension, MeasureConsumerMethod callback)
            {
            }

            public void GetLevelAttributes(Level level, MemberAttributeConsumerMethod callback)
            {
            }

            public void GetMemberAttributes(Member member, MemberAttributeConsumerMethod callback)
            {
            }
        }
        #endregion

        #region IDatabase Members

        #region ILiveDataSource members
        public override DateTime TableLastModified(string tableName)
        {
            throw new Exception("The method or operation is not implemented.");
        }

        public override int MaxIndexSize
        {
            get { return SQL_SERVER_MAX_INDEX_SIZE; }
        }

        public override int MaxRowSize
        {
            get { return MAX_ROW_SIZE; }
        }

        public override int MaxColumnSize
        {
            get { return SQL_SERVER_MAX_COL_SIZE; }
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

        #endregion

        #region IAnalyticDatabase Members

        /// <summary>
        /// Queries run through the wrapper, whose readers give the stored null marker back as null.
        /// </summary>
        protected override IDbCommand CreateCommand(IDbConnection connection)
        {
            return new SQLiteCommandWrapper(connection.CreateCommand());
        }

        #region Cast functions

        /// <summary>
        /// Null and DBNull count as Success with newValue left at long.MinValue, so callers see
        /// MinValue in place of null. The long, int and short inputs widen without loss, and a
        /// string must parse as a whole integer under the current culture, so "12.0" returns
        /// Failure.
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
            else if (value is Int32)
            {
                newValue = Convert.ToInt64((Int32)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is Int16)
            {
                newValue = Convert.ToInt64((Int16)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is double)
            {
                double val = (double)value;
                // Convert.ToInt64 rounds to the nearest integer, ties to even, so 2.5 becomes 2
                // and 3.5 becomes 4, and a value beyond the long range throws OverflowException
                // instead of returning Failure.
                newValue = Convert.ToInt64(val);
                // A non-zero gap to the floor means a fractional part was dropped: -1.5 has floor
                // -2 and a gap of 0.5, so the result also carries Truncated.
                if (val - Math.Floor(val) == 0)
                    return AnalyticDatabase.DataTypeCastResult.Success;
                else return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            }
            else if (value is decimal)
            {
                decimal val = (decimal)value;
                // Decimal follows the same rounding and whole-number test as the double branch
                // above.
                newValue = Convert.ToInt64(val);
                if (val - Math.Floor(val) == 0)
                    return AnalyticDatabase.DataTypeCastResult.Success;
                else return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            }
            else if (value is string)
            {
                long val;
                if (long.TryParse(value.ToString(), out val))
                {
                    newValue = val;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else return AnalyticDatabase.DataTypeCastResult.Failure;
            }
            else
                return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Null and DBNull give Success with newValue null. Every long, short, double or decimal
        /// input is flagged Truncated whatever its value, so short 5 reports Success|Truncated too.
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
                // Convert.ToInt32 throws OverflowException for out-of-range values, e.g. long
                // 3000000000, rather than returning Failure; the double and decimal branches below
                // round to the nearest integer, ties to even.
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
                int val;
                // Strings must parse as integers under the current culture; "7" succeeds without
                // Truncated, and "7.0" returns Failure.
                if (int.TryParse(value.ToString(), out val))
                {
                    newValue = val;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else return AnalyticDatabase.DataTypeCastResult.Failure;
            }
            else
                return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Same scheme as CastToInt with short as the target: every conversion from a wider or
        /// fractional type is flagged Truncated, and int 40000 throws OverflowException from
        /// Convert.ToInt16.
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
            else if (value is string)
            {
                short val;
                if (short.TryParse(value.ToString(), out val))
                {
                    newValue = val;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else return AnalyticDatabase.DataTypeCastResult.Failure;
            }
            else
                return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Null and DBNull give Success with 0, so a null can't be told from a stored zero by the
        /// value alone.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToDecimal(object value, out decimal newValue)
        {
            newValue = 0.0M;
            if (value == null || value == DBNull.Value)
                return AnalyticDatabase.DataTypeCastResult.Success;
            else if (value is decimal)
            {
                newValue = (decimal)value;
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is long)
            {
                newValue = Convert.ToDecimal(((long)value));
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is int)
            {
                newValue = Convert.ToDecimal(((int)value));
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is short)
            {
                newValue = Convert.ToDecimal(((short)value));
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is double)
            {
                double val = (double)value;
                // Convert.ToDecimal throws OverflowException for a double outside the decimal
                // range, NaN included, instead of returning Failure.
                newValue = Convert.ToDecimal(val);
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            else if (value is string)
            {
                decimal val;
                // Parsed under the current culture, so "1,5" may read as 1.5 or 15 depending on
                // the thread's culture.
                if (decimal.TryParse((value as string), out val))
                {
                    newValue = val;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                else return AnalyticDatabase.DataTypeCastResult.Failure;
            }
            else return AnalyticDatabase.DataTypeCastResult.Failure;
        }

        /// <summary>
        /// Never returns Failure: any non-null value becomes its ToString() text under the current
        /// culture, so 1.5 may come out as "1,5".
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
        /// Only values already typed DateTime pass; a date held as text returns Failure, while null
        /// and DBNull give Success with DateTime.MinValue.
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
            else return AnalyticDatabase.DataTypeCastResult.Failure;
        }
        #endregion

        protected override bool SupportsSqlRankFunction
        {
            get { return true; }
        }

        protected override bool SupportsSqlRunningAggregationFunction
        {
            get { return true; }
        }

        protected override bool AddNullComparisonToNulls
        {
            get { return false; }
        }

        public override bool SupportsGracefulCancellation
        {
            get { return false; }
        }

        /// <summary>
        /// Builds one INSERT per row with positional VALUES, so values are written in DataColumns
        /// order and that order has to match the table's declared column order, as CreateTableSQL
        /// produces it.
        /// </summary>
        protected override List<string> InsertSQL(string tableName, ITable table)
        {
            // Resetting first makes the enumeration start at the first row even if the row cursor
            // was advanced before.
            table.DataRows.Reset();
            List<string> SQLStatements = new List<string>();
            Dictionary<string, int> primaryKeys = new Dictionary<string, int>();

            while (table.DataRows.MoveNext())
            {
                IDataRow currentRow = table.DataRows.CurrentRow;
                string delimiter = ", ";

                StringBuilder columnValue = new StringBuilder();

                for (int i = 0; i < table.DataColumns.Count; i++)
                {
                    // An empty row writes NULL for every column, and erroneous items, DBNull and
                    // null each become NULL as well.
                    if (currentRow.IsEmpty)
                    {
                        columnValue.Append("NULL");
                    }
                    else if (currentRow[i] is ErroneousRowItem)
                    {
                        columnValue.Append("NULL");
                    }
                    else if (currentRow[i] == DBNull.Value)
                    {
                        columnValue.Append("NULL");

                    }
                    else if (currentRow[i] == null)
                    {
                        columnValue.Append("NULL");
                    }
                    else if (currentRow[i] is DateTime)
                    {
                        DateTime date = ((DateTime)currentRow[i]);
                        date = Helpers.RaiseTo1900(date);
                        // Format "u" gives "yyyy-MM-dd HH:mm:ss" followed by 'Z' without
                        // converting the time zone; trimming the 'Z' leaves the quoted pattern
                        // that EqualsToValue also uses, so equality filters match stored text.
                        columnValue.Append("'" + date.ToString("u").TrimEnd(new char[] { 'Z' }) + "'");
                    }
                    else if (currentRow[i] is decimal)
                    {
                        decimal value = (decimal)currentRow[i];

                        // Decimals are written with exactly the column's NumericScale digits in
                        // invariant form: 3.14159 with scale 2 becomes 3.14, and scale 0 drops the
                        // fraction.
                        columnValue.Append(value.ToString("F" + table.DataColumns[i].NumericScale, CultureInfo.InvariantCulture));
                    }
                    else if (currentRow[i] is Int64)
                    {
                        Int64 value = (Int64)currentRow[i];

                        columnValue.Append(value);
                    }

                    else if (currentRow[i] is int)
                    {
                        int value = (int)currentRow[i];

                        columnValue.Append(value);
                    }

                    else if (currentRow[i] is float)
                    {
                        float value = (float)currentRow[i];

                        // Invariant formatting keeps '.' as the decimal point whatever the current
                        // culture.
                        columnValue.Append(value.ToString(CultureInfo.InvariantCulture));
                    }

                    else if (currentRow[i] != null)
                    {
                        // Every other type, including double, bool and string, goes out as a
                        // quoted literal with single quotes doubled, so it's becomes 'it''s'.
                        string val = Convert.ToString(currentRow[i], CultureInfo.InvariantCulture);
                        columnValue.Append("'" + val.Replace("'", "''") + "'");
                    }
                    // The separator goes only between values, so three columns give "a, b, c" with
                    // no trailing comma.
                    if (i < table.DataColumns.Count - 1)
                    {
                        columnValue.Append(delimiter);
                    }

                }

                // The values are wrapped as one INSERT INTO with the table name bracketed.
                SQLStatements.Add(SqlGenerator.InsertColumn(tableName, columnValue.ToString()));
            }

            return SQLStatements;
        }

        protected override List<string> CreateTableSQL(string tableName, ITable table)
        {
            // The whole table, primary key included, is created by a single statement.
            return new List<string> { SqlGenerator.CreateTable(tableName, table.DataColumns) };
        }

        protected override List<string>  CreateIndexSQL(string tableName, ITableIndexDictionary indexes)
        {
            // Produces one CREATE INDEX statement per index, in the dictionary's index order.
            List<string> output = new List<string>();
            for (int i = 0; i < indexes.Count; i++)
            {
                output.Add(SqlGenerator.CreateIndex(tableName, indexes[i]));
            }
            return output;
        }

        protected override List<string> DropTableSQL(string tableName)
        {
            return new List<string> { SqlGenerator.DeleteTable(tableName) };
        }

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
            // Tells the caller which result column of the sqlite_master query holds the table
            // names.
            tableColumnName = "tbl_name";
            return SqlGenerator.TableSchema(database, null);
        }
        #endregion

        /// <summary>
        /// Assigning a path overrides the constructor's choice for connections made afterwards;
        /// setting null or "" makes GetSQLiteFileName derive the path again.
        /// </summary>
        public string DataBaseFileName
        {
            get
            {
                return this.dataBaseFileName;
            }
            set
            {
                this.dataBaseFileName = value;
            }
        }

        /// <summary>
        /// Three cases, in order: a non-empty explicit file wins; otherwise server "srv" with
        /// database "sales" gives RepositoryFolder\srv\sales.db; a null or empty database name, or
        /// the LocalData database's own name, gives RepositoryFolder\srv.db.
        /// </summary>
        public static string GetSQLiteFileName(string dataBaseFileName, string serverName, string dataBaseName)
        {
            if (dataBaseFileName != null && dataBaseFileName != "")
            {
                return dataBaseFileName;

            }

            // in the case we have a server name and database name, we are creating a new database file
            if (dataBaseName != null && dataBaseName != "" && dataBaseName != Prism.Libraries.QuestionComposition.Databases.LocalData.PrismDatabase.Database)
            {
                return Prism.Runtime.Base.AppStatics.RepositoryFolder + "\\" + serverName + "\\" + dataBaseName + ".db";

            }
            // for the database that doesn't have a name, there could be different servers, we are distingushing them by the server name
            return Prism.Runtime.Base.AppStatics.RepositoryFolder + "\\" + serverName + ".db";
            
        }

        #region SqlGenerator Class

        /// <summary>
        /// This class generates SQL scripts to perform operations on the database.
        /// </summary>
        /// <remarks>
        /// Currently, this class was defined to properly generate names for the different 
        /// objects in the database, to support the scenario for names with spaces.
        /// </remarks>
        protected abstract class SqlGenerator
        {

            #region EscapeName
            /// <summary>
            /// Doubles ']' so a name stays one identifier inside the brackets callers put around
            /// it: "a]b" becomes "a]]b"; null passes through as null.
            /// </summary>
            private static string EscapeName(string name)
            {
                return name == null ? null : name.Replace("]", "]]");
            }
            #endregion

            #region EqualsToValue
            /// <summary>
            /// Builds one bracketed equality test. Null or DBNull becomes IS NULL, since "= NULL"
            /// never matches in SQL; numbers use invariant text, so 1.5 gives "[Price] = 1.5";
            /// anything else becomes an N'...' literal with quotes doubled.
            /// </summary>
            private static string EqualsToValue(string columnName, object value, CultureInfo culture)
            {
                columnName = columnName.Replace("]", "]]");

                if (value == null || value == DBNull.Value)
                    return "[" + columnName + "] IS NULL";
                else if (value is short || value is int || value is long || value is decimal || value is double || value is double || value is float || value is short)
                    return "[" + columnName + "] = " + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                else if (value is DateTime)
                {
                    if (culture == null)
                        culture = CultureInfo.CurrentCulture;
                    DateTime date = ((DateTime)value);
                    date = Helpers.RaiseTo1900(date);
                    // Uses the same trimmed "u" text as InsertSQL so the comparison lines up with
                    // how dates were stored.
                    return "[" + columnName + "] = '" + date.ToString("u").TrimEnd(new char[] { 'Z' }) + "'";
                }
                else return "[" + columnName + "] = N'" + value.ToString().Replace("'", "''") + "'";
            }
            #endregion

            #region CreateTable
            /// <summary>
            /// Each column is written as its bracketed name followed by the SqlDbType name in
            /// lowercase. A column with precision above zero gets "(precision, scale)", as in
            /// decimal(18, 2), and a text column gets its DataRealSize, so a 50-character NVarChar
            /// column becomes "[Name] nvarchar(50) COLLATE NOCASE".
            /// </summary>
            public static string CreateTable(string tableName, IDataColumnContainer columns)
            {

                StringBuilder sqlBuilder = new StringBuilder();

                tableName = GetQualifiedTableName(tableName);
                sqlBuilder.Append("CREATE TABLE ");
                sqlBuilder.Append(tableName);
                sqlBuilder.Append(" (");

                bool IsPrimaryKeyDefined = false;

                for (int k = 0; k < columns.Count; k++)
                {
                    IDataColumn column = columns[k];

                    sqlBuilder.Append("[");
                    sqlBuilder.Append(EscapeName(column.Name));
                    sqlBuilder.Append("]");

                    sqlBuilder.Append(" ");
                    sqlBuilder.Append(column.DataType.ToString().ToLower());

                    if (column.NumericPrecision > 0)
                    {
                        sqlBuilder.Append("(" + column.NumericPrecision.ToString() + ", " + column.NumericScale + ")");
                    }
                    else if (column.IsText)
                    {
                        sqlBuilder.Append("(");
                        sqlBuilder.Append(column.DataRealSize);
                        sqlBuilder.Append(")");
                        //we need case insensitive comparisons for strings in sqllite
                        sqlBuilder.Append(" COLLATE NOCASE");
                    }

 

                    // A primary key is declared inline on its column, so at most one column may
                    // carry it; a second one throws SQLiteDBException, and composite keys can't be
                    // expressed here.
                    if (column.IsPrimaryKey)
                    {
                        if (IsPrimaryKeyDefined)
                        {
                            throw new SQLiteDBException("Cannot assign two columns as primary keys.");
                        }

                        sqlBuilder.Append(" PRIMARY KEY");
                        IsPrimaryKeyDefined = true;
                    }

                    if (k != columns.Count - 1)
                    {
                        sqlBuilder.Append(", ");
                    }
                }
                sqlBuilder.Append(")");
                return sqlBuilder.ToString();
            }
            #endregion

            #region CreateIndex
            /// <summary>
            /// Expects at least one column, since the first is written before the loop: a unique
            /// index "ix" on T(a, b) gives "CREATE UNIQUE INDEX [ix] ON [T] ([a], [b])".
            /// </summary>
            public static string CreateIndex(string tableName, ITableIndex index)
            {
                int i;

                tableName = GetQualifiedTableName(tableName);

                StringBuilder sqlBuilder = new StringBuilder();
                sqlBuilder.Append("CREATE");

                if (index.IsUnique)
                {
                    sqlBuilder.Append(" UNIQUE");
                }

                if (index.IsClustered)
                {
                    // SQLite has no clustered indexes; the flag is ignored here.
                }

                sqlBuilder.Append(" INDEX [");
                sqlBuilder.Append(EscapeName(index.Name));
                sqlBuilder.Append("] ON ");
                sqlBuilder.Append(tableName);
                sqlBuilder.Append(" (");
                sqlBuilder.Append("[");
                sqlBuilder.Append(EscapeName(index.Columns[0].Name));
                sqlBuilder.Append("]");

                for (i = 1; i < index.Columns.Count; i++)
                {
                    sqlBuilder.Append(", ");
                    sqlBuilder.Append("[");
                    sqlBuilder.Append(EscapeName(index.Columns[i].Name));
                    sqlBuilder.Append("]");
                }
                sqlBuilder.Append(")");

                return sqlBuilder.ToString();
            }
            #endregion

            #region DeleteTable
            public static string DeleteTable(string tableName)
            {
                tableName = GetQualifiedTableName(tableName);

                // The name is bracketed first, so a table named with spaces drops as one
                // identifier.
                return "DROP TABLE " + tableName;
            }
            #endregion

            #region DeleteTableContent
            public static string DeleteTableContent(string tableName)
            {
                tableName = GetQualifiedTableName(tableName);

                // A DELETE without WHERE empties the table but keeps its definition and indexes.
                return "DELETE FROM " + tableName;
            }
            #endregion

            #region GetQualifiedName
            /// <summary>
            /// Names starting with ".sys", in any case, are returned untouched; every other name is
            /// bracketed with ']' doubled, so "my]tab" becomes "[my]]tab]". A null name fails at
            /// Length.
            /// </summary>
            public static string GetQualifiedTableName(string tableName)
            {
                if (tableName.Length >= 4 && tableName.Substring(0, 4).ToLower() == ".sys")
                    return tableName;
                else
                {
                    StringBuilder sqlBuilder = new StringBuilder();

                    for (int c = 0; c < tableName.Length; c++)
                    {
                        if (tableName[c] == ']')
                            sqlBuilder.Append("]]");
                        else
                            sqlBuilder.Append(tableName[c]);
                    }

                    return "[" + sqlBuilder.ToString() + "]";
                }
            }
            #endregion

            #region SelectRows
            /// <summary>
            /// Both arrays null selects every row; otherwise they must have equal length and no
            /// null elements, and each pair is joined with AND: names {a, b} with values {1, "x"}
            /// give "SELECT * FROM [T] WHERE [a] = 1 AND [b] = N'x'".
            /// </summary>
            public static string SelectRows(string tableName, string[] columnNames, object[] columnValues, CultureInfo culture)
            {
                if ((columnNames != null && columnValues == null) || (columnNames == null && columnValues != null))
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");

                if (columnNames != null)
                {
                    if (columnNames.Length != columnValues.Length)
                        throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
                }

                tableName = GetQualifiedTableName(tableName);

                if (columnNames == null)
                    return "SELECT * FROM " + tableName;
                else if (columnNames.Length == 1)
                {
                    if (columnNames[0] == null)
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    // A null value is rejected even though EqualsToValue can render IS NULL; pass
                    // DBNull.Value to filter on a missing value.
                    if (columnValues[0] == null)
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");

                    return "SELECT * FROM " + tableName + " WHERE " + EqualsToValue(columnNames[0], columnValues[0], culture);
                }
                else
                {
                    StringBuilder st = new StringBuilder();

                    if (columnNames[0] == null)
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    if (columnValues[0] == null)
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");

                    st.Append("SELECT * FROM " + tableName + " WHERE " + EqualsToValue(columnNames[0], columnValues[0], culture));


                    for (int i = 1; i < columnNames.Length; i++)
                    {
                        if (columnNames[i] == null)
                            throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                        if (columnValues[i] == null)
                            throw new ArgumentException("Argument 'columnValues' must not contain null elements.");

                        st.Append(" AND " + EqualsToValue(columnNames[i], columnValues[i], culture));
                    }

                    return st.ToString();
                }
            } 
            #endregion

            #region TableSchema
            /// <summary>
            /// The database name is not used, since one file holds one database; with a table name,
            /// the filter literal has its single quotes doubled.
            /// </summary>
            public static string TableSchema(string databaseName, string tableName)
            {
                string sqlString = "SELECT DISTINCT [tbl_name], [type] FROM sqlite_master WHERE [TYPE] IN ('table', 'view')";

                if (tableName != null)
                    sqlString += " AND [tbl_name] = '" + tableName.Replace("'", "''") + "'";


                return sqlString;
            }
            #endregion

            #region ColumnSchema
            public static string ColumnSchema(string databaseName, string tableName)
            {
                string sqlString = "PRAGMA table_info ([";
                // The closing "])" is added only for a non-null name; GetRawTableSchema rejects
                // null before calling this.
                if (tableName != null)
                    sqlString += EscapeName(tableName) + "])";


                return sqlString;

            }
            #endregion

            #region InsertColumn
            public static string InsertColumn(string tableName, string rowValues)
            {
                // rowValues is inserted verbatim, so it must already be formatted SQL literals as
                // InsertSQL builds them; the name is bracketed with EscapeName rather than
                // GetQualifiedTableName, so ".sys" names get brackets here too.
                string sqlString = @"INSERT INTO [" + EscapeName(tableName) + "] VALUES (" + rowValues + ")";
                return sqlString;
            }
            #endregion

            #region Constructor
            /// <summary>
            /// Protected on an abstract class, so callers use only the static builders and never
            /// create an instance.
            /// </summary>
            protected SqlGenerator() { }
            #endregion
        }
        #endregion
    }
}
