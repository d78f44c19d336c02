/*
 * Presents one delimited text file as a single-table analytic database. CSVDatabase holds the file
 * path and an ICSVSchema, hands out a CSVConnection, and reads rows through CSVDataReader, which
 * streams records with the FileHelpers async engine and returns them as strings. Column types are
 * inferred by sampling the first rows and counting, per column, how many values parse as numbers,
 * dates or text; types forced in the schema then override the inferred ones. The schema lives on
 * the database while no connection exists and on the connection once one does, and CloseConnection
 * copies it back so it survives reconnecting. CSVExceptionProvider maps file errors onto the
 * database exception types, CSVServer pairs one file with a schema, and CSVTokenInfo is a
 * value-and-type node that can hold child tokens.
 */
extern alias FHRT;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Data;
using System.IO;
using System.Globalization;
using System.Data.SqlClient;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using FileHelpers;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using SpreadsheetGear;
using Prism.Runtime.Base;
using Prism.Runtime.Common.Office;
using Prism.Runtime.Common.Office.Excel;
using QueryException = Prism.Libraries.QuestionComposition.Databases.Exceptions.QueryException;

namespace Prism.Libraries.QuestionComposition.Databases
{
	namespace CSV
	{

		/// <summary>
		/// AllQuery and TableQuery both run through CsvAllQueryRunner, and AllQuery is the default,
		/// so every query over this provider reads the whole file as one table.
		/// </summary>
		[QueryRunnerAttribute(typeof(Prism.Libraries.QuestionComposition.Databases.AllQuery), typeof(CsvAllQueryRunner))]
		[QueryRunnerAttribute(typeof(Prism.Libraries.QuestionComposition.Databases.TableQuery), typeof(CsvAllQueryRunner))]
		[DefaultQueryAttribute(typeof(Prism.Libraries.QuestionComposition.Databases.AllQuery))]
		public class CSVDatabase : AnalyticDatabase
		{
            #region Fields

            /// <summary>
            /// Returned by ProviderName, and it is the provider name stamped on schemas built by
            /// GetSchema.
            /// </summary>
            public const String PROVIDER = "CSV";

            private const string PROPERTY_RANGETYPE = "RangeSource";
            private const string PROPERTYV_NAMED_RANGE = "Named Cell Range";
            private const string PROPERTYV_WORKSHEET = "Worksheet";

            /// <summary>
            /// The sampling loops stop once more than this many rows are collected, so at most 101
            /// rows feed type inference.
            /// </summary>
            private const int SAMPLE_ROW_COUNT = 100;

            /// <summary>
            /// Precision and scale that GetSchema gives a column when it creates a Decimal column.
            /// </summary>
            protected const byte DECIMAL_PRECISION = 15;
            protected const byte DECIMAL_SCALE = 5;

            /// <summary>
            /// Never null: the main constructor turns a null path into an empty string, so
            /// File.Exists and the FileInfo lookup always receive a string.
            /// </summary>
            protected string fileName;
            protected string filePassword;

            /// <summary>
            /// Holds the schema only while no connection is open; the CSVSchema property redirects
            /// to the connection's copy whenever a connection exists.
            /// </summary>
            private ICSVSchema csvSchema;

            #endregion

            #region Properties

            public String Filename
            {
                get
                {
                    return fileName;
                }
            }

            /// <summary>
            /// Reads and writes go to the open connection's schema if there is one, otherwise to
            /// the local field. A schema set while connected is therefore lost when the connection
            /// is dropped unless CloseConnection copies it back, which it does only when the local
            /// field is still null.
            /// </summary>
            public ICSVSchema CSVSchema
            {
                get
                {
                    if (connection == null)
                        return csvSchema;
                    else
                        return (connection as CSVConnection).CSVSchema;
                }
                set
                {
                    if (connection == null)
                        csvSchema = value;
                    else
                        (connection as CSVConnection).CSVSchema = value;
                }
            }

            /// <summary>
            /// Column name to forced type map taken from the current schema; GetTableSchema2
            /// applies it after inference so forced types always win.
            /// </summary>
            public Dictionary<string, CSVDataType> ForcedColumnDataType
            {
                get
                {
                    return CSVSchema.ForcedColumnDataType;
                }
            }

            /// <summary>
            /// Discard any previous schema information and update that according to tables present in the file
            /// </summary>
            /// <seealso cref="GetCSVSchemaFromFile"/>
            /// <seealso cref="CSVSchema"/>
            public void UpdateSchema()
            {
                (CSVSchema as CSVSchema).GetCSVSchemaFromFile(fileName);
            }

            /// <summary>
            /// Fixed name taken from PROVIDER, independent of the file.
            /// </summary>
            public override string ProviderName
            {
                get
                {
                    return PROVIDER;
                }
            }

            /// <summary>
            /// A new CSVConnectionProperties object is built on every read, carrying the path,
            /// password, culture and current schema, so changes made to the returned object do not
            /// flow back to this database.
            /// </summary>
            public override ConnectionProperties ConnectionProperties
            {
                get
                {
                    return new CSVConnectionProperties(fileName, password, Culture) { CSVSchema = CSVSchema };
                }
            }

            #endregion

            #region Constructors

            /// <summary>
            /// cp is not read here; the database starts with an empty file name and empty password.
            /// </summary>
            public CSVDatabase(ConnectionProperties cp)
                : this(string.Empty, string.Empty)
            {
            }

            /// <summary>
            /// Constructor
            /// </summary>
            /// <param name="cp">Connection properties</param>
            public CSVDatabase(DatabaseConnectionProperties cp)
                : this(cp.Database, cp.Password)
            {
            }

