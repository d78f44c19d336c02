/*
 * Exposes S3 access logs to the query layer as one table with a fixed schema. S3Server and
 * S3Database hold the bucket and key strings, and S3Database.GetPreparedConnection packs them,
 * with a log time window, into a new S3Connection. For a select-all query, ExecuteSelectAllQuery
 * copies the bounds of any RequestTime range slicer onto that connection, reads LogFiles, and
 * wraps the connection in an S3DataReader. The reader walks the connection's log paths in order
 * and tokenizes each stream into rows. When a LogPrefix is set, it skips lines whose eighth token
 * starts with that prefix. It converts each field on demand through a parser picked for the
 * matching schema column.
 */
using System;
using System.Data;

using System.Runtime.InteropServices;

using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Data;
using System.Security.Cryptography.X509Certificates;

using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Libraries.QuestionComposition.Databases.CSV;

namespace Prism.Libraries.QuestionComposition.Databases.AmazonS3
{
	/// <summary>
	/// Holds a bucket, two key strings and a time window for reading logs rather than a live
	/// session. Most IDbConnection members throw, and Close only drops the cached log list so that
	/// the next LogFiles read loads it again.
	/// </summary>
	public class S3Connection : IDbConnection
	{
		#region Private Fields
		private string bucket = null;
		private string logBucket = null;
		private string pbKey = null;
		private string pvtKey = null;
		private string logPrefix = null;

		/// <summary>
		/// Path of a text file that stores one saved log directory name per line.
		/// IsExistInBucketList reads it and SaveBucketDateList rewrites it.
		/// </summary>
		private string cachDir = null;

		/// <summary>
		/// MinValue and MaxValue together mean no time limit until a caller narrows the window.
		/// </summary>
		private DateTime startTime = DateTime.MinValue;
		private DateTime endTime = DateTime.MaxValue;

		/// <summary>
		/// Null means the list is not loaded. The LogFiles getter fills it, and Close resets it to
		/// null.
		/// </summary>
		private List<string> logFiles;
		/// <summary>
		/// Stays null until the first IsExistInBucketList call loads it from the cache file. After
		/// that it is reused without rereading the file.
		/// </summary>
		private List<string> savedLogDirectories;
		#endregion
		
		#region Constructors

		/// <summary>
		/// Rejects a null bucket or null keys with ArgumentNullException but accepts empty strings.
		/// The times are stored unchecked, so a start later than the end is kept as given.
		/// </summary>
		public S3Connection(string bucket, string pbKey, string pvtKey, DateTime startTime, DateTime endTime)
		{
			if (bucket == null)
			{
				throw new ArgumentNullException("bucket");
			}
			if (pbKey == null)
			{
				throw new ArgumentNullException("pbKey");
			}
			if (pvtKey == null)
			{
				throw new ArgumentNullException("pvtKey");
			}
			this.bucket = bucket;
			this.pbKey = pbKey;
			this.pvtKey = pvtKey;
			this.startTime = startTime;
			this.endTime = endTime;
			// Leaves the log list unloaded so that the first LogFiles read goes through BringLogs.
			logFiles = null;
		}

		#endregion
		
		#region Public Methods and Properties

		internal string LogBucket
		{
			get { return logBucket; }
		}

		#endregion
	
		#region Private Methods

		private void BringLogs()
		{
			
		}

		/// <summary>
		/// On the first call, loads the cache file line by line into savedLogDirectories, then
		/// answers by exact, case-sensitive list membership. If the file does not exist the list
		/// stays empty, and every name reports false.
		/// </summary>
		private bool IsExistInBucketList(string logName)
		{
			if (savedLogDirectories == null)
			{
				savedLogDirectories = new List<string>();

				System.IO.FileInfo file = new System.IO.FileInfo(cachDir);
				if (file.Exists)
				{
					System.IO.StreamReader sr = null;
					// The finally block closes the reader even when a read throws part way through
					// the file.
					try
					{
						sr = file.OpenText();
						while (!sr.EndOfStream)
						{
							savedLogDirectories.Add(sr.ReadLine());
						}
					}
					finally
					{
						if (sr != null)
						{
							sr.Close();
						}
					}
				}
			}
			return savedLogDirectories.Contains(logName);
		}

