/*
 * Implements a storage database over an Abacus server reached through AbacusADO connections, whose
 * binding, host and port the constructor settles. Schema discovery runs two catalog queries, one
 * for tables and views and one for columns, and joins their rows on quoted schema name plus table
 * name. CreateTable and InsertTable prepend a "temp" column to the reader's schema and hand the
 * rows to GenerateCSV. GenerateCSV writes partition files under the repository's ImportedCSV
 * folder, bulk-loads each one and reports bad rows through the error callback. The nested
 * SqlGenerator builds the bracket-quoted SQL text, and the Cast methods convert values, flagging
 * truncation or failure.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Globalization;
using System.IO;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Branding;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.MetaDataConsumers;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Prism.Runtime.UAS.Providers;
using AbacusADO;
using RenneTia.Shared;
using RenneTia.Shared.WCF;
using RenneTia.Shared.Interfaces;
using RenneTia.Shared.Types;


namespace Prism.Libraries.QuestionComposition.Databases.Abacus
{
	/// <summary>
	/// This class implements the abstract methods of the base Database class
	/// </summary>
	[QueryRunner(typeof(TableWhereColumnPrereqQuery), typeof(TableWhereColumnPrereqQueryRunner))]
	[QueryRunner(typeof(SqlQuery), typeof(SqlQueryRunner))]
	public class AbacusDatabase : StorageDatabase, IAbacusDatabase
	{
		#region Constants
		/// <summary>
		/// Folder name under the repository folder that holds the partition files GenerateCSV
		/// writes; after a successful load the whole folder is deleted.
		/// </summary>
		public const string IMPORTED_CSV_FOLDER = "ImportedCSV";
		/// <summary>
		/// Base file name passed to GenerateCSV; it serves only as a pattern, since rows go to
		/// numbered partition files derived from it.
		/// </summary>
		public const string IMPORTED_CSV_BASE_FILE_NAME = IMPORTED_CSV_FOLDER + ".csv";

		// Providers
		public const string QUERY_PROVIDER_NAME = "AbacusSql";
		/// <summary>
		/// Returned by ProviderName and used by AbacusMetadataProvider to look up its metadata
		/// provider.
		/// </summary>
		public const string PROVIDER = "Abacus";

		// Schema info
		private const string SQL_TABLE_SCHEMA = "SELECT * from INFORMATION_SCHEMA.Tables WHERE (TABLE_TYPE = N'Base Table' OR TABLE_TYPE = N'Table')";
		private const string SCHEMA_TABLE_NAME_FIELD = "table_name";

		// Bulk insertion
		private const string BULK_INSERT_FIELD_SEPARATOR = "|";
		/// <summary>
		/// InsertSQL writes "|" between fields and "^" after each row, and BulkInsert receives the
		/// same two strings as FIELDTERMINATOR and ROWTERMINATOR, so the file and the statement
		/// agree; GenerateCSV reuses only the field separator, for its delimited record layout.
		/// </summary>
		private const string BULK_INSERT_ROW_TERMINATOR = "^";

		// Data types
		private const string PROPERTY_TABLETYPE = "TableType";

		// ROW and Index metric
		private const int TEXT_COLUMN_MAX_SIZE = 100;

		//Maximum number of bytes that can be be in a row
		private const int SQL_SERVER_MAX_ROW_SIZE = 8060;

		// The column size can`t be greater then the row size
		private const int SQL_SERVER_MAX_COL_SIZE = 8000;

		// Maximum number of bytes in a index key
		private const int SQL_SERVER_MAX_INDEX_SIZE = 900;

		// Index
		private const int MAX_COLUMNS_PER_INDEX = 16;

		// ROW and Index metric
		private const int MAX_ROW_SIZE = 7860;
		/// <summary>
		/// MaxColumnSize and MaxIndexSize report the SQL_SERVER_ constants above, which hold the
		/// same 8000 and 900.
		/// </summary>
		private const int MAX_COLUMN_SIZE = 8000;
		private const int MAX_INDEX_SIZE = 900;

		#endregion

		#region Connection info variables

		/// <summary>
		/// WCF binding chosen by the constructor, NetPipe for the local host and BasicTCP
		/// otherwise; GetPreparedConnection passes it to every new connection.
		/// </summary>
		private RenneTia.Shared.WCF.BindingType abacusConnectionType;

		#endregion
		#region data type size:

		/// <summary>
		/// Maps a decimal precision to a storage size in bytes in four ranges: precision 12 falls
		/// in 10–19 and gives 9. A precision outside 1–38, including 0, gives 0.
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
		/// Real sizes follow the float rules, so a real of precision 24 is 4 bytes.
		/// </summary>
		private int GetRealTypeDataSize(int precision)
		{
			return GetFloatDataSize(precision);
		}

		/// <summary>
		/// Precision 1–24 gives 4 bytes and 25–53 gives 8; anything else, such as 0 or 60, gives 0.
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

		/// <summary>
		/// Turns the rows of the SqlGenerator.TableSchema query into TableSchema objects that have
		/// no columns yet. It reads by position: 0 is the owner (schema) name, 1 the table name and
		/// 2 the table type, matching that query's column order.
		/// </summary>
		private List<TableSchema> GetBasicSchemas(IDataReader reader)
		{
			List<TableSchema> rawSchemas = new List<TableSchema>();

			while (reader.Read())
			{
				object tableNameObject = reader.GetValue(1);
				object tableTypeObject = reader.GetValue(2);

				// The owner is wrapped in double quotes, the same way AddColumnsToSchemas quotes
				// column 0 when it builds its lookup keys; a DBNull owner gives an empty name in
				// quotes.
				string name = '\"' + reader.GetValue(0).ToString() + '\"';

				// Rows without a table name are dropped, so the list can be shorter than the
				// number of rows read.
				if (tableNameObject != null && tableNameObject != DBNull.Value)
				{
					TableSchema currentTable = new TableSchema(ProviderName, DatabaseName, tableNameObject.ToString(), DateTime.MinValue, DateTime.MinValue, string.Empty, name);

					// Rows from the generated query carry 'TABLE' or 'VIEW' here; any non-string
					// value is recorded as "Unknown".
					if (tableTypeObject is string)
					{
						currentTable.Properties.Add(PROPERTY_TABLETYPE, tableTypeObject as string);
					}
					else
					{
						currentTable.Properties.Add(PROPERTY_TABLETYPE, "Unknown");
					}

					rawSchemas.Add(currentTable);
				}
			}

			return rawSchemas;
		}

		/// <summary>
		/// Reads the rows of the ColumnSchema query and appends a DataColumn to the matching
		/// schema, updating the given list in place. Columns are read by position: 0 schema, 1
		/// table, 2 column name, 3 type name, 4 length, 5 precision, 6 scale.
		/// </summary>
		private void AddColumnsToSchemas(List<TableSchema> schemas, IDataReader reader)
		{
			// Lookup from schema name plus table name to schema; two schemas with the same key
			// make Add throw ArgumentException.
			Dictionary<string, TableSchema> dict = new Dictionary<string, TableSchema>(schemas.Count);

			for (int i = 0; i < schemas.Count; ++i)
			{
				TableSchema currentSchema = schemas[i];
				string currentKey = currentSchema.TableName;
				if (currentSchema.SchemaName != null)
				{
					currentKey = currentSchema.SchemaName + currentSchema.TableName;
				}

				dict.Add(currentKey, currentSchema);
			}

			while (reader.Read())
			{
				object tableName = reader.GetValue(1);
				// Quoted as in GetBasicSchemas, so a row for table orders in schema sales gets the
				// key "\"sales\"orders", which matches a schema whose SchemaName is "\"sales\""
				// and TableName is orders.
				object schemaName = '\"' + reader.GetValue(0).ToString() + '\"';

				if (tableName != null && tableName != DBNull.Value && tableName is string)
				{
					string tn = tableName as string;
					string sn = schemaName as string;
					string key;
					if (sn == null)
					{
						key = tn;
					}
					else
					{
						key = sn + tn;
					}

					TableSchema table;
					// Column rows for tables that are not in the list are skipped.
					if (dict.TryGetValue(key, out table))
					{
						string name = (string)reader.GetValue(2);
						string typeName = (string)reader.GetValue(3);

						// The catalog type name is mapped to a SqlDbType, which then decides below
						// how the size is derived.
						SqlDbType currentDataType = SqlDbTypeMapper.FromMonetSqlDbTypeName(typeName);


						object dataLengthObject = reader.GetValue(4);
						object dataPrecisionObject = reader.GetValue(5);
						object dataScaleObject = reader.GetValue(6);

						// Now get to work
						DataColumn column = new DataColumn(name, name, currentDataType, 0);

						// Text columns take their size straight from the length column.
						if (column.IsText)
						{
							column.DataSize = Convert.ToInt32(dataLengthObject);
						}
						else
						{
							// Precision and scale are set only when the reader returns them boxed
							// as byte and int respectively; other boxed types leave the column's
							// defaults in place.
							if (dataPrecisionObject is byte)
							{
								column.NumericPrecision = (byte)dataPrecisionObject;
							}

							if (dataScaleObject is int)
							{
								column.NumericScale = (int)dataScaleObject;
							}

							// Float, real and decimal sizes come from precision rather than
							// length: a Decimal of precision 18 gets 9 bytes and a Float of
							// precision 53 gets 8.
							if (currentDataType == SqlDbType.Float)
							{
								column.DataSize = this.GetFloatDataSize(column.NumericPrecision);
							}
							else if (currentDataType == SqlDbType.Real)
							{
								column.DataSize = this.GetRealTypeDataSize(column.NumericPrecision);
							}
							else if (currentDataType == SqlDbType.Decimal)
							{
								column.DataSize = this.GetDecimalDataSize(column.NumericPrecision);
							}
							else
							{
								// Every other type takes its size from the length column, which
								// the generated query fills from TYPE_DIGITS, the same source as
								// the precision.
								column.DataSize = Convert.ToInt32(dataLengthObject);
							}
						}

						table.DataColumns.Add(column);
					}
				}
			}
		}

		/// <summary>
		/// Reports whether a file with the given name exists in the application folder; it checks
		/// only that the file exists.
		/// </summary>
		private bool IsOracleDllInstalled(string dll)
		{
			string appDir = CommonConstants.ApplicationPath;
			string dllFullName = Path.Combine(appDir.ToString(), dll);
			if (!File.Exists(dllFullName))
			{
				return false;
			}
			return true;
		}
		#region Public methods and properties

		#region Connection handling

		/// <summary>
		/// Tests if an actual connection can be established. 
		/// If all is fine, returns move without throwing and exceptions; otherwise throws appropriate kind of exception.
		/// </summary>
		public override void TestConnection()
		{
			// Only call Ping if we have a proper connection, otherwise throw exception
			AbacusADO.AbacusConnection abacusConnection = connection as AbacusADO.AbacusConnection;
			// A connection of another type, or one with no client, counts as disconnected and
			// raises DisconnectedDatabaseException before any network call.
			if (abacusConnection == null || abacusConnection.abacusClient == null)
			{
				throw new DisconnectedDatabaseException(BrandStringFormatter.Convert("The data source isn't connected with it's target {0} server", Prism.Runtime.Common.Resources.Branding.Brand.Brand_rennetia));
			}
			// Ping reaches the server; any exception it raises propagates to the caller as the
			// failure report.
			abacusConnection.abacusClient.Ping();
		}

		/// <summary>
		/// Returns a completely configured underlying provider-specific connection object.
		/// </summary>
		/// <returns>A fresh underlying provider-specific connection object.</returns>
		public override IDbConnection GetPreparedConnection()
		{
			// Each call builds a new connection from the binding type, host, port and credentials
			// the constructor stored, with an ECube for the current database name.
			return new AbacusADO.AbacusConnection(abacusConnectionType, serverName, port, userName, password, new ECube(this.DatabaseName));
		}
		#endregion


		/// <summary>
		/// Returns a scripter adapted for the specific provider with which the DB object is working.
		/// </summary>
		/// <returns>A scripter adapted for the specific provider with which the DB object is working.</returns>
		public override ISqlScripter GetSqlScripter()
		{
			return new Translation.AbacusScriptGenerator();
		}

		/// <summary>
		/// Returns an instance of the Table class representing the table and its contents
		/// </summary>
		public override Table GetRawTable(string tableName)
		{
			// The schema is read first, so the returned table carries column metadata; the rows
			// are then read with a plain SELECT * and copied value by value.
			TableSchema schema = GetRawTableSchema(tableName);
			Table rawTable = new Table(schema);

			IDbConnection connection = GetOpenConnection();
			IDbCommand connectionCommand = connection.CreateCommand();

			// With null filter arrays SelectRows returns SELECT * FROM the bracket-quoted name.
			connectionCommand.CommandText = AbacusDatabase.SqlGenerator.SelectRows(tableName, null, null, culture);
			using (IDataReader reader = connectionCommand.ExecuteReader())
			{
				while (reader.Read())
				{
					object[] values = new object[reader.FieldCount];
					reader.GetValues(values);

					rawTable.DataRows.Add(values);
				}
			}
			return rawTable;
		}

		/// <summary>
		/// Returns a TableSchema object that describes the raw table with the given name.
		/// </summary>
		/// <param name="tableName">The name of the table in the database which is to be queried.</param>
		protected override TableSchema GetRawTableSchema(string tableName)
		{
			// Runs the table query and then the column query on the existing connection field and
			// returns the first schema found. The table query unions tables and views; if no
			// object of that name exists in the database's schema, the list is empty and
			// rawSchemas[0] throws ArgumentOutOfRangeException.
			if (tableName == null)
			{
				throw new ArgumentNullException("tableName");
			}

			// Uses the shared connection field as it is, whereas GetAllRawTables calls
			// GetOpenConnection.
			IDbConnection newConnection = this.connection;

			string tableSchema = AbacusDatabase.SqlGenerator.TableSchema(databaseName, tableName);
			IDbCommand c = newConnection.CreateCommand();
			c.CommandText = tableSchema;
			IDataReader r = c.ExecuteReader();
			List<TableSchema> rawSchemas = GetBasicSchemas(r);
			c.Dispose();
			r.Dispose();

			// The column query must follow the table query, because AddColumnsToSchemas fills only
			// schemas that GetBasicSchemas already created.
			string columnSchemas = AbacusDatabase.SqlGenerator.ColumnSchema(databaseName, tableName);
			c = newConnection.CreateCommand();
			c.CommandText = columnSchemas;
			r = c.ExecuteReader();
			AddColumnsToSchemas(rawSchemas, r);
			c.Dispose();
			r.Dispose();

			return rawSchemas[0];
		}

		/// <summary>
		/// Gets a TableSchema object for the given table by its name, without any reference to the target database.
		/// </summary>
		/// <param name="tableName">The name of the table whose schema is desired.</param>
		/// <returns>The desired table's schema.</returns>
		protected override TableSchema GetTableSchema2(string tableName)
		{
			// Same two-query lookup as GetRawTableSchema, with the same result when no table
			// matches.
			if (tableName == null)
			{
				throw new ArgumentNullException("tableName");
			}

			IDbConnection newConnection = this.connection;

			string tableSchema = AbacusDatabase.SqlGenerator.TableSchema(databaseName, tableName);
			IDbCommand c = newConnection.CreateCommand();
			c.CommandText = tableSchema;
			IDataReader r = c.ExecuteReader();
			List<TableSchema> rawSchemas = GetBasicSchemas(r);
			c.Dispose();
			r.Dispose();

			string columnSchemas = AbacusDatabase.SqlGenerator.ColumnSchema(databaseName, tableName);
			c = newConnection.CreateCommand();
			c.CommandText = columnSchemas;
			r = c.ExecuteReader();
			AddColumnsToSchemas(rawSchemas, r);
			c.Dispose();
			r.Dispose();

			return rawSchemas[0];
		}

		/// <summary>
		/// Returns all raw table schemas that are found in the database.
		/// </summary>
		protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
		{
			// Lists every table and view in the schema named after the database; without
			// fetchColumns the schemas come back with no columns.
			IDbConnection newConnection = this.GetOpenConnection();

			// A null table name leaves the name filter out of both halves of the UNION.
			string tableSchema = AbacusDatabase.SqlGenerator.TableSchema(databaseName, null);
			IDbCommand c = newConnection.CreateCommand();
			c.CommandText = tableSchema;
			IDataReader r = c.ExecuteReader();
			List<TableSchema> rawSchemas = GetBasicSchemas(r);
			c.Dispose();
			r.Dispose();

			if (fetchColumns)
			{
				string columnSchemas = AbacusDatabase.SqlGenerator.ColumnSchema(databaseName, null);
				c = newConnection.CreateCommand();
				c.CommandText = columnSchemas;
				r = c.ExecuteReader();
				this.AddColumnsToSchemas(rawSchemas, r);
				c.Dispose();
				r.Dispose();
			}

			return rawSchemas;
		}

		/// <summary>
		/// Gets the name of the query provider associated with the data source type of this instance.
		/// </summary>
		/// <remarks>
		/// Derived classes must override this property and return a valid provider name.
		/// </remarks>
		protected override string QueryProviderName { get { return QUERY_PROVIDER_NAME; } }

		/// <summary>
		/// The source is reported as relational rather than OLAP, and each instance stays out of
		/// the global connection pool.
		/// </summary>
		protected override bool IsOlap { get { return false; } }

		protected override bool UseGlobalConnectionPool
		{
			get { return false; }
		}

		/// <summary>
		/// Converts to long. Null and DBNull succeed with newValue left at long.MinValue.
		/// Whole-number types convert exactly. Convert.ToInt64 rounds doubles and decimals to the
		/// nearest value, with halves going to even, and Truncated is added when there was a
		/// fraction: 2.5 gives 2 with Success | Truncated, and 3.0 gives 3 with Success. Strings
		/// must parse as long, and other types fail. Values beyond the long range make Convert
		/// throw OverflowException.
		/// </summary>
		protected override DataTypeCastResult CastToBigInt(object value, out long newValue)
		{
			newValue = Int64.MinValue;

			if (value == null || value == DBNull.Value)
				return DataTypeCastResult.Success;

			if (value is long)
			{
				newValue = (long)value;
				return DataTypeCastResult.Success;
			}
			if (value is int)
			{
				newValue = Convert.ToInt64((int)value);
				return DataTypeCastResult.Success;
			}
			if (value is short)
			{
				newValue = Convert.ToInt64((short)value);
				return DataTypeCastResult.Success;
			}
			if (value is double)
			{
				double val = (double)value;
				newValue = Convert.ToInt64(val);
				// The fraction test looks at the original value, so 7.9 becomes 8 and still
				// reports Truncated.
				if (val - Math.Floor(val) == 0)
				{
					return DataTypeCastResult.Success;
				}
				else
				{
					return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
				}
			}
			if (value is decimal)
			{
				decimal val = (decimal)value;
				newValue = Convert.ToInt64(val);
				if (val - Math.Floor(val) == 0)
				{
					return DataTypeCastResult.Success;
				}
				else
				{
					return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
				}
			}
			// long.TryParse uses the current culture and integer style, so "1,000" or "12.0" fail
			// instead of being truncated.
			if (value is string)
			{
				long result;
				if (long.TryParse(value.ToString(), out result))
				{
					newValue = result;
					return DataTypeCastResult.Success;
				}
				else
				{
					return DataTypeCastResult.Failure;
				}
			}
			return DataTypeCastResult.Failure;
		}

		/// <summary>
		/// Converts to an int boxed in newValue; null and DBNull succeed with newValue null. Every
		/// long, short, double and decimal input is flagged Truncated even when it fits exactly, so
		/// a short 5 gives 5 with Success | Truncated, while int values and parsable strings
		/// succeed plainly. Convert.ToInt32 rounds halves to even and throws OverflowException
		/// outside the int range, for example for a long of 3000000000.
		/// </summary>
		protected override DataTypeCastResult CastToInt(object value, out object newValue)
		{
			newValue = null;

			if (value == null || value == DBNull.Value)
				return DataTypeCastResult.Success;

			if (value is int)
			{
				newValue = value;
				return DataTypeCastResult.Success;
			}
			if (value is long)
			{
				newValue = Convert.ToInt32((long)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			}
			if (value is short)
			{
				newValue = Convert.ToInt32((short)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			}
			if (value is double)
			{
				newValue = Convert.ToInt32((double)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			}
			if (value is decimal)
			{
				newValue = Convert.ToInt32((decimal)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			}
			if (value is string)
			{
				int result;
				if (int.TryParse(value.ToString(), out result))
				{
					newValue = result;
					return DataTypeCastResult.Success;
				}
				else
				{
					return DataTypeCastResult.Failure;
				}
			}
			return DataTypeCastResult.Failure;
		}

		/// <summary>
		/// Same scheme as CastToInt, but for short: only short inputs and strings that parse as
		/// short succeed without Truncated, and values outside -32768..32767 make Convert.ToInt16
		/// throw OverflowException.
		/// </summary>
		protected override DataTypeCastResult CastToSmallInt(object value, out object newValue)
		{
			newValue = null;

			if (value == null || value == DBNull.Value)
				return DataTypeCastResult.Success;

			if (value is short)
			{
				newValue = value;
				return DataTypeCastResult.Success;
			}
			if (value is long)
			{
				newValue = Convert.ToInt16((long)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			}
			if (value is int)
			{
				newValue = Convert.ToInt16((int)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			}
			if (value is double)
			{
				newValue = Convert.ToInt16((double)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			}
			if (value is decimal)
			{
				newValue = Convert.ToInt16((decimal)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			}
			if (value is string)
			{
				short result;
				if (short.TryParse(value.ToString(), out result))
				{
					newValue = result;
					return DataTypeCastResult.Success;
				}
				else
				{
					return DataTypeCastResult.Failure;
				}
			}
			return DataTypeCastResult.Failure;
		}

		/// <summary>
		/// Converts to decimal; null and DBNull succeed with 0. Integer and double inputs succeed
		/// without a Truncated flag, although Convert.ToDecimal keeps at most 15 significant digits
		/// of a double and throws OverflowException for NaN, infinity or values beyond the decimal
		/// range.
		/// </summary>
		protected override DataTypeCastResult CastToDecimal(object value, out decimal newValue)
		{
			newValue = 0;

			if (value == null || value == DBNull.Value)
				return DataTypeCastResult.Success;

			if (value is decimal)
			{
				newValue = (decimal)value;
				return DataTypeCastResult.Success;
			}
			if (value is long)
			{
				newValue = Convert.ToDecimal((long)value);
				return DataTypeCastResult.Success;
			}
			if (value is int)
			{
				newValue = Convert.ToDecimal((int)value);
				return DataTypeCastResult.Success;
			}
			if (value is short)
			{
				newValue = Convert.ToDecimal((short)value);
				return DataTypeCastResult.Success;
			}
			if (value is double)
			{
				newValue = Convert.ToDecimal((double)value);
				return DataTypeCastResult.Success;
			}
			if (value is string)
			{
				decimal result;
				// decimal.TryParse uses the current culture, so the thread's decimal separator
				// decides whether a text such as "1,5" parses.
				if (decimal.TryParse(value as string, out result))
				{
					newValue = result;
					return DataTypeCastResult.Success;
				}
				else
				{
					return DataTypeCastResult.Failure;
				}
			}
			return DataTypeCastResult.Failure;
		}

		/// <summary>
		/// Never fails: null and DBNull give null, and any other value, strings included, becomes
		/// its ToString() text.
		/// </summary>
		protected override DataTypeCastResult CastToNChar(object value, out string newValue)
		{
			newValue = null;

			if (value == null || value == DBNull.Value)
				return DataTypeCastResult.Success;

			if (value is string)
			{
				newValue = value.ToString();
				return DataTypeCastResult.Success;
			}

			// All other types can be converted to string
			newValue = value.ToString();
			return DataTypeCastResult.Success;
		}
		/// <summary>
		/// Accepts only values already boxed as DateTime; strings and every other type fail
		/// whatever the culture, and null and DBNull succeed with DateTime.MinValue.
		/// </summary>
		protected override DataTypeCastResult CastToDateTime(object value, System.Globalization.CultureInfo culture, out DateTime newValue)
		{
			newValue = DateTime.MinValue;
			if (value == null || value == DBNull.Value)
				return DataTypeCastResult.Success;
			if (culture == null)
				culture = System.Globalization.CultureInfo.CurrentCulture;
			if (value is DateTime)
			{
				newValue = (DateTime)value;
				return DataTypeCastResult.Success;
			}
			return DataTypeCastResult.Failure;
		}


		/// <summary>
		/// Rank, running aggregation and conditional aggregation are all reported as supported to
		/// the query translation.
		/// </summary>
		protected override bool SupportsSqlRankFunction
		{
			get { return true; }
		}

		protected override bool SupportsSqlRunningAggregationFunction
		{
			get { return true; }
		}

		protected override bool SupportsSqlConditionalAggregation
		{
			get { return true; }
		}

		#region Internal members
		/// <summary>
		/// Each call builds a new metadata provider bound to this database.
		/// </summary>
		internal override IMetadataProvider GetMetadataProvider()
		{
			return new AbacusMetadataProvider(this);
		}

		/// <summary>
		/// A shared single exception provider instance serves every database.
		/// </summary>
		internal override IExceptionProvider GetExceptionProvider()
		{
			return AbacusExceptionProvider.Instance;
		}

		protected override string TranslateUalQuery(Prism.Libraries.QuestionComposition.Data.Query query, ITranslationData tData)
		{
			// The flag is set on the caller's translation data before the base translation reads
			// it, and it stays set on that object afterwards.
			tData.SimpleMeasureArithmeticInNestedFormulas = true;
			return base.TranslateUalQuery(query, tData);
		}
		#endregion

		#region Protected members
		/// <summary>
		/// Writes every row of the table to a new temporary file and returns a single BULK INSERT
		/// statement that loads it. Fields are separated by "|" and rows end with "^"; the file is
		/// UTF-16, which matches the statement's widechar file type.
		/// </summary>
		protected override List<string> InsertSQL(string tableName, ITable table)
		{
			// Resets the row cursor so the loop starts at the first row even if the rows were
			// enumerated before.
			table.DataRows.Reset();

			string filename = Path.GetTempFileName();
			StreamWriter writer = new StreamWriter(filename, false, System.Text.Encoding.Unicode);



			while (table.DataRows.MoveNext())
			{
				IDataRow row = table.DataRows.CurrentRow;
				string separator = String.Empty;

				for (int i = 0; i < table.DataColumns.Count; i++)
				{
					writer.Write(separator);

					// Error items, DBNull and null are all written as DBNull.Value, whose text is
					// an empty string, so they become empty fields.
					if (row[i] is ErroneousRowItem || row[i] == DBNull.Value || row[i] == null)
					{
						writer.Write(DBNull.Value);
					}
					else
					{
						if (row[i] is DateTime)
						{
							DateTime date = (DateTime)row[i];
							// Years before 1900 are moved to 1900 with the same month, day and
							// time. For example, 1850-03-04 becomes 1900-03-04. February 29 becomes
							// February 28, because 1900 is not a leap year.
							date = Helpers.RaiseTo1900(date);
							// Dates use the en-US culture held in the culture field, the same
							// culture that SelectRows and UpdateTable receive.
							writer.Write(date.ToString(this.culture));
						}
						else if (row[i] is decimal)
						{
							decimal number = (decimal)row[i];
							// Decimals are written with exactly the column's scale: with
							// NumericScale 2, 3.14159 becomes "3.14" and 5 becomes "5.00". The
							// decimal separator comes from the current culture.
							writer.Write(number.ToString("F" + table.DataColumns[i].NumericScale));
						}
						else if (row[i] != null)
						{
							string item = row[i].ToString();
							writer.Write(item);
						}
					}
					// The separator is empty before the first field and "|" before each later one,
					// so a row with values a, b and c is written as "a|b|c^".
					separator = BULK_INSERT_FIELD_SEPARATOR;
				}
				writer.Write(BULK_INSERT_ROW_TERMINATOR);
			}
			writer.Flush();
			writer.Close();

			// Only the statement is returned; the file is loaded when the caller runs it, and it
			// stays on disk here.
			return new List<string>(new string[] { AbacusDatabase.SqlGenerator.BulkInsert(tableName, filename, BULK_INSERT_FIELD_SEPARATOR, BULK_INSERT_ROW_TERMINATOR) });
		}

		/// <summary>
		/// Returns one CREATE TABLE statement built from the table's columns.
		/// </summary>
		protected override List<string> CreateTableSQL(string tableName, ITable table)
		{
			// NOTE: Several SQL commands may be returned if we do this through the CREATE clause
			//       but we should do this with the options on CREATE TABLE if provider allows so
			return new List<string>(new string[] { AbacusDatabase.SqlGenerator.CreateTable(tableName, table.DataColumns) });
		}

		/// <summary>
		/// One CREATE INDEX statement per index, in dictionary order; an empty dictionary yields an
		/// empty list.
		/// </summary>
		protected override List<string> CreateIndexSQL(string tableName, ITableIndexDictionary indexes)
		{
			List<string> query = new List<string>();

			for (int i = 0; i < indexes.Count; i++)
			{
				query.Add(AbacusDatabase.SqlGenerator.CreateIndex(tableName, indexes[i]));
			}

			return query;
		}

		protected override List<string> DropTableSQL(string tableName)
		{
			return new List<string>(new string[] { AbacusDatabase.SqlGenerator.DeleteTable(tableName) });
		}

		protected override List<string> DeleteAllRowsSQL(string tableName)
		{
			return new List<string>(new string[] { AbacusDatabase.SqlGenerator.DeleteTableContent(tableName) });
		}

		/// <summary>
		/// Wraps the single column and value into one-element arrays; DeleteRowsAnd rejects a null
		/// value with ArgumentException.
		/// </summary>
		protected override List<string> DeleteRowsByColumnValueSQL(string tableName, string columnName, object columnValue)
		{
			string[] columnNames = new[] { columnName };
			object[] columnValues = new[] { columnValue };
			return new List<string>(new string[] { AbacusDatabase.SqlGenerator.DeleteRowsAnd(tableName, columnNames, columnValues) });
		}

		/// <summary>
		/// Builds one UPDATE that sets a single column where a single filter column matches; a null
		/// new value becomes "= NULL", and a DBNull filter value becomes an IS NULL test.
		/// </summary>
		protected override List<string> UpdateRowsByColumnValueSQL(string tableName, string columnName, object columnValue, string filterColumnName, object filterColumnValue)
		{
			string[] columnNames = new[] { columnName };
			object[] columnValues = new[] { columnValue };
			string[] filterColumnNames = new[] { filterColumnName };
			object[] filterColumnValues = new[] { filterColumnValue };
			return new List<string>(new string[] { AbacusDatabase.SqlGenerator.UpdateTable(tableName, columnNames, columnValues, filterColumnNames, filterColumnValues, culture) });
		}

		/// <summary>
		/// The filter value must not be null, or SelectRows throws ArgumentException; DBNull yields
		/// an IS NULL test.
		/// </summary>
		protected override string SelectRowsByColumnValueSQL(string tableName, string filterColumnName, object filterColumnValue)
		{
			string[] filterColumnNames = new[] { filterColumnName };
			object[] filterColumnValues = new[] { filterColumnValue };
			return AbacusDatabase.SqlGenerator.SelectRows(tableName, filterColumnNames, filterColumnValues, culture);
		}

		protected override string SelectAllRowsSQL(string tableName)
		{
			return AbacusDatabase.SqlGenerator.SelectRows(tableName, null, null, culture);
		}

		protected override string SelectAllTableNamesSQL(string database, out string tableColumnName)
		{
			// TABLE_NAME is the alias that the TableSchema query gives the table name column, so
			// callers read names by that column.
			tableColumnName = "TABLE_NAME";
			return AbacusDatabase.SqlGenerator.TableSchema(database, null);
		}
		// Statistics to be returned as an out paramenter
		public override bool CreateTable(string tableName, IDbReader tableReader, InsertTableCallback errorCallback, out DBStatistics dbStatistics)
		{
			// Creates the table from the reader's schema and then loads the reader's rows through
			// GenerateCSV with 200000-row partitions and empty rows skipped. On an exception
			// during loading it drops the table and rethrows. It returns false when the error
			// callback chose Cancel or Retry; the table then remains with every partition already
			// loaded.
			if (tableName == null)
			{
				throw new ArgumentNullException("tableName");
			}
			if (tableReader == null)
			{
				throw new ArgumentNullException("tableReader");
			}

			dbStatistics = new DBStatistics();

			ISqlScripter scripter = this.GetSqlScripter();

			// Workaround the numeric fields with precision above 6 not promoting to float
			((TableSchema)tableReader.TableSchema).DataColumns.Insert(0, new DataColumn("temp", "temp", SqlDbType.NVarChar, 5));
			// Create table
			SqlCreateTable createTable = new SqlCreateTable(tableName, tableReader.TableSchema);
			// The table is created from the schema after the "temp" column was inserted, so the
			// new table starts with that column, and the reader's schema keeps it after the call.
			this.ExecuteNonQueryTransaction(scripter.GenerateScript(createTable));
			dbStatistics.CreationTime = DateTime.Now;

			// Clone is a deep clone
			dbStatistics.TableSchema = (tableReader.TableSchema).Clone();
			// The clone is renamed to the target table; the reader's own schema keeps its name.
			dbStatistics.TableSchema.TableName = tableName;

			try
			{
				DBStatistics insertDBStatistics;
				// Generate CSV file and use bulk insert
				bool retVal = GenerateCSV(ImportedCsvFullName, tableName, tableReader, errorCallback, 200000, false, out insertDBStatistics);
				// Only the row count is taken from the insertion statistics; CreationTime and
				// TableSchema come from the steps above.
				dbStatistics.NumberOfRows = insertDBStatistics.NumberOfRows;

				return retVal;
			}
			catch (Exception ex)
			{
				// Cleanup drops the table only if it exists, and then the original exception is
				// rethrown.
				if (this.TableExists(tableName))
				{
					this.DeleteTable(tableName);
				}
				throw ex;
			}
		}
		/// <summary>
		/// Inserts rows of data into an existing table.
		/// In the background, rows are buffered and bulk-inserted optimally.
		/// </summary>
		/// <param name="tableName">The name of the table in the database where data must go.</param>
		/// <param name="tableReader">An IDbReader object containing the data to be inserted and to indicate the naming and column ordering of the data.</param>
		/// <param name="errorCallback">An InsertTableCallback delegate to be called for each error (row not satisfying the database's data type requirements).</param>
		/// <param name="dbStatistics">A DBStatistics object containing some statistical information about the result of the table creation.</param>
		/// <returns>Returns an updated DBStatistics object containing statistical data about the result of the call.</returns>
		public override bool InsertTable(string tableName, IDbReader tableReader, InsertTableCallback errorCallback, bool insertEmptyRows, out DBStatistics dbStatistics)
		{
			// A schema that CreateTable already used carries the "temp" column; it is added only once.
			if (!tableReader.TableSchema.DataColumns.Contains("temp"))
				((TableSchema)tableReader.TableSchema).DataColumns.Insert(0, new DataColumn("temp", "temp", SqlDbType.NVarChar, 5));
			// Loads into an existing table with the same 200000-row partitions and the same file
			// location as CreateTable, passing false for empty rows.
			return GenerateCSV(ImportedCsvFullName, tableName, tableReader, errorCallback, 200000, false, out dbStatistics);
		}
		/// <summary>
		/// Streams the reader's rows into numbered partition files beside fileName and bulk-loads
		/// each file into tableName as it fills. Values are converted by column type and written as
		/// text; a row with any failed conversion is kept aside and not written. After the last
		/// partition, all conversion errors go to errorCallback in one call. Then it returns false
		/// if the first error's behaviour is Cancel or Retry, and otherwise deletes the import
		/// folder and returns true. errorCallback must be non-null whenever some row fails.
		/// </summary>
		private bool GenerateCSV(string fileName, string tableName, IDbReader tableReader, InsertTableCallback errorCallback, int bufferSize, bool insertEmptyRows, out DBStatistics dbStatistics)
		{
			dbStatistics = new DBStatistics();
			int rowCount = tableReader.RowCount;

			ISqlScripter scripter = this.GetSqlScripter();
			// en-GB fixes the text of the dates written below, whatever the machine's culture.
			CultureInfo commonCulture = new CultureInfo("en-GB");

			// The delimited schema turns the table schema into a FileHelpers record type; one
			// instance of it is reused for every row, and its public fields are filled by
			// reflection.
			ICSVSchema csvSchema = new DelimitedCSVSchema(tableReader.TableSchema, BULK_INSERT_FIELD_SEPARATOR);
			Type csvHelperType = csvSchema.RecordType();
			object csvHelper = Activator.CreateInstance(csvHelperType);
			List<System.Reflection.FieldInfo> csvHelperFields = new List<System.Reflection.FieldInfo>(tableReader.TableSchema.DataColumns.Count);
			csvHelperFields.AddRange(csvHelperType.GetFields());

			// Extract the directory from the file name. This way it can switch from csv full name to folder fullname
			FileInfo fInfo = new FileInfo(fileName);

			int partitionIndex = 0;
			// The partition index goes before the extension: for ImportedCSV.csv the first file is
			// ImportedCSV0.csv and the next ImportedCSV1.csv.
			string partitionFileName = fInfo.Name.Replace(fInfo.Extension, "") + partitionIndex.ToString() + fInfo.Extension;
			string folderName = fInfo.DirectoryName;
			// The folder is created when missing, so that BeginWriteFile can open the first
			// partition.
			if (!fInfo.Directory.Exists)
			{
				fInfo.Directory.Create();
			}
			FileInfo pFileInfo = new FileInfo(Path.Combine(folderName, partitionFileName));

			// Partition files are written as UTF-8, one record per row.
			FileHelpers.FileHelperAsyncEngine interopRecordAsyncEngine = new FileHelpers.FileHelperAsyncEngine(csvHelperType, System.Text.Encoding.UTF8);
			interopRecordAsyncEngine.BeginWriteFile(pFileInfo.FullName);

			// Rows with any failed conversion collect here until all partitions are loaded.
			List<IDataRow> faultyRowsBuffer = new List<IDataRow>();
			SqlCreateTableDump bulkInsert = null;
			// crt counts every row read, and partitionCrt counts the rows read since the current
			// partition began; both include faulty and skipped rows.
			int crt = 0;
			int partitionCrt = 0;

			while (tableReader.Read())
			{
				// Create a new data row
				object[] rowItems = new object[tableReader.TableSchema.DataColumns.Count];
				// Field 0 is the "temp" NVarChar(5) column that CreateTable and InsertTable put first
				// in the schema, so it is filled with a constant and the column loop below starts
				// at 1. Schema columns and record fields must therefore stay aligned: field j maps
				// to DataColumns[j].
				csvHelperFields[0].SetValue(csvHelper, "a");

				// Declare some temp variables
				bool rowFinished = false;

				// Iterate through all simple columns
				for (int j = 1; j < csvHelperFields.Count; j++)
				{
					IDataColumn column = tableReader.TableSchema.DataColumns[j];
					string toType = null;
					object original = null;

					try
					{
						// original keeps the raw value for the error message built in the catch.
						original = tableReader.GetValue(j);
						if (tableReader.IsNull(j))
						{
							// Nulls are written as a fixed marker string in both the row items and
							// the record, not as an empty field.
							rowItems[j] = "A56A9FC261A143a48F6019F602ABF409";
							csvHelperFields[j].SetValue(csvHelper, "A56A9FC261A143a48F6019F602ABF409");
						}
						else if (column.IsDateTime)
						{
							try
							{
								rowItems[j] = tableReader.GetDateTime(j, tableReader.TableSchema.Culture);
								// Dates are read with the schema's culture and written in the
								// sortable "u" pattern, yyyy-MM-dd HH:mm:ssZ, with the trailing Z
								// trimmed.
								csvHelperFields[j].SetValue(csvHelper, ((DateTime)rowItems[j]).ToString("u", commonCulture).TrimEnd(new char[] { 'Z' }));
							}
							finally
							{
								// toType is set in finally, so the catch below already knows the
								// target type when a getter throws.
								toType = "Date/Time";
							}
						}
						else if (column.DataType == SqlDbType.SmallInt)
						{
							try
							{
								rowItems[j] = tableReader.GetInt16(j);
								csvHelperFields[j].SetValue(csvHelper, rowItems[j].ToString());
							}
							finally
							{
								toType = "Small Integer";
							}
						}
						else if (column.DataType == SqlDbType.BigInt)
						{
							try
							{
								rowItems[j] = tableReader.GetInt64(j);
								csvHelperFields[j].SetValue(csvHelper, rowItems[j].ToString());
							}
							finally
							{
								toType = "Large Integer";
							}
						}
						else if (column.IsNumeric && column.IsFloatingPoint)
						{
							try
							{
								// Floating values are written with double.ToString(), which uses
								// the current culture's decimal separator.
								rowItems[j] = tableReader.GetDouble(j);
								csvHelperFields[j].SetValue(csvHelper, rowItems[j].ToString());
							}
							finally
							{
								toType = "Floating Point";
							}
						}
						else if (column.IsNumeric)
						{
							try
							{
								// Numeric columns that match none of the branches above are read
								// with GetInt32.
								rowItems[j] = tableReader.GetInt32(j);
								csvHelperFields[j].SetValue(csvHelper, rowItems[j].ToString());
							}
							finally
							{
								toType = "Integer";
							}
						}
						else
						{
							try
							{
								rowItems[j] = tableReader.GetString(j);
								csvHelperFields[j].SetValue(csvHelper, rowItems[j].ToString());
							}
							finally
							{
								toType = "Text";
							}
						}
					}
					catch
					{
						// The error is stored in the row, and the loop carries on with the
						// remaining columns, so one row can gather one error item per bad column.
						string message = "Error converting value '" + original.ToString() + "' to " + toType + ".";
						rowItems[j] = new ErroneousRowItem(tableReader.TableSchema.DatabaseName, tableReader.TableSchema.TableName, j, partitionCrt, j, message);
						rowFinished = true;
					}
				}

				// Finalize row
				IDataRow incomingDataRow = new DataRow(rowItems);
				// Faulty rows are never written to the partition file, although the record may
				// still hold earlier values in the failed fields.
				if (rowFinished)
				{
					faultyRowsBuffer.Add(incomingDataRow);
				}
				else
				{
					// Empty rows are written only when insertEmptyRows is true; otherwise they are
					// dropped but still counted.
					if (!incomingDataRow.IsEmpty || insertEmptyRows && incomingDataRow.IsEmpty)
					{
						interopRecordAsyncEngine.WriteNext(csvHelper);
					}
				}

				// We bufferize and bulk insert every time the buffer is full.
				crt++;
				partitionCrt++;
				// When partitionCrt reaches bufferSize, the file is closed, a progress notice
				// reports crt of rowCount, and the file is bulk-loaded before the next one opens.
				// With 450000 rows and a size of 200000, partitions 0 and 1 load here, and
				// partition 2, holding the last 50000, loads after the loop.
				if (partitionCrt == bufferSize)
				{
					interopRecordAsyncEngine.Close();

					Notify(true, DatabaseNotification.OperationInProgress(DateTime.Now, "Processing incoming data", "rows", crt, rowCount));

					// Perform bulk insert
					bulkInsert = new SqlCreateTableDump(tableName, pFileInfo.FullName);
					this.ExecuteNonQuery(scripter.GenerateScript(bulkInsert));

					// Reset buffer
					partitionCrt = 0;

					// Change file name and open a new partition
					partitionIndex++;
					partitionFileName = fInfo.Name.Replace(fInfo.Extension, "") + partitionIndex.ToString() + fInfo.Extension;
					folderName = fInfo.DirectoryName;
					pFileInfo = new FileInfo(Path.Combine(folderName, partitionFileName));

					interopRecordAsyncEngine.BeginWriteFile(pFileInfo.FullName);
				}
			}

			// The last partition is always closed and loaded, even when it holds no rows, as
			// happens when the row count is an exact multiple of bufferSize.
			interopRecordAsyncEngine.Close();

			// Perform final bulk insert
			bulkInsert = new SqlCreateTableDump(tableName, pFileInfo.FullName);
			this.ExecuteNonQuery(scripter.GenerateScript(bulkInsert));

			// NumberOfRows is the count of rows read, faulty and skipped rows included.
			dbStatistics.NumberOfRows = crt;

			// We have finished processing the table - erroneous data handling:
			if (faultyRowsBuffer.Count > 0)
			{
				// Errors are gathered from every faulty row in read order, one per failed column.
				List<ErroneousRowItem> errors = new List<ErroneousRowItem>();

				// First handle the potential erroneous column names		
				for (int i = 0; i < faultyRowsBuffer.Count; i++)
				{
					IDataRow row = faultyRowsBuffer[i];
					for (int j = 0; j < row.ItemCount; j++)
					{
						if (row[j] is ErroneousRowItem)
						{
							errors.Add(row[j] as ErroneousRowItem);
						}
					}
				}

				// The callback gets the full list at once; afterwards only the first item's
				// Behaviour decides the outcome.
				errorCallback(errors);

				// If the user chooses one of the two:
				if (errors[0].Behaviour == InsertionErrorBehaviour.Cancel || errors[0].Behaviour == InsertionErrorBehaviour.Retry)
				{
					// Returning here skips the folder cleanup, so the partition files stay on
					// disk.
					return false;
				}
			}
			// The whole import folder is deleted recursively; a failure to delete is ignored, and
			// the method still returns true.
			if (System.IO.Directory.Exists(ImportedCsvFolder))
			{
				try
				{
					System.IO.Directory.Delete(ImportedCsvFolder, true);
				}
				catch (Exception)
				{
				}
			}
			return true;
		}

		#endregion
		#region Private members
		/// <summary>
		/// Import folder inside the repository folder; GenerateCSV deletes it after a successful
		/// load.
		/// </summary>
		private string ImportedCsvFolder
		{
			get { return System.IO.Path.Combine(AppStatics.RepositoryFolder, IMPORTED_CSV_FOLDER); }
		}
		/// <summary>
		/// Full path of the base file name that CreateTable and InsertTable pass to GenerateCSV.
		/// </summary>
		private string ImportedCsvFullName
		{
			get { return System.IO.Path.Combine(ImportedCsvFolder, IMPORTED_CSV_BASE_FILE_NAME); }
		}
		#endregion

		#region Constructors and Destructors
		/// <summary>
		/// Initializes a new instance of the AbacusDatabase class with a given set of connection properties and targeting a specific database.
		/// The given database must already exist; the constructor does not create a new database.
		/// </summary>
		/// <param name="cp">A DatabaseConnectionProperties structure specifying all needed information required to connect to the database.</param>
		public AbacusDatabase(DatabaseConnectionProperties cp)
			: this(cp.Server, cp.Port, cp.UserName, cp.Password, cp.Database)
		{
		}

		/// <summary>
		/// Initializes a new instance of the AbacusDatabase class with a given set of connection properties and targeting a specific database.
		/// The given database must already exist; the constructor does not create a new database.
		/// </summary>
		/// <param name="serverName">The server (IP or name) where the Abacus server is hosted.</param>
		/// <param name="databaseName">The name of the database that the newly created object is to work with.</param>
		/// <param name="userName">The username with which to connect to the database.</param>
		/// <param name="password">The password with which to connect to the database.</param>
		public AbacusDatabase(string serverName, string databaseName, string userName, string password)
			: this(serverName, -1, userName, password, databaseName)
		{
		}

		/// <summary>
		/// Name of the machine running this process, read once when the object is created.
		/// </summary>
		protected readonly string localMachine = System.Environment.MachineName;
		/// <summary>
		/// en-US culture (LCID 1033) without user overrides, so the formatting ignores the current
		/// user's settings; InsertSQL uses it for dates, and it is passed to SelectRows and
		/// UpdateTable for filter values.
		/// </summary>
		protected readonly System.Globalization.CultureInfo culture = new System.Globalization.CultureInfo(1033, false);

		/// <summary>
		/// Initializes a new instance of the AbacusDatabase class with a given set of connection properties and targeting a specific database.
		/// The given database must already exist; the constructor does not create a new database.
		/// </summary>
		/// <param name="serverName">The server (IP or name) where the Abacus server is hosted.</param>
		/// <param name="port">The port to connect to on the target server. Currently pass -1 if a default abacus port is to be used.</param>
		/// <param name="databaseName">The name of the database that the newly created object is to work with.</param>
		/// <param name="userName">The username with which to connect to the database.</param>
		/// <param name="password">The password with which to connect to the database.</param>
		public AbacusDatabase(string serverName, int port, string userName, string password, string databaseName)
		{
			// Null server and database names become empty strings, so IndexOf below always has a
			// string to work on.
			if (serverName == null)
			{
				serverName = string.Empty;
			}
			if (databaseName == null)
			{
				databaseName = string.Empty;
			}

			// BasicTCP is the default binding; only a local-host server switches to NetPipe.
			abacusConnectionType = BindingType.BasicTCP;

			// A port of zero or less asks WcfBindings for the port to use for this server name.
			if (port <= 0)
			{
				port = WcfBindings.TryGetPort(serverName);
			}

			if (WcfBindings.IsLocalHost(serverName))
			{
				serverName = "127.0.0.1";
				port = -1;
				abacusConnectionType = BindingType.NetPipe;
			}
			// The colon position is taken after any local-host replacement.
			int indexOfColon = serverName.IndexOf(":");
			// Everything from the first colon on is dropped, so "srv:5000" is stored as "srv"; the
			// suffix is not read as a port here.
			if (indexOfColon >= 0)
			{
				serverName = serverName.Substring(0, indexOfColon);
			}
			// These fields are what GetPreparedConnection reads for every new connection.
			this.port = port;
			this.serverName = serverName;
			this.databaseName = databaseName;
			this.userName = userName;
			this.password = password;
		}


		#endregion

		#region Abstract/Virtual member implementation

		/// <summary>
		/// Returns a list of prerequisite names which the destination database requires.
		/// If the returned list is null or empty, no prerequisite will be requested by the ETL engine.
		/// </summary>
		/// <returns>The list of prerequisit names or null/empty list if no prerequisites are needed.</returns>
		public override List<string> GetMissingPrerequisites()
		{
			// Always an empty list, so no prerequisites are requested.
			List<string> prerequisites = new List<string>();
			return prerequisites;
		}

		/// <summary>
		/// Gets a DateTime that represents the last date at which the table's contents was modified.
		/// </summary>
		/// <param name="tableName">The name of the table to be queried.</param>
		/// <returns>The desired DateTime object.</returns>
		public override DateTime TableLastModified(string tableName)
		{
			// No modification time is tracked; DateTime.MinValue is always returned.
			return DateTime.MinValue;
		}

		public override bool SupportsGracefulCancellation
		{
			get { return true; }
		}

		/// <summary>
		/// Column size limit of 8000 bytes.
		/// </summary>
		public override int MaxColumnSize
		{
			get
			{
				return AbacusDatabase.SQL_SERVER_MAX_COL_SIZE;
			}
		}

		public override int MaxIndexSize
		{
			get
			{
				return AbacusDatabase.SQL_SERVER_MAX_INDEX_SIZE;
			}
		}

		/// <summary>
		/// Reports 7860 bytes, 200 below the 8060-byte SQL_SERVER_MAX_ROW_SIZE constant.
		/// </summary>
		public override int MaxRowSize
		{
			get
			{
				return AbacusDatabase.MAX_ROW_SIZE;
			}
		}

		/// <summary>
		/// At most 16 columns per index.
		/// </summary>
		public override int MaxColumnsPerIndex
		{
			get
			{
				return AbacusDatabase.MAX_COLUMNS_PER_INDEX;
			}
		}
		#endregion

		public override string ProviderName
		{
			get { return AbacusDatabase.PROVIDER; }
		}
		#endregion

		/// <summary>
		/// Answers member, measure and attribute requests by handing them to the provider from
		/// ProviderInfo, with an open connection of the owning database for the length of each
		/// call. Each method wraps the callbacks in a consumer object, sets the provider's
		/// Connection, runs the lookup and closes the connection.
		/// </summary>
		private class AbacusMetadataProvider : IMetadataProvider
		{
			private AbacusDatabase database;
			private IProvider metadataProvider;

			public AbacusMetadataProvider(AbacusDatabase database)
			{
				if (database == null)
				{
					throw new ArgumentNullException("database");
				}

				this.database = database;
				// The provider is looked up once per instance by the "Abacus" name and shared by
				// all calls, each of which overwrites its Connection.
				this.metadataProvider = ProviderInfo.GetProvider(AbacusDatabase.PROVIDER);
			}

			public void GetAncestorMember(Member member, Level level, MemberConsumerMethod callback1, TimeMemberConsumerMethod callback2)
			{
				MemberConsumer consumer = new MemberConsumer(callback1, callback2);
				DataSource ds = member.ParentDimension.ParentDataSource;

				Dimension dim = (Dimension)member.ParentDimension;
				Level l = (Level)member.ParentLevel;

				// The open connection is cast to SqlConnection; any other connection type makes
				// the cast throw InvalidCastException before the provider is called.
				SqlConnection sqlConnection = (SqlConnection)this.database.GetOpenConnection();
				this.metadataProvider.Connection = sqlConnection;
				this.metadataProvider.GetAncestorMember(ds, dim, l, member, level, consumer);
				// The connection is closed only after the provider has delivered its results
				// through the consumer.
				this.database.CloseConnection(sqlConnection);
			}

			public void GetDefaultMember(Dimension dimension, MemberConsumerMethod callback1, TimeMemberConsumerMethod callback2)
			{
				MemberConsumer consumer = new MemberConsumer(callback1, callback2);
				DataSource ds = dimension.ParentDataSource;

				SqlConnection sqlConnection = (SqlConnection)this.database.GetOpenConnection();
				this.metadataProvider.Connection = sqlConnection;
				this.metadataProvider.GetDefaultMemberForDimension(ds, dimension, consumer);
				this.database.CloseConnection(sqlConnection);
			}

			/// <summary>
			/// The default measure is looked up as the default member of the measure dimension.
			/// </summary>
			public void GetDefaultMeasure(Dimension dimension, MeasureConsumerMethod callback)
			{
				MeasureConsumer consumer = new MeasureConsumer(callback);
				DataSource ds = dimension.ParentDataSource;

				SqlConnection sqlConnection = (SqlConnection)this.database.GetOpenConnection();
				this.metadataProvider.Connection = sqlConnection;
				this.metadataProvider.GetDefaultMemberForMeasureDimension(ds, dimension, consumer);
				this.database.CloseConnection(sqlConnection);
			}

			public void GetLevelAttributes(Level level, MemberAttributeConsumerMethod callback)
			{
				MemberAttributeConsumer consumer = new MemberAttributeConsumer(callback);
				DataSource ds = level.ParentDimension.ParentDataSource;

				Dimension dim = (Dimension)level.ParentDimension;

				SqlConnection sqlConnection = (SqlConnection)this.database.GetOpenConnection();
				this.metadataProvider.Connection = sqlConnection;
				this.metadataProvider.GetAvailableMemberAttributesForLevel(ds, dim, level, consumer);
				this.database.CloseConnection(sqlConnection);
			}

			public void GetMemberAttributes(Member member, MemberAttributeConsumerMethod callback)
			{
				MemberAttributeConsumer consumer = new MemberAttributeConsumer(callback);
				DataSource ds = member.ParentDimension.ParentDataSource;

				Dimension dim = (Dimension)member.ParentDimension;
				Level l = (Level)member.ParentLevel;

				SqlConnection sqlConnection = (SqlConnection)this.database.GetOpenConnection();
				this.metadataProvider.Connection = sqlConnection;
				this.metadataProvider.GetMemberAttributes(ds, dim, l, member, consumer);
				this.database.CloseConnection(sqlConnection);
			}
		}

		/// <summary>
		/// Static helpers that build SQL text; names are bracket-quoted, and values are inlined as
		/// literals with single quotes doubled instead of being passed as parameters.
		/// </summary>
		public abstract class SqlGenerator
		{
			#region Helper methods for escaping values
			/// <summary>
			/// Doubles each single quote so the value can sit inside a quoted literal: it's becomes
			/// it''s. Null stays null.
			/// </summary>
			private static string EscapeLiteral(string value)
			{
				if (value == null)
				{
					return null;
				}
				return value.Replace("'", "''");
			}

			/// <summary>
			/// Builds a "[column] = value" comparison with each ] in the column name doubled. Null
			/// and DBNull give IS NULL, numbers are written in the invariant culture, dates become
			/// a CAST of their text, and anything else becomes an N'' literal. For column Price and
			/// 1.5 the result is "[Price] = 1.5" in every culture.
			/// </summary>
			private static String EqualsToValue(string columnName, object value, System.Globalization.CultureInfo culture)
			{
				columnName = columnName.Replace("]", "]]");
				if (value == null || value == DBNull.Value)
				{
					return "[" + columnName + "] IS NULL";
				}
				else if (value is Int16 || value is Int32 || value is Int64 || value is double || value is decimal || value is Double || value is Single || value is Int16)
				{
					// Numbers are written with the invariant culture.
					return "[" + columnName + "] = " + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
				}
				else if (value is DateTime)
				{
					if (culture == null)
						culture = System.Globalization.CultureInfo.CurrentCulture;
					DateTime dt = (DateTime)value;
					dt = Helpers.RaiseTo1900(dt);
					// The date is first raised to 1900 or later, and its text in the given
					// culture, or in the current culture when none is given, is cast to DATETIME.
					return "[" + columnName + "] = CAST(N'" + dt.ToString(culture) + "' AS DATETIME)";
				}
				else
				{
					// Other values, such as strings, booleans and Guids, are compared as escaped
					// Unicode string literals.
					return "[" + columnName + "] = N'" + EscapeLiteral(value.ToString()) + "'";
				}
			}
			#endregion

			/// <summary>
			/// Returns the name in brackets with every ] doubled, so a]b becomes [a]]b]; a name
			/// whose first four characters are ".sys", in any case, is returned unchanged. A null
			/// name throws NullReferenceException at the Length check.
			/// </summary>
			public static string GetQualifiedTableName(string tableName)
			{
				if (tableName.Length >= 4 && tableName.Substring(0, 4).ToLower() == ".sys")
				{
					return tableName;
				}

				//We escape the [] characters
				System.Text.StringBuilder bracketEscapedName = new System.Text.StringBuilder();
				for (int i = 0; i < tableName.Length; ++i)
				{
					if (tableName[i] == ']')
					{
						bracketEscapedName.Append("]]");
					}
					else
					{
						bracketEscapedName.Append(tableName[i]);
					}
				}

				return "[" + bracketEscapedName.ToString() + "]";
			}

			#region Table and Index SQL
			/// <summary>
			/// Builds one CREATE TABLE statement with a column definition per column, in container
			/// order, using the SqlDbType enum name as the type. A column with positive
			/// NumericPrecision gets "(precision, scale)", a text column gets its DataRealSize, and
			/// other columns get no size; a Decimal column Amount of precision 10 and scale 2 gives
			/// "[Amount] Decimal(10, 2)".
			/// </summary>
			public static string CreateTable(string tableName, IDataColumnContainer columns)
			{
				System.Text.StringBuilder queryBuilder = new System.Text.StringBuilder();
				tableName = SqlGenerator.GetQualifiedTableName(tableName);

				queryBuilder.Append("CREATE TABLE ");
				queryBuilder.Append(tableName);
				queryBuilder.Append(" (");

				bool primaryKeyFound = false;
				for (int i = 0; i < columns.Count; i++)
				{
					IDataColumn currentColumn = columns[i];
					queryBuilder.Append("[");
					queryBuilder.Append(currentColumn.Name);
					queryBuilder.Append("]");
					queryBuilder.Append(" ");
					queryBuilder.Append(currentColumn.DataType.ToString());
					if (currentColumn.NumericPrecision > 0)
					{
						queryBuilder.Append("(" + currentColumn.NumericPrecision.ToString() + ", " + currentColumn.NumericScale.ToString() + ")");
					}
					else if (currentColumn.IsText)
					{
						queryBuilder.Append("(");
						queryBuilder.Append(currentColumn.DataRealSize);
						queryBuilder.Append(")");
					}

					// At most one column may be a primary key; a second throws
					// AbacusProviderException.
					if (currentColumn.IsPrimaryKey)
					{
						if (primaryKeyFound)
						{
							throw new AbacusProviderException("Cannot assign two columns as primary keys.");
						}
						queryBuilder.Append(" PRIMARY KEY");
						primaryKeyFound = true;
					}

					if (i != columns.Count - 1)
					{
						queryBuilder.Append(", ");
					}
				}

				queryBuilder.Append(")");

				return queryBuilder.ToString();
			}

			/// <summary>
			/// Builds CREATE [UNIQUE] [CLUSTERED] INDEX [name] ON [table] (columns), with the
			/// columns in index order. The index needs at least one column, since the first is read
			/// before the loop.
			/// </summary>
			public static string CreateIndex(string tableName, ITableIndex index)
			{
				tableName = SqlGenerator.GetQualifiedTableName(tableName);

				System.Text.StringBuilder queryBuilder = new System.Text.StringBuilder();

				// Build the index title
				queryBuilder.Append("CREATE");
				if (index.IsUnique)
				{
					queryBuilder.Append(" UNIQUE");
				}
				if (index.IsClustered)
				{
					queryBuilder.Append(" CLUSTERED");
				}
				queryBuilder.Append(" INDEX [");
				queryBuilder.Append(index.Name);
				queryBuilder.Append("] ON ");
				queryBuilder.Append(tableName);

				queryBuilder.Append(" (");

				queryBuilder.Append("[");
				queryBuilder.Append(index.Columns[0].Name);
				queryBuilder.Append("]");

				// Start adding columns

				for (int i = 1; i < index.Columns.Count; i++)
				{
					queryBuilder.Append(", ");
					queryBuilder.Append("[");
					queryBuilder.Append(index.Columns[i].Name);
					queryBuilder.Append("]");
				}

				queryBuilder.Append(")");

				return queryBuilder.ToString();
			}
			#endregion

			#region Table Rows SQL

			/// <summary>
			/// Deletes every row but keeps the table.
			/// </summary>
			public static string DeleteTableContent(string tableName)
			{
				tableName = SqlGenerator.GetQualifiedTableName(tableName);
				return "DELETE " + tableName;
			}

			/// <summary>
			/// Builds SELECT * with equality conditions joined by AND. Names and values must both
			/// be null or have equal lengths, and no element may be null; DBNull values still give
			/// IS NULL tests. Filters id 7 and name "x" on table t give SELECT * FROM [t] WHERE
			/// [id] = 7 AND [name] = N'x'.
			/// </summary>
			public static string SelectRows(string tableName, string[] columnNames, object[] columnValues, System.Globalization.CultureInfo culture)
			{
				if (columnNames != null && columnValues == null || columnNames == null && columnValues != null)
				{
					throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
				}

				if (columnNames != null && columnNames.Length != columnValues.Length)
				{
					throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
				}

				tableName = SqlGenerator.GetQualifiedTableName(tableName);

				if (columnNames == null)
				{
					return ("SELECT * FROM " + tableName);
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

					return ("SELECT * FROM " + tableName + " WHERE " + EqualsToValue(columnNames[0], columnValues[0], culture));
				}
				else
				{
					System.Text.StringBuilder queryBuilder = new System.Text.StringBuilder();

					if (columnNames[0] == null)
					{
						throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
					}

					if (columnValues[0] == null)
					{
						throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
					}

					queryBuilder.Append("SELECT * FROM " + tableName + " WHERE " + EqualsToValue(columnNames[0], columnValues[0], culture));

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

						queryBuilder.Append(" AND " + EqualsToValue(columnNames[i], columnValues[i], culture));
					}

					return queryBuilder.ToString();
				}
			}

			/// <summary>
			/// TOP 0 returns the column layout without any rows.
			/// </summary>
			public static string AllColumnsNoRows(string tableName)
			{
				tableName = SqlGenerator.GetQualifiedTableName(tableName);
				return ("SELECT TOP 0 * FROM " + tableName);
			}

			/// <summary>
			/// Builds a DELETE with conditions joined by AND; with null arrays every row is
			/// deleted. Each value goes through ToString() without a culture, so a number is
			/// compared in its current-culture text form.
			/// </summary>
			public static string DeleteRowsAnd(string tableName, string[] columnNames, object[] columnValues)
			{
				if (columnNames != null && columnValues == null || columnNames == null && columnValues != null)
				{
					throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
				}

				if (columnNames != null && columnNames.Length != columnValues.Length)
				{
					throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
				}

				tableName = SqlGenerator.GetQualifiedTableName(tableName);

				if (columnNames == null)
				{
					return ("DELETE " + tableName);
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

					// Column names are bracketed here, and each value is compared as
					// an N'' string literal.
					return ("DELETE " + tableName + " WHERE [" + columnNames[0].Replace("]", "]]") + "] = N'" + EscapeLiteral(columnValues[0].ToString()) + "'");
				}
				else
				{
					System.Text.StringBuilder queryBuilder = new System.Text.StringBuilder();

					if (columnNames[0] == null)
					{
						throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
					}

					if (columnValues[0] == null)
					{
						throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
					}

					queryBuilder.Append("DELETE " + tableName + " WHERE [" + columnNames[0].Replace("]", "]]") + "] = N'" + EscapeLiteral(columnValues[0].ToString()) + "'");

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

						queryBuilder.Append(" AND [" + columnNames[i].Replace("]", "]]") + "] = N'" + EscapeLiteral(columnValues[i].ToString()) + "'");
					}

					return queryBuilder.ToString();
				}
			}
			#endregion

			#region Table deletion and update
			/// <summary>
			/// Drops the table itself, not just its rows.
			/// </summary>
			public static string DeleteTable(string tableName)
			{
				tableName = SqlGenerator.GetQualifiedTableName(tableName);
				return ("DROP TABLE " + tableName);
			}

			/// <summary>
			/// Builds UPDATE [table] SET ... with one assignment per column; null or DBNull becomes
			/// "= NULL", and other values use EqualsToValue. Filters are joined by OR, so a row
			/// matching any filter is updated, and without filters every row is. Setting a to 5
			/// where id is 1 or 2 gives UPDATE [t] SET [a] = 5 WHERE [id] = 1 OR [id] = 2.
			/// </summary>
			public static string UpdateTable(string tableName, string[] columnNames, object[] columnValues, string[] filterColumnNames, object[] filterColumnValues, System.Globalization.CultureInfo culture)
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

				if (columnNames.Length == 0)
				{
					throw new ArgumentException("Arguments 'columnNames' and 'columnValues' must not be empty.");
				}

				if (filterColumnNames != null && filterColumnValues == null || filterColumnNames == null && filterColumnValues != null)
				{
					throw new ArgumentException("Arguments 'filterColumnNames' and 'filterColumnNames' must both be null or contain the same number of elements.");
				}

				tableName = SqlGenerator.GetQualifiedTableName(tableName);
				System.Text.StringBuilder queryBuilder = new System.Text.StringBuilder();

				queryBuilder.Append("UPDATE ");
				queryBuilder.Append(tableName);
				queryBuilder.Append(" SET ");

				if (columnNames[0] == null)
				{
					throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
				}
				queryBuilder.Append((columnValues[0] == null || columnValues[0] == DBNull.Value) ? "[" + columnNames[0].Replace("]", "]]") + "] = NULL" : EqualsToValue(columnNames[0], columnValues[0], culture));

				for (int i = 1; i < columnNames.Length; i++)
				{
					if (columnNames[i] == null)
					{
						throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
					}
					queryBuilder.Append(", ");
					queryBuilder.Append((columnValues[i] == null || columnValues[i] == DBNull.Value) ? "[" + columnNames[i].Replace("]", "]]") + "] = NULL" : EqualsToValue(columnNames[i], columnValues[i], culture));
				}

				if (filterColumnNames != null)
				{
					queryBuilder.Append(" WHERE ");

					if (filterColumnNames[0] == null)
					{
						throw new ArgumentException("Argument 'filterColumnNames' must not contain null elements.");
					}
					queryBuilder.Append(EqualsToValue(filterColumnNames[0], filterColumnValues[0], culture));

					for (int i = 1; i < filterColumnNames.Length; i++)
					{
						queryBuilder.Append(" OR ");

						if (filterColumnNames[i] == null)
						{
							throw new ArgumentException("Argument 'filterColumnNames' must not contain null elements.");
						}
						queryBuilder.Append(EqualsToValue(filterColumnNames[i], filterColumnValues[i], culture));
					}
				}

				return queryBuilder.ToString();
			}
			#endregion

			#region Index queries
			/// <summary>
			/// Builds an INDEXPROPERTY call for the bracket-quoted table name, with every part
			/// escaped as a literal.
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

				tableName = SqlGenerator.GetQualifiedTableName(tableName);

				System.Text.StringBuilder queryBuilder = new System.Text.StringBuilder();
				queryBuilder.Append("SELECT INDEXPROPERTY (OBJECT_ID('");
				queryBuilder.Append(EscapeLiteral(tableName));
				queryBuilder.Append("'), N'");
				queryBuilder.Append(EscapeLiteral(indexName));
				queryBuilder.Append("', N'");
				queryBuilder.Append(EscapeLiteral(indexPropertyName));
				queryBuilder.Append("')");
				return queryBuilder.ToString();
			}

			/// <summary>
			/// Runs sp_helpindex on the bracket-quoted table name.
			/// </summary>
			public static string IndexNames(string tableName)
			{
				if (tableName == null)
				{
					throw new ArgumentNullException("tableName");
				}

				tableName = SqlGenerator.GetQualifiedTableName(tableName);

				System.Text.StringBuilder queryBuilder = new System.Text.StringBuilder();
				queryBuilder.Append("EXEC sp_helpindex ");
				queryBuilder.Append(tableName);
				return queryBuilder.ToString();
			}

			/// <summary>
			/// Lists the distinct column names of one index by joining the index, index-key, object
			/// and column catalog tables; the table name is compared as given, without brackets.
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

				System.Text.StringBuilder queryBuilder = new System.Text.StringBuilder();
				queryBuilder.Append("SELECT distinct dbo.syscolumns.name AS ColumnName ");
				queryBuilder.Append("FROM dbo.sysindexes INNER JOIN ");
				queryBuilder.Append("dbo.sysindexkeys ON dbo.sysindexes.id = dbo.sysindexkeys.id AND ");
				queryBuilder.Append("dbo.sysindexes.indid = dbo.sysindexkeys.indid INNER JOIN ");
				queryBuilder.Append("dbo.sysobjects ON dbo.sysindexkeys.id = dbo.sysobjects.id INNER JOIN ");
				queryBuilder.Append("dbo.syscolumns ON dbo.sysobjects.id = dbo.syscolumns.id AND ");
				queryBuilder.Append("dbo.sysindexkeys.colid = dbo.syscolumns.colid ");
				queryBuilder.Append("WHERE (dbo.sysindexes.name = N'");
				queryBuilder.Append(EscapeLiteral(indexName));
				queryBuilder.Append("'");
				queryBuilder.Append(" AND dbo.sysobjects.name = N'");
				queryBuilder.Append(EscapeLiteral(tableName));
				queryBuilder.Append("')");
				return queryBuilder.ToString();
			}
			#endregion

			#region Data manipulation
			public static string BulkInsert(string tableName, string fileName, string fieldSeparator, string rowTerminator)
			{
				tableName = SqlGenerator.GetQualifiedTableName(tableName);

				return ("BULK INSERT " + tableName + " FROM '" + EscapeLiteral(fileName) + "' " +
					"WITH (FIELDTERMINATOR = '" + fieldSeparator + "', ROWTERMINATOR = '" + rowTerminator + "', " +
					"DATAFILETYPE = 'widechar')");
			}

			/// <summary>
			/// Lists tables (_TABLES.TYPE 0, labelled 'TABLE') and views (TYPE 1, labelled 'VIEW')
			/// in the schema named databaseName, optionally limited to one name. The columns come
			/// back as OWNER, TABLE_NAME, TABLE_TYPE, the positions GetBasicSchemas reads, and
			/// UNION drops duplicate rows.
			/// </summary>
			public static string TableSchema(string databaseName, string tableName)
			{
				string query = "SELECT DISTINCT (SCHEMAS.NAME) AS OWNER, (_TABLES.NAME) AS TABLE_NAME, ('TABLE') " +
							   "AS TABLE_TYPE FROM _TABLES INNER JOIN SCHEMAS ON _TABLES.SCHEMA_ID = SCHEMAS.ID " +
							   "WHERE _TABLES.TYPE= 0 AND SCHEMAS.NAME = '" + EscapeLiteral(databaseName) + "'";


				if (tableName != null)
				{
					query += " AND _TABLES.NAME = '" + EscapeLiteral(tableName) + "'";
				}

				string query2 = " UNION SELECT DISTINCT SCHEMAS.NAME, _TABLES.NAME, ('VIEW') AS TABLE_TYPE " +
								"FROM _TABLES INNER JOIN SCHEMAS ON _TABLES.SCHEMA_ID = SCHEMAS.ID WHERE _TABLES.TYPE = 1 " +
								"AND SCHEMAS.NAME = '" + EscapeLiteral(databaseName) + "'";

				if (tableName != null)
				{
					query2 += " AND _TABLES.NAME = '" + EscapeLiteral(tableName) + "'";
				}

				return query + query2;
			}

			/// <summary>
			/// Lists every schema name under the alias TABLE_SCHEMA.
			/// </summary>
			public static string DataBaseNames()
			{
				string query = "SELECT (NAME) AS TABLE_SCHEMA FROM SCHEMAS";
				return query;
			}

			/// <summary>
			/// Lists the columns of every table in the schema, or of one table, in the column order
			/// AddColumnsToSchemas reads; TYPE_DIGITS fills both DATA_LENGTH and DATA_PRECISION.
			/// </summary>
			public static string ColumnSchema(string databaseName, string tableName)
			{
				string query = "SELECT DISTINCT (SCHEMAS.NAME) AS TABLE_SCHEMA, (_TABLES.NAME) AS TABLE_NAME, " +
							   "(COLUMNS.NAME) AS COLUMN_NAME, (COLUMNS.TYPE) AS DATA_TYPE, (COLUMNS.TYPE_DIGITS) AS DATA_LENGTH, " +
							   "(COLUMNS.TYPE_DIGITS) AS DATA_PRECISION, (COLUMNS.TYPE_SCALE) AS DATA_SCALE " +
							   "FROM _TABLES INNER JOIN " +
							   "SCHEMAS ON _TABLES.SCHEMA_ID = SCHEMAS.ID INNER JOIN " +
							   "COLUMNS ON _TABLES.ID = COLUMNS.TABLE_ID " +
							   "WHERE " +
							   "SCHEMAS.NAME= '" + EscapeLiteral(databaseName) + "'";

				if (tableName != null)
				{
					query += " AND _TABLES.NAME = '" + EscapeLiteral(tableName) + "'";
				}
				return query;
			}

			#endregion
		}
	}
}
