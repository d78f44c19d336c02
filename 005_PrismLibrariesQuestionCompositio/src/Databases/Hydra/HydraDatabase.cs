/*
 * Adapts a Hive source reached through HydraConnection to the StorageDatabase base class. The
 * attributes register runners for three query types and name TableQuery as the default. The class
 * supplies connections, table schemas, row reading and value conversion. Every connection is built
 * from the stored connection string: OpenConnection keeps one in the inherited connection field
 * for ExecuteSelectAllQuery and GetAllRawTables, while both GetRawTableSchema methods open and
 * close their own. Writes, DDL and the metadata and exception providers throw
 * NotSupportedException, and the Cast methods flag lossy conversions with Truncated.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Data;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Hydra.Translation;

#endregion

namespace Prism.Libraries.QuestionComposition.Databases.Hydra
{
     /// <summary>
     /// Pairs each query type with the runner type that executes it; TableWhereColumnQuery uses the
     /// generic runner closed over this class.
     /// </summary>
     [QueryRunner(typeof(TableWhereColumnQuery), typeof(TableWhereColumnQueryRunner<HydraDatabase>))]
     [QueryRunner(typeof(SqlQuery), typeof(SqlQueryRunner))]
     [QueryRunner(typeof(TableQuery), typeof(HydraTableQueryRunner))]
     [DefaultQuery(typeof(TableQuery))]
     public class HydraDatabase : StorageDatabase
    {
          /// <summary>
          /// Returned by QueryProviderName and stamped on the TableSchema entries that
          /// GetAllRawTables builds; ProviderName returns the same text from its own literal.
          /// </summary>
          public const string PROVIDER = "Hive";

          /// <summary>
          /// Backing field for ConnectionString; every GetPreparedConnection call passes it to a
          /// new HydraConnection as the DSN.
          /// </summary>
          private string _connectionString;
          #region Private methods

          /// <summary>
          /// Byte sizes of fixed-width SQL types, for example Int gives 4 and BigInt gives 8; any
          /// type not listed, including every variable-length type, gives 0.
          /// </summary>
          private int GetDataTypeSize(SqlDbType dataType)
          {
               switch (dataType)
               {
                    case SqlDbType.BigInt:
                         return 8;
                    case SqlDbType.TinyInt:
                         return 1;
                    case SqlDbType.SmallInt:
                         return 2;
                    case SqlDbType.Int:
                         return 4;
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
                    default:
                         return 0;
               }
          }

          /// <summary>
          /// Byte size of a decimal by precision band: precision 12 falls in 10 to 19 and gives 9,
          /// while 0 or anything above 38 gives 0.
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
          /// Real uses the float bands, so a precision of 24 or less gives 4 bytes.
          /// </summary>
          private int GetRealTypeDataSize(int precision)
          {
               return GetFloatDataSize(precision);
          }

          /// <summary>
          /// Precision 1 to 24 gives 4 bytes and 25 to 53 gives 8; for example 53 gives 8, and 0 or
          /// 54 gives 0.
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
          /// Turns the rows of the DataSet's first table into TableSchema entries and skips rows
          /// whose TABLE_NAME is null or DBNull. A TABLE_SCHEMA that is not a string becomes null
          /// through the as cast. A TABLE_TYPE that is not a string is stored as "Unknown" under
          /// the TableType property. The DataSet needs at least one table with all three columns,
          /// otherwise the indexers throw.
          /// </summary>
          private List<TableSchema> GetBasicSchemas(DataSet dataSet)
          {
               List<TableSchema> tables = new List<TableSchema>();

               DataTable dataTable = dataSet.Tables[0];
               for (int i = 0; i < dataTable.Rows.Count; i++)
               {
                    object tableName = dataTable.Rows[i]["TABLE_NAME"];
                    object tableType = dataTable.Rows[i]["TABLE_TYPE"];
                    string tableSchema = dataTable.Rows[i]["TABLE_SCHEMA"] as string;

                    if (tableName != null && tableName != DBNull.Value)
                    {
                         TableSchema tableSchema2 = new TableSchema(ProviderName, DatabaseName, tableName.ToString(),
                              DateTime.MinValue, DateTime.MinValue, String.Empty, tableSchema);
                         if (tableType is string)
                         {
                              tableSchema2.Properties.Add("TableType", tableType as String);
                         }
                         else
                         {
                              tableSchema2.Properties.Add("TableType", "Unknown");
                         }

                         tables.Add(tableSchema2);
                    }
               }
               return tables;
          }

          #endregion

          /// <summary>
          /// Returns a new, unopened HydraConnection on each call; the caller must Open it and owns
          /// closing it.
          /// </summary>
          public override System.Data.IDbConnection GetPreparedConnection()
          {
               return new HydraConnection(_connectionString);
          }
                    
          #region Overloaded methods

          /// <summary>
          /// SQL script generation for this provider is delegated to HydraScriptGenerator.
          /// </summary>
          public override ISqlScripter GetSqlScripter()
          {
               return new HydraScriptGenerator();
          }

          public override Table GetRawTable(string tableName)
          {
               throw new NotSupportedException();
          }
                    
          /// <summary>
          /// Uses the shared connection field, so OpenConnection must have run first. The limit
          /// clause is added only when restrictRows is positive. For example, schema sales, table
          /// orders and 100 give "Select * from sales.orders limit 100", while 0 or a negative
          /// value reads every row.
          /// </summary>
          protected override System.Data.IDataReader ExecuteSelectAllQuery(ITableSchema tableSchema, SlicerCollection filters, int restrictRows)
          {
              var command = (HydraCommand)connection.CreateCommand();
              if (restrictRows > 0)
              {
                  command.CommandText = "Select * from " + tableSchema.SchemaName + "." + tableSchema.TableName + " limit " + restrictRows;
              }
              else
              {
                  command.CommandText = "Select * from " + tableSchema.SchemaName + "." + tableSchema.TableName;
              }
              return command.ExecuteReader();
          }
                     
          #endregion

          #region Schema

          /// <summary>
          /// Opens a short-lived connection of its own, reads the columns of the table in the given
          /// schema and closes it, leaving the shared connection field untouched.
          /// </summary>
          public TableSchema GetRawTableSchema(string tableName, string schema)
          {
              var conn = (HydraConnection)GetPreparedConnection();
              conn.Open();
              TableSchema ret = conn.GetTableInfo(tableName, schema);
              conn.Close();
               return ret;
          }

          /// <summary>
          /// Like the public overload but with no schema, so the result carries the DSN as its
          /// database name and an empty schema name.
          /// </summary>
          protected override TableSchema GetRawTableSchema(string tableName)
          {
               var conn = (HydraConnection) GetPreparedConnection();
               conn.Open();
               TableSchema ret = conn.GetTableInfo(tableName);
               conn.Close();
               return ret;
          }

          /// <summary>
          /// Resolves straight through GetRawTableSchema, so each call reaches the source over a
          /// new connection.
          /// </summary>
          protected override TableSchema GetTableSchema2(string tableName)
          {
               return GetRawTableSchema(tableName);
          }

          /// <summary>
          /// Lists the tables of DatabaseName over the shared connection and then closes that
          /// connection, so OpenConnection must run again before the field is used. For each pair,
          /// Item1 becomes the table name and Item2 fills the database, the schema and the last
          /// argument. Both timestamps are set to the current time.
          /// </summary>
          protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
          {
               var hycon = (HydraConnection)connection;               
               var names = hycon.GetSchemaTables(DatabaseName).ToArray();               
               var result = new List<TableSchema>(names.Length);
               for (long i = 0; i < names.Length; ++i)
               {
                    result.Add(new TableSchema(PROVIDER, String.Format("{0}",names[i].Item2), String.Format("{0}",names[i].Item1), DateTime.Now, DateTime.Now, "", String.Format("{0}",names[i].Item2)));
               }
               hycon.Close();
               return result;
          }

          protected override DataTable GetSchemaRelationshipDataTable(string tableName)
          {
               throw new NotSupportedException();
          }

          #endregion

          #region Const strings

          /// <summary>
          /// The provider name, the non-OLAP flag and the opt-out from the global connection pool
          /// are fixed values, not read from the server.
          /// </summary>
          protected override string QueryProviderName
          {
               get { return PROVIDER; }
          }

          protected override bool IsOlap
          {
               get { return false; }
          }

          protected override bool UseGlobalConnectionPool
          {
               get { return false; }
          }

          #endregion          
           
          #region Conversion

          /// <summary>
          /// Null and DBNull return Success and leave newValue at Int64.MinValue, so the output
          /// alone cannot tell them from a real minimum. Integer types widen exactly. Double and
          /// decimal go through Convert.ToInt64, which rounds half to even (2.5 gives 2 and 3.7
          /// gives 4) and throws OverflowException outside the Int64 range. Strings must parse as
          /// Int64, and any other type fails.
          /// </summary>
          protected override DataTypeCastResult CastToBigInt(object value, out long newValue)
          {
               newValue = Int64.MinValue;
               if (value == null || value == DBNull.Value)
                    return DataTypeCastResult.Success;
               if (value is Int64)
               {
                    newValue = (Int64)value;
                    return DataTypeCastResult.Success;
               }
               else if (value is Int32)
               {
                    newValue = Convert.ToInt64((Int32)value);
                    return DataTypeCastResult.Success;
               }
               else if (value is Int16)
               {
                    newValue = Convert.ToInt64((Int16)value);
                    return DataTypeCastResult.Success;
               }
               else if (value is double)
               {
                    double d = (double)value;
                    newValue = Convert.ToInt64(d);
                    // d minus its floor is zero only for whole numbers; -2.5 leaves 0.5, so the
                    // result is flagged Truncated and Convert rounds it to -2.
                    if ((d - Math.Floor(d)) == 0)
                    {
                         return DataTypeCastResult.Success;
                    }
                    else
                    {
                         return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
                    }
               }
               else if (value is decimal)
               {
                    decimal d = (decimal)value;
                    newValue  = Convert.ToInt64(d);
                    if ((d - Math.Floor(d)) == 0m)
                    {
                         return DataTypeCastResult.Success;
                    }
                    else
                    {
                         return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
                    }
               }
               else if (value is string)
               {
                    long storage;
                    if (Int64.TryParse(value as String, out storage))
                    {
                         newValue = storage;
                         return DataTypeCastResult.Success;
                    }
                    return DataTypeCastResult.Failure;
               }
               return DataTypeCastResult.Failure;
          }

          /// <summary>
          /// Null and DBNull return Success with a null newValue. Only Int32 input and strings that
          /// parse as Int32 count as exact. Int64, Int16, double and decimal are always flagged
          /// Truncated, even when the value is 5.0 or an Int16 that widens exactly. Convert rounds
          /// fractions half to even and throws OverflowException outside the Int32 range.
          /// </summary>
          protected override DataTypeCastResult CastToInt(object value, out object newValue)
          {
               newValue = null;
               if (value == null || value == DBNull.Value)
                    return DataTypeCastResult.Success;
               if (value is Int32)
               {
                    newValue = value;
                    return DataTypeCastResult.Success;
               }
               else if (value is Int64)
               {
                    newValue = Convert.ToInt32((Int64)value);
                    return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
               }
               else if (value is Int16)
               {
                    newValue = Convert.ToInt32((Int16)value);
                    return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
               }
               else if (value is double)
               {
                    newValue = Convert.ToInt32((double)value);
                    return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
               }
               else if (value is decimal)
               {
                    newValue = Convert.ToInt32((decimal)value);
                    return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
               }
               else if (value is string)
               {
                    Int32 storage;
                    if (Int32.TryParse(value as String, out storage))
                    {
                         newValue = storage;
                         return DataTypeCastResult.Success;
                    }
                    return DataTypeCastResult.Failure;
               }
               return DataTypeCastResult.Failure;
          }

          /// <summary>
          /// Follows CastToInt's pattern for Int16: only Int16 input and strings that parse as
          /// Int16 are exact. An out-of-range value such as 40000 as an Int32 throws
          /// OverflowException from Convert.ToInt16 instead of returning Failure.
          /// </summary>
          protected override DataTypeCastResult CastToSmallInt(Object value, out Object newValue)
          {
               newValue = null;
               if (value == null || value == DBNull.Value)
                    return DataTypeCastResult.Success;
               if (value is Int16)
               {
                    newValue = value;
                    return DataTypeCastResult.Success;
               }
               else if (value is Int64)
               {
                    newValue = Convert.ToInt16((Int64)value);
                    return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
               }
               else if (value is Int32)
               {
                    newValue = Convert.ToInt16((Int32)value);
                    return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
               }
               else if (value is double)
               {
                    newValue = Convert.ToInt16((double)value);
                    return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
               }
               else if (value is decimal)
               {
                    newValue = Convert.ToInt16((decimal)value);
                    return DataTypeCastResult.Success | DataTypeCastResult.Truncated;
               }
               else if (value is string)
               {
                    Int16 storage;
                    if (Int16.TryParse(value as String, out storage))
                    {
                         newValue = storage;
                         return DataTypeCastResult.Success;
                    }
                    return DataTypeCastResult.Failure;
               }
               return DataTypeCastResult.Failure;
          }
                    
          /// <summary>
          /// Null and DBNull give 0 with Success, and every numeric input is reported as exact.
          /// Convert.ToDecimal keeps at most 15 significant digits of a double and throws
          /// OverflowException for NaN, infinity or magnitudes beyond decimal's range. Strings are
          /// parsed with the current culture's number format.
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
               else if (value is Int64)
               {
                    newValue = Convert.ToDecimal((Int64)value);
                    return DataTypeCastResult.Success;
               }
               else if (value is Int32)
               {
                    newValue = Convert.ToDecimal((Int32)value);
                    return DataTypeCastResult.Success;
               }
               else if (value is Int16)
               {
                    newValue = Convert.ToDecimal((Int16)value);
                    return DataTypeCastResult.Success;
               }
               else if (value is double)
               {
                    newValue = Convert.ToDecimal((double)value);
                    return DataTypeCastResult.Success;
               }
               else if (value is string)
               {
                    decimal storage;
                    if (Decimal.TryParse(value as String, out storage))
                    {
                         newValue = storage;
                         return DataTypeCastResult.Success;
                    }
                    return DataTypeCastResult.Failure;
               }
               return DataTypeCastResult.Failure;
          }

          /// <summary>
          /// Never returns Failure: null and DBNull give a null string, and any other value gives
          /// its ToString(), which follows the current culture for numbers and dates.
          /// </summary>
          protected override DataTypeCastResult CastToNChar(Object value, out String newValue)
          {
               newValue = null;
               if (value == null || value == DBNull.Value)
                    return DataTypeCastResult.Success;
               if (value is String)
               {
                    newValue = value.ToString();
                    return DataTypeCastResult.Success;
               }
               // else fallback on built-in casting
               newValue = value.ToString();
               return DataTypeCastResult.Success;
          }

          /// <summary>
          /// Only values that are already DateTime succeed, so a date held as a string returns
          /// Failure; null and DBNull succeed with DateTime.MinValue.
          /// </summary>
          protected override DataTypeCastResult CastToDateTime(Object value, System.Globalization.CultureInfo culture, out DateTime newValue)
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
          /// Rank and running-aggregation SQL functions are reported as unavailable for this
          /// provider.
          /// </summary>
          protected override Boolean SupportsSqlRankFunction
          {
               get { return false; }
          }

          protected override Boolean SupportsSqlRunningAggregationFunction
          {
               get { return false; }
          }
          
          #endregion
          
          #region Unimplemented overloads

          #region Internal

          /// <summary>
          /// From here on, every override that the base class may call for metadata, exception
          /// handling, DML, DDL or table-name SQL throws NotSupportedException.
          /// </summary>
          internal override IMetadataProvider GetMetadataProvider()
          {
               throw new NotSupportedException();
          }

          internal override IExceptionProvider GetExceptionProvider()
          {
               throw new NotSupportedException();
          }

          #endregion

          #region Dml and Ddl statements

          protected override List<string> InsertSQL(string tableName, ITable table)
          {
               throw new NotSupportedException();
          }

          protected override List<string> CreateTableSQL(string tableName, ITable table)
          {
               throw new NotSupportedException();
          }

          protected override List<string> CreateIndexSQL(string tableName, ITableIndexDictionary indexes)
          {
               throw new NotSupportedException();
          }

          protected override List<string> DropTableSQL(string tableName)
          {
               throw new NotSupportedException();
          }

          protected override List<string> DeleteAllRowsSQL(string tableName)
          {
               throw new NotSupportedException();
          }

          protected override List<string> DeleteRowsByColumnValueSQL(string tableName, string columnName, Object columnValue)
          {
               throw new NotSupportedException();
          }

          protected override List<string> UpdateRowsByColumnValueSQL(string tableName, string columnName, Object columnValue, string filterColumnName, Object filterColumnValue)
          {
               throw new NotSupportedException();
          }

          protected override string SelectRowsByColumnValueSQL(string tableName, string filterColumnName, Object filterColumnValue)
          {
               throw new NotSupportedException();
          }

          protected override string SelectAllRowsSQL(string tableName)
          {
               throw new NotSupportedException();
          }

          #endregion

          #region Database methods

          protected override string SelectAllTableNamesSQL(string database, out string tableColumnName)
          {
               throw new NotSupportedException();
          }

          #endregion
          
          
          #endregion

          /// <summary>
          /// Takes only the connection string from the properties; the SQL expression, table,
          /// schema and culture are not stored.
          /// </summary>
          public HydraDatabase(HydraConnectionProperties cp)
              : this(cp.ConnectionString)
          {
          }

          /// <summary>
          /// The string is used as the DSN for every connection this instance creates;
          /// HydraDatabaseServer passes a database name here.
          /// </summary>
          public HydraDatabase(string connectionString)
          {
              ConnectionString = connectionString;
          }

          public string ConnectionString
          {
              get { return _connectionString; }
              set { _connectionString = value; }
          }
         
          /// <summary>
          /// Closes any earlier connection first, then stores a new HydraConnection and opens it.
          /// If Open throws, the field already holds the new object, whose wrapper Open has
          /// disposed and cleared.
          /// </summary>
          public override void OpenConnection()
          {
              if (connection != null)
              {
                  CloseConnection();
              }
              connection = GetPreparedConnection();
              try
              {
                  ((HydraConnection)connection).Open();
                  isConnected = true;
              }
              catch (Exception ex)
              {
                  throw ex;
              }
          }

          /// <summary>
          /// Builds a new properties object on each read from the connection string and culture,
          /// with an empty SQL expression, table and schema.
          /// </summary>
          public override ConnectionProperties ConnectionProperties
          {
              get { return new HydraConnectionProperties(ConnectionString, string.Empty, Culture); }
          }

          public override void CreateTable(ITable table)
          {
               throw new NotSupportedException();
          }

          public override void AppendTable(ITable table)
          {
               throw new NotSupportedException();
          }

          /// <summary>
          /// Returns DateTime.MinValue for every table name without contacting the source.
          /// </summary>
          public override DateTime TableLastModified(string tableName)
          {
               return DateTime.MinValue;
          }

          public override bool SupportsGracefulCancellation
          {
               get { return true; }
          }

          /// <summary>
          /// Column, index and row size limits are fixed at 256, and an index may span only one
          /// column.
          /// </summary>
          public override int MaxColumnSize
          {
               get { return 256; }
          }

          public override int MaxIndexSize
          {
               get { return 256; }
          }

          public override int MaxRowSize
          {
               get { return 256; }
          }

          public override int MaxColumnsPerIndex
          {
               get { return 1; }
          }

          /// <summary>
          /// Same text as PROVIDER; GetBasicSchemas stamps this value on the entries it builds.
          /// </summary>
          public override string ProviderName
          {
               get { return "Hive"; }
          }
     }
}