            /// <summary>
            /// Path and password come through the FileConnectionProperties constructor first; the
            /// schema-specific settings (rows to skip at the start and end, culture, first row as
            /// field names) are then copied from cp.CSVSchema, which must not be null.
            /// </summary>
            public CSVDatabase(CSVConnectionProperties cp)
                : this((FileConnectionProperties)cp)
            {
                this.csvSchema = cp.CSVSchema;
                this.ignoreFirstRows = cp.CSVSchema.IgnoreFirst;
                this.ignoreLastRows = cp.CSVSchema.IgnoreLast;
                Culture = cp.CSVSchema.Culture;
                firstRowAsFieldsName = cp.CSVSchema.FirstRowAsFieldsNames;
            }

            /// <summary>
            /// Uses only the path and password from the file properties.
            /// </summary>
            public CSVDatabase(FileConnectionProperties cp)
                : this(cp.Path, cp.Password)
            {
            }

            /// <param name="fileName">Path to csv file</param>
            public CSVDatabase(string fileName, string filePassword)
            {
                // A null path is stored as an empty string, so later File.Exists checks simply
                // return false instead of receiving null.
                if (fileName == null)
                    fileName = String.Empty;

                this.fileName = fileName;
                this.filePassword = filePassword;
                // Every CSV database reports the same fixed database name; the table name comes
                // from the file name through the connection instead.
                databaseName = "CSVTable";
                csvSchema = null;
            }

            #endregion

            #region Methods

            /// <summary>
            /// A connection may have built its own default schema in Open; keeping it here before
            /// the base class closes the connection lets the next GetPreparedConnection reuse it
            /// instead of rebuilding it from the file. An existing local schema is never replaced.
            /// </summary>
            public override void CloseConnection()
            {
                if (csvSchema == null && connection != null && (connection as CSVConnection).CSVSchema != null)
                    csvSchema = (connection as CSVConnection).CSVSchema;

                base.CloseConnection();
            }

            /// <summary>
            /// tableName is not used because the file is the only table; a missing file reports
            /// DateTime.MinValue rather than throwing.
            /// </summary>
            public override DateTime TableLastModified(string tableName)
            {
                if (File.Exists(fileName))
                    return File.GetLastWriteTime(fileName);
                else
                    return DateTime.MinValue;
            }

            #endregion

            #region IDatabase Members

            /// <summary>
            /// Each call creates a new connection. When no schema is held yet, the connection
            /// builds a default one from the file in Open.
            /// </summary>
            public override IDbConnection GetPreparedConnection()
            {
                ICSVConnection con = new CSVConnection(fileName, password);
                if (csvSchema != null)
                    con.CSVSchema = csvSchema;
                return con;
            }

            public override ISqlScripter GetSqlScripter()
            {
                throw new Exception("The method or operation is not implemented.");
            }

            public override Table GetRawTable(string tableName)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            /// <summary>
            /// Raw schema requests are answered by the counting-based inference in GetTableSchema2.
            /// </summary>
            protected override TableSchema GetRawTableSchema(string tableName)
            {
                return GetTableSchema2(tableName);
            }

