/*
 * View model for one model Table in the cloud-connectivity UI. It exposes the table's connection
 * details and a set of provider flags, and offers commands to change the table, change its
 * provider and refresh its metadata. The Table's ConnectionProperties drive every derived string
 * and every Is* flag, and those flags decide which connection path and which wizard view a change
 * uses. A change opens an IDatabase, shows a modal wizard that fills a MasterWizardData, turns
 * that data into an InfosourceInfo in GetISI and applies it with Table.Update. Long steps are
 * bracketed by WaitingHandler.SetWaiting and ReleaseWaiting, and failures inside the guarded
 * blocks become a modal message box and a null result rather than an exception.
 */
namespace LanveRel.Abacus.UI.CloudConnectivity
{
    #region NameSpce
    
    using LanveRel.InformationSourceManager.Abacus.Model;
    using LanveRel.InformationSourceWizard;
    using LanveRel.InformationSourceWizard.Views.Database;
    using LanveRel.InformationSourceWizard.Views.CSV;
    using LanveRel.InformationSourceWizard.Views.Excel;
    using LanveRel.InformationSourceWizard.Views.Handlers;
    using LanveRel.InformationSourceWizard.Views.NewConnection;
    using Prism.Libraries.QuestionComposition.Databases;
    using Prism.Libraries.QuestionComposition.Databases.Exceptions;
    using Prism.Libraries.QuestionComposition.Databases.Odbc;
    using Prism.Libraries.QuestionComposition.Databases.Oledb;
    using Prism.Libraries.QuestionComposition.Metadata;
    using Prism.Libraries.QuestionComposition.UalClient;
    using Prism.Runtime.Base.Exceptions;
    using Prism.Runtime.Base.ObjectModel;
    using Prism.Runtime.Base.Online;
    using Prism.Dravovex.Windows.Messaging;
    using System;
    using System.Collections.Generic;
    using System.ServiceModel;
    using ConnectionProperties = Prism.Libraries.QuestionComposition.Databases.ConnectionProperties;
    using Table = LanveRel.InformationSourceManager.Abacus.Model.Table;

    #endregion


    /// <summary>
    /// Bindable wrapper around a single Table. Parent is the vmDatabase it is listed under, and
    /// ChangeProvider can move it to a different one.
    /// </summary>
    public class vmTable : BindableObject
    {
        /// <summary>
        /// Prefix for the context strings sent to ErrorReporting, giving for example
        /// "vmTable.RefreshMetadata".
        /// </summary>
        public const string ObjectID = "vmTable";

        #region Constructors

        /// <summary>
        /// The constructor rejects a null table or environment but does not check parent.
        /// ChangeProvider later reads Parent and its ParentRoot, so a parent must be set before
        /// that command runs.
        /// </summary>
        internal vmTable(AbacusEnvironment environment, Table table, vmDatabase parent) :
            base(environment)
        {
            PrismNullArgumentException.VerifyNotNull(table, "table");
            PrismNullArgumentException.VerifyNotNull(environment, "environment");
            Table = table;
            Environment = environment;
            Parent = parent;
        }

        #endregion

        #region Accessors

        public AbacusEnvironment Environment { get; private set; }

        public Table Table { get; private set; }

        /// <summary>
        /// This has a public setter, unlike Environment and Table, so the owning database can be
        /// swapped after construction.
        /// </summary>
        public vmDatabase Parent { get; set; }

        /// <summary>
        /// Table is non-null after construction and has a private setter, so the null branch only
        /// guards the getter. The properties below use `is` tests, which are false for null, so
        /// null properties fall through to their empty-string results.
        /// </summary>
        public ConnectionProperties ConnectionProperties
        {
            get
            {
                if (Table == null)
                    return null;

                return Table.ConnectionProperties;
            }
        }

        /// <summary>
        /// Returns an empty string both for null properties and for properties that do not
        /// implement IConnectionStringConnectionProperties.
        /// </summary>
        public string ConnectionString
        {
            get
            {
                if (!(ConnectionProperties is IConnectionStringConnectionProperties))
                    return string.Empty;

                return (ConnectionProperties as IConnectionStringConnectionProperties).ConnectionString;
            }
        }

        /// <summary>
        /// Returns text only when the provider name is ODBC or OleDb and the properties object is
        /// one of the two matching types. The type test, not the name, picks the branch. For
        /// example, provider "ODBC" with an OleDbConnectionProperties object returns the OleDb
        /// SqlExpression.
        /// </summary>
        public string Sql
        {
            get
            {
                if ((!IsODBC && !IsOleDb) || ConnectionProperties == null || !(ConnectionProperties is OdbcConnectionProperties || ConnectionProperties is OleDbConnectionProperties))
                    return string.Empty;

                if (ConnectionProperties is OleDbConnectionProperties)
                    return (ConnectionProperties as OleDbConnectionProperties).SqlExpression;

                if (ConnectionProperties is OdbcConnectionProperties)
                    return (ConnectionProperties as OdbcConnectionProperties).SqlExpression;

                return null;
            }
        }