		/// <summary>
		/// Takes the ten characters right after the log prefix as a directory name and records it
		/// once. Example: prefix "p/" and key "p/abcdefghijXYZ" give "abcdefghij". A key shorter
		/// than the prefix plus ten characters makes Substring throw ArgumentOutOfRangeException.
		/// </summary>
		private void AddFileToList(string logkey)
		{
			// : Extract bucket name from log key
            string bucket = logkey.Substring(logPrefix.Length, 10);

            bucket = bucket.Substring(0, 10);

            // Duplicate names are skipped, so each name appears once in the list.
            if (!newLogDirectories.Contains(bucket))
			{
				newLogDirectories.Add(bucket);
			}
		}

		/// <summary>
		/// Appends every previously saved name not already collected, then overwrites the cache
		/// file with the merged list, one name per line. It reads savedLogDirectories.Count, so
		/// IsExistInBucketList must have loaded that list first or this throws.
		/// </summary>
		private void SaveBucketDateList()
		{
			if (newLogDirectories != null)
			{
				System.IO.FileInfo file = new System.IO.FileInfo(cachDir);

				int i;
				for (i = 0; i < this.savedLogDirectories.Count; i++)
				{
					if (!newLogDirectories.Contains(savedLogDirectories[i]))
					{
						newLogDirectories.Add(savedLogDirectories[i]);
					}
				}

				System.IO.StreamWriter sw = null;
				try
				{
					// CreateText truncates an existing file, so the merged list replaces the old
					// content instead of being appended to it.
					sw = file.CreateText();
					for (int j = 0; j < newLogDirectories.Count; j++)
					{
						sw.WriteLine(newLogDirectories[j]);
					}
				}
				finally
				{
					// Flush before Close in the finally block, so buffered lines still reach the
					// file when a later write throws.
					if (sw != null)
					{
						sw.Flush();
						sw.Close();
					}
				}
			}
		}

        /// <summary>
        /// Directory names gathered by AddFileToList over this connection's lifetime.
        /// SaveBucketDateList merges them with the saved names.
        /// </summary>
        private List<string> newLogDirectories = new List<string>();

		#endregion

		#region IDbConnection Members

		public void RefreshConnection()
		{
			Open();
		}



		/// <summary>
		/// Loads lazily. While logFiles is null, each read calls BringLogs first. After Close, the
		/// next read loads the list again.
		/// </summary>
		public List<string> LogFiles
		{
			get
			{
				if (logFiles == null)
				{
					BringLogs();
				}
				return this.logFiles;
			}
		}

		public string Bucket
		{
			get
			{
				return bucket;
			}
		}

		/// <summary>
		/// S3DataReader.Read drops lines whose eighth token starts with this value. Null turns that
		/// filter off.
		/// </summary>
		public string LogPrefix
		{
			get
			{
				return logPrefix;
			}
		}


		public string PbKey
		{
			get { return pbKey; }
		}

		public string PvtKey
		{
			get { return pvtKey; }
		}

		/// <summary>
		/// S3Database.ExecuteSelectAllQuery sets this from a RequestTime range slicer before it
		/// builds a reader. EndTime below is set the same way.
		/// </summary>
		public DateTime StartTime
		{
			get { return this.startTime; }
			set { this.startTime = value; }
		}

		public DateTime EndTime
		{
			get { return this.endTime; }
			set { this.endTime = value; }
		}

		public IDbTransaction BeginTransaction(IsolationLevel il)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public IDbTransaction BeginTransaction()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public void ChangeDatabase(string databaseName)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Only forgets the cached log list. Bucket, keys and window remain, so the connection can
		/// be reused.
		/// </summary>
		public void Close()
		{
			if (logFiles != null)
			{
				logFiles = null;
			}
		}

