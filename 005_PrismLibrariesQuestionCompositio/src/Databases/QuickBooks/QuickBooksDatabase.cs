/*
 * Exposes a QuickBooks data source through the StorageDatabase and AnalyticDatabase contract.
 * Schema discovery and row reads go through the QuickBooks ADO.NET provider, over connections
 * built from the server, user, password and QBXML version. Statements that write (create, bulk
 * insert, update, delete) are built as SQL Server-dialect text by the nested SqlGenerator. Column
 * sizes in raw schemas come from an XML table/field size map embedded in the assembly; each
 * constructor call loads it and copies it to the resources folder when no copy exists there. The
 * Cast overrides turn provider values into the analytic layer's types and report Success,
 * Truncated or Failure, and a private metadata provider forwards dimension and member lookups over
 * a connection opened for each call.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Common;
using System.Data.RSSBus.QuickBooks;
using System.IO;
using System.Text;
using System.Globalization;
using System.Data.SqlClient;
using System.Xml.Linq;
using Prism.Runtime.Base;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime;
using Prism.Runtime.UAS;
using Prism.Runtime.UAS.Providers;
using Prism.Libraries.QuestionComposition.Data.MetaDataConsumers;
using Prism.Libraries.QuestionComposition.Databases.QuickBooks.Translation;

namespace Prism.Libraries.QuestionComposition.Databases.QuickBooks
{
    /// <summary>
    /// Represents an QuickBooks database implementing the <see cref="IDatabase"/> interface.
    /// </summary>
    [QueryRunner(typeof(TableQuery), typeof(QuickBooksTableQueryRunner))]    
    [DefaultQuery(typeof(TableQuery))]
    public class QuickBooksDatabase : StorageDatabase
    {
        /// <summary>
        /// Provider key returned by ProviderName. It is also used as the database name of every
        /// schema built by GetRawTableSchema, and as the name under which the metadata provider is
        /// looked up.
        /// </summary>
        public const string PROVIDER = "QuickBooks";
        
        /// <summary>
        /// Catalog query GetAllRawTables runs to list tables. Its result rows must carry TableName
        /// and SchemaName columns, because GetBasicSchemas reads them.
        /// </summary>
        private const string SQL_TABLE_SCHEMA = "SELECT * FROM sys_tables";
        private const string SQL_View_SCHEMA = "SELECT * FROM sys_views";
        private const string SCHEMA_TABLE_NAME_FIELD = "table_name";
        /// <summary>
        /// InsertSQL writes the bulk-insert file with this field separator and the row terminator
        /// below, and passes both values to BulkInsert, so the file and the statement always agree.
        /// </summary>
        private const string BULK_INSERT_FIELD_SEPARATOR = "|";
        private const string BULK_INSERT_ROW_TERMINATOR = "^";
        /// <summary>
        /// Key under which GetBasicSchemas stores each schema's table type in its Properties.
        /// </summary>
        private const string PROPERTY_TABLETYPE = "TableType";
        private const int TEXT_COLUMN_MAX_SIZE = 100;
        private const int SQL_SERVER_MAX_ROW_SIZE = 8060;
        private const int SQL_SERVER_MAX_COL_SIZE = 8000;
        private const int SQL_SERVER_MAX_INDEX_SIZE = 900;
        private const int MAX_COLUMNS_PER_INDEX = 16;
        private const int MAX_ROW_SIZE = 8060 - 200; // 200 bytes of overhead to account for potential internal caluclations
        private const int MAX_COLUMN_SIZE = 8000; // Special case for text(n) and ntext(n/2) data types in SQL Server
        private const int MAX_INDEX_SIZE = 900;

        //3.0
        private string _versionXml;

        /// <summary>
        /// Folder the constructor creates when it is missing, before it writes the size map to
        /// FieldsPath.
        /// </summary>
        private static readonly string FieldsPathDir = Path.Combine(AppStatics.ResourcesFolder, "QuickBooks");
        /// <summary>
        /// Disk location of the size map. The constructor writes the embedded copy here only when
        /// no file exists, and getFieldSize reads the in-memory copy, not this file.
        /// </summary>
        private static readonly string FieldsPath = Path.Combine(AppStatics.ResourcesFolder, "QuickBooks", "QuickBooksTablesFieldsSize.xml");
        /// <summary>
        /// Manifest resource name of the embedded size map; every constructor call reads and parses
        /// it.
        /// </summary>
        private static readonly string TablesEmbeddedPath = "Prism.Libraries.QuestionComposition.Databases.QuickBooks.QuickBooksTablesFieldsSize.xml";
        /// <summary>
        /// Size getFieldSize returns when its lookup throws, for example when a table or field name
        /// appears twice and SingleOrDefault fails.
        /// </summary>
        private static readonly int defaultSize = 100;

        public string QuickBooksFileName { get; private set; }
        /// <summary>
        /// Parsed size map, read as table elements with a name attribute that contain fields/field
        /// elements with name and size attributes. It is set once, in the constructor.
        /// </summary>
        public XElement XmlQuickBooksTablesFieldsSize { get; private set; }

        /// <summary>
        /// Returns the fixed storage bytes of fixed-width SQL Server types, e.g. Int gives 4 and
        /// SmallDateTime gives 4. Any other type, text types included, gives 0, so callers must
        /// size text columns elsewhere.
        /// </summary>
        private Int32 GetDataTypeSize(SqlDbType dataType)
        {
            switch (dataType) {
                case SqlDbType.BigInt: {
                        return 8;
                    }
                case SqlDbType.Int: {
                        return 4;
                    }
                case SqlDbType.SmallInt: {
                        return 2;
                    }
                case SqlDbType.TinyInt: {
                        return 1;
                    }
                case SqlDbType.Money: {
                        return 8;
                    }
                case SqlDbType.SmallMoney: {
                        return 4;
                    }
                case SqlDbType.DateTime: {
                        return 8;
                    }
                case SqlDbType.SmallDateTime: {
                        return 4;
                    }
                case SqlDbType.Timestamp: {
                        return 8;
                    }
                default: {
                        return 0;
                    }
            }
        }

        /// <summary>
        /// Maps decimal precision to storage bytes in four bands: 1-9 gives 5, 10-19 gives 9, 20-28
        /// gives 13 and 29-38 gives 17. Precision 15 thus gives 9, while zero, a negative value or
        /// anything above 38 gives 0.
        /// </summary>
        private Int32 GetDecimalDataSize(Int32 precision)
        {
             if ((precision >= 1) && (precision <= 9))
                return 5;
            else if ((precision >= 10) && (precision <= 19))
                return 9;
            else if ((precision >= 20) && (precision <= 28))
                return 13;
            else if ((precision >= 29) && (precision <= 38))
                return 17;
            else
                return 0;
        }

        /// <summary>
        /// Real is sized by the same precision bands as Float.
        /// </summary>
        private Int32 GetRealTypeDataSize(Int32 precision)
        {
            return GetFloatDataSize(precision);
        }

        /// <summary>
        /// Precision 1-24 needs 4 bytes and 25-53 needs 8, e.g. 53 gives 8. Anything outside 1-53,
        /// including an unset precision of 0, gives 0.
        /// </summary>
        private Int32 GetFloatDataSize(Int32 precision)
        {
            if ((precision >= 1) && (precision <= 24))
                return 4;
            else if ((precision >= 25) && (precision <= 53))
                return 8;            
            else
                return 0;
        }
        
        #region QuickBooksDatabase Utility Methods

        /// <summary>
        /// Builds one TableSchema without columns for each row of a catalog result that has
        /// TableName and SchemaName columns. Rows whose TableName is null or DBNull are skipped,
        /// and a DBNull SchemaName becomes null through the as-cast. Creation and modification
        /// dates are DateTime.MinValue and the owner text is empty.
        /// </summary>
        private List<TableSchema> GetBasicSchemas(DataTable dataTable)
        {
            List<TableSchema> schemas = new List<TableSchema>();
            for (int i = 0; i < dataTable.Rows.Count; i++)
            {
                object tableName = dataTable.Rows[i]["TableName"];
                // tableType is fixed, so every schema built here is tagged TABLE, including those
                // built from sys_views rows.
                object tableType = "TABLE";
                string schemaName = dataTable.Rows[i]["SchemaName"] as string;
                if (tableName != null && tableName != DBNull.Value)
                {
                    TableSchema tableSchema = new TableSchema(this.ProviderName, this.DatabaseName, tableName.ToString(), DateTime.MinValue, DateTime.MinValue, String.Empty,schemaName);
                    if (tableType is string)
                        tableSchema.Properties.Add(PROPERTY_TABLETYPE, (tableType as string));
                    else
                        tableSchema.Properties.Add(PROPERTY_TABLETYPE, "Unknown");
                    schemas.Add(tableSchema);
                }
            }
            return schemas;
        }

        /// <summary>
        /// Attaches columns from a column-catalog table to schemas from GetBasicSchemas, changing
        /// the schemas in place. Each row is matched to its schema by schema name plus table name.
        /// Rows for unknown tables, rows whose table name is not a string and rows whose type name
        /// SqlDbTypeMapper cannot parse add nothing.
        /// </summary>
        private void AddColumnsToSchemas(List<TableSchema> schemas, DataTable dataTable)
        {
            // Dictionary.Add below throws if two schemas produce the same key.
            Dictionary <string,TableSchema> dictSchemas = new Dictionary<string, TableSchema>(schemas.Count);
            for (int i = 0; i < schemas.Count; i++)
            {
                TableSchema ts = schemas[i];
                string tsName;
                // The key is the schema name and table name joined with no separator, e.g. schema
                // dbo and table Items give dboItems. A null schema name leaves just the table
                // name.
                if (ts.SchemaName == null)
                    tsName = ts.TableName;
                else
                    tsName = ts.SchemaName + ts.TableName;
                dictSchemas.Add(tsName,ts);
            }


            for (int i = 0; i < dataTable.Rows.Count; i++) {
                System.Data.DataRow row = dataTable.Rows[i];
                object tableName = row["TableName"];
                object schemaName = row["SchemaName"];
                if (tableName != null && tableName != DBNull.Value && tableName is string)
                {
                    string tName = tableName as string;
                    string sName = schemaName as string;
                    string fullName;
                    // The lookup key is built exactly as the dictionary key above, so the two must
                    // change together.
                    if (sName == null) {
                        fullName = tName;
                    }
                    else {
                        fullName = sName + tName;
                    }
                    
                    TableSchema dt;

                    if (dictSchemas.TryGetValue(fullName, out dt))
                    {
                        string columnName = (string)row["ColumnName"];
                        string dataTypeName = (string)row["DataType"];
                        // When the mapper rejects a type name, typeKnown becomes false and the row
                        // is dropped; it is not added as NVarChar.
                        bool typeKnown = true;
                        SqlDbType sourceDataType = SqlDbType.NVarChar; 
                        try {
                            sourceDataType = SqlDbTypeMapper.FromSqlDbTypeName(dataTypeName);
                        } catch (Exception) {
                            typeKnown = false;
                        }
                        if (typeKnown) {
                            object columnSize = row["CHARACTER_MAXIMUM_LENGTH"];
                            object numericPrecision = row["NUMERIC_PRECISION"];
                            object numericScale = row["NUMERIC_SCALE"];
                            DataColumn dataColumn = new DataColumn(columnName, columnName, sourceDataType, 0);
                            // Text columns take their length straight from
                            // CHARACTER_MAXIMUM_LENGTH, which must be a boxed Int32 for the cast
                            // to succeed. All other columns get a byte size derived from their
                            // type and precision.
                            if (dataColumn.IsText) {
                                dataColumn.DataSize = (Int32)columnSize;
                            } else {
                                // Precision is copied only when the provider returns it as a Byte,
                                // and scale only when it comes back as an Int32. Otherwise the
                                // DataColumn keeps its defaults, and those feed the size helpers
                                // below.
                                if (numericPrecision is Byte) {
                                    dataColumn.NumericPrecision = (Byte)numericPrecision;
                                }
                                if (numericScale is Int32) {
                                    dataColumn.NumericScale = (Int32)numericScale;
                                }
                                // Worked cases: a Decimal with precision 12 gives 9 bytes, a Float
                                // with precision 53 gives 8, and an Int falls through to
                                // GetDataTypeSize and gives 4.
                                if (sourceDataType == SqlDbType.Float) {
                                    dataColumn.DataSize = GetFloatDataSize(dataColumn.NumericPrecision);
                                } else if (sourceDataType == SqlDbType.Real) {
                                    dataColumn.DataSize = GetRealTypeDataSize(dataColumn.NumericPrecision);
                                } else if (sourceDataType == SqlDbType.Decimal) {
                                    dataColumn.DataSize = GetDecimalDataSize(dataColumn.NumericPrecision);
                                } else {
                                    dataColumn.DataSize = GetDataTypeSize(sourceDataType);
                                }
                            }

                            dt.DataColumns.Add(dataColumn);
                        }
                    }
                }
            }
        }

        #endregion


        #region IDatabase Members

        /// <summary>
        /// Builds a new provider connection on each call from this instance's password, server
        /// (used as the host of an http URL), user and QBXML version, with Timeout=0.
        /// </summary>
        public override IDbConnection GetPreparedConnection()
        {
            string credentials = string.Format("Offline=False;Password={0};URL=http://{1};User={2};QBXML Version={3};Timeout=0", this.Password, this.ServerName,this.UserName, this.VersionXml);
            return new QuickBooksConnection(credentials);

        }
        /// <summary>
        /// Reads every row of a table into memory. The schema comes from GetRawTableSchema, which
        /// builds its own connection, and the rows come from a SELECT * built by SqlGenerator with
        /// the fixed en-US culture. Each reader row is copied into a new object array in the
        /// reader's field order and appended to the table.
        /// </summary>
        public override Table GetRawTable(string tableName)
        {
            QuickBooksConnection connection = (QuickBooksConnection)GetPreparedConnection();
            // The schema, with column sizes from the size map, is built before any row is read.
            TableSchema tableSchema = GetRawTableSchema(tableName);
            Table table = new Table(tableSchema);

            QuickBooksConnection conn = connection;
            QuickBooksCommand cmd = conn.CreateCommand();
            cmd.CommandText = QuickBooksDatabase.SqlGenerator.SelectRows(tableName, null, null, culture);
            using (System.Data.RSSBus.QuickBooks.QuickBooksDataReader reader = cmd.ExecuteReader())
            {
                while (reader.Read())
                {
                    object[] rowData = new object[reader.FieldCount];
                    reader.GetValues(rowData);
                    table.DataRows.Add(rowData);
                }
            }




            return table;        
        }
        protected override TableSchema GetRawTableSchema(string tableName)
        {
            if (tableName == null){
                throw new ArgumentNullException("tableName");
            }

            QuickBooksConnection connection = (QuickBooksConnection)GetPreparedConnection();           

            // The table name is bound as a parameter and is not placed in the query text.
            string sql = "SELECT  *  FROM sys_tablecolumns WHERE TableName = @tableName";

            QuickBooksDataAdapter adapter = new QuickBooksDataAdapter(sql, connection);
            IDbCommand selectCommand = adapter.SelectCommand;
            IDbDataParameter tableNameParameter = selectCommand.CreateParameter();
            tableNameParameter.ParameterName = "@tableName";
            tableNameParameter.Value = tableName;
            selectCommand.Parameters.Add(tableNameParameter);
            DataTable dataTable = new DataTable();
            adapter.Fill(dataTable);
            // The schema's database name is the PROVIDER constant, not DatabaseName, and its
            // schema name is empty.
            TableSchema schema = new TableSchema(ProviderName,PROVIDER,tableName, DateTime.MinValue, DateTime.MinValue, "","");
            
            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                Type dataType = (Type)row["DataType"];

                SqlDbType sqlDbType = SqlDbType.NVarChar;
                    
                try {
                    sqlDbType = TableSchemaDifferencesHandler.GetNormalizedTypeGroup(dataType);

                }
                catch (Exception)
                {
                }
                

                // The column name is used as both name and caption. The size comes from the map
                // lookup, e.g. 100 when the field is absent.
                DataColumn dataColumn = new DataColumn(row["ColumnName"].ToString(), row["ColumnName"].ToString(), sqlDbType, this.getFieldSize(tableName, row["ColumnName"].ToString()));
                schema.DataColumns.Add(dataColumn);
            }

            return schema;

        }

        /// <summary>
        /// Works like GetRawTableSchema but keeps only the columns whose names are keys of
        /// columnsDics, compared with that dictionary's comparer; the one built in
        /// ExecuteReportReader uses the default, case-sensitive comparer. Column order follows
        /// sys_tablecolumns, not the caller's list, and a requested name with no catalog row does
        /// not appear.
        /// </summary>
        protected TableSchema GetRawTableSchemaWithColumn(string tableName, Dictionary<string, System.Data.DataColumn> columnsDics)
        {
            if (tableName == null)
            {
                throw new ArgumentNullException("tableName");
            }

            QuickBooksConnection connection = (QuickBooksConnection)GetPreparedConnection();

            string sql = "SELECT  *  FROM sys_tablecolumns WHERE TableName = @tableName";

            QuickBooksDataAdapter adapter = new QuickBooksDataAdapter(sql, connection);
            IDbCommand selectCommand = adapter.SelectCommand;
            IDbDataParameter tableNameParameter = selectCommand.CreateParameter();
            tableNameParameter.ParameterName = "@tableName";
            tableNameParameter.Value = tableName;
            selectCommand.Parameters.Add(tableNameParameter);
            DataTable dataTable = new DataTable();
            adapter.Fill(dataTable);
            TableSchema schema = new TableSchema(ProviderName, PROVIDER, tableName, DateTime.MinValue, DateTime.MinValue, "", "");

            foreach (System.Data.DataRow row in dataTable.Rows)
            {
                if (columnsDics.ContainsKey(row["ColumnName"].ToString()))
                {
                    Type dataType = (Type)row["DataType"];

                    SqlDbType sqlDbType = SqlDbType.NVarChar;

                    try
                    {
                        sqlDbType = TableSchemaDifferencesHandler.GetNormalizedTypeGroup(dataType);

                    }
                    catch (Exception)
                    {
                    }


                    DataColumn dataColumn = new DataColumn(row["ColumnName"].ToString(), row["ColumnName"].ToString(), sqlDbType, this.getFieldSize(tableName, row["ColumnName"].ToString()));
                    schema.DataColumns.Add(dataColumn);
                }
            }

            return schema;

        }

        /// <summary>
        /// Looks up a column size in the in-memory size map. It finds the single table element
        /// whose name attribute equals tableName, then the single fields/field element named
        /// fieldName, and parses that element's size attribute. A missing map, table or field keeps
        /// the starting value of 100.
        /// </summary>
        public int getFieldSize(string tableName, string fieldName)
        {
            //get from xml file!!!!
            string size = "100";
            // Any exception in the lookup returns defaultSize, for example SingleOrDefault finding
            // two matches, or a field with no size attribute, whose Attribute call then returns
            // null.
            try
            {
                
                if (XmlQuickBooksTablesFieldsSize != null)
                {
                    // Matching is exact, case-sensitive string equality. An element with no name
                    // attribute casts to null and never matches a non-null name.
                    var queryTables = from t in XmlQuickBooksTablesFieldsSize.Elements("table")
                                      where (string)t.Attribute("name") == tableName
                                      select t;
                    XElement table = queryTables.SingleOrDefault();
                    if (table != null)
                    {
                        var queryFields = from el in table.Elements("fields").Elements("field")
                                          where (string)el.Attribute("name") == fieldName
                                          select el;
                        XElement field = queryFields.SingleOrDefault();
                        if (field != null)
                        {
                            // E.g. a matching field element with size 255 makes the method return
                            // 255.
                            size = field.Attribute("size").Value;
                        }
                    }
                }




            }
            catch (Exception)
            {
                return defaultSize;
            }
            return Int32.Parse(size);
        }

        /// <summary>
        /// Lists tables and then views, each as a schema without columns from GetBasicSchemas. Both
        /// adapters use one prepared connection and fill one after the other.
        /// </summary>
        protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
        {
            
            QuickBooksConnection connection = (QuickBooksConnection)GetPreparedConnection();
            QuickBooksDataAdapter tableQBAdapter = new QuickBooksDataAdapter(SQL_TABLE_SCHEMA, connection);
            QuickBooksDataAdapter viewQBAdapter = new QuickBooksDataAdapter("SELECT  * FROM  sys_views", connection);
           

            DataTable tablesTable = new DataTable();
            DataTable viewsTable = new DataTable();

            tableQBAdapter.Fill(tablesTable);
            viewQBAdapter.Fill(viewsTable);



            List<TableSchema> schemas = GetBasicSchemas(tablesTable);
            // Tables come first in the returned list, followed by views.
            schemas.AddRange(GetBasicSchemas(viewsTable));

            return schemas;
        }

        #endregion

        #region Sql Scripter Members

        /// <summary>
        /// Script generation for this database is handed to the SQL Server scripter.
        /// </summary>
        public override Databases.Translation.ISqlScripter GetSqlScripter() {
            return new SqlServerScriptGenerator();
        }

        #endregion

        #region AnalyticDatabase Members

        #region Database type casting

        /// <summary>
        /// Casts the given database value to a BigInt (System.Int64).
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToBigInt(object value, out long newValue) {
            // Null and DBNull report Success but leave newValue at long.MinValue, so a caller
            // reading only newValue sees long.MinValue for a null input.
            newValue = long.MinValue;
            if (value == null || value == DBNull.Value) {
                return AnalyticDatabase.DataTypeCastResult.Success;
            } else if (value is Int64) {
                newValue = (Int64)value;
                return AnalyticDatabase.DataTypeCastResult.Success;
            } else if (value is Int32) {
                newValue = Convert.ToInt64((Int32)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            } else if (value is Int16) {
                newValue = Convert.ToInt64((Int16)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            } else if (value is Double) {
                double dblValue = (double)value;
                newValue = Convert.ToInt64(dblValue);
                if (dblValue - Math.Floor(dblValue) == 0) {
                    return AnalyticDatabase.DataTypeCastResult.Success;
                } else {
                    return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
                }
            } else if (value is Decimal) {
                // Decimals follow the same rule: 10.0 gives 10 with plain Success, and 10.6 gives
                // 11 with Truncated.
                decimal decValue = (decimal)value;
                newValue = Convert.ToInt64(decValue);
                if (decValue - Math.Floor(decValue) == 0) {
                    return AnalyticDatabase.DataTypeCastResult.Success;
                } else {
                    return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
                }
            } else if (value is string) {
                long parsedValue;
                if (long.TryParse(value.ToString(), out parsedValue)) {
                    newValue = parsedValue;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                return AnalyticDatabase.DataTypeCastResult.Failure;
            } else {
                // Types not listed above, such as Single or Byte, fail even when they hold a
                // number.
                return AnalyticDatabase.DataTypeCastResult.Failure;
            }
        }

        /// <summary>
        /// Casts the given database value to an Int type
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToInt(object value, out object newValue) {
            // Null and DBNull succeed with newValue left null.
            newValue = null;
            if (value == null || value == DBNull.Value) {
                return AnalyticDatabase.DataTypeCastResult.Success;
            } else if (value is Int32) {
                newValue = value;
                return AnalyticDatabase.DataTypeCastResult.Success;
            } else if (value is Int64) {
                // Every conversion from another numeric type reports Truncated, even a lossless
                // one such as an Int16 or an Int64 holding 5. A value outside the Int32 range
                // makes Convert throw OverflowException; no Failure is returned.
                newValue = Convert.ToInt32((Int64)value);
                return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            } else if (value is Int16) {
                newValue = Convert.ToInt32((Int16)value);
                return  AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            } else if (value is Double) {
                // Double and Decimal are rounded half to even by Convert, so 4.5 gives 4 and 5.5
                // gives 6.
                newValue = Convert.ToInt32((Double)value);
                return  AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            } else if (value is Decimal) {
                newValue = Convert.ToInt32((Decimal)value);
                return  AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            } else if (value is string) {
                // Only integer text under the current culture parses. Text such as 12.0, or a
                // number beyond the Int32 range, returns Failure here, while the numeric branches
                // throw in that case.
                int parsedValue;
                if (int.TryParse(value.ToString(), out parsedValue)) {
                    newValue = parsedValue;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                return AnalyticDatabase.DataTypeCastResult.Failure;
            } else {
                return AnalyticDatabase.DataTypeCastResult.Failure;
            }
        }

        /// <summary>
        /// Casts the given database value to a SmallInt type.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToSmallInt(object value, out object newValue) {
            // Mirrors CastToInt for Int16. A boxed Int16 passes through unchanged, other numeric
            // types convert with Truncated set, and values outside -32768 to 32767 make Convert
            // throw OverflowException.
            newValue = null;
            if (value == null || value == DBNull.Value) {
                return AnalyticDatabase.DataTypeCastResult.Success;
            } else if (value is Int16) {
                newValue = value;
                return AnalyticDatabase.DataTypeCastResult.Success;
            } else if (value is Int64) {
                newValue = Convert.ToInt16((Int64)value);
                return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            } else if (value is Int32) {
                newValue = Convert.ToInt16((Int32)value);
                return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            } else if (value is Double) {
                newValue = Convert.ToInt16((Double)value);
                return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            } else if (value is Decimal) {
                newValue = Convert.ToInt16((Decimal)value);
                return AnalyticDatabase.DataTypeCastResult.Success | AnalyticDatabase.DataTypeCastResult.Truncated;
            } else if (value is string) {
                short parsedValue;
                if (short.TryParse(value.ToString(), out parsedValue)) {
                    newValue = parsedValue;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                }
                return AnalyticDatabase.DataTypeCastResult.Failure;
            } else {
                return AnalyticDatabase.DataTypeCastResult.Failure;
            }
        }

        /// <summary>
        /// Casts the given database value to a Decimal type.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToDecimal(object value, out decimal newValue) {
            // Null and DBNull give Success with 0, the same result as a real zero. Integer and
            // Double inputs convert with no Truncated flag, and Single and other types fall
            // through to Failure.
            newValue = 0;
            if (value == null || value == DBNull.Value) {
                return AnalyticDatabase.DataTypeCastResult.Success;
            } else if (value is decimal) {
                newValue = (decimal)value;
                return AnalyticDatabase.DataTypeCastResult.Success;
            } else if (value is Int64) {
                newValue = Convert.ToDecimal((Int64)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            } else if (value is Int32) {
                newValue = Convert.ToDecimal((Int32)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            } else if (value is Int16) {
                newValue = Convert.ToDecimal((Int16)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            } else if (value is Double) {
                // Convert.ToDecimal throws OverflowException for NaN, infinities or magnitudes
                // beyond the decimal range; it does not return Failure.
                newValue = Convert.ToDecimal((double)value);
                return AnalyticDatabase.DataTypeCastResult.Success;
            } else if (value is string) {
                decimal parsedValue;
                // decimal.TryParse without a format provider uses the current culture, so the same
                // text can give different values on machines with different separators.
                if (decimal.TryParse(value as string, out parsedValue)) {
                    newValue = parsedValue;
                    return AnalyticDatabase.DataTypeCastResult.Success;
                } else {
                    return AnalyticDatabase.DataTypeCastResult.Failure;
                }
            } else {
                return AnalyticDatabase.DataTypeCastResult.Failure;
            }
        }

        /// <summary>
        /// Never fails. Null and DBNull give a null string, and every other value gives its
        /// ToString() text, which for numbers and dates follows the current culture.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToNChar(object value, out string newValue) {
            newValue = null;
            if (value == null || value == DBNull.Value) {
                return AnalyticDatabase.DataTypeCastResult.Success;
            } else if(value is string) {
                newValue = value.ToString();
                return AnalyticDatabase.DataTypeCastResult.Success;
            } else {
                newValue = value.ToString();
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
        }
        /// <summary>
        /// Casts the given database value to a DateTime type.
        /// </summary>
        protected override AnalyticDatabase.DataTypeCastResult CastToDateTime(object value, CultureInfo culture, out DateTime newValue) {
            // Null and DBNull succeed with DateTime.MinValue.
            newValue = DateTime.MinValue;
            if (value == null || value == DBNull.Value) {
                return AnalyticDatabase.DataTypeCastResult.Success;
            }
            if (culture == null) {
                culture = CultureInfo.CurrentCulture;
            }

            // Only boxed DateTime values succeed, and strings and all other types fail, so the
            // culture filled in above does not change the result.
            if (value is DateTime) {
                newValue = (DateTime)value;
                return AnalyticDatabase.DataTypeCastResult.Success;
            } else {
                return AnalyticDatabase.DataTypeCastResult.Failure;
            }
        }

        #endregion

        #region QuickBooks specific capabilities

        /// <summary>
        /// These two flags report that SQL rank and running-aggregation functions are not available
        /// for this database.
        /// </summary>
        protected override bool SupportsSqlRankFunction {
            get { return false; }
        }

        protected override bool SupportsSqlRunningAggregationFunction {
            get { return false; }
        }

        #endregion

        #endregion

        #region AnalyticDatabase QuickBooks specific SQL

        /// <summary>
        /// Turns the table's rows into a single BULK INSERT. The row cursor is reset first so
        /// writing starts at the first row. Rows go to a new temporary file in UTF-16
        /// (Encoding.Unicode, matching DATAFILETYPE widechar), with fields split by the field
        /// separator and each row ended by the row terminator and no line break. The returned
        /// statement names that file, so the file must still exist when the statement runs.
        /// </summary>
        protected override List<string> InsertSQL(string tableName, ITable table) {
            //Using bulk insert.
            table.DataRows.Reset();
            string tempFile = Path.GetTempFileName();
            StreamWriter writer = new StreamWriter(tempFile, false, Encoding.Unicode);
            while (table.DataRows.MoveNext()) {
                IDataRow row = table.DataRows.CurrentRow;
                // The separator is empty before the first field and the field separator after it,
                // so a three-column row is written as a|b|c^.
                string separator = string.Empty;
                for (int j = 0; j < table.DataColumns.Count; j++) {
                    writer.Write(separator);
                    // Nulls, DBNull and ErroneousRowItem markers write DBNull.Value, whose text is
                    // empty, so such a field is empty between its separators.
                    if (row[j] is ErroneousRowItem || row[j] == DBNull.Value || row[j] == null) {
                        writer.Write(DBNull.Value);
                    } else if (row[j] is DateTime) {
                        DateTime dtValue = (DateTime)row[j];
                        // Dates before 1900 keep their month, day and time but move to 1900, e.g.
                        // 1850-03-04 becomes 1900-03-04. February 29 has no 1900 counterpart, so
                        // such a date becomes February 28. Milliseconds are
                        // dropped in that branch.
                        // QuickBooks DateTime min year is 1900
                        dtValue = Databases.Translation.Helpers.RaiseTo1900(dtValue);
                        // Dates are written with the fixed en-US culture, giving month/day/year
                        // text with a 12-hour time.
                        writer.Write(dtValue.ToString(this.culture));
                    } else if (row[j] is decimal) {
                        decimal value = (decimal)row[j];
                        // Decimals use a fixed-point format with the column's scale, e.g. scale 2
                        // turns 3.14159 into 3.14. This ToString uses the current culture, not the
                        // en-US one used for dates.
                        writer.Write(value.ToString("F" + table.DataColumns[j].NumericScale));
                    } else if (row[j] != null) {
                        // All remaining values are written with their plain ToString() text.
                        string dataValue = row[j].ToString();
                        writer.Write(dataValue);
                    }
                    separator = BULK_INSERT_FIELD_SEPARATOR; //"|"
                }
                writer.Write("^"); //Row termination character
            }
            // The writer is flushed and closed before returning, so the file is complete when BULK
            // INSERT reads it.
            writer.Flush();
            
            writer.Close();

            return new List<string>() { SqlGenerator.BulkInsert(tableName, tempFile, BULK_INSERT_FIELD_SEPARATOR, BULK_INSERT_ROW_TERMINATOR) };
        }


        /// <summary>
        /// A single CREATE TABLE built from the table's column list.
        /// </summary>
        protected override List<string> CreateTableSQL(string tableName, ITable table) {
            return new List<string>() { SqlGenerator.CreateTable(tableName, table.DataColumns) };
        }

        /// <summary>
        /// One CREATE INDEX for each index, in the order the dictionary gives them; an empty
        /// dictionary yields an empty list.
        /// </summary>
        protected override List<string> CreateIndexSQL(string tableName, ITableIndexDictionary indexes) {
            List<string> sql = new List<string>();
            for (int i = 0; i < indexes.Count; i++) {
                ITableIndex index = indexes[i];
                sql.Add(SqlGenerator.CreateIndex(tableName, index));
            }
            return sql;
        }

        protected override List<string> DropTableSQL(string tableName) {
            return new List<string>() { SqlGenerator.DeleteTable(tableName) };
        }

        /// <summary>
        /// Empties the table with a DELETE that has no filter.
        /// </summary>
        protected override List<string> DeleteAllRowsSQL(string tableName) {
            return new List<string>() { SqlGenerator.DeleteTableContent(tableName) };
        }

        /// <summary>
        /// Wraps the single name/value pair for DeleteRowsAnd, which compares the value as a
        /// Unicode string literal whatever its type.
        /// </summary>
        protected override List<string> DeleteRowsByColumnValueSQL(string tableName, string columnName, object columnValue) {
            string[] columnNames = new string[] { columnName };
            object[] columnValues = new object[] { columnValue };                             
            return new List<string>() { SqlGenerator.DeleteRowsAnd(tableName, columnNames, columnValues) };
        }

        /// <summary>
        /// Builds one UPDATE that sets a single column where a single filter column matches,
        /// formatting dates with the fixed en-US culture.
        /// </summary>
        protected override List<string> UpdateRowsByColumnValueSQL(string tableName, string columnName, object columnValue, string filterColumnName, object filterColumnValue) {
            string[] columnNames = new string[] { columnName };
            object[] columnValues = new object[] { columnValue };
            string[] filterColumnNames = new string[] { filterColumnName };
            object[] filterColumnValues = new object[] { filterColumnValue };
            return new List<string>() { SqlGenerator.UpdateTable(tableName, columnNames, columnValues, filterColumnNames, filterColumnValues, this.culture) };                                                            
        }

        /// <summary>
        /// Same SELECT as SelectAllRowsSQL with one equality filter. A DBNull filter value becomes
        /// IS NULL, while a null one makes SelectRows throw.
        /// </summary>
        protected override string SelectRowsByColumnValueSQL(string tableName, string filterColumnName, object filterColumnValue) {
            string[] columnNames = new string[] { filterColumnName };
            object[] columnValues = new object[] { filterColumnValue };
            return SqlGenerator.SelectRows(tableName, columnNames, columnValues, this.culture);
        }

        protected override string SelectAllRowsSQL(string tableName) {
            return SqlGenerator.SelectRows(tableName, null, null, this.culture);
        }

        /// <summary>
        /// Reports TABLE_NAME as the result column that holds table names, and queries
        /// INFORMATION_SCHEMA.TABLES filtered by catalog only.
        /// </summary>
        protected override string SelectAllTableNamesSQL(string database, out string tableColumnName) {
            tableColumnName = "TABLE_NAME";
            return SqlGenerator.TableSchema(database, null);            
        }

        #endregion
        /// <summary>
        /// Builds the database from stored connection properties, passing the QBXML version on to
        /// the main constructor.
        /// </summary>
        public QuickBooksDatabase(QuickBooksConnectionProperties cp) : this(cp.Server, cp.Database, cp.UserName, cp.Password, cp.VersionXml)
        {
            
        }

        /// <summary>
        /// Opens a reader for report columns. Duplicate names are collapsed, keeping the first
        /// column seen, to build the schema filter. The full columns sequence, duplicates included,
        /// goes to the reader together with a new connection, the filtered schema and this
        /// database.
        /// </summary>
        public QuickBooksDataReader ExecuteReportReader(string tableName, IEnumerable<System.Data.DataColumn> columns)
        {
            Dictionary<string, System.Data.DataColumn> columnsDics = new Dictionary<string, System.Data.DataColumn>();
            foreach (System.Data.DataColumn column in columns)
            {
                if (!columnsDics.ContainsKey(column.ColumnName))
                {
                    columnsDics.Add(column.ColumnName, column);
                }
            }
            return new QuickBooksDataReader((QuickBooksConnection)GetPreparedConnection(), tableName, ProviderName, GetRawTableSchemaWithColumn(tableName, columnsDics), columns, this);
        }


        protected readonly string localMachine = Environment.MachineName;
        /// <summary>
        /// LCID 1033 is en-US, and useUserOverride false keeps its date and number formats
        /// independent of the machine's regional settings. It formats dates in InsertSQL and values
        /// in the generated SELECT and UPDATE text.
        /// </summary>
        protected readonly CultureInfo culture = new CultureInfo(1033, false);

        //3.0
        public string VersionXml {
            // A null version, including one passed to the constructor, reads as 3.0, and that
            // value goes into the QBXML Version connection setting.
            get { return _versionXml ?? "3.0"; }
            set { _versionXml = value; }
        }

        public QuickBooksDatabase(string serverName, string databaseName, string userName, string password, string version)
        {
            // If we supply null for either of these two argument, we will get a database exception back, so we
            // can safely assume null here for userName and password since those are completely optional
            // in connecting to SQL Server
            if (serverName == null) {
                serverName = string.Empty;
            }
            if (databaseName == null) {
                databaseName = string.Empty;
            }
            this.serverName = serverName;
            this.databaseName = databaseName;
            this.userName = userName;
            this.password = password;
            this.VersionXml = version;

            // The embedded resource is parsed on every construction. The disk copy is written only
            // when FieldsPath is missing, after creating the folder if needed, so an existing file
            // is never overwritten.
            using (Stream st = typeof(QuickBooksDatabase).Assembly.GetManifestResourceStream(TablesEmbeddedPath))
            {
                using (System.Xml.XmlReader r = System.Xml.XmlReader.Create(st))
                {
                    XmlQuickBooksTablesFieldsSize = XElement.Load(r);
                    if (!File.Exists(FieldsPath))
                    {
                        if(!Directory.Exists(FieldsPathDir))
                            Directory.CreateDirectory(FieldsPathDir);

                        XmlQuickBooksTablesFieldsSize.Save(FieldsPath);
                    }
                }
            }

        }

        #region IDatabase Members


        public override string ProviderName {
            get { return QuickBooksDatabase.PROVIDER; }
        }
        #endregion

        #region IConnectableDatabase Members


        /// <summary>
        /// Rebuilds the base properties as QuickBooksConnectionProperties with VersionXml added, so
        /// the version survives a round trip through the properties constructor.
        /// </summary>
        public override ConnectionProperties ConnectionProperties {
            get { 
                DatabaseConnectionProperties connectionProperties = base.ConnectionProperties as DatabaseConnectionProperties;
                return new QuickBooksConnectionProperties(connectionProperties.Provider, connectionProperties.Server, connectionProperties.Database, connectionProperties.UserName, connectionProperties.Password, connectionProperties.Culture, this.VersionXml); 
            }
        }
        #endregion

        /// <summary>
        /// Checks connectivity by building a connection string of the same shape as
        /// GetPreparedConnection and filling a table with the first ID from Accounts. It returns
        /// nothing: success means no exception, and any connection or query error reaches the
        /// caller.
        /// </summary>
        public static void TestQuickBooksDatabase(string serverName, string databaseName, string userName, string password, string version)
        {
            // If we supply null for either of these two argument, we will get a database exception back, so we
            // can safely assume null here for userName and password since those are completely optional
            // in connecting to SQL Server
            if (serverName == null) {
                serverName = string.Empty;
            }
            if (databaseName == null) {
                databaseName = string.Empty;
            }

            // Unlike VersionXml, a null version here is not replaced by 3.0; String.Format writes
            // it as empty text.
            string credentials = string.Format("Offline=False;Password={0};URL=http://{1};User={2};QBXML Version={3};Timeout=0", password, serverName, userName, version);
            QuickBooksConnection connection = new QuickBooksConnection(credentials);

            string sql = String.Format("SELECT Top 1 ID FROM Accounts");


            QuickBooksDataAdapter adapter = new QuickBooksDataAdapter(sql, connection);
            DataTable dataTable = new DataTable();
            adapter.Fill(dataTable);
        }

        #region Inner classes

        /// <summary>
        /// Static helpers that build SQL Server-dialect statement text by string concatenation.
        /// Table names go through GetQualifiedTableName. Values go through EqualsToValue, or
        /// straight into N'' literals in DeleteRowsAnd.
        /// </summary>
        protected abstract class SqlGenerator
        {
            #region Static methods
            /// <summary>
            /// Builds one "[column] &lt;op&gt; value" term. Null or DBNull becomes IS NULL. Numbers
            /// are inlined with the invariant culture. Dates are cast from text
            /// formatted with the given culture. Anything else becomes an N'' literal with single
            /// quotes doubled, e.g. O'Brien gives N'O''Brien'.
            /// </summary>
            private static string EqualsToValue(string columnName, object value, CultureInfo culture) {
                // Escape any closing brackets
                columnName = columnName.Replace("]", "]]");
                if (value == null || value == DBNull.Value) {
                    return "[" + columnName + "] IS NULL";
                } else if (value is short || value is int || value is long || value is double || value is decimal || value is double || value is float || value is Int16) {
                    return "[" + columnName + "] = " + Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture);
                } else if (value is DateTime) {
                    if (culture == null) {
                        culture = CultureInfo.CurrentCulture;
                    }
                    DateTime dataValue = (DateTime)value;
                    dataValue = Databases.Translation.Helpers.RaiseTo1900(dataValue);
                    return "[" + columnName + "] = CAST(N'" + dataValue.ToString(culture) + "' AS DATETIME)";
                } else {
                    return "[" + columnName + "] = N'" + value.ToString().Replace("'", "''") + "'";
                }
            }
        
            /// <summary>
            /// Brackets a table name for SQL and doubles each ] inside it, e.g. Invoice]Lines gives
            /// [Invoice]]Lines]. Names of four or more characters that start with .sys, in any
            /// case, are returned unchanged. The length check stops Substring from throwing on
            /// names shorter than four characters.
            /// </summary>
            public static string GetQualifiedTableName(string tableName) {
                if(tableName.Length>3 && tableName.Substring(0,4).ToLower()==".sys") {
                    return tableName;
                }
                StringBuilder ret = new StringBuilder();
                for (int i = 0; i < tableName.Length; i++)
                {
                    if (tableName[i] == ']')
                    {
                        ret.Append("]]");
                    }
                    else
                    {
                        ret.Append(tableName[i]);
                    }
                }
                return "[" + ret.ToString() + "]";
            }

            /// <summary>
            /// Emits CREATE TABLE with one clause per column: the name in brackets, the SqlDbType
            /// enum name as the type, then (precision, scale) when precision is positive, otherwise
            /// (DataRealSize) for text. E.g. a Decimal named Amount with precision 10 and scale 2
            /// gives [Amount] Decimal(10, 2).
            /// </summary>
            public static string CreateTable(string tableName, IDataColumnContainer columns) {
                StringBuilder sql = new StringBuilder();
                tableName = GetQualifiedTableName(tableName);
                sql.Append("CREATE TABLE ");
                sql.Append(tableName);
                sql.Append(" (");
                bool primaryKey = false;
                for (int i = 0; i < columns.Count; i++) {
                    IDataColumn column = columns[i];
                    sql.Append("[");
                    sql.Append(column.Name);
                    sql.Append("]");
                    sql.Append(" ");
                    sql.Append(column.DataType.ToString());
                    if (column.NumericPrecision > 0)
                    {
                        sql.Append("(" + column.NumericPrecision.ToString() + ", " + column.NumericScale.ToString() + ")");
                    }
                    else if (column.IsText)
                    {
                        sql.Append("(");
                        sql.Append(column.DataRealSize);
                        sql.Append(")");
                    }

                    // At most one column may be marked as primary key; a second one throws
                    // MsdeException part way through building.
                    if (column.IsPrimaryKey) {
                        if (primaryKey) {
                            throw new MsdeException("Cannot assign two columns as primary keys.");
                        }
                        sql.Append(" PRIMARY KEY");
                        primaryKey = true;
                    }
                    // Commas go only between columns, so with no columns the statement ends as
                    // CREATE TABLE [t] ().
                    if (i != columns.Count - 1) {
                        sql.Append(", ");
                    }
                }
                sql.Append(")");
                return sql.ToString();
            }

            /// <summary>
            /// Emits CREATE [UNIQUE] [CLUSTERED] INDEX [name] ON [table] ([c1], [c2], ...). The
            /// first column is read without a check, so an index must have at least one column.
            /// </summary>
            public static string CreateIndex(string tableName, ITableIndex index) {
                tableName = GetQualifiedTableName(tableName);
                StringBuilder sql = new StringBuilder();
                sql.Append("CREATE");
                if (index.IsUnique) {
                    sql.Append(" UNIQUE");
                }
                if (index.IsClustered) {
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
                for (int i = 1; i < index.Columns.Count; i++) {
                    sql.Append(", ");
                    sql.Append("[");
                    sql.Append(index.Columns[i].Name);
                    sql.Append("]");
                }
                sql.Append(")");
                return sql.ToString();
            }

            /// <summary>
            /// T-SQL accepts DELETE without FROM, so this removes every row.
            /// </summary>
            public static string DeleteTableContent(string tableName) {
                tableName = GetQualifiedTableName(tableName);
                return "DELETE " + tableName;
            }

            /// <summary>
            /// Builds a SELECT * with equality terms joined by AND. Names and values must both be
            /// null, which gives no WHERE, or be arrays of equal length with no null elements. A
            /// DBNull.Value passes the null check and becomes IS NULL through EqualsToValue. E.g.
            /// names Id and Status with values 7 and Open give SELECT * FROM [t] WHERE [Id] = 7 AND
            /// [Status] = N'Open'.
            /// </summary>
            public static string SelectRows(string tableName, string[] columnNames, object[] columnValues, CultureInfo culture) {
                if ((columnNames != null && columnValues == null) || (columnNames == null && columnValues != null)) {
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
                }
                if (columnNames != null && (columnNames.Length != columnValues.Length)) {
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
                    StringBuilder ret = new StringBuilder();
                    if (columnNames[0] == null) {
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    }
                    if (columnValues[0] == null) {
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                    }
                    ret.Append("SELECT * FROM " + tableName + " WHERE " + EqualsToValue(columnNames[0], columnValues[0], culture));
                    for (int i = 1; i < columnNames.Length; i++) {
                        if (columnNames[i] == null) {
                            throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                        }
                        if (columnValues[i] == null) {
                            throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                        }
                        ret.Append(" AND " + EqualsToValue(columnNames[i], columnValues[i], culture));
                    }
                    return ret.ToString();
                }
            }

            /// <summary>
            /// TOP 0 returns the column layout without any rows.
            /// </summary>
            public static string AllColumnsNoRows(string tableName) {
                tableName = GetQualifiedTableName(tableName);
                return "SELECT TOP 0 * FROM " + tableName;
            }

            /// <summary>
            /// Builds a DELETE under the same argument rules as SelectRows; null names and values
            /// delete every row. E.g. column Id with value 7 gives DELETE [t] WHERE [Id] = N'7'.
            /// </summary>
            public static string DeleteRowsAnd(string tableName, string[] columnNames, object[] columnValues) {
                if ((columnNames != null && columnValues == null) || (columnNames == null && columnValues != null)) {
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
                }
                if (columnNames != null && (columnNames.Length != columnValues.Length)) {
                    throw new ArgumentException("Arguments 'columnNames' and 'colunmValues' must both be null or contain the same number of elements.");
                }

                tableName = GetQualifiedTableName(tableName);
                if (columnNames == null) {
                    return "DELETE " + tableName;
                } else if (columnNames.Length == 1) {
                    if (columnNames[0] == null) {
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    }
                    if (columnValues[0] == null) {
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                    }
                    // Here column names are bracketed and escaped, and every value,
                    // numbers and dates included, is compared as an N'' string literal.
                    return "DELETE " + tableName + " WHERE [" + columnNames[0].Replace("]", "]]") + "] = N'" + columnValues[0].ToString().Replace("'", "''") + "'";
                } else {
                    StringBuilder ret = new StringBuilder();
                    if (columnNames[0] == null) {
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    }
                    if (columnValues[0] == null) {
                        throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                    }
                    ret.Append("DELETE " + tableName + " WHERE [" + columnNames[0].Replace("]", "]]") + "] = N'" + columnValues[0].ToString().Replace("'", "''") + "'");
                    for (int i = 1; i < columnNames.Length; i++) {
                        if (columnNames[i] == null) {
                            throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                        }
                        if (columnValues[i] == null) {
                            throw new ArgumentException("Argument 'columnValues' must not contain null elements.");
                        }
                        ret.Append(" AND [" + columnNames[i].Replace("]", "]]") + "] = N'" + columnValues[i].ToString().Replace("'", "''") + "'");
                    }
                    return ret.ToString();
                }
            }

            /// <summary>
            /// Removes the table itself with DROP TABLE, not just its rows.
            /// </summary>
            public static string DeleteTable(string tableName) {
                tableName = GetQualifiedTableName(tableName);
                return "DROP TABLE " + tableName;
            }

            /// <summary>
            /// Builds UPDATE ... SET with comma-separated assignments and an optional WHERE. Names
            /// and values must be non-empty and of equal length, and the filter arrays must be both
            /// null or both set. EqualsToValue's [c] = v output is reused as the assignment text.
            /// E.g. setting A to 5 where Id is 7 gives UPDATE [T] SET [A] = 5 WHERE [Id] = 7.
            /// </summary>
            public static string UpdateTable(string tableName, string[] columnNames, object[] columnValues, string[] filterColumnNames, object[] filterColumnValues, CultureInfo culture) {
                if (columnNames == null) {
                    throw new ArgumentNullException("columnNames");
                }
                if (columnValues == null) {
                    throw new ArgumentNullException("columnValues");
                }
                if (columnNames.Length != columnValues.Length) {
                    throw new ArgumentException("Arguments 'columnNames' and 'columnValues' must have the same number of elements.");
                }
                if (columnNames.Length == 0) {
                    throw new ArgumentException("Arguments 'columnNames' and 'columnValues' must not be empty.");
                }
                if ((filterColumnNames != null && filterColumnValues == null) || (filterColumnNames == null && filterColumnValues != null)) {
                    throw new ArgumentException("Arguments 'filterColumnNames' and 'filterColumnNames' must both be null or contain the same number of elements.");
                }

                tableName = GetQualifiedTableName(tableName);
                StringBuilder bld = new StringBuilder();
                bld.Append("UPDATE ");
                bld.Append(tableName);
                bld.Append(" SET ");
                if (columnNames[0] == null) {
                    throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                }
                // Null and DBNull are written as = NULL here because EqualsToValue would produce
                // IS NULL, which is not valid in a SET clause.
                bld.Append((columnValues[0] == null || columnValues[0] == DBNull.Value) ? "[" + columnNames[0].Replace("]", "]]") + "] = NULL" : EqualsToValue(columnNames[0], columnValues[0], culture));

                for (int i = 1; i < columnNames.Length; i++) {
                    if (columnNames[i] == null) {
                        throw new ArgumentException("Argument 'columnNames' must not contain null elements.");
                    }
                    bld.Append(", ");
                    bld.Append((columnValues[i] == null || columnValues[i] == DBNull.Value) ? "[" + columnNames[i].Replace("]", "]]") + "] = NULL" : EqualsToValue(columnNames[i], columnValues[i], culture));
                }
                if (filterColumnNames != null)
                {
                    bld.Append(" WHERE ");
                    if (filterColumnNames[0] == null)
                    {
                        throw new ArgumentException("Argument 'filterColumnNames' must not contain null elements.");
                    }
                    bld.Append(EqualsToValue(filterColumnNames[0], filterColumnValues[0], culture));

                    for (int i = 1; i < filterColumnNames.Length; i++)
                    {

                        // Filter terms are joined with OR, so a row that matches any one filter is
                        // updated. Null or DBNull filter values become IS NULL.
                        bld.Append(" OR ");
                        if (filterColumnNames[i] == null)
                        {
                            throw new ArgumentException("Argument 'filterColumnNames' must not contain null elements.");
                        }

                        bld.Append(EqualsToValue(filterColumnNames[i], filterColumnValues[i], culture));
                    }
                }
                return bld.ToString();
            }

            /// <summary>
            /// Builds an INDEXPROPERTY query. The bracketed table name goes inside
            /// OBJECT_ID('...'), and the index and property names go inside N'' literals.
            /// </summary>
            public static string IndexProperty(string tableName, string indexName, string indexPropertyName) {
                if (tableName == null) {
                    throw new ArgumentNullException("tableName");
                }
                if (indexName == null) {
                    throw new ArgumentNullException("indexName");
                }
                tableName = GetQualifiedTableName(tableName);

                StringBuilder sql = new StringBuilder();
                sql.Append("SELECT INDEXPROPERTY (OBJECT_ID('");
                sql.Append(tableName);
                sql.Append("'), N'");
                sql.Append(indexName);
                sql.Append("', N'");
                sql.Append(indexPropertyName);
                sql.Append("')");
                return sql.ToString();
            }

            /// <summary>
            /// Runs sp_helpindex on the bracketed table name.
            /// </summary>
            public static string IndexNames(string tableName) {
                if (tableName == null) {
                    throw new ArgumentNullException("tableName");
                }
                tableName = GetQualifiedTableName(tableName);

                StringBuilder sql = new StringBuilder();
                sql.Append("EXEC sp_helpindex ");
                sql.Append(tableName);
                return sql.ToString();
            }

            /// <summary>
            /// Lists the distinct column names of a named index by joining sysindexes,
            /// sysindexkeys, sysobjects and syscolumns. Unlike the other helpers, it compares the
            /// plain, unbracketed table name with sysobjects.name.
            /// </summary>
            public static string IndexColumns(string tableName, string indexName) {
                if (tableName == null) {
                    throw new ArgumentNullException("tableName");
                }
                if (indexName == null) {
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
                sql.Append("WHERE (dbo.sysindexes.name = N'" );
                sql.Append(indexName);
                sql.Append("'");
                sql.Append(" AND dbo.sysobjects.name = N'" );
                sql.Append(tableName );
                sql.Append("')");
                return sql.ToString();
            }
        
            /// <summary>
            /// E.g. table T gives BULK INSERT [T] FROM 'path' WITH (FIELDTERMINATOR = '|',
            /// ROWTERMINATOR = '^', DATAFILETYPE = 'widechar'). Widechar matches the UTF-16 file
            /// that InsertSQL writes.
            /// </summary>
            public static string BulkInsert(string tableName, string fileName, string fieldSeparator, string rowTerminator) {
                tableName = GetQualifiedTableName(tableName);
                return "BULK INSERT " + tableName + " FROM '" + fileName + "' WITH (FIELDTERMINATOR = '" + fieldSeparator + "', ROWTERMINATOR = '" + rowTerminator + "', DATAFILETYPE = 'widechar')";
            }

            /// <summary>
            /// Lists distinct table names, types and schemas from INFORMATION_SCHEMA.TABLES for one
            /// catalog, narrowed to one table when tableName is given.
            /// </summary>
            public static string TableSchema(string databaseName, string tableName) {
                string ret = "SELECT DISTINCT [TABLE_NAME], [TABLE_TYPE], [TABLE_SCHEMA] FROM INFORMATION_SCHEMA.TABLES WHERE [TABLE_CATALOG] = N'" + databaseName + "'";
                if (tableName != null) {
                    ret = ret + " AND [TABLE_NAME] = N'" + tableName + "'";
                }
                return ret;
            }

            /// <summary>
            /// Selects names, data type, length, precision and scale from
            /// INFORMATION_SCHEMA.COLUMNS for one catalog, narrowed to one table when tableName is
            /// given.
            /// </summary>
            public static string ColumnSchema(string databaseName, string tableName) {
                string ret = "SELECT DISTINCT [TABLE_NAME], [TABLE_SCHEMA], [COLUMN_NAME], [DATA_TYPE], [CHARACTER_MAXIMUM_LENGTH], [NUMERIC_PRECISION], [NUMERIC_SCALE] FROM INFORMATION_SCHEMA.COLUMNS WHERE [TABLE_CATALOG] = N'" + databaseName + "'";
                if (tableName != null) {
                    ret = ret + " AND [TABLE_NAME] = N'" + tableName + "'";
                }
                return ret;
            }

            /// <summary>
            /// Returns a table's outgoing foreign keys as FKColumnName, PKTable and PKColumnName
            /// rows, read from the sysforeignkeys and syscolumns compatibility views.
            /// </summary>
            public static string PublicForeignKeys(string tableName) {
                StringBuilder bld = new StringBuilder();
                bld.Append("SELECT c1.[name] AS 'FKColumnName', OBJECT_NAME(f.rkeyid) AS 'PKTable', c2.[name] AS 'PKColumnName' ");
                bld.Append("FROM sysforeignkeys f ");
                bld.Append("INNER JOIN syscolumns c1 ON f.fkeyid = c1.[id] AND f.fkey = c1.colid ");
                bld.Append("INNER JOIN syscolumns c2 ON f.rkeyid = c2.[id] AND f.rkey = c2.colid ");
                bld.Append("WHERE OBJECT_NAME(f.fkeyid) = N'" + tableName+"'");
                return bld.ToString();
            }
        
            /// <summary>
            /// Returns the same three columns as PublicForeignKeys, read from the sys.foreign_keys
            /// and sys.foreign_key_columns catalog views.
            /// </summary>
            public static string PublicForeignKeys2(string tableName) {
                StringBuilder bld = new StringBuilder();
                bld.Append("SELECT COL_NAME(fc.parent_object_id, fc.parent_column_id) AS FKColumnName ");
                bld.Append(",OBJECT_NAME (f.referenced_object_id) AS PKTable, COL_NAME(fc.referenced_object_id, fc.referenced_column_id) AS PKColumnName ");
                bld.Append("FROM sys.foreign_keys AS f ");
                bld.Append("INNER JOIN sys.foreign_key_columns AS fc ON f.object_id = fc.constraint_object_id ");
                bld.Append("WHERE OBJECT_NAME(f.parent_object_id) = N'" + tableName + "'");
                return bld.ToString();
            }
            #endregion
        }

        /// <summary>
        /// Answers dimension, member, measure and attribute lookups by handing them to the provider
        /// registered under PROVIDER. Each method wraps its callbacks in a consumer, opens a
        /// connection through the owning database, assigns it to the provider, makes one provider
        /// call and then closes the connection.
        /// </summary>
        private class QuickBooksMetadataProvider : IMetadataProvider {

            private QuickBooksDatabase database;

            /// <summary>
            /// A single provider instance serves all calls on this object, and each call replaces
            /// its Connection before using it.
            /// </summary>
            Prism.Runtime.UAS.Providers.IProvider metadataProvider;

            /// <summary>
            /// A null database throws ArgumentNullException. The provider is looked up once, here.
            /// </summary>
            public QuickBooksMetadataProvider(QuickBooksDatabase database) {
                if (database == null) {
                    throw new ArgumentNullException("database");
                }
                this.database = database;
                this.metadataProvider = ProviderInfo.GetProvider(QuickBooksDatabase.PROVIDER);
            }


            public void GetAncestorMember(Data.Member member, Level level, MemberConsumerMethod callback1, TimeMemberConsumerMethod callback2) 
            {
                MemberConsumer memberConsumer = new MemberConsumer(callback1,callback2);

                DataSource dsource = member.ParentDimension.ParentDataSource;
                Dimension dimension = (Dimension)member.ParentDimension;
                Level mlevel = (Level)member.ParentLevel;
                // The open connection is cast to SqlConnection, so GetOpenConnection must return
                // one for these lookups to run. The close happens only after the provider call
                // returns.
                SqlConnection connection = (SqlConnection)database.GetOpenConnection();
                this.metadataProvider.Connection = connection;
                metadataProvider.GetAncestorMember(dsource, dimension, mlevel, member, level, memberConsumer);
                database.CloseConnection(connection);
                
            }

            /// <summary>
            /// Finds the default member of a dimension through the dimension's data source.
            /// </summary>
            public void GetDefaultMember(Data.Dimension dimension, MemberConsumerMethod callback1, TimeMemberConsumerMethod callback2) {
                MemberConsumer consumer = new MemberConsumer(callback1, callback2);

                DataSource dsource = dimension.ParentDataSource;
                SqlConnection connection = (SqlConnection)database.GetOpenConnection();
                this.metadataProvider.Connection = connection;
                metadataProvider.GetDefaultMemberForDimension(dsource, dimension, consumer);
                database.CloseConnection(connection);
            }

            /// <summary>
            /// Finds the default measure of a measure dimension through its data source.
            /// </summary>
            public void GetDefaultMeasure(Data.Dimension dimension, MeasureConsumerMethod callback) {
                MeasureConsumer consumer = new MeasureConsumer(callback);

                DataSource dsource = dimension.ParentDataSource;
                SqlConnection connection = (SqlConnection)database.GetOpenConnection();
                metadataProvider.Connection = connection;
                metadataProvider.GetDefaultMemberForMeasureDimension(dsource, dimension, consumer);
                database.CloseConnection(connection);
            }

            /// <summary>
            /// Lists the member attributes available on a level.
            /// </summary>
            public void GetLevelAttributes(Data.Level level, MemberAttributeConsumerMethod callback) {
                MemberAttributeConsumer consumer = new MemberAttributeConsumer(callback);

                DataSource dsource = level.ParentDimension.ParentDataSource;
                Dimension dimension = (Dimension)level.ParentDimension;
                SqlConnection connection = (SqlConnection)database.GetOpenConnection();
                this.metadataProvider.Connection = connection;
                metadataProvider.GetAvailableMemberAttributesForLevel(dsource, dimension, level, consumer);
                database.CloseConnection(connection);
            }

            /// <summary>
            /// Fetches the attribute values of one member, at the member's own level and dimension.
            /// </summary>
            public void GetMemberAttributes(Data.Member member, MemberAttributeConsumerMethod callback) {
                MemberAttributeConsumer consumer = new MemberAttributeConsumer(callback);

                DataSource dsource = member.ParentDimension.ParentDataSource;
                Dimension dimension = (Dimension)member.ParentDimension;
                Level level = (Level)member.ParentLevel;
                SqlConnection connection = (SqlConnection)database.GetOpenConnection();
                this.metadataProvider.Connection = connection;
                metadataProvider.GetMemberAttributes(dsource, dimension, level, member, consumer);
                database.CloseConnection(connection);
            }
        }

        #endregion
    }
}
