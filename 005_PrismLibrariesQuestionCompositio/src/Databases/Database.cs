/*
 * Base class for database back-ends. It holds connection settings and one instance-owned
 * IDbConnection, dispatches typed queries to runners registered per concrete database type, and
 * turns provider exceptions into DatabaseException through an exception provider that subclasses
 * supply. Subclasses supply the prepared connection, schema reads and table reads; the base
 * methods wrap them with state tracking and exception mapping. A private process-wide pool holds
 * open per-call connections for subclasses that opt in, keyed by provider, server, database and
 * user, with a timer that closes entries once they are old enough. Nested readers turn analytic
 * query rows into member tuples, and a type converter maps raw column values to .NET types.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Globalization;
using System.Resources;
using System.Threading;
using System.Timers;
using System.Xml;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Libraries.QuestionComposition.Databases.Serialization;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.UAS.Providers;

namespace Prism.Libraries.QuestionComposition.Databases
{
	/// <summary>
	/// Subclasses must supply ProviderName. To connect at all, they must override
	/// GetPreparedConnection and GetExceptionProvider, because the base versions throw
	/// NotImplementedException.
	/// </summary>
	public abstract class Database : Disposable, IDatabase, IDisposable
	{
		protected const int MAXIMUM_STRING_LENGTH = 300;

		protected const int DEFAULT_CONNECTION_TIME_OUT = 45;

		private bool useConnectionPool;

		/// <summary>
		/// Set only by OpenConnection after Open succeeds, and cleared by CloseConnection(). Query
		/// refuses to run while it is false.
		/// </summary>
		protected bool isConnected;

		private bool synchronized;

		private NotificationCallback onNotify;

		/// <summary>
		/// Fetched from ConnectionPool.GetPool the first time a connection is deposited. Dispose
		/// only drops this reference; the shared pool and the connections it holds remain.
		/// </summary>
		private Database.ConnectionPool connectionPool;

		/// <summary>
		/// The instance's own connection, managed by OpenConnection and CloseConnection() and
		/// exposed as UnderlyingConnection. Connections from GetOpenConnection are separate and are
		/// not stored here.
		/// </summary>
		protected IDbConnection connection;

		protected string connectionString;

		protected string serverName;

		protected string databaseName;

		protected string userName;

		protected string password;

		protected string accessToken;

		protected string serviceId;

		protected bool useDirectConnection;

		protected bool firstRowAsFieldsName;

		protected int ignoreFirstRows;

		protected int ignoreLastRows;

		protected string ignoreRowsStartsWith;

		protected string ignoreRowsContains;

		/// <summary>
		/// Captured when the object is constructed. GetTypeConverter and ConnectionProperties read
		/// it later through the Culture property.
		/// </summary>
		protected CultureInfo culture = CultureInfo.CurrentCulture;

		protected string lastErrorMessage = string.Empty;

		protected int port = -1;

		protected int connectionTimeOut = Database.DEFAULT_CONNECTION_TIME_OUT;

		public abstract string ProviderName
		{
			get;
		}

		protected virtual string QueryProviderName
		{
			get
			{
				throw new NotImplementedException();
			}
		}

		protected virtual bool IsOlap
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// When a subclass returns true, CloseConnection(IDbConnection) deposits open connections
		/// in the shared pool instead of closing them.
		/// </summary>
		protected virtual bool UseGlobalConnectionPool
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// A value of 0 is the base answer for this and the other Max* limits. Subclasses with real
		/// limits override them.
		/// </summary>
		public virtual int MaxIndexSize
		{
			get
			{
				return 0;
			}
		}

		public virtual int MaxRowSize
		{
			get
			{
				return 0;
			}
		}

		public virtual int MaxColumnSize
		{
			get
			{
				return 0;
			}
		}

		public virtual int MaxColumnsPerIndex
		{
			get
			{
				return 0;
			}
		}

		public string ServerName
		{
			get
			{
				return this.serverName;
			}
		}

		public int Port
		{
			get
			{
				return this.port;
			}
		}

		public IDbConnection UnderlyingConnection
		{
			get
			{
				return this.connection;
			}
		}

		public string DatabaseName
		{
			get
			{
				return this.databaseName;
			}
		}

		public string UserName
		{
			get
			{
				return this.userName;
			}
			set
			{
				this.userName = value;
			}
		}

		public string Password
		{
			get
			{
				return this.password;
			}
			set
			{
				this.password = value;
			}
		}

		public int ConnectionTimeOut
		{
			get
			{
				return this.connectionTimeOut;
			}
			set
			{
				this.connectionTimeOut = value;
			}
		}

		public bool UseConnectionPool
		{
			get
			{
				return this.useConnectionPool;
			}
			set
			{
				this.useConnectionPool = true;
				throw new NotImplementedException();
			}
		}

		public bool IsOlapDatabase
		{
			get
			{
				return this.IsOlap;
			}
		}

		public bool IsConnected
		{
			get
			{
				return this.isConnected;
			}
		}

		public bool Synchronized
		{
			get
			{
				return this.synchronized;
			}
			set
			{
				// Checks connection rather than isConnected. The value is therefore locked from
				// OpenConnection until CloseConnection() or Dispose sets connection back to null.
				if (this.connection != null)
				{
					throw new InvalidOperationException("Cannot change this property while a connection is open.");
				}
				this.synchronized = value;
			}
		}

		public virtual CultureInfo Culture
		{
			get
			{
				return this.culture;
			}
			set
			{
				this.culture = value;
			}
		}

		public NotificationCallback OnNotify
		{
			get
			{
				return this.onNotify;
			}
			set
			{
				this.onNotify = value;
			}
		}

		/// <summary>
		/// Builds a new properties object on every read from the current field values.
		/// </summary>
		public virtual ConnectionProperties ConnectionProperties
		{
			get
			{
				return new DatabaseConnectionProperties(this.ProviderName, this.ServerName, this.Port, this.DatabaseName, this.UserName, this.Password, this.Culture);
			}
		}

		public bool FirstRowAsFieldsName
		{
			get
			{
				return this.firstRowAsFieldsName;
			}
			set
			{
				this.firstRowAsFieldsName = value;
			}
		}

		public int IgnoreFirstRows
		{
			get
			{
				return this.ignoreFirstRows;
			}
			set
			{
				this.ignoreFirstRows = value;
			}
		}

		public int IgnoreLastRows
		{
			get
			{
				return this.ignoreLastRows;
			}
			set
			{
				this.ignoreLastRows = value;
			}
		}

		public string IgnoreRowsStartsWith
		{
			get
			{
				return this.ignoreRowsStartsWith;
			}
			set
			{
				this.ignoreRowsStartsWith = value;
			}
		}

		public string IgnoreRowsContains
		{
			get
			{
				return this.ignoreRowsContains;
			}
			set
			{
				this.ignoreRowsContains = value;
			}
		}

		protected Database()
		{
		}

		/// <summary>
		/// Dispatch depends on two runtime types: the concrete database subclass and the query
		/// object. The runner registered for that pair runs with this instance and qargs, and its
		/// result is returned unchanged.
		/// </summary>
		public object Query(DatabaseQuery query, object qargs)
		{
			PrismNullArgumentException.VerifyNotNull(query, "query");
			// Checked before registration, so a disconnected database fails with
			// DisconnectedDatabaseException even for an unsupported query type.
			if (!this.IsConnected)
			{
				throw new DisconnectedDatabaseException(this.ProviderName, this.DatabaseName);
			}
			// Registration happens once per concrete subclass type, the first time any instance of
			// that type runs a query.
			if (!DatabaseQueryManager.IsRegistered(base.GetType()))
			{
				DatabaseQueryManager.RegisterAttached(base.GetType());
			}
			DatabaseQueryRunnerBase runner = DatabaseQueryManager.GetRunner(base.GetType(), query.GetType());
			// A null runner means no runner is registered for this query type on this database
			// type.
			if (runner == null)
			{
				throw new UnsupportedQueryException(this.ProviderName, query.GetType().ToString());
			}
			return runner.Run(this, query, qargs);
		}

		/// <summary>
		/// Turns a non-empty GetMissingPrerequisites list into a single MissingComponentException
		/// that carries every missing ID. The base list is empty, so only subclasses that override
		/// it can fail here.
		/// </summary>
		private void EnsurePrerequisiteInstallation()
		{
			List<string> missingPrerequisites = this.GetMissingPrerequisites();
			if (missingPrerequisites.Count > 0)
			{
				Exception innerException = new Exception("Required components are missing for database connectivity.");
				MissingComponentException missingComponentException = new MissingComponentException(innerException);
				missingComponentException.ComponentIDs.AddRange(missingPrerequisites);
				throw missingComponentException;
			}
		}

		/// <summary>
		/// Releases a per-call connection, such as one from GetOpenConnection or one held by a
		/// DataRowReader. Connections not in the Open state are left alone. Any error from closing
		/// or pooling is swallowed, so this cleanup path never throws to its caller.
		/// </summary>
		protected internal void CloseConnection(IDbConnection connection)
		{
			if (connection.State == System.Data.ConnectionState.Open)
			{
				try
				{
					if (!this.UseGlobalConnectionPool)
					{
						connection.Close();
					}
					else
					{
						if (this.connectionPool == null)
						{
							// The pool is taken from GetPool on first deposit, so connections
							// are shared across Database instances.
							this.connectionPool = Database.ConnectionPool.GetPool();
						}
						// DepositConnection still closes the connection if its bucket is already
						// full.
						this.connectionPool.DepositConnection(this, connection);
					}
				}
				catch (Exception)
				{
				}
			}
		}

		/// <summary>
		/// Returns a freshly opened connection that the caller owns and should hand back through
		/// CloseConnection(IDbConnection). It does not touch this.connection or isConnected, and it
		/// does not draw from the pool.
		/// </summary>
		protected internal IDbConnection GetOpenConnection()
		{
			IDbConnection preparedConnection = null;
			try
			{
				preparedConnection = this.GetPreparedConnection();
				preparedConnection.Open();
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				// Connectivity translates a provider exception into a DatabaseException. When it
				// returns null, the original exception is thrown instead.
				DatabaseException databaseException = this.GetExceptionProvider().Connectivity(exception);
				if (databaseException != null)
				{
					throw databaseException;
				}
				else
				{
					throw exception;
				}
			}
			return preparedConnection;
		}

		protected void WriteConsole(string line, object o)
		{
		}

		/// <summary>
		/// Overrides should return a configured but unopened connection. OpenConnection and
		/// GetOpenConnection both call Open on what this returns.
		/// </summary>
		public virtual IDbConnection GetPreparedConnection()
		{
			throw new NotImplementedException(string.Format("The Database ('{0}') does not support IDbConnection functionality.", base.GetType().Name));
		}

		public virtual ISqlScripter GetSqlScripter()
		{
			throw new NotImplementedException(string.Format("The Database ('{0}') does not support SqlScripter functionality.", base.GetType().Name));
		}

		public virtual Table GetRawTable(string tableName)
		{
			throw new NotImplementedException(string.Format("The Database ('{0}') does not support extracting Raw Tables.", base.GetType().Name));
		}

		protected virtual TableSchema GetRawTableSchema(string tableName)
		{
			throw new NotImplementedException();
		}

		protected virtual TableSchema GetTableSchema2(string tableName)
		{
			throw new NotImplementedException();
		}

		protected virtual List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
		{
			throw new NotImplementedException();
		}

		protected virtual System.Data.DataTable GetSchemaRelationshipDataTable(string tableName)
		{
			return new System.Data.DataTable();
		}

		/// <summary>
		/// Uses the culture at call time, so a later Culture change affects only converters created
		/// afterwards.
		/// </summary>
		protected virtual IDbTypeConverter GetTypeConverter()
		{
			return new Database.DbTypeConverter(this.Culture);
		}

		internal virtual IExceptionProvider GetExceptionProvider()
		{
			throw new NotImplementedException();
		}

		internal virtual IMetadataProvider GetMetadataProvider()
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Prerequisites are checked before the server is contacted. The finally block always runs
		/// CloseConnection(), so even a successful test leaves the instance disconnected, including
		/// when it was connected before the test.
		/// </summary>
		public virtual void TestConnection()
		{
			this.EnsurePrerequisiteInstallation();
			try
			{
				this.OpenConnection();
			}
			finally
			{
				this.CloseConnection();
			}
		}

		/// <summary>
		/// Replaces any existing own connection. If Open fails, the new connection is closed and
		/// nulled before the mapped exception is thrown, leaving the instance disconnected.
		/// </summary>
		public virtual void OpenConnection()
		{
			if (this.connection != null)
			{
				this.CloseConnection();
			}
			this.connection = this.GetPreparedConnection();
			try
			{
				this.connection.Open();
				// Set only after Open returns, so a failed Open never marks the instance as
				// connected.
				this.isConnected = true;
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				this.connection.Close();
				this.connection = null;
				DatabaseException databaseException = this.GetExceptionProvider().Connectivity(exception);
				if (databaseException != null)
				{
					throw databaseException;
				}
				else
				{
					throw exception;
				}
			}
		}

		/// <summary>
		/// Returns at once when there is no connection, so repeated calls are harmless.
		/// </summary>
		public virtual void CloseConnection()
		{
			if (this.connection == null)
			{
				return;
			}
			this.connection.Close();
			this.connection = null;
			this.isConnected = false;
		}

		public virtual List<string> GetMissingPrerequisites()
		{
			return new List<string>();
		}

		/// <summary>
		/// Closes and disposes only the instance's own connection. Connections handed out by
		/// GetOpenConnection are not tracked here and stay with their callers.
		/// </summary>
		public override void Dispose()
		{
			if (this.connection != null)
			{
				this.connection.Close();
				this.connection.Dispose();
				this.connection = null;
			}
			this.connectionPool = null;
			base.Dispose();
		}

		/// <summary>
		/// Returns the same result as GetRawTable, typed as ITable.
		/// </summary>
		public ITable GetTable(string tableName)
		{
			return this.GetRawTable(tableName);
		}

		public virtual IDbReader GetTable2(string tableName)
		{
			throw new NotImplementedException();
		}

		public virtual ITableSchema GetTableSchema(string tableName)
		{
			return this.GetRawTableSchema(tableName);
		}

		/// <summary>
		/// Adds one TableRelation per distinct child table to the raw schema. Relationship rows are
		/// read by position as parent column, child table and child column. A row is skipped when
		/// any of those cells is not a string or when it points back at tableName itself. If the
		/// relationship query throws, the schema comes back without child relations. Example: rows
		/// (Id, Orders, CustomerId) and (Region, Orders, CustRegion) produce one relation to
		/// Orders, with parent columns [Id, Region] and child columns [CustomerId, CustRegion].
		/// </summary>
		public virtual ITableSchema GetTableSchemaWithChildTables(string tableName)
		{
			TableSchema tableSchema = this.GetRawTableSchema(tableName);
			System.Data.DataTable relationships = new System.Data.DataTable();
			try
			{
				relationships = this.GetSchemaRelationshipDataTable(tableName);
			}
			catch (Exception)
			{
			}
			Dictionary<string, KeyValuePair<List<string>, List<string>>> columnsByChildTable = new Dictionary<string, KeyValuePair<List<string>, List<string>>>();
			// Only the keys matter here; they list each child table once, and the values are
			// always null.
			Dictionary<string, object> childTables = new Dictionary<string, object>();
			for (int i = 0; i < relationships.Rows.Count; i++)
			{
				string parentColumn = relationships.Rows[i][0] as string;
				string childTable = relationships.Rows[i][1] as string;
				string childColumn = relationships.Rows[i][2] as string;
				if (parentColumn == null || childTable == null || childColumn == null || childTable == tableName)
				{
					continue;
				}
				if (!childTables.ContainsKey(childTable))
				{
					childTables.Add(childTable, null);
				}
				KeyValuePair<List<string>, List<string>> columns;
				if (!columnsByChildTable.TryGetValue(childTable, out columns))
				{
					columns = new KeyValuePair<List<string>, List<string>>(new List<string>(), new List<string>());
					columnsByChildTable.Add(childTable, columns);
				}
				// The two lists pair up by index, so parent column i matches child column i. The
				// KeyValuePair is a struct, but the lists inside it are shared references, so
				// adding through the local copy updates the stored entry.
				columns.Key.Add(parentColumn);
				columns.Value.Add(childColumn);
			}
			foreach (KeyValuePair<string, object> childTable in childTables)
			{
				KeyValuePair<List<string>, List<string>> columns = columnsByChildTable[childTable.Key];
				tableSchema.ChildRelations.Add(new TableRelation(tableName, childTable.Key, columns.Key.ToArray(), columns.Value.ToArray()));
			}
			return tableSchema;
		}

		/// <summary>
		/// Reads the whole raw table into memory first, then serializes it with TableWriter.
		/// </summary>
		public void WriteTableXml(string tableName, XmlTextWriter xtw)
		{
			Table table = this.GetRawTable(tableName);
			(new TableWriter()).Write(table, xtw);
		}

		/// <summary>
		/// Copies each TableSchema into a new ITableSchema list. Any failure while fetching is
		/// passed through the exception provider's Connectivity mapping.
		/// </summary>
		public virtual List<ITableSchema> GetAllTables(bool fetchColumns, bool fetchIndexes)
		{
			List<ITableSchema> tableSchemas;
			try
			{
				List<TableSchema> rawTables = this.GetAllRawTables(fetchColumns, fetchIndexes);
				tableSchemas = new List<ITableSchema>();
				for (int i = 0; i < rawTables.Count; i++)
				{
					tableSchemas.Add(rawTables[i]);
				}
			}
			catch (Exception exception1)
			{
				Exception exception = exception1;
				DatabaseException databaseException = this.GetExceptionProvider().Connectivity(exception);
				if (databaseException != null)
				{
					throw databaseException;
				}
				else
				{
					throw exception;
				}
			}
			return tableSchemas;
		}

		public virtual DateTime TableLastModified(string tableName)
		{
			throw new NotImplementedException();
		}

		/// <summary>
		/// Uses the instance's own connection, so it needs a prior successful OpenConnection.
		/// Without one, UnderlyingConnection is null and the call fails.
		/// </summary>
		public virtual IDbCommand CreateCommand()
		{
			return this.UnderlyingConnection.CreateCommand();
		}

		/// <summary>
		/// Stores open connections in buckets keyed by provider, server, database and user. Each
		/// bucket is a list of (connection, time deposited) pairs: deposits append to the end, and
		/// GetPooledConnection takes from the front. A background timer closes entries that have
		/// aged past maxAge seconds.
		/// </summary>
		private sealed class ConnectionPool
		{
			/// <summary>
			/// Every key part is wrapped by this separator, giving keys of the form
			/// %%%provider%%%server%%%database%%%user%%%.
			/// </summary>
			private const string STRING_SEP = "%%%";

			private static ConnectionPool singleton;

			private System.Timers.Timer timer;

			private int maxSize;

			private int maxAge;

			private Dictionary<string, List<KeyValuePair<IDbConnection, DateTime>>> connBuckets;

			public ConnectionPool()
			{
				// Allows at most 5 idle connections per bucket; each entry expires 60 seconds
				// after it was deposited.
				this.maxSize = 5;
				this.maxAge = 60;
				this.connBuckets = new Dictionary<string, List<KeyValuePair<IDbConnection, DateTime>>>();
				// The timer fires every 30000 ms. With maxAge at 60, an entry deposited at time t
				// is closed on the first tick at or after t+60s, which falls somewhere between 60
				// and 90 seconds after the deposit.
				this.timer = new System.Timers.Timer(30000);
				this.timer.Elapsed += new ElapsedEventHandler(this.Timer_Elapsed);
				this.timer.Start();
			}

			public static ConnectionPool GetPool()
			{
				if (ConnectionPool.singleton == null)
				{
					ConnectionPool.singleton = new ConnectionPool();
				}
				return ConnectionPool.singleton;
			}

			/// <summary>
			/// Only provider, server, database and user name form the key. A null server, database
			/// or user becomes an empty string, while a null provider name throws.
			/// </summary>
			private string GenerateConnectionId(IDatabase database)
			{
				if (database == null)
				{
					throw new ArgumentNullException("database");
				}
				if (database.ProviderName == null)
				{
					throw new ArgumentNullException();
				}
				string providerName = database.ProviderName;
				string str = (database.ServerName == null ? string.Empty : database.ServerName);
				string str1 = (database.DatabaseName == null ? string.Empty : database.DatabaseName);
				string str2 = (database.UserName == null ? string.Empty : database.UserName);
				object[] objArray = new object[] { Database.ConnectionPool.STRING_SEP, providerName, Database.ConnectionPool.STRING_SEP, str, Database.ConnectionPool.STRING_SEP, str1, Database.ConnectionPool.STRING_SEP, str2, Database.ConnectionPool.STRING_SEP };
				return string.Concat(objArray);
			}

			/// <summary>
			/// Runs on a timer thread. It takes the dictionary lock first and then each list's lock
			/// in turn, matching the order used by the other methods. The index advances only when
			/// an entry is kept, so a removal does not skip the entry that slides into its place.
			/// </summary>
			private void Timer_Elapsed(object sender, ElapsedEventArgs e)
			{
				DateTime now = DateTime.Now;
				lock (this.connBuckets)
				{
					foreach (KeyValuePair<string, List<KeyValuePair<IDbConnection, DateTime>>> connBucket in this.connBuckets)
					{
						List<KeyValuePair<IDbConnection, DateTime>> value = connBucket.Value;
						lock (value)
						{
							int num = 0;
							while (num < value.Count)
							{
								KeyValuePair<IDbConnection, DateTime> item = value[num];
								// An entry is kept while now is earlier than its deposit time plus
								// maxAge; otherwise it is closed and removed.
								if (now.CompareTo(item.Value.AddSeconds((double)this.maxAge)) < 0)
								{
									num++;
								}
								else
								{
									item.Key.Close();
									value.RemoveAt(num);
								}
							}
						}
					}
				}
			}

			/// <summary>
			/// Creates the bucket on first lookup, then removes and returns the oldest entry.
			/// Returns null when the bucket is empty. The stored deposit time is discarded.
			/// </summary>
			public IDbConnection GetPooledConnection(IDatabase database)
			{
				string str = this.GenerateConnectionId(database);
				List<KeyValuePair<IDbConnection, DateTime>> keyValuePairs = null;
				lock (this.connBuckets)
				{
					if (!this.connBuckets.ContainsKey(str))
					{
						keyValuePairs = new List<KeyValuePair<IDbConnection, DateTime>>();
						this.connBuckets.Add(str, keyValuePairs);
					}
					else
					{
						keyValuePairs = this.connBuckets[str];
					}
				}
				IDbConnection value = null;
				lock (keyValuePairs)
				{
					if (keyValuePairs.Count > 0)
					{
						value = keyValuePairs[0].Key;
						keyValuePairs.RemoveAt(0);
					}
				}
				return value;
			}

			/// <summary>
			/// Connections that are already closed are ignored. Any state other than Open or Closed
			/// throws, with the state name as the message. When the bucket is full, the incoming
			/// connection is closed rather than an older one being evicted.
			/// </summary>
			public void DepositConnection(IDatabase database, IDbConnection connection)
			{
				if (connection.State == System.Data.ConnectionState.Closed)
				{
					return;
				}
				if (connection.State != System.Data.ConnectionState.Open)
				{
					throw new InvalidOperationException(connection.State.ToString());
				}
				string str = this.GenerateConnectionId(database);
				List<KeyValuePair<IDbConnection, DateTime>> keyValuePairs = null;
				lock (this.connBuckets)
				{
					if (!this.connBuckets.ContainsKey(str))
					{
						keyValuePairs = new List<KeyValuePair<IDbConnection, DateTime>>();
						this.connBuckets.Add(str, keyValuePairs);
					}
					else
					{
						keyValuePairs = this.connBuckets[str];
					}
				}
				lock (keyValuePairs)
				{
					if (keyValuePairs.Count >= this.maxSize)
					{
						connection.Close();
					}
					else
					{
						KeyValuePair<IDbConnection, DateTime> keyValuePair = new KeyValuePair<IDbConnection, DateTime>(connection, DateTime.Now);
						keyValuePairs.Add(keyValuePair);
					}
				}
			}
		}

		/// <summary>
		/// MoveNext pulls one row from queryRowReader, takes the row's last field as Value, and
		/// resolves one member per query dimension into tuple. Subclasses set database, connection,
		/// queryRowReader and query. Close returns the connection through
		/// Database.CloseConnection(IDbConnection), so pooling applies there too.
		/// </summary>
		public abstract class DataRowReader : IDataRowReader, IDisposable
		{
			private Prism.Libraries.QuestionComposition.Data.DataSource dataSource;

			private CalculatedMemberDictionary calculatedMembers;

			/// <summary>
			/// One map per dimension ordinal, from raw row value to member unique name. It is
			/// created together with tuple on the first MoveNext.
			/// </summary>
			private Dictionary<string, string>[] cachedMemberNames;

			/// <summary>
			/// The same tuple object is reused for every row. AsTuple therefore returns an object
			/// that each later MoveNext overwrites.
			/// </summary>
			private DataRow.DataRowTuple tuple;

			private object value;

			protected AnalyticDatabase database;

			protected IQueryRowReader queryRowReader;

			protected IDbConnection connection;

			protected IDataReader dataReader;

			protected Prism.Libraries.QuestionComposition.Data.Query query;

			public IAnalyticDatabase Database
			{
				get
				{
					return this.database;
				}
			}

			public DimensionReadOnlyCollection Dimensions
			{
				get
				{
					return this.query.Dimensions;
				}
			}

			public ITuple AsMemberTuple
			{
				get
				{
					throw new NotImplementedException();
				}
			}

			public ITuple AsTuple
			{
				get
				{
					return this.tuple;
				}
			}

			/// <summary>
			/// Failures reading HasRows are mapped through QueryExecution, while row fetches in
			/// MoveNext use QueryFetching.
			/// </summary>
			public virtual bool HasRows
			{
				get
				{
					bool hasRows;
					try
					{
						hasRows = this.queryRowReader.HasRows;
					}
					catch (Exception exception1)
					{
						Exception exception = exception1;
						DatabaseException databaseException = this.database.GetExceptionProvider().QueryExecution(exception);
						if (databaseException == null)
						{
							throw exception;
						}
						else
						{
							throw databaseException;
						}
					}
					return hasRows;
				}
			}

			public List<IMemberExpression> Measures
			{
				get
				{
					throw new NotImplementedException();
				}
			}

			public Prism.Libraries.QuestionComposition.Data.Query Query
			{
				get
				{
					return this.query;
				}
			}

			public object Value
			{
				get
				{
					return this.value;
				}
			}

			public object[] Values
			{
				get
				{
					throw new NotImplementedException();
				}
			}

			protected DataRowReader()
			{
			}

			/// <summary>
			/// Closes the data reader first, then returns the connection. All errors are swallowed,
			/// so Dispose never throws.
			/// </summary>
			public virtual void Close()
			{
				try
				{
					if (this.dataReader != null)
					{
						this.dataReader.Close();
					}
					if (this.connection != null)
					{
						this.database.CloseConnection(this.connection);
					}
				}
				catch (Exception)
				{
				}
			}

			public void Dispose()
			{
				this.Close();
			}

			/// <summary>
			/// Returns the cached unique name for a raw member value. Two fixed marker values are
			/// looked up under the marker with the dimension ordinal appended (ordinal 2 gives the
			/// marker followed by "2"); any other value is looked up as is. A missing entry throws
			/// NotImplementedException.
			/// </summary>
			private string GetUalMemberName(string baseValue, int dimensionOrdinal, MetaDataDimension dimensionMetadata, MetaDataLevel levelMetadata)
			{
				string item;
				Dictionary<string, string> strs = this.cachedMemberNames[dimensionOrdinal];
				if (baseValue == "B05AF705BB8D449bB44528D7B791A699")
				{
					string str = string.Concat(baseValue, dimensionOrdinal);
					if (strs.ContainsKey(str))
					{
						item = strs[str];
					}
					else
					{
						throw new NotImplementedException();
					}
				}
				else if (baseValue != "A56A9FC261A143a48F6019F602ABF409")
				{
					if (strs.ContainsKey(baseValue))
					{
						item = strs[baseValue];
					}
					else
					{
						throw new NotImplementedException();
					}
				}
				else
				{
					string str1 = string.Concat(baseValue, dimensionOrdinal);
					if (strs.ContainsKey(str1))
					{
						item = strs[str1];
					}
					else
					{
						throw new NotImplementedException();
					}
				}
				return item;
			}

			/// <summary>
			/// Unlike the member lookup, a miss here creates the name through the data source and
			/// caches it, so later rows with the same raw value reuse it.
			/// </summary>
			private string GetUalMeasureName(string baseValue, int dimensionOrdinal, MetaDataMeasure measureMetadata)
			{
				string item;
				Dictionary<string, string> strs = this.cachedMemberNames[dimensionOrdinal];
				if (strs.ContainsKey(baseValue))
				{
					item = strs[baseValue];
				}
				else
				{
					item = this.dataSource.CreateMeasureUniqueName(measureMetadata);
					strs.Add(baseValue, item);
				}
				return item;
			}

			/// <summary>
			/// Time members are keyed by MemberDateTime.ToString(). A miss throws.
			/// </summary>
			private string GetUalTimeMemberName(MemberDateTime dateTimeInfo, int dimensionOrdinal, MetaDataDimension dimensionMetadata)
			{
				Dictionary<string, string> strs = this.cachedMemberNames[dimensionOrdinal];
				string str = dateTimeInfo.ToString();
				if (!strs.ContainsKey(str))
				{
					throw new NotImplementedException();
				}
				return strs[str];
			}

			/// <summary>
			/// Each non-measure dimension consumes 5 row positions and each measure dimension
			/// consumes 8. Trace for two non-measure dimensions: num goes 0→1, the member is read
			/// from values[2], a string from [3], a long from [4] and the level name from [5], then
			/// num becomes 5. Next, num goes to 6 and the reads come from [7]..[10]. The field at
			/// fieldCount-1 is always taken as Value.
			/// </summary>
			public virtual bool MoveNext()
			{
				int fieldCount;
				bool flag;
				do
				{
					// Set when any dimension's raw value equals one marker string. The row is
					// still fully resolved, then the loop moves on to the next row instead of
					// returning it.
					flag = false;
					DimensionReadOnlyCollection dimensions = this.query.Dimensions;
					// First call only: builds the tuple, the calculated-member set and the
					// per-dimension name caches, sized to the query's dimension count.
					if (this.tuple == null)
					{
						this.dataSource = this.query.DataSource;
						this.tuple = new DataRow.DataRowTuple(dimensions.Count);
						this.calculatedMembers = this.query.GetCalculatedMembers();
						this.cachedMemberNames = new Dictionary<string, string>[dimensions.Count];
						for (int i = 0; i < (int)this.cachedMemberNames.Length; i++)
						{
							this.cachedMemberNames[i] = new Dictionary<string, string>();
						}
					}
					object[] values = null;
					try
					{
						if (!this.queryRowReader.MoveNext())
						{
							return false;
						}
						fieldCount = this.queryRowReader.FieldCount;
						values = this.queryRowReader.GetValues();
					}
					catch (Exception exception1)
					{
						Exception exception = exception1;
						DatabaseException databaseException = this.database.GetExceptionProvider().QueryFetching(exception);
						if (databaseException != null)
						{
							throw databaseException;
						}
						else
						{
							throw exception;
						}
					}
					this.value = values[fieldCount - 1];
					int num = 0;
					int count = dimensions.Count;
					for (int i = 0; i < count; i++)
					{
						Dimension item = (Dimension)dimensions[i];
						bool flag1 = item.DimensionType == DimensionTypes.Measure;
						MetaDataDimension metadata = item.Metadata;
						MemberDateTime memberDateTime = null;
						// Cleared first, so if resolution throws, the slot stays null instead of
						// holding the previous row's member.
						this.tuple[i] = null;
						num++;
						string str = values[num + 2] as string;
						// A direct unboxing cast, so the field must hold a boxed long; any other
						// type throws InvalidCastException.
						long num1 = (long)values[num + 3];
						string item2 = (string)values[num + 4];
						Level level = item.Levels[item2] as Level;
						object ualTimeMemberName = values[num + 1];
						string ualTimeMemberName1;
						bool flag2 = false;
						// A MemberDateTime goes through the time cache. A string is used as is
						// when it names a calculated member or belongs to a measure dimension;
						// otherwise it goes through the member cache. Any other type, or null,
						// throws.
						if (!(ualTimeMemberName is MemberDateTime))
						{
							if (!(ualTimeMemberName is string))
							{
								throw new InvalidOperationException("Unexpected type (or null) from IQueryRowReader.");
							}
							else
							{
								ualTimeMemberName1 = ualTimeMemberName as string;
								if (ualTimeMemberName1 == "A56A9FC261A143a48F6019F602ABF409")
								{
									flag = true;
								}
								if (this.calculatedMembers.Contains(ualTimeMemberName1))
								{
									flag2 = true;
								}
								else if (!flag1)
								{
									MetaDataLevel metaDataLevel = level.Metadata;
									ualTimeMemberName1 = this.GetUalMemberName(ualTimeMemberName1, i, metadata, metaDataLevel);
									flag2 = false;
								}
								else
								{
									flag2 = false;
								}
							}
						}
						else
						{
							memberDateTime = ualTimeMemberName as MemberDateTime;
							ualTimeMemberName1 = this.GetUalTimeMemberName(memberDateTime, i, item.Metadata);
							flag2 = false;
						}
						UalSession session = this.dataSource.ParentConnection.Session;
						if (!flag1)
						{
							num = num + 4;
						}
						else
						{
							num = num + 7;
						}
						// Resolution order: a calculated member by name; else the session cache;
						// else a new Member for non-measure dimensions, using the date-time
						// constructor when a MemberDateTime was read; else, for measures, the
						// member of that name on the dimension's last level.
						IMember member = null;
						if (!flag2)
						{
							if (session.Cache.HasMember(this.dataSource, ualTimeMemberName1))
							{
								member = session.Cache.GetMember(this.dataSource, ualTimeMemberName1);
							}
							else if (!flag1)
							{
								if (memberDateTime == null)
								{
									member = new Member(this.dataSource, level, ualTimeMemberName as string, ualTimeMemberName1, str, num1 > (long)0, true);
								}
								else
								{
									member = new Member(this.dataSource, level, num1 > (long)0, memberDateTime, true);
								}
							}
							else
							{
								member = item.LastLevel.Members[ualTimeMemberName1];
							}
						}
						else
						{
							member = this.calculatedMembers[ualTimeMemberName1];
						}
						this.tuple[i] = member;
					}
				}
				while (flag);
				return true;
			}
		}

		/// <summary>
		/// Every Try method except TryInt64 maps null and DBNull to a default value and returns
		/// true. Values of other unlisted types return false, and strings are parsed. Numeric
		/// narrowing goes through Convert, which rounds doubles and decimals to the nearest integer
		/// (ties to even, so 2.5 becomes 2) and throws OverflowException for out-of-range values
		/// instead of returning false.
		/// </summary>
		protected class DbTypeConverter : IDbTypeConverter
		{
			private CultureInfo culture;

			public DbTypeConverter(CultureInfo culture)
			{
				this.culture = culture;
			}

			public virtual bool TryDateTime(object value, out DateTime dt)
			{
				if (value == null || value == System.DBNull.Value)
				{
					dt = DateTime.MinValue;
					return true;
				}
				// A null culture is replaced with the current thread culture on first use, and
				// that replacement is kept.
				if (this.culture == null)
				{
					this.culture = CultureInfo.CurrentCulture;
				}
				if (value is DateTime)
				{
					dt = (DateTime)value;
					return true;
				}
				if (!(value is string))
				{
					dt = new DateTime();
					return false;
				}
				// Parses with the converter's culture, whereas the numeric parsers below use the
				// thread's current culture.
				if (!DateTime.TryParse(value.ToString(), this.culture, DateTimeStyles.None, out dt))
				{
					return false;
				}
				return true;
			}

			public bool TryDecimal(object value, out Decimal d)
			{
				if (value == null || value == System.DBNull.Value)
				{
					d = new Decimal(0);
					return true;
				}
				if (value is Decimal)
				{
					d = (Decimal)value;
					return true;
				}
				if (value is long)
				{
					d = Convert.ToDecimal((long)value);
					return true;
				}
				if (value is int)
				{
					d = Convert.ToDecimal((int)value);
					return true;
				}
				if (value is short)
				{
					d = Convert.ToDecimal((short)value);
					return true;
				}
				if (value is double)
				{
					d = Convert.ToDecimal((double)value);
					return true;
				}
				if (!(value is string))
				{
					d = new Decimal();
					return false;
				}
				Decimal num = new Decimal();
				// No culture is passed, so the thread's current culture decides the decimal
				// separator.
				bool flag = Decimal.TryParse(value as string, out num);
				d = (flag ? num : new Decimal());
				return flag;
			}

			public bool TryInt32(object value, out int i)
			{
				if (value == null || value == System.DBNull.Value)
				{
					i = 0;
					return true;
				}
				if (value is int)
				{
					i = (int)value;
					return true;
				}
				if (value is long)
				{
					i = Convert.ToInt32((long)value);
					return true;
				}
				if (value is short)
				{
					i = Convert.ToInt32((short)value);
					return true;
				}
				if (value is double)
				{
					i = Convert.ToInt32((double)value);
					return true;
				}
				if (value is Decimal)
				{
					i = Convert.ToInt32((Decimal)value);
					return true;
				}
				if (!(value is string))
				{
					i = 0;
					return false;
				}
				int num = 0;
				// Integer parsing accepts only whole numbers, so "12.0" fails and yields 0 with
				// false.
				bool flag = int.TryParse(value.ToString(), out num);
				i = (flag ? num : 0);
				return flag;
			}

			/// <summary>
			/// There is no null check, so null and DBNull reach the non-string branch and return
			/// false with 0.
			/// </summary>
			public bool TryInt64(object value, out long i)
			{
				if (value is long)
				{
					i = (long)value;
					return true;
				}
				if (value is int)
				{
					i = Convert.ToInt64((int)value);
					return true;
				}
				if (value is short)
				{
					i = Convert.ToInt64((short)value);
					return true;
				}
				if (value is double)
				{
					i = Convert.ToInt64((double)value);
					return true;
				}
				if (value is Decimal)
				{
					i = Convert.ToInt64((Decimal)value);
					return true;
				}
				if (!(value is string))
				{
					i = (long)0;
					return false;
				}
				long num = (long)0;
				bool flag = long.TryParse(value.ToString(), out num);
				i = (flag ? num : (long)0);
				return flag;
			}

			/// <summary>
			/// Always returns true; null and DBNull become a null string.
			/// </summary>
			public bool TryString(object value, out string s)
			{
				if (value == null || value == System.DBNull.Value)
				{
					s = null;
					return true;
				}
				s = value.ToString();
				return true;
			}
		}

		/// <summary>
		/// Represents a result with no rows. Only query is set, so Dimensions and Query work, while
		/// Close, MoveNext and HasRows are overridden not to touch the reader or connection.
		/// </summary>
		internal class EmptyDataRowReader : Database.DataRowReader
		{
			public EmptyDataRowReader(Prism.Libraries.QuestionComposition.Data.Query query)
			{
				if (query == null)
				{
					throw new ArgumentNullException("query");
				}
				this.query = query;
			}

			public override void Close()
			{
			}

			public override bool MoveNext()
			{
				return false;
			}

			public override bool HasRows
			{
				get
				{
					return false;
				}
			}
		}

		/// <summary>
		/// All three arguments are required. Close returns the given connection through
		/// database.CloseConnection(IDbConnection).
		/// </summary>
		internal class ErroneousDataReader : Database.DataRowReader
		{
			public ErroneousDataReader(AnalyticDatabase database, IDbConnection connection, Prism.Libraries.QuestionComposition.Data.Query query)
			{
				if (database == null)
				{
					throw new ArgumentNullException("database");
				}
				if (connection == null)
				{
					throw new ArgumentNullException("connection");
				}
				if (query == null)
				{
					throw new ArgumentNullException("query");
				}
				this.database = database;
				this.connection = connection;
				this.query = query;
			}
		}
	}
}