		public string ConnectionString
		{
			get
			{
				throw new Exception("The method or operation is not implemented.");
			}
			set
			{
				throw new Exception("The method or operation is not implemented.");
			}
		}

		public int ConnectionTimeout
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public IDbCommand CreateCommand()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public string Database
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public void Open()
		{
            
		}

		public System.Data.ConnectionState State
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		#endregion

		#region IDisposable Members

		/// <summary>
		/// Same as Close. Nothing else is released.
		/// </summary>
		public void Dispose()
		{
			this.Close();

		}

		#endregion

	}

	/// <summary>
	/// Describes one bucket's logs as a single table. The bucket is stored as databaseName and the
	/// two key strings as userName and password.
	/// </summary>
	public class S3Database : AnalyticDatabase
	{
		public const string PROVIDER = "AmazonS3";

		public const string TABLE_NAME = "Logs";
		/// <summary>
		/// These seventeen names make up the only table's columns. GetTableSchema2 fixes their
		/// order.
		/// </summary>
		private const string COL_BUCKETOWNER = "BucketOwner";
		private const string COL_BUCKETNAME = "BucketName";
		private const string COL_REQUESTTIME = "RequestTime";
		private const string COL_REMOTEIP = "RemoteIP";
		private const string COL_REQUESTOR = "Requestor";
		private const string COL_REQUESTID = "RequestID";
		private const string COL_OPERATION = "Operation";
		private const string COL_KEY = "Key";
		private const string COL_REQUESTURI = "RequestURI";
		private const string COL_HTTPSTATUS = "HTTPStatus";
		private const string COL_ERRORCODE = "ErrorCode";
		private const string COL_BYTESSENT = "BytesSent";
		private const string COL_OBJECTSIZE = "ObjectSize";
		private const string COL_TOTALTIME = "TotalTime";
		private const string COL_TURNAROUNDTIME = "TurnAroundTime";
		private const string COL_REFERRER = "Referrer";
		private const string COL_USERAGENT = "UserAgent";

		/// <summary>
		/// Unbounded by default. GetPreparedConnection passes them to each new connection.
		/// </summary>
		private DateTime logStartTime = DateTime.MinValue;
		private DateTime logEndTime = DateTime.MaxValue;

		#region Public Methods and Properties
		/// <summary>
		/// Throws AuthenticationException when userName is null or empty, checking it first, and
		/// then does the same for password. Otherwise it builds a fresh connection on every call
		/// with the current log window.
		/// </summary>
		public override IDbConnection GetPreparedConnection()
		{
			if (String.IsNullOrEmpty(userName))
			{
				throw new AuthenticationException(new Exception("Access Key ID not specified."));
			}
			else if (String.IsNullOrEmpty(password))
			{
				throw new AuthenticationException(new Exception("Secret Key ID not specified."));
			}
			return new S3Connection(databaseName, userName, password, logStartTime, logEndTime);
		}

		/// <summary>
		/// There is no separate raw form, so the raw schema and the regular schema are identical.
		/// </summary>
		protected override TableSchema GetRawTableSchema(string tableName)
		{
			return GetTableSchema2(tableName);
		}