            /// <summary>
            /// Infers column types by letting a spreadsheet engine look at sampled values. It
            /// samples rows like GetTableSchema2, writes a header of column aliases plus the
            /// sampled values into a temporary Excel 97-2003 workbook, reads that range back
            /// through Excel2003Database to get its schema, and then restores the CSV column names.
            /// Needs an open CSVConnection.
            /// </summary>
            protected TableSchema GetTableSchema3(string tableName)
            {
                // Starting schema built from the open connection's CSV schema; its column order
                // defines the indexes used in the sampling loop.
                TableSchema tableSchema = Prism.Libraries.QuestionComposition.Metadata.CSVSchema.CSVSchema.GetTableSchema(((CSVConnection)connection).CSVSchema);
                bool hasReachedEndOfRows = false;
                int sampleRows = 0;

                List<string[]> values = new List<string[]>();
                // No filters and no row limit are passed; the sampling loop below decides how many
                // rows to read.
                IDataReader reader = ExecuteSelectAllQuery(tableSchema, null, -1);
                try
                {
                    // Read is evaluated before the flag, so when the limit is hit one more record
                    // is pulled from the reader before the loop exits; the reader is closed right
                    // after anyway.
                    while (reader.Read() && !hasReachedEndOfRows)
                    {
                        values.Add(new string[tableSchema.DataColumns.Count]);

                        for (int c = 0; c < tableSchema.DataColumns.Count; c++)
                        {
                            string theValue = null;

                            // IsDBNull goes through GetValue, which reports empty strings as null,
                            // so blank cells are stored as null rather than "".
                            if (!(reader.IsDBNull(c)))
                                theValue = reader.GetValue(c).ToString();

                            values[values.Count - 1][c] = theValue;
                        }

                        sampleRows++;
                        // Example: after the 101st row sampleRows is 101, which exceeds 100, so
                        // the loop ends with 101 rows in values.
                        hasReachedEndOfRows = sampleRows > SAMPLE_ROW_COUNT;
                    }

                    // With zero or one row there is too little to judge, so the sample is
                    // discarded and the declared schema is returned unchanged further down.
                    if (!hasReachedEndOfRows && sampleRows < 2)
                        values = new List<string[]>();
                }
                finally
                {
                    reader.Close();
                }

                // Now run the data we have read on Excel to determine the datatype of colmns
                if (values.Count > 0)
                {
                    // GetTempFileName creates an empty file under a unique name; SaveAs below
                    // overwrites it with a real workbook.
                    string excelFileName = Path.GetTempFileName();
                    IWorkbookSet workbookSet = Factory.GetWorkbookSet(Culture);
                    IWorkbook workbook =  workbookSet.Workbooks.Add();
                    IWorksheet worksheet = workbook.Worksheets.Add();
                    // The Excel8 format is the 97-2003 format that Excel2003Database reads later;
                    // the workbook is closed so it can be reopened from disk.
                    workbook.SaveAs(excelFileName, SpreadsheetGear.FileFormat.Excel8);
                    workbook.Close();

                    workbook = Factory.GetWorkbook(excelFileName, Culture);
                    // The values are written to the sheet named "Sheet1" that the new workbook
                    // already has, not to the sheet added above.
                    worksheet = workbook.Worksheets["Sheet1"];

                    // One extra row at the top holds the column headers.
                    object[,] data = new object[values.Count + 1, tableSchema.DataColumns.Count];

                    for (int c = 0; c < tableSchema.DataColumns.Count; c++)
                        data[0, c] = tableSchema.DataColumns[c].Alias;

                    for (int r = 1; r <= values.Count; r++)
                    {
                        string[] line = values[r - 1];

                        // Each sampled line has exactly one entry per schema column, so every row
                        // fills the full width of the array.
                        for (int c = 0; c < line.Length; c++)
                            data[r, c] = line[c];
                    }

                    string colName1 = ExcelAssistant.ConvertOrdinalToExcelColumn(tableSchema.DataColumns.Count);
                    // Range from A1 to the last column letter in row count plus one; with 3
                    // columns and 10 sampled rows the range ends in row 11.
                    string theRange = "A1:" + colName1 + (values.Count + 1).ToString();
                    // The whole two-dimensional array is assigned to the range in one call,
                    // matching its dimensions cell for cell.
                    worksheet.Cells[theRange].Value = data;
                    workbook.Save();
                    workbook.Close();

                    TableSchema excelTableSchema;

                    // The temporary workbook is opened with no password.
                    Excel.Excel2003Database excel2003db = new Excel.Excel2003Database(excelFileName, null);
                    excel2003db.OpenConnection();
                    try
                    {
                        // The sheet name with "$" plus the range limits the schema read to exactly
                        // the cells written above.
                        excelTableSchema = (TableSchema)excel2003db.GetTableSchema("Sheet1$" + theRange);
                        // The connection's Database is the CSV file's name, so the result carries
                        // the same table name as the other schema paths.
                        excelTableSchema.TableName = connection.Database;

                        for (int c = 0; c < excelTableSchema.DataColumns.Count; c++)
                        {
                            DataColumn dc = excelTableSchema.DataColumns[c];
                            // Removing and reinserting at the same index renames a column without
                            // changing its position; this relies on both schemas having the same
                            // column count and order.
                            excelTableSchema.DataColumns.RemoveAt(c);
                            dc.Name = tableSchema.DataColumns[c].Name;
                            excelTableSchema.DataColumns.Insert(c, dc);
                        }
                    }
                    finally
                    {
                        excel2003db.CloseConnection();
                        // The temporary workbook is deleted whether or not reading its schema
                        // succeeded.
                        File.Delete(excelFileName);
                    }

                    return excelTableSchema;
                }
                else
                {
                    // With fewer than two sampled rows, the schema derived from the CSV schema is
                    // returned with its declared types.
                    return tableSchema;
                }
            }