        /// <summary>
        /// Database-style properties are tested first, so an object implementing both interfaces
        /// yields Server here. A file source reports its Path as the server name.
        /// </summary>
        public string ServerName
        {
            get
            {
                if (ConnectionProperties is IDatabaseConnectionProperties)
                    return (ConnectionProperties as IDatabaseConnectionProperties).Server;

                if (ConnectionProperties is IFileConnectionProperties)
                    return (ConnectionProperties as IFileConnectionProperties).Path;

                return string.Empty;
            }
        }

        /// <summary>
        /// This uses the opposite order from ServerName. An object implementing both interfaces
        /// yields Path here, and a pure database source yields its Database name.
        /// </summary>
        public string FileName
        {
            get
            {
                if (ConnectionProperties is IFileConnectionProperties)
                    return (ConnectionProperties as IFileConnectionProperties).Path;

                if (ConnectionProperties is IDatabaseConnectionProperties)
                    return (ConnectionProperties as IDatabaseConnectionProperties).Database;

                return string.Empty;
            }
        }

        /// <summary>
        /// For ODBC and OleDb this returns the whole connection string, because those providers
        /// carry no separate database name. Other providers use the same file-first order as
        /// FileName.
        /// </summary>
        public string DatabaseName
        {
            get
            {
                if (ConnectionProperties == null)
                    return string.Empty;
                if (IsODBC || IsOleDb)
                    return ConnectionString;

                if (ConnectionProperties is IFileConnectionProperties)
                    return (ConnectionProperties as IFileConnectionProperties).Path;
                if (ConnectionProperties is IDatabaseConnectionProperties)
                    return (ConnectionProperties as IDatabaseConnectionProperties).Database;
                return string.Empty;
            }
        }

        #endregion

        #region Methods

        /// <summary>
        /// The display text is the table's Name, not OriginalName, which the file wizard receives.
        /// </summary>
        public override string ToString()
        {
            return Table.Name;
        }
        #endregion

        #region Commands

        #region ChangeTableCommand

        /// <summary>
        /// Created lazily on first read and then cached, so every binding gets the same command
        /// instance.
        /// </summary>
        private GenericCommand _changeTableCommand;

        public GenericCommand ChangeTableCommand
        {
            get
            {
                if (_changeTableCommand == null)
                {
                    // A null can-execute delegate is passed, so no enabling predicate is supplied
                    // for this command.
                    _changeTableCommand = new GenericCommand(n => ChangeTableCommand_Execute(n), null);
                }

                return _changeTableCommand;
            }
        }

        private object ChangeTableCommand_Execute(object parameter)
        {
            return ChangeTable(parameter);
        }

        #endregion

        #region RefreshMetadataCommand

        private GenericCommand _refreshMetadataCommand;

        public GenericCommand RefreshMetadataCommand
        {
            get
            {
                if (_refreshMetadataCommand == null)
                {
                    // Like ChangeTableCommand, this is built with no can-execute delegate and
                    // forwards the command parameter unchanged.
                    _refreshMetadataCommand = new GenericCommand(n => RefreshMetadataCommand_Execute(n), null);
                }

                return _refreshMetadataCommand;
            }
        }

        private object RefreshMetadataCommand_Execute(object parameter)
        {
            return RefreshMetadata(parameter);
        }

        #endregion

        #region ChangeProviderCommand

        private GenericCommand _changeProviderCommand;

        public GenericCommand ChangeProviderCommand
        {
            get
            {
                if (_changeProviderCommand == null)
                {
                    // Of the three commands, only this one gets a can-execute delegate.
                    _changeProviderCommand = new GenericCommand(n => ChangeProviderCommand_Execute(n), n => ChangeProviderCommand_CanExecute(n));
                }

                return _changeProviderCommand;
            }
        }

        private object ChangeProviderCommand_Execute(object parameter)
        {
            return ChangeProvider(parameter);
        }

        /// <summary>
        /// Returns true for every input, so the command is always enabled. ChangeProvider still
        /// calls InvalidateRequerySuggested so bound controls re-query their state.
        /// </summary>
        private bool ChangeProviderCommand_CanExecute(object sender)
        {
            return true;
        }
        #endregion

        #endregion

        #region ChangeTable methods

        /// <summary>
        /// Opens a connection for the current provider, hands it to the routing overload and closes
        /// it in finally, even when the wizard or update throws. GetOpenedConnection has already
        /// shown its own error dialog when it returns null, so this overload just returns null. A
        /// database that opened but reports not connected also yields null without any message.
        /// </summary>
        public object ChangeTable(object parameter)
        {
            IDatabase database = null;
            try
            {
                database = GetOpenedConnection();
                if (database == null)
                    return null;

                if (!database.IsConnected)
                    return null;

                // The parameter is passed along, but the two-argument overload does not use it
                // when routing.
                return ChangeTable(parameter, database);
            }
            finally
            {
                CloseConnection(database);
            }
        }