		protected override TableSchema GetTableSchema2(string tableName)
		{
			// Builds the same column list for any tableName, since the name is not checked against
			// TABLE_NAME. Order matters: S3DataReader pairs column i with token i of each log
			// line, so reordering these entries shifts every field.
			return new TableSchema
			{
				TableName = tableName, ProviderName = PROVIDER, DatabaseName = databaseName,
				DataColumns = {
								{COL_BUCKETOWNER, System.Data.SqlDbType.NChar, 50},
								{COL_BUCKETNAME, System.Data.SqlDbType.NChar, 50},
								{COL_REQUESTTIME, System.Data.SqlDbType.DateTime, 8},
								{COL_REMOTEIP, System.Data.SqlDbType.NChar, 50},
								{COL_REQUESTOR, System.Data.SqlDbType.NChar, 50},
								{COL_REQUESTID, System.Data.SqlDbType.NChar, 50},
								{COL_OPERATION, System.Data.SqlDbType.NChar, 50},
								{COL_KEY, System.Data.SqlDbType.NChar, 50},
								{COL_REQUESTURI, System.Data.SqlDbType.NChar, 50},
								{COL_HTTPSTATUS, System.Data.SqlDbType.Int, 8},
								{COL_ERRORCODE, System.Data.SqlDbType.NChar, 50},
								new DataColumn(COL_BYTESSENT, COL_BYTESSENT, System.Data.SqlDbType.Decimal, 20, 5),
								new DataColumn(COL_OBJECTSIZE, COL_OBJECTSIZE, System.Data.SqlDbType.Decimal, 20, 5),
								new DataColumn(COL_TOTALTIME, COL_TOTALTIME, System.Data.SqlDbType.Decimal, 20, 5),
								new DataColumn(COL_TURNAROUNDTIME, COL_TURNAROUNDTIME, System.Data.SqlDbType.Decimal, 20, 5),
								{COL_REFERRER, System.Data.SqlDbType.NChar, 50},
								{COL_USERAGENT, System.Data.SqlDbType.NChar, 50}
							}
			};
		}

		/// <summary>
		/// Always yields exactly one table, built from TABLE_NAME, whatever the fetch flags say.
		/// </summary>
		protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
		{
			return new List<TableSchema> { GetTableSchema2(TABLE_NAME) };
		}

		protected override DataTable GetSchemaRelationshipDataTable(string databaseName)
		{
			throw new NotSupportedException();
		}

		/// <summary>
		/// Requires the base connection to be an S3Connection, or the cast throws
		/// InvalidCastException. Each RangeSlicer on RequestTime overwrites the connection window,
		/// so when several are present the last one decides. An endpoint that is not an IMember
		/// widens that side to MinValue or MaxValue.
		/// </summary>
		protected override System.Data.IDataReader ExecuteSelectAllQuery(ITableSchema tableSchema, Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection filters, int restrictRows)
		{
			S3Connection iConnection = (S3Connection)connection;

			// A null collection becomes an empty one, so the loop runs zero times and the
			// connection keeps the window from GetPreparedConnection.
			if (filters == null)
			{
				filters = new Prism.Libraries.QuestionComposition.Data.Slicers.SlicerCollection();
			}
			for (int i = 0; i < filters.Count; i++)
			{
				Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer slicer = filters[i];
				if (slicer.Dimensionality.BaseColumn.Equals(COL_REQUESTTIME) && slicer is Prism.Libraries.QuestionComposition.Data.Slicers.Functions.RangeSlicer)
				{
					// The slicer is cast to IParameterized, so a RangeSlicer reaching this point
					// has to implement it to avoid InvalidCastException.
					Prism.Libraries.QuestionComposition.Data.Calculations.IMemberExpression start = (Prism.Libraries.QuestionComposition.Data.Calculations.IMemberExpression)((Prism.Libraries.QuestionComposition.Data.Parameterization.IParameterized)slicer).Parameters["Start Member"].Value.AsIAssignable;
					Prism.Libraries.QuestionComposition.Data.Calculations.IMemberExpression end = (Prism.Libraries.QuestionComposition.Data.Calculations.IMemberExpression)((Prism.Libraries.QuestionComposition.Data.Parameterization.IParameterized)slicer).Parameters["End Member"].Value.AsIAssignable;

					if (start is IMember)
					{
						iConnection.StartTime = (start as IMember).DateTimeInfo.AsDateTime;
					}
					else
					{
						iConnection.StartTime = DateTime.MinValue;
					}

					if (end is IMember)
					{
						iConnection.EndTime = (end as IMember).DateTimeInfo.AsDateTime;
					}
					else
					{
						iConnection.EndTime = DateTime.MaxValue;
					}
				}
			}

			// : Update S3 Log Cache
			List<string> logs = iConnection.LogFiles;

			return new S3DataReader(iConnection, tableSchema);
		}

