/*
 * Exposes an online spreadsheet document as a database by reusing the Excel 2003 database
 * machinery. Table queries are routed to GSpreadsheetTableQueryRunner. Connections are
 * GSpreadsheetConnection objects that present themselves as Excel connections. Open finds the
 * named document in the account's spreadsheet feed, and Workbook then lazily builds a GWorkbook
 * over that entry, which loads sheets on demand. Connectivity failures are classified by
 * GSpreadsheetExceptionProvider.
 */
using System.Data;
using Google.GData.Client;
using Google.GData.Spreadsheets;
using Prism.Libraries.QuestionComposition.Databases.Excel;
using Prism.Libraries.QuestionComposition.Databases.Excel.ExcelObjectModel;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Spreadsheets
{
    [DefaultQuery(typeof(TableQuery))]
    [QueryRunner(typeof(TableQuery), typeof(GSpreadsheetTableQueryRunner))]
    public class GSpreadsheetDatabase : Excel2003Database
    {
        /// <summary>
        /// Creating this makes no network request; Open does. Workbook must be read only after a
        /// successful Open, because GWorkbook throws ArgumentNullException on a null spreadsheet
        /// entry. Apart from Open, Close, Dispose, Workbook and Culture, the members throw.
        /// </summary>
        public new class GSpreadsheetConnection : IExcelConnection
        {
            IWorkbook workbook;

            SpreadsheetsService ssService;
            SpreadsheetEntry spreadsheet;

            string documentName;
            System.Globalization.CultureInfo culture;

            public GSpreadsheetConnection(string documentName, string userName, string password)
            {
                // These checks don't trip when GetPreparedConnection is used, because the database
                // constructor has already replaced nulls with empty strings.
                if (documentName == null) throw new System.ArgumentNullException("documentName");
                if (userName == null) throw new System.ArgumentNullException("userName");
                if (password == null) throw new System.ArgumentNullException("password");

                this.documentName = documentName;
                // The PROVIDER constant is passed to the service as its application name.
                ssService = new global::Google.GData.Spreadsheets.SpreadsheetsService(PROVIDER);
                ssService.setUserCredentials(userName, password);
                workbook = null;
                spreadsheet = null;
                culture = new System.Globalization.CultureInfo("en-US"); //Only locale that (almost) supports string dates
            }

            public IWorkbook Workbook
            {
                get
                {
                    // The workbook is rebuilt here after Close or a culture change, reusing the
                    // same spreadsheet entry.
                    if (workbook == null)
                        workbook = new GWorkbook(ssService, spreadsheet, Culture);

                    return workbook;
                }
            }

            public bool ValidateOnOpen
            {
                get { throw new System.Exception("The method or operation is not implemented."); }
                set { throw new System.Exception("The method or operation is not implemented."); }
            }

            public System.Globalization.CultureInfo Culture
            {
                get { return culture; }
                // A null culture is ignored. Any other value closes a loaded workbook, so the next
                // Workbook read rebuilds it with the new culture.
                set { if (value != null) { culture = value; if (workbook != null) Close(); } }
            }



            #region IDbConnection Members

            public IDbTransaction BeginTransaction(IsolationLevel il)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public IDbTransaction BeginTransaction()
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public void ChangeDatabase(string databaseName)
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            /// <summary>
            /// Only the workbook is released. The service and the found spreadsheet entry are kept,
            /// so Workbook can be read again without calling Open.
            /// </summary>
            public void Close()
            {
                if (workbook != null)
                {
                    workbook.Close();
                    workbook.Dispose();
                    workbook = null;
                }
            }

            public string ConnectionString
            {
                get
                {
                    throw new System.Exception("The method or operation is not implemented.");
                }
                set
                {
                    throw new System.Exception("The method or operation is not implemented.");
                }
            }

            public int ConnectionTimeout
            {
                get { throw new System.Exception("The method or operation is not implemented."); }
            }

            public IDbCommand CreateCommand()
            {
                throw new System.Exception("The method or operation is not implemented.");
            }

            public string Database
            {
                get { throw new System.Exception("The method or operation is not implemented."); }
            }

            /// <summary>
            /// Lists every spreadsheet visible to the credentials and takes the first whose title
            /// matches documentName exactly (ordinal, case-sensitive). If nothing matches, it
            /// throws InvalidOperationException and leaves spreadsheet unchanged.
            /// </summary>
            public void Open()
            {
                SpreadsheetQuery query = new SpreadsheetQuery();

                SpreadsheetFeed feed = ssService.Query(query);

                SpreadsheetEntry targetEntry = null;

                foreach (SpreadsheetEntry entry in feed.Entries)
                    if (entry.Title.Text.Equals(documentName))
                    {
                        targetEntry = entry;
                        break;
                    }

                if (targetEntry == null)
                    throw new System.InvalidOperationException("Spreadsheet not found (" + documentName + ")");
                spreadsheet = targetEntry;
            }

            public ConnectionState State
            {
                get { throw new System.Exception("The method or operation is not implemented."); }
            }

            #endregion

            #region IDisposable Members

            public void Dispose()
            {
                Close();
            }

            #endregion
        }

        /// <summary>
        /// A new provider instance is created on each call.
        /// </summary>
        internal override IExceptionProvider GetExceptionProvider()
        {
            return new GSpreadsheetExceptionProvider();
        }

        public const string PROVIDER = "Google Spreadsheets";

        /// <summary>
        /// Each call builds a fresh, unopened connection from the stored document name and
        /// credentials.
        /// </summary>
        public override IDbConnection GetPreparedConnection()
        {
            return new GSpreadsheetConnection(databaseName, userName, password);
        }

        /// <summary>
        /// Email from these properties is used as the user name.
        /// </summary>
        public GSpreadsheetDatabase(GSpreadsheetConnectionProperties cp)
            : this(cp.Database, cp.Email, cp.Password)
        {
        }

        public GSpreadsheetDatabase(DatabaseConnectionProperties cp)
            : this(cp.Database, cp.UserName, cp.Password)
        {
        }

        public GSpreadsheetDatabase(string documentName, string userName, string password)
            : base("Null", null)
        {
            // Nulls become empty strings, so GetPreparedConnection never fails on the connection's
            // null checks.
            if (documentName == null)
                documentName = string.Empty;
            if (userName == null)
                userName = string.Empty;
            if (password == null)
                password = string.Empty;

            this.databaseName = documentName;
            this.userName = userName;
            this.password = password;
        }

        public override string ProviderName
        {
            get { return PROVIDER; }
        }

        /// <summary>
        /// Wraps the raw table that GetRawTable returns for tableName in a GSpreadsheetDataReader.
        /// </summary>
        public GSpreadsheetDataReader ExecuteReportReader(string tableName)
        {
            Table table = GetRawTable(tableName);
            GSpreadsheetDataReader reportReader = new GSpreadsheetDataReader(table);
            return reportReader;
        }



        /// <summary>
        /// Built anew on each read, with Table left null. Note the argument order: userName lands
        /// in Email and databaseName in Database.
        /// </summary>
        public override ConnectionProperties ConnectionProperties
        {
            get { return new GSpreadsheetConnectionProperties(userName, password, Culture, null, databaseName); }
        }
    }
}
