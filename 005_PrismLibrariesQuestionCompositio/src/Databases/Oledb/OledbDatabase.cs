/*
 * Exposes OLE DB data sources as a storage and analytic database: it reads table and column
 * metadata, turns it into TableSchema objects with storage sizes, casts values to analytic types,
 * and builds the SQL text for creating, filling, indexing, dropping and selecting tables. Metadata
 * always takes two steps. GetBasicSchemas makes one TableSchema per table row, and then
 * AddColumnsToSchemas attaches column rows to those schemas, looking them up by schema name plus
 * table name. The column rows come either from the OLE DB Columns schema rowset or from a data
 * reader's schema table. The OLE DB connection held by the base class serves all metadata and row
 * reads. The fixed culture field keeps the numeric text in generated SQL independent of machine
 * settings.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using System.Globalization;
using System.Text;

using Prism.Libraries.QuestionComposition.Databases.LocalData;
using Prism.Libraries.QuestionComposition.UalClient;
using ConnectionInfo = Prism.Libraries.QuestionComposition.UalClient.ConnectionInfo;

namespace Prism.Libraries.QuestionComposition.Databases.Oledb {
	/// <summary>
	/// This class achieves the implementation of the Database interface for 
	/// performing UAL manipulations on OLE DB data sources.
	/// </summary>
	[QueryRunnerAttribute(typeof(SqlQuery), typeof(SqlQueryRunner))]
	[DefaultQuery(typeof(SqlQuery))]
	public class OledbDatabase : StorageDatabase, IStorageDatabase, IAnalyticDatabase {

		/// <summary>
		/// ProviderName returns this value, and GetBasicSchemas stores it in every TableSchema it
		/// creates.
		/// </summary>
		public const string PROVIDER = "OleDb";
        public const string QUERY_PROVIDER_NAME = "sql";
		/// <summary>
		/// Key under which GetBasicSchemas stores each table's type string in
		/// TableSchema.Properties.
		/// </summary>
		private const String PROPERTY_TABLETYPE = "TableType";


		private const int TEXT_COLUMN_MAX_SIZE = 100;
		private const int SQL_SERVER_MAX_ROW_SIZE = 8060;
		private const int SQL_SERVER_MAX_COL_SIZE = 8000;
		private const int SQL_SERVER_MAX_INDEX_SIZE = 900;
		private const int MAX_COLUMNS_PER_INDEX = 16;
		/// <summary>
		/// The size-limit properties near the end of the class return the MAX_* values.
		/// </summary>
		private const int MAX_ROW_SIZE = 7860;
		private const int MAX_COLUMN_SIZE = 8000;
		private const int MAX_INDEX_SIZE = 900;
		
		/// <summary>
		/// Connection settings; GetPreparedConnection builds its connection from
		/// cp.ConnectionString, and the ConnectionProperties property returns this object.
		/// </summary>
		protected readonly OleDbConnectionProperties cp;
		protected readonly string localMachine = Environment.MachineName;

		/// <summary>
		/// LCID 1033 with user overrides turned off. Formatting through this culture stays the same
		/// whatever the machine's regional settings are; InsertSQL and GetRawTable pass it on.
		/// </summary>
		protected readonly CultureInfo culture = new CultureInfo(1033, false);

		/// <summary>
		/// Stores the properties without checking them, so a null cp only fails later when a
		/// connection is prepared.
		/// </summary>
		public OledbDatabase(OleDbConnectionProperties cp) {
			this.cp = cp;
		}

		#region Metadata Retrieval

		/// <summary>
		/// Fixed byte sizes for fixed-length integer, money and date types. Any other type returns
		/// 0. AddColumnsToSchemas calls this for non-text columns that are not Float, Real or
		/// Decimal.
		/// </summary>
		private int GetDataTypeSize(SqlDbType dataType) {
			switch (dataType) {
				case SqlDbType.BigInt: return 8;
				case SqlDbType.Int: return 4;
				case SqlDbType.SmallInt: return 2;
				case SqlDbType.TinyInt: return 1;
				case SqlDbType.Money: return 8;
				case SqlDbType.SmallMoney: return 4;
				case SqlDbType.DateTime: return 8;
				case SqlDbType.SmallDateTime: return 4;
				case SqlDbType.Timestamp: return 8;
			}
			return 0;
		}

		/// <summary>
		/// Storage bytes grow with decimal precision, e.g. precision 12 falls in 10..19 and gives
		/// 9, and precision 38 gives 17. A precision outside 1..38, including 0, gives 0.
		/// </summary>
		private int GetDecimalDataSize(int precision) {
			if (precision >= 1 && precision <= 9) {
				return 5;
			} else if (precision >= 10 && precision <= 19) {
				return 9;
			} else if (precision >= 20 && precision <= 28) {
				return 13;
			} else if (precision >= 29 && precision <= 38) {
				return 17;
			}
			return 0;
		}

		/// <summary>
		/// Real columns follow the same precision-to-bytes rule as Float.
		/// </summary>
		private int GetRealTypeDataSize(int precision) {
			return GetFloatDataSize(precision);
		}

		/// <summary>
		/// Precision 24 gives 4 bytes and 53 gives 8. A precision of 0 or above 53 gives 0.
		/// </summary>
		private int GetFloatDataSize(int precision) {
			if (precision >= 1 && precision <= 24) {
				return 4;
			} else if (precision >= 25 && precision <= 53) {
				return 8;
			}
			return 0;
		}
		/// <summary>
		/// Reads rows of the Tables schema rowset by column name. Rows with a null or DBNull
		/// TABLE_NAME are skipped. A TABLE_TYPE that is not a string is recorded as "Unknown". Both
		/// dates start at DateTime.MinValue.
		/// </summary>
		private List<TableSchema> GetBasicSchemas(DataSet dataSet) {
			List<TableSchema> schemas = new List<TableSchema>();
			DataTable dataTable = dataSet.Tables[0];

			for (int i = 0; i < dataTable.Rows.Count; i++) {
				object tableName = dataTable.Rows[i]["TABLE_NAME"];
				object tableType = dataTable.Rows[i]["TABLE_TYPE"];
				object schemaName = dataTable.Rows[i]["TABLE_SCHEMA"];
				if (tableName != null && tableName != DBNull.Value) {
					// A DBNull TABLE_SCHEMA becomes an empty string here, not null, and
					// AddColumnsToSchemas builds its key from that value.
					TableSchema schema = new TableSchema(ProviderName, DatabaseName, tableName.ToString(), DateTime.MinValue, DateTime.MinValue, String.Empty, schemaName.ToString());
					if (tableType is string) {
						schema.Properties.Add(PROPERTY_TABLETYPE, tableType as string);
					} else {
						schema.Properties.Add(PROPERTY_TABLETYPE, "Unknown");
					}
                    schemas.Add(schema);
				}
			}
			return schemas;
		}

		/// <summary>
		/// Variant for rows from GetSchema("Tables"), which are read by position: 1 is the schema,
		/// 2 the table name, 3 the type. Because of the "as string", a DBNull schema becomes null
		/// here. A non-null sql is stored as each schema's SqlExpression.
		/// </summary>
		private List<TableSchema> GetBasicSchemas(DataSet dataset, string sql) {

			DataTable dataTable = dataset.Tables[0];

			List<TableSchema> schemas = new List<TableSchema>();
			for (int i = 0; i < dataTable.Rows.Count; i++) {
				object tableName = dataTable.Rows[i][2];
				object tableType = dataTable.Rows[i][3];
				string schemaName = dataTable.Rows[i][1] as string;
				if (tableName != null && tableName != DBNull.Value) {
					TableSchema schema = new TableSchema(ProviderName, DatabaseName, tableName.ToString(), DateTime.MinValue, DateTime.MinValue, String.Empty, schemaName);
					if (tableType is string) {
						schema.Properties.Add(PROPERTY_TABLETYPE, tableType as string);
					} else {
						schema.Properties.Add(PROPERTY_TABLETYPE, "Unknown");
					}
					if (sql != null) {
						schema.SqlExpression = sql;
					}
					schemas.Add(schema);
				}
			}
			return schemas;
		}

		/// <summary>
		/// Key rule: schema name joined directly to table name with no separator, e.g. "dbo" and
		/// "Orders" give "dboOrders". A null schema uses the table name alone. Two schemas with the
		/// same key make Dictionary.Add throw, so callers must pass unique schema/table pairs.
		/// </summary>
		private void AddColumnsToSchemas(List<TableSchema> schemas, DataTable dataTable) {

			// build temporary lookup table for schemas
			Dictionary<string, TableSchema> schemaDictionary = new Dictionary<string, TableSchema>(schemas.Count);

			for (int i = 0; i < schemas.Count; i++) {
				TableSchema schema = schemas[i];
				string name;
				if (schema.SchemaName == null) {
					name = schema.TableName;
				} else {
					name = schema.SchemaName + schema.TableName;
				}
				schemaDictionary.Add(name, schema);
			}

			for (int i = 0; i < dataTable.Rows.Count; i++) {
				System.Data.DataRow row = dataTable.Rows[i];
				// Rows of the Columns schema rowset are matched by the table named in the row;
				// reader schema rows carry no table name and go to the first schema in the list.
				object tableName = row.Table.Columns.Contains("TABLE_NAME") ? row["TABLE_NAME"] : schemas[0].TableName;
				object schemaName = row.Table.Columns.Contains("TABLE_SCHEMA") ? row["TABLE_SCHEMA"] : schemas[0].SchemaName;

				// Column rows whose table name is not a string, or whose key has no matching
				// schema, are ignored.
				if (tableName != null && tableName != DBNull.Value && tableName is string) {
					string tableName2 = tableName as string;
					string schemaName2 = schemaName as string;
					string name;
					if (schemaName2 == null) {
						name = tableName2;
					} else {
						name = schemaName2 + tableName2;
					}

					TableSchema tableSchema;
					if (schemaDictionary.TryGetValue(name, out tableSchema)) {
						// The reader schema table calls the name "ColumnName" and the Columns
						// rowset calls it "COLUMN_NAME"; GetColumnValue picks whichever one
						// exists.
						string columnName = (string)GetColumnValue(row, "ColumnName", "COLUMN_NAME");

						// The provider type code is converted to an integer and then to OleDbType.
						OleDbType oleDbType = ((OleDbType)Convert.ToInt32(GetColumnValue(row, "ProviderType", "DATA_TYPE")));
						bool added = true;
						SqlDbType sqlType = SqlDbType.NVarChar;
						// If the OLE DB type cannot be mapped, the column is dropped without an
						// error. The NVarChar default is never stored.
						try {
							sqlType = SqlDbTypeMapper.FromAccess2007TypeName(oleDbType);
						} catch (Exception) {
							added = false;
						}

						if (added) {
							object columnSize = GetColumnValue(row, "ColumnSize", "CHARACTER_MAXIMUM_LENGTH");
							object numericPrecision = GetColumnValue(row, "NumericPrecision", "NUMERIC_PRECISION");
							object numericScale = GetColumnValue(row, "NumericScale", "NUMERIC_SCALE");

							DataColumn dataColumn = new DataColumn(columnName, columnName, sqlType, 0);
							if (dataColumn.IsText) {
								dataColumn.DataSize = Convert.ToInt32(columnSize);
							} else {
								// Precision and scale are copied whenever a value is present;
								// a null value leaves the DataColumn default.
								if (numericPrecision != null && numericPrecision != DBNull.Value) {
									dataColumn.NumericPrecision = Convert.ToByte(numericPrecision);
								}
								if (numericScale != null && numericScale != DBNull.Value) {
									dataColumn.NumericScale = Convert.ToInt32(numericScale);
								}
								// Worked sizes: Float with precision 53 gives 8, Decimal with
								// precision 18 gives 9, Int gives 4 through GetDataTypeSize. The
								// precision used is the one just copied, or the DataColumn default
								// when none was present.
								if (sqlType == SqlDbType.Float) {
									dataColumn.DataSize = GetFloatDataSize(dataColumn.NumericPrecision);
								} else if (sqlType == SqlDbType.Real) {
									dataColumn.DataSize = GetRealTypeDataSize(dataColumn.NumericPrecision);
								} else if (sqlType == SqlDbType.Decimal) {
									dataColumn.DataSize = GetDecimalDataSize(dataColumn.NumericPrecision);
								} else {
									dataColumn.DataSize = GetDataTypeSize(sqlType);
								}
							}
							tableSchema.DataColumns.Add(dataColumn);
						}
					}
				}
			}
		}
		/// <summary>
		/// One lookup serves both metadata sources. The reader-style name is tried first, and
		/// otherwise the rowset column is read, which throws if neither column exists.
		/// </summary>
		private static object GetColumnValue(System.Data.DataRow row, string readerName, string rowsetName) {
			return row.Table.Columns.Contains(readerName) ? row[readerName] : row[rowsetName];
		}
		#endregion

		/// <summary>
		/// Returns a new OleDbConnection built from cp.ConnectionString without opening it; the
		/// caller opens and disposes it.
		/// </summary>
		public override System.Data.IDbConnection GetPreparedConnection() {
			if (cp.ConnectionString == null) {
				ConnectionInfo ci = new ConnectionInfo();
				ci.Add("Provider", @"Microsoft.ACE.OLEDB.12.0");
				ci.Add("Data Source", GetSQLiteFileName(serverName,null));
				if (password != null)
					ci.Add("Jet OLEDB:Database Password", password);

                connectionString = ServerName;
			}

            OleDbConnection con = new OleDbConnection(cp.ConnectionString);
			return con;
        }

        public override Databases.Translation.ISqlScripter GetSqlScripter() {
            return new Translation.OledbScriptGenerator();
        }

        /// <summary>
        /// Loads the schema first and then every row through the shared base-class connection,
        /// which must already be open for ExecuteReader. Each row is copied into a new object array
        /// in reader column order.
        /// </summary>
        public override Table GetRawTable(string tableName) {
			TableSchema schema = this.GetRawTableSchema(tableName);
			Table table = new Table(schema);

			OleDbConnection conn = (OleDbConnection)connection;

			OleDbCommand cmd = conn.CreateCommand();

			// With null column arrays, SelectRows produces "SELECT * FROM [name]" with the name
			// bracketed.
			cmd.CommandText = SqlGenerator.SelectRows(tableName, null, null, culture);

			using (OleDbDataReader r = cmd.ExecuteReader()) {
				while (r.Read()) {
					object[] rowData = new object[r.FieldCount];
					r.GetValues(rowData);
					table.DataRows.Add(rowData);
				}
			}
			return table;   
		}

		/// <summary>
		/// The third restriction slot is the table name in both the Tables and Columns rowsets, so
		/// only that table's rows come back. Only the first schema is returned. If no table
		/// matches, the list is empty and schemas[0] throws ArgumentOutOfRangeException.
		/// </summary>
		protected override TableSchema GetRawTableSchema(string tableName) {
			if (tableName == null) {
				throw new ArgumentNullException("tableName");
			}
            OleDbConnection conn = (OleDbConnection)connection;

			//Get information about the table (getting data type info in the step below does not give us data size info).
			object[] restrictions = new object[] { null, null, tableName, null };
			DataTable tableTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, restrictions);
			DataSet tableSet = new DataSet();
			tableSet.Tables.Add(tableTable); // set takes the ownership from the table
			List<TableSchema> schemas = GetBasicSchemas(tableSet);

			// get meta data of the table
			restrictions = new object[] { null, null, tableName, null };
			// The fourth restriction is left null, so every column of the table is returned.
			DataTable columnTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, restrictions);


			AddColumnsToSchemas(schemas, columnTable);

			return schemas[0];
		}

		/// <summary>
		/// Takes its columns from the result of sql, not from the table itself. It keeps only the
		/// GetSchema("Tables") rows named tableName, builds schemas that carry the sql, then reads
		/// column metadata with a SchemaOnly reader. Any failure inside the try returns null,
		/// including finding no table. A failure from ExecuteReader itself happens before the try
		/// and propagates.
		/// </summary>
		public TableSchema GetRawTableSchema(string tableName, string sql) {
		   
            if (tableName == null) {
                throw new ArgumentNullException("tableName");
            }
			OleDbConnection conn = (OleDbConnection)connection;
			DataSet tableDataSet = new DataSet();
			DataTable tableTable = conn.GetSchema("Tables");
			for (int i = 0; i < tableTable.Rows.Count; i++) {
				// string.Equals is ordinal and case-sensitive, so "orders" does not keep the row
				// for "Orders".
				if (!tableTable.Rows[i]["TABLE_NAME"].ToString().Equals(tableName)) {
					tableTable.Rows.RemoveAt(i);
					// After RemoveAt(0), the next row moves to index 0, so i-- keeps the loop from
					// skipping it.
					i--;
				}
			}
			tableDataSet.Tables.Add(tableTable);
			List<TableSchema> schemas = GetBasicSchemas(tableDataSet, sql);


			OleDbCommand cmd = conn.CreateCommand();
			cmd.CommandText = sql;
			// SchemaOnly returns column metadata without running the query for rows. The reader is
			// closed on both paths.
			OleDbDataReader reader = cmd.ExecuteReader(CommandBehavior.SchemaOnly);
			try {
				DataSet schemaTable = new DataSet();
				DataTable dataTable = reader.GetSchemaTable();
				schemaTable.Tables.Add(dataTable);
				// A reader schema table has no TABLE_NAME column, so AddColumnsToSchemas sends
				// every result column to schemas[0].
				this.AddColumnsToSchemas(schemas, schemaTable.Tables[0]);
				return schemas[0];
			} catch (Exception) {
				return null;
			} finally {
				reader.Close();
				cmd.Dispose();
			}
		}

		/// <summary>
		/// Follows the same steps as GetRawTableSchema(string), with the same single-table
		/// restriction and the same first-schema result.
		/// </summary>
		protected override TableSchema GetTableSchema2(string tableName) {
			if (tableName == null) {
				throw new ArgumentNullException("tableName");
			}
			OleDbConnection conn = (OleDbConnection)connection;

			//Get information about the table (getting data type info in the step below does not give us data size info).
			object[] restrictions = new object[] { null, null, tableName, null };
			DataTable tableTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, restrictions);
			DataSet tableSet = new DataSet();
			tableSet.Tables.Add(tableTable); // set takes the ownership from the table
			List<TableSchema> schemas = GetBasicSchemas(tableSet);

			// get meta data of the table
			restrictions = new object[] { null, null, tableName, null };
			DataTable columnTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, restrictions);


			AddColumnsToSchemas(schemas, columnTable);

			return schemas[0];
		}

		/// <summary>
		/// With fetchColumns true, all column rows are read and AddColumnsToSchemas attaches them
		/// to the table each row names.
		/// </summary>
		protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes) {
			OleDbConnection conn = (OleDbConnection)connection;

			//Get information about the table (getting data type info in the step below does not give us data size info).
			object[] restrictions = new object[] { null, null, null, null };
			// All four restrictions are null, so every table and view the provider reports is
			// listed.
			DataTable tableTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Tables, restrictions);
			DataSet tableSet = new DataSet();
			tableSet.Tables.Add(tableTable); // set takes the ownership from the table
			List<TableSchema> schemas = GetBasicSchemas(tableSet);

			// Without fetchColumns, each schema holds only its name, schema name and TableType
			// property.
			if (fetchColumns) {
				// get meta data of the table
				restrictions = new object[] { null, null, null, null };
				DataTable columnTable = conn.GetOleDbSchemaTable(OleDbSchemaGuid.Columns, restrictions);


				AddColumnsToSchemas(schemas, columnTable);
			}
			return schemas;
		}

		/// <summary>
		/// Reads the whole Foreign_Keys rowset and filters it in memory for rows whose
		/// FK_TABLE_NAME equals tableName. It copies positions 9, 2 and 3 of each match into
		/// FK_COLUMN_NAME, PK_TABLE_NAME and PK_COLUMN_NAME, in that order.
		/// </summary>
		protected override DataTable GetSchemaRelationshipDataTable(string tableName) {

			DataTable keyTable = ((OleDbConnection)connection).GetOleDbSchemaTable(OleDbSchemaGuid.Foreign_Keys, null);

			//get FK_TABLE_NAME as the Tables name on which the prim ary key(s) during OleDbSchemaGuid.Foreign_Keys
			System.Data.DataRow[] keyTableRow = keyTable.Select("FK_TABLE_NAME='" + (tableName ?? String.Empty).Replace("'", "''") + "'");
			DataTable returner = new DataTable();
			returner.Columns.Add("FK_COLUMN_NAME");
			returner.Columns.Add("PK_TABLE_NAME");
			returner.Columns.Add("PK_COLUMN_NAME");
			for (int i = 0; i < keyTableRow.Length; i++) {
				object[] objs = new object[3] { keyTableRow[i][9], keyTableRow[i][2], keyTableRow[i][3] };
				returner.Rows.Add(objs);
			}
			return returner;
		}

		#region Utility Methods

		protected override string QueryProviderName {
			get { return QUERY_PROVIDER_NAME; }
		}

		protected override bool IsOlap {
			get { return false; }
		}

		protected override bool UseGlobalConnectionPool {
			get { return false; }
		}

		/// <summary>
		/// Returns the shared OledbExceptionProvider instance, not a new object.
		/// </summary>
		internal override IExceptionProvider GetExceptionProvider() {
			return OledbExceptionProvider.Instance;
		}

		/// <summary>
		/// Callers get no metadata provider from this database.
		/// </summary>
		internal override IMetadataProvider GetMetadataProvider() {
			return null;
		}

		public override DateTime TableLastModified(string tableName) {
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// These limits report fixed values: 900-byte indexes, 7860-byte rows, 8000-byte columns
		/// and 16 columns per index.
		/// </summary>
		public override int MaxIndexSize {
			get { return MAX_INDEX_SIZE; }
		}

		public override int MaxRowSize {
			get { return MAX_ROW_SIZE; }
		}

		public override int MaxColumnSize {
			get { return MAX_COLUMN_SIZE; }
		}

		public override int MaxColumnsPerIndex {
			get { return MAX_COLUMNS_PER_INDEX; }
		}

		#endregion Utility Methods

		#region Analytic Database Implementation

		public override string ProviderName {
			get { return PROVIDER; }
		}

		/// <summary>
		/// Null and DBNull succeed with Int64.MinValue left in newValue. Whole-number types widen
		/// without loss. Double and decimal go through Convert.ToInt64, which rounds to the nearest
		/// value with ties to even and throws OverflowException when out of range. Truncated is
		/// added when there was a fraction, e.g. 2.5 gives 2 with Truncated and 3.0 gives 3 with
		/// plain Success. Strings must parse as integers in the current culture, so "1.5" fails.
		/// </summary>
		protected override DataTypeCastResult CastToBigInt(object value, out long newValue) {
			newValue = Int64.MinValue;
			if (value == null || value == DBNull.Value) {
				return DataTypeCastResult.Success;
			} else if (value is long) {
				newValue = (long)value;
				return DataTypeCastResult.Success;
			} else if (value is int) {
				newValue = Convert.ToInt64((int)value);
				return DataTypeCastResult.Success;
			} else if (value is short) {
				newValue = Convert.ToInt64((short)value);
				return DataTypeCastResult.Success;
			} else if (value is double) {
				double val = (double)value;
				newValue = Convert.ToInt64(val);
				// A negative fraction also counts: -2.5 minus its floor -3 is 0.5, so Truncated is
				// set.
				if (((double)(val - Math.Floor(val))) == 0) {
					return DataTypeCastResult.Success;
				} else {
					return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
				}
			} else if (value is decimal) {
				decimal val = (decimal)value;
				newValue = Convert.ToInt64(val);
				if (((decimal)(val - Math.Floor(val))) == 0) {
					return DataTypeCastResult.Success;
				} else {
					return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
				}
			} else if (value is string) {
				long newVal;
				if (Int64.TryParse(value.ToString(), out newVal)) {
					newValue = newVal;
					return DataTypeCastResult.Success;
				}
				return DataTypeCastResult.Failure;
			} else {
				return DataTypeCastResult.Failure;
			}
		}

		/// <summary>
		/// Null and DBNull succeed with newValue null. Every conversion from long, short, double or
		/// decimal reports Truncated, whether or not anything was lost. Convert.ToInt32 throws
		/// OverflowException for a long or double outside the int range and rounds 2.5 to 2. A
		/// string succeeds only when Int32.TryParse accepts it.
		/// </summary>
		protected override DataTypeCastResult CastToInt(object value, out object newValue) {
			newValue = null;
			if (value == null || value == DBNull.Value) {
				return DataTypeCastResult.Success;
			} else if (value is int) {
				newValue = value;
				return DataTypeCastResult.Success;
			} else if (value is long) {
				newValue = Convert.ToInt32((long)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			} else if (value is short) {
				newValue = Convert.ToInt32((short)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			} else if (value is double) {
				newValue = Convert.ToInt32((double)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			} else if (value is decimal) {
				newValue = Convert.ToInt32((decimal)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			} else if (value is string) {
				int newVal;
				if (Int32.TryParse(value.ToString(), out newVal)) {
					newValue = newVal;
					return DataTypeCastResult.Success;
				}
				return DataTypeCastResult.Failure;
			} else {
				return DataTypeCastResult.Failure;
			}
		}

		/// <summary>
		/// Same pattern as CastToInt but narrowing to short. A value outside -32768..32767 makes
		/// Convert.ToInt16 throw instead of returning Failure.
		/// </summary>
		protected override DataTypeCastResult CastToSmallInt(object value, out object newValue) {
			newValue = null;
			if (value == null || value == DBNull.Value) {
				return DataTypeCastResult.Success;
			} else if (value is short) {
				newValue = value;
				return DataTypeCastResult.Success;
			} else if (value is long) {
				newValue = Convert.ToInt16((long)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			} else if (value is int) {
				newValue = Convert.ToInt16((int)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			} else if (value is double) {
				newValue = Convert.ToInt16((double)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			} else if (value is decimal) {
				newValue = Convert.ToInt16((decimal)value);
				return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
			} else if (value is string) {
				short newVal;
				if (Int16.TryParse(value.ToString(), out newVal)) {
					newValue = newVal;
					return DataTypeCastResult.Success;
				}
				return DataTypeCastResult.Failure;
			} else {
				return DataTypeCastResult.Failure;
			}
		}

		/// <summary>
		/// Null and DBNull succeed with 0. Integer types convert exactly, and this cast never
		/// reports Truncated. A double is converted by Convert.ToDecimal, which throws for values
		/// outside the decimal range. Strings are parsed with the current culture's separators.
		/// </summary>
		protected override DataTypeCastResult CastToDecimal(object value, out decimal newValue) {
			newValue = 0.0M;
			if (value == null || value == DBNull.Value) {
				return DataTypeCastResult.Success;
			} else if (value is decimal) {
				newValue = (decimal)value;
				return DataTypeCastResult.Success;
			} else if (value is long) {
				newValue = Convert.ToDecimal((long)value);
				return DataTypeCastResult.Success;
			} else if (value is int) {
				newValue = Convert.ToDecimal((int)value);
				return DataTypeCastResult.Success;
			} else if (value is short) {
				newValue = Convert.ToDecimal((short)value);
				return DataTypeCastResult.Success;
			} else if (value is double) {
				newValue = Convert.ToDecimal((double)value);
				return DataTypeCastResult.Success;
			} else if (value is string) {
				decimal newVal;
				if (Decimal.TryParse((value as string),out newVal )) {
					newValue = newVal;
					return DataTypeCastResult.Success;
				}
				return DataTypeCastResult.Failure;
			} else {
				return DataTypeCastResult.Failure;
			}
		}

		/// <summary>
		/// Never fails: a non-null value of any type becomes its ToString() text.
		/// </summary>
		protected override DataTypeCastResult CastToNChar(object value, out string newValue) {
			newValue = null;
			if (value == null || value == DBNull.Value) {
				return DataTypeCastResult.Success;
			} else if (value is string) {
				newValue = value.ToString();
				return DataTypeCastResult.Success;
			} else {
				newValue = value.ToString();
				return DataTypeCastResult.Success;
			}
		}

		/// <summary>
		/// Only values that are already DateTime succeed. Strings are not parsed, so "2000-01-01"
		/// returns Failure. Null and DBNull succeed with DateTime.MinValue.
		/// </summary>
		protected override DataTypeCastResult CastToDateTime(object value, CultureInfo culture, out DateTime newValue) {
			newValue = DateTime.MinValue;
			if (value == null || value == DBNull.Value) {
				return DataTypeCastResult.Success;
			}
			if (culture == null) {
				culture = CultureInfo.CurrentCulture;
			}
			if (value is DateTime) {
				newValue = (DateTime)value;
				return DataTypeCastResult.Success;
			} else {
				return DataTypeCastResult.Failure;
			}
		}



		protected override bool SupportsSqlRankFunction {
			get { return false; }
		}

		protected override bool SupportsSqlRunningAggregationFunction {
			get { return false; }
		}

		public override bool SupportsGracefulCancellation {
			get { throw new Exception("The method or operation is not implemented."); }
		}

		#endregion

		#region Direct SQL Operations

		/// <summary>
		/// Resets the row cursor and then builds one INSERT per row, listing values positionally
		/// without column names, so their order must match the target table's columns. A row
		/// flagged IsEmpty yields NULL for every column. Example: a row (5, "O'Neil", null) gives
		/// INSERT INTO [T] VALUES (5, 'O''Neil', NULL).
		/// </summary>
		protected override List<string> InsertSQL(string tableName, ITable table) {
			table.DataRows.Reset();
			List<string> sqlList = new List<string>();
			while (table.DataRows.MoveNext()) {
				IDataRow dataRow = table.DataRows.CurrentRow;
				string separator = ", ";
				StringBuilder buf = new StringBuilder();
				for (int i = 0; i < table.DataColumns.Count; i++) {
					if (dataRow.IsEmpty) {
						buf.Append("NULL");
					} else if (dataRow[i] is ErroneousRowItem || dataRow[i] == DBNull.Value || dataRow[i] == null) {
						buf.Append("NULL");
					} else if (dataRow[i] is DateTime) {
						DateTime temp = (DateTime)dataRow[i];
						// Years before 1900 are moved to 1900 keeping month, day and time; 29
						// February of such a year becomes 28 February, since 1900 is not a leap year.
						// sql server 2005 cannot handle dates prior to 1900
						temp = Databases.Translation.Helpers.RaiseTo1900(temp);
						// The "u" pattern gives "yyyy-MM-dd HH:mm:ssZ" with no time zone
						// conversion; trimming the Z leaves a plain sortable date-time literal.
						buf.Append("'" + temp.ToString("u").TrimEnd(new char[] { 'Z' }) + "'");
					} else if (dataRow[i] is decimal) {
						decimal temp = (decimal)dataRow[i];
						// Decimals are formatted to the column's NumericScale with the fixed
						// culture, so the separator is always a point.
						buf.Append(temp.ToString("F" + table.DataColumns[i].NumericScale, culture));
					} else if (dataRow[i] is long) {
						long temp = (long)dataRow[i];
						buf.Append(temp);
					} else if (dataRow[i] is int) {
						int temp = (int)dataRow[i];
						buf.Append(temp);
					} else if (dataRow[i] is float) {
						float temp = (float)dataRow[i];
						// Float is formatted with the fixed culture; long and int are appended as is.
						buf.Append(temp.ToString(culture));
					} else if (dataRow[i] != null) {
						string temp = Convert.ToString(dataRow[i], culture);
						// Any other value, such as a double, is written with the fixed culture and
						// quoted as text with single quotes doubled.
						buf.Append("'" + temp.Replace("'", "''") + "'");
					}
					// A separator goes between values only, never after the last one.
					if (i < table.DataColumns.Count - 1) {
						buf.Append(separator);
					}
				}
				// InsertColumn brackets the raw table name itself and does not call
				// GetQualifiedTableName.
				string sql = SqlGenerator.InsertColumn(tableName, buf.ToString());
				sqlList.Add(sql);
			}
			return sqlList;
		}

		/// <summary>
		/// Each of these statement builders returns a list with one SQL string, except
		/// CreateIndexSQL, which returns one per index.
		/// </summary>
		protected override List<string> CreateTableSQL(string tableName, ITable table) {
			List<string> sqlList = new List<string>();
			sqlList.Add(SqlGenerator.CreateTable(tableName, table.DataColumns));
			return sqlList;
		}

		protected override List<string> CreateIndexSQL(string tableName, ITableIndexDictionary indexes) {
			List<string> returner = new List<string>();
			for (int i = 0; i < indexes.Count; i++) {
				returner.Add(SqlGenerator.CreateIndex(tableName, indexes[i]));
			}
			return returner;
		}

		protected override List<string> DropTableSQL(string tableName) {
			List<string> returner = new List<string>();
			returner.Add(SqlGenerator.DeleteTable(tableName));
			return returner;
		}

		protected override List<string> DeleteAllRowsSQL(string tableName) {
			List<string> returner = new List<string>();
			returner.Add(SqlGenerator.DeleteTableContent(tableName));
			return returner;
		}

		protected override List<string> DeleteRowsByColumnValueSQL(string tableName, string filterColumnName, object filterColumnValue) {
			throw new Exception("The method or operation is not implemented.");
		}

		protected override List<string> UpdateRowsByColumnValueSQL(string tableName, string columnName, object columnValue, string filterColumnName, object filterColumnValue) {
			throw new Exception("The method or operation is not implemented.");
		}

		protected override string SelectRowsByColumnValueSQL(string tableName, string filterColumnName, object filterColumnValue) {
			throw new Exception("The method or operation is not implemented.");
		}

		protected override string SelectAllRowsSQL(string tableName) {
			throw new Exception("The method or operation is not implemented.");
		}

		/// <summary>
		/// Sets tableColumnName to the name of the column the returned query selects, so the caller
		/// reads table names from "tbl_name".
		/// </summary>
		protected override string SelectAllTableNamesSQL(string database, out string tableColumnName) {
			tableColumnName = "tbl_name";
			return SqlGenerator.TableSchema(database, null);
		}
		#endregion

		/// <summary>
		/// Example: server "data" and database "sales" give "data_sales.db". A null or empty
		/// database, or one equal to PrismDatabase.Database, returns serverName unchanged.
		/// </summary>
		static public string GetSQLiteFileName(string serverName, string dataBaseName) {
			if (dataBaseName != null &&  dataBaseName != "" &&  dataBaseName!=PrismDatabase.Database)
				return serverName + "_" + dataBaseName+ ".db";
			else
				return serverName;
		}

		public override ConnectionProperties ConnectionProperties {
			get { return cp; }
		}

		/// <summary>
		/// This class handles creation of all SQL statements required for the implementation
		/// of the Database class.
		/// </summary>
		protected abstract class SqlGenerator {

			/// <summary>
			/// Method called to SqlGenerator to create a SQL statement that expresses
			/// "a column has a certain value".
			/// </summary>
			private static String EqualsToValue(string columnName, object value, CultureInfo culture) {
				// Doubling ']' keeps a name such as a]b valid inside brackets as [a]]b].
				columnName = columnName.Replace("]", "]]");
				if (value == null || value == DBNull.Value) {
					return "[" + columnName + "] IS NULL";
				} else if (value is short || value is int || value is long || value is double || value is decimal ||
					value is double || value is float || value is short) {
					// Numbers use the invariant culture, so 1.5 is always written with a point,
					// e.g. [Qty] = 1.5.
					return "[" + columnName + "] = " + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
				} else if (value is DateTime) {
					if (culture == null) {
						culture = CultureInfo.CurrentCulture;
					}
					DateTime temp = (DateTime)value;
					// sql server 2005 cannot handle dates prior to 1900
					temp = Databases.Translation.Helpers.RaiseTo1900(temp);
					// The text uses the default pattern of the given or current culture, so the
					// server must be able to parse that format inside CAST.
					return "[" + columnName + "] = CAST(N'" + temp.ToString(culture) + "' AS DATETIME)";
				} else {
					// Any other value becomes an N'...' literal with quotes doubled, e.g. O'Neil
					// gives [Name] = N'O''Neil'.
					return "[" + columnName + "] = N'" + value.ToString().Replace("'", "''") + "'";
				}
			}


			/// <summary>
			/// Method called to SqlGenerator to create a SQL statement that will create
			/// creates a table has for a given UAL table name.
			/// </summary>
			public static string CreateTable(string tableName, IDataColumnContainer columns) {
				// Each column type is the SqlDbType name in lower case, e.g. NVarChar becomes
				// nvarchar. A column with NumericPrecision above 0 gets "(precision, scale)", e.g.
				// decimal(10, 2); otherwise text columns get (DataRealSize).
				StringBuilder buf = new StringBuilder();
				tableName = GetQualifiedTableName(tableName);
				buf.Append("CREATE TABLE ");
				buf.Append(tableName);
				buf.Append(" (");

				bool primaryKeySet = false;

				for (int i = 0; i < columns.Count; i++) {
					IDataColumn dc = (IDataColumn)columns[i];
					buf.Append("[");
					buf.Append(dc.Name);
					buf.Append("]");
					buf.Append(" ");
					buf.Append(dc.DataType.ToString().ToLower());
					if (dc.NumericPrecision > 0) {
						buf.Append("(" + dc.NumericPrecision.ToString() + ", " + dc.NumericScale.ToString() + ")");
					} else if (dc.IsText) {
						buf.Append("(");
						buf.Append(dc.DataRealSize);
						buf.Append(")");
					}
					// At most one column may be a primary key; a second one throws
					// OledbDBException partway through building the statement.
					if (dc.IsPrimaryKey) {
						if (primaryKeySet) {
							throw new OledbDBException("Cannot assign two columns as primary keys.");
						}
						buf.Append(" PRIMARY KEY");
						primaryKeySet = true;
					}
					if (i != columns.Count - 1) {
						buf.Append(", ");
					}
				}

				buf.Append(")");
				return buf.ToString();
			}

			/// <summary>
			/// Method called to SqlGenerator to create a SQL statement that will create
			/// an index for a given table
			/// </summary>
			public static string CreateIndex(string tableName, ITableIndex index) {
				// Needs at least one index column, because Columns[0] is read unconditionally.
				// Example: a unique index IX on columns A and B gives CREATE UNIQUE INDEX [IX] ON
				// [T] ([A], [B]).
				tableName = GetQualifiedTableName(tableName);
				StringBuilder buf = new StringBuilder();
				buf.Append("CREATE");
				if (index.IsUnique) {
					buf.Append(" UNIQUE");
				}
				if (index.IsClustered) {
					buf.Append(" CLUSTERED");
				}
				buf.Append(" INDEX [");
				buf.Append(index.Name);
				buf.Append("] ON ");
				buf.Append(tableName);
				buf.Append(" (");
				buf.Append("[");
				buf.Append(index.Columns[0].Name);
				buf.Append("]");
				for (int i = 1; i < index.Columns.Count; i++) {
					buf.Append(", ");
					buf.Append("[");
					buf.Append(index.Columns[i].Name);
					buf.Append("]");
				}
				buf.Append(")");
				return buf.ToString();
			}

			/// <summary>
			/// Method called to SqlGenerator to create a SQL statement that will delete
			/// a table.
			/// </summary>
			public static string DeleteTable(string tableName) {
				tableName = GetQualifiedTableName(tableName);
				return "DROP TABLE " + tableName;
			}

			/// <summary>
			/// Method called to SqlGenerator to create a SQL statement that will delete
			/// all rows in a table.
			/// </summary>
			public static string DeleteTableContent(string tableName) {
				tableName = GetQualifiedTableName(tableName);
				return "DELETE FROM " + tableName;
			}

			/// <summary>
			/// Returns a correctly escaped table name with an optional schema
			/// as passed from the given TableSchema.
			/// </summary>
			public static String GetQualifiedTableName(string tableName) {
                // The length check lets Substring(0, 4) succeed. Names starting with ".sys" in any
                // case are returned unbracketed. A null name throws on .Length.
                if (tableName.Length > 3 && tableName.Substring(0, 4).ToLower() == ".sys") {
                    return tableName;
                } else {
                    StringBuilder temp = new StringBuilder();
                    for (int i = 0; i < tableName.Length; i++) {
                        if (tableName[i] == ']') {
                            temp.Append("]]");
                        } else {
                            temp.Append(tableName[i]);
                        }
                    }
                    // Every other name is bracketed with ']' doubled, e.g. a]b becomes [a]]b].
                    return "[" + temp.ToString() + "]";
                }
			}

			/// <summary>
			/// Method called to SqlGenerator to create a SQL statement that will select
			/// rows from a UAL table according to columns and values passed.
			/// </summary>
			public static string SelectRows(string tableName, string[] columnNames, object[] columnValues, CultureInfo culture) {
				// The two arrays must both be null or have equal lengths. Null elements are
				// rejected, so the IS NULL branch of EqualsToValue is reached only through
				// DBNull.Value. Example: names {A, B} and values {1, "x"} give SELECT * FROM [T]
				// WHERE [A] = 1 AND [B] = N'x'.
				if ((columnNames != null && columnValues == null) || (columnNames == null && columnValues != null)) {
					throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
				}
				if (columnNames != null && columnNames.Length != columnValues.Length) {
					throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
				}

				tableName = GetQualifiedTableName(tableName);
				if (columnNames == null) {
					return "SELECT * FROM " + tableName;
				} else if (columnNames.Length == 1) {
					if (columnNames[0] == null) {
						throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
					}
					if (columnValues[0] == null) {
						throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
					}
					return "SELECT * FROM " + tableName + " WHERE " + EqualsToValue(columnNames[0], columnValues[0], culture);
				} else {
					StringBuilder buf = new StringBuilder();
					if (columnNames[0] == null) {
						throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
					}
					if (columnValues[0] == null) {
						throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
					}
					buf.Append("SELECT * FROM " + tableName + " WHERE " + EqualsToValue(columnNames[0], columnValues[0], culture));
					for (int j = 1; j < columnNames.Length; j++) {
						if (columnNames[j] == null) {
							throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
						}
						if (columnValues[j] == null) {
							throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
						}
						buf.Append(" AND " + EqualsToValue(columnNames[j], columnValues[j], culture));
					}
					return buf.ToString();
				}
			}

			/// <summary>
			/// Method called to SqlGenerator to create a SQL statement that selects the schema 
			/// of all tables in a SQLite database. One may specify a tablemane to only get one
			/// table schema, or null to get all.
			/// </summary>
			public static string TableSchema(string databaseName, string tableName) {
				// Lists each distinct table or view name with its type from sqlite_master. A
				// non-null tableName adds an equality filter with its quotes doubled.
				string returner = @"SELECT DISTINCT [tbl_name], [type] FROM sqlite_master WHERE [TYPE] IN ('table', 'view')";
				if (tableName != null) {
					returner += " AND [tbl_name] = '" + tableName.Replace("'", "''") + "'";
				}
				return returner;
			}


			/// <summary>
			/// Method called to SqlGenerator to create a SQL statement that selects the
			/// column schema of a table in a SQLite database.
			/// </summary>
			public static string ColumnSchema(string databaseName, string tableName) {
				string sql = @"PRAGMA table_info ([";
				if (tableName != null) {
					sql += tableName.Replace("]", "]]") + "])";
				}
				return sql;
			}

            public static string InsertColumn(string tableName, string rowValues) {
                // A null name gives "[]". rowValues is inserted verbatim, so the caller must
                // format and quote every value, as InsertSQL does.
                string str = "INSERT INTO [" + (tableName ?? String.Empty).Replace("]", "]]") + "] VALUES (" + rowValues + ")";
                return str;
            }

		}

	}
}