		internal override IExceptionProvider GetExceptionProvider()
		{
			return new S3ExceptionProvider();
		}
		#endregion

		#region Constructors
		/// <summary>
		/// Takes bucket and keys from the connection properties and leaves the log window
		/// unbounded.
		/// </summary>
		public S3Database(DatabaseConnectionProperties cp)
			: this(cp.Database, cp.UserName, cp.Password)
		{

		}

		/// <summary>
		/// A null bucket becomes an empty string. Null keys are stored as they are and are rejected
		/// later by GetPreparedConnection.
		/// </summary>
		public S3Database(string bucket, string pbKey, string pvtKey, DateTime startTime, DateTime endTime)
		{
			if (bucket == null)
			{
				bucket = string.Empty;
			}
			this.databaseName = bucket;
			this.userName = pbKey;
			this.password = pvtKey;
			this.logStartTime = startTime;
			this.logEndTime = endTime;
			// The provider name serves as the server name because there is no host.
			this.serverName = PROVIDER;
		}
		public S3Database(string bucket, string pbKey, string pvtKey)
			: this(bucket, pbKey, pvtKey, DateTime.MinValue, DateTime.MaxValue)
		{
		}
		#endregion

		#region Public Methods and Properties

		/// <summary>
		/// Returns DateTime.MinValue for every table name.
		/// </summary>
		public override DateTime TableLastModified(string tableName)
		{
			return DateTime.MinValue;
		}

		public override string ProviderName
		{
			get { return PROVIDER; }
		}

		/// <summary>
		/// A changed window affects only connections created by later GetPreparedConnection calls.
		/// </summary>
		public DateTime LogStartTime
		{
			get { return this.logStartTime; }
			set { this.logStartTime = value; }
		}

		public DateTime LogEndTime
		{
			get { return this.logEndTime; }
			set { this.logEndTime = value; }
		}

		#endregion
	}


	/// <summary>
	/// Reads S3 log lines one row at a time. Use the Read() method to
	/// read the next row, and access individual fields using GetValue().
	/// </summary>
	public class S3DataReader : IDataReader
	{
		#region Nested Types

		/// <summary>
		/// Turns one raw token into a typed value. It returns null for empty markers and the
		/// original string when parsing fails.
		/// </summary>
		private delegate object ParserMethod(string value);

		#endregion

		private const int MAX_MULTIPLE_CONNECTIONS = 10;
		private const int STREAM_ACQUISITION_WAIT = 2;
		private const int STREAM_ACQUISITION_TIMEOUT = 120;
		private const int BYTES_TO_READ = 4096;

        /// <summary>
        /// Shared by every reader instance and filled once by the static constructor.
        /// </summary>
        private static List<CSVTokenDef> tokenDefinitions = null;
		
		private static System.Globalization.CultureInfo enusCulture;

		/// <summary>
		/// Registers quote and bracket pairs as String tokens, parentheses as a Delimiter pair, and
		/// space and comma as Separators. Every reader's CSVTokenReader uses this one definition
		/// list.
		/// </summary>
		static S3DataReader()
		{
            tokenDefinitions = null;

            tokenDefinitions = new List<CSVTokenDef>();
            tokenDefinitions.Add(new CSVTokenDef("\"", "\"", CSVTokenDefType.String));
            tokenDefinitions.Add(new CSVTokenDef("[", "]", CSVTokenDefType.String));
            tokenDefinitions.Add(new CSVTokenDef("(", ")", CSVTokenDefType.Delimiter));
            tokenDefinitions.Add(new CSVTokenDef(' ', CSVTokenDefType.Separator));
            tokenDefinitions.Add(new CSVTokenDef(',', CSVTokenDefType.Separator));
			
			// A fixed en-US culture keeps number and date parsing independent of the machine's
			// culture settings.
			enusCulture = new System.Globalization.CultureInfo("en-US");
		}
	
