/*
 * Backs one data-source node in the cloud-connectivity UI: it holds a connection's properties and
 * the vmTable items read from that source, and lets the user repoint those tables at another file,
 * Google account, database or provider. Each change command opens a dialog (file picker, Google or
 * database connect view, or the new-connection wizard) and obtains an opened IDatabase. It then
 * asks ParentRoot for the target vmDatabase and matches the current tables to the new database's
 * tables by trimmed, lower-cased name. The match yields one of four states, which decide whether
 * to fail, report that every table is missing, ask about the missing ones, or pass each mapped
 * table to HandleTable. On success the target node is inserted into ParentRoot.Databases after
 * this one, and this node is removed if it is left with no tables. Errors raised while opening or
 * reading the new database are shown in message boxes and turned into Result.Fail or null; the
 * opened connection is closed in a finally block.
 */
#region Using Directives

using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Forms;
using System.Windows.Input;

using LanveRel.Abacus.UI.Resources;
using LanveRel.Abacus.UI.Resources.Localized;
using LanveRel.InformationSourceWizard;
using LanveRel.InformationSourceWizard.Views.ConnectToDatabase;
using LanveRel.InformationSourceWizard.Views.Google;
using LanveRel.InformationSourceWizard.Views.NewConnection;
using LanveRel.InformationSourceWizard.Views.ODBC;
using LanveRel.Visualization;

using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Access2007;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Libraries.QuestionComposition.Databases.Excel;
using Prism.Libraries.QuestionComposition.Databases.Google.Adwords;
using Prism.Libraries.QuestionComposition.Databases.Google.Analytics;
using Prism.Libraries.QuestionComposition.Databases.Odbc;

using Prism.Runtime.AES.Host;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Resources;

using Prism.Dravovex.Windows;
using Prism.Dravovex.Windows.Messaging;
using ConnectionProperties = Prism.Libraries.QuestionComposition.Databases.ConnectionProperties;

#endregion

namespace LanveRel.Abacus.UI.CloudConnectivity
{
    public partial class vmDatabase : BindableObject, IDisposable
    {
        #region Constants

        /// <summary>
        /// Used as the prefix of the location string passed to ErrorReporting, so a failure in
        /// GetOpenedFileConnection is reported as "vmDatabase.GetOpenedFileConnection".
        /// </summary>
        public const string ObjectID = "vmDatabase";

        #endregion

        #region Local Members

        /// <summary>
        /// Backing field for Tables; it is written through the Tables setter so that
        /// UpdateOnChangeAndRaise raises the "Tables" notification.
        /// </summary>
        private BindableCollection<vmTable> _tables;
        /// <summary>
        /// Created lazily by the ChangeDatabaseCommand getter, so repeated bindings receive the
        /// same command instance; _changeProviderCommand follows the same pattern.
        /// </summary>
        private GenericCommand _changeDatabaseCommand;
        private GenericCommand _changeProviderCommand;

        #endregion

        #region Command Methods

        /// <summary>
        /// Chooses the change path from the type of the current ConnectionProperties: file
        /// properties are tested first, then the Google Analytics or Adwords types, and anything
        /// else goes through the generic database connect dialog. Each path returns the target
        /// vmDatabase on success, or null when the user cancels or an error has already been shown.
        /// </summary>
        public object ChangeDatabase(object parameter)
        {
            if (IsFileProvider)
            {
                return ChangeDatabaseForFileProvider(parameter);
            }
            if (IsGoogleProvider)
            {
                return ChangeDatabaseForGoogleProvider(parameter);
            }

            return ChangeDatabaseForServerProvider(parameter);
        }

        /// <summary>
        /// File path: pick a new file, reject the same path, open it, map the tables, then
        /// rearrange ParentRoot.Databases. The password slot stays empty because file sources take
        /// none here.
        /// </summary>
        public object ChangeDatabaseForFileProvider(object parameter)
        {
            IDatabase newDb = null;
            try
            {
                // Get filename
                string newFilename = GetNewFileName();
                // GetNewFileName returns an empty string when the dialog is closed with anything
                // but OK, so cancelling simply ends the command with null.
                if (string.IsNullOrEmpty(newFilename))
                {
                    return null;
                }
                // Compares ordinally and ignores case only, so "C:\Data\Sales.xls" and
                // "c:\data\SALES.XLS" count as the same file, while a path that is written
                // differently but points to the same file does not.
                int fileNameComparisonResult = newFilename.Equals(((IFileConnectionProperties)ConnectionProperties).Path, StringComparison.OrdinalIgnoreCase) ? 0 : 1;
                if (fileNameComparisonResult == 0)
                {
                    ShowSameFileSelectedNotification();
                    return null;
                }

                // Passed by ref to GetOpenedFileConnection, which sets it to an empty string on
                // success; the value is then handed down to table handling as the password.
                string tempNewPassword = string.Empty;
                newDb = GetOpenedFileConnection(newFilename, ref tempNewPassword);
                // GetOpenedFileConnection has already shown a message when it returns null. A
                // database that is not connected is also treated as a cancel, so no further dialog
                // is shown.
                if (IsInvalidConnection(newDb))
                {
                    return null;
                }

                // Asks ParentRoot for an existing node for these properties, and creates a new
                // node that is not yet listed only when none is returned. The constructor keeps
                // its own Clone of the properties either way.
                var newVmDatabase = GenerateOrGetDatabase(newDb.ConnectionProperties);
                // Any Fail result (an error, the user choosing cancel on the missing-tables
                // prompt, no tables at all, or a failing HandleTable call) skips
                // UpdateCurrentAndNewDatabase, so ParentRoot.Databases is not rearranged.
                Result result = UpdateTablesForFileProvider(newDb, newFilename, newVmDatabase, tempNewPassword);
                if (result == Result.Fail)
                {
                    return null;
                }

                // Runs only after every mapped table was handled successfully; it inserts the
                // target node if needed and drops this node once it is empty.
                UpdateCurrentAndNewDatabase(newVmDatabase);

                return newVmDatabase;
            }
            finally
            {
                // Runs on success, on an early return and on an exception. CloseConnection ignores
                // a null or already disconnected database, so the case where no database was ever
                // opened needs no guard.
                CloseConnection(newDb);
            }
        }
        /// <summary>
        /// Google path: the connect view is seeded with the current properties in DATABASE mode and
        /// reports the chosen database, its server and the entered password through connectArgs.
        /// </summary>
        public object ChangeDatabaseForGoogleProvider(object parameter)
        {
            IDatabase newDb = null;
            IDatabaseServer newDbServer = null;
            try
            {
                ConnectToGoogleDatabaseArgs connectArgs = new ConnectToGoogleDatabaseArgs(ConnectionProperties);
                // The connect arguments expect the host Environment type, so the AbacusEnvironment
                // is cast down; this throws if the runtime object is of another type.
                connectArgs.Environment = (Prism.Runtime.AES.Host.Environment)Environment;
                connectArgs.Mode = ConnectToGoogleDatabaseArgs.MODES.DATABASE;
                Environment.FrameManager.ShowFloatingModal(typeof(ConnectToGoogleDatabaseView), new object[] { connectArgs });
                // The results are read from connectArgs right after the view returns; if the user
                // backs out, DB stays unset or disconnected and the check below ends the command.
                newDb = connectArgs.DB;
                newDbServer = connectArgs.DBServer;
                if (IsInvalidConnection(newDb))
                {
                    return null;
                }

                // The target is looked up or created with a Clone of the new database's
                // properties, so the properties object of the temporary connection, which is
                // closed in the finally block, is not passed on.
                var newVmDatabase = GenerateOrGetDatabase((ConnectionProperties)newDb.ConnectionProperties.Clone());
                // The server object and password from the dialog let table handling work against
                // the new server; the filename overload is not used here, so the server wording of
                // the messages is used.
                Result result = UpdateTablesForServerProvider(newDbServer, newDb, newVmDatabase, connectArgs.Password);
                if (result == Result.Fail)
                {
                    return null;
                }

                UpdateCurrentAndNewDatabase(newVmDatabase);

                return newVmDatabase;
            }
            finally
            {
                CloseConnection(newDb);
            }
        }
        /// <summary>
        /// Generic server path, used for every provider that is neither file-based nor Google. The
        /// connect view runs in GET_A_DATABASE mode, starting from the current connection
        /// properties.
        /// </summary>
        public object ChangeDatabaseForServerProvider(object parameter)
        {
            IDatabase newDb = null;
            IDatabaseServer newDbServer = null;
            try
            {
                var connectArgs = new ConnectToDatabaseArgs(ConnectionProperties);
                connectArgs.Mode = ConnectToDatabaseArgs.MODES.GET_A_DATABASE;
                Environment.FrameManager.ShowFloatingModal(typeof(ConnectToDataBaseView), new object[] { connectArgs });
                newDb = connectArgs.DB;
                newDbServer = connectArgs.DBServer;
                if (IsInvalidConnection(newDb))
                {
                    return null;
                }

                // The new database's properties are cloned before the lookup, for the same reason
                // as in the Google path.
                var tempConnectionProperties = ((ConnectionProperties)newDb.ConnectionProperties.Clone());
                var newVmDatabase = GenerateOrGetDatabase(tempConnectionProperties);
                // A null newDbServer is passed on unchanged; only the non-empty filename, which
                // this path never supplies, switches the messages to file wording.
                Result result = UpdateTablesForServerProvider(newDbServer, newDb, newVmDatabase, connectArgs.Password);
                if (result == Result.Fail)
                {
                    return null;
                }

                UpdateCurrentAndNewDatabase(newVmDatabase);

                return newVmDatabase;
            }
            finally
            {
                CloseConnection(newDb);
            }
        }
        /// <summary>
        /// Opens the new-connection wizard so the user can move these tables to any offered
        /// provider, including one of a different kind; after that it follows the same mapping and
        /// rearranging steps as the server path.
        /// </summary>
        public object ChangeProvider(object parameter)
        {
            IDatabase newDb = null;
            IDatabaseServer newDbServer = null;
            // The wizard is driven by this data object: MODE_GET_DATA_FROM plus three lists of
            // provider identifiers, grouped as databases, files and business applications.
            MasterWizardData masterWizardData = new MasterWizardData();
            masterWizardData.MODE = MasterWizardData.MODES.MODE_GET_DATA_FROM;
            masterWizardData.Databases = new List<string>();
            masterWizardData.Files = new List<string>();
            masterWizardData.BusinessApplications = new List<string>();

