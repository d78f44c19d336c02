/*
 * Connects to an Access database through the ACE OLE DB provider, reads table and column metadata
 * from OLE DB schema tables, and builds the SQL text that the base storage class runs.
 * GetPreparedConnection builds the connection string once and caches it in the inherited
 * connectionString field. The schema methods query the inherited connection; GetBasicSchemas then
 * creates one TableSchema per table row, and AddColumnsToSchemas attaches typed columns with their
 * byte sizes. The overrides ending in SQL return lists of statements built by the static helpers
 * in the nested SqlGenerator. The Cast methods convert a cell value to a target type and report
 * Success, Truncated or Failure flags. Several overrides throw a not-implemented exception
 * instead.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Text;
using Prism.Libraries.QuestionComposition.Databases.Access2007.Translation;
using Prism.Libraries.QuestionComposition.Databases.LocalData;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.UalClient;
using System.Globalization;
using ConnectionInfo = Prism.Libraries.QuestionComposition.UalClient.ConnectionInfo;

namespace Prism.Libraries.QuestionComposition.Databases.Access2007
{
	/// <summary>
	/// The attributes map each query type to the runner that executes it against this database, and
	/// make TableQuery the default query type.
	/// </summary>
	[QueryRunner(typeof(TableWhereColumnQuery), typeof(TableWhereColumnQueryRunner<Access2007Database>))]
	[QueryRunner(typeof(TableQuery), typeof(TableQueryRunner<Access2007Database>))]
	[QueryRunner(typeof(SqlQuery), typeof(SqlQueryRunner))]
	[DefaultQuery(typeof(TableQuery))]
	public class Access2007Database : StorageDatabase, IStorageDatabase, IAnalyticDatabase
	{
		#region private SQL generator

		/// <summary>
		/// Holds only static members, so it is never instantiated; it acts as a namespace for the
		/// statement builders the outer class calls.
		/// </summary>
		protected abstract class SqlGenerator
		{
			/// <summary>
			/// Builds one "column = literal" predicate for a WHERE clause. Example: column a]b with
			/// value O'Neil gives [a]]b] = N'O''Neil', and the int 42 gives [a]]b] = 42.
			/// </summary>
			private static string EqualsToValue(string columnName, object value, System.Globalization.CultureInfo culture)
			{
				// Doubling a closing bracket keeps it inside the bracketed identifier, so a name
				// that contains ] cannot end the identifier early.
				columnName = columnName.Replace("]", "]]");

				// Equality never matches NULL in SQL, so a missing value turns into an IS NULL
				// test instead of "= NULL".
				if (value == null || value == DBNull.Value)
				{
					return "[" + columnName + "] IS NULL";
				}
				else if (value is short || value is int || value is long || value is double || value is decimal || value is double || value is float || value is short)
				{
					// Numeric values are written unquoted with the invariant culture, so the
					// decimal separator is always a period.
					return "[" + columnName + "] = " + Convert.ToString(value, CultureInfo.InvariantCulture);
				}
				else if (value is DateTime)
				{
					// With no culture supplied, the date text follows the thread's current
					// culture, so its format can vary between machines.
					if (culture == null) culture = System.Globalization.CultureInfo.CurrentCulture;

					// We cannot control the context in which this result will be used.
					// Precaution: Avoid dates before 1900.
					DateTime dt = (DateTime)value;
					// Only the year is raised to 1900, while the other parts are kept. For
					// example, 15 March 1850 10:30:00 becomes 15 March 1900 10:30:00. Milliseconds
					// are dropped, and 29 February becomes 28 February.
					dt = Helpers.RaiseTo1900(dt);

					// The date is written as a culture-formatted string that is then cast, so the
					// database has to parse it using the same culture conventions.
					return "[" + columnName + "] = CAST(N'" + dt.ToString(culture) + "' AS DATETIME)";
				}
				// Assumption: Text
				else
				{
					// Any other type is written through ToString as a Unicode string literal, with
					// single quotes doubled so the value cannot end the literal.
					return "[" + columnName + "] = N'" + value.ToString().Replace("'", "''") + "'";
				}
			}

			/// <summary>
			/// Builds one CREATE TABLE statement from the column list. Example: an NVarChar column
			/// Name of real size 50 that is a primary key gives [Name] nvarchar(50) PRIMARY KEY.
			/// </summary>
			public static string CreateTable(string tableName, IDataColumnContainer columns)
			{
				StringBuilder sb = new StringBuilder();

				tableName = GetQualifiedTableName(tableName);

				sb.Append("CREATE TABLE ");
				sb.Append(tableName);
				sb.Append(" (");

				bool primaryKeyFound = false;

				for (int i=0; i<columns.Count; i++)
				{
					IDataColumn c = columns[i];

					sb.Append("[");
					sb.Append(c.Name);
					sb.Append("]");
					sb.Append(" ");
					// The column type keyword is the lower-cased name of the column's DataType
					// enum member.
					sb.Append(c.DataType.ToString().ToLower());
					// A positive precision takes priority, so a numeric column gets "(precision,
					// scale)" and the text-size branch is not checked.
					if (c.NumericPrecision > 0)
					{
						sb.Append("(" + c.NumericPrecision.ToString() + ", " + c.NumericScale.ToString() + ")");
					}
					else if (c.IsText)
					{
						sb.Append("(");
						sb.Append(c.DataRealSize);
						sb.Append(")");
					}
					// At most one column may be marked as primary key; the second one found
					// throws, and no composite key is produced.
					if (c.IsPrimaryKey)
					{
						if (primaryKeyFound) throw new Access2007DBException("Cannot assign two columns as primary keys.");

						sb.Append(" PRIMARY KEY");

						primaryKeyFound = true;
					}
					// A separator goes after every column except the last, so the list never ends
					// in a dangling comma.
					if (i != columns.Count-1) sb.Append(", ");
				}

				sb.Append(")");

				return sb.ToString();
			}

			/// <summary>
			/// Builds a CREATE INDEX statement with optional UNIQUE and CLUSTERED keywords.
			/// Example: a unique index IX on columns A and B of table T gives CREATE UNIQUE INDEX
			/// [IX] ON [T] ([A], [B]).
			/// </summary>
			public static string CreateIndex(string tableName, ITableIndex index)
			{
				tableName = GetQualifiedTableName(tableName);

				StringBuilder sb = new StringBuilder();

				sb.Append("CREATE");

				if (index.IsUnique)
				{
					sb.Append(" UNIQUE");
				}

				if (index.IsClustered)
				{
					sb.Append(" CLUSTERED");
				}

				sb.Append(" INDEX [");
				sb.Append(index.Name);
				sb.Append("] ON ");
				sb.Append(tableName);
				sb.Append(" (");
				sb.Append("[");
				// The first column is written before the loop so that the remaining columns can
				// each be prefixed with a comma; an index is expected to have at least one column.
				sb.Append(((IDataColumnContainer)index.Columns)[0].Name);
				sb.Append("]");
				for (int i=1; i<index.Columns.Count; i++)
				{
					sb.Append(", ");
					sb.Append("[");
					sb.Append(((IDataColumnContainer)index.Columns)[i].Name);
					sb.Append("]");
				}
				sb.Append(")");

				return sb.ToString();
			}

			/// <summary>
			/// The name is bracket-quoted by GetQualifiedTableName before DROP TABLE is prepended.
			/// </summary>
			public static string DeleteTable(string tableName)
			{
				tableName = GetQualifiedTableName(tableName);

				return "DROP TABLE " + tableName;
			}

			/// <summary>
			/// Removes every row but keeps the table definition, unlike DeleteTable.
			/// </summary>
			public static string DeleteTableContent(string tableName)
			{
				tableName = GetQualifiedTableName(tableName);

				return "DELETE FROM " + tableName;
			}

			/// <summary>
			/// Wraps a table name in brackets and doubles every closing bracket. Example: a]b
			/// becomes [a]]b].
			/// </summary>
			public static string GetQualifiedTableName(string tableName)
			{
				// A name that starts with ".sys", in any letter case, is returned exactly as given
				// without brackets.
				if (tableName.Length >= 4 && tableName.Substring(0,4).ToLower() == ".sys") return tableName;

				StringBuilder sb = new StringBuilder();

				for (int i=0; i<tableName.Length; i++)
				{
					if (tableName[i] == ']')
					{
						sb.Append("]]");
					}
					else
					{
						sb.Append(tableName[i]);
					}
				}

				return "[" + sb.ToString() + "]";
			}

			/// <summary>
			/// Builds a SELECT * statement, with an AND chain of equality predicates when filter
			/// pairs are given. Example: names {A, B} and values {1, x} give SELECT * FROM [T]
			/// WHERE [A] = 1 AND [B] = N'x'.
			/// </summary>
			public static string SelectRows(string tableName, string[] columnNames, object[] columnValues, System.Globalization.CultureInfo culture)
			{
				// Both arrays must be null together or have equal lengths; any other combination
				// throws before any SQL is built.
				if (columnNames != null && columnValues == null || columnNames == null && columnValues != null || (columnNames != null && columnNames.Length != columnValues.Length) || (columnValues != null && columnNames.Length != columnValues.Length)) throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");

				tableName = GetQualifiedTableName(tableName);

		
				// No filter arrays means an unfiltered select; GetRawTable uses this form.
				if (columnNames == null)
				{
					return "SELECT * FROM " + tableName;
				}
				else if (columnNames.Length == 1)
				{
					if (columnNames[0] == null) throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
					if (columnValues[0] == null) throw new ArgumentException("Argument 'columnValues' must not contain null elements.");

					return "SELECT * FROM " + tableName + " WHERE " + EqualsToValue(columnNames[0], columnValues[0], culture);
				}
				else
				{
					StringBuilder sb = new StringBuilder();

					if (columnNames[0] == null) throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
					if (columnValues[0] == null) throw new ArgumentException("Argument 'columnValues' must not contain null elements.");

					sb.Append("SELECT * FROM " + tableName + " WHERE " + EqualsToValue(columnNames[0], columnValues[0], culture));

					for (int i=1; i<columnNames.Length; i++)
					{
						if (columnNames[i] == null) throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
						if (columnValues[i] == null) throw new ArgumentException("Argument 'columnValues' must not contain null elements.");

						sb.Append(" AND " + EqualsToValue(columnNames[i], columnValues[i], culture));

					}
					return sb.ToString();
				}
			}

			/// <summary>
			/// Builds a query that lists the distinct table and view names from sqlite_master; when
			/// a table name is given, a quote-escaped equality filter on tbl_name is appended.
			/// </summary>
			public static string TableSchema(string databaseName, string tableName)
			{
				string query = "SELECT DISTINCT [tbl_name], [type] FROM sqlite_master WHERE [TYPE] IN ('table', 'view')";
				if (tableName != null)
				{
					query += " AND [tbl_name] = '" + tableName.Replace("'", "''") + "'";
				}

				return query;
			}

			public static string ColumnSchema(string databaseName, string tableName)
			{
				string query = "PRAGMA table_info ([";
				if (tableName != null)
				{
					query += tableName.Replace("]", "]]") + "])";
				}

				return query;
			}

			/// <summary>
			/// Wraps an already formatted, comma-separated value list in INSERT INTO [table] VALUES
			/// (...). The values are inserted verbatim, so the caller is responsible for quoting
			/// them; InsertSQL does this.
			/// </summary>
			public static string InsertColumn(string tableName, string rowValues)
			{
				string query = "INSERT INTO [" + (tableName == null ? null : tableName.Replace("]", "]]")) + "] VALUES (" + rowValues + ")";

				return query;
			}

		}
		#endregion

		/// <summary>
		/// Returned by ProviderName, which also tags every TableSchema built by GetBasicSchemas.
		/// </summary>
		public const string                         PROVIDER            = "Access2007";
		public const string                         QUERY_PROVIDER_NAME = "sql";

		private const string                        PROPERTY_TABLETYPE  = "TableType";
		private const int                           TEXT_COLUMN_MAX_SIZE = 100;
		private const int                           SQL_SERVER_MAX_ROW_SIZE = 8060;
		private const int                           SQL_SERVER_MAX_COL_SIZE = 8000;
		private const int                           SQL_SERVER_MAX_INDEX_SIZE = 900;
		private const int                           MAX_COLUMNS_PER_INDEX = 16;
		/// <summary>
		/// These limits are exposed through the MaxRowSize, MaxColumnSize, MaxIndexSize and
		/// MaxColumnsPerIndex properties.
		/// </summary>
		private const int                           MAX_ROW_SIZE = 7860;
		private const int                           MAX_COLUMN_SIZE = 8000;
		private const int                           MAX_INDEX_SIZE = 900;

		public Access2007Database(ConnectionProperties cp) : this(string.Empty, string.Empty, string.Empty, string.Empty)
		{
			
		}

		/// <summary>
		/// The file path serves as both the server name and the database name;
		/// GetPreparedConnection uses the server name as the Data Source.
		/// </summary>
		public Access2007Database(Access2007ConnectionProperties cp) : this(cp.Path, cp.Path, cp.UserName, cp.Password)
		{
			
		}

		protected readonly string   localMachine    = Environment.MachineName;
		/// <summary>
		/// Built from LCID 1033 with user overrides turned off, so the formatting does not change
		/// with the machine's regional settings; GetRawTable passes it to SelectRows.
		/// </summary>
		protected readonly CultureInfo                     culture         = new CultureInfo(1033, false);
		public Access2007Database(string serverName, string databaseName, string userName, string password)
		{
			this.serverName = serverName;
			this.databaseName = databaseName;
			this.userName = userName;
			this.password = password;
		}

		/// <summary>
		/// Returns the size a data type occupies in an SQL Server internal data page.
		/// </summary>
		/// <param name="dataType"></param>
		/// <returns>Size in bytes.</returns>
		private int GetDataTypeSize(SqlDbType dataType)
		{
			// Returns fixed byte sizes for integer, money, date and timestamp types. Any other
			// type, text included, falls through to 0.
			if (dataType == SqlDbType.BigInt)
			{
				return 8;
			}
			else if (dataType == SqlDbType.Int)
			{
				return 4;
			}
			else if (dataType == SqlDbType.SmallInt)
			{
				return 2;
			}
			else if (dataType == SqlDbType.TinyInt)
			{
				return 1;
			}
			else if (dataType == SqlDbType.Money)
			{
				return 8;
			}
			else if (dataType == SqlDbType.SmallMoney)
			{
				return 4;
			}
			else if (dataType == SqlDbType.DateTime)
			{
				return 8;
			}
			else if (dataType == SqlDbType.SmallDateTime)
			{
				return 4;
			}
			else if (dataType == SqlDbType.Timestamp)
			{
				return 8;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// Based on the precision, the storage size for a decimal can be at most 17 bytes (within the possible values).
		/// </summary>
		/// <param name="precision"></param>
		/// <returns>Size in bytes.</returns>
		private int GetDecimalDataSize(int precision)
		{
			// Maps the precision to its storage band. Example: precision 12 falls in 10 to 19 and
			// gives 9 bytes; precision 0 or anything above 38 gives 0.
			if (precision >= 1 && precision <= 9)
			{
				return 5;
			}
			else if (precision >= 10 && precision <= 19)
			{
				return 9;
			}
			else if (precision >= 20 && precision <= 28)
			{
				return 13;
			}
			else if (precision >= 29 && precision <= 38)
			{
				return 17;
			}
			else
			{
				return 0;
			}
		}

		/// <summary>
		/// The storage size of an SQL Server REAL data type is 4 bytes.
		/// </summary>
		/// <param name="precision"></param>
		/// <returns>Size in bytes.</returns>
		private int GetRealTypeDataSize(int precision)
		{
			// Uses the same precision bands as FLOAT, so the result can be 4, 8 or 0 depending on
			// the precision passed.
			return GetFloatDataSize(precision);
		}		
		
		/// <summary>
		/// The storage size of an SQL Server FLOAT data type is 4 or 8 bytes, depending on the precision.
		/// </summary>
		/// <param name="precision"></param>
		/// <returns>Size in bytes.</returns>
		private int GetFloatDataSize(int precision)
		{
			// Precision 24 gives 4 bytes and precision 25 gives 8; a precision outside 1 to 53
			// gives 0.
			if (precision >= 1 && precision <= 24)
			{
				return 4;
			}
			else if (precision >= 25 && precision <= 53)
			{
				return 8;
			}
			else
			{
				return 0;
			}
		}


		/// <summary>
		/// Turns the rows of an OLE DB Tables schema table into TableSchema objects that have no
		/// columns yet. Rows with a null or DBNull TABLE_NAME are skipped.
		/// </summary>
		private List<TableSchema> GetBasicSchemas(DataSet dataSet)
		{
			List<TableSchema> schemas = new List<TableSchema>();
			
			// Only the first table of the set is read, which is the one the callers add just
			// before the call.
			DataTable tables = dataSet.Tables[0];
			for (int i=0; i<tables.Rows.Count; i++)
			{
				object tableName = tables.Rows[i]["TABLE_NAME"];
				object tableType = tables.Rows[i]["TABLE_TYPE"];

				if (tableName != null && tableName != DBNull.Value)
				{
					TableSchema schema = new TableSchema(this.ProviderName, this.DatabaseName, tableName.ToString(), DateTime.MinValue, DateTime.MinValue, String.Empty, null);

                    // The TableType property is always set; a non-string TABLE_TYPE is recorded as
                    // "Unknown".
                    if (tableType is string)
                    {
                        schema.Properties.Add(PROPERTY_TABLETYPE, tableType as string);
                    }
                    else
                    {
                        schema.Properties.Add(PROPERTY_TABLETYPE, "Unknown");
                    }
					schemas.Add(schema);
				}
			}

			return schemas;
		}

		/// <summary>
		/// Attaches the columns found in an OLE DB Columns schema table to the matching schemas
		/// from GetBasicSchemas. Column rows for tables not in the list are ignored.
		/// </summary>
		private void AddColumnsToSchemas(List<TableSchema> schemas, DataTable dataTable)
		{
			// The key is the schema name and the table name joined with no separator, or the table
			// name alone when there is no schema name; each column row is matched with the same
			// rule.
			Dictionary<string, TableSchema> lookup = new Dictionary<string, TableSchema>(schemas.Count);
			for (int i=0; i<schemas.Count; i++)
			{
				TableSchema schema = schemas[i];

				string qualifiedName;
				if (schema.SchemaName == null)
				{
					qualifiedName = schema.TableName;
				}
				else
				{
					qualifiedName = schema.SchemaName + schema.TableName;
				}

				// Dictionary.Add throws ArgumentException if two schemas produce the same key.
				lookup.Add(qualifiedName, schema);
			}

			for (int i=0; i<dataTable.Rows.Count; i++)
			{
				System.Data.DataRow row = dataTable.Rows[i];

				object tableName = row["TABLE_NAME"];
				object tableSchema = row["TABLE_SCHEMA"];

				if (tableName != null && tableName != DBNull.Value && tableName is string)
				{
					string tn = tableName as string;
					string ts = tableSchema as string;

					string qualifiedName;
					if (ts == null)
					{
						qualifiedName = tn;
					}
					else
					{
						qualifiedName = ts + tn;
					}

					TableSchema schema;
					// Only tables already present in the list receive columns, so a caller that
					// filtered the tables also filters the columns.
					if (lookup.TryGetValue(qualifiedName, out schema))
					{
						string cn = (string)row["COLUMN_NAME"];
						OleDbType type = (OleDbType)row["DATA_TYPE"];

						bool validSchema = true;

						// NVarChar is only a starting value; if the mapper throws, the column is
						// dropped instead of being kept with that type.
						SqlDbType sqlDbType = SqlDbType.NVarChar;
						try
						{
							sqlDbType = SqlDbTypeMapper.FromAccess2007TypeName(type);
						}
						catch (Exception)
						{
							validSchema = false;
						}

						long columnFlags = ((long)row["COLUMN_FLAGS"]);
						// A column whose COLUMN_FLAGS value equals exactly 234 is left out of the
						// schema.
						if (columnFlags == (234))
						{
							validSchema = false;
						}

						if (validSchema)
						{
							object charMaximumLength = row["CHARACTER_MAXIMUM_LENGTH"];
							object numericPrecision = row["NUMERIC_PRECISION"];
							object numericScale = row["NUMERIC_SCALE"];

							DataColumn column = new DataColumn(cn, cn, sqlDbType, 0);

							// Text columns take their size from CHARACTER_MAXIMUM_LENGTH; all
							// other columns get a size computed from type and precision by the
							// size helpers.
							if (column.IsText)
							{
								column.DataSize = Convert.ToInt32(charMaximumLength);
							}
							else
							{
								// The precision is copied only when it is boxed as a byte and the
								// scale only when it is boxed as an int; otherwise they keep the
								// column's defaults, which then affect the size lookups below.
								if (numericPrecision is byte) column.NumericPrecision = ((byte)numericPrecision);
								if (numericScale is int) column.NumericScale = ((int)numericScale);

								if (sqlDbType == SqlDbType.Float)
								{
									column.DataSize = GetFloatDataSize(column.NumericPrecision);
								}
								else if (sqlDbType == SqlDbType.Real)
								{
									column.DataSize = GetRealTypeDataSize(column.NumericPrecision);
								}
								else if (sqlDbType == SqlDbType.Decimal)
								{
									column.DataSize = GetDecimalDataSize(column.NumericPrecision);
								}
								else
								{
									column.DataSize = GetDataTypeSize(sqlDbType);
								}
							}

							schema.DataColumns.Add(column);
						}
					}
				}
			}
		}

		/// <summary>
		/// Builds the connection string on the first call and reuses it afterwards. Each call
		/// returns a new, unopened OleDbConnection.
		/// </summary>
		public override IDbConnection GetPreparedConnection()
		{
			if (connectionString == null)
			{
				ConnectionInfo cw = new ConnectionInfo();
				cw.Add("Provider", "Microsoft.ACE.OLEDB.12.0");
				// With a null database name, GetSQLiteFileName returns the server name unchanged,
				// so the server name is used as the file path.
				cw.Add("Data Source", GetSQLiteFileName(serverName, null));

				// The database password key is added only when a password is present.
				if (password != null) cw.Add("Jet OLEDB:Database Password", password);

				connectionString = cw.ToString();
			}

			OleDbConnection localConnection = new OleDbConnection(this.connectionString);

			return localConnection;
		}

		public override ISqlScripter GetSqlScripter()
		{
			return new Access2007ScriptGenerator();
		}

		/// <summary>
		/// Reads the table's schema first and then loads every row as an object array in reader
		/// field order. The inherited connection must already be open for ExecuteReader to work.
		/// </summary>
		public override Table GetRawTable(string tableName)
		{
			TableSchema sc = this.GetRawTableSchema(tableName);
			Table table = new Table(sc);

			OleDbConnection cs = (OleDbConnection)this.connection;

			OleDbCommand cmd = cs.CreateCommand();
			cmd.CommandText = SqlGenerator.SelectRows(tableName, null, null, this.culture);
			using (OleDbDataReader rs = cmd.ExecuteReader())
			{
				while (rs.Read())
				{
					object[] row = new object[rs.FieldCount];
					rs.GetValues(row);
					table.DataRows.Add(row);
				}
			}

			return table;
		}

		/// <summary>
		/// Runs two schema queries restricted to a single table name and returns the first schema
		/// found.
		/// </summary>
		protected override TableSchema GetRawTableSchema(string tableName)
		{
			if (tableName == null) throw new ArgumentNullException("tableName");

			OleDbConnection conn = (OleDbConnection)this.connection;

			// OLE DB schema restrictions are positional, and index 2 is TABLE_NAME for both the
			// Tables and the Columns rowsets.
			object[] restrictions = new object[4];
			restrictions[2] = tableName;

			DataTable tables = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, restrictions);
			DataSet dataSet = new DataSet();
			dataSet.Tables.Add(tables);
			List<TableSchema> schemas = this.GetBasicSchemas(dataSet);

			restrictions = new object[4];
			restrictions[2] = tableName;
			DataTable columns = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, restrictions);
			this.AddColumnsToSchemas(schemas, columns);

			// An unknown table name leaves the list empty, and indexing element 0 then throws
			// ArgumentOutOfRangeException.
			return schemas[0];
		}

		/// <summary>
		/// Performs the same two schema queries as GetRawTableSchema and returns the first match.
		/// </summary>
		protected override TableSchema GetTableSchema2(string tableName)
		{
			if (tableName == null) throw new ArgumentNullException("tableName");

			OleDbConnection conn = (OleDbConnection)this.connection;

			object[] restrictions = new object[4];
			restrictions[2] = tableName;

			DataTable tables = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, restrictions);
			DataSet dataSet = new DataSet();
			dataSet.Tables.Add(tables);
			List<TableSchema> schemas = this.GetBasicSchemas(dataSet);

			restrictions = new object[4];
			restrictions[2] = tableName;
			DataTable columns = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, restrictions);
			this.AddColumnsToSchemas(schemas, columns);

			return schemas[0];
		}

		/// <summary>
		/// All-null restrictions return every table; the indexes are not read whatever fetchIndexes
		/// says.
		/// </summary>
		protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
		{
			OleDbConnection conn = (OleDbConnection)this.connection;

			object[] restrictions = new object[4];

			DataTable tables = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, restrictions);
			DataSet dataSet = new DataSet();
			dataSet.Tables.Add(tables);
			List<TableSchema> schemas = this.GetBasicSchemas(dataSet);

			// When column fetching is skipped, the schemas are returned without any columns.
			if (fetchColumns)
			{
				restrictions = new object[4];
				DataTable columns = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, restrictions);
				this.AddColumnsToSchemas(schemas, columns);
			}

			return schemas;
		}

		/// <summary>
		/// Gets all foreign keys, keeps those whose FK_TABLE_NAME equals the given name, and copies
		/// three values from each into a new three-column table.
		/// </summary>
		protected override DataTable GetSchemaRelationshipDataTable(string tableName)
		{
			OleDbConnection conn = (OleDbConnection)this.connection;

			DataTable schema = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Foreign_Keys, null); 

			// Single quotes are doubled for the DataTable.Select expression syntax; a null name is
			// treated as empty.
			System.Data.DataRow[] rows = schema.Select("FK_TABLE_NAME='" + (tableName ?? string.Empty).Replace("'", "''") + "'");

			DataTable relations = new DataTable();
			relations.Columns.Add("FK_COLUMN_NAME");
			relations.Columns.Add("PK_TABLE_NAME");
			relations.Columns.Add("PK_COLUMN_NAME");

			for (int i = 0; i < rows.Length; i++)
			{
				// The values are taken by position from the Foreign_Keys rowset, at positions 9, 2
				// and 3, in the order of the three columns created above.
				object[] relation = new object[] 
				{
					rows[i][9],
					rows[i][2],
					rows[i][3]
				};

				relations.Rows.Add(relation);
			}

			return relations;
		}

		protected override string QueryProviderName
		{
			get { return QUERY_PROVIDER_NAME; }
		}

		protected override bool IsOlap
		{
			get { return false; }
		}

		/// <summary>
		/// With this set to false, the base class does not share connections for this database
		/// through its global pool.
		/// </summary>
		protected override bool UseGlobalConnectionPool
		{
			get { return false; }
		}

		internal override IExceptionProvider GetExceptionProvider()
		{
			return Access2007ExceptionProvder.Instance;
		}

		internal override IMetadataProvider GetMetadataProvider()
		{
			return new Access2007MetadataProvider(this);
		}

		public override DateTime TableLastModified(string tableName)
		{
			throw new Exception("The method or operation is not implemented.");
		}
	
		public override int MaxIndexSize
		{
			get { return Access2007Database.MAX_INDEX_SIZE; }
		}

		public override int MaxRowSize
		{
			get { return Access2007Database.MAX_ROW_SIZE; }
		}

		public override int MaxColumnSize
		{
			get { return Access2007Database.MAX_COLUMN_SIZE; }
		}

		public override int MaxColumnsPerIndex
		{
			get { return Access2007Database.MAX_COLUMNS_PER_INDEX; }
		}

		public override string ProviderName
		{
			get
			{
				return Access2007Database.PROVIDER;
			}
		}

		/// <summary>
		/// Null and DBNull count as success but leave newValue at long.MinValue, so callers must
		/// check the input, not the output, to detect a missing value.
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
				newValue = ((long)value);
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
				newValue = Convert.ToInt64(d);
				// A fractional part marks the result as truncated. Convert.ToInt64 rounds to the
				// nearest value with ties going to even, so 3.7 gives 4 and 2.5 gives 2, both
				// flagged Truncated; values outside the long range throw OverflowException.
				if ((d - Math.Floor(d)) == 0)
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
				newValue = Convert.ToInt64(d);
				if ((d - Math.Floor(d)) == 0)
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
				long result;
				// Strings are parsed with the current culture's number rules; text that does not
				// parse returns Failure and leaves newValue at long.MinValue.
				if (long.TryParse(value.ToString(), out result))
				{
					newValue = result;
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
		/// Every numeric type other than int is flagged Truncated whatever its value, so a short of
		/// 5 returns 5 with Success and Truncated.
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
				// Convert.ToInt32 throws OverflowException for a long outside the int range
				// instead of returning a flag.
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
				int result;
				if (int.TryParse(value.ToString(), out result))
				{
					newValue = result;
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
		/// Follows the same pattern as CastToInt: only short passes through unflagged, other
		/// numbers are flagged Truncated, and out-of-range values throw OverflowException.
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
				short result;
				if (short.TryParse(value.ToString(), out result))
				{
					newValue = result;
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
		/// Converting a long, int, short or double to decimal is reported as plain Success, without
		/// any Truncated flag.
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
				newValue = ((decimal)value);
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
				decimal result;
				// The string is parsed with the current culture, so whether "1,5" parses as one
				// and a half depends on the thread culture.
				if (decimal.TryParse(value as string, out result))
				{
					newValue = result;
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
		/// Every non-null value succeeds through ToString, so this cast never reports Failure.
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

		protected override AnalyticDatabase.DataTypeCastResult CastToDateTime(object value, System.Globalization.CultureInfo culture, out DateTime newValue)
		{
			newValue = DateTime.MinValue;
			if (value == null || value == DBNull.Value)
			{
				return AnalyticDatabase.DataTypeCastResult.Success;
			}

			if (culture ==  null)
			{
				culture = System.Globalization.CultureInfo.CurrentCulture;
			}

			// Only values that are already DateTime succeed; strings and any other type return
			// Failure with newValue left at DateTime.MinValue.
			if (value is DateTime)
			{
				newValue = ((DateTime)value);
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

		public override bool SupportsGracefulCancellation
		{
			get { throw new Exception("The method or operation is not implemented."); }
		}

		/// <summary>
		/// Turns each row of the table into its own INSERT statement, formatting each cell as a SQL
		/// literal in column order.
		/// </summary>
		protected override List<string> InsertSQL(string tableName, ITable table)
		{
			// Resets the row enumerator so that the walk always starts at the first row.
			table.DataRows.Reset();

			List<string> rows = new List<string>();

			while (table.DataRows.MoveNext())
			{
				IDataRow r = table.DataRows.CurrentRow;
				string comma = ", ";

				StringBuilder sb = new StringBuilder();
				for (int j = 0; j < table.DataColumns.Count; j++)
				{
					// An empty row yields NULL for every column, so the value count still matches
					// the column count.
					if (r.IsEmpty)
					{
						sb.Append("NULL");
					}
					else if (r[j] is ErroneousRowItem || r[j] == DBNull.Value || r[j] == null)
					{
						sb.Append("NULL");
					}
					else if (r[j] is DateTime)
					{
						DateTime dt = (DateTime)r[j];
						// We cannot control the context in which this result will be used.
						// Precaution: Avoid dates before 1900.
						dt = Helpers.RaiseTo1900(dt);
						// The universal sortable pattern gives yyyy-MM-dd HH:mm:ss followed by a
						// Z, which is trimmed off; no time-zone conversion is applied.
						sb.Append("'" + dt.ToString("u").TrimEnd('Z') + "'");
					}
					else if (r[j] is decimal)
					{
						decimal dec = (decimal)r[j];
						// Decimals are written with the column's scale as fixed digits, for
						// example 3.14159 at scale 2 becomes "3.14". The separator is always a
						// period.
						sb.Append(dec.ToString("F" + ((IDataColumnContainer)table.DataColumns)[j].NumericScale, CultureInfo.InvariantCulture));
					}
					else if (r[j] is long)
					{
						long lo = (long)r[j];
						sb.Append(lo);
					}
					else if (r[j] is int)
					{
						int ni = (int)r[j];
						sb.Append(ni);
					}
					else if (r[j] is float)
					{
						// StringBuilder.Append writes a float using the current culture. Short,
						// double and any other type fall through to the quoted-text branch.
						float fl = (float)r[j];
						sb.Append(fl);
					}
					else if (r[j] != null)
					{
						// Text values have their single quotes doubled so that they cannot end the
						// literal early.
						string s = r[j].ToString();
						sb.Append("'" + s.Replace("'", "''") + "'");
					}

					if (j < table.DataColumns.Count - 1)
					{
						sb.Append(comma);
					}
				}
				// The table name is passed on unqualified; InsertColumn quotes it itself.
				rows.Add(Access2007Database.SqlGenerator.InsertColumn(tableName, sb.ToString()));
			}

			return rows;
		}

		protected override List<string> CreateTableSQL(string tableName, ITable table)
		{
			return new List<string>(new string[]
			{
				Access2007Database.SqlGenerator.CreateTable(tableName, table.DataColumns)
			});
		}

		/// <summary>
		/// Produces one CREATE INDEX statement per index, in the order of the container's indexes.
		/// </summary>
		protected override List<string> CreateIndexSQL(string tableName, ITableIndexDictionary indexes)
		{
			List<string> cmds = new List<string>();

			for (int i=0; i<indexes.Count; i++)
			{
				cmds.Add(Access2007Database.SqlGenerator.CreateIndex(tableName, ((ITableIndexContainer)indexes)[i]));
			}

			return cmds;
		}

		protected override List<string> DropTableSQL(string tableName)
		{
			return new List<string>(new string[]
			{
				Access2007Database.SqlGenerator.DeleteTable(tableName)
			});
		}

		protected override List<string> DeleteAllRowsSQL(string tableName)
		{
			return new List<string>(new string[]
			{
				Access2007Database.SqlGenerator.DeleteTableContent(tableName)
			});
		}

		/// <summary>
		/// This override and the three after it throw instead of returning SQL.
		/// </summary>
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

		/// <summary>
		/// The out column name is tbl_name, matching the column that the generated sqlite_master
		/// query selects.
		/// </summary>
		protected override string SelectAllTableNamesSQL(string database, out string tableColumnName)
		{
			tableColumnName = "tbl_name";
			return Access2007Database.SqlGenerator.TableSchema(database, null);
		}

		/// <summary>
		/// Returns a new properties object on every read, using DatabaseName as the path and an
		/// empty fourth argument.
		/// </summary>
		public override ConnectionProperties ConnectionProperties
		{
			get { return new Access2007ConnectionProperties(this.DatabaseName, this.UserName, this.Password, string.Empty, this.Culture); }
		}

		/// <summary>
		/// Builds a file name from a server name and an optional database name. Example: server
		/// data and database sales give data_sales.db.
		/// </summary>
		public static string GetSQLiteFileName(string serverName, string dataBaseName)
		{
			// A null or empty database name, or one equal to PrismDatabase.Database, returns the
			// server name unchanged.
			if (dataBaseName != null && dataBaseName != string.Empty && dataBaseName != PrismDatabase.Database)
			{
				return serverName + "_" + dataBaseName + ".db";
			}
			else
			{
				return serverName;
			}
		}

		/// <summary>
		/// Looks up the metadata provider registered under QUERY_PROVIDER_NAME when it is
		/// constructed; each lookup method has an empty body, so none of the callbacks passed to
		/// them is ever invoked.
		/// </summary>
		private class Access2007MetadataProvider : IMetadataProvider
		{
			Access2007Database      database;
			Prism.Runtime.UAS.Providers.IProvider  metadataProvider;

			public Access2007MetadataProvider(Access2007Database database)
			{
				// A null database throws at construction, before the provider lookup runs.
				if (database == null) throw new ArgumentNullException("database");

				this.database = database;
				this.metadataProvider = Prism.Runtime.UAS.Providers.ProviderInfo.GetProvider(QUERY_PROVIDER_NAME);
			}

			public void GetAncestorMember(Data.Member member, Data.Level level, Data.MetaDataConsumers.MemberConsumerMethod callback1, Data.MetaDataConsumers.TimeMemberConsumerMethod callback2)
			{
			}

			public void GetDefaultMember(Data.Dimension dimension, Data.MetaDataConsumers.MemberConsumerMethod callback1, Data.MetaDataConsumers.TimeMemberConsumerMethod callback2)
			{
			}

			public void GetDefaultMeasure(Data.Dimension dimension, Data.MetaDataConsumers.MeasureConsumerMethod callback)
			{
			}

			public void GetLevelAttributes(Data.Level level, Data.MetaDataConsumers.MemberAttributeConsumerMethod callback)
			{
			}

			public void GetMemberAttributes(Data.Member member, Data.MetaDataConsumers.MemberAttributeConsumerMethod callback)
			{
			}
		}
	}
}