		#region Private Fields
		private S3Connection iConnection = null;
		private List<string> logPaths = null;
		private string bucket = null;
		private ITableSchema schema;
		private int logOrdinal; // : So we will be moving the iteration of logFiles index
		/// <summary>
		/// Not used by Read in this class. logOrdinal tracks the current path instead.
		/// </summary>
		private int streamOrdinal;
		/// <summary>
		/// Counts lines read from the current stream, including lines dropped by the prefix filter.
		/// It resets when a new stream opens.
		/// </summary>
		private int streamLineCount;
		/// <summary>
		/// Lowered by one each time a stream reaches its end.
		/// </summary>
		private int busyStreamCount;
		private DateTime streamStartTime;
		
		/// <summary>
		/// Tokens of the last kept line. Read replaces them, and GetValue reads them.
		/// </summary>
		private List<CSVTokenInfo> values = null;
		private CSVTokenReader tokenReader = null;
		private ParserMethod[] parserMethods = null;
		private List<System.IO.Stream> streams;

		/// <summary>
		/// Maps column name to index. The lookup is exact and case-sensitive.
		/// </summary>
		private Dictionary<string, int> columnOrdinals;

		#endregion
		
		#region Private helper methods
		/// <summary>
		/// Null, empty and "-" give null. Other input drops everything from the last space on and
		/// turns the first colon into a space, then parses with en-US. Example:
		/// "dd/Mon/yyyy:hh:mm:ss +zone" becomes "dd/Mon/yyyy hh:mm:ss". The zone is discarded, not
		/// applied. Text that does not fit this form or fails to parse comes back unchanged as a
		/// string.
		/// </summary>
		private object ToDateTime(string obj)
		{
			if (obj == null || obj.Equals("-") || obj.Equals(string.Empty))
			{
				return null;
			}
			//if S3 returns something like ("02/Feb/2008:05:14:31 +0000") transform it to US date time format
			//11/Mar/1936:19:35:15 +0000 =>  
			//11/Mar/1936:19:35:15
			
			int i = obj.Length - 1;
			for (; i >= 0; i--)
			{
				char ch = obj[i];
				if (ch.Equals(' '))
				{
					break;
				}
			}
			
			// No space anywhere, so the text cannot be in the expected form and is returned as it
			// is.
			if (i < 0)
			{
				return obj;
			}
			
			string date1 = obj.Substring(0, i);
			int j = 0;
			for(; j < date1.Length; j++)
			{
				if(date1[j].Equals(':'))
					break;
			}
			
			// No colon before the last space means there is no date-time split to make, so the
			// text is returned unchanged.
			if(j >= obj.Length)
				return obj;
			if(j >= i)
				return obj;
			
			// Only the first colon is replaced, so the colons inside the time part remain for the
			// parser.
			string date = date1.Substring(0, j) + ' ' + date1.Substring(j + 1, date1.Length - j - 1);
			
			DateTime res;
			if(DateTime.TryParse(date, enusCulture, System.Globalization.DateTimeStyles.None, out res))
			{
				return res;
			}
			
			return obj;
		}

		private object ToString(string obj)
		{
			if (obj == null || obj.Equals("-") || obj.Equals(string.Empty))
			{
				return null;
			}
			return obj;
		}

		/// <summary>
		/// NumberStyles.Any accepts signs, group separators, exponents and currency symbols under
		/// en-US. Unparsable text is returned as a string, so a column can hold a mix of doubles
		/// and strings.
		/// </summary>
		private object ToDouble(string obj)
		{
			if (obj == null || obj.Equals("-") || obj.Equals(string.Empty))
			{
				return null;
			}
			
			double result;
			if(double.TryParse(obj, System.Globalization.NumberStyles.Any, enusCulture,
			                   out result))
			{
				return result;
			}
			
			return obj;
		}
		
		private object ToInt(string obj)
		{
			if (obj == null || obj.Equals("-") || obj.Equals(string.Empty))
			{
				return null;
			}
			
			int result;
			if(int.TryParse(obj, System.Globalization.NumberStyles.Any, enusCulture,
			               out result))
			{
				return result;
			}
			
