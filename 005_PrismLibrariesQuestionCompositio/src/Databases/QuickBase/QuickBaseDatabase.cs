/*
 * Connects the question-composition library to a Quick Base application: table lists, schemas and
 * rows are read through the Quick Base client, while table creation, deletion, updates and inserts
 * are produced as T-SQL text by the nested SqlGenerator. Every read first goes through
 * GetPreparedConnection, which keeps one cached QuickBaseConnection and rebuilds it when the
 * stored credentials change, then resolves the table name to a service ID before fetching columns
 * and records. Schemas map Quick Base field types to SqlDbType values, and raw reads copy each
 * record into a Table built on that schema. The Cast overrides convert cell values into the
 * numeric, text and date types the analytic base class asks for, returning Success, Truncated or
 * Failure. Inserts are written to a temporary UTF-16 file and loaded with one BULK INSERT
 * statement, and a private metadata provider forwards dimension and member lookups to a UAS
 * provider over an SQL connection.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.SqlTypes;
using System.Globalization;
using System.IO;
using System.Text;
using Intuit.QuickBase.Client;
using Intuit.QuickBase.Core;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.MetaDataConsumers;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace Prism.Libraries.QuestionComposition.Databases.QuickBase
{
	/// <summary>
	/// Class used for connecting to Quick Base.
	/// </summary>
	[
	DefaultQueryAttribute(typeof(TableQuery)),
	QueryRunner(typeof(TableQuery), typeof(QuickBaseTableQueryRunner))
	]
	public class QuickBaseDatabase : StorageDatabase, IStorageDatabase, IAnalyticDatabase
	{
		#region Constants

		/// <summary>
		/// Returned by ProviderName and passed into ConnectionProperties; the nested metadata
		/// provider also uses it to look up its UAS provider.
		/// </summary>
		public const string PROVIDER = "QuickBase";

		/// <summary>
		/// Field separator used in Bulk Insert mechanism.
		/// </summary>
		private const string BULK_INSERT_FIELD_SEPARATOR = "|";

		/// <summary>
		/// Row separator used in Bulk Insert mechanism.
		/// </summary>
		private const string BULK_INSERT_ROW_TERMINATOR = "^";
		#endregion

        #region Properties
		/// <summary>
		/// Set only by the constructor; IsConnectorUptodate compares it with the cached
		/// connection's properties, and ConnectionProperties passes it on when a new connection is
		/// built.
		/// </summary>
		public string DeveloperToken
		{
			get;
			private set;
		}

		/// <summary>
		/// Set only by the constructor; a change here is one of the four differences that make
		/// GetPreparedConnection build a new connection.
		/// </summary>
		public string ApplicationKey
		{
			get;
			private set;
		}

		/// <summary>
		/// Cached connection shared by every read; GetPreparedConnection replaces it whenever its
		/// properties no longer match the current credentials, so reads should obtain it through
		/// that method rather than this property.
		/// </summary>
		public QuickBaseConnection QuickBaseConnection
		{
			get;
			private set;
		}

		#endregion

		/// <summary>
		/// Returns the storage width in bytes for fixed-size integer, money and date types, e.g.
		/// BigInt gives 8 and SmallDateTime 4; every other type, including text and decimal, yields
		/// 0.
		/// </summary>
		int GetDataTypeSize(System.Data.SqlDbType dataType)
		{
			if (dataType == System.Data.SqlDbType.BigInt) return 8;
			if (dataType == System.Data.SqlDbType.Int) return 4;
			if (dataType == System.Data.SqlDbType.SmallInt) return 2;
			if (dataType == System.Data.SqlDbType.TinyInt) return 1;
			if (dataType == System.Data.SqlDbType.Int) return 4;
			if (dataType == System.Data.SqlDbType.Int) return 4;
			if (dataType == System.Data.SqlDbType.Money) return 8;
			if (dataType == System.Data.SqlDbType.SmallMoney) return 4;
			if (dataType == System.Data.SqlDbType.Int) return 4;
			if (dataType == System.Data.SqlDbType.DateTime) return 8;
			if (dataType == System.Data.SqlDbType.SmallDateTime) return 4;
			if (dataType == System.Data.SqlDbType.Timestamp) return 8;
			return 0; // Not supported.
		}

		/// <summary>
		/// Maps a decimal precision to a byte size one larger than the base size of its range:
		/// precision 12 falls in 10 to 19 and gives 9, precision 30 gives 17. Precision 0 or above
		/// 38 gives 0.
		/// </summary>
		int GetDecimalDataSize(int precision)
		{
			// See MSDN (C - 15).
			// Note that negative numbers are handled as +1 in their respective cases.
			if (precision >= 1 && precision <= 9) return 4 + 1;
			if (precision >= 10 && precision <= 19) return 8 + 1;
			if (precision >= 20 && precision <= 28) return 12 + 1;
			if (precision >= 29 && precision <= 38) return 16 + 1;
			return 0;
		}

		/// <summary>
		/// Real is sized with the same precision ranges as float.
		/// </summary>
		int GetRealTypeDataSize(int precision)
		{
			return GetFloatDataSize(precision);
		}

		/// <summary>
		/// Precision 1 to 24 gives 4 bytes and 25 to 53 gives 8, so 24 gives 4 and 25 gives 8;
		/// anything outside 1 to 53 gives 0.
		/// </summary>
		int GetFloatDataSize(int precision)
		{
			if (precision >= 1 && precision <= 24) return 4;
			if (precision >= 25 && precision <= 53) return 8;
			return 0;
		}

		/// <summary>
		/// Builds one name-only schema per dictionary entry, with MinValue dates and empty strings
		/// for the remaining fields, so no columns are fetched. The table's own TableName is used,
		/// not the dictionary key.
		/// </summary>
		private List<TableSchema> GetBasicSchemas(Dictionary<string, IQTable> tablesDictionary)
		{
			List<TableSchema> result = new List<TableSchema>();
            TableSchema schema;
			foreach (var key in tablesDictionary.Keys)
			{
				schema = new TableSchema(ProviderName, DatabaseName,tablesDictionary[key].TableName, DateTime.MinValue, DateTime.MinValue, string.Empty, string.Empty);
                result.Add(schema);
			}
			return result;
		}

		/// <summary>
		/// Reports whether the cached connection was built with the credentials this instance holds
		/// now; it is false when there is no connection or it carries no properties, which makes
		/// GetPreparedConnection build a new one.
		/// </summary>
		private bool IsConnectorUptodate()
		{
			QuickBaseConnection connector = this.QuickBaseConnection;
			if (connector == null)
				return false;
			QuickBaseConnectionProperties properties = connector.ConnectionProperties;
			if (properties == null)
				return false;
			
			// All four values must match exactly; a change to any one of them invalidates the
			// cached connection.
			return (properties.UserName == userName) &&
					(properties.Password == Password )&&
					(properties.DeveloperToken == DeveloperToken)&&
					(properties.ApplicationKey == ApplicationKey);
		}

		#region Overrides of StorageDatabase

		/// <summary>
		/// Returns the cached Quick Base connection, first replacing it when IsConnectorUptodate
		/// fails. A freshly built connection is returned without an Open call here; an existing one
		/// is reopened only when this database reports itself connected and the connection does
		/// not. Every read in this class starts here, so the connection can be rebuilt between two
		/// calls if the credentials change.
		/// </summary>
		public override IDbConnection GetPreparedConnection()
		{
			if (!IsConnectorUptodate())
			{
				// ConnectionProperties builds a new properties object on every read, so the
				// connection is created from the current credentials.
				this.QuickBaseConnection = new QuickBaseConnection(this.ConnectionProperties as QuickBaseConnectionProperties);
			}
			else
			{
				if (IsConnected && !this.QuickBaseConnection.IsConnected) QuickBaseConnection.Open();
			}
			return QuickBaseConnection;
		}

		/// <summary>
		/// Reads a whole table by name: it resolves the name to a Quick Base table ID, builds the
		/// schema with GetRawTableSchema, queries the records and copies them into a Table. Each
		/// row has one slot per service column, filled by position.
		/// </summary>
		public override Table GetRawTable(string tableId)
		{
            // The name is kept before tableId is overwritten with the resolved ID, because
            // GetRawTableSchema expects the name and resolves it again itself.
            string _tableName = tableId;
			var conn = (QuickBaseConnection)GetPreparedConnection();
			tableId = conn.GetTableIDByName(tableId);

			var schema = GetRawTableSchema(_tableName);

            var qTable = conn.iQApplication.GetTable(tableId);
			Table result = new Table(schema);

			// The records are loaded by Query before the loop below enumerates them.
			qTable.Query();

			foreach (IQRecord iRecord in qTable.Records)
			{
                // Row width follows the service column count and values are taken by position, so
                // slot colIndex holds the colIndex-th service column of the record.
                object[] dataRow = new object[qTable.Columns.Count];

                var colIndex = 0;
                foreach (var column in qTable.Columns)
                {
                    // A cell that cannot be read is stored as null instead of failing the whole
                    // read, so one bad value does not stop the table load.
                    try
                    {
                        dataRow[colIndex] = iRecord[colIndex];
                    }
                    catch 
                    {
                        dataRow[colIndex] = null;
                    }
                    colIndex = colIndex + 1;
                }
				result.DataRows.Add(dataRow);
			}

			return result;
		}

		/// <summary>
		/// Reads a table like GetRawTable but keeps only the requested columns, matched by column
		/// name. The request is first deduplicated by name, keeping the first DataColumn for each
		/// name; requested names the table does not have are ignored, because only service columns
		/// are walked.
		/// </summary>
		public Table GetRawTableWithColmun(string tableId, IEnumerable<System.Data.DataColumn> columns)
		{
			var filterColmuns = new Dictionary<string, System.Data.DataColumn>();

			foreach(var column in columns)
			{
				if (!filterColmuns.ContainsKey(column.ColumnName))
				{
					filterColmuns.Add(column.ColumnName,column);
				}
			}
			// The table name is saved before tableId is replaced with the service ID, since
			// GetRawTableSchemaWithColumn resolves the name itself.
			var conn = (QuickBaseConnection)GetPreparedConnection();
			var tableName = tableId;
			tableId = conn.GetTableIDByName(tableId);

			var schema = GetRawTableSchemaWithColumn(tableName,filterColmuns);

			var qTable = conn.iQApplication.GetTable(tableId);
			Table result = new Table(schema);
			qTable.Query();
			object[] dataRow;

			foreach (IQRecord iRecord in qTable.Records)
			{
				// Row width and read order follow the schema, which keeps the service column order,
				// and each value is read by column name. Any cell that fails to read becomes null.
				dataRow = new object[schema.DataColumns.Count];

				var colIndex = 0;
				foreach (IQColumn column in qTable.Columns)
				{
					// Columns outside the request are skipped without advancing colIndex, so
					// requested columns pack into consecutive slots. For example, service columns
					// A, B, C with a request of {C, A} put A in slot 0 and C in slot 1.
					if (!filterColmuns.ContainsKey(column.ColumnName))
						continue;
					try
					{
						dataRow[colIndex] = iRecord[column.ColumnName];
					}
					catch 
					{
						dataRow[colIndex] = null;
					}
					colIndex = colIndex + 1;
				}
				result.DataRows.Add(dataRow);
			}

			return result;
		}

		/// <summary>
		/// Builds a TableSchema for the table named by tableId: the name is resolved to a service
		/// ID, and one DataColumn is added per distinct column ID, keyed by the ID text and
		/// carrying the column name, a normalized SqlDbType and a size of 100. A null or empty name
		/// throws ArgumentNullException before any connection is made.
		/// </summary>
		protected override TableSchema GetRawTableSchema(string tableId)
		{
			Dictionary<string, string> colDic = new Dictionary<string, string>();

			if (string.IsNullOrEmpty(tableId))
				throw new ArgumentNullException("tableName");

			var conn = (QuickBaseConnection)GetPreparedConnection();

			tableId = conn.GetTableIDByName(tableId);

            IQTable _qTable = conn.iQApplication.GetTable(tableId);
			// The schema takes the table name and table ID from the fetched service table, not
			// from the argument.
			TableSchema result = new TableSchema(ProviderName, "QuickBooks", _qTable.TableName, System.DateTime.MinValue,
												System.DateTime.MinValue, _qTable.TableId, string.Empty);

			foreach(IQColumn column in _qTable.Columns)
			{
				// The Quick Base field type is converted to an SqlDbType through
				// TableSchemaDifferencesHandler.
				SqlDbType normolizedDataType  = TableSchemaDifferencesHandler.GetNormalizedColumnType(column.ColumnType);
			    //for further development of the columns filtering
				if (column.ColumnName.Contains("Scheduled") && column.ColumnType == FieldType.Date)
				{
					// Date columns whose name contains "Scheduled", matched case-sensitively, are
					// typed as NVarChar instead of the normalized date type; all other columns
					// keep the mapped type.
					normolizedDataType = SqlDbType.NVarChar;
				}
				var dc = new DataColumn(column.ColumnId.ToString(),column.ColumnName,normolizedDataType,100);

				// A repeated column ID is skipped, so the first column with a given ID is kept and
				// the schema never holds two columns with the same ID.
				if (!colDic.ContainsKey(column.ColumnId.ToString()))
				{
					result.DataColumns.Add(dc);
					colDic.Add(column.ColumnId.ToString(), column.ColumnName);
				} 
			}
			return result;
		}

		/// <summary>
		/// Works like GetRawTableSchema but only for columns whose name is a key of columnsDics;
		/// the service column order is kept, not the order of the request. An empty dictionary
		/// yields a schema with no columns.
		/// </summary>
		protected TableSchema GetRawTableSchemaWithColumn(string tableId, Dictionary<string, System.Data.DataColumn> columnsDics)
		{
			Dictionary<string,string> colDic = new Dictionary<string, string>();
			if (string.IsNullOrEmpty(tableId))
				throw new ArgumentNullException("tableName");
			var conn = (QuickBaseConnection)GetPreparedConnection();

			tableId = conn.GetTableIDByName(tableId);

            IQTable _qTable = conn.iQApplication.GetTable(tableId);
			TableSchema result = new TableSchema(ProviderName, "QuickBooks", _qTable.TableName, System.DateTime.MinValue,
												System.DateTime.MinValue, _qTable.TableId, string.Empty);

			foreach(IQColumn column in _qTable.Columns)
			{
				if(columnsDics.ContainsKey(column.ColumnName))
				{
					SqlDbType normolizedDataType  = TableSchemaDifferencesHandler.GetNormalizedColumnType(column.ColumnType);

					//for further development of the columns filtering
					if (column.ColumnName.Contains("Scheduled") && column.ColumnType == FieldType.Date)
					{
						normolizedDataType = SqlDbType.NVarChar;
					}
		
					var dc = new DataColumn(column.ColumnId.ToString(),column.ColumnName,normolizedDataType,100);
					if (!colDic.ContainsKey(column.ColumnId.ToString()))
					{
						result.DataColumns.Add(dc);
						colDic.Add(column.ColumnId.ToString(),column.ColumnName);
					} 
				}
			}
			return result;
		}

		/// <summary>
		/// Returns name-only schemas for every table the connection lists, so the result holds no
		/// columns or indexes whatever the two flags say.
		/// </summary>
		protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
		{
			var conn = (QuickBaseConnection)GetPreparedConnection();
			List<TableSchema> result = GetBasicSchemas(conn.GetTables());
			return result;
		}

		#endregion

		#region Overrides of AnalyticDatabase


		/// <summary>
		/// Converts a cell to long. long, int and short convert exactly; double and decimal are
		/// rounded by Convert.ToInt64 and flagged Truncated when they had a fractional part;
		/// strings must parse as a whole long. Any other type reports Failure.
		/// </summary>
		protected override AnalyticDatabase.DataTypeCastResult CastToBigInt(object value, out long newValue)
		{
			// newValue starts at long.MinValue, which is what the null case and every Failure
			// leave behind.
			newValue = long.MinValue;

			if (value == null || value == DBNull.Value)
				return AnalyticDatabase.DataTypeCastResult.Success;

			if (value is long)
			{
				newValue = (long)value;
				return AnalyticDatabase.DataTypeCastResult.Success;
			}

			if (value is int)
			{
				newValue = Convert.ToInt64((int)value);
				return AnalyticDatabase.DataTypeCastResult.Success;
			}

			if (value is short)
			{
				newValue = Convert.ToInt64((short)value);
				return AnalyticDatabase.DataTypeCastResult.Success;
			}

			if (value is double)
			{
				double doubleValue = (double)value;
				// Convert.ToInt64 rounds to nearest with ties to even, so 2.5 gives 2 and 3.7
				// gives 4. Values outside the long range make Convert throw OverflowException.
				newValue = Convert.ToInt64(doubleValue);
				// The fraction test uses Math.Floor, so negative values are caught too: for -1.5
				// the floor is -2 and the difference 0.5 is nonzero.
				bool truncated = ((doubleValue - Math.Floor(doubleValue)) != 0);
				// OR-ing with Success keeps the success bit in both outcomes, so 2.5 returns
				// Truncated | Success and 4.0 returns Success alone.
				return ((truncated ? AnalyticDatabase.DataTypeCastResult.Truncated : AnalyticDatabase.DataTypeCastResult.Success) | AnalyticDatabase.DataTypeCastResult.Success);
			}

			if (value is decimal)
			{
				decimal decimalValue = (decimal)value;
				newValue = Convert.ToInt64(decimalValue);
				bool truncated = ((decimalValue - Math.Floor(decimalValue)) != 0m);
				return ((truncated ? AnalyticDatabase.DataTypeCastResult.Truncated : AnalyticDatabase.DataTypeCastResult.Success) | AnalyticDatabase.DataTypeCastResult.Success);
			}

			if (value is string)
			{
				long number;
				// Parsing uses integer rules under the current culture, so text such as "12.0" or
				// "1e3" reports Failure.
				if (long.TryParse(value.ToString(), out number))
				{
					newValue = number;
					return AnalyticDatabase.DataTypeCastResult.Success;
				}

				return AnalyticDatabase.DataTypeCastResult.Failure;
			}

			return AnalyticDatabase.DataTypeCastResult.Failure;
		}

		/// <summary>
		/// Converts a cell to a boxed int. Null and DBNull give a null newValue with Success. An
		/// int passes unchanged; long, short, double and decimal are converted and reported as
		/// Truncated | Success whether or not any information was lost. Strings must parse as an
		/// int; other types fail.
		/// </summary>
		protected override AnalyticDatabase.DataTypeCastResult CastToInt(object value, out object newValue)
		{
			newValue = null;

			if (value == null || value == DBNull.Value)
				return AnalyticDatabase.DataTypeCastResult.Success;

			if (value is int)
			{
				newValue = (int)value;
				return AnalyticDatabase.DataTypeCastResult.Success;
			}

			if (value is long)
			{
				// Convert.ToInt32 throws OverflowException for longs outside the int range rather
				// than cutting them down.
				newValue = Convert.ToInt32((long)value);
				return (AnalyticDatabase.DataTypeCastResult.Truncated | AnalyticDatabase.DataTypeCastResult.Success);
			}

			if (value is short)
			{
				newValue = Convert.ToInt32((short)value);
				return (AnalyticDatabase.DataTypeCastResult.Truncated | AnalyticDatabase.DataTypeCastResult.Success);
			}

			if (value is double)
			{
				// Doubles are rounded with ties to even, so 2.5 becomes 2 and 3.5 becomes 4.
				newValue = Convert.ToInt32((double)value);
				return (AnalyticDatabase.DataTypeCastResult.Truncated | AnalyticDatabase.DataTypeCastResult.Success);
			}

			if (value is decimal)
			{
				newValue = Convert.ToInt32((decimal)value);
				return (AnalyticDatabase.DataTypeCastResult.Truncated | AnalyticDatabase.DataTypeCastResult.Success);
			}

			if (value is string)
			{
				int number;
				if (int.TryParse(value.ToString(), out number))
				{
					newValue = number;
					return AnalyticDatabase.DataTypeCastResult.Success;
				}

				return AnalyticDatabase.DataTypeCastResult.Failure;
			}

			return AnalyticDatabase.DataTypeCastResult.Failure;
		}

		/// <summary>
		/// Converts a cell to a boxed short with the same pattern as CastToInt: a short passes as
		/// Success, long, int, double and decimal are converted and reported as Truncated |
		/// Success, and strings must parse as a short. Convert.ToInt16 throws for values outside
		/// -32768 to 32767, e.g. an int of 40000.
		/// </summary>
		protected override AnalyticDatabase.DataTypeCastResult CastToSmallInt(object value, out object newValue)
		{
			newValue = null;

			if (value == null || value == DBNull.Value)
				return AnalyticDatabase.DataTypeCastResult.Success;

			if (value is short)
			{
				newValue = (short)value;
				return AnalyticDatabase.DataTypeCastResult.Success;
			}

			if (value is long)
			{
				newValue = Convert.ToInt16((long)value);
				return (AnalyticDatabase.DataTypeCastResult.Truncated | AnalyticDatabase.DataTypeCastResult.Success);
			}

			if (value is int)
			{
				newValue = Convert.ToInt16((int)value);
				return (AnalyticDatabase.DataTypeCastResult.Truncated | AnalyticDatabase.DataTypeCastResult.Success);
			}

			if (value is double)
			{
				newValue = Convert.ToInt16((double)value);
				return (AnalyticDatabase.DataTypeCastResult.Truncated | AnalyticDatabase.DataTypeCastResult.Success);
			}

			if (value is decimal)
			{
				newValue = Convert.ToInt16((decimal)value);
				return (AnalyticDatabase.DataTypeCastResult.Truncated | AnalyticDatabase.DataTypeCastResult.Success);
			}

			if (value is string)
			{
				short number;
				if (short.TryParse(value.ToString(), out number))
				{
					newValue = number;
					return AnalyticDatabase.DataTypeCastResult.Success;
				}

				return AnalyticDatabase.DataTypeCastResult.Failure;
			}

			return AnalyticDatabase.DataTypeCastResult.Failure;
		}

		/// <summary>
		/// Converts a cell to decimal, reporting plain Success for every numeric type with no
		/// Truncated flag. Null and DBNull leave 0 and report Success. Strings are parsed with
		/// Decimal.TryParse under the current culture.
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

			if (value is long)
			{
				newValue = Convert.ToDecimal((long)value);
				return AnalyticDatabase.DataTypeCastResult.Success;
			}

			if (value is int)
			{
				newValue = Convert.ToDecimal((int)value);
				return AnalyticDatabase.DataTypeCastResult.Success;
			}

			if (value is short)
			{
				newValue = Convert.ToDecimal((short)value);
				return AnalyticDatabase.DataTypeCastResult.Success;
			}

			if (value is double)
			{
				// Convert.ToDecimal throws OverflowException for doubles beyond the decimal range
				// and for NaN or infinity.
				newValue = Convert.ToDecimal((double)value);
				return AnalyticDatabase.DataTypeCastResult.Success;
			}

			if (value is string)
			{
				decimal number;
				if (Decimal.TryParse((string)value, out number))
				{
					newValue = number;
					return AnalyticDatabase.DataTypeCastResult.Success;
				}

				return AnalyticDatabase.DataTypeCastResult.Failure;
			}

			return AnalyticDatabase.DataTypeCastResult.Failure;
		}

		/// <summary>
		/// Every non-null value becomes its ToString text, so this cast never reports Failure; null
		/// and DBNull give a null string with Success.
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

			newValue = value.ToString();
			return AnalyticDatabase.DataTypeCastResult.Success;
		}

		/// <summary>
		/// Only values that are already DateTime succeed; strings and all other types report
		/// Failure. Null and DBNull leave DateTime.MinValue with Success.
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
		/// The ROW_NUMBER() function is not supported.
		/// </summary>
		protected override bool SupportsSqlRankFunction
		{
			get { return false; }
		}

		/// <summary>
		/// Running aggregation functions are not supported.
		/// </summary>
		protected override bool SupportsSqlRunningAggregationFunction
		{
			get { return false; }
		}

		#endregion

		#region Overrides of AnalyticDatabase

		/// <summary>
		/// Writes every row of the table to a temporary UTF-16 file and returns a single BULK
		/// INSERT statement that loads it. Fields are separated by '|' and each row ends with '^'
		/// with no line break; a row (7, "ab", null) is written as 7|ab|^. The file is created here
		/// and not removed; the returned statement reads it when it is run.
		/// </summary>
		protected override List<string> InsertSQL(string tableName, ITable table)
		{
			// The row cursor is reset first so the loop starts at the first row even if the table
			// was enumerated before.
			table.DataRows.Reset();

			string file = Path.GetTempFileName();
			// Encoding.Unicode writes UTF-16 text, which matches the DATAFILETYPE = 'widechar'
			// option that BulkInsert puts into the statement.
			StreamWriter writer = new StreamWriter(file, false, Encoding.Unicode);
			while (table.DataRows.MoveNext())
			{
				IDataRow row = table.DataRows.CurrentRow;

				// Insert the file here.
				string prefix = string.Empty;
				for (int i = 0; i < table.DataColumns.Count; i++)
				{
					// The separator is written before every field except the first, since prefix
					// starts empty and becomes '|' after the first field.
					writer.Write(prefix);

					if ((row[i] is ErroneousRowItem) ||
						  (row[i] == null) || (row[i] == DBNull.Value))
					{
						// DBNull writes as an empty string, so null, DBNull and ErroneousRowItem
						// cells all become empty fields between separators.
						writer.Write(DBNull.Value);
					}
					else if (row[i] is DateTime)
					{
						DateTime d = ((DateTime)row[i]);
						// Years below 1900 are raised to 1900 with month, day and time kept, and
						// milliseconds are dropped. For example, 0005-03-04 10:00 becomes
						// 1900-03-04 10:00. February 29 becomes February 28, because 1900 is not a
						// leap year.
						d = Databases.Translation.Helpers.RaiseTo1900(d);

						// The date text uses the en-US culture from the culture field, e.g.
						// 3/4/1900 10:00:00 AM.
						writer.Write(d.ToString(culture));
					}
					else if (row[i] is decimal)
					{
						decimal d = (decimal)row[i];
						// Decimals use fixed-point notation with the column scale and the fixed en-US
						// culture field. For example, scale 2 writes 3.14159 as 3.14 and 5 as 5.00.
						writer.Write(d.ToString("F" + table.DataColumns[i].NumericScale, culture));
					}
					else if (row[i] != null)
					{
						// Any other value is written through ToString with no culture argument.
						string value = row[i].ToString();
						writer.Write(value);
					}

					prefix = BULK_INSERT_FIELD_SEPARATOR;
				}
				writer.Write(BULK_INSERT_ROW_TERMINATOR);
			}
			// The writer is flushed and closed before the statement is built, so the file content
			// is complete when BULK INSERT reads it.
			writer.Flush();
			writer.Close();

			return new List<string>() {
				SqlGenerator.BulkInsert(
					tableName, file,
					BULK_INSERT_FIELD_SEPARATOR,
					BULK_INSERT_ROW_TERMINATOR)
					};
		}

		/// <summary>
		/// Returns one CREATE TABLE statement built from the table's columns.
		/// </summary>
		protected override List<string> CreateTableSQL(string tableName, ITable table)
		{
			return new List<string>() { SqlGenerator.CreateTable(tableName, table.DataColumns) };
		}

		/// <summary>
		/// Produces one CREATE INDEX statement per index, in the dictionary's index order.
		/// </summary>
		protected override List<string> CreateIndexSQL(string tableName, ITableIndexDictionary indexes)
		{
			List<string> result = new List<string>();
			for (int i = 0; i < indexes.Count; i++)
				result.Add(SqlGenerator.CreateIndex(tableName, indexes[i]));
			return result;
		}

		/// <summary>
		/// Returns a DROP TABLE statement, which removes the table itself rather than only its
		/// rows.
		/// </summary>
		protected override List<string> DropTableSQL(string tableName)
		{
			return new List<string>() { SqlGenerator.DeleteTable(tableName) };
		}

		/// <summary>
		/// Returns a DELETE with no WHERE clause, which empties the table but keeps it.
		/// </summary>
		protected override List<string> DeleteAllRowsSQL(string tableName)
		{
			return new List<string>() { SqlGenerator.DeleteTableContent(tableName) };
		}

		/// <summary>
		/// Wraps the single column and value in one-element arrays for DeleteRowsAnd, which
		/// compares the value as a quoted N'...' string.
		/// </summary>
		protected override List<string> DeleteRowsByColumnValueSQL(string tableName, string columnName, object columnValue)
		{
			string[] columnNames = new string[] { columnName };
			object[] columnValues = new object[] { columnValue };
			return new List<string>() { SqlGenerator.DeleteRowsAnd(tableName, columnNames, columnValues) };
		}

		/// <summary>
		/// Builds a single-column SET with a single-column filter through UpdateTable, formatting
		/// dates with the en-US culture field.
		/// </summary>
		protected override List<string> UpdateRowsByColumnValueSQL(string tableName, string columnName, object columnValue, string filterColumnName, object filterColumnValue)
		{
			string[] columnNames = new string[] { columnName };
			object[] columnValues = new object[] { columnValue };
			string[] filterColumnNames = new string[] { filterColumnName };
			object[] filterColumnValues = new object[] { filterColumnValue };
			return new List<string>() { SqlGenerator.UpdateTable(tableName, columnNames, columnValues, filterColumnNames, filterColumnValues, culture) };
		}

		/// <summary>
		/// One-element filter arrays give a SELECT with one WHERE condition; a null
		/// filterColumnValue throws inside SelectRows.
		/// </summary>
		protected override string SelectRowsByColumnValueSQL(string tableName, string filterColumnName, object filterColumnValue)
		{
			string[] filterColumnNames = new string[] { filterColumnName };
			object[] filterColumnValues = new object[] { filterColumnValue };
			return SqlGenerator.SelectRows(tableName, filterColumnNames, filterColumnValues, culture);
		}

		/// <summary>
		/// Null names and values make SelectRows return SELECT * with no WHERE clause.
		/// </summary>
		protected override string SelectAllRowsSQL(string tableName)
		{
			return SqlGenerator.SelectRows(tableName, null, null, culture);
		}

		/// <summary>
		/// Lists the tables of the given catalog; the out value TABLE_NAME names the result column
		/// that holds the table names.
		/// </summary>
		protected override string SelectAllTableNamesSQL(string database, out string tableColumnName)
		{
			tableColumnName = "TABLE_NAME";
			return SqlGenerator.TableSchema(database, null);
		}

		#endregion

        protected readonly string localMachine = Environment.MachineName;
        /// <summary>
        /// LCID 1033 is en-US, and false ignores user overrides of the culture settings, so dates
        /// and decimals written into SQL text and bulk files follow the standard en-US format on
        /// every machine.
        /// </summary>
        protected readonly CultureInfo culture = new CultureInfo(1033, false);

        /// <summary>
        /// Copies the four credential values out of cp and delegates to the main constructor; cp
        /// must be non-null because its members are read first.
        /// </summary>
        public QuickBaseDatabase(QuickBaseConnectionProperties cp):this(cp.UserName, cp.Password, cp.DeveloperToken, cp.ApplicationKey )
        {

        }
		/// <summary>
		/// Stores the credentials that IsConnectorUptodate and ConnectionProperties read later; no
		/// connection is opened here, that waits for GetPreparedConnection. Null server and
		/// database names inherited from the base are replaced with empty strings.
		/// </summary>
		public QuickBaseDatabase(string email, string password, string DeveloperToken, string applicationKey)
		{
			if (serverName == null)
				serverName = string.Empty;
			if (databaseName == null)
				databaseName = string.Empty;

			userName = email;
			this.password = password ;
			this.DeveloperToken = DeveloperToken;
			ApplicationKey = applicationKey;
		}

		public override string ProviderName
		{
			get { return PROVIDER; }
		}

		/// <summary>
		/// Builds a new properties object on each read from the current credentials and culture,
		/// with ProviderName passed as the first three arguments; GetPreparedConnection creates
		/// connections from it.
		/// </summary>
		public override ConnectionProperties ConnectionProperties
		{
			get
			{
				return new QuickBaseConnectionProperties(ProviderName, ProviderName, ProviderName, UserName, Password, Culture, DeveloperToken, ApplicationKey);
			}
		}

		#region Metadata components

		/// <summary>
		/// Serves dimension, member and attribute metadata by handing each request to the UAS
		/// provider registered under PROVIDER. Every method opens a connection from the owning
		/// database, assigns it to the shared provider's Connection, runs one call and closes it,
		/// so calls on one instance must not overlap.
		/// </summary>
		private class QuickBasesMetadataProvider : IMetadataProvider
		{
            private QuickBaseDatabase database;
            private Prism.Runtime.UAS.Providers.IProvider metadataProvider;

            /// <summary>
            /// A null database throws ArgumentNullException; the UAS provider is looked up once
            /// here and reused by every method.
            /// </summary>
            public QuickBasesMetadataProvider(QuickBaseDatabase database)
            {
                if (database == null)
                    throw new ArgumentNullException("database");

                this.database = database;
                this.metadataProvider = Prism.Runtime.UAS.Providers.ProviderInfo.GetProvider(PROVIDER);
            }

            #region IMetadataProvider Members

            /// <summary>
            /// Resolves the data source, dimension and level from the member and asks the provider
            /// for the member's ancestor at the requested level; results reach the caller through
            /// the two callbacks wrapped in a MemberConsumer.
            /// </summary>
            public void GetAncestorMember(Prism.Libraries.QuestionComposition.Data.Member member, Prism.Libraries.QuestionComposition.Data.Level level, MemberConsumerMethod callback1, TimeMemberConsumerMethod callback2)
            {
                MemberConsumer consumer = new MemberConsumer(callback1, callback2);

                Prism.Libraries.QuestionComposition.Data.DataSource dataSource = member.ParentDimension.ParentDataSource;
                Prism.Libraries.QuestionComposition.Data.Dimension dimension = (Prism.Libraries.QuestionComposition.Data.Dimension)member.ParentDimension;
                Prism.Libraries.QuestionComposition.Data.Level lev = (Prism.Libraries.QuestionComposition.Data.Level)member.ParentLevel;

                // GetOpenConnection's result is cast to SqlConnection, so an InvalidCastException
                // is thrown if the database hands out any other connection type.
                SqlConnection connection = (SqlConnection)database.GetOpenConnection();
                metadataProvider.Connection = connection;
                metadataProvider.GetAncestorMember(dataSource, dimension, lev, member, level, consumer);
                // The connection is closed as soon as the provider call returns; the provider
                // still references it in Connection until the next method assigns a new one.
                database.CloseConnection(connection);
            }

            /// <summary>
            /// Asks for the default member of the dimension; results go to the member and
            /// time-member callbacks.
            /// </summary>
            public void GetDefaultMember(Prism.Libraries.QuestionComposition.Data.Dimension dimension, MemberConsumerMethod callback1, TimeMemberConsumerMethod callback2)
            {
                MemberConsumer consumer = new MemberConsumer(callback1, callback2);

                Prism.Libraries.QuestionComposition.Data.DataSource dataSource = dimension.ParentDataSource;

                SqlConnection connection = (SqlConnection)database.GetOpenConnection();
                metadataProvider.Connection = connection;
                metadataProvider.GetDefaultMemberForDimension(dataSource, dimension, consumer);
                database.CloseConnection(connection);
            }


            /// <summary>
            /// Asks for the default member of a measure dimension; results reach the single
            /// callback through a MeasureConsumer.
            /// </summary>
            public void GetDefaultMeasure(Prism.Libraries.QuestionComposition.Data.Dimension dimension, MeasureConsumerMethod callback)
            {
                MeasureConsumer consumer = new MeasureConsumer(callback);

                Prism.Libraries.QuestionComposition.Data.DataSource dataSource = dimension.ParentDataSource;

                SqlConnection connection = (SqlConnection)database.GetOpenConnection();
                metadataProvider.Connection = connection;
                metadataProvider.GetDefaultMemberForMeasureDimension(dataSource, dimension, consumer);
                database.CloseConnection(connection);
            }

            /// <summary>
            /// Lists the attributes available on members of the level, taking its dimension and
            /// data source from the level's parent dimension.
            /// </summary>
            public void GetLevelAttributes(Prism.Libraries.QuestionComposition.Data.Level level, MemberAttributeConsumerMethod callback)
            {
                MemberAttributeConsumer consumer = new MemberAttributeConsumer(callback);

                Prism.Libraries.QuestionComposition.Data.DataSource dataSource = level.ParentDimension.ParentDataSource;
                Prism.Libraries.QuestionComposition.Data.Dimension dimension = (Prism.Libraries.QuestionComposition.Data.Dimension)level.ParentDimension;

                SqlConnection connection = (SqlConnection)database.GetOpenConnection();
                metadataProvider.Connection = connection;
                metadataProvider.GetAvailableMemberAttributesForLevel(dataSource, dimension, level, consumer);
                database.CloseConnection(connection);
            }

            /// <summary>
            /// Fetches the attribute values of one member, using the member's parent dimension,
            /// level and data source.
            /// </summary>
            public void GetMemberAttributes(Prism.Libraries.QuestionComposition.Data.Member member, MemberAttributeConsumerMethod callback)
            {
                MemberAttributeConsumer consumer = new MemberAttributeConsumer(callback);

                Prism.Libraries.QuestionComposition.Data.DataSource dataSource = member.ParentDimension.ParentDataSource;
                Prism.Libraries.QuestionComposition.Data.Dimension dimension = (Prism.Libraries.QuestionComposition.Data.Dimension)member.ParentDimension;
                Prism.Libraries.QuestionComposition.Data.Level level = (Prism.Libraries.QuestionComposition.Data.Level)member.ParentLevel;

                SqlConnection connection = (SqlConnection)database.GetOpenConnection();
                metadataProvider.Connection = connection;
                metadataProvider.GetMemberAttributes(dataSource, dimension, level, member, consumer);
                database.CloseConnection(connection);
            }
            #endregion
        }

		#endregion
        /// <summary>
        /// Wraps a raw table read in a QuickBaseDataReader: with no columns the whole table is read
        /// through GetRawTable, otherwise only the named columns through GetRawTableWithColmun. All
        /// rows are loaded into the Table before the reader is returned.
        /// </summary>
        public QuickBaseDataReader ExecuteReportReader(string tableName, IEnumerable<System.Data.DataColumn> columns = null)
        {

            if (columns == null)
                return new QuickBaseDataReader(this.GetRawTable(tableName));
            else
                return new QuickBaseDataReader(this.GetRawTableWithColmun(tableName, columns));
        }

        /// <summary>
        /// Returns a reader over every row and column of the table named by tableSchema, through
        /// ExecuteReportReader with no column list.
        /// </summary>
        protected override IDataReader ExecuteSelectAllQuery(ITableSchema tableSchema, SlicerCollection filters, int restrictRows)
        {
            var dr = this.ExecuteReportReader(tableSchema.TableName, null);
            return dr;
        }

        /// <summary>
        /// Static builders for T-SQL statement text used by the write and schema overrides above.
        /// Table names are bracket-quoted by GetQualifiedTableName, string literals are escaped by
        /// doubling single quotes, and values are formatted by EqualsToValue. The class is abstract
        /// with a protected constructor, so only its static members are used.
        /// </summary>
        protected abstract class SqlGenerator {

            /// <summary>
            /// Doubles each single quote so the text can sit inside a quoted literal: O'Brien
            /// becomes O''Brien. Null stays null.
            /// </summary>
            private static string EscapeLiteral(string value) {
                return value == null ? null : value.Replace("'", "''");
            }
            
            /// <summary>
            /// Builds one comparison for a WHERE or SET clause. The column name is bracketed with
            /// any ']' doubled; null or DBNull gives IS NULL, numbers are written bare, dates go
            /// inside CAST(N'...' AS DATETIME), and everything else becomes an escaped N'...'
            /// literal. Example: ("Price", 3.5m) gives [Price] = 3.5 and ("Name", "O'Neil") gives
            /// [Name] = N'O''Neil'.
            /// </summary>
            private static string EqualsToValue(string columnName, object value, System.Globalization.CultureInfo culture) {
                columnName = columnName.Replace("]", "]]");
                if (((value == null) 
                            || (value == System.DBNull.Value))) {
                    return ("[" 
                                + (columnName + "] IS NULL"));
                }
                // Numbers are written unquoted using invariant formatting.
                if ((((((((value is short) 
                            || (value is int)) 
                            || (value is long)) 
                            || (value is double)) 
                            || (value is decimal)) 
                            || (value is double)) 
                            || ((value is float) 
                            || (value is short)))) {
                    // Invariant formatting keeps '.' as the decimal point whatever the culture
                    // argument is. Numeric types not in this list, such as byte, fall through to
                    // the quoted-string branch.
                    return ("[" 
                                + (columnName + ("] = " + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture))));
                }
                if ((value is System.DateTime)) {
                    if ((culture == null)) {
                        culture = System.Globalization.CultureInfo.CurrentCulture;
                    }
                    System.DateTime dateTime = ((System.DateTime)(value));
                    // Years before 1900 are raised to 1900 with the time kept to the second;
                    // 1850-06-01 12:30:15 becomes 1900-06-01 12:30:15. A February 29 in such a
                    // year throws, since 1900 has no February 29.
                    if ((dateTime.Year < 1900)) {
                        dateTime = new System.DateTime(1900, dateTime.Month, dateTime.Day, dateTime.Hour, dateTime.Minute, dateTime.Second);
                    }
                    // The date text is formatted with the given culture, or with the current
                    // culture when none was passed.
                    return ("["
                                + (columnName
                                + ("] = CAST(N\'" 
                                + (dateTime.ToString(culture) + "\' AS DATETIME)"))));
                }
                return ("[" 
                            + (columnName + ("] = N\'" 
                            + (EscapeLiteral(value.ToString()) + "\'"))));
            }
            
            
            /// <summary>
            /// Names starting with ".sys" in any letter case are returned as given; all others are
            /// wrapped in brackets with each ']' doubled, so a]b becomes [a]]b]. The length check
            /// keeps Substring from throwing on names shorter than four characters.
            /// </summary>
            public static string GetQualifiedTableName(string tableName) {
                if (((tableName.Length > 3) 
                            && (tableName.Substring(0, 4).ToLower() == ".sys"))) {
                    return tableName;
                }
                System.Text.StringBuilder result = new System.Text.StringBuilder();
                for (int i = 0; (i < tableName.Length); i = (i + 1)) {
                    if ((tableName[i] == ']')) {
                        result.Append("]]");
                    }
                    else {
                        result.Append(tableName[i]);
                    }
                }
                return ("[" 
                            + (result.ToString() + "]"));
            }
            
            /// <summary>
            /// Builds CREATE TABLE with one bracketed definition per column in container order. A
            /// column with NumericPrecision above 0 gets (precision, scale), a text column without
            /// precision gets (DataRealSize), and others get no size. For example, type texts Int
            /// and NVarChar with Id as primary key and Name of size 50 give CREATE TABLE [T] ([Id]
            /// Int PRIMARY KEY, [Name] NVarChar(50)).
            /// </summary>
            public static string CreateTable(string tableName, IDataColumnContainer columns) {
                // Determinates whether the primary key has already been found.
                // Note that only one primary key is allowed.
                bool foundPrimaryKey = false;
                System.Text.StringBuilder buffer = new System.Text.StringBuilder();
                tableName = QuickBaseDatabase.SqlGenerator.GetQualifiedTableName(tableName);
                buffer.Append("CREATE TABLE ");
                buffer.Append(tableName);
                buffer.Append(" (");
                for (int i = 0; (i < columns.Count); i = (i + 1)) {
                    IDataColumn column = columns[i];
                    buffer.Append("[");
                    buffer.Append(column.Name);
                    buffer.Append("]");
                    buffer.Append(" ");
                    buffer.Append(column.DataType.ToString());
                    // Determine wheter to add a column specifier.
                    // 1. decimal(x,y), where x > 0 specifies the total number of digits that can be stored and y the number of digits after the . or ,
                    // 2. For a character column, it specifies the number of characters within the column
                    if ((column.NumericPrecision > 0)) {
                        buffer.Append(("(" 
                                        + (column.NumericPrecision.ToString() 
                                        + (", " 
                                        + (column.NumericScale.ToString() + ")")))));
                    }
                    else {
                        if (column.IsText) {
                            buffer.Append("(");
                            buffer.Append(column.DataRealSize);
                            buffer.Append(")");
                        }
                    }
                    if (column.IsPrimaryKey) {
                        // A second primary-key column throws MsdeException, so at most one column
                        // carries PRIMARY KEY.
                        if (foundPrimaryKey) {
                            throw new MsdeException("Cannot assign two columns as primary keys.");
                        }
                        buffer.Append(" PRIMARY KEY");
                        foundPrimaryKey = true;
                    }
                    // Commas go between definitions only, none after the last.
                    if ((i != (columns.Count - 1))) {
                        buffer.Append(", ");
                    }
                }
                buffer.Append(")");
                return buffer.ToString();
            }

            /// <summary>
            /// Builds CREATE [UNIQUE] [CLUSTERED] INDEX [name] ON [table] ([c1], [c2], ...), with
            /// the columns in index order. The index must have at least one column, since the first
            /// is read without a check.
            /// </summary>
            public static string CreateIndex(string tableName, ITableIndex index) {
                tableName = QuickBaseDatabase.SqlGenerator.GetQualifiedTableName(tableName);
                int i;
                System.Text.StringBuilder buffer = new System.Text.StringBuilder();
                buffer.Append("CREATE");
                if (index.IsUnique) {
                    buffer.Append(" UNIQUE");
                }
                if (index.IsClustered) {
                    buffer.Append(" CLUSTERED");
                }
                buffer.Append(" INDEX [");
                buffer.Append(index.Name);
                buffer.Append("] ON ");
                buffer.Append(tableName);
                buffer.Append(" (");
                buffer.Append("[");
                buffer.Append(index.Columns[0].Name);
                buffer.Append("]");
                for (i = 1; (i < index.Columns.Count); i = (i + 1)) {
                    buffer.Append(", ");
                    buffer.Append("[");
                    buffer.Append(index.Columns[i].Name);
                    buffer.Append("]");
                }
                buffer.Append(")");
                return buffer.ToString();
            }

            /// <summary>
            /// DELETE with no WHERE clause removes every row but keeps the table.
            /// </summary>
            public static string DeleteTableContent(string tableName) {
                tableName = QuickBaseDatabase.SqlGenerator.GetQualifiedTableName(tableName);
                return ("DELETE " + tableName);
            }

            /// <summary>
            /// Builds SELECT * with an AND of equality tests. columnNames and columnValues must
            /// both be null, which selects all rows, or have equal lengths; a null name or null
            /// value element throws, while DBNull is accepted and becomes IS NULL. Example:
            /// (["A","B"], [1, "x"]) gives SELECT * FROM [T] WHERE [A] = 1 AND [B] = N'x'.
            /// </summary>
            public static string SelectRows(string tableName, string[] columnNames, object[] columnValues, System.Globalization.CultureInfo culture) {
                if (((columnNames != null) && (columnValues == null)) 
                            || ((columnNames == null) && (columnValues != null))) {
                    throw new System.ArgumentException("Arguments \'columnNames\' and \'colunmValues\' must both be null or contain the same number" +
                            " of elements.");
                }
                if (((columnNames != null) 
                            && (columnNames.Length != columnValues.Length))) {
                    throw new System.ArgumentException("Arguments \'columnNames\' and \'colunmValues\' must both be null or contain the same number" +
                            " of elements.");
                }
                tableName = QuickBaseDatabase.SqlGenerator.GetQualifiedTableName(tableName);
                if ((columnNames == null)) {
                    return ("SELECT * FROM " + tableName);
                }
                // A single condition is returned directly; longer lists start with the first
                // condition in a StringBuilder and add the rest with AND.
                if ((columnNames.Length == 1)) {
                    if ((columnNames[0] == null)) {
                        throw new System.ArgumentException("Argument \'columnNames\' must not contain null elements.");
                    }
                    if ((columnValues[0] == null)) {
                        throw new System.ArgumentException("Argument \'columnValues\' must not contain null elements.");
                    }
                    return ("SELECT * FROM " 
                                + (tableName + (" WHERE " 
                                + EqualsToValue(columnNames[0], columnValues[0], culture))));
                }
                System.Text.StringBuilder buffer = new System.Text.StringBuilder();
                if ((columnNames[0] == null)) {
                    throw new System.ArgumentException("Argument \'columnNames\' must not contain null elements.");
                }
                if ((columnValues[0] == null)) {
                    throw new System.ArgumentException("Argument \'columnValues\' must not contain null elements.");
                }
                buffer.Append("SELECT * FROM " 
                            + (tableName + (" WHERE " 
                            + EqualsToValue(columnNames[0], columnValues[0], culture))));
                for (int i = 1; (i < columnNames.Length); i = (i + 1)) {
                    if ((columnNames[i] == null)) {
                        throw new System.ArgumentException("Argument \'columnNames\' must not contain null elements.");
                    }
                    if ((columnValues[i] == null)) {
                        throw new System.ArgumentException("Argument \'columnValues\' must not contain null elements.");
                    }
                    buffer.Append(" AND " + EqualsToValue(columnNames[i], columnValues[i], culture));

                }
                return buffer.ToString();
            }
            
            /// <summary>
            /// TOP 0 returns the column layout of the table with no rows.
            /// </summary>
            public static string AllColumnsNoRows(string tableName) {
                tableName = QuickBaseDatabase.SqlGenerator.GetQualifiedTableName(tableName);
                return ("SELECT TOP 0 * FROM " + tableName);
            }
            
            /// <summary>
            /// Builds DELETE with an AND of equality tests, under the same null and length rules as
            /// SelectRows. Unlike EqualsToValue, each value is written as an escaped N'...' string
            /// from ToString, and column names are used as given, without brackets. With both
            /// arrays null it deletes every row.
            /// </summary>
            public static string DeleteRowsAnd(string tableName, string[] columnNames, object[] columnValues) {
                if (((columnNames != null) && (columnValues == null)) 
                            || ((columnNames == null) && (columnValues != null))) {
                    throw new System.ArgumentException("Arguments \'columnNames\' and \'colunmValues\' must both be null or contain the same number" +
                            " of elements.");
                }
                if (((columnNames != null) 
                            && (columnNames.Length != columnValues.Length))) {
                    throw new System.ArgumentException("Arguments \'columnNames\' and \'colunmValues\' must both be null or contain the same number" +
                            " of elements.");
                }
                tableName = QuickBaseDatabase.SqlGenerator.GetQualifiedTableName(tableName);
                if ((columnNames == null)) {
                    return ("DELETE " + tableName);
                }
                if ((columnNames.Length == 1)) {
                    if ((columnNames[0] == null)) {
                        throw new System.ArgumentException("Argument \'columnNames\' must not contain null elements.");
                    }
                    if ((columnValues[0] == null)) {
                        throw new System.ArgumentException("Argument \'columnValues\' must not contain null elements.");
                    }
                    // Example: ("Id", 5) on table T gives DELETE [T] WHERE Id = N'5'.
                    return ("DELETE " 
                                + (tableName
                                + (" WHERE "
                                + (columnNames[0]
                                + (" = N\'"
                                + (EscapeLiteral(columnValues[0].ToString()) + "\'"))))));
                }
                System.Text.StringBuilder buffer = new System.Text.StringBuilder();
                if ((columnNames[0] == null)) {
                    throw new System.ArgumentException("Argument \'columnNames\' must not contain null elements.");
                }
                if ((columnValues[0] == null)) {
                    throw new System.ArgumentException("Argument \'columnValues\' must not contain null elements.");
                }
                buffer.Append("DELETE " 
                            + (tableName 
                            + (" WHERE " 
                            + (columnNames[0] 
                            + (" = N\'" 
                            + (EscapeLiteral(columnValues[0].ToString()) + "\'"))))));
                for (int i = 1; (i < columnNames.Length); i = (i + 1)) {
                    if ((columnNames[i] == null)) {
                        throw new System.ArgumentException("Argument \'columnNames\' must not contain null elements.");
                    }
                    if ((columnValues[i] == null)) {
                        throw new System.ArgumentException("Argument \'columnValues\' must not contain null elements.");
                    }
                    buffer.Append((" AND " 
                                    + (columnNames[i] 
                                    + (" = N\'" 
                                    + (EscapeLiteral(columnValues[i].ToString()) + "\'")))));
                }
                return buffer.ToString();
            }
            
            /// <summary>
            /// DROP TABLE removes the table itself, unlike DeleteTableContent, which only removes
            /// its rows.
            /// </summary>
            public static string DeleteTable(string tableName) {
                tableName = QuickBaseDatabase.SqlGenerator.GetQualifiedTableName(tableName);
                return ("DROP TABLE " + tableName);
            }
            
            /// <summary>
            /// Builds UPDATE ... SET ... with an optional WHERE. The column arrays must be
            /// non-null, non-empty and of equal length; a null or DBNull value sets that column to
            /// NULL, other values use EqualsToValue. Filters must be both null or both given, and
            /// their conditions are joined with OR. Example: setting A to 5 where B is "x" gives
            /// UPDATE [T] SET [A] = 5 WHERE [B] = N'x'.
            /// </summary>
            public static string UpdateTable(string tableName, string[] columnNames, object[] columnValues, string[] filterColumnNames, object[] filterColumnValues, System.Globalization.CultureInfo culture) {
                if ((columnNames == null)) {
                    throw new System.ArgumentNullException("columnNames");
                }
                if ((columnValues == null)) {
                    throw new System.ArgumentNullException("columnValues");
                }
                if ((columnNames.Length != columnValues.Length)) {
                    throw new System.ArgumentException("Arguments \'columnNames\' and \'columnValues\' must have the same number of elements.");
                }
                if ((columnNames.Length == 0)) {
                    throw new System.ArgumentException("Arguments \'columnNames\' and \'columnValues\' must not be empty.");
                }
                if (((filterColumnNames != null) && (filterColumnValues == null)) 
                            || ((filterColumnNames == null) && (filterColumnValues != null))) {
                    throw new System.ArgumentException("Arguments \'filterColumnNames\' and \'filterColumnNames\' must both be null or contain t" +
                            "he same number of elements.");
                }
                tableName = QuickBaseDatabase.SqlGenerator.GetQualifiedTableName(tableName);
                System.Text.StringBuilder buffer = new System.Text.StringBuilder();
                buffer.Append("UPDATE ");
                buffer.Append(tableName);
                buffer.Append(" SET ");
                if ((columnNames[0] == null)) {
                    throw new System.ArgumentException("Argument \'columnNames\' must not contain null elements.");
                }
                buffer.Append((((columnValues[0] == null) || (columnValues[0] == System.DBNull.Value)) ? ("[" + (columnNames[0].Replace("]", "]]") + "] = NULL")) : EqualsToValue(columnNames[0], columnValues[0], culture)));
                int i = 1;
                for (; (i < columnNames.Length); i = (i + 1)) {
                    if ((columnNames[i] == null)) {
                        throw new System.ArgumentException("Argument \'columnNames\' must not contain null elements.");
                    }
                    buffer.Append(", ");
                    buffer.Append((((columnValues[i] == null) || (columnValues[i] == System.DBNull.Value)) ? ("[" + (columnNames[i].Replace("]", "]]") + "] = NULL")) : EqualsToValue(columnNames[i], columnValues[i], culture)));
                }
                if ((filterColumnNames != null)) {
                    buffer.Append(" WHERE ");
                    if ((filterColumnNames[0] == null)) {
                        throw new System.ArgumentException("Argument \'filterColumnNames\' must not contain null elements.");
                    }
                    // A null or DBNull filter value becomes [c] IS NULL through EqualsToValue.
                    buffer.Append(EqualsToValue(filterColumnNames[0], filterColumnValues[0], culture));
                    i = 1;
                    for (; (i < filterColumnNames.Length); i = (i + 1)) {
                        buffer.Append(" OR ");
                        if ((filterColumnNames[i] == null)) {
                            throw new System.ArgumentException("Argument \'filterColumnNames\' must not contain null elements.");
                        }
                        buffer.Append(EqualsToValue(filterColumnNames[i], filterColumnValues[i], culture));
                    }
                }
                return buffer.ToString();
            }
            
            /// <summary>
            /// Builds a SELECT INDEXPROPERTY call; the bracketed table name goes into OBJECT_ID as
            /// an escaped literal, and the index and property names become N'...' literals. A null
            /// table or index name throws ArgumentNullException.
            /// </summary>
            public static string IndexProperty(string tableName, string indexName, string indexPropertyName) {
                if ((tableName == null)) {
                    throw new System.ArgumentNullException("tableName");
                }
                if ((indexName == null)) {
                    throw new System.ArgumentNullException("indexName");
                }
                tableName = QuickBaseDatabase.SqlGenerator.GetQualifiedTableName(tableName);
                System.Text.StringBuilder buffer = new System.Text.StringBuilder();
                buffer.Append("SELECT INDEXPROPERTY (OBJECT_ID(\'");
                buffer.Append(EscapeLiteral(tableName));
                buffer.Append("\'), N\'");
                buffer.Append(EscapeLiteral(indexName));
                buffer.Append("\', N\'");
                buffer.Append(EscapeLiteral(indexPropertyName));
                buffer.Append("\')");
                return buffer.ToString();
            }
            
            /// <summary>
            /// Builds an EXEC sp_helpindex call on the bracketed table name; a null name throws
            /// ArgumentNullException.
            /// </summary>
            public static string IndexNames(string tableName) {
                if ((tableName == null)) {
                    throw new System.ArgumentNullException("tableName");
                }
                tableName = QuickBaseDatabase.SqlGenerator.GetQualifiedTableName(tableName);
                System.Text.StringBuilder buffer = new System.Text.StringBuilder();
                buffer.Append("EXEC sp_helpindex ");
                buffer.Append(tableName);
                return buffer.ToString();
            }
            
            /// <summary>
            /// Builds a query over the system tables that lists the distinct column names of one
            /// index. The table name is matched raw against sysobjects.name, without brackets, and
            /// both names are escaped as N'...' literals. A null table or index name throws.
            /// </summary>
            public static string IndexColumns(string tableName, string indexName) {
                if ((tableName == null)) {
                    throw new System.ArgumentNullException("tableName");
                }
                if ((indexName == null)) {
                    throw new System.ArgumentNullException("indexName");
                }
                System.Text.StringBuilder buffer = new System.Text.StringBuilder();
                buffer.Append("SELECT distinct dbo.syscolumns.name AS ColumnName ");
                buffer.Append("FROM dbo.sysindexes INNER JOIN ");
                buffer.Append("dbo.sysindexkeys ON dbo.sysindexes.id = dbo.sysindexkeys.id AND ");
                buffer.Append("dbo.sysindexes.indid = dbo.sysindexkeys.indid INNER JOIN ");
                buffer.Append("dbo.sysobjects ON dbo.sysindexkeys.id = dbo.sysobjects.id INNER JOIN ");
                buffer.Append("dbo.syscolumns ON dbo.sysobjects.id = dbo.syscolumns.id AND ");
                buffer.Append("dbo.sysindexkeys.colid = dbo.syscolumns.colid ");
                buffer.Append("WHERE (dbo.sysindexes.name = N\'");
                buffer.Append(EscapeLiteral(indexName));
                buffer.Append("\'");
                buffer.Append(" AND dbo.sysobjects.name = N\'");
                buffer.Append(EscapeLiteral(tableName));
                buffer.Append("\')");
                return buffer.ToString();
            }
            
            /// <summary>
            /// Builds BULK INSERT [table] FROM 'file' with the given field and row terminators and
            /// DATAFILETYPE = 'widechar', so the file must be UTF-16 text as InsertSQL writes it.
            /// </summary>
            public static string BulkInsert(string tableName, string fileName, string fieldSeparator, string rowTerminator) {
                tableName = QuickBaseDatabase.SqlGenerator.GetQualifiedTableName(tableName);
                return
                    ("BULK INSERT " 
                    + (tableName
                    + (" FROM \'"
                    + (fileName
                    + ("\' WITH (FIELDTERMINATOR = \'"
                    + (fieldSeparator
                    + ("\', ROWTERMINATOR = \'"
                    + (rowTerminator + "\', DATAFILETYPE = \'widechar\')"))))))));
            }
            
            /// <summary>
            /// Queries INFORMATION_SCHEMA.TABLES for the names, types and schemas of the tables in
            /// one catalog, narrowed to a single table when tableName is not null. Its TABLE_NAME
            /// column is the one SelectAllTableNamesSQL reports.
            /// </summary>
            public static string TableSchema(string databaseName, string tableName) {
                string result = string.Empty;
                result =
                    "SELECT DISTINCT [TABLE_NAME], [TABLE_TYPE], [TABLE_SCHEMA] FROM " +
                    "INFORMATION_SCHEMA.TABLES WHERE [TABLE_CATALOG] = N'" + EscapeLiteral(databaseName) + "'";


                if (tableName != null)
                {
                    result = result + " AND [TABLE_NAME] = N'" + EscapeLiteral(tableName) + "'";
                }

                return result;
            }
        
            /// <summary>
            /// Queries INFORMATION_SCHEMA.COLUMNS for each column's name, type, length, precision
            /// and scale, with the same catalog and optional table filter as TableSchema.
            /// </summary>
            public static string ColumnSchema(string databaseName, string tableName) {
                string result = string.Empty;
                result =
                    "SELECT DISTINCT [TABLE_NAME], [TABLE_SCHEMA], [COLUMN_NAME], " +
                    "[DATA_TYPE], [CHARACTER_MAXIMUM_LENGTH], " +
                    "[NUMERIC_PRECISION], [NUMERIC_SCALE] " +
                    "FROM INFORMATION_SCHEMA.COLUMNS WHERE [TABLE_CATALOG] = N'" +
                    EscapeLiteral(databaseName) + "'";


                if (tableName != null)
                {
                    result = result + " AND [TABLE_NAME] = N'" + EscapeLiteral(tableName) + "'";
                }

                return result;
            }
        
            /// <summary>
            /// Lists each foreign-key column of the named table with its referenced table and
            /// column, joining sysforeignkeys with syscolumns twice: once for the referencing side
            /// and once for the referenced side.
            /// </summary>
            public static string PublicForeignKeys(string tableName) {
                System.Text.StringBuilder buffer = new System.Text.StringBuilder();
                buffer.Append("SELECT c1.[name] AS \'FKColumnName\', OBJECT_NAME(f.rkeyid) AS \'PKTable\'" +
                        ", c2.[name] AS \'PKColumnName\' FROM sysforeignkeys f " +
                        "INNER JOIN syscolumns c1 ON f.fkeyid = c1.[id] AND f.fkey = c1.colid INNER JOIN syscolumns " +
                        "c2 ON f.rkeyid = c2.[id] AND f.rkey = c2.colid ");
                buffer.Append("WHERE OBJECT_NAME(f.fkeyid) = N\'" + EscapeLiteral(tableName) + "\'");
                return buffer.ToString();
            }
            
            /// <summary>
            /// Returns the same three columns as PublicForeignKeys, built from sys.foreign_keys and
            /// sys.foreign_key_columns with COL_NAME and OBJECT_NAME.
            /// </summary>
            public static string PublicForeignKeys2(string tableName) {
                System.Text.StringBuilder buffer = new System.Text.StringBuilder();
                buffer.Append("SELECT COL_NAME(fc.parent_object_id, fc.parent_column_id) AS FKColumnN" +
                        "ame ,OBJECT_NAME (f.referenced_object_id) AS PKTable, COL_NAME(fc.referenced_object_id," +
                        " fc.referenced_column_id) AS PKColumnName FROM sys.foreign_keys AS f INNER JOIN sys.foreign_key" +
                        "_columns AS fc ON f.object_id = fc.constraint_object_id ");
                buffer.Append("WHERE OBJECT_NAME(f.parent_object_id) = N\'" + EscapeLiteral(tableName) + "\'");
                return buffer.ToString();
            }
            
            protected SqlGenerator() {
            }
        }
    }
}