            // Add databases
            masterWizardData.Databases.Add("Oracle");
            // These identifiers are the same strings that the Is* properties below compare
            // against: "sql" matches IsSql2000, "sql2005" matches IsSql2005 and "Hive" matches
            // IsHydra.
            masterWizardData.Databases.Add("sql");
            masterWizardData.Databases.Add("sql2005");
            masterWizardData.Databases.Add("MySql");
            masterWizardData.Databases.Add("Access2007");
            masterWizardData.Databases.Add("QuickBooks");
            masterWizardData.Databases.Add("PostgreSQL");
            masterWizardData.Databases.Add("Hive");

            // Add files
            masterWizardData.Files.Add("Excel");

            // Add business applications
            masterWizardData.BusinessApplications.Add("GoogleAdwords");
            // The wizard writes its outcome back into masterWizardData: Result, the chosen
            // DataBase and DataBaseServer, and the Password.
            masterWizardData.BusinessApplications.Add("GoogleAnalytics");
            masterWizardData.BusinessApplications.Add("Google Spreadsheets");
            masterWizardData.BusinessApplications.Add("QuickBase");
            masterWizardData.BusinessApplications.Add("SalesForce");
            masterWizardData.BusinessApplications.Add("Zendesk");

            // Show NewConnectionView
            Environment.FrameManager.ShowFloatingModal(typeof(NewConnectionView), new object[] { masterWizardData });
            // Cancel is checked before any connection is taken, so this early return needs no
            // cleanup and sits outside the try block.
            if (masterWizardData.Result == MasterWizardData.RESULT.CANCEL)
            {
                return null;
            }

            // The database is taken out of the wizard data before the try block, so the finally
            // block closes it even when it later proves invalid.
            newDb = masterWizardData.DataBase;
            newDbServer = masterWizardData.DataBaseServer;
            try
            {
                if (IsInvalidConnection(newDb))
                {
                    return null;
                }

                // As in the other paths, the target node is keyed by a Clone of the new
                // connection's properties.
                var newVmDatabase = GenerateOrGetDatabase((ConnectionProperties)newDb.ConnectionProperties.Clone());
                Result result = UpdateTablesForServerProvider(newDbServer, newDb, newVmDatabase, masterWizardData.Password);
                if (result == Result.Fail)
                {
                    return null;
                }

                UpdateCurrentAndNewDatabase(newVmDatabase);

                return newVmDatabase;
            }
            finally
            {
                CloseConnection(newDb);
            }
        }

        #endregion

        #region Utility Methods
        /// <summary>
        /// Shown when the picked file equals the current path. It has only an OK button, and the
        /// caller then returns null without opening anything.
        /// </summary>
        private void ShowSameFileSelectedNotification()
        {
            MessageCustomBoxArgs args = new MessageCustomBoxArgs(Resources.Localized.CloudConnectivity.ChnageDatabase_IsSameFile_Title,
                Resources.Localized.CloudConnectivity.ChnageDatabase_IsSameFile_Body,
                new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
            Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(args));
        }

        /// <summary>
        /// The filter follows the current provider, so the user picks a file of the same kind: CSV,
        /// Excel (matched by IsExcel2003 only) or Access. Any other provider gets an empty filter.
        /// </summary>
        private string GetOpenFileDialogFilter()
        {
            if (IsCsv)
            {
                return Resources.Localized.CloudConnectivity.ChnageDatabase_OpenFileDialog_Filter_Csv;
            }

            if (IsExcel2003)
            {
                return Resources.Localized.CloudConnectivity.ChnageDatabase_OpenFileDialog_Filter_Excel;
            }
            if (IsAccess)
            {
                return Resources.Localized.CloudConnectivity.ChnageDatabase_OpenFileDialog_Filter_Access;
            }
            return string.Empty;
        }