			return obj;
		}

		private void StreamAcquisitionThread(object parameters)
		{
		}
		
		private System.IO.Stream GetStream()
		{
			return null;
		}
		#endregion
		
		#region Constructors

		/// <summary>
		/// Chooses one parser per column by checking IsDateTime, then IsText, then a floating-point
		/// numeric type. Everything else, including non-floating numerics, goes to ToInt. Duplicate
		/// column names make columnOrdinals.Add throw ArgumentException.
		/// </summary>
		public S3DataReader(S3Connection s3Connection, ITableSchema schema)
		{
			if (s3Connection == null)
			{
				throw new ArgumentNullException("s3Connection");
			}
			else if (schema == null)
			{
				throw new ArgumentNullException("schema");
			}

			// The index of each parser matches the column index, and through GetValue it also
			// matches the token index.
			parserMethods = new ParserMethod[schema.DataColumns.Count];
			for (int i = 0; i < schema.DataColumns.Count; i++)
			{
				IDataColumn dataColumn = schema.DataColumns[i];
				if (dataColumn.IsDateTime)
				{
					parserMethods[i] = this.ToDateTime;
				}
				else if (dataColumn.IsText)
				{
					parserMethods[i] = this.ToString;
				}
				else if (dataColumn.IsNumeric && dataColumn.IsFloatingPoint)
				{
					parserMethods[i] = this.ToDouble;
				}
				else
				{
					parserMethods[i] = this.ToInt;
				}
			}

			this.iConnection = s3Connection;
			this.schema = schema;
			// Keeps the list reference it gets here, so a later Close on the connection does not
			// clear this reader's paths.
			this.logPaths = s3Connection.LogFiles;
			this.bucket = s3Connection.Bucket;
			// Starts at -1 so that the first Read advances to path 0.
			logOrdinal = -1;
			streamOrdinal = 0;
			this.values = null;
			this.tokenReader = null;

			busyStreamCount = 0;

			streams = new List<System.IO.Stream>();
			columnOrdinals = new Dictionary<string, int>();
			for (int i = 0; i < schema.DataColumns.Count; i++)
			{
				IDataColumn dataColumn = schema.DataColumns[i];
				columnOrdinals.Add(dataColumn.Name, i);
			}
		}
		#endregion
		
		#region IDataReader Members

		/// <summary>
		/// Closes only the current token reader. A Read after this opens the next path rather than
		/// continuing the current one.
		/// </summary>
		public void Close()
		{
			if (tokenReader != null)
			{
				tokenReader.Close();
				tokenReader = null;
			}
		}

		public int Depth
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public DataTable GetSchemaTable()
		{
			throw new Exception("The method or operation is not implemented."); 
		}

		public bool IsClosed
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public bool NextResult()
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Advances to the next kept line across all log paths. When no stream is open, it moves to
		/// the next path and opens it, and it returns false once the paths run out. At the end of a
		/// stream it closes it and loops on to the next path. With an empty path list, the first
		/// call returns false.
		/// </summary>
		public bool Read()
		{
			while (true) // : Tested for EOF
			{
				if (tokenReader == null)
				{
					// : Stream is not present, so we will check from logOrdinal
					// : if it does exist
					logOrdinal++;

					// : if logOrdinal is greater than log files count then we will return FALSE
					if (logOrdinal >= logPaths.Count)
					{
						// Further calls keep raising logOrdinal past the count and keep returning
						// false.
						return false;
					}
					
					// : If stream isnt null then open new stream
					System.IO.Stream stream = GetStream();
					if (stream == null)
					{
						throw new System.IO.IOException("Error acquiring stream.");
					}
					tokenReader = new CSVTokenReader(stream, tokenDefinitions);

					// The line counter and start time are tracked per stream and reset here.
					streamLineCount = 0;
					streamStartTime = DateTime.Now;
				}


				// : Move the pointer to next line
				bool eof = !tokenReader.Read();

				// Skips filtered lines until a kept line or the end of the stream is reached.
				while (true) // : Read until File has something or we reach EOF
				{
					if (eof == true)
					{
                        this.tokenReader.Close();
						busyStreamCount--;

						// : end of file
						
						tokenReader = null;
						// Clearing tokenReader sends the outer loop on to open the next path.
						break;
					}

					streamLineCount++;
                    // : Ignore Bucket logs
                    if(iConnection.LogPrefix != null && tokenReader.CurrentTokens[7].Value.StartsWith(iConnection.LogPrefix) == true)
                    {
                        eof = !this.tokenReader.Read();
                        continue;
                    }

                    break;
				}

                // A null reader here means the stream ended without a kept line, so the search
                // continues with the next path.
                if (tokenReader == null)
                {
                    continue;
                }

                break;

			}

            // These tokens stay current until the next successful Read.
            values = tokenReader.CurrentTokens;

            return true;
		}

