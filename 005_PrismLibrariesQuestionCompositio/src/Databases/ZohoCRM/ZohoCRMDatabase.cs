using System;
using System.Collections.Generic;
using System.Data;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;

using Excel = Prism.Libraries.QuestionComposition.Databases.Excel;


using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using System.IO;
using SpreadsheetGear;

namespace Prism.Libraries.QuestionComposition.Databases.ZohoCRM
{
    /// <summary>
    /// An implementation of <see cref="AnalyticDatabase"/> for reading tables from Zoho via http with username and password.
    /// </summary>
    public class ZohoCRMDatabase : AnalyticDatabase
    {
        public const string PROVIDER = "ZohoCRM";
        public const string TABLE_NAME = "Leads";

        /// <summary>
        /// Gets the connection.
        /// </summary>
        /// <returns>A valid <see cref="ZohoCRMConnection"/> object.</returns>
        public override IDbConnection GetPreparedConnection()
        {
            // Make sure user name is defined.
            if (string.IsNullOrEmpty(this.userName))
            {
                throw new Exceptions.AuthenticationException(new Exception("Access Key ID not specified."));
            }

            // Make sure password is defined.
            if (string.IsNullOrEmpty(this.password))
            {
                throw new Exceptions.AuthenticationException(new Exception("Secret Key ID not specified."));
            }

            // Make sure module name is defined.
            if (string.IsNullOrEmpty(this.databaseName))
            {
                throw new Exceptions.AuthenticationException(new Exception("databaseName not specified."));
            }

            // The database name is used as the module, and the user name and password as the key
            // pair.
            return new ZohoCRMConnection(this.databaseName, this.userName, this.password);
        }

        protected override TableSchema GetRawTableSchema(string tableName)
        {
            return this.GetTableSchema2(tableName);
        }

        protected override TableSchema GetTableSchema2(string tableName)
        {
            TableSchema tableSchema = new TableSchema();
            tableSchema.TableName = tableName;
            tableSchema.ProviderName = PROVIDER;
            tableSchema.DatabaseName = this.databaseName;

            ZohoCRMHelper crm = new ZohoCRMHelper(userName, password, ZohoCRMHelper.GetModule(tableName));

            // The column types are guessed from at most this many rows.
            int SAMPLE_SIZE = 10;


            List<string> headers = crm.GetHeaders();
            for (int i = 0; i < headers.Count; i++)
            {
                // A header seen before is skipped, and MODIFIEDBY is always left out; every column
                // starts as NChar(50) until the sample types it.
                if (!tableSchema.DataColumns.Contains(headers[i]) && headers[i] != "MODIFIEDBY")
                    tableSchema.DataColumns.Add(headers[i], SqlDbType.NChar, 50);
            }

            // Add header to schema data types
            Dictionary<string, List<string>> sampleRows = new Dictionary<string, List<string>>();
            int sampledRowCount = 0;

            // read headers and headers types
            if (crm.GetData(SAMPLE_SIZE) == true)
            {
                for (int i = 0; i < SAMPLE_SIZE; i++)
                {
                    if (crm.ReadNext() == true)
                    {
                        sampledRowCount++;
                        // read the header type
                        foreach (KeyValuePair<string, string> kvp in crm.CurrentRow)
                        {
                            // A key seen in any sampled row gets one list, so a list holds fewer
                            // values than the row count when a row lacks that key.
                            if (!sampleRows.ContainsKey(kvp.Key))
                            {
                                sampleRows.Add(kvp.Key, new List<string>());
                            }

                            sampleRows[kvp.Key].Add(kvp.Value);
                        }
                    }
                }
            }

            // lets get out if there is no data
            if (sampleRows.Count <= 0)
                return tableSchema;


            // create new file with the data - BEST IDEA SO FAR TO PARSE THE XLS
            string tempXLSFile = Path.GetTempFileName();

            // The sample is put into a real Excel 97-2003 file so the Excel database can infer
            // types from it; the file is saved empty first and then opened again by path.
            IWorkbookSet wbSet = SpreadsheetGear.Factory.GetWorkbookSet(Culture);
            IWorkbook wb = wbSet.Workbooks.Add();
            IWorksheet ws = wb.Worksheets.Add();
            wb.SaveAs(tempXLSFile, FileFormat.Excel8);
            wb.Close();

            wb = SpreadsheetGear.Factory.GetWorkbook(tempXLSFile, Culture);
            // The sheet is looked up by the name Sheet1, and the same name is used in the range
            // passed to GetTableSchema.
            ws = wb.Worksheets["Sheet1"];
            // Rows hold the header and then sample values, so the row count is rows plus one;
            // sampledRowCount is the number of rows read.
            object[,] values = new object[sampledRowCount + 1, tableSchema.DataColumns.Count];

            // add headers to first row in csv file
            for (int i = 0; i < tableSchema.DataColumns.Count; i++)
            {
                values[0, i] = tableSchema.DataColumns[i].Alias;
            }

            // Values are placed by looking up each schema column name in the sample, so each type
            // lands under the right header.
            // add the value
            for (int col = 0; col < tableSchema.DataColumns.Count; col++)
            {
                List<string> colValues;
                if (!sampleRows.TryGetValue(tableSchema.DataColumns[col].Name, out colValues))
                    continue;
                for (int row = 0; row < colValues.Count; row++)
                {
                    values[row + 1, col] = colValues[row];
                }
            }

            // populate the excel with the values
            string endOfRange = Prism.Runtime.Common.Office.Excel.ExcelAssistant.ConvertOrdinalToExcelColumn(tableSchema.DataColumns.Count);
            // For example with 3 columns and 10 rows the range is A1:C11; the row part is the
            // number of rows in values.
            string range = String.Format("A1:{0}{1}", endOfRange, sampledRowCount + 1);
            ws.Cells[range].Value = values;


            // save and close the xls
            wb.Save();
            wb.Close();


            Excel.Excel2003Database excelDatabase = new Excel.Excel2003Database(tempXLSFile, null);
            excelDatabase.OpenConnection();

            // The finally block closes the Excel connection and deletes the temporary file whether
            // the parse works or throws.
            try
            {
                // now parse the file
                TableSchema excelTableSchema = (TableSchema)excelDatabase.GetTableSchema("Sheet1$" + range);
                excelTableSchema.TableName = tableSchema.TableName;

                // The inferred types are kept but the names come back from the schema, by index,
                // so both schemas must have the same column order and at least as many original
                // columns.
                for (int i = 0; i < excelTableSchema.DataColumns.Count; i++)
                {
                    DataColumn dc = excelTableSchema.DataColumns[i];
                    excelTableSchema.DataColumns.RemoveAt(i);
                    dc.Name = tableSchema.DataColumns[i].Name;

                    excelTableSchema.DataColumns.Insert(i, dc);
                }

                return excelTableSchema;
            }
            finally
            {
                excelDatabase.CloseConnection();
                File.Delete(tempXLSFile);
            }
        }