        /// <summary>
        /// File providers other than Access get the file wizard. Access counts as a file provider
        /// when the connection is opened, but it is edited in the server DatabaseView. For example,
        /// Access2007 makes IsFileProvider and IsAccess both true, so it reaches
        /// ChangeTableOnServer. The IsGoogleProvider names get their own path, and every other
        /// provider goes to the server path.
        /// </summary>
        public object ChangeTable(object parameter, IDatabase database)
        {
            if (IsFileProvider && !IsAccess)
            {
                return ChangeTableOnFile(database);
            }
            else if (IsGoogleProvider)
            {
                return ChangeTableOnGoogle(database);
            }
            else
            {
                return ChangeTableOnServer(database);
            }
        }

        /// <summary>
        /// Shows the new-connection wizard and, unless it is cancelled, rebuilds the table from the
        /// chosen provider. It then re-files this view model under the vmDatabase matching the new
        /// connection. It returns the new InfosourceInfo, or null on cancel or failure.
        /// </summary>
        public object ChangeProvider(object parameter)
        {
            // The three lists must exist before the names are added. They define which providers
            // the wizard offers, grouped as databases, files and business applications.
            MasterWizardData args = new MasterWizardData();
            args.MODE = MasterWizardData.MODES.NewConnection;
            args.Databases = new List<string>();
            args.Files = new List<string>();
            args.BusinessApplications = new List<string>();

            // These names must match the strings compared elsewhere. GetISI, for instance, treats
            // "Excel", "CSV" and "Access2007" as file providers in NewConnection mode, and treats
            // "ODBC" and "OleDb" as connection-string providers.
            args.Databases.Add("Oracle");
            args.Databases.Add("sql");
            args.Databases.Add("sql2005");
            args.Databases.Add("MySql");
            args.Databases.Add("Access2007");
            args.Databases.Add("QuickBooks");
            args.Databases.Add("PostgreSQL");
            args.Databases.Add("ODBC");
            args.Databases.Add("OleDb");
            args.Databases.Add("Hive");
            
            args.Files.Add("Excel");
            args.Files.Add("CSV");
            
            args.BusinessApplications.Add("GoogleAdwords");
            args.BusinessApplications.Add("GoogleAnalytics");
            args.BusinessApplications.Add("Google Spreadsheets");
            args.BusinessApplications.Add("QuickBase");
            args.BusinessApplications.Add("SalesForce");
            args.BusinessApplications.Add("Zendesk");
            
            // The wizard writes its outcome, provider and connection fields into args, which are
            // read after the modal closes.
            Environment.FrameManager.ShowFloatingModal(typeof(NewConnectionView), args);

            if (args.Result == MasterWizardData.RESULT.Cancel)
                return null;