		public int RecordsAffected
		{
			// -1 is the IDataReader value for a reader that changed no rows.
			get { return -1; }
		}

		#endregion

		#region IDisposable Members

		public void Dispose()
		{
			this.Close();
		}

		#endregion

		#region IDataRecord Members

		/// <summary>
		/// Taken from the schema, not from the token count of the current line.
		/// </summary>
		public int FieldCount
		{
			get { return this.schema.DataColumns.Count; }
		}

		public bool GetBoolean(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public byte GetByte(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public long GetBytes(int i, long fieldOffset, byte[] buffer, int bufferoffset, int length)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public char GetChar(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public long GetChars(int i, long fieldoffset, char[] buffer, int bufferoffset, int length)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public IDataReader GetData(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public string GetDataTypeName(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public DateTime GetDateTime(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public decimal GetDecimal(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public double GetDouble(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public Type GetFieldType(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public float GetFloat(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public Guid GetGuid(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public short GetInt16(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public int GetInt32(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public long GetInt64(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public string GetName(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// An unknown name throws KeyNotFoundException.
		/// </summary>
		public int GetOrdinal(string name)
		{
            return this.columnOrdinals[name];
		}

		public string GetString(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Parses token i with column i's parser on each call, with no caching. Read must have
		/// returned true first, because before that values is null.
		/// </summary>
		public object GetValue(int i)
		{
			string value = values[i].Value;
			
			return parserMethods[i].Invoke(value);
		}

		public int GetValues(object[] values)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public bool IsDBNull(int i)
		{
			throw new Exception("The method or operation is not implemented.");
		}

		public object this[string name]
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		public object this[int i]
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		#endregion
	}



	/// <summary>
	/// A server-level object that holds only the two key strings. It cannot open a connection
	/// itself and hands out an S3Database for each bucket name.
	/// </summary>
	public class S3Server : DatabaseServer
	{
		#region Private Data
		
		protected string databaseNameColumn;
		#endregion
		public override IDbConnection GetPreparedConnection()
		{
			throw new System.NotSupportedException();
		}

		protected override IExceptionProvider GetExceptionProvider()
		{
			return new S3ExceptionProvider();
		}
		
		#region Constructors
		public S3Server(string pbKey, string pvtKey)
		{
			this.serverName = S3Database.PROVIDER;
			this.userName = pbKey;
			this.password = pvtKey;
		}
		#endregion
		#region Public Methods and Properties

		/// <summary>
		/// Any non-null name, including an empty one, becomes a database. No check is made that
		/// such a bucket exists.
		/// </summary>
		public override IDatabase GetDatabase(string databaseName)
		{
			if (databaseName == null)
			{
				throw new ArgumentNullException("databaseName");
			}
			else
			{
				return new S3Database(databaseName, userName, password);
			}
		}

		/// <summary>
		/// Returns a new empty list on each call, so callers have to supply bucket names to
		/// GetDatabase themselves.
		/// </summary>
		public override List<string> GetDatabaseNames()
		{
			List<string> list = new List<string>();

			return list;
		}
		#endregion
	}
}