            /// <summary>
            /// Infers each column's SQL type by majority vote over up to 101 sampled rows and then
            /// applies forced types. Each value is classed as number, date or text; a kind wins
            /// only with strictly more votes than each of the other two, and ties fall back to
            /// text. Needs an open CSVConnection.
            /// </summary>
            protected override TableSchema GetTableSchema2(string tableName)
            {
                TableSchema tableSchema = Prism.Libraries.QuestionComposition.Metadata.CSVSchema.CSVSchema.GetTableSchema(((CSVConnection)connection).CSVSchema);
                // The table is named after the file name without its directory, as returned by the
                // connection.
                tableSchema.TableName = connection.Database;
                // The schema's culture is carried on the table schema so later consumers parse
                // numbers and dates the same way as the inference below.
                tableSchema.Culture = this.CSVSchema.Culture;
                bool hasReachedEndOfRows = false;
                int sampleRows = 0;

                List<string[]> values = new List<string[]>();
                IDataReader reader = ExecuteSelectAllQuery(tableSchema, null, -1);
                try
                {
                    // Same sampling as GetTableSchema3: Read runs before the flag is checked, and
                    // the loop ends after 101 stored rows.
                    while (reader.Read() && !hasReachedEndOfRows)
                    {
                        values.Add(new string[tableSchema.DataColumns.Count]);
                        
                        for (int c = 0; c < tableSchema.DataColumns.Count; c++)
                        {
                            string theValue = null;

                            // Blank cells count as null here because GetValue turns empty strings
                            // into null.
                            if (!(reader.IsDBNull(c)))
                                theValue = reader.GetValue(c).ToString();

                            values[values.Count - 1][c] = theValue;
                        }

                        sampleRows++;
                        hasReachedEndOfRows = sampleRows > SAMPLE_ROW_COUNT;
                    }

                    // A single data row is not used as evidence; with it discarded every count
                    // stays zero and each column falls through to text below.
                    if (!hasReachedEndOfRows && sampleRows < 2)
                        values = new List<string[]>();
                }
                finally
                {
                    reader.Close();
                }

                // Per-column tallies, indexed like tableSchema.DataColumns; hasDecimalPoint turns
                // an all-number column into Decimal instead of Int.
                int[] stringCount = new int[tableSchema.DataColumns.Count];
                int[] dateCount = new int[tableSchema.DataColumns.Count];
                int[] numberCount = new int[tableSchema.DataColumns.Count];
                bool[] hasDecimalPoint = new bool[tableSchema.DataColumns.Count];
                int[] longestLength = new int[tableSchema.DataColumns.Count];

                

                for (int c = 0; c < tableSchema.DataColumns.Count; c++)
                {
                    // When values is empty this loop does nothing, so every column ends up as text
                    // of size 50.
                    for (int r = 0; r < values.Count; r++)
                    {
                        // The initial value is overwritten by TryParse and never read before that.
                        DateTime tmpDateTime = DateTime.Now;

                        // Parsed with the database culture for both culture arguments. A match at
                        // level 1 counts as a number before date parsing is tried; a value that is
                        // only IsNumeric is tried as a date first.
                        TryGetNumericValues tryParseResult = CommonFunctions.TryGetNumericString(values[r][c], Culture, Culture);
                        
                        if (tryParseResult.MatchLevel == 1)
                        {
                            numberCount[c]++;
                            if (tryParseResult.HasDecimalPoint)
                                hasDecimalPoint[c] = true;
                        }
                        else if (DateTime.TryParse(values[r][c], Culture, DateTimeStyles.None, out tmpDateTime))
                        {
                            dateCount[c]++;
                        }
                        else if (tryParseResult.IsNumeric)
                        {
                            numberCount[c]++;
                            hasDecimalPoint[c] = true;
                        }
                        else
                        {
                            // Anything not accepted as a number or date counts as text; the null
                            // check keeps blank cells from affecting the length.
                            stringCount[c]++;
                            if (values[r][c] != null && longestLength[c] < values[r][c].Length)
                                longestLength[c] = values[r][c].Length;
                        }
                    }
                }

                for (int c = 0; c < tableSchema.DataColumns.Count; c++)
                {
                    // Example: 50 dates, 30 numbers and 21 strings makes DateTime; 40 dates, 40
                    // numbers and 21 strings has no strict winner and becomes text.
                    if (dateCount[c] > numberCount[c] && dateCount[c] > stringCount[c])
                    {
                        tableSchema.DataColumns[c].DataType = SqlDbType.DateTime;
                        // Date columns get the 8-byte size of SQL DateTime.
                        tableSchema.DataColumns[c].DataSize = 8;
                    }
                    else if (numberCount[c] > dateCount[c] && numberCount[c] > stringCount[c])
                    {
                        // One value with a decimal point is enough to make the whole column
                        // Decimal; DataSize is left as the base schema set it.
                        if (hasDecimalPoint[c])
                            tableSchema.DataColumns[c].DataType = SqlDbType.Decimal;
                        else
                            tableSchema.DataColumns[c].DataType = SqlDbType.Int;
                    }
                    else
                    {
                        tableSchema.DataColumns[c].DataType = SqlDbType.Text;                            
                        // Text columns are at least 50 characters wide: a longest value of 12
                        // gives 50, a longest value of 80 gives 80.
                        tableSchema.DataColumns[c].DataSize = longestLength[c] < 50 ? 50 : longestLength[c];
                    }
                }

                // Forced types are applied after inference, so they override whatever the sample
                // suggested. Only the type changes; DataSize keeps the value set above.
                foreach (KeyValuePair<string,CSVDataType> kv in ForcedColumnDataType)
                {
                    String columnName = kv.Key;
                    CSVDataType dataType = kv.Value;
                    // The BigInt initial value is always replaced by one of the three branches
                    // below: DateTime, Decimal, or NVarChar for any other forced type.
                    SqlDbType sqlDataType = SqlDbType.BigInt;
                    if (dataType == CSVDataType.DateTime)
                        sqlDataType = SqlDbType.DateTime;
                    else if (dataType == CSVDataType.Numeric)
                        sqlDataType = SqlDbType.Decimal;
                    else
                        sqlDataType = SqlDbType.NVarChar;

                    // Forced entries whose name matches no column are ignored.
                    if (tableSchema.DataColumns.Contains(columnName))
                        tableSchema.DataColumns[columnName].DataType = sqlDataType;
                }



                return tableSchema;
            }

            /// <summary>
            /// The file is exactly one table, so the list has one entry; the table name and both
            /// fetch flags do not affect the result.
            /// </summary>
            protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
            {
                return new List<TableSchema>() { GetRawTableSchema("") };
            }

            #endregion

            #region Specific Methods

            protected override bool UseGlobalConnectionPool
            {
                get
                {
                    return false;
                }
            }

            protected override string QueryProviderName
            {
                get
                {
                    throw new Exception("The method or operation is not implemented.");
                }
            }

            /// <summary>
            /// A new provider is created on each call rather than using
            /// CSVExceptionProvider.Instance; the provider holds no state, so both behave alike.
            /// </summary>
            internal override IExceptionProvider GetExceptionProvider()
            {
                return new CSVExceptionProvider();
            }

            internal override IMetadataProvider GetMetadataProvider()
            {
                throw new Exception("The method or operation is not implemented.");
            }

            /// <summary>
            /// The filters and row limit are not applied; the reader covers the whole file using
            /// the open connection's CSV schema and Encoding.Default. The passed table schema tells
            /// Read which columns to normalise as numbers. The reader is returned already open, and
            /// the caller must Close it.
            /// </summary>
            protected override IDataReader ExecuteSelectAllQuery(ITableSchema tableSchema, SlicerCollection filters, int restrictRows)
            {
                CSVDataReader reader = new CSVDataReader(((CSVConnection)connection).CSVSchema, fileName, Encoding.Default, tableSchema);
                reader.Open();
                return reader;
            }

            #region "Cast To ..." Methods
            protected override DataTypeCastResult CastToBigInt(object value, out long newValue)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            protected override DataTypeCastResult CastToDateTime(object value, CultureInfo culture, out DateTime newValue)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            protected override DataTypeCastResult CastToDecimal(object value, out decimal newValue)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            protected override DataTypeCastResult CastToInt(object value, out object newValue)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            protected override DataTypeCastResult CastToNChar(object value, out string newValue)
            {
                throw new Exception("The method or operation is not implemented.");
            }

