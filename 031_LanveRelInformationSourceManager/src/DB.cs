/*
 * Wraps the database instance of one data source document, giving lazy connection, a cached and
 * sorted table list with lookup by name, and a way to turn connection failures into modal error
 * dialogs. Connect opens the connection and, on failure, passes the exception to
 * HandleConnectionException. That method picks a view by exception type and reports whether the
 * user chose Retry, in which case Connect calls itself again. ExtractTables connects on demand and
 * fills the table list and name map once, and both Tables and GetTable go through it. Dispose
 * releases the database and sets _db to null, which is what Disposed tests, so later connection
 * and table calls return false or null.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;
using System.Collections.ObjectModel;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition;
using Prism.Runtime.AES.Host;
using Prism.Runtime.Base.Exceptions;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using System.IO;
using LanveRel.InformationSourceManager.Controls;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Installers;
using Environment = Prism.Runtime.AES.Host.Environment;


namespace LanveRel.InformationSourceManager
{
    /// <summary>
    /// This is a wrapper class for an ISM Datasource object and 
    /// is provided as a conveninece in accessing InformationSourceManager
    /// Datasource Connection/Information
    /// </summary>
    public class DB : IDisposable
    {
        /// <summary>
        /// Both arguments must be non-null. The information source is the data source's Parent, and
        /// the database reference is captured once here; Disposed and all connection and table
        /// calls depend on it.
        /// </summary>
        public DB(DataSourceDocument dsdoc, Environment env)
        {
            PrismNullArgumentException.VerifyNotNull(dsdoc, "dsdoc");
            PrismNullArgumentException.VerifyNotNull(env, "env");

            _env = env;
            _dsdoc = dsdoc;
            _isdoc = _dsdoc.Parent;
            _db = dsdoc.DatabaseInstance;
        }

        /// <summary>
        /// Returns null once Dispose has run.
        /// </summary>
        public IDatabase UnderlyingDatabase
        {
            get
            {
                return _db;
            }
        }

        /// <summary>
        /// Indicates whether this object is no longer valid and possibly the case
        /// that it has been disposed
        /// </summary>
        public Boolean Disposed
        {
            get
            {
                return _db == null;
            }
        }

        /// <summary>
        /// Attempts to connect if not already connected
        /// </summary>
        /// <returns>True is this object is connected</returns>
        public Boolean Connect()
        {
            // A disposed object never reconnects, and an open connection is reported without
            // touching the database again.
            if (this.Disposed) return false;
            if (_db.IsConnected) return true;

            try
            {
                _db.OpenConnection();
            }
            catch (Exception exception)
            {
                // The handler shows a dialog and returns true only for Retry, so each Retry the
                // user chooses starts another full attempt. Any other choice falls through to the
                // real connection state, which is then normally false.
                if (HandleConnectionException(_isdoc, _dsdoc, _env, exception, false))
                {
                    return Connect();
                }
            }
            return _db.IsConnected;
        }

        /// <summary>
        /// Disconnects if already connected
        /// </summary>
        public void Disconnect()
        {
            // Calling this on a disposed or closed object does nothing, so Dispose can call it
            // unconditionally.
            if (this.Disposed) return;
            if (!_db.IsConnected) return;

            _db.CloseConnection();
        }

        /// <summary>
        /// The table list is built only once per object: after the first success this returns true
        /// without contacting the database, so tables created later are not seen by this instance.
        /// </summary>
        public Boolean ExtractTables()
        {
            if (this.Disposed) return false;
            if (_tables != null) return true;
            // Connects on demand. If that fails after any error dialogs, the caller gets false and
            // the cache stays empty.
            if (!_db.IsConnected && !Connect()) return false;

            try
            {
                var tables = _db.GetAllTables(true, false);
                // Sorted by TableName with String.CompareTo, which is culture-aware: names "b",
                // "A", "a" come out as "a", "A", "b".
                tables.Sort((a, b) => (a.TableName.CompareTo(b.TableName)));
                _tables = tables.AsReadOnly();
                
                // The map uses the default case-sensitive comparer, so GetTable("orders") does not
                // find a table named "Orders". If two tables share a name, the later one in sorted
                // order wins.
                _tablesMap = new Dictionary<String, ITableSchema>(tables.Count);

                for (int i = 0; i < tables.Count; i++)
                {
                    _tablesMap[tables[i].TableName] = tables[i];
                }
            }
            catch (Exception exception)
            {
                // Errors are shown to the user rather than thrown. An error from reading or
                // sorting leaves _tables null, so the next call tries again.
                MessageBox.Show(exception.Message, "An Error Occured While Accessing " + _isdoc.Title, MessageBoxButtons.OK);
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the available tables from the underlying database of null if this 
        /// object has been disposed
        /// </summary>
        public ReadOnlyCollection<ITableSchema> Tables
        {
            get
            {
                // Null means extraction failed for any reason (disposed, no connection, or an
                // error already shown), not only disposal.
                if (!ExtractTables()) return null;
                return _tables;
            }
        }

        /// <summary>
        /// Gets the TableSchemaBase from the database (if any)
        /// </summary>
        /// <param name="name">The name of the table to retreive</param>
        /// <returns>The TableSchemaBase which represents the table name supplied</returns>
        public ITableSchema GetTable(String name)
        {
            // A null name throws. An unknown name, or a failed extraction, gives null.
            PrismNullArgumentException.VerifyNotNull(name, "name");
            if (!ExtractTables()) return null;

            ITableSchema table = null;
            _tablesMap.TryGetValue(name, out table);

            return table;
        }

        /// <summary>
        /// Gets a collection of columns available for use as dimensions in 
        /// the supplied datasource data
        /// </summary>
        /// <param name="dsdoc">The ISM Datasource Document to inspect</param>
        /// <returns>Columns which are not already in use as dimensions</returns>
        internal List<IDataColumn> AvailableColumns(DataSourceDocument dsdoc)
        {
            // Works only on the dsdoc passed in, not on this object's data source or database. The
            // dictionary serves as a set of base column names used by dimensions; its values are
            // ignored. Example: columns A, B, C with one dimension based on B give A and C, in
            // column order.
            IDataColumnDictionary columns = dsdoc.DataSource.TableSchema.DataColumns;
            List<IDataColumn> results = new List<IDataColumn>(columns.Count);

            Dictionary<String, String> cache = new Dictionary<String, String>();

            for (int i = 0; i < dsdoc.DataSource.Dimensions.Count; i++)
            {
                cache[dsdoc.DataSource.Dimensions[i].BaseColumn] = String.Empty;
            }

            for (int j = 0; j < columns.Count; j++)
            {
                if (!cache.ContainsKey(columns[j].Name))
                {
                    results.Add(columns[j]);
                }
            }
            return results;
        }



        private static void HandleMissingComponent(InformationSourceDocument isdoc)
        {
            // Off the document's thread it re-enters itself through the document's
            // SynchronizationContext and returns, so the database and UI work below run there.
            if (!isdoc.CheckThreadAccess())
            {
                isdoc.SynchronizationContext.Send(d => HandleMissingComponent((InformationSourceDocument)d), isdoc);
                return;
            }

            // A temporary database is built from the document's provider only to list missing
            // prerequisites; it is disposed when the using block ends.
            using (IDatabase db = DatabaseManager.GetDatabase(new ConnectionProperties(isdoc.Provider)))
            {
                List<String> list = db.GetMissingPrerequisites();
                // If anything is missing, the setup form runs modally and the list is checked
                // again. A message is shown only when something is still missing afterwards.
                if (list.Count > 0)
                {
                    using (ComponentSetupForm installer = new ComponentSetupForm())
                    {
                        installer.ShowDialog();
                    }
                    list = db.GetMissingPrerequisites();
                    if (list.Count > 0)
                    {
                        MessageBox.Show("Required components are missing.  You must install them first.");
                    }
                }
            }
        }

        /// <summary>
        /// Chooses a modal view by exception type, and the first matching branch wins, so the order
        /// of the checks matters. Returns true only when the dialog result is Retry.
        /// </summary>
        internal static Boolean HandleConnectionException(InformationSourceDocument isdoc, DataSourceDocument dsdoc, Environment env, Exception exception, Boolean isSyncError)
        {
            PrismDialogResultArgs drArgs = null;
            var errArgs = new LanveRel.InformationSourceManager.Controls.ConnectionErrorDialogBase.ConnectionErrorArgs(isdoc, dsdoc, exception);

            // A sync error is flagged either by the caller or by a SynchronizationException. The
            // wrapper is then replaced by its inner exception, so the underlying cause chooses the
            // view below.
            isSyncError |= exception is Prism.Libraries.QuestionComposition.Databases.Exceptions.SynchronizationException;
            if (isSyncError)
            {
                errArgs.IsSyncError = true;
                errArgs.Title = "Synchronization Error";
                errArgs.SubTitle = "an error occured while trying to synchronize";
                if (exception is Prism.Libraries.QuestionComposition.Databases.Exceptions.SynchronizationException)
                    exception = exception.InnerException;
            }

            if (exception is AuthenticationException)
            {
                // Makes sure an empty login entry exists for the document id before the
                // username/password view opens. That view receives isdoc rather than errArgs.
                if (!isdoc.Parent.LDT.HasLoginData(isdoc.DID))
                {
                    LoginData loginData = LoginData.CreateEmptyFor(isdoc.DID);
                    isdoc.Parent.LDT.UpdateLoginData(loginData, false);
                }

                drArgs = env.FrameManager.ShowFloatingModal(typeof(EnterUsernamePasswordView), isdoc);
            }
            else if (exception is CubeNotRunningException)
            {
                drArgs = env.FrameManager.ShowFloatingModal(typeof(CubeNotRunningView), errArgs);
            }
            else if (exception is LockedForProcessingException)
            {
                // For Abacus data sources the message names the brand and the cloud in bold
                // markup. Otherwise errArgs keeps whatever message it was built with.
                if (dsdoc != null && dsdoc.IsAbacus)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(BrandStringFormatter.Convert("The {0}", Brand.Brand_rennetia));
                    sb.Append(", <b>");
                    sb.Append(dsdoc.AbacusData.Cloud.Name);
                    sb.Append("</b>, is currently Processing and cannot be Connected.");

                    errArgs.Message = sb.ToString();
                }

                drArgs = env.FrameManager.ShowFloatingModal(typeof(DatabaseLockedView), errArgs);
            }
            else if (exception is DatabaseFaultException)
            {
                // Same Abacus message pattern as the locked case, with the exception text appended
                // in parentheses. The same locked view is shown.
                if (dsdoc != null && dsdoc.IsAbacus)
                {
                    StringBuilder sb = new StringBuilder();
                    sb.Append(BrandStringFormatter.Convert("The {0}", Brand.Brand_rennetia));
                    sb.Append(", <b>");
                    sb.Append(dsdoc.AbacusData.Cloud.Name);
                    sb.Append("</b>, could not be connected (");
                    sb.Append(exception.Message);
                    sb.Append(").");

                    errArgs.Message = sb.ToString();
                }

                drArgs = env.FrameManager.ShowFloatingModal(typeof(DatabaseLockedView), errArgs);
            }
            else if (exception is MissingServerException)
            {
                drArgs = env.FrameManager.ShowFloatingModal(typeof(MissingServerView), errArgs);
            }
            else if (exception is NetworkException)
            {
                drArgs = env.FrameManager.ShowFloatingModal(typeof(NetworkErrorView), errArgs);
            }
            else if (exception is MissingDatabaseException || exception is IOException || exception is DatabaseException)
            {
                // Also catches any IOException or DatabaseException that no earlier branch
                // matched.
                drArgs = env.FrameManager.ShowFloatingModal(typeof(MissingDatabaseView), errArgs);
            }
            else if (exception is MissingTableException && dsdoc != null)
            {
                // Only used when a data source document is known. Without one, a missing table
                // falls to the unknown-error view.
                drArgs = env.FrameManager.ShowFloatingModal(typeof(MissingTableView), errArgs);
            }
            else if (exception is MissingComponentException)
            {
                // The result is fixed to Cancel, so the caller never retries after a
                // missing-component prompt, even if the components were installed.
                drArgs = new PrismDialogResultArgs(DialogResult.Cancel);
                HandleMissingComponent(isdoc);
            }
            else
            {
                // Unmatched exceptions are both shown and sent to error reporting.
                drArgs = env.FrameManager.ShowFloatingModal(typeof(UnkownErrorView), errArgs);
                ErrorReporting.ReportException(new PrismExceptionWrap(exception, true, "ISM.HandleConnectionException"));
            }
            // A null result, as when no dialog was shown, counts as no retry.
            return drArgs != null && drArgs.DialogResult == DialogResult.Retry;
        }

        internal static Boolean HandleConnectionException(InformationSourceDocument isdoc, Environment env, Exception exception, Boolean isSyncError)
        {
            // Passes no data source, so the Abacus messages and the missing-table view are never
            // chosen from this overload.
            return HandleConnectionException(isdoc, null, env, exception, isSyncError);
        }

        /// <summary>
        /// Cleans up the underlying database connection
        /// </summary>
        public void Dispose()
        {
            // Returns at once on repeat calls.
            if (_db == null) return;

            // Errors from disconnecting or disposing are swallowed, and _db is cleared anyway, so
            // the object always ends up disposed.
            try
            {
                Disconnect();
                _db.Dispose();
            }
            catch (Exception) { }
            _db = null;
        }

        private IDatabase _db;
        /// <summary>
        /// Set together with _tablesMap by ExtractTables and never reset, so together they act as a
        /// one-time cache.
        /// </summary>
        private ReadOnlyCollection<ITableSchema> _tables;
        private Dictionary<String, ITableSchema> _tablesMap;
        private DataSourceDocument _dsdoc;
        private InformationSourceDocument _isdoc;
        private Environment _env;
    }
}