            // The waiting state is set only after the user has finished with the wizard, and it is
            // released in finally on every exit from the try.
            Environment.WaitingHandler.SetWaiting(true, true, true);
            try
            {
                // args.MODE is still NewConnection here, so GetISI classifies the source from
                // args.Provider rather than from the table's old provider.
                var newInfoSource = GetISI(args);
                Table.Update(newInfoSource);
                // A clone of the updated properties, with any table name blanked, is passed to
                // GenerateOrGetDatabase. Table's own properties are not touched through this
                // variable.
                var newConnection = (ConnectionProperties)Table.ConnectionProperties.Clone();
                if (newConnection is ITableConnectionProperties)
                    (newConnection as ITableConnectionProperties).Table = string.Empty;
                var currentDatabase = Parent.GenerateOrGetDatabase(newConnection);
                // When the returned vmDatabase is the current Parent, the table stays where it is
                // and only the command state is refreshed.
                if (currentDatabase != Parent)
                {
                    // The old position and whether the target is new are both captured before
                    // Detach and Attach change the collections.
                    var indexBeforeChange = Parent.ParentRoot.Databases.IndexOf(Parent);
                    var databaseWasAdded = !Parent.ParentRoot.Databases.Contains(currentDatabase);
                    var oldDatabase = Parent;
                    Parent.Detach(this, true);
                    currentDatabase.Attach(this);

                    // If the old database is still listed after the move, the new one goes right
                    // after it. Otherwise it takes the old one's slot. Example: with [A,B,C] and
                    // Parent B at index 1, keeping B gives [A,B,D,C], and losing B gives [A,D,C].
                    var currentIndex = Parent.ParentRoot.Databases.Contains(oldDatabase) ? indexBeforeChange + 1 : indexBeforeChange;
                    // An existing target database is already in the list, so it is not inserted
                    // again.
                    if (databaseWasAdded)
                        currentDatabase.ParentRoot.Databases.Insert(currentIndex, currentDatabase);
                }
                // Asks WPF to re-evaluate command CanExecute states, since the provider and parent
                // may now differ.
                System.Windows.Input.CommandManager.InvalidateRequerySuggested();
                return newInfoSource;
            }
            catch (Exception e)
            {
                // Table is read at this point, so after a successful Table.Update, IsFileProvider
                // reflects the new provider when choosing the title.
                ErrorReporting.ReportException(new PrismExceptionWrap(e, true, ObjectID + ".ChangeTableOnServer"));
                var title = IsFileProvider ? LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_Unknown_Title : LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_Database_Exceptions_Update_Title;

                MessageCustomBoxArgs messageBoxArgs = new MessageCustomBoxArgs(title, e.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            finally
            {
                Environment.WaitingHandler.ReleaseWaiting();
            }
        }

        /// <summary>
        /// Gets an IDatabase for the current file-type properties, opens it and, for anything but
        /// CSV, loads the table list. Each known failure type maps to its own localized file title
        /// with the exception's message as the text. Only the final general branch also reports the
        /// exception to ErrorReporting. Every failure returns null.
        /// </summary>
        private IDatabase GetOpenedFileConnection()
        {
            Environment.WaitingHandler.SetWaiting(true, true, true);
            IDatabase database = null;
            try
            {
                database = DatabaseManager.GetDatabase(ConnectionProperties);

                database.OpenConnection();
                // CSV sources skip GetAllTables, so no table list is loaded for them here.
                if (!IsCSV)
                    database.GetAllTables(false, false);
                return database;

            }
            catch (AuthenticationException excptn)
            {
                // Each branch releases the waiting state before showing its dialog, so the message
                // is not shown under the waiting indicator.
                var messageBoxArgs = new MessageCustomBoxArgs(LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_Authentication_Title, excptn.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (MissingDatabaseException missingDatabaseException)
            {
                var messageBoxArgs = new MessageCustomBoxArgs(LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_MissingDatabase_Title, missingDatabaseException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (MissingServerException missingServerException)
            {
                var messageBoxArgs = new MessageCustomBoxArgs(LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_MissingServer_Title, missingServerException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (NetworkException networkException)
            {
                var messageBoxArgs = new MessageCustomBoxArgs(LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_Network_Title, networkException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (TimeoutException timeoutException)
            {
                var messageBoxArgs = new MessageCustomBoxArgs(LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_Timeout_Title, timeoutException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (EndpointNotFoundException endpointNotFoundException)
            {
                // EndpointNotFoundException derives from CommunicationException in
                // System.ServiceModel, so this clause must stay above the CommunicationException
                // one. C# rejects a catch clause that an earlier clause already covers.
                var messageBoxArgs = new MessageCustomBoxArgs(LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_EndpointNotFound_Title, endpointNotFoundException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (CommunicationException communicationException)
            {
                var messageBoxArgs = new MessageCustomBoxArgs(LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_Communication_Title, communicationException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (DatabaseException DatabaseException)
            {
                var messageBoxArgs = new MessageCustomBoxArgs(LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_DatabaseGeneral_Title, DatabaseException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (Exception e)
            {
                // Unclassified failures are reported to ErrorReporting as well as shown, unlike
                // the typed branches above.
                ErrorReporting.ReportException(new PrismExceptionWrap(e, true, ObjectID + ".GetOpenedFileConnection"));
                Environment.WaitingHandler.ReleaseWaiting();
                var messageBoxArgs = new MessageCustomBoxArgs(LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_Unknown_Title, e.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            finally
            {
                Environment.WaitingHandler.ReleaseWaiting();
            }

        }

        /// <summary>
        /// Server counterpart of GetOpenedFileConnection. It uses the database-specific titles,
        /// always loads the table list and runs CheckPrerequisites before opening.
        /// </summary>
        private IDatabase GetOpenedServerConnection()
        {
            Environment.WaitingHandler.SetWaiting(true, true, true);
            IDatabase database = null;
            try
            {
                database = DatabaseManager.GetDatabase(Table.ConnectionProperties);
                // CheckPrerequisites returns Success for every input, so this gate does not stop
                // the open as written.
                if (CheckPrerequisites(database) == Result.Fail)
                    return null;
                database.OpenConnection();
                database.GetAllTables(false, false);
                return database;
            }
            catch (AuthenticationException excptn)
            {
                Environment.WaitingHandler.ReleaseWaiting();
                var messageBoxArgs = new MessageCustomBoxArgs(LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_Database_Exceptions_Authentication_Title, excptn.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (MissingDatabaseException missingDatabaseException)
            {
                Environment.WaitingHandler.ReleaseWaiting();
                var messageBoxArgs = new MessageCustomBoxArgs(LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_Database_Exceptions_MissingDatabase_Title, missingDatabaseException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (MissingServerException missingServerException)
            {
                Environment.WaitingHandler.ReleaseWaiting();
                var messageBoxArgs = new MessageCustomBoxArgs(LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_Database_Exceptions_MissingServer_Title, missingServerException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (NetworkException networkException)
            {
                Environment.WaitingHandler.ReleaseWaiting();
                var messageBoxArgs = new MessageCustomBoxArgs(LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_Database_Exceptions_Network_Title, networkException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (TimeoutException timeoutException)
            {
                var messageBoxArgs = new MessageCustomBoxArgs(LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_Database_Exceptions_Timeout_Title, timeoutException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (EndpointNotFoundException endpointNotFoundException)
            {
                var messageBoxArgs = new MessageCustomBoxArgs(LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_Database_Exceptions_EndpointNotFound_Title, endpointNotFoundException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (CommunicationException communicationException)
            {
                var messageBoxArgs = new MessageCustomBoxArgs(LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_Database_Exceptions_Communication_Title, communicationException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (DatabaseException DatabaseException)
            {
                Environment.WaitingHandler.ReleaseWaiting();
                // The resource key really is spelled Databsae here and in RefreshMetadata, and it
                // must stay so to match the resource.
                var messageBoxArgs = new MessageCustomBoxArgs(LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_Databsae_Exceptions_DatabaseGeneral_Title, DatabaseException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (Exception e)
            {
                Environment.WaitingHandler.ReleaseWaiting();
                ErrorReporting.ReportException(new PrismExceptionWrap(e, true, ObjectID + ".GetOpenedServerConnection"));
                var messageBoxArgs = new MessageCustomBoxArgs(LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_Database_Exceptions_Unknown_Title, e.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            finally
            {
                Environment.WaitingHandler.ReleaseWaiting();
            }
        }

        /// <summary>
        /// Access is included in IsFileProvider, so it opens through the file path even though
        /// ChangeTable edits it with the server view.
        /// </summary>
        private IDatabase GetOpenedConnection()
        {
            if (IsFileProvider)
                return GetOpenedFileConnection();
            return GetOpenedServerConnection();
        }

        /// <summary>
        /// Only a connected database is closed and disposed. A null or already disconnected
        /// database is left as it is.
        /// </summary>
        private void CloseConnection(IDatabase database)
        {
            if (database == null)
                return;

            if (!database.IsConnected)
                return;

            database.CloseConnection();
            database.Dispose();
        }

        /// <summary>
        /// Builds wizard data from the open database, in ChangeDatabase mode with a metadata
        /// definition built from the table's OriginalName. It shows the CSV view or the spreadsheet
        /// view modally. A result other than OK returns null and leaves Table unchanged.
        /// </summary>
        private object ChangeTableOnFile(IDatabase database)
        {
            Environment.WaitingHandler.SetWaiting(true, true, true);

            MasterWizardData args = new MasterWizardData(database.ConnectionProperties);
            args.DataBase = database;
            args.MODE = MasterWizardData.MODES.ChangeDatabase;
            args.MDD = MetaDataDefinitionWizardHandler.CreateMetaDataDefinition(Provider, args.FileName, database, null, Table.OriginalName);
            // CSV gets CSVView. Every other provider that reaches this method, which is any
            // non-Access file provider, gets SpreadSheetFileView.
            Type changeTablesType = IsCSV ? typeof(CSVView) : typeof(SpreadSheetFileView);

            // Released before the modal, because the user works inside the wizard. It is set again
            // only for the update that follows.
            Environment.WaitingHandler.ReleaseWaiting();

            var result = Environment.FrameManager.ShowFloatingModal(changeTablesType, args).DialogResult;

            if (result != System.Windows.Forms.DialogResult.OK)
                return null;

            Environment.WaitingHandler.SetWaiting(true, true, true);

            try
            {
                // args.MODE is ChangeDatabase, so GetISI reuses this table's own IsFileProvider
                // when naming the source.
                var newInfoSource = GetISI(args);
                Table.Update(newInfoSource);
                return newInfoSource;
            }
            catch (Exception e)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(e, true, ObjectID + ".ChangeTableOnServer"));
                var title = IsFileProvider ? LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_Unknown_Title : LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_Database_Exceptions_Update_Title;
                MessageCustomBoxArgs messageBoxArgs = new MessageCustomBoxArgs(title, e.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            finally
            {
                Environment.WaitingHandler.ReleaseWaiting();
            }
        }

        /// <summary>
        /// Server-side change path. For ODBC and OleDb tables that have SQL, the wizard receives a
        /// map of SQL text, then the DatabaseView runs modally. On OK, the new InfosourceInfo is
        /// applied to Table and returned. Cancel returns null without touching Table.
        /// </summary>
        private object ChangeTableOnServer(IDatabase database)
        {
            Environment.WaitingHandler.SetWaiting(true, true, true);

            MasterWizardData args = new MasterWizardData(Table.ConnectionProperties);
            args.DataBase = database;
            args.MODE = MasterWizardData.MODES.ChangeDatabase;
            if (IsODBC || IsOleDb)
            {
                // The map is built only when this table carries non-empty SQL. Otherwise
                // OdbcOledbTableToSqlMapper is left unset.
                if (!string.IsNullOrEmpty(Sql))
                {
                    args.OdbcOledbTableToSqlMapper = new Dictionary<string, string>();
                    // Every ODBC or OleDb table in the same Cloud is added, matched
                    // case-insensitively. Example: Orders (ODBC), Sheet1 (CSV) and Q (OleDb) give
                    // {Orders, Q}. Two such tables with the same Name make Dictionary.Add throw,
                    // and that happens before the try block.
                    foreach (var table in Table.Cloud.Tables)
                    {
                        if (table.ConnectionProperties.Provider.Equals("ODBC", StringComparison.OrdinalIgnoreCase)
                            || table.ConnectionProperties.Provider.Equals("OleDb", StringComparison.OrdinalIgnoreCase))
                        {
                            args.OdbcOledbTableToSqlMapper.Add(table.Name, (table.ConnectionProperties as ISqlExpressionConnectionProperties).SqlExpression);
                        }
                    }
                }
            }
            Environment.WaitingHandler.ReleaseWaiting();

            var result = Environment.FrameManager.ShowFloatingModal(typeof(DatabaseView), args).DialogResult;

            if (result != System.Windows.Forms.DialogResult.OK)
                return null;

            Environment.WaitingHandler.SetWaiting(true, true, true);

            try
            {
                var newInfoSource = GetISI(args);
                Table.Update(newInfoSource);
                return newInfoSource;
            }
            catch (Exception e)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(e, true, ObjectID + ".ChangeTableOnServer"));
                var title = IsFileProvider ? LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_Unknown_Title : LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_Database_Exceptions_Update_Title;

                MessageCustomBoxArgs messageBoxArgs = new MessageCustomBoxArgs(title, e.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.WaitingHandler.ReleaseWaiting();
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));

                return null;

            }
            finally
            {
                Environment.WaitingHandler.ReleaseWaiting();
            }
        }

        /// <summary>
        /// Same flow as ChangeTableOnServer, and it shows the same DatabaseView, but no SQL map is
        /// passed to the wizard.
        /// </summary>
        private object ChangeTableOnGoogle(IDatabase database)
        {
            Environment.WaitingHandler.SetWaiting(true, true, true);

            MasterWizardData args = new MasterWizardData(Table.ConnectionProperties);
            args.DataBase = database;
            args.MODE = MasterWizardData.MODES.ChangeDatabase;
            Environment.WaitingHandler.ReleaseWaiting();
            var result = Environment.FrameManager.ShowFloatingModal(typeof(DatabaseView), args).DialogResult;

            if (result != System.Windows.Forms.DialogResult.OK)
                return null;

            Environment.WaitingHandler.SetWaiting(true, true, true);

            try
            {
                var newInfoSource = GetISI(args);
                Table.Update(newInfoSource);
                return newInfoSource;
            }
            catch (Exception e)
            {
                ErrorReporting.ReportException(new PrismExceptionWrap(e, true, ObjectID + ".ChangeTableOnServer"));
                var title = IsFileProvider ? LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_Unknown_Title : LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_Database_Exceptions_Update_Title;

                MessageCustomBoxArgs messageBoxArgs = new MessageCustomBoxArgs(title, e.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));

                return null;

            }
            finally
            {
                Environment.WaitingHandler.ReleaseWaiting();
            }
        }

        /// <summary>
        /// Converts finished wizard data into an InfosourceInfo. The wizard's single metadata
        /// definition is wrapped in a declaration, and a file or server source is chosen for the
        /// names. The open database's connection properties are attached. ODBC and OleDb also get
        /// the wizard's connection string.
        /// </summary>
        private LanveRel.InformationSourceManager.InfosourceInfo GetISI(MasterWizardData args)
        {
            var declaration = new MetaDataDeclaration();
            declaration.Definitions.Add(args.MDD);

            var databaseName = string.Empty;
            var serverName = string.Empty;
            // In ChangeDatabase mode the table's current provider decides. In NewConnection mode
            // the chosen provider name does. For these ASCII names the two comparison kinds used
            // agree.
            var isFileProvider = args.MODE != MasterWizardData.MODES.NewConnection ? IsFileProvider : (args.Provider.Equals("Excel", StringComparison.InvariantCultureIgnoreCase) ||
                                                                                                       args.Provider.Equals("Microsoft Excel 2007", StringComparison.InvariantCultureIgnoreCase) ||
                                                                                                       args.Provider.Equals("CSV", StringComparison.InvariantCultureIgnoreCase) ||
                                                                                                       args.Provider.Equals("Access2007", StringComparison.OrdinalIgnoreCase));
            // A file source uses the file name as both database and server name. Example:
            // NewConnection with "CSV" and FileName "a.csv" gives "a.csv" for both.
            if (isFileProvider)
            {
                databaseName = args.FileName;
                serverName = databaseName;
            }
            else
            {
                databaseName = args.DataBase.DatabaseName;
                serverName = args.DataBase.ServerName;
            }
            
            var info = new LanveRel.InformationSourceManager.InfosourceInfo(args.Provider, serverName,
                databaseName, args.MDD.Name, args.UserName, args.Password, args.UseWindowsAuthentication,
                declaration, args.IsUsingDirectConnection, args.ServiceId, args.Port);

            // args.DataBase is read here on both paths, so the wizard must leave a database in
            // args even for file providers.
            info.ConnectionProperties = args.DataBase.ConnectionProperties;

            // Uses the same mode rule as isFileProvider. Only ODBC and OleDb carry a connection
            // string into the result.
            var isConnectionStringProvider = args.MODE != MasterWizardData.MODES.NewConnection ? IsConnectionStringProvider : args.Provider.Equals("ODBC", StringComparison.OrdinalIgnoreCase) ||
                                                                                                                              args.Provider.Equals("OleDb", StringComparison.OrdinalIgnoreCase);
            if (isConnectionStringProvider)
            {
                info.ConnectionString = args.ConnectionString;
            }
            return info;
        }
        #endregion

        #region CheckPrerequisite

        /// <summary>
        /// Returns Success whatever database is passed, so GetOpenedServerConnection always
        /// continues to OpenConnection.
        /// </summary>
        private Result CheckPrerequisites(IDatabase database)
        {
            return Result.Success;
        }

        /// <summary>
        /// The Fail member is the only outcome that would make GetOpenedServerConnection stop
        /// before opening.
        /// </summary>
        private enum Result
        {
            Fail,
            Success
        }

        #endregion

        #region Providers

        /// <summary>
        /// Every Is* flag below compares against this value. An empty-properties table yields an
        /// empty string, which makes every flag false and sends ChangeTable to the server path.
        /// </summary>
        public string Provider
        {
            get
            {
                if (Table == null)
                    return string.Empty;

                if (Table.ConnectionProperties.IsEmpty)
                    return string.Empty;

                return Table.ConnectionProperties.Provider;
            }
        }

        /// <summary>
        /// The flags mix InvariantCultureIgnoreCase and OrdinalIgnoreCase, but for these ASCII
        /// names both match regardless of case. For example, "odbc" sets IsODBC and "csv" sets
        /// IsCSV.
        /// </summary>
        public bool IsExcel2003
        {
            get
            {
                return (Provider.Equals("Excel", StringComparison.InvariantCultureIgnoreCase));
            }
        }

        public bool IsExcel2007
        {
            get
            {
                return (Provider.Equals("Microsoft Excel 2007", StringComparison.InvariantCultureIgnoreCase));
            }
        }

        public bool IsAccess
        {
            get
            {
                return (Provider.Equals("Access2007", StringComparison.InvariantCultureIgnoreCase));
            }
        }

        public bool IsCSV
        {
            get
            {
                return (Provider.Equals("CSV", StringComparison.InvariantCultureIgnoreCase));
            }
        }


        public bool IsAbacus
        {
            get
            {
                return (Provider.Equals("Abacus", StringComparison.InvariantCultureIgnoreCase));
            }
        }

        public bool IsODBC
        {
            get
            {
                return (Provider.Equals("ODBC", StringComparison.OrdinalIgnoreCase));
            }
        }

        public bool IsOleDb
        {
            get
            {
                return (Provider.Equals("OleDb", StringComparison.OrdinalIgnoreCase));
            }
        }

        public bool IsHydra
        {
            get
            {
                return (Provider.Equals("Hive", StringComparison.OrdinalIgnoreCase));
            }
        }

        /// <summary>
        /// This is the same ODBC/OleDb pair that the Sql and DatabaseName getters test directly.
        /// GetISI uses this flag outside NewConnection mode.
        /// </summary>
        public bool IsConnectionStringProvider
        {
            get
            {
                return (IsODBC || IsOleDb);
            }
        }

        public bool IsAmazonCloudFront
        {
            get
            {
                return (Provider.Equals("AmazonCloudFront", StringComparison.InvariantCultureIgnoreCase));
            }
        }

        public bool IsAmazonS3
        {
            get
            {
                return (Provider.Equals("AmazonS3", StringComparison.InvariantCultureIgnoreCase));
            }
        }

        public bool IsOlap2000
        {
            get
            {
                return (Provider.Equals("MSOlap8", StringComparison.InvariantCultureIgnoreCase));
            }
        }

        public bool IsOlap2005
        {
            get
            {
                return (Provider.Equals("MSOlap9", StringComparison.InvariantCultureIgnoreCase));
            }
        }

        public bool IsGoogleSpreadsheets
        {
            get
            {
                return (Provider.Equals("Google Spreadsheets", StringComparison.InvariantCultureIgnoreCase));
            }
        }

        public bool IsMySql
        {
            get
            {
                return (Provider.Equals("MySql", StringComparison.InvariantCultureIgnoreCase));
            }
        }

        public bool IsOracle
        {
            get
            {
                return (Provider.Equals("Oracle", StringComparison.InvariantCultureIgnoreCase));
            }
        }

        public bool IsSqLite
        {
            get
            {
                return (Provider.Equals("SQLite", StringComparison.InvariantCultureIgnoreCase));
            }
        }

        public bool IsSql2000
        {
            get
            {
                return (Provider.Equals("sql", StringComparison.InvariantCultureIgnoreCase));
            }
        }

        public bool IsSql2005
        {
            get
            {
                return (Provider.Equals("sql2005", StringComparison.InvariantCultureIgnoreCase));
            }
        }


        public bool IsZohoCrm
        {
            get
            {
                return (Provider.Equals("ZohoCRM", StringComparison.InvariantCultureIgnoreCase));
            }
        }

        /// <summary>
        /// These four providers open through GetOpenedFileConnection, and GetISI names them by file
        /// outside NewConnection mode. Access is the one among them that ChangeTable edits with the
        /// server view.
        /// </summary>
        public bool IsFileProvider
        {
            get
            {
                return (IsExcel2003 || IsExcel2007 || IsCSV || IsAccess);
            }
        }

        /// <summary>
        /// Only the two names tested here route to ChangeTableOnGoogle. "Google Spreadsheets",
        /// which has its own flag, is not included and goes to the server path.
        /// </summary>
        public bool IsGoogleProvider
        {
            get
            {
                return (Provider.Equals("GoogleAdwords", StringComparison.OrdinalIgnoreCase) || Provider.Equals("GoogleAnalytics", StringComparison.OrdinalIgnoreCase));
            }
        }

        #endregion

        #region RefreshMedataData

        /// <summary>
        /// Asks TableUpdateHandler for a fresh InfosourceInfo built from Table and applies it. A
        /// null answer leaves Table unchanged and returns null. Each caught failure type gets a
        /// file or database title chosen by IsFileProvider, shows a message box and returns null.
        /// </summary>
        public object RefreshMetadata(object parameter)
        {
            Environment.WaitingHandler.SetWaiting(true, true, true);
            try
            {
                LanveRel.InformationSourceManager.InfosourceInfo newInfoSource = LanveRel.Abacus.UI.Wizard.Handlers.TableUpdateHandler.GetUpdatedISI(Table);

                if (newInfoSource == null)
                    return null;
                // Table.Update runs only for a non-null result, so a failed or empty refresh
                // leaves the existing metadata in place.
                Table.Update(newInfoSource);
                return newInfoSource;

            }
            catch (AuthenticationException excptn)
            {
                Environment.WaitingHandler.ReleaseWaiting();
                var title = IsFileProvider ? LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_Authentication_Title : LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_Database_Exceptions_Authentication_Title;
                var messageBoxArgs = new MessageCustomBoxArgs(title, excptn.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (MissingDatabaseException missingDatabaseException)
            {
                Environment.WaitingHandler.ReleaseWaiting();
                var title = IsFileProvider ? LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_MissingDatabase_Title : LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_Database_Exceptions_MissingDatabase_Title;
                var messageBoxArgs = new MessageCustomBoxArgs(title, missingDatabaseException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (MissingServerException missingServerException)
            {
                Environment.WaitingHandler.ReleaseWaiting();
                var title = IsFileProvider ? LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_MissingServer_Title : LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_Database_Exceptions_MissingServer_Title;
                var messageBoxArgs = new MessageCustomBoxArgs(title, missingServerException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (NetworkException networkException)
            {
                Environment.WaitingHandler.ReleaseWaiting();
                var title = IsFileProvider ? LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_Network_Title : LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_Database_Exceptions_Network_Title;
                var messageBoxArgs = new MessageCustomBoxArgs(title, networkException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (DatabaseException DatabaseException)
            {
                Environment.WaitingHandler.ReleaseWaiting();
                // Unlike the branches above it, this one also reports the exception to
                // ErrorReporting.
                ErrorReporting.ReportException(new PrismExceptionWrap(DatabaseException, true, ObjectID + ".RefreshMetadata"));
                var title = IsFileProvider ? LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_DatabaseGeneral_Title : LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_Databsae_Exceptions_DatabaseGeneral_Title;
                var messageBoxArgs = new MessageCustomBoxArgs(title, DatabaseException.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            catch (Exception e)
            {
                // There are no separate timeout or communication clauses here, so those exceptions
                // arrive at this branch with the Unknown title and are reported.
                Environment.WaitingHandler.ReleaseWaiting();
                ErrorReporting.ReportException(new PrismExceptionWrap(e, true, ObjectID + ".RefreshMetadata"));
                var title = IsFileProvider ? LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_File_Exceptions_Unknown_Title : LanveRel.Abacus.UI.Resources.Localized.CloudConnectivity.Message_Table_Database_Exceptions_Unknown_Title;
                MessageCustomBoxArgs messageBoxArgs = new MessageCustomBoxArgs(title, e.Message, new ButtonsWrapper(new List<ButtonWrapper>() { ButtonsWrapper.DefaultButtons.ButtonOK }));
                Environment.ApplicationWindow.ShowChildDialog(new MessageCustomBox(messageBoxArgs));
                return null;
            }
            finally
            {
                Environment.WaitingHandler.ReleaseWaiting();
            }
        }

        #endregion
    }
}