            protected override DataTypeCastResult CastToSmallInt(object value, out object newValue)
            {
                throw new Exception("The method or operation is not implemented.");
            }
            
            #endregion


            protected override bool IsOlap
            {
                get
                {
                    return false;
                }
            }

            #region Feature Support

            protected override bool SupportsSqlRankFunction
            {
                get { return false; }
            }

            protected override bool SupportsSqlRunningAggregationFunction
            {
                get { return false; }
            }

            public override bool SupportsGracefulCancellation
            {
                get { return false; }
            }

            #endregion

            #region Query Restrictions

            public override int MaxColumnSize
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            public override int MaxIndexSize
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            public override int MaxColumnsPerIndex
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            public override int MaxRowSize
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            #endregion

            #endregion

            /// <summary>
            /// Reads rows from the current reader position until the reader runs out or startRow
            /// reaches rowCount, and sets a flag for each kind of value seen in the given column.
            /// Each value is tried as a date, then as a double, then as an int, using the current
            /// culture rather than the database culture.
            /// </summary>
            private void GetCSVColumnDataType(IDataReader dataReader, int column, int startRow, int rowCount, out bool hasStrings, out bool hasDoubles, out bool hasInts, out bool hasNulls, out bool hasDateTime)
            {
                hasStrings = false;
                hasDoubles = false;
                hasInts = false;
                hasNulls = false;
                hasDateTime = false;

                // Read runs before the count check, so the row that would exceed the limit is
                // still consumed from the reader.
                while (dataReader.Read() && startRow < rowCount)
                {
                    startRow++;

                    // The cast needs the field to hold a string or null; a null value only sets
                    // hasNulls.
                    string text = (string)dataReader.GetValue(column);

                    if (text == null)
                    {
                        hasNulls = true;
                    }
                    else
                    {
                        DateTime dateTime;
                        if (DateTime.TryParse(text, out dateTime))
                            hasDateTime = true;
                        else
                        {
                            double doubleValue;
                            if (double.TryParse(text, out doubleValue))
                                hasDoubles = true;
                            else
                            {
                                int intValue;
                                if (int.TryParse(text, out intValue))
                                    hasInts = true;
                                else
                                    hasStrings = true;
                            }
                        }
                    }
                }
            }

            /// <summary>
            /// Builds a table schema from the reader's field count and the local schema's field
            /// names, with file times taken from the file system. Every column is pre-flagged as
            /// text, so with withColumns each one becomes NChar(20); with withColumns false the
            /// schema has no columns.
            /// </summary>
            private TableSchema GetSchema(string tableName, bool withColumns)
            {
                // The placeholder table schema is only read by CSVDataReader.Read, which is never
                // called here; only FieldCount is used.
                var reader = ExecuteSelectAllQuery(new TableSchema(null, null, tableName, DateTime.MinValue, DateTime.MinValue, null, null), null, -1);


                int i;
                int fieldCount = reader.FieldCount;
                string[] names = new string[fieldCount];
                // The names come from the local csvSchema field while the count comes from the
                // connection's schema, so both must have at least as many fields; they match when
                // the connection was prepared from this database.
                for (i = 0; i < names.Length; i++)
                    names[i] = csvSchema.Fields[i].FieldName;


                

                bool[] hasStrings = new bool[fieldCount];
                bool[] hasDoubles = new bool[fieldCount];
                bool[] hasInts = new bool[fieldCount];
                bool[] hasNulls = new bool[fieldCount];
                bool[] hasDateTime = new bool[fieldCount];

                // Marking every column as text makes the hasStrings branch decide, since none of
                // the other flags is ever set here.
                for (i = 0; i < fieldCount; i++)
                {
                    hasStrings[i] = true;
                }

                // The argument is ignored by TableLastModified, which always checks fileName.
                DateTime tableLastModified = TableLastModified(fileName);

                DateTime tableCreated;
                if (File.Exists(fileName))
                    tableCreated = File.GetCreationTime(fileName);
                else
                    tableCreated = DateTime.MinValue;

                TableSchema tableSchema = new TableSchema(ProviderName, DatabaseName, tableName, tableLastModified, tableCreated, String.Empty, null);

                // With withColumns false the schema carries only names and timestamps.
                if (withColumns)
                {
                    for (i = 0; i < fieldCount; i++)
                    {
                        string name = names[i];
                        string alias = names[i];

                        if (hasDateTime[i])
                        {
                            DataColumn dataColumn = new DataColumn(name, alias, SqlDbType.DateTime, 8);

                            tableSchema.DataColumns.Add(dataColumn);
                        }
                        else if (hasNulls[i] && !hasStrings[i] && !hasDoubles[i] && !hasInts[i])
                        {
                            int dataSize = 1;

                            DataColumn dataColumn = new DataColumn(name, alias, SqlDbType.NChar, dataSize);

                            tableSchema.DataColumns.Add(dataColumn);
                        }
                        else if (hasStrings[i])
                        {
                            int dataSize = 20;

                            DataColumn dataColumn = new DataColumn(name, alias, SqlDbType.NChar, dataSize);

                            tableSchema.DataColumns.Add(dataColumn);
                        }
                        else
                        {
                            DataColumn dataColumn;

                            if (hasDoubles[i])
                                dataColumn = new DataColumn(name, alias, SqlDbType.Decimal, DECIMAL_PRECISION, DECIMAL_SCALE);
                            else
                                dataColumn = new DataColumn(name, alias, SqlDbType.BigInt, 8);

                            tableSchema.DataColumns.Add(dataColumn);
                        }
                    }
                }

                return tableSchema;
            }

            /// <summary>
            /// Represents an open connection to a CSV file
            /// </summary>
            protected class CSVConnection : ICSVConnection
            {
                #region Fields