        /// <summary>
        /// Gets the name of all the tables. The table names are NOT qualified by the schema/database name.
        /// </summary>
        /// <param name="fetchColumns">if set to <c>true</c> fetch columns.</param>
        /// <param name="fetchIndexes">if set to <c>true</c> fetch indexes.</param>
        /// <returns>The names of all the tables in the current database.</returns>
        protected override List<TableSchema> GetAllRawTables(bool fetchColumns, bool fetchIndexes)
        {
            List<TableSchema> ts = new List<TableSchema>();
            // Only works after connection has been set to a ZohoCRMConnection; any other type
            // throws InvalidCastException.
            ZohoCRMConnection zcc = (ZohoCRMConnection)connection;

            ts.Add(this.GetTableSchema2(zcc.Module)); // return a single table: the connected module

            return ts;
        }


        /// <summary>
        /// Gets the schema relationship data table, that contains 0..* tables with information about connections between tables in the database. 
        /// This is a special format that is used internally in the pre-existing (Silver) code. 
        /// Each table contains columns that are in turn tables themselves (or datasets in general) with very odd names that aren't clear at all.
        /// </summary>
        /// <param name="databaseName">Name of the database.</param>
        /// <returns>
        /// A new <see cref="DataTable"/> that contains the connection information if the database has any connections, otherwise null.
        /// </returns>
        protected override DataTable GetSchemaRelationshipDataTable(string databaseName)
        {
            throw new NotSupportedException();
        }


        /// <summary>
        /// Executes a select query an returns the data reader with the results.
        /// </summary>
        /// <param name="tableSchema">The table schema.</param>
        /// <param name="filters">The filters containing the restriction to be applied.</param>
        /// <param name="restrictRows">The rows restriction.</param>
        /// <returns>
        /// An <see cref="IDataReader"/> with the results.
        /// </returns>
        protected override IDataReader ExecuteSelectAllQuery(
            ITableSchema tableSchema,
            SlicerCollection filters,
            int restrictRows)
        {
            // Filters and restrictRows are ignored; the reader returns every record of the module.
            ZohoCRMConnection scon = (ZohoCRMConnection)this.connection;
            return new ZohoCRMDataReader(scon, tableSchema);
        }

        /// <summary>
        /// Gives the opportunity to return a different exception provider than the default one.
        /// </summary>
        /// <returns></returns>
        internal override IExceptionProvider GetExceptionProvider()
        {
            return new ZohoCRMExceptionProvider();
        }




        /// <summary>
        /// Constructor that follows the one of the CSV in order to integrate with the rest of the RenneTia app.
        /// </summary>
        /// <param name="cp">The connection properties.</param>
        /// <remarks>This constructor does not require it, but but AnalyticDatabase constructor takes an AnalyticDatabase parameter
        /// which is generally meant for subclassing this one in order to provide the password storage functionality of this, there seems to be no other
        /// reason for such an overload.
        /// </remarks>
        public ZohoCRMDatabase(DatabaseConnectionProperties cp)
            : this(cp.Database, cp.UserName, cp.Password)
        {
        }


        public ZohoCRMDatabase(
            string bucket,
            string pbKey,
            string pvtKey)
        {
            // Only the module is checked here; missing keys are caught later by
            // GetPreparedConnection.
            if (bucket == null)
            {
                throw new ArgumentNullException("Module");
            }

            this.databaseName = bucket;
            this.userName = pbKey;
            this.password = pvtKey;

            // The server name is the provider constant, since there is no server address.
            this.serverName = PROVIDER;
        }

        public override DateTime TableLastModified(string tableName)
        {
            // MinValue is returned for every table.
            return DateTime.MinValue;
        }

        public override string ProviderName
        {
            get
            {
                return PROVIDER;
            }
        }
    }

}
