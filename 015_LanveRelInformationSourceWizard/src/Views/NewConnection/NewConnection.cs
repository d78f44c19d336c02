/*
 * Lists the available data-source providers in three trees (databases, files, web services) and
 * runs the connection flow for the one the user picks. Init fills the trees from the provider
 * lists in the shared MasterWizardData. A click on a row reaches RunProvider, which checks
 * prerequisites and then calls a Run* method. Each Run* method opens a provider-specific dialog
 * through an Open* method, builds a metadata definition and hands Args to a
 * PropertiesWizardHandler. Rows with saved connections also open a popup of those connections, and
 * a pick there reruns RunProvider with the stored document. Success closes the parent view's
 * frame; failure records a tracer step.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

using Prism.Runtime.AES.Documents;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Installers;

using LanveRel.Visualization.CustomControls;
using LanveRel.Visualization.CustomControls.CustomTree;

using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Access2007;
using Prism.Libraries.QuestionComposition.Databases.AnalysisServices;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Libraries.QuestionComposition.Databases.Excel;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Libraries.QuestionComposition.Databases.MySQL;
using Prism.Libraries.QuestionComposition.Databases.Oracle;
using Prism.Libraries.QuestionComposition.Databases.SQLite;
using Prism.Libraries.QuestionComposition.Databases.SqlServer;
using Prism.Libraries.QuestionComposition.Databases.SqlServer2005;

using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceWizard.Handlers;
using LanveRel.InformationSourceWizard.Views.ConnectionProperties;
using LanveRel.InformationSourceWizard.Views.ConnectToDatabase;
using LanveRel.InformationSourceWizard.Views.Google;
using LanveRel.InformationSourceWizard.Views.Handlers;


namespace LanveRel.InformationSourceWizard.Views.NewConnection
{
    public partial class NewConnection : UserControl, IPopupOwner
    {
		#region Declarations

        /// <summary>
        /// Row height used by all three trees; the constructor applies it after
        /// InitializeComponent, replacing the designer's 20 and 18.
        /// </summary>
        private int rowHeight = 36;

        #endregion

		#region constructor

		public NewConnection()
		{
			InitializeComponent();
            tDatabases.RowHeight = tFiles.RowHeight = tBusiness.RowHeight = rowHeight;
            // default(...) is the enum's zero value, and it replaces whatever selection type the
            // designer assigned.
            tDatabases.SelectionType = tFiles.SelectionType = tBusiness.SelectionType = default(CustomTreeSelectionTypes);
        }
        /// <summary>
        /// Builds the control and fills its trees at once. Init returns early when args is null, so
        /// the trees then stay empty.
        /// </summary>
        public NewConnection(MasterWizardData args, Prism.Runtime.AES.Host.Environment env)
			: this()
		{
            Init(args, env);
        }

        #endregion

        #region Properties

        /// <summary>
        ///   Constant for dialog for logging.
        /// </summary>
        private const string DIALOG_ID = "NewConnectionControl";
		/// <summary>
		/// Key of the provider last clicked or whose popup was last opened; ClickedProvider and
		/// OpenPopup write it.
		/// </summary>
		private String _currentProvider = String.Empty;
		/// <summary>
		/// Set by Init: true only when the matching provider list is non-null and has at least one
		/// entry. They decide which trees are visible.
		/// </summary>
		bool gotDatabase, gotFiles, gotBusiness ;
		private MasterWizardData _args;
		private PopupTree _popuptree;

		/// <summary>
		/// Created in Init before any tree is filled. AddProvider asks it how many saved
		/// connections a provider has, and OpenPopup takes from it the node list shown in the
		/// popup.
		/// </summary>
		ProviderTrees _connectionsNames;

		private Prism.Runtime.AES.Host.Environment _env;

		/// <summary>
		/// Document picked in the popup, or the one opened by ConnectOnly; null when nothing was
		/// picked or opening failed.
		/// </summary>
		InformationSourceDocument _selectedISD;

		/// <summary>
		/// Re-entry counter around RunProvider in ClickedProvider. While it is non-zero, a further
		/// click dispatched during the run, for example through Application.DoEvents or a modal
		/// dialog's message loop, is ignored.
		/// </summary>
		private int _semaphore = 0;
		bool NoSemaphores{get {return (_semaphore == 0);}}

        public Prism.Runtime.AES.Host.Environment ENV
        {
            get { return _env; }
            set { _env = value; }
        }

        public MasterWizardData Args
        {
            get { return _args; }
            set { _args = value; }
        }

		/// <summary>
		/// Reports whether the popup of saved connections is on screen; the popup is created by
		/// OpenPopup.
		/// </summary>
		public bool PopupIsShown
		{
			get { return (_popuptree.IsShown); }
		}

        #endregion

        #region Public Methods

        /// <summary>
        /// Entry point that skips the provider trees. It forces ADD mode and runs the provider of
        /// Args.ISD, so args.ISD must be set. Because ISD is present, the Open* methods skip the
        /// file dialog and prefill their dialogs from the stored document.
        /// </summary>
        public void AddDataSource(MasterWizardData args, Prism.Runtime.AES.Host.Environment env)
        {
            _env = env;
            Args = args;
            Args.MODE = MasterWizardData.MODES.ADD;
            RunProvider(Args.ISD.Provider);
        }

        /// <summary>
        /// Opens the stored connection from the document's own server, database and login data,
        /// with no connection dialog. On success args.ISD is set to the same document. On failure
        /// OpenConnection returns null, args.ISD keeps its value and this control's Args is
        /// replaced by ResetArgs.
        /// </summary>
        public void ConnectOnly(MasterWizardData args, Prism.Runtime.AES.Host.Environment env)
        {
            _env = env;
            Args = args;
            _selectedISD = OpenConnection(args.ISD, args.ISD.Provider);

            if (_selectedISD != null)
                args.ISD = _selectedISD;
        }

        /// <summary>
        /// Parameter order is database, business, file; Init passes its flags in that order, not in
        /// the order it computed them.
        /// </summary>
        void SetVisibility(bool isDatabaseVisible, bool isBusinessVisible, bool isFileVisible)
        {
            tDatabases.Visible = isDatabaseVisible;
            tBusiness.Visible = isBusinessVisible;
            tFiles.Visible = isFileVisible;
        }

        /// <summary>
        /// Initializes the specified providers.
        /// </summary>
        /// <param name="args">The args.</param>
        public void Init(MasterWizardData args, Prism.Runtime.AES.Host.Environment env)
        {
            _env = env;
            Args = args;
            // With null args the trees stay empty and the got* flags keep their previous values.
            if (args == null)
                return;

            List<string> databaseProviders = args.Databases;
            List<string> filesProviders = args.Files;
            List<string> businessApplicationsProviders = args.BusinessApplications;

            // Example: Databases = ["SQL", "MySql"] gives gotDatabase = true; a null or empty
            // Files list gives gotFiles = false, so the files tree is hidden.
            gotDatabase = databaseProviders != null && databaseProviders.Count > 0;
            gotFiles = filesProviders != null && filesProviders.Count > 0;
            gotBusiness = businessApplicationsProviders != null && businessApplicationsProviders.Count > 0;
            SetDimensions(databaseProviders, filesProviders, businessApplicationsProviders);

            // Built before PopulateTree because AddProvider queries it for each provider's
            // saved-connection count.
            _connectionsNames = new ProviderTrees();
            if (gotDatabase)
                PopulateTree(databaseProviders, "Databases");
            if (gotFiles)
                PopulateTree(filesProviders, "Files");
            if (gotBusiness)
                PopulateTree(businessApplicationsProviders, "Web Services");

            SetVisibility(gotDatabase, gotBusiness, gotFiles);
        }

		/// <summary>
		/// Disposes the popup only while it is shown; a popup that exists but is hidden is left as
		/// it is.
		/// </summary>
		public void PrepareToClose()
		{
			if (_popuptree != null)
				if(_popuptree.IsShown)
					_popuptree.Dispose();
		}

        #endregion

		#region Private methods

		/// <summary>
		/// Returns null for a null provider; otherwise the image comes from the provider image
		/// table.
		/// </summary>
		private Image GetImage(string provider)
		{
			if (provider==null) 
				return null;
			return InformationSourceManager.ISImages.GetProviderImage(provider);
		}

        /// <summary>
        /// Any provider whose lower-cased key starts with "excel" is shown as "Excel File".
        /// "Microsoft Excel 2007" does not start with it, so that key gets its name from
        /// ProvidersService. A null provider gives an empty string.
        /// </summary>
        private string GetFriendlyName(string provider)
		{
			if (provider != null && provider.ToLower().StartsWith("excel"))
				return "Excel File";

            if (provider != null)
                return InformationSourceManager.ProvidersService.GetProviderFriendlyNameDetailed(provider);

            return string.Empty;
		}

		/// <summary>
		/// Maps "sql" to "MS SQL 2000" and "sql2005" to "MS SQL 2005", ignoring case; every other
		/// key gives an empty string.
		/// </summary>
		private string GetForcedFriendlyName(string provider)
		{
			switch (provider.ToLower())
			{
				case "sql" :	return "MS SQL 2000";
				case "sql2005" :	return "MS SQL 2005";
			}
			return String.Empty;
		}

		private void SetDimensions(List<string> databaseProviders, List<string> filesProviders, List<string> businessApplicationsProviders)
		{
		}

        /// <summary>
        /// Replaces Args with a fresh MasterWizardData so the next attempt starts clean. In APPEND
        /// and both APPENDREPLACE modes it keeps the target document, the three provider lists, the
        /// mode and the tracer. In every other mode it keeps only the tracer, so the stored
        /// document, connection and credentials are dropped.
        /// </summary>
        private void ResetArgs()
        {
            if (Args.MODE == MasterWizardData.MODES.APPEND ||
                Args.MODE == MasterWizardData.MODES.APPENDREPLACE_APPEND ||
                Args.MODE == MasterWizardData.MODES.APPENDREPLACE_REPLACE)
            {
                DataSourceDocument dsd = Args.DSD;
                List<string> files = Args.Files;
                List<string> databases = Args.Databases;
                List<string> businessApps = Args.BusinessApplications;
                MasterWizardData.MODES tmp = Args.MODE;
                WizardTracer tracer = Args.Tracer;

                // A new object, not a cleared one: code still holding the previous
                // MasterWizardData instance keeps seeing the old values.
                Args = new MasterWizardData();
                Args.DSD = dsd;
                Args.Files = files;
                Args.Databases = databases;
                Args.BusinessApplications = businessApps;
                Args.MODE = tmp;
                Args.Tracer = tracer;
            }
            else
            {
                WizardTracer tracer = Args.Tracer;
                Args = new MasterWizardData();
                Args.Tracer = tracer;
            }
        }

		/// <summary>
		/// Walks up the Parent chain to the first NewConnectionView. It returns null when the
		/// control is not hosted in one, and callers then skip closing the frame or flagging an
		/// upgrade.
		/// </summary>
		private NewConnectionView GetParentView()
		{
			Control parent = this;
			while (parent != null && ! ( parent is NewConnectionView))
				parent = parent.Parent;

			return parent as NewConnectionView;
		}

        /// <summary>
        /// Enum for wizard results.
        /// </summary>
        public enum result
        {
            /// <summary>
            ///   Wizard failed to create the datasource
            /// </summary>
            FAIL = 0,
            /// <summary>
            ///   Wizard created the datasource
            /// </summary>
            SUCCESS = 1,
        }

        /// <summary>
        /// Chooses the database class from the lower-cased file extension. For example,
        /// "Sales.XLSX" ends with "xlsx" and not "xls", so it takes the second branch; ".txt" and
        /// ".csv" both go to CSVDatabase. For Access files the file name is passed twice.
        /// </summary>
        private result OpenFileConnection(InformationSourceDocument isd)
        {
            // On success the cursor is reset at the end of this method; on failure OpenConnection
            // resets it.
            Cursor = System.Windows.Forms.Cursors.WaitCursor;
            string FileName = isd.Database;
            string UserName = isd.LoginData.User;
            string Password = isd.LoginData.Password;

            try
            {
                if (FileName.ToLower().EndsWith("xls"))
                    Args.DataBase = new Excel2003Database(FileName, Password);
                else if (FileName.ToLower().EndsWith("xlsx"))
                    Args.DataBase = new Excel2003Database(FileName, Password);
                else if (FileName.ToLower().EndsWith("csv") || FileName.ToLower().EndsWith("txt"))
                    Args.DataBase = new CSVDatabase(FileName, null);
                else if (FileName.ToLower().EndsWith("mdb") || FileName.ToLower().EndsWith("accdb"))
                    Args.DataBase = new Access2007Database(FileName, FileName, UserName, Password);

                // When no extension matches, Args.DataBase keeps its earlier value; if that is
                // null, this call throws and ends in the catch below.
                Args.DataBase.OpenConnection();
            }
            catch (Exception ex)
            {
                // Authentication failures only get the message box; every other exception is also
                // sent to ErrorReporting, tagged with this dialog's id and method name.
                if (!(ex is AuthenticationException))
                    ErrorReporting.ReportException(new Prism.Runtime.Base.Exceptions.PrismExceptionWrap(ex, true, "Wizard." + DIALOG_ID + ".OpenFileConnection"));

                _env.FrameManager.ShowMessageBox("Error opening the file: " + isd.Database + ".\n\n" +
                    "Verify file exists and edit the connection", "Error loading file",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                return result.FAIL;
            }

            // OpenConnection can return without throwing and still leave the database unconnected,
            // so that case gets the same message and FAIL.
            if (!Args.DataBase.IsConnected)
            {
                _env.FrameManager.ShowMessageBox("Error opening the file: " + isd.Database + ".\n\n" +
                    "Verify file existance and connection properties.", "Error loading file",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                return result.FAIL;
            }

            // Args is filled only after the connection is confirmed, so a failed attempt leaves
            // these fields as they were.
            Args.Provider = isd.Provider;
            Args.FileName = FileName;
            Args.ConnectionName = isd.Title;
            Args.UserName = UserName;
            Args.Password = Password;
            
            Cursor = System.Windows.Forms.Cursors.Default;

            return result.SUCCESS;
        }

        /// <summary>
        /// Builds the server object from the provider key, compared case-insensitively. For
        /// example, "sql" gives SqlServer8Server and "SQL2005" gives SqlServer9Server. It then
        /// opens the database named in the document. A null document, or a provider missing from
        /// the chain below, returns FAIL without a message.
        /// </summary>
        private result OpenServerConnection(InformationSourceDocument isd)
        {
            if (isd == null)
                return result.FAIL;

            string Provider = isd.Provider;
            string Server = isd.Server;
            // LoginData must be non-null; the user and password are read before the try block.
            string UserName = isd.LoginData.User;
            string Password = isd.LoginData.Password;
            bool isUsingDirectConnection = isd.IsUsingDirecConnection;
            string oracleServiceId = isd.ServiceId;
            int oraclePort = isd.Port;

            try
            {
                if (Provider.ToLower() == ("SQL").ToLower())
                    Args.DataBaseServer = new SqlServer8Server(Server, UserName, Password);
                else if (Provider.ToLower() == "sql2005")
                    Args.DataBaseServer = new SqlServer9Server(Server, UserName, Password);
                else if (Provider.ToLower() == ("SQLite").ToLower())
                    Args.DataBaseServer = new SQLiteDatabaseServer(Server, UserName, Password);
                else if (Provider.ToLower() == ("Oracle").ToLower())
                    Args.DataBaseServer = new OracleServer(Server, UserName, Password, isUsingDirectConnection, oracleServiceId, oraclePort);
                else if (Provider.ToLower() == ("MySql").ToLower())
                    Args.DataBaseServer = new MySQLServer(Server, UserName, Password);
                else if (Provider.ToLower() == ("MSOlap8").ToLower())
                    Args.DataBaseServer = new AnalysisServices8Server(Server);
                else if (Provider.ToLower() == ("MSOlap9").ToLower())
                    Args.DataBaseServer = new AnalysisServices9Server(Server, UserName, Password);
                else if (Provider.ToLower() == ("AmazonS3").ToLower()) // AmazonS3
                    Args.DataBaseServer = new Prism.Libraries.QuestionComposition.Databases.AmazonS3.S3Server(UserName, Password);
                else if (Provider.ToLower() == ("ZohoCRM").ToLower()) // ZohoCRM
                    Args.DataBaseServer = new Prism.Libraries.QuestionComposition.Databases.ZohoCRM.ZohoCRMServer(UserName, Password);
                else
                    return result.FAIL;

                // The server object supplies the named database, and opening it is what can raise
                // the authentication, network or missing-table errors handled below.
                Args.DataBase = Args.DataBaseServer.GetDatabase(isd.Database);
                Args.DataBase.OpenConnection();
            }
            catch (Exception ex)
            {
                // These three exception kinds only get the message box; any other exception is
                // also reported to ErrorReporting.
                if (!(ex is AuthenticationException) && !(ex is NetworkException) && !(ex is MissingTableException))
                    ErrorReporting.ReportException(new Prism.Runtime.Base.Exceptions.PrismExceptionWrap(ex, true, "Wizard." + DIALOG_ID + ".OpenServerConnection"));

                _env.FrameManager.ShowMessageBox("Error connecting to database: " + isd.Database + ".\n\n" +
                    "Verify database and connection properties.", "Error connecting to database",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                return result.FAIL;
            }
            if (!Args.DataBase.IsConnected)
            {
                _env.FrameManager.ShowMessageBox("Error connecting to database: " + isd.Database + ".\n\n" +
                    "Verify database and connection properties.", "Error connecting to database",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);

                return result.FAIL;
            }

            Args.Provider = Provider;
            Args.ConnectionName = isd.Title;
            Args.UserName = UserName;
            Args.Password = Password;

            return result.SUCCESS;
        }

        /// <summary>
        /// Routes a stored document to the file or server opener by provider key, ignoring case. It
        /// returns the same document when the connection opens. For an unlisted provider, or a
        /// failed open, it resets Args and the cursor and returns null.
        /// </summary>
        private InformationSourceDocument OpenConnection(InformationSourceDocument isd, String provider)
        {
            result createNewDataSourceResult = result.FAIL;

            if (provider.ToLower() == ("CSV").ToLower() || provider.ToLower() == ("Excel").ToLower() ||
                provider.ToLower() == ("Microsoft Excel 2007").ToLower() || provider.ToLower() == ("Access2007").ToLower())
            {
                createNewDataSourceResult = OpenFileConnection(isd);
            }
            else if (provider.ToLower() == ("MySql").ToLower() ||
                provider.ToLower() == ("Oracle").ToLower() ||
                provider.ToLower() == ("SQLite").ToLower() ||
                provider.ToLower() == ("SQL").ToLower() ||
                provider.ToLower() == ("SQL2005").ToLower() ||
                provider.ToLower() == ("MSOlap8").ToLower() ||
                provider.ToLower() == ("MSOlap9").ToLower() ||
                provider.ToLower() == ("ZohoCRM").ToLower() ||
                provider.ToLower() == ("AmazonCloudFront").ToLower() ||
                provider.ToLower() == ("AmazonS3").ToLower()) //S3

            {
                createNewDataSourceResult = OpenServerConnection(isd);
            }


            if (createNewDataSourceResult == result.FAIL)
            {
                ResetArgs();
                Cursor = System.Windows.Forms.Cursors.Default;
                return null;
            }

            return isd;
        }
        
        /// <summary>
        /// Gets a delimited-text connection. Without a stored document the user first picks a file;
        /// with one, the dialog is skipped and every field is prefilled from it.
        /// ConnectionPropertiesView then runs modally and supplies the open database through
        /// cpArgs.DB. Success here depends only on that database being connected; the dialog result
        /// is not read.
        /// </summary>
        private result OpenCSV()
        {
            var open = new OpenFileDialog();

            bool thereIsISD = !(Args.ISD == null);

            if (!thereIsISD)
            {
                open.Title = "Open";
                open.Filter = "All Delimited files (*.txt; *.csv)|*.txt;*.csv|Text files (*.txt)|*.txt|CSV files (*.csv)|*.csv";

                // The file dialog's owner is the environment window when an environment is set,
                // otherwise this control.
                DialogResult ret = (ENV == null) ? open.ShowDialog(this) : open.ShowDialog(ENV.GetEnvironmentWindow());

                if (ret != DialogResult.OK)
                {
                    Cursor = System.Windows.Forms.Cursors.Default;
                    return result.FAIL;
                }
            }
            Cursor = System.Windows.Forms.Cursors.WaitCursor;
            // Lets the wait cursor paint before the modal properties view opens.
            Application.DoEvents();

            ConnectionPropertiesViewArgs cpArgs = new ConnectionPropertiesViewArgs();
            // Cleared so that only the properties view can supply a connection; the checks below
            // see null when it did not.
            cpArgs.DB = null;
            cpArgs.FileName = thereIsISD ? Args.ISD.Database : open.FileName;
            cpArgs.ConnectionName = thereIsISD ? Args.ISD.Title : string.Empty;
            cpArgs.UserName = thereIsISD ? Args.ISD.LoginData.User : null;
            cpArgs.Password = thereIsISD ? Args.ISD.LoginData.Password : null;
            cpArgs.Mode = Args.MODE;
            cpArgs.Tracer = _args.Tracer;
            cpArgs.Provider = "CSV";

            ENV.FrameManager.ShowFloatingModal(typeof(ConnectionPropertiesView), ParentForm, cpArgs);

            Cursor = System.Windows.Forms.Cursors.Default;

            // Args is filled from the dialog's values, not from the stored document, because the
            // user may have edited them there.
            if (cpArgs.DB != null && cpArgs.DB.IsConnected)
            {
                Args.DataBase = cpArgs.DB;
                Args.Provider = "CSV";
                Args.FileName = cpArgs.FileName;
                Args.ConnectionName = cpArgs.ConnectionName;
                Args.UserName = cpArgs.UserName;
                Args.Password = cpArgs.Password;

                return result.SUCCESS;
            }
            return result.FAIL;
        }

        /// <summary>
        /// Same flow as OpenCSV for spreadsheet files, but success also needs an OK dialog result.
        /// </summary>
        private result OpenExcel()
        {
            var open = new OpenFileDialog();

            bool thereIsISD = !(Args.ISD == null);

            if (!thereIsISD)
            {
                open.Title = "Open";
                open.Filter = "All Excel files (*.xlsx; *.xls)|*.xlsx;*.xls|Excel 2000-2003 files (*.xls)|*.xls|Excel 2007 files (*.xlsx)|*.xlsx";

                DialogResult ret = (ENV == null) ? open.ShowDialog(this) : open.ShowDialog(ENV.GetEnvironmentWindow());
                if (ret != DialogResult.OK)
                {
                    Cursor = System.Windows.Forms.Cursors.Default;
                    return result.FAIL;
                }
            }
            Cursor = System.Windows.Forms.Cursors.WaitCursor;
            Application.DoEvents();

            ConnectionPropertiesViewArgs cpArgs = new ConnectionPropertiesViewArgs();
            cpArgs.DB = null;
            cpArgs.Mode = Args.MODE;
            cpArgs.FileName = thereIsISD ? Args.ISD.Database : open.FileName;
            cpArgs.ConnectionName = thereIsISD ? Args.ISD.Title : string.Empty;
            cpArgs.UserName = thereIsISD ? Args.ISD.LoginData.User : null;
            cpArgs.Password = thereIsISD ? Args.ISD.LoginData.Password : null;
            cpArgs.Tracer = _args.Tracer;

            PrismDialogResultArgs res = ENV.FrameManager.ShowFloatingModal(typeof(ConnectionPropertiesView), ParentForm, cpArgs);

            Cursor = System.Windows.Forms.Cursors.Default;

            if (cpArgs.DB != null && cpArgs.DB.IsConnected && res.DialogResult == System.Windows.Forms.DialogResult.OK)
            {
                Args.DataBase = cpArgs.DB;
                // The provider key follows the extension: "Book.xls" gives "Excel", and
                // "Book.xlsx" gives "Microsoft Excel 2007". RunProvider routes both keys back to
                // RunExcel.
                Args.Provider = cpArgs.FileName.ToLower().EndsWith("xls") ? ("Excel") : ("Microsoft Excel 2007");
                Args.FileName = cpArgs.FileName;
                Args.ConnectionName = cpArgs.ConnectionName;
                Args.UserName = cpArgs.UserName;
                Args.Password = cpArgs.Password;

                return result.SUCCESS;
            }

            return result.FAIL;
        }

        /// <summary>
        /// Same flow as OpenExcel for Access files; on success it also builds a server object for
        /// the file.
        /// </summary>
        private result OpenAccess()
        {
            OpenFileDialog open = new OpenFileDialog();

            bool thereIsISD = !(Args.ISD == null);

            if (!thereIsISD)
            {
                open.Title = "Open";
                open.Filter = "All Access files (*.accdb; *.mdb)|*.accdb;*.mdb|Access 2000-2003 files (*.mdb)|*.mdb|Access 2007 files (*.accdb)|*.accdb";

                DialogResult ret = (ENV == null) ? open.ShowDialog(this) : open.ShowDialog(ENV.GetEnvironmentWindow());
                if (ret != DialogResult.OK)
                {
                    Cursor = System.Windows.Forms.Cursors.Default;
                    return result.FAIL;
                }
            }
            Cursor = System.Windows.Forms.Cursors.WaitCursor;
            Application.DoEvents();

            ConnectionPropertiesViewArgs cpArgs = new ConnectionPropertiesViewArgs();
            cpArgs.DB = null;
            cpArgs.Mode = Args.MODE;
            cpArgs.FileName = thereIsISD ? Args.ISD.Database : open.FileName;
            cpArgs.ConnectionName = thereIsISD ? Args.ISD.Title : string.Empty;
            cpArgs.UserName = thereIsISD ? Args.ISD.LoginData.User : null;
            cpArgs.Password = thereIsISD ? Args.ISD.LoginData.Password : null;
            cpArgs.Tracer = _args.Tracer;

            PrismDialogResultArgs res = ENV.FrameManager.ShowFloatingModal(typeof(ConnectionPropertiesView), ParentForm, cpArgs);

            Cursor = System.Windows.Forms.Cursors.Default;

            if (cpArgs.DB != null && cpArgs.DB.IsConnected && res.DialogResult == DialogResult.OK)
            {
                Args.DataBase = cpArgs.DB;
                // The server object goes to CreateMetaDataDefinition and LoadServer together with
                // the database, so both must be set.
                Args.DataBaseServer = new Access2007Server(cpArgs.FileName, cpArgs.UserName, cpArgs.Password);
                Args.Provider = "Access2007";
                Args.FileName = cpArgs.FileName;
                Args.ConnectionName = cpArgs.ConnectionName;
                Args.UserName = cpArgs.UserName;
                Args.Password = cpArgs.Password;

                return result.SUCCESS;
            }

            return result.FAIL;
        }

        /// <summary>
        /// Runs the Google connection dialog for the given provider key. The dialog mode is ABACUS
        /// when Args is in any of the three ABACUS_* modes, and the other mode otherwise.
        /// </summary>
        private result OpenGoogle(String provider)
        {
            ConnectToGoogleDatabaseArgs googleArgs = new ConnectToGoogleDatabaseArgs();
            googleArgs.Provider = provider;
            googleArgs.Environment = ENV;
            googleArgs.Tracer = _args.Tracer;
            googleArgs.Mode = (_args.MODE == MasterWizardData.MODES.ABACUS_ADD_TABLE || _args.MODE == MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_DATABASE ||
                _args.MODE == MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_TABLE) ? ConnectToGoogleDatabaseArgs.MODES.ABACUS : ConnectToGoogleDatabaseArgs.MODES.PRISM;

            PrismDialogResultArgs res = ENV.FrameManager.ShowFloatingModal(typeof(ConnectToGoogleDatabaseView), ParentForm, googleArgs);
            Cursor = System.Windows.Forms.Cursors.Default;
            Application.DoEvents();

            // Only the dialog result decides success; the database the dialog returns is copied to
            // Args without an IsConnected check.
            if (res.DialogResult != DialogResult.OK)
                return result.FAIL;

            Args.DataBase = googleArgs.DB;
            Args.DataBaseServer = googleArgs.DBServer;
            Args.Provider = googleArgs.Provider;
            // The account email is stored as the user name.
            Args.UserName = googleArgs.Email;
            Args.Password = googleArgs.Password;
            
            return result.SUCCESS;
        }

        /// <summary>
        /// Runs the generic database connection dialog. It prefills the dialog from a stored
        /// document when one is set and, on an OK result, copies every value the dialog produced
        /// into Args. For "OleDb" the normal cursor is kept during setup; every other provider gets
        /// the wait cursor until the dialog closes.
        /// </summary>
        private result OpenServer(String provider)
        {
            if ("OleDb".Equals(provider, StringComparison.OrdinalIgnoreCase))
                Cursor = System.Windows.Forms.Cursors.Default;
            else
                Cursor = System.Windows.Forms.Cursors.WaitCursor;

            ConnectToDatabaseArgs args = new ConnectToDatabaseArgs
            {
                Provider = provider,
                Tracer = _args.Tracer,
                Mode = _args.ConnectToDataBaseMode,
                IsAbacusAddTable = _args.IsAbacusAddTables,
                IsCalledFromBIStudio = Args.IsCalledFromBIStudion
            };

            // With a stored document the dialog opens on its server, database, credentials and
            // title. The mode becomes ADD unless Args is in APPEND. Example: MODE ADD or
            // APPENDREPLACE_APPEND gives ADD; MODE APPEND keeps ConnectToDataBaseMode.
            if (Args.ISD != null)
            {
                args.ISD = Args.ISD;
                args.ServerLocation = Args.ISD.Server;
                args.UserName = Args.ISD.LoginData.User;
                args.Password = Args.ISD.LoginData.Password;
                args.DatabaseName = Args.ISD.Database;
                args.ConnectionName = Args.ISD.Title;

                if (_args.MODE != MasterWizardData.MODES.APPEND)
                    args.Mode = ConnectToDatabaseArgs.MODES.ADD;
            }

            PrismDialogResultArgs res = ENV.FrameManager.ShowFloatingModal(typeof(ConnectToDataBaseView), ParentForm, args);
            Cursor = System.Windows.Forms.Cursors.Default;
            Application.DoEvents();

            if (res.DialogResult != DialogResult.OK)
                return result.FAIL;

            // Success depends only on the dialog result. The cloud, version, token and key fields
            // are copied whatever their values, and RunAbacus relies on Cloud and CloudView.
            Args.DataBase = args.DB;
            Args.DataBaseServer = args.DBServer;
            Args.Provider = args.Provider;
            Args.ConnectionName = args.ConnectionName;
            Args.UserName = args.UserName;
            Args.Password = args.Password;
            Args.AbacusServerLocation = args.ServerLocation;
            Args.AbacusDatabaseName = args.DatabaseName;
            Args.AbacusDatabaseAlias = args.DatabaseAlias;
            Args.Cloud = args.Cloud;
            Args.CloudView = args.CloudView;
            Args.Version = args.Version;
            Args.DeveloperToken = args.DeveloperToken;
            Args.ApplicationKey = args.ApplicationKey;

            return result.SUCCESS;
        }

        /// <summary>
        /// Checks that the components a provider needs are installed. ODBC, OleDb, Hive and the two
        /// Google providers skip the check. For the rest, a probe database lists missing
        /// components; if any are missing, the setup form is shown and the list is read again. Any
        /// exception from the probe counts as missing components and gives FAIL.
        /// </summary>
        private result ValidatePreRequisits(String provider)
        {
            if (provider.Equals("ODBC", StringComparison.OrdinalIgnoreCase) ||
                provider.Equals("OleDb", StringComparison.OrdinalIgnoreCase) ||
                provider.Equals("Hive", StringComparison.OrdinalIgnoreCase) ||
                provider.Equals("GoogleAdwords", StringComparison.OrdinalIgnoreCase) ||
                provider.Equals("GoogleAnalytics", StringComparison.OrdinalIgnoreCase))
                return result.SUCCESS;

            Cursor = System.Windows.Forms.Cursors.WaitCursor;
            try
            {
                // The probe database exists only for this check and is disposed when the block
                // ends.
                using (IDatabase db = ProvidersService.GetDatabase(provider))
                {
                    List<String> missing = db.GetMissingPrerequisites();
                    if (missing.Count > 0)
                    {
                        // After the setup form is shown, the list of missing prerequisites is
                        // read again. Only a list that is still non-empty on this second read
                        // blocks the provider.
                        using (ComponentSetupForm componentSetupForm = new ComponentSetupForm())
                        {
                            componentSetupForm.ShowDialog();
                        }
                        missing = db.GetMissingPrerequisites();
                        if (missing.Count > 0)
                        {
                            _env.FrameManager.ShowMessageBox("Required components are missing.  You must install them first.", "Missing Components",
                                MessageBoxButtons.OK, MessageBoxIcon.Error);
                            Cursor = System.Windows.Forms.Cursors.Default;
                            return result.FAIL;
                        }
                    }
                }
            }
            catch
            {
                _env.FrameManager.ShowMessageBox("Required components are missing.  You must install them first.", "Missing Components",
                    MessageBoxButtons.OK, MessageBoxIcon.Error);
                Cursor = System.Windows.Forms.Cursors.Default;
                return result.FAIL;
            }
            Cursor = System.Windows.Forms.Cursors.Default;
            return result.SUCCESS;
        }
        #endregion

        #region Popup tree

        /// <summary>
        /// Closes the popup when it exists and is shown; otherwise it does nothing.
        /// </summary>
        public void ClosePopup()
        {
            if (_popuptree == null)
                return;

            if (_popuptree.IsShown)
                _popuptree.Close();
        }

        /// <summary>
        /// Restores cursor-driven highlighting on every row. PopupClosed calls it to undo the FIXED
        /// highlight that OpenPopup sets on the row that opened the popup.
        /// </summary>
        private void ResetHighlights()
        {
            SetTreeHighlightMode(tBusiness, ListLargeIconImplementation.HighlightModes.FROMCURSOR);
			SetTreeHighlightMode(tDatabases, ListLargeIconImplementation.HighlightModes.FROMCURSOR);
            SetTreeHighlightMode(tFiles, ListLargeIconImplementation.HighlightModes.FROMCURSOR);
        }

        /// <summary>
        /// Turns highlighting off for every row of all three trees.
        /// </summary>
        private void DisableHighlights()
        {
            SetTreeHighlightMode(tBusiness, ListLargeIconImplementation.HighlightModes.NONE);
			SetTreeHighlightMode(tDatabases, ListLargeIconImplementation.HighlightModes.NONE);
            SetTreeHighlightMode(tFiles, ListLargeIconImplementation.HighlightModes.NONE);
        }

		/// <summary>
		/// Walks only the tree's top-level nodes. Triangle-button rows are tested first; rows with
		/// any other implementation are left alone. A null tree or node collection is ignored.
		/// </summary>
		private void SetTreeHighlightMode(CustomTree tree, ListLargeIconImplementation.HighlightModes mode) 
		{
			if (tree == null || tree.Nodes == null)
				return;
			
			for (int i = 0; i < tree.Nodes.Count; i++)
			{
				CustomTreeNode node = tree.Nodes[i];
				if (node.Implementation is ListLargelIconWithTriangularButton)
					(node.Implementation as ListLargelIconWithTriangularButton).HighlightMode = mode;
                else
                    if (node.Implementation is ListLargeIconImplementation)
                        (node.Implementation as ListLargeIconImplementation).HighlightMode = mode;
			}
		}

        /// <summary>
        /// Applies one caller-chosen mode to all three trees, like ResetHighlights and
        /// DisableHighlights with a free mode.
        /// </summary>
        private void SetHighlightModeForAllTrees(ListLargeIconImplementation.HighlightModes mode)
        {
            SetTreeHighlightMode(tBusiness, mode);
            SetTreeHighlightMode(tDatabases, mode);
            SetTreeHighlightMode(tFiles, mode);
        }

        #region handling access to unlicensed provider

        bool _toolTipWasInited = false;
        /// <summary>
        /// Balloon tooltip shown over unlicensed areas; built by InitLicenseToolTips.
        /// </summary>
        TooltipData _toolTipLicenseRequired;
        /// <summary>
        /// Rectangles in this control's coordinates; AskForUpgrade adds one per unlicensed provider
        /// row, and mouse moves are hit-tested against them.
        /// </summary>
        List<System.Drawing.Rectangle> _unlicensedAreas;
        private void SetToolTipAppearance(TooltipData ttipdata)
        {
            ttipdata.TooltipType = TooltipType.Balloon;
            ttipdata.AllowMouseOver = true;
            ttipdata.VerticalAlignment = TooltipVerticalAlignment.Bottom;
            ttipdata.HorizontalAlignment = TooltipHorizontallAlignment.Left;
        }

        /// <summary>
        /// Builds the upgrade tooltip text (a header, a blank line, then the instruction) and
        /// applies the balloon appearance.
        /// </summary>
        private void InitLicenseToolTips()
        {   
            StringBuilder sb = new StringBuilder();
            TooltipData.AppendHeaderText(sb, "Upgrade your account");
            TooltipData.AppendNewLine(sb);
            TooltipData.AppendNewLine(sb);
            TooltipData.AppendText(sb, "Click the \"Upgrade Account\" button and start using the provider !!!");
            _toolTipLicenseRequired = new TooltipData(sb.ToString());
            SetToolTipAppearance(_toolTipLicenseRequired);
        }

        /// <summary>
        /// True when the point lies in any recorded rectangle; false when none are recorded.
        /// </summary>
        bool IsInUnlicensedArea(int posX, int posY)
        {
            if (_unlicensedAreas == null)
                return false;

            for (int i = 0; i < _unlicensedAreas.Count; i++)
                if (_unlicensedAreas[i].Contains(posX, posY))
                    return true;

            return false;
        }

        /// <summary>
        /// Shows the upgrade tooltip while the pointer is inside an unlicensed area and hides any
        /// tooltip otherwise.
        /// </summary>
        private void NonLicensedProvider_MouseMove(object sender, MouseEventArgs e)
        {
            if (IsInUnlicensedArea(e.X, e.Y))
                _env.TooltipManager.Show(_toolTipLicenseRequired);
            else
                _env.TooltipManager.Hide();
        }

        /// <summary>
        /// Marks a provider row as needing an upgrade. It flags the parent view, disables the row
        /// and records a strip two rows high at the bottom of the databases tree. With the
        /// designer's layout (tree at 16,16 and 258 by 288), RowHeight 36 and this control at 0,0,
        /// that gives sy = 72, y = 16 + 288 - 72 = 232, and the rectangle (16, 232, 258, 72).
        /// Without a parent view nothing changes.
        /// </summary>
        private void AskForUpgrade(CustomTreeNode node)
        {
            var parent = GetParentView();
            if (parent == null)
                return;

            parent.UpgradeAccount = true;

            node.Enabled = false;

            int count = node.Parent.Nodes.Count;

            int sx = tDatabases.Width;
            int sy = tDatabases.RowHeight*2;

            int x = tDatabases.Location.X + Location.X;
            int y = (tDatabases.Location.Y + tDatabases.Height - sy) + Location.Y;

            if (_unlicensedAreas == null)
                _unlicensedAreas = new List<System.Drawing.Rectangle>();
            _unlicensedAreas.Add(new System.Drawing.Rectangle(x, y, sx, sy));

            if (!_toolTipWasInited)
                InitLicenseToolTips();

            this.MouseMove += new MouseEventHandler(NonLicensedProvider_MouseMove);
        }

        /// <summary>
        /// Same as the other overload, but it also appends " *" to the caption and hooks the row
        /// implementation's MouseMove instead of this control's.
        /// </summary>
        private void AskForUpgrade(ListLargeIconImplementation imp, CustomTreeNode node)
        {   
            var parent = GetParentView();
            if (parent == null)
                return;

            parent.UpgradeAccount = true;

            node.Caption += " *";

            node.Enabled = false;

            int count = node.Parent.Nodes.Count;

            int sx = tDatabases.Width;
            int sy = tDatabases.RowHeight*2;

            int x = tDatabases.Location.X + Location.X;
            int y = (tDatabases.Location.Y + tDatabases.Height - sy) +  Location.Y;

            if (_unlicensedAreas == null)
                _unlicensedAreas = new List<System.Drawing.Rectangle>();
            _unlicensedAreas.Add(new System.Drawing.Rectangle(x, y, sx, sy));

			if (!_toolTipWasInited)
				InitLicenseToolTips();

            imp.MouseMove += new MouseEventHandler(NonLicensedProvider_MouseMove);
        }
        #endregion

		/// <summary>
		/// Adds one clickable row for a provider. The two Google providers always get a plain row
		/// and no licence check. Other providers with saved connections (except the Abacus key) get
		/// a row with a triangle that opens the popup. All others get a plain row. Rows of
		/// providers that ProvidersService does not support go to AskForUpgrade. Example: "MySql"
		/// with two saved connections gets a triangle row.
		/// </summary>
		private void AddProvider(string provider, CustomTree tree, Image image)
		{
			if (tree == null)
				return;

			// Needs _connectionsNames, which Init creates before calling PopulateTree.
			int numOfConnections = _connectionsNames.NumOfConnections(provider);

			// The provider string is the node key; ClickedProvider and DropDownProvider read it
			// back to run the provider or open its popup.
			CustomTreeNode node = new CustomTreeNode(GetFriendlyName(provider), provider);
			node.Image = image;

			if (provider.Equals("GoogleAnalytics", StringComparison.OrdinalIgnoreCase) || provider.Equals("GoogleAdwords", StringComparison.OrdinalIgnoreCase))
			{
				ListLargeIconImplementation list = new ListLargeIconImplementation();
				list.HighlightMouseOver = true;
				list.MouseClick += new MouseEventHandler(ClickedProvider);
				node.Implementation = list;
				tree.Nodes.Add(node);
			}
			else
				if (numOfConnections > 0 && provider.ToLower() != "Abacus".ToLower())
				{
					ListLargelIconWithTriangularButton list = new ListLargelIconWithTriangularButton();
					list.HighlightMouseOver = true;
					list.MouseClick += new MouseEventHandler(ClickedProvider);
					node.Implementation = list;
					tree.Nodes.Add(node);

                    if (!InformationSourceManager.ProvidersService.IsSupported(provider))
					    AskForUpgrade(list, node);
				}
				else
				{
					ListLargeIconImplementation list = new ListLargeIconImplementation();
					list.HighlightMouseOver = true;
					list.MouseClick += new MouseEventHandler(ClickedProvider);
					node.Implementation = list;
					tree.Nodes.Add(node);

                    if (!InformationSourceManager.ProvidersService.IsSupported(provider))
					    AskForUpgrade(list, node);
				}
		}

        /// <summary>
        /// Adds a bold caption row with no triangle, no image, no mouse-over highlight and no click
        /// handler, so clicking it does nothing.
        /// </summary>
        private void AddHeader(CustomTree tree, string header)
        {
            if (tree == null)
                return;

            CustomTreeNode node = new CustomTreeNode(header);
            ListLargelIconWithTriangularButton list = new ListLargelIconWithTriangularButton();
            node.Implementation = list;
			list.Font = DrawingConstants.DefaultBoldFont;
			list.ShowTriangle = false;
			list.Font = DrawingConstants.DefaultBoldFont;
			list.HighlightMouseOver = false;

            node.Image = null;
            tree.Nodes.Add(node);
        }

		/// <summary>
		/// Exact, case-sensitive match on the header text; any other text gives null.
		/// </summary>
		CustomTree GetTree(string header)
		{
			switch (header)
			{
				case "Databases":		return tDatabases;
				case "Files":			return tFiles;
				case "Web Services":	return tBusiness;
			}
			return null;
		}

        /// <summary>
        /// Adds the header row, then one row per provider in list order. Empty or null lists add
        /// nothing, not even the header.
        /// </summary>
        private void PopulateTree(List<string> providers, string header)
        {
            if (providers == null || providers.Count == 0)
                return;

			Cursor = System.Windows.Forms.Cursors.WaitCursor;

			CustomTree tree = GetTree(header);

            AddHeader(tree, header);

            foreach (string provider in providers)
            {
				AddProvider(provider, tree, GetImage(provider));
			}
			Cursor = System.Windows.Forms.Cursors.Default;
        }

		/// <summary>
		/// Returns null when Init has not yet built the connection names.
		/// </summary>
		private List<LanveRel.Visualization.Canvas.GraphicElements.TreeNode> GetProviderTree(string provider)
		{
			if (_connectionsNames == null)
				return null;

			return _connectionsNames.GetTree(provider);
		}

		/// <summary>
		/// Shows the provider's saved connections under its row. Providers without saved
		/// connections return at once. The sender row must use the triangle-button implementation,
		/// which AddProvider gives only to providers with saved connections. The popup is created
		/// once; its owner is the containing form if that form is a popup owner window, otherwise
		/// the environment window.
		/// </summary>
		private void OpenPopup(string provider, CustomTreeNode senderTreeNode)
		{
			List<LanveRel.Visualization.Canvas.GraphicElements.TreeNode> tree = _connectionsNames.GetTree(provider);

			if (tree == null || tree.Count == 0)
				return;

			(senderTreeNode.Implementation as ListLargelIconWithTriangularButton).HighlightMode = ListLargeIconImplementation.HighlightModes.FIXED;

			if (_popuptree == null)
			{
				IPopupOwnerWindow popowner = _env.GetEnvironmentWindow();

				Form form = FindForm();
				if (form is IPopupOwnerWindow)
					popowner = form as IPopupOwnerWindow;

				_popuptree = new PopupTree(this, popowner);
				_popuptree.Tree.ImageSize = Size.Empty;
				_popuptree.Tree.DrawCheckBoxes = false;
				_popuptree.AutoSetBounds = false;
			}

			// Clearing, filling, fitting and positioning happen inside one update bracket.
			_popuptree.Tree.BeginUpdate();
			{
				_popuptree.Tree.Nodes.Clear();
				_popuptree.Tree.Nodes.AddRange(tree.ToArray());
				_popuptree.FitToContent();

				Point Loc;
                // Right-aligns the popup under the row, in screen coordinates. Example:
                // PopupBounds (100, 200, 258, 36) and a popup 150 wide give x = 100 + 258 - 150 -
                // 2 = 206 and y = 236.
                var x = PopupBounds.Location.X + PopupBounds.Width - _popuptree.Width - 2;
                Loc = new Point(x, PopupBounds.Location.Y + PopupBounds.Height);
				_popuptree.Location = Loc;
			}
			_popuptree.Tree.EndUpdate();

			_popuptree.ShowPopup();
			_currentProvider = provider;
		}

		/// <summary>
		/// The sender is the row's CustomTreeNode. The row bounds come in tree coordinates and are
		/// moved to screen coordinates before OpenPopup reads PopupBounds.
		/// </summary>
		private void DropDownProvider(object sender, EventArgs e)
		{
			string provider = ((sender as CustomTreeNode).Key).ToString();

			PopupBounds = ((sender as CustomTreeNode).Implementation as ListLargelIconWithTriangularButton).Bounds;
			// Changes the backing field in place, so after this line PopupBounds holds the screen
			// position; it must follow the bounds assignment above.
			_rect.Location = (sender as CustomTreeNode).TreeView.PointToScreen(_rect.Location);

			OpenPopup(provider, (sender as CustomTreeNode));
		}

        /// <summary>
        /// Click handler for every provider row. A click on a row's triangle opens the popup of
        /// saved connections, whatever the mouse button. Otherwise only a left click with no run in
        /// progress runs the provider. Success marks Args and closes the parent frame; failure adds
        /// a tracer step.
        /// </summary>
        private void ClickedProvider(object sender, MouseEventArgs e)
        {
            if (sender is ListLargelIconWithTriangularButton && (sender as ListLargelIconWithTriangularButton).IsMouseOverTriangle)
            {
                DropDownProvider((sender as ListLargelIconWithTriangularButton).Node, e);
                return;
            }

			if (e.Button != MouseButtons.Left)
				return;

			if (!this.NoSemaphores)
				return;

			_semaphore++;
	
			// The event args carry the clicked tree node, whose key is the provider string set in
			// AddProvider.
			string key = _currentProvider = ((e as CustomTreeNodeMouseArgs).TreeNode.Key).ToString();
			result createNewDataSourceResult = RunProvider(key);

			// The counter goes back to zero before the result is handled, so the next click is
			// accepted once this run returns.
			_semaphore--;

            Cursor = System.Windows.Forms.Cursors.Default;

            if (createNewDataSourceResult == result.SUCCESS)
			{
				Args.Result = MasterWizardData.RESULT.SUCCESS;

				NewConnectionView f = GetParentView();
				if (f != null)
				{
                    f.ParentFrame.Close();
				}
			}
			else
				StepIn();
		}

        #endregion

		#region IPopupOwner implementation
		/// <summary>
		/// Called when the popup of saved connections closes. A pick must carry an
		/// InformationSourceDocument in its Tag; it becomes Args.ISD. The mode is forced to ADD
		/// unless Args is in APPEND, either APPENDREPLACE mode or ABACUS_ADD_TABLE. Args.Tracer
		/// must already exist, because its mode is set with no null check.
		/// </summary>
		public void PopupClosed(EventHandler afterUpdateCallback)
		{
			ResetHighlights();

			if (_popuptree.Tree.SelectedNodes.Count == 0)
				return;

			String text = _popuptree.Tree.SelectedNodes[0].Text;
			_selectedISD = _popuptree.Tree.SelectedNodes[0].Tag as InformationSourceDocument;
			// Clearing the selection means a later close without a new pick returns at the count
			// check above.
			_popuptree.Tree.ClearSelection();

			if (_selectedISD == null)
				return;

            Args.ISD = _selectedISD;
            if (Args.MODE != MasterWizardData.MODES.APPEND &&
                Args.MODE != MasterWizardData.MODES.APPENDREPLACE_APPEND && Args.MODE != MasterWizardData.MODES.APPENDREPLACE_REPLACE &&
                Args.MODE != MasterWizardData.MODES.ABACUS_ADD_TABLE)
            {
                Args.MODE = MasterWizardData.MODES.ADD;
            }
			// AUTO while the stored connection runs; it is switched back to MANUAL if the run
			// fails.
			Args.Tracer.Mode = WizardTracer.MODE.AUTO;
			
			if (RunProvider(Args.ISD.Provider) == result.SUCCESS)
			{
				Args.Result = MasterWizardData.RESULT.SUCCESS;
                NewConnectionView f = GetParentView();
                if (f != null)
                {
                    f.ParentFrame.Close();
                }
                return;
			}
           	
			Args.Tracer.Mode = WizardTracer.MODE.MANUAL;
			StepIn();
                
            // StepIn records the failure on the current tracer first; ResetArgs then keeps that
            // tracer in the fresh Args.
            ResetArgs();
		}

		/// <summary>
		/// Screen rectangle of the row that opened the popup, used to place it; DropDownProvider
		/// sets it.
		/// </summary>
		public Rectangle PopupBounds {
			get
			{
				return _rect;
			}
			set{_rect = value;}
		}

		#endregion
		
		private Rectangle _rect;

		/// <summary>
		/// Runs the Abacus provider: it opens the connection dialog with Args.Provider, which
		/// RunProvider set. In ABACUS_ADD_TABLE mode it loads the server and stops with SUCCESS
		/// once a cloud is set. Otherwise it adds an information source through the manager's
		/// AddInformationSource command, using the chosen cloud view and connection name.
		/// </summary>
		private result RunAbacus()
		{
			result createNewDataSourceResult = result.FAIL;

			PropertiesWizardHandler handler = new PropertiesWizardHandler(ENV);

			createNewDataSourceResult = OpenServer(Args.Provider);
			if (createNewDataSourceResult == result.FAIL)
				return result.FAIL;
			
			if (Args.MODE == MasterWizardData.MODES.ABACUS_ADD_TABLE)
			{
				WizardHandler.result res = handler.LoadServer(Args, ParentForm);
				if (res == WizardHandler.result.FAIL){
					return NewConnection.result.FAIL;
				}
				
				if (Args.MODE == MasterWizardData.MODES.ABACUS_ADD_TABLE && Args.Cloud != null)
                {
					return NewConnection.result.SUCCESS;
				}
			}

			// The command is looked up by name on the manager document.
			AddInformationSourceCommand buildCommand = ((ApplicationDocument)InformationSourceManagerDocument.GetManager()).CreateCommand("AddInformationSource") as AddInformationSourceCommand;
			buildCommand.Env = _env;
			buildCommand.Execute(Args.CloudView, Args.ConnectionName);

            return NewConnection.result.SUCCESS;
		}
		/// <summary>
		/// Runs the delimited-text provider. The spreadsheet, Access, server and Google runners
		/// follow the same pattern. First the connection is opened. In
		/// ABACUS_CHANGE_PROVIDER_DATABASE mode the method returns SUCCESS with no metadata.
		/// Otherwise it builds a metadata definition named after the file and hands Args to the
		/// handler's CSV step.
		/// </summary>
		private result RunCSV()
		{
			result createNewDataSourceResult = result.FAIL;

			PropertiesWizardHandler handler = new PropertiesWizardHandler(ENV);

			createNewDataSourceResult = OpenCSV();
			if (createNewDataSourceResult == result.FAIL)
				return result.FAIL;

            if (Args.MODE == MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_DATABASE)
            {
                return NewConnection.result.SUCCESS;
            }
			
			Args.MDD = MetaDataDefinitionWizardHandler.CreateMetaDataDefinition(Args.Provider, Args.FileName, Args.DataBase, Args.DataBaseServer, Args.ConnectionName);
			
			WizardHandler.result res = handler.LoadCSV(Args, ParentForm);
			
			if (res == WizardHandler.result.SUCCESS)
				return NewConnection.result.SUCCESS;
			
			return NewConnection.result.FAIL;
		}

		/// <summary>
		/// Spreadsheet files use the handler's spreadsheet step after the shared open-then-describe
		/// sequence.
		/// </summary>
		private result RunExcel()
		{
			result createNewDataSourceResult = result.FAIL;

			PropertiesWizardHandler handler = new PropertiesWizardHandler(ENV);

			createNewDataSourceResult = OpenExcel();
			if (createNewDataSourceResult == result.FAIL)
				return result.FAIL;

            if (Args.MODE == MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_DATABASE)
            {
                return NewConnection.result.SUCCESS;
            }

            Args.MDD = MetaDataDefinitionWizardHandler.CreateMetaDataDefinition(Args.Provider, Args.FileName, Args.DataBase, Args.DataBaseServer, Args.ConnectionName);
			
			WizardHandler.result res = handler.LoadSpreadSheet(Args, ParentForm);
			
			if (res == WizardHandler.result.SUCCESS)
				return NewConnection.result.SUCCESS;
			
			return NewConnection.result.FAIL;
		}

		/// <summary>
		/// Access files are handed to the handler's server step, with the server object that
		/// OpenAccess built.
		/// </summary>
		private result RunAccess()
		{
			result createNewDataSourceResult = result.FAIL;

			PropertiesWizardHandler handler = new PropertiesWizardHandler(ENV);

			createNewDataSourceResult = OpenAccess();
			if (createNewDataSourceResult == result.FAIL)
				return result.FAIL;

            if (Args.MODE == MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_DATABASE)
            {
                return NewConnection.result.SUCCESS;
            }

            Args.MDD = MetaDataDefinitionWizardHandler.CreateMetaDataDefinition(Args.Provider, Args.FileName, Args.DataBase, Args.DataBaseServer, Args.ConnectionName);
			
			WizardHandler.result res = handler.LoadServer(Args, ParentForm);
			
			if (res == WizardHandler.result.SUCCESS)
				return NewConnection.result.SUCCESS;
			
			return NewConnection.result.FAIL;
		}

        /// <summary>
        /// Server providers name the metadata after the database, or after the connection name when
        /// the database name is empty. Example: DatabaseName "" and ConnectionName "Sales" give
        /// "Sales". Args.DataBase must be non-null here, because its name is read without a check.
        /// </summary>
        private result RunServer()
        {
            result createNewDataSourceResult = result.FAIL;

            PropertiesWizardHandler handler = new PropertiesWizardHandler(ENV);

            createNewDataSourceResult = OpenServer(Args.Provider);
            if (createNewDataSourceResult == result.FAIL)
                return result.FAIL;

            if (Args.MODE == MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_DATABASE)
            {
                return NewConnection.result.SUCCESS;
            }

            Args.MDD = MetaDataDefinitionWizardHandler.CreateMetaDataDefinition(Args.Provider,
                (String.IsNullOrEmpty(Args.DataBase.DatabaseName) ? Args.ConnectionName : Args.DataBase.DatabaseName),
                Args.DataBase, Args.DataBaseServer, Args.ConnectionName);

            WizardHandler.result res = handler.LoadServer(Args, ParentForm);

            if (res == WizardHandler.result.SUCCESS)
                return NewConnection.result.SUCCESS;

            return NewConnection.result.FAIL;
        } 

        /// <summary>
        /// Google providers use the same database-or-connection naming as RunServer and the
        /// handler's server step.
        /// </summary>
        private result RunGoogle()  // Google
        {
            result createNewDataSourceResult = result.FAIL;

            PropertiesWizardHandler handler = new PropertiesWizardHandler(ENV);

            createNewDataSourceResult = OpenGoogle(Args.Provider);
            if (createNewDataSourceResult == result.FAIL)
                return result.FAIL;

            if (Args.MODE == MasterWizardData.MODES.ABACUS_CHANGE_PROVIDER_DATABASE)
            {
                return NewConnection.result.SUCCESS;
            }

            Args.MDD = MetaDataDefinitionWizardHandler.CreateMetaDataDefinition(Args.Provider,
                (String.IsNullOrEmpty(Args.DataBase.DatabaseName) ? Args.ConnectionName : Args.DataBase.DatabaseName),
                Args.DataBase, Args.DataBaseServer, Args.ConnectionName);

            WizardHandler.result res = handler.LoadServer(Args, ParentForm);

            if (res == WizardHandler.result.SUCCESS)
                return NewConnection.result.SUCCESS;

            return NewConnection.result.FAIL;
        }

        /// <summary>
        /// Entry point for every provider run, matching keys without regard to case. Prerequisites
        /// are checked first, which may show the setup form. The file providers set Args.Provider
        /// inside their Open* methods. Server, Google and Abacus keys are stored in Args.Provider
        /// here, because their Run* methods read it. Example: "mysql" goes to RunServer. An
        /// unmatched key returns FAIL without a message.
        /// </summary>
        public result RunProvider(String provider)
        {
            result validated = ValidatePreRequisits(provider);
            if (validated == result.FAIL)
                return result.FAIL;

			if ("OleDb".Equals(provider, StringComparison.OrdinalIgnoreCase))
				Cursor = System.Windows.Forms.Cursors.Default;
			else
				Cursor = System.Windows.Forms.Cursors.WaitCursor;

			if (provider.ToLower() == ("CSV").ToLower()) // CSV
			{
				return RunCSV();
			}
			else if (provider.ToLower() == ("Excel").ToLower() || provider.ToLower() == ("Microsoft Excel 2007").ToLower()) // Excel
			{
				return RunExcel();
			}
            else if (provider.ToLower() == ("Access2007").ToLower()) // Access
            {
                return RunAccess();
            }
            else if (provider.ToLower() == ("SQL").ToLower() ||
            provider.ToLower() == ("SQL2005").ToLower() ||
            provider.ToLower() == ("SQLite").ToLower() ||
            provider.ToLower() == ("Oracle").ToLower() ||
            provider.ToLower() == ("MySql").ToLower() ||
            provider.ToLower() == ("MSOlap8").ToLower() ||
            provider.ToLower() == ("MSOlap9").ToLower() ||
            provider.ToLower() == ("AmazonS3").ToLower() || // S3
            provider.ToLower() == ("AmazonCloudFront").ToLower() ||
            provider.ToLower() == ("ZohoCRM").ToLower() || // ZohoCRM
            provider.ToLower() == ("Google Spreadsheets").ToLower() ||
            provider.ToLower() == ("ODBC").ToLower() ||
			provider.ToLower() == ("Hive").ToLower() ||
			provider.ToLower() == ("OleDb").ToLower() ||
			provider.ToLower() == ("QuickBooks").ToLower() ||
            provider.ToLower() == ("QuickBase").ToLower() ||
			provider.ToLower() == ("SalesForce").ToLower() ||
			provider.ToLower() == ("RedShift").ToLower() ||
            provider.ToLower() == ("HerokuPostgres").ToLower() ||
			provider.ToLower() == ("Zendesk").ToLower() ||
			provider.ToLower() == ("PostgreSQL").ToLower()
			)
            {
                Args.Provider = provider;
                return RunServer();
            }
            else if (provider.Equals("GoogleAdwords", StringComparison.OrdinalIgnoreCase) || provider.Equals("GoogleAnalytics", StringComparison.OrdinalIgnoreCase)) // Google
            {
                Args.Provider = provider;
                return RunGoogle();
            }
            else if (provider.ToLower() == ("Abacus").ToLower()) // Abacus
            {
                Args.Provider = provider;
                return RunAbacus();
            }
            Cursor = System.Windows.Forms.Cursors.Default;
            return result.FAIL;
		}
		
        /// <summary>
        /// Records a "New Connection" step, index 0, for the current provider. It creates the
        /// tracer when Args has none and otherwise appends the step.
        /// </summary>
        private void StepIn()
        {
            _currentStep = new Step("New Connection", 0, _args.Provider);
            if (_args.Tracer == null)
            {
                _args.Tracer = new WizardTracer(_currentStep);
            }
            else
            {
                _args.Tracer.AddStep(_currentStep);
            }
        }
        /// <summary>
        /// Most recent step added by StepIn.
        /// </summary>
        private Step _currentStep;

    }
}