                private String fileName;
                /// <summary>
                /// Stored from the constructor; no other shown member of the connection reads it.
                /// </summary>
                private String password; 
                private String tempFileName;
                private ICSVSchema csvSchema;

                #endregion

                #region Properties

                public ICSVSchema CSVSchema
                {
                    get
                    {
                        return csvSchema;
                    }
                    set
                    {
                        csvSchema = value;
                    }
                }

                #endregion

                #region Methods

                /// <summary>
                /// Copies the source file record by record into tempFileName, using the schema's
                /// record type for both input and output, and returns an unopened reader over the
                /// copy without a table schema.
                /// </summary>
                private CSVDataReader GetPasswordProtectedCSV()
                {
                    Type recordType = csvSchema.RecordType();

                    FHRT::FileHelpers.FileTransformEngine transfEngine =
                        new FHRT::FileHelpers.FileTransformEngine(recordType, recordType);

                    transfEngine.TransformFile(fileName, tempFileName);

                    return new CSVDataReader(csvSchema, tempFileName, Encoding.Default, null);
                }

                /// <summary>
                /// Deletion errors are swallowed so cleanup never throws; the field is cleared in
                /// finally, so a second call does nothing.
                /// </summary>
                private void DeleteTempFile()
                {
                    try
                    {
                        if (tempFileName != null)
                            File.Delete(tempFileName);
                    }
                    catch
                    {
                    }
                    finally
                    {
                        tempFileName = null;
                    }
                }

                #endregion

                #region Constructors
                /// <summary>
                /// The schema stays null until it is assigned or Open builds a default one.
                /// </summary>
                public CSVConnection(string fileName, string password)
                {
                    if (fileName == null)
                        throw new ArgumentNullException("fileName");

                    this.fileName = fileName;
                    this.password = password;
                    csvSchema = null;
                }
                #endregion

                #region IDbConnection Members

                IDbTransaction IDbConnection.BeginTransaction(IsolationLevel il)
                {
                    throw new Exception("The method or operation is not implemented.");
                }

                IDbTransaction IDbConnection.BeginTransaction()
                {
                    throw new Exception("The method or operation is not implemented.");
                }

                void IDbConnection.ChangeDatabase(string databaseName)
                {
                    throw new Exception("The method or operation is not implemented.");
                }

                /// <summary>
                /// Nothing to release here; file handles belong to the CSVDataReader instances,
                /// which are closed on their own.
                /// </summary>
                void IDbConnection.Close()
                {
                }

                string IDbConnection.ConnectionString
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

                int IDbConnection.ConnectionTimeout
                {
                    get { throw new Exception("The method or operation is not implemented."); }
                }

                IDbCommand IDbConnection.CreateCommand()
                {
                    throw new Exception("The method or operation is not implemented.");
                }

                /// <summary>
                /// Name of the file including its extension but without the directory, for example
                /// "data/sales.csv" gives "sales.csv".
                /// </summary>
                string IDbConnection.Database
                {
                    get
                    {
                        FileInfo fileInfo = new FileInfo(fileName);
                        return fileInfo.Name;
                    }
                }

                /// <summary>
                /// A default schema is built from the file only when none was assigned, so a schema
                /// passed in by GetPreparedConnection takes precedence.
                /// </summary>
                void IDbConnection.Open()
                {
                    if (csvSchema == null)
                        csvSchema = Prism.Libraries.QuestionComposition.Metadata.CSVSchema.CSVSchema.CreateDefualtCSVSchema(fileName);
                }

                ConnectionState IDbConnection.State
                {
                    get { throw new Exception("The method or operation is not implemented."); }
                }

                #endregion

                #region IDisposable Members

                /// <summary>
                /// The connection holds no resources of its own to release.
                /// </summary>
                void IDisposable.Dispose()
                {
                }

                #endregion
            }
        }

        /// <summary>
        /// Forward-only reader over a CSV file. Records are streamed through FileHelperAsyncEngine
        /// using the record type built from the schema, and each Read replaces the current row's
        /// values. Call Open before Read and Close when done.
        /// </summary>
        public class CSVDataReader : IDataReader
        {
            /// <summary>
            /// Set to null by Dispose, so the reader cannot be reopened after Close.
            /// </summary>
            private FileHelperAsyncEngine fileHelper;
            private string fileName;
            private ICSVSchema schema;
            private Type recordType;
            private bool closed;
            /// <summary>
            /// Maps field names to positions for GetOrdinal; the constructor rebuilds it from the
            /// schema fields.
            /// </summary>
            private Dictionary<string, int> columnOrdinals = new Dictionary<string, int>();
            /// <summary>
            /// Current row; replaced on each successful Read and set to null once the file is
            /// exhausted.
            /// </summary>
            private object[] values;
            /// <summary>
            /// When set, Close removes the file after reading.
            /// </summary>
            private bool deleteOnClose;
            /// <summary>
            /// Read consults its column types by position to decide which values to normalise as
            /// numbers.
            /// </summary>
            private ITableSchema tableSchema;

            /// <summary>
            /// The reader starts closed and only prepares the engine here; the file is not touched
            /// until Open. Two fields with the same name make the Dictionary.Add below throw
            /// ArgumentException.
            /// </summary>
            public CSVDataReader(ICSVSchema csvSchema, string fileName, Encoding encoding, bool deleteOnClose, ITableSchema tableSchema)
            {
                this.tableSchema = tableSchema;
                this.closed = true;
                this.fileName = fileName;

                this.schema = csvSchema;

                this.deleteOnClose = deleteOnClose;

                // Sized to the field count, so before the first Read every field reads as null.
                this.values = new object[csvSchema.Fields.Count];

                this.recordType = csvSchema.RecordType();

                fileHelper = new FileHelperAsyncEngine(recordType, encoding);

                columnOrdinals = new Dictionary<string, int>();

                for (int i = 0; i < csvSchema.Fields.Count; i++)
                {
                    ICSVField csvField = csvSchema.Fields[i];
                    columnOrdinals.Add(csvField.FieldName, i);
                }
            }
            /// <summary>
            /// Convenience overload that keeps the file after Close.
            /// </summary>
            public CSVDataReader(ICSVSchema csvSchema, string fileName, Encoding encoding, ITableSchema tableSchema)
                : this(csvSchema, fileName, encoding, false, tableSchema)
            {
            }