        /// <summary>
        /// Single-selection dialog that requires the file and path to exist and restores the
        /// working directory afterwards; it is owned by the application window.
        /// </summary>
        private string GetNewFileName()
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            openFileDialog.Title = Resources.Localized.CloudConnectivity.ChangeDatabase_OpenFileDialog_Title;
            openFileDialog.Filter = GetOpenFileDialogFilter();
            openFileDialog.Multiselect = false;
            openFileDialog.RestoreDirectory = true;
            openFileDialog.SupportMultiDottedExtensions = true;
            openFileDialog.CheckFileExists = true;
            openFileDialog.CheckPathExists = true;
            // Any result other than OK becomes an empty string, which the caller treats as "no
            // change".
            if (openFileDialog.ShowDialog(Environment.ApplicationWindow) != DialogResult.OK)
            {
                return string.Empty;
            }

            return openFileDialog.FileName;
        }

        /// <summary>
        /// Builds and opens a database object for the chosen file with the same provider kind as
        /// the current one. On success it returns the connected database and empties newPassword.
        /// On any exception it releases the waiting state, shows a message box and returns null, so
        /// callers only need the IsInvalidConnection check.
        /// </summary>
        private IDatabase GetOpenedFileConnection(string fileName, ref string newPassword)
        {
            IDatabase fileConnection = null;

            try
            {
                // Create new database
                if (IsExcel)
                {
                    // IsExcel covers both the "Excel" and "Microsoft Excel 2007" providers, and
                    // both use Excel2003Database here.
                    fileConnection = new Excel2003Database(fileName, null);
                }
                else if (IsCsv)
                {
                    fileConnection = new CSVDatabase(fileName, null);
                }
                else if (IsAccess)
                {
                    // Access receives the file name in both of its first two arguments, and null
                    // for the remaining two.
                    fileConnection = new Access2007Database(fileName, fileName, null, null);
                }

                Result prerequisitesResult = CheckPrerequisites(fileConnection);
                if (prerequisitesResult == Result.Fail)
                {
                    return null;
                }

                // Open connection
                fileConnection.OpenConnection();

                // For every kind except CSV, the table list is read once as part of opening the
                // file, so errors in the file surface here and are caught below. The result is
                // discarded; UpdateTablesForFileProvider reads the tables again.
                if (!IsCsv)
                {
                    fileConnection.GetAllTables(false, false);
                }

                // The file paths carry no password, so the out value is always an empty string on
                // success.
                newPassword = string.Empty;
                return fileConnection;
            }
            // Handle exceptions
            catch (Prism.Libraries.QuestionComposition.Databases.Exceptions.AuthenticationException authenticationException)
            {
                // Each specific exception type gets its own localized title while its own Message
                // becomes the body. The specific types are listed before DatabaseException and
                // Exception, so each reaches its own handler first.
                MessageCustomBoxArgs authenticationExceptionArgs = new MessageCustomBoxArgs(Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_Authentication_Title, authenticationException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                // The waiting state is released before the modal box is shown, and again in every
                // catch block.
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(authenticationExceptionArgs));
                return null;
            }
            catch (Prism.Libraries.QuestionComposition.Databases.Exceptions.MissingDatabaseException missingDatabaseException)
            {
                MessageCustomBoxArgs missingDatabaseExceptionArgs = new MessageCustomBoxArgs(Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_MissingDatabase_Title, missingDatabaseException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(missingDatabaseExceptionArgs));
                return null;
            }
            catch (Prism.Libraries.QuestionComposition.Databases.Exceptions.MissingServerException missingServerException)
            {
                MessageCustomBoxArgs missingServerExceptionArgs = new MessageCustomBoxArgs(Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_MissingServer_Title, missingServerException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(missingServerExceptionArgs));
                return null;
            }
            catch (Prism.Libraries.QuestionComposition.Databases.Exceptions.NetworkException networkException)
            {
                MessageCustomBoxArgs networkExceptionArgs = new MessageCustomBoxArgs(Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_Network_Title, networkException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(networkExceptionArgs));
                return null;
            }
            catch (Prism.Libraries.QuestionComposition.Databases.Exceptions.DatabaseException databaseException)
            {
                // Only the DatabaseException and general Exception handlers report to
                // ErrorReporting; authentication, missing database or server, and network errors
                // are only shown to the user.
                ErrorReporting.ReportException(new PrismExceptionWrap(databaseException, true, ObjectID + ".GetOpenedFileConnection"));
                MessageCustomBoxArgs databaseExceptionArgs = new MessageCustomBoxArgs(Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_DatabaseGeneral_Title, databaseException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(databaseExceptionArgs));
                return null;
            }
            catch (Exception exception)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(exception, true, ObjectID + ".GetOpenedFileConnection"));
                MessageCustomBoxArgs ExceptionArgs = new MessageCustomBoxArgs(Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_Unknown_Title, exception.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(ExceptionArgs));
                return null;
            }
        }

        /// <summary>
        /// Closes and disposes a connected database. Null or disconnected databases are left alone,
        /// which makes it safe to call from each finally block whatever state the command reached.
        /// </summary>
        private void CloseConnection(IDatabase database)
        {
            if (database == null || !database.IsConnected)
            {
                return;
            }
            database.CloseConnection();
            database.Dispose();
        }

        /// <summary>
        /// A database counts as usable only when it is non-null and reports IsConnected;
        /// IsInvalidConnection is its negation and serves as the abort test after each dialog.
        /// </summary>
        private bool IsValidConnection(IDatabase database)
        {
            return database != null && database.IsConnected;
        }

        private bool IsInvalidConnection(IDatabase database)
        {
            return !IsValidConnection(database);
        }

        /// <summary>
        /// Joins the display Name of each table with ", ", so tables named Orders and Customers
        /// become "Orders, Customers". A null list yields an empty string. It is used to fill the
        /// missing-tables prompt.
        /// </summary>
        private string GetTableNamesForDisplay(List<vmTable> vmTables)
        {
            if (vmTables == null)
            {
                return string.Empty;
            }

            System.Text.StringBuilder tableNames = new System.Text.StringBuilder();
            tableNames.Append(vmTables[0].Table.Name);
            for (int index = 1; index < vmTables.Count; index++)
            {
                tableNames.Append(", " + vmTables[index].Table.Name);
            }

            return tableNames.ToString();
        }
        /// <summary>
        /// The same join for plain strings; a null or empty list yields an empty string, and ["a",
        /// "b", "c"] gives "a, b, c".
        /// </summary>
        private string GetTableNamesForDisplay(List<string> names)
        {
            if (names == null || names.Count == 0)
            {
                return string.Empty;
            }

            System.Text.StringBuilder tableNames = new System.Text.StringBuilder();
            tableNames.Append(names[0]);
            for (int index = 1; index < names.Count; index++)
            {
                tableNames.Append(", " + names[index]);
            }

            return tableNames.ToString();
        }

        /// <summary>
        /// Returns only the file-name part of a path, e.g. "C:\data\sales.csv" gives "sales.csv"; a
        /// null or empty input gives an empty string.
        /// </summary>
        private string GetFileName(string filename)
        {
            if (string.IsNullOrEmpty(filename))
            {
                return string.Empty;
            }

            System.IO.FileInfo fileInfo = new System.IO.FileInfo(filename);
            return fileInfo.Name;
        }

        /// <summary>
        /// Updates the vmDatabase by changing all/part/none of the inner vmtables (due to Table-not-exist in new database)
        /// </summary>
        private Result UpdateTablesForFileProvider(IDatabase newDatabase, string newFilename, vmDatabase newVmDatabase, string password)
        {
            List<ITableSchema> allTables;
            Dictionary<string, ITableSchema> nameToSchemeMapper; // this maps table name trimmed and in lower case to ITableScheme
            Dictionary<vmTable, ITableSchema> mappedTablesToSchemaMapper; // this maps exist tables in the new database
            List<vmTable> unmappedTables; // tables that do not exits in new database
            TablesState state;

            try
            {
                // The new file's tables are read afresh, so the names are compared against what
                // the file holds now.
                allTables = newDatabase.GetAllTables(false, false);
                nameToSchemeMapper = GetTableNameTrimmedAndLoweredToTableSchemaMapper(allTables);
                mappedTablesToSchemaMapper = GetMappedTables(nameToSchemeMapper);
                // The mapped and unmapped sets use the same name normalization, and the unmapped
                // check uses exactly the dictionary's keys, so each current table falls into
                // exactly one of the two.
                unmappedTables = GetUnmappedTables(new List<String>(nameToSchemeMapper.Keys));

                // A CSV file exposes its data as a single table, so the name match is discarded
                // and every current table is paired with the first schema instead; the state then
                // comes out AllPresent whenever Tables is non-empty.
                if (IsCsvProvider(newDatabase.ProviderName))
                {
                    mappedTablesToSchemaMapper.Clear();
                    unmappedTables.Clear();

                    foreach (var table in Tables)
                    {
                        mappedTablesToSchemaMapper.Add(table, allTables[0]);
                    }
                }

                // The state comes from the sizes of the two sets, and the filename overload of
                // UpdateTablesByState is used so that the messages use file wording.
                state = GetTablesState(mappedTablesToSchemaMapper, unmappedTables);
                return UpdateTablesByState(newDatabase, newFilename, newVmDatabase, state, mappedTablesToSchemaMapper, unmappedTables, password);
            }
            // Handle exceptions
            catch (Prism.Libraries.QuestionComposition.Databases.Exceptions.AuthenticationException authenticationException)
            {
                // These handlers mirror those in GetOpenedFileConnection but use the database-file
                // titles; each one returns Result.Fail, so the caller stops without rearranging
                // the list.
                MessageCustomBoxArgs authenticationExceptionArgs = new MessageCustomBoxArgs(Resources.Localized.CloudConnectivity.Message_Database_File_Exceptions_Authentication_Title, authenticationException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(authenticationExceptionArgs));
                return Result.Fail;
            }
            catch (Prism.Libraries.QuestionComposition.Databases.Exceptions.MissingDatabaseException missingDatabaseException)
            {
                MessageCustomBoxArgs missingDatabaseExceptionArgs = new MessageCustomBoxArgs(Resources.Localized.CloudConnectivity.Message_Database_File_Exceptions_MissingDatabase_Title, missingDatabaseException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(missingDatabaseExceptionArgs));
                return Result.Fail;
            }
            catch (Prism.Libraries.QuestionComposition.Databases.Exceptions.MissingServerException missingServerException)
            {
                MessageCustomBoxArgs missingServerExceptionArgs = new MessageCustomBoxArgs(Resources.Localized.CloudConnectivity.Message_Database_File_Exceptions_MissingServer_Title, missingServerException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(missingServerExceptionArgs));
                return Result.Fail;
            }
            catch (Prism.Libraries.QuestionComposition.Databases.Exceptions.NetworkException networkException)
            {
                MessageCustomBoxArgs networkExceptionArgs = new MessageCustomBoxArgs(Resources.Localized.CloudConnectivity.Message_Database_File_Exceptions_Network_Title, networkException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(networkExceptionArgs));
                return Result.Fail;
            }
            catch (Prism.Libraries.QuestionComposition.Databases.Exceptions.DatabaseException databaseException)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(databaseException, true, ObjectID + ".UpdateTablesForFileProvider"));
                MessageCustomBoxArgs databaseExceptionArgs = new MessageCustomBoxArgs(Resources.Localized.CloudConnectivity.Message_Database_File_Exceptions_DatabaseGeneral_Title, databaseException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(databaseExceptionArgs));
                return Result.Fail;
            }
            catch (Exception exception)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(exception, true, ObjectID + ".UpdateTablesForFileProvider"));
                MessageCustomBoxArgs exceptionArgs = new MessageCustomBoxArgs(Resources.Localized.CloudConnectivity.Message_Database_File_Exceptions_Unknown_Title, exception.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(exceptionArgs));
                return Result.Fail;
            }
        }

        /// <summary>
        /// Server counterpart of UpdateTablesForFileProvider: the mapping is the same but has no
        /// CSV override, the error titles are the server variants, and the server object is passed
        /// on instead of a filename.
        /// </summary>
        private Result UpdateTablesForServerProvider(IDatabaseServer newDatabaseServer, IDatabase newDatabase, vmDatabase newVmDatabase, string password)
        {
            List<ITableSchema> allTables;
            Dictionary<string, ITableSchema> nameToSchemeMapper; // this maps table name trimmed and in lower case to ITableScheme
            Dictionary<vmTable, ITableSchema> mappedTablesToSchemaMapper; // this maps exist tables in the new database
            List<vmTable> unmappedTables; // tables that do not exits in new database
            TablesState state;

            try
            {
                allTables = newDatabase.GetAllTables(false, false);
                nameToSchemeMapper = GetTableNameTrimmedAndLoweredToTableSchemaMapper(allTables);
                mappedTablesToSchemaMapper = GetMappedTables(nameToSchemeMapper);
                unmappedTables = GetUnmappedTables(new List<String>(nameToSchemeMapper.Keys));
                state = GetTablesState(mappedTablesToSchemaMapper, unmappedTables);

                // Selects the server overload, which passes a null filename; downstream this null
                // is what selects the database wording in the missing-tables messages.
                return UpdateTablesByState(newDatabase, newDatabaseServer, newVmDatabase, state, mappedTablesToSchemaMapper, unmappedTables, password);
            }
            // Handle exceptions
            catch (Prism.Libraries.QuestionComposition.Databases.Exceptions.AuthenticationException authenticationException)
            {
                MessageCustomBoxArgs authenticationExceptionArgs = new MessageCustomBoxArgs(Resources.Localized.CloudConnectivity.Message_Database_Server_Exceptions_Authentication_Title, authenticationException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(authenticationExceptionArgs));
                return Result.Fail;
            }
            catch (Prism.Libraries.QuestionComposition.Databases.Exceptions.MissingDatabaseException missingDatabaseException)
            {
                MessageCustomBoxArgs missingDatabaseExceptionArgs = new MessageCustomBoxArgs(Resources.Localized.CloudConnectivity.Message_Database_Server_Exceptions_MissingDatabase_Title, missingDatabaseException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(missingDatabaseExceptionArgs));
                return Result.Fail;
            }
            catch (Prism.Libraries.QuestionComposition.Databases.Exceptions.MissingServerException missingServerException)
            {
                MessageCustomBoxArgs missingServerExceptionArgs = new MessageCustomBoxArgs(Resources.Localized.CloudConnectivity.Message_Database_Server_Exceptions_MissingServer_Title, missingServerException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(missingServerExceptionArgs));
                return Result.Fail;
            }
            catch (Prism.Libraries.QuestionComposition.Databases.Exceptions.NetworkException networkException)
            {
                MessageCustomBoxArgs networkExceptionArgs = new MessageCustomBoxArgs(Resources.Localized.CloudConnectivity.Message_Database_Server_Exceptions_Network_Title, networkException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(networkExceptionArgs));
                return Result.Fail;
            }
            catch (Prism.Libraries.QuestionComposition.Databases.Exceptions.DatabaseException databaseException)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(databaseException, true, ObjectID + ".UpdateTablesForServerProvider"));
                MessageCustomBoxArgs databaseExceptionArgs = new MessageCustomBoxArgs(Resources.Localized.CloudConnectivity.Message_Database_Server_Exceptions_DatabaseGeneral_Title, databaseException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(databaseExceptionArgs));
                return Result.Fail;
            }
            catch (Exception exception)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(exception, true, ObjectID + ".UpdateTablesForServerProvider"));
                MessageCustomBoxArgs exceptionArgs = new MessageCustomBoxArgs(Resources.Localized.CloudConnectivity.Message_Database_Server_Exceptions_Unknown_Title, exception.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(exceptionArgs));
                return Result.Fail;
            }
        }

        /// <summary>
        /// Keys are trimmed and lower-cased, so " Orders " and "ORDERS" both become "orders". On a
        /// collision the first schema in the list is kept and later ones are skipped, so the add
        /// never throws on a duplicate key.
        /// </summary>
        private Dictionary<string, ITableSchema> GetTableNameTrimmedAndLoweredToTableSchemaMapper(List<ITableSchema> tableSchemas)
        {
            Dictionary<string, ITableSchema> nameToSchemaMapper = new Dictionary<string, ITableSchema>();
            string schemaName;
            foreach (var tableSchema in tableSchemas)
            {
                // ToLower uses the current culture; the current tables are normalized the same way
                // in GetMappedTables and GetUnmappedTables, so both sides match under the same
                // rules.
                schemaName = tableSchema.TableName.Trim().ToLower();
                if (!nameToSchemaMapper.ContainsKey(schemaName))
                {
                    nameToSchemaMapper.Add(schemaName, tableSchema);
                }
            }

            return nameToSchemaMapper;
        }

        /// <summary>
        /// Pairs each current table with the new schema whose normalized name equals the table's
        /// normalized OriginalName. Tables with no match are left out here and are collected by
        /// GetUnmappedTables instead.
        /// </summary>
        private Dictionary<vmTable, ITableSchema> GetMappedTables(Dictionary<string, ITableSchema> nameToSchemaMapper)
        {
            Dictionary<vmTable, ITableSchema> tablesToSchemaMapper = new Dictionary<vmTable, ITableSchema>();

            string tableName;
            foreach (var table in Tables)
            {
                // The match uses OriginalName, the source-side name, rather than Name, which is
                // the one shown in the messages.
                tableName = table.Table.OriginalName.Trim().ToLower();
                // In excel we can select the table name as ABC$
                // so if the current table contains $ then we cut it from there.
                if (table.ConnectionProperties is ExcelConnectionProperties && tableName.Contains("$"))
                {
                    // Only the part before the first '$' is kept, so "sheet1$" gives "sheet1", and
                    // "a$b$" gives "a".
                    tableName = tableName.Remove(tableName.IndexOf('$'));
                }
                if (nameToSchemaMapper.ContainsKey(tableName))
                {
                    tablesToSchemaMapper.Add(table, nameToSchemaMapper[tableName]); // this is a table in the new database
                }
            }

            return tablesToSchemaMapper;
        }

        /// <summary>
        /// The complement of GetMappedTables: every current table whose normalized name is not
        /// among the new database's keys. It applies the same trimming, lower-casing and Excel '$'
        /// cut.
        /// </summary>
        private List<vmTable> GetUnmappedTables(List<string> newTableNames)
        {
            List<vmTable> unmappedTables = new List<vmTable>();

            string tableName;
            foreach (var table in Tables)
            {
                tableName = table.Table.OriginalName.Trim().ToLower();
                // In excel we can select the table name as ABC$
                // so if the current table contains $ then we cut it from there.
                if (table.ConnectionProperties is ExcelConnectionProperties && tableName.Contains("$"))
                {
                    tableName = tableName.Remove(tableName.IndexOf('$'));
                }
                // A linear search of the key list, so the cost grows with the number of current
                // tables times the number of new tables.
                if (!newTableNames.Contains(tableName))
                {
                    unmappedTables.Add(table);
                }
            }

            return unmappedTables;

        }

        /// <summary>
        /// Tells the user that none of the current tables exist in the new source and always
        /// returns Fail. The file or database wording follows isFileProvider, which the caller
        /// derives from whether a filename was supplied.
        /// </summary>
        private Result HandleAllTablesMissing(bool isFileProvider)
        {
            string title = isFileProvider ? Resources.Localized.CloudConnectivity.Message_Database_File_TableHandling_AllTablesMissing_Title : Resources.Localized.CloudConnectivity.Message_Database_Database_TableHandling_AllTablesMissing_Title;
            string body = isFileProvider ? Resources.Localized.CloudConnectivity.Message_Database_File_TableHandling_AllTablesMissing_Body : Resources.Localized.CloudConnectivity.Message_Database_Database_TableHandling_AllTablesMissing_Body;

            // notification
            MessageCustomBoxArgs args = new MessageCustomBoxArgs(title, body, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
            // The waiting state is released first so that the modal box is not shown while it is
            // still held.
            Environment.WaitingHandler.ReleaseWaiting();
            Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(args));

            return Result.Fail;
        }

        /// <summary>
        /// Adapter that turns the mapping's keys into a list; the schemas themselves are not used
        /// further down this path.
        /// </summary>
        private Result HandlePartTablesMissing(Dictionary<vmTable, ITableSchema> mappedTablesMapper, List<vmTable> unmappedTables, IDatabase newDatabase, vmDatabase newVmDatabase, IDatabaseServer newDatabaseServer, string newFilename, string password)
        {
            return HandlePartTablesMissing(new List<vmTable>(mappedTablesMapper.Keys), unmappedTables, newDatabase, newVmDatabase, newDatabaseServer, newFilename, password);
        }
        /// <summary>
        /// Lists the missing tables and lets the user either continue with the tables that do exist
        /// or cancel. The wording switches to the file variant when newFilename is non-empty.
        /// </summary>
        private Result HandlePartTablesMissing(List<vmTable> mappedTables, List<vmTable> unmappedTables, IDatabase newDatabase, vmDatabase newVmDatabase, IDatabaseServer newDatabaseServer, string newFilename, string password)
        {
            // Two custom buttons whose object identity is what the result check below compares;
            // the boolean flags are passed through to ButtonWrapper as given.
            ButtonWrapper continueButton = new ButtonWrapper("btnContinue", Resources.Localized.CloudConnectivity.btn_IgnoreMissingTables_Caption, Resources.Localized.CloudConnectivity.btn_IgnoreMissingTables_Tooltip, true, true, true, false, true);
            ButtonWrapper cancelButton = new ButtonWrapper("btnCancel", Resources.Localized.CloudConnectivity.btn_MissingTables_Cancel_Caption, Resources.Localized.CloudConnectivity.btn_MissingTables_Cancel_Tooltip, true, true, true, true, false);

            string title = string.IsNullOrEmpty(newFilename) ? Resources.Localized.CloudConnectivity.Message_Database_Database_TableHandling_PartTablesMissing_Title : Resources.Localized.CloudConnectivity.Message_Database_File_TableHandling_PartTablesMissing_Title;
            string body = string.IsNullOrEmpty(newFilename) ? Resources.Localized.CloudConnectivity.Message_Database_Database_TableHandling_PartTablesMissing_Body : Resources.Localized.CloudConnectivity.Message_Database_File_TableHandling_PartTablesMissing_Body;
            // The body resource is a format string; the comma-joined names of the missing tables
            // fill its placeholder, e.g. "Orders, Customers".
            MessageCustomBoxArgs args = new MessageCustomBoxArgs(title, string.Format(body, GetTableNamesForDisplay(unmappedTables)), new ButtonsWrapper(new List<ButtonWrapper>() { continueButton, cancelButton }));
            Environment.WaitingHandler.ReleaseWaiting();
            Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(args));

            // check if cancel was clicked
            if (args.ResultButton == cancelButton)
            {
                return Result.Fail;
            }

            // Any result other than the cancel button goes on with the mapped tables only, so the
            // unmapped tables are not passed to HandleTable.
            return HandleAllTables(mappedTables, newDatabase, newVmDatabase, newDatabaseServer, newFilename, password);
        }

        /// <summary>
        /// Adapter that turns the mapping's keys into a list for the list-based overload.
        /// </summary>
        private Result HandleAllTables(Dictionary<vmTable, ITableSchema> mappedTablesMapper, IDatabase newDatabase, vmDatabase newVmDatabase, IDatabaseServer newDatabaseServer, string newFilename, string password)
        {
            return HandleAllTables(new List<vmTable>(mappedTablesMapper.Keys), newDatabase, newVmDatabase, newDatabaseServer, newFilename, password);
        }
        /// <summary>
        /// Calls HandleTable for each table in order and stops at the first Fail. Tables handled
        /// before the failure are not undone here. An empty list returns Success.
        /// </summary>
        private Result HandleAllTables(List<vmTable> vmTables, IDatabase newDatabase, vmDatabase newVmDatabase, IDatabaseServer newDatabaseServer, string newFilename, string password)
        {
            foreach (var vmTable in vmTables)
            {
                if (HandleTable(vmTable, newDatabase, newVmDatabase, newDatabaseServer, newFilename, password) == Result.Fail)
                {
                    return Result.Fail;
                }
            }

            return Result.Success;
        }

        /// <summary>
        /// Decision table: mapped and unmapped tables both present gives PartMissing; only mapped
        /// gives AllPresent; only unmapped gives AllMissing; neither gives Empty. A null argument
        /// counts as an empty set.
        /// </summary>
        private TablesState GetTablesState(Dictionary<vmTable, ITableSchema> tableToNewSchemaMapper, List<vmTable> unmappedTables)
        {
            bool isMappedTablesExists = tableToNewSchemaMapper != null && tableToNewSchemaMapper.Count > 0;
            bool isUnmappedTablesExists = unmappedTables != null && unmappedTables.Count > 0;

            if (isMappedTablesExists)
            {
                if (isUnmappedTablesExists)
                {
                    return TablesState.PartMissing;
                }
            }
            if (isMappedTablesExists)
            {
                return TablesState.AllPresent;
            }
            // all tables are missing
            if (isUnmappedTablesExists)
            {
                return TablesState.AllMissing;
            }

            // There is no tables at all
            return TablesState.Empty;
        }

        /// <summary>
        /// The four outcomes of matching the current tables against a new source;
        /// UpdateTablesByState switches on them.
        /// </summary>
        private enum TablesState
        {
            Empty,
            AllPresent,
            PartMissing,
            AllMissing
        }

        /// <summary>
        /// The single dispatcher behind both overloads. Only newFilename tells the file wording
        /// from the database wording, while newDatabaseServer is simply passed on to table
        /// handling.
        /// </summary>
        private Result UpdateTablesByState(IDatabase newDatabase, string newFilename, IDatabaseServer newDatabaseServer, vmDatabase newVmDatbase, TablesState state, Dictionary<vmTable, ITableSchema> mappedTablesMapper, List<vmTable> unmappedTables, string password)
        {
            switch (state)
            {
                // With no current tables there is nothing to move, so the change fails without any
                // message.
                case TablesState.Empty: { return Result.Fail; }
                // Treats a non-empty filename as a file source, which selects the file wording of
                // the all-missing message.
                case TablesState.AllMissing: { return HandleAllTablesMissing(!string.IsNullOrEmpty(newFilename)); }
                case TablesState.PartMissing: { return HandlePartTablesMissing(mappedTablesMapper, unmappedTables, newDatabase, newVmDatbase, newDatabaseServer, newFilename, password); }
                case TablesState.AllPresent: { return HandleAllTables(mappedTablesMapper, newDatabase, newVmDatbase, newDatabaseServer, newFilename, password); }
                default:
                    {
                        return Result.Fail;
                    }
            }
        }

        /// <summary>
        /// File-path overload; it supplies a null server.
        /// </summary>
        private Result UpdateTablesByState(IDatabase newDatabase, string newFilename, vmDatabase newVmDatbase, TablesState state, Dictionary<vmTable, ITableSchema> mappedTablesMapper, List<vmTable> unmappedTables, string password)
        {
            return UpdateTablesByState(newDatabase, newFilename, null, newVmDatbase, state, mappedTablesMapper, unmappedTables, password);
        }
        /// <summary>
        /// Server-path overload; it supplies a null filename, which is how the server path later
        /// gets the database wording.
        /// </summary>
        private Result UpdateTablesByState(IDatabase newDatabase, IDatabaseServer newDatabaseServer, vmDatabase newVmDatbase, TablesState state, Dictionary<vmTable, ITableSchema> mappedTablesMapper, List<vmTable> unmappedTables, string password)
        {
            return UpdateTablesByState(newDatabase, null, newDatabaseServer, newVmDatbase, state, mappedTablesMapper, unmappedTables, password);
        }

        /// <summary>
        /// Looks up the node for the given properties in ParentRoot. When none is returned it
        /// builds a new one that is not yet added to ParentRoot.Databases;
        /// UpdateCurrentAndNewDatabase adds it later, and only if it has tables.
        /// </summary>
        public vmDatabase GenerateOrGetDatabase(ConnectionProperties cp)
        {
            // Get ref to existing database
            vmDatabase db = ParentRoot.GetDatabase(cp);
            // If it does not exitst
            if (db == null)
            {
                // create new database
                db = new vmDatabase(Environment, cp, ParentRoot);
            }

            return db;
        }

        /// <summary>
        /// Rearranges the root list after a successful change. If the target is not yet listed, it
        /// is inserted right after this node, e.g. with [A, B(this), C] and a new node D, D goes in
        /// at index 2 to give [A, B, D, C]. If B then has no tables left, it is removed, giving [A,
        /// D, C].
        /// </summary>
        private Result UpdateCurrentAndNewDatabase(vmDatabase newVmDatbse)
        {
            // Check if new database is in the databases
            bool isContains = ParentRoot.Databases.Contains(newVmDatbse);
            // This default index only matters for a node that is already listed, and such a node
            // is never inserted, so in practice the index computed from this node's position is
            // the one used.
            int lastDbInListIndex = ParentRoot.Databases.Count;
            if (!isContains)
            {
                // get index of database
                lastDbInListIndex = ParentRoot.Databases.IndexOf(this) + 1;
            }

            // add new database to where it should be if it is new
            if (newVmDatbse != null && newVmDatbse.Tables != null && newVmDatbse.Tables.Count > 0 && !ParentRoot.Databases.Contains(newVmDatbse))
            {
                // A target with no tables is never added, so a change that moved nothing leaves
                // the root list without an empty new entry.
                ParentRoot.Databases.Insert(lastDbInListIndex, newVmDatbse);
            }

            // remove current if it is empty
            if (Tables == null || Tables.Count == 0)
            {
                // Checked after the insert, so the target already sits next to this node's old
                // position when this node is dropped.
                ParentRoot.Databases.Remove(this);
            }

            return Result.Success;
        }

        private Result CheckPrerequisites(IDatabase database)
        {
            return Result.Success;
        }

        #endregion

        #region Construction
        /// <summary>
        /// Requires an environment, a root and connection properties, throwing a
        /// PrismNullArgumentException for each one that is null. The node keeps its own Clone of
        /// the properties and starts with an empty Tables collection.
        /// </summary>
        internal vmDatabase(AbacusEnvironment environment, ConnectionProperties c, vmRoot root)
            : base(environment)
        {
            PrismNullArgumentException.VerifyNotNull(environment, "environment");
            PrismNullArgumentException.VerifyNotNull(root, "root");
            PrismNullArgumentException.VerifyNotNull(c, "connectionProperties");

            Environment = environment;
            ParentRoot = root;
            // Holding the result of Clone rather than the passed instance means that later edits
            // to the caller's properties object do not reach this node.
            ConnectionProperties = (ConnectionProperties)c.Clone();
            Tables = new BindableCollection<vmTable>();
        }
        #endregion

        #region Properties
        /// <summary>
        /// The root that owns the Databases list this node inserts into and removes itself from; it
        /// is also used to find an existing node for a given set of properties.
        /// </summary>
        public vmRoot ParentRoot { get; private set; }

        public BindableCollection<vmTable> Tables
        {
            get
            {
                return _tables;
            }

            private set
            {
                // Goes through UpdateOnChangeAndRaise, so assigning a new collection raises the
                // "Tables" change for bindings.
                UpdateOnChangeAndRaise(ref _tables, value, "Tables");
            }
        }

        public AbacusEnvironment Environment { get; private set; }

        public ConnectionProperties ConnectionProperties { get; private set; }

        /// <summary>
        /// Provider name of the current properties, or an empty string when there are none, so the
        /// string-based Is* checks below return false rather than reading a missing object.
        /// </summary>
        public string Provider
        {
            get
            {
                if (ConnectionProperties != null)
                {
                    return ConnectionProperties.Provider;
                }

                return string.Empty;
            }
        }
        #endregion

        #region Test Properties

        /// <summary>
        /// The type checks on the properties drive ChangeDatabase and ToString, while the string
        /// checks on Provider pick the file dialog filter and the database class to open.
        /// </summary>
        public bool IsFileProvider
        {
            get
            {
                return ConnectionProperties is IFileConnectionProperties;
            }
        }

        /// <summary>
        /// Both Google property types select the Google connect view in ChangeDatabase.
        /// </summary>
        public bool IsGoogleProvider
        {
            get
            {
                return ConnectionProperties is GAnalyticsConnectionProperties ||
                    ConnectionProperties is AdwordsConnectionProperties;
            }
        }

        public bool IsOdbcProvider
        {
            get
            {
                return ConnectionProperties is OdbcConnectionProperties;
            }
        }

        /// <summary>
        /// Used by ToString to show "server\database" for any properties that implement the
        /// database interface and are not ODBC.
        /// </summary>
        public bool IsDatabaseProvider
        {
            get
            {
                return ConnectionProperties is IDatabaseConnectionProperties;
            }
        }

        /// <summary>
        /// Constant true, so ChangeProviderCommand can always execute.
        /// </summary>
        public bool IsChangeProviderSupported
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Matches the provider name "Excel" regardless of case; GetOpenFileDialogFilter returns
        /// the Excel filter only for this case.
        /// </summary>
        public bool IsExcel2003 { get { return Provider.Equals("Excel", StringComparison.InvariantCultureIgnoreCase); } }

        /// <summary>
        /// True for either Excel provider name; GetOpenedFileConnection opens both kinds with
        /// Excel2003Database.
        /// </summary>
        public bool IsExcel { get { return IsExcel2003 || IsExcel2007; } }

        public bool IsExcel2003Provider(string provider)
        {
            return provider.Equals("Excel", StringComparison.InvariantCultureIgnoreCase);
        }
        public bool IsExcel2007 { get { return Provider.Equals("Microsoft Excel 2007", StringComparison.InvariantCultureIgnoreCase); } }

        public bool IsExcel2007Provider(string provider)
        {
            return provider.Equals("Microsoft Excel 2007", StringComparison.InvariantCultureIgnoreCase);
        }

        public bool IsAccess { get { return Provider.Equals("Access2007", StringComparison.InvariantCultureIgnoreCase); } }

        public bool IsAccessProvider(string provider)
        {
            return provider.Equals("Access2007", StringComparison.InvariantCultureIgnoreCase);
        }
        public bool IsCsv { get { return Provider.Equals("CSV", StringComparison.InvariantCultureIgnoreCase); } }

        /// <summary>
        /// This method compares ordinally while IsCsv compares with the invariant culture; both
        /// ignore case, so "csv" and "CSV" match either way.
        /// </summary>
        public bool IsCsvProvider(string providerName)
        {
            return providerName.Equals("CSV", StringComparison.OrdinalIgnoreCase);
        }
        public bool IsAbacus { get { return Provider.Equals("Abacus", StringComparison.InvariantCultureIgnoreCase); } }
        public bool IsAmazonCloudFront { get { return Provider.Equals("AmazonCloudFront", StringComparison.InvariantCultureIgnoreCase); } }
        public bool IsAmazonS3 { get { return Provider.Equals("AmazonS3", StringComparison.InvariantCultureIgnoreCase); } }
        public bool IsOlap2000 { get { return Provider.Equals("MSOlap8", StringComparison.InvariantCultureIgnoreCase); } }
        public bool IsOlap2005 { get { return Provider.Equals("MSOlap9", StringComparison.InvariantCultureIgnoreCase); } }
        public bool IsGoogleSpreadsheets { get { return Provider.Equals("Google Spreadsheets", StringComparison.InvariantCultureIgnoreCase); } }
        public bool IsMySql { get { return Provider.Equals("MySql", StringComparison.InvariantCultureIgnoreCase); } }
        public bool IsOracle { get { return Provider.Equals("Oracle", StringComparison.InvariantCultureIgnoreCase); } }
        public bool IsSqLite { get { return Provider.Equals("SQLite", StringComparison.InvariantCultureIgnoreCase); } }
        public bool IsSql2000 { get { return Provider.Equals("sql", StringComparison.InvariantCultureIgnoreCase); } }
        public bool IsSql2005 { get { return Provider.Equals("sql2005", StringComparison.InvariantCultureIgnoreCase); } }
        public bool IsZohoCrm { get { return Provider.Equals("ZohoCRM", StringComparison.InvariantCultureIgnoreCase); } }
        public bool IsODBC { get { return Provider.Equals("ODBC", StringComparison.OrdinalIgnoreCase); } }
        public bool IsOleDb { get { return Provider.Equals("OleDb", StringComparison.OrdinalIgnoreCase); } }
        /// <summary>
        /// True for the provider name "Hive", the same identifier that ChangeProvider offers to the
        /// wizard.
        /// </summary>
        public bool IsHydra { get { return Provider.Equals("Hive", StringComparison.OrdinalIgnoreCase); } }

        /// <summary>
        /// One check covers three provider names, e.g. "RedShift" also counts as PostgreSQL here.
        /// </summary>
        public bool IsPOSTGRESQL
        {
            get
            {
                return Provider.Equals("PostgreSQL", StringComparison.OrdinalIgnoreCase) ||
                    Provider.Equals("RedShift", StringComparison.OrdinalIgnoreCase) ||
                    Provider.Equals("HerokuPostgres", StringComparison.OrdinalIgnoreCase);
            }
        }
        /// <summary>
        /// True for the ODBC or OleDb provider names, the providers that are described by a
        /// connection string.
        /// </summary>
        public bool IsConnectionStringProvider
        {
            get
            {
                return IsODBC || IsOleDb;
            }
        }

        #endregion

        #region Methods
        /// <summary>
        /// Only empties Tables; database connections are opened and closed inside each change
        /// command, not held by this object.
        /// </summary>
        public void Dispose()
        {
            Tables.Clear();
        }


        /// <summary>
        /// Adds a table and makes this node its Parent; a null table is ignored, and a null
        /// collection is replaced with a new one first.
        /// </summary>
        public void Attach(vmTable table)
        {
            if (table == null)
                return;

            if (Tables == null)
            {
                Tables = new BindableCollection<vmTable>();
            }
            Tables.Add(table);
            // Parent is set after the add, so the table points back to the node whose collection
            // now holds it.
            table.Parent = this;
            RaisePropertyChanged("Tables");
        }

        /// <summary>
        /// Removes a table only if this node holds it; otherwise it returns without raising any
        /// events.
        /// </summary>
        public void Detach(vmTable table)
        {
            if (table == null || Tables == null || !Tables.Contains(table))
                return;

            Tables.Remove(table);
            RaisePropertyChanged("Tables");
            // Invalidating the command requery makes WPF re-run the CanExecute checks, since the
            // set of tables has changed.
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Detaches the table and, if asked, removes this node from ParentRoot.Databases once no
        /// tables remain. The property change and requery below are raised even when the table was
        /// not held.
        /// </summary>
        public void Detach(vmTable table, bool isRemoveFromParentWhenEmpty)
        {
            Detach(table);
            if (isRemoveFromParentWhenEmpty)
            {
                if (Tables == null || Tables.Count < 1)
                {
                    ParentRoot.Databases.Remove(this);
                }
            }

            RaisePropertyChanged("Tables");
            CommandManager.InvalidateRequerySuggested();
        }

        /// <summary>
        /// Display text for the node: a file source shows its path, ODBC shows the connection
        /// string as given by ConnectionStringHandler, and other database sources show server and
        /// database. Anything else yields an empty string.
        /// </summary>
        public override string ToString()
        {
            if (IsFileProvider)
            {
                return ((IFileConnectionProperties)ConnectionProperties).Path;
            }

            // ODBC is tested before the generic database case, so ODBC properties, if they also
            // implement that interface, still show their connection string.
            if (IsOdbcProvider)
            {
                return ConnectionStringHandler.GetConnectionStringForDisplay(((OdbcConnectionProperties)(ConnectionProperties)).ConnectionString);
            }

            if (IsDatabaseProvider)
            {
                var cp = ((IDatabaseConnectionProperties)ConnectionProperties);
                // Joins server and database with a backslash, e.g. Server "srv01" and Database
                // "Sales" give "srv01\Sales".
                return cp.Server + "\\" + cp.Database;
            }

            return string.Empty;
        }
        #endregion

        #region Commands

        /// <summary>
        /// Built on first access with no CanExecute predicate and bound to ChangeDatabase through
        /// ChangeDatabaseCommand_Execute; its return value is the target node or null.
        /// </summary>
        public GenericCommand ChangeDatabaseCommand
        {
            get
            {
                if (_changeDatabaseCommand == null)
                {
                    _changeDatabaseCommand = new GenericCommand(new GenericArgReturnCallback<object, object>(ChangeDatabaseCommand_Execute), null);
                }

                return _changeDatabaseCommand;
            }
        }

        object ChangeDatabaseCommand_Execute(object parameter)
        {
            return ChangeDatabase(parameter);
        }
        /// <summary>
        /// Built on first access; its CanExecute predicate reads IsChangeProviderSupported, and its
        /// execute callback runs ChangeProvider.
        /// </summary>
        public GenericCommand ChangeProviderCommand
        {
            get
            {
                if (_changeProviderCommand == null)
                {
                    _changeProviderCommand = new GenericCommand(new GenericArgReturnCallback<object, object>(ChangeProviderCommand_Execute), new Predicate<object>(ChangeProviderCommand_CanExecute));
                }

                return _changeProviderCommand;
            }
        }

        object ChangeProviderCommand_Execute(object parameter)
        {
            return ChangeProvider(parameter);
        }

        /// <summary>
        /// The sender argument is ignored; the answer depends only on IsChangeProviderSupported.
        /// </summary>
        bool ChangeProviderCommand_CanExecute(object sender)
        {
            return IsChangeProviderSupported;
        }

        #endregion
    }
}