            /// <summary>
            /// Starts streaming the file; IsClosed turns false.
            /// </summary>
            public void Open()
            {
                closed = false;
                fileHelper.BeginReadFile(fileName);
            }
            public bool DeleteOnClose
            {
                get { return deleteOnClose; }
                set { deleteOnClose = value; }
            }

            #region IDataReader Members

            /// <summary>
            /// Closes the engine before deleting so the file is no longer held open; delete errors
            /// are ignored. Dispose then drops the engine, record type and values.
            /// </summary>
            public void Close()
            {
                closed = true;

                fileHelper.Close();

                if (deleteOnClose)
                    try
                    {
                        File.Delete(fileName);
                    }
                    catch
                    { }
                Dispose();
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
                get { return closed; }
            }

            public bool NextResult()
            {
                throw new Exception("The method or operation is not implemented.");
            }

            /// <summary>
            /// Advances to the next record. For columns typed Decimal or Int the raw string is
            /// replaced by TryGetNumericString's NumericString in the schema's culture, so later
            /// numeric conversion sees a normalised string. At end of file values becomes null and
            /// false is returned.
            /// </summary>
            public bool Read()
            {
                bool res = fileHelper.ReadNext() != null;

                if (res)
                {
                    values = fileHelper.LastRecordValues;

                    for (int i = 0; i < values.Length; i++)
                    {
                        // Columns are matched by position, so the table schema must have at least
                        // as many columns as the record has values.
                        if (tableSchema.DataColumns[i].DataType == SqlDbType.Decimal ||
                            tableSchema.DataColumns[i].DataType == SqlDbType.Int)
                        {
                            // The cast requires the raw field to be a string or null, as
                            // FileHelpers records built from the CSV schema supply here.
                            var result = CommonFunctions.TryGetNumericString((string)values[i], schema.Culture, schema.Culture);
                            values[i] = result.NumericString;
                        }
                    }

                }
                else
                {
                    values = null;
                }

                return res;
            }

            public int RecordsAffected
            {
                // -1 is the IDataReader convention for readers that only select rows.
                get { return -1; }
            }

            /// <summary>
            /// Releases references only; the engine is closed by Close, which calls this
            /// afterwards.
            /// </summary>
            public void Dispose()
            {
                values = null;
                fileHelper = null;
                recordType = null;
            }

            #endregion

            #region IDataRecord Members

            /// <summary>
            /// Comes from the schema, so it is available before Open and after Close.
            /// </summary>
            public int FieldCount
            {
                get { return schema.Fields.Count; }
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

            /// <summary>
            /// Field name by position, taken from the schema rather than the file header.
            /// </summary>
            public string GetName(int i)
            {
                return schema.Fields[i].FieldName;
            }

            /// <summary>
            /// Uses the dictionary's default comparer, so lookups are case-sensitive and an unknown
            /// name throws KeyNotFoundException.
            /// </summary>
            public int GetOrdinal(string name)
            {
                return columnOrdinals[name];
            }

            public string GetString(int i)
            {
                // The cast requires the current value to be a string or null; blank fields come
                // back as null.
                return (string)GetValue(i);
            }

            /// <summary>
            /// Empty strings are reported as null, which is what makes IsDBNull treat blank cells
            /// as missing; other values pass through unchanged.
            /// </summary>
            public object GetValue(int i)
            {
                object value = values[i];

                if (value is string && value.ToString().Length == 0)
                    value = null;

                return value;
            }

            /// <summary>
            /// Copies the raw values without the empty-to-null conversion of GetValue; the target
            /// array must be at least as long as the current row.
            /// </summary>
            public int GetValues(object[] values)
            {
                for (int i = 0; i < this.values.Length; i++)
                    values[i] = this.values[i];
                return values.Length;
            }

            public bool IsDBNull(int i)
            {
                // True for missing and for empty-string fields, because both come back as null
                // from GetValue.
                return GetValue(i) == null;
            }

            public object this[string name]
            {
                get { throw new Exception("The method or operation is not implemented."); }
            }

            public object this[int i]
            {
                // Raw access by position; unlike GetValue, empty strings are returned as they are.
                get { return values[i]; }
            }

            #endregion
        }

        internal class CSVExceptionProvider : IExceptionProvider
        {
            /// <summary>
            /// Created once by the static constructor and exposed through Instance.
            /// </summary>
            private static CSVExceptionProvider singleton;

            static CSVExceptionProvider()
            {
                singleton = new CSVExceptionProvider();
            }

            public static CSVExceptionProvider Instance
            {
                get
                {
                    return singleton;
                }
            }

            private DatabaseException UnexpectedError(Exception exception)
            {
                return new DatabaseException(exception);
            }
            private AuthenticationException AuthenticationFailed(Exception exception)
            {
                return new AuthenticationException(exception);
            }
            private AuthenticationException WrongUsernameOrPassword(Exception exception)
            {
                return new AuthenticationException(exception);
            }
            private NetworkException NetworkUnreachable(Exception exception)
            {
                return new NetworkException(exception);
            }
            private MissingDatabaseException MissingDatabase(Exception exception)
            {
                return new MissingDatabaseException(exception);
            }
            private MissingServerException MissingServer(Exception exception)
            {
                return new MissingServerException(exception);
            }
            private DatabaseException UnknownLoginFailure(Exception exception)
            {
                return new DatabaseException(exception);
            }

            #region IExceptionProvider Members

            /// <summary>
            /// Throws the proper exception if the state is bad 
            /// </summary>
            /// <param name="exception">The expection to process</param>
            /// <exception cref="ArgumentNullException"/>
            /// <exception cref="MissingDatabaseException"/>
            /// <exception cref="AuthenticationException"/>
            /// <remarks><para>
            /// A MissingDatabaseException is thrown if the file or its directory wasn't found
            /// </para>
            /// <para>
            /// AuthenticationException is thrown if there is something wrong with the password. In most cases you won't be able to get that far, because the password is required in the connection string
            /// </para></remarks>
            public DatabaseException Connectivity(Exception exception)
            {
                // Checks run in order: a null argument throws, missing file or directory becomes
                // MissingDatabaseException, any message containing "password" in any letter case
                // becomes an authentication failure, and everything else becomes a generic
                // DatabaseException. For example, an exception whose message is "Invalid Password"
                // maps to AuthenticationException.
                if (exception == null)
                    throw new ArgumentNullException("exception");
                else if (exception is DirectoryNotFoundException)
                    return MissingDatabase(exception);
                else if (exception is FileNotFoundException)
                    return MissingDatabase(exception);
                else if (exception.Message.ToLower().Contains("password"))
                    return AuthenticationFailed(exception);
                else
                    return UnexpectedError(exception); 

            }

            /// <summary>
            /// Every non-null failure while running a query is wrapped in QueryException from the
            /// Exceptions namespace, the type the alias at the top selects.
            /// </summary>
            public DatabaseException QueryExecution(Exception exception)
            {
                if (exception == null)
                    throw new ArgumentNullException("exception");
                else
                    return new QueryException(exception);
            }

            /// <summary>
            /// Failures while fetching results are wrapped the same way as execution failures.
            /// </summary>
            public DatabaseException QueryFetching(Exception exception)
            {
                if (exception == null)
                    throw new ArgumentNullException("exception");
                else
                    return new QueryException(exception);
            }

            #endregion
        }

        /// <summary>
        /// Represents a CSV Server. In addition to server name, contains an ICSVSchema for all supported databases
        /// </summary>
        /// <remarks>
        /// CSV databases are explicitly configured so that there's only one database per file (which in itself is uncommon). Therefore
        /// A CSVServer is explicity constructed with the filename and the ICSVSchema. The GetDatabase(string) function will return
        /// an instance of the database for that file. Functions that can not be possibly
        /// implemented correctly are not supported and throw a NotSupportedException
        /// </remarks>
        public class CSVServer : DatabaseServer
        {
            /// <summary>
            /// Assigned to each database that GetDatabase creates; all of them share this same
            /// schema object.
            /// </summary>
            private ICSVSchema schema;

            public ICSVSchema Schema
            {
                get { return schema; }
                set { schema = value; }
            }

            /// <summary>
            /// Not Supported. Use GetDatabase(string) instead
            /// </summary>
            /// <exception cref="NotSupportedException"/>
            /// <seealso cref="GetDatabase"/>
            public override IDbConnection GetPreparedConnection()
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// Not Supported
            /// </summary>
            /// <exception cref="NotSupportedException"/>
            protected override IExceptionProvider GetExceptionProvider()
            {
                throw new NotSupportedException();
            }

            /// <summary>
            /// The file path doubles as the server name and is the file that GetDatabase opens.
            /// </summary>
            public CSVServer(string fileName, ICSVSchema schema)
            {
                this.serverName = fileName;
                this.schema = schema;
            }

            /// <summary>
            /// Returns the database for the server's file, using the server's schema
            /// </summary>
            /// <param name="databaseName">Not used</param>
            /// <returns>The IDatabase</returns>
            public override IDatabase GetDatabase(string databaseName)
            {
                // The database is created with a null password, and the schema is assigned through
                // the CSVSchema property, which stores it locally because no connection is open
                // yet.
                return new CSVDatabase(serverName, null) { CSVSchema = schema };
            }

            /// <summary>
            /// Not Supported.
            /// </summary>
            /// <exception cref="NotSupportedException"/>
            public override List<string> GetDatabaseNames()
            {
                throw new NotSupportedException();
            }
        }

        /// <summary>
        /// Holds one token's text and type plus the tokens nested inside it.
        /// </summary>
        public class CSVTokenInfo
        {
            private string value;
            private CSVTokenType tokenType;
            /// <summary>
            /// Created empty with the object and exposed without a setter, so callers add to this
            /// list but cannot replace it.
            /// </summary>
            private List<CSVTokenInfo> childTokens = new List<CSVTokenInfo>();

            /// <summary>
            /// Tokens found inside a delimited section (such as a comment) of this token.
            /// </summary>
            public List<CSVTokenInfo> ChildTokens
            {
                get { return childTokens; }
            }

            /// <summary>
            /// A null value is rejected with ArgumentNullException; the token type is taken as
            /// given.
            /// </summary>
            public CSVTokenInfo(String value, CSVTokenType tokenType)
            {
                if (value == null)
                    throw new ArgumentNullException("format");

                this.value = value;
                this.tokenType = tokenType;
            }

            public String Value
            {
                get
                {
                    return value;
                }
                // Unlike the constructor, the setter accepts null.
                set
                {
                    this.value = value;
                }
            }

            public CSVTokenType TokenType
            {
                get
                {
                    return tokenType;
                }
                set
                {
                    this.tokenType = value;
                }
            }
        }
	}
}
