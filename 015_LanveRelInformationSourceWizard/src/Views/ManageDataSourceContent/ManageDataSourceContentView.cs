/*
 * Runs a dialog that replaces, appends to, or deletes rows from the content of an existing data
 * source document; the radio buttons decide which Execute method the OK button runs. LoadView
 * receives the document and, optionally, a mode. TriggerAfterShown then launches a history query
 * and sets up the controls, tooltips and the grid's context menu. Replace and append connect to a
 * new or the saved origin through modal connection views and read its table schema into _lastDB
 * and _lastSchema. They then either hand these straight to a document command or open a
 * provider-specific wizard view fed through _masterData. Delete sends the history members checked
 * in the grid to a delete command, and a Result value flows back up so that only a success closes
 * the dialog.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using LanveRel.InformationSourceManager;
using LanveRel.InformationSourceManager.Commands;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceWizard.Handlers;
using LanveRel.InformationSourceWizard.Views.ConnectionProperties;
using LanveRel.InformationSourceWizard.Views.ConnectToDatabase;
using LanveRel.InformationSourceWizard.Views.CSV;
using LanveRel.InformationSourceWizard.Views.Database;
using LanveRel.InformationSourceWizard.Views.Excel;
using LanveRel.InformationSourceWizard.Views.Handlers;
using LanveRel.IntelliAppServices.Query;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Libraries.QuestionComposition.Data.Slicers.Selection;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Access2007;
using Prism.Libraries.QuestionComposition.Databases.AmazonS3;
using Prism.Libraries.QuestionComposition.Databases.CSV;
using Prism.Libraries.QuestionComposition.Databases.Excel;
using Prism.Libraries.QuestionComposition.Databases.Google.Spreadsheets;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES.Views;
using Prism.Runtime.AES.Windows;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Resources.Branding;

namespace LanveRel.InformationSourceWizard.Views.ManageDataSourceContent
{
    /// <summary>
    /// This class will replace the data/schema for an existing information source.
    /// (Alternative is to use the QuestionWizard.)
    /// </summary>
    public partial class ManageDataSourceContentView : FloatingView
    {
        public const string DIALOG_ID = "Manage Datasource Content";
        public const int RANK = 0;

        /// <summary>
        /// Placeholder shown in lblNewSource and held in _lastSource until an origin is chosen;
        /// SelectNewOrigin and rdBtnReplace_CheckedChanged compare against it by value, so editing
        /// the text here changes those checks too.
        /// </summary>
        private const string SELECT_LABEL = "Click the Select button and choose data origin...";
        /// <summary>
        /// Cell indexes into each history row; they follow the column order colDelete, colTime,
        /// colDescription given to gridHistory and the object array built in PopulateHistoryGrid.
        /// </summary>
        private const int COLUMN_DELETE = 0;
        private const int COLUMN_TIME = 1;
        private const int COLUMN_DESCRIPTION = 2;
        /// <summary>
        /// DataGridView reports -1 as the RowIndex of a column-header cell, which
        /// gridHistory_CellMouseDown uses to ignore header clicks.
        /// </summary>
        private const int HEADER_ROW = -1;

        #region ENUMS...
        /// <summary>
        /// Provider kinds used inside the view; GetProviderEnumeration and GetProviderName
        /// translate them to and from the provider strings stored on the document's parent
        /// connection, with NONE for anything unrecognised.
        /// </summary>
        private enum AvailableProviders
        {
            CSV,
            EXCEL2003,
            EXCEL2007,
            ACCESS,
            GOOGLE_SPREADSHEETS,
            NONE
        }

        /// <summary>
        /// Actions the dialog can run. The _mode property only yields APPEND, REPLACE, DELETE or
        /// NONE from the radio buttons; AUTO_REPLACE is only read from LoadView's second argument,
        /// and JOIN is only dispatched in btnOK_Click.
        /// </summary>
        public enum Modes
        {
            /// <summary>
            /// Add data.
            /// </summary>
            APPEND,

            /// <summary>
            /// Clean up (delete) and add.
            /// </summary>
            REPLACE,        // clean up and add
            /// <summary>
            /// When passed as LoadView's second argument, LoadView runs RunAutoReplace at once and
            /// returns false.
            /// </summary>
            AUTO_REPLACE,

            /// <summary>
            /// Deletion of data.
            /// </summary>
            DELETE,
            JOIN,
            NONE
        }

        /// <summary>
        /// Outcome of each step; btnOK_Click closes the dialog only when the chosen Execute method
        /// returns SUCCESS.
        /// </summary>
        private enum Result
        {
            SUCCESS,
            FAIL
        }
        #endregion

        #region FIELDS...
        /// <summary>
        /// Set from the document's provider string in TriggerAfterShown or RunAutoReplace; it
        /// selects the connect dialog, file filter, schema path and wizard view used later.
        /// </summary>
        private AvailableProviders _provider = AvailableProviders.NONE;

        private string _lastDescription = String.Empty;

        /// <summary>
        /// Path or database name of the origin to load from; it starts as SELECT_LABEL, becomes the
        /// document's saved database in SetInitialState or LoadView, and afterwards changes only
        /// when SelectNewOrigin gets OK from the file dialog.
        /// </summary>
        private string _lastSource = SELECT_LABEL;

        /// <summary>
        /// Needed to open the database after schema changes (for ex. using google sheets.)
        /// </summary>
        private string _user = String.Empty;

        /// <summary>
        /// Needed to open the database after schema changes.
        /// </summary>
        private string _pass = String.Empty;

        /// <summary>
        /// Saved origin captured in SetInitialState or LoadView; IsPassSchemaTypesNeeded compares
        /// _lastSource against it.
        /// </summary>
        private string _originalSourceFile = String.Empty;
        /// <summary>
        /// Description of the history row last right-clicked, used as the match key by the "same
        /// Description" menu commands.
        /// </summary>
        private string _currentDescription = String.Empty;

        /// <summary>
        /// Created in LoadView around the passed document; holds the document (DSD) plus the
        /// connection and metadata values that RunProvider hands to the provider wizard views.
        /// </summary>
        private MasterWizardData _masterData;
        /// <summary>
        /// Connection to the chosen origin, produced by the connect dialogs or
        /// DuplicateCurrentSchemaAndValidate; Append and Replace close it before running their
        /// command, and the failing branches of the Execute methods close it when still connected.
        /// </summary>
        private IDatabase _lastDB;

        // For Copy connection/replace only or if ran from Question Wizard
        private ITableSchema _lastSchema;
        /// <summary>
        /// CSV schema read back after UpdateSchema reopens the connection; OrderFieldsAndReplace
        /// passes it into the new definition when the provider is CSV.
        /// </summary>
        private CSVSchema _lastCsvSchema;
        /// <summary>
        /// Becomes true once btnSelect_Click has a chosen origin; the append option keeps OK
        /// disabled and shows the placeholder until then.
        /// </summary>
        private bool _wizardSelectionWasMade;

        // For Manual mode
        private Dictionary<IMember, IMember> _historyTuples;
        /// <summary>
        /// Set true when the history results were processed, or when no query thread was launched;
        /// TriggerBeforeClosure reads it.
        /// </summary>
        private bool _queringFinished;
        /// <summary>
        /// Runner for the history query; it is unsubscribed and disposed either in
        /// queryThread_ExecutionFinished or right away in InitHistory when no thread was launched.
        /// </summary>
        private QueryThread _queryThread;

        /// <summary>
        /// The current element for showing right tooltips.
        /// </summary>
        private Step _currentStep;

        /// <summary>
        /// Built once in InitToolTips, except _toolTipHistory, which is built only after the
        /// history query finishes, so hovering over History before then shows nothing.
        /// </summary>
        private TooltipData _toolTipAppend;
        private TooltipData _toolTipReplace;
        private TooltipData _toolTipDelete;
        private TooltipData _toolTipHistory;
        private TooltipData _toolTipSmartCheckUncheck;
        private TooltipData _toolTipOriginInformation;
        /// <summary>
        /// Keeps the smart check/uncheck hint to a single showing per view instance.
        /// </summary>
        private bool _smartToolTipWasShown;

        /// <summary>
        /// Context menu for gridHistory, built in CreateMenu and opened on right-click through
        /// OpenMenu.
        /// </summary>
        private PrismMenu _menu;
        #endregion

        /// <summary>
        /// Builds the controls and replaces the designer text of the delete and append description
        /// labels with branded versions; unlike the environment constructor it sets no title, frame
        /// type or sizes.
        /// </summary>
        public ManageDataSourceContentView()
        {
            InitializeComponent();

            // The sentence is split mid-word so that only its second half passes through
            // BrandStringFormatter, which fills the {0} placeholder from Brand.Brand_prism.
            lblDescriptDelete.Text = "<font color=\"#000000\">Selecting this option allows you to <b>delete</b> specific " +
                                     BrandStringFormatter.Convert("records from your {0} data source.</font>", Brand.Brand_prism);

            lblDescriptAppend.Text = "<font color=\"#000000\">Selecting this option <b>adds</b> new records into your exi" +
                                     BrandStringFormatter.Convert("sting {0} data source.</font>", Brand.Brand_prism);
        }

        /// <summary>
        /// For Question wizard.
        /// </summary>
        /// <param name="env"></param>
        public ManageDataSourceContentView(Prism.Runtime.AES.Host.Environment env)
            : base(env)
        {
            _provider = AvailableProviders.NONE;
            _lastDescription = String.Empty;
            _lastSource = SELECT_LABEL;
            _user = String.Empty;
            _pass = String.Empty;
            _originalSourceFile = String.Empty;
            _currentDescription = String.Empty;
            // The frame type is sizeable, but MinSize and MaxSize are both set below to the
            // control's Size after InitializeComponent (498 by 420 as designed), which pins the
            // frame at that size.
            FloatingFrameType = Prism.Runtime.AES.FloatingFrameType.SIZEABLE;

            InitializeComponent();

            lblDescriptDelete.Text = "<font color=\"#000000\">Selecting this option allows you to <b>delete</b> specific " +
                                     BrandStringFormatter.Convert("records from your {0} data source.</font>", Brand.Brand_prism);

            lblDescriptAppend.Text = "<font color=\"#000000\">Selecting this option <b>adds</b> new records into your exi" +
                                     BrandStringFormatter.Convert("sting {0} data source.</font>", Brand.Brand_prism);

            Title = "Manage Data Source Content";
            SubTitle = BrandStringFormatter.Convert("Replace/Append new data into your {0} data source.", Brand.Brand_prism);

            MinSize = MaxSize = Size;
            ViewDefaultSize = Size;
            ViewDefaultSize = Size;
            CancelButton = btnCancel;
        }

        /// <summary>
        /// Derived from the radio buttons on every read, checked in the order append, replace,
        /// delete. With none checked, as during an auto replace where the view is never set up, it
        /// yields NONE, which ConnectToFile, ConnectToGoogle and UpdateMasterWizardData all treat
        /// as a replace.
        /// </summary>
        private Modes _mode
        {
            get
            {
                if (rdBtnAppend.Checked)
                {
                    return Modes.APPEND;
                }
                else if (rdBtnReplace.Checked)
                {
                    return Modes.REPLACE;
                }
                else if (rdBtnDelete.Checked)
                {
                    return Modes.DELETE;
                }
                return Modes.NONE;
            }
        }

        /// <summary>
        /// Text passed to the commands and the wizard; an empty box gives "No Description", the
        /// same default PopulateHistoryGrid shows for entries without one.
        /// </summary>
        private string _description
        {
            get
            {
                if (!String.IsNullOrEmpty(txtBoxDescription.Text))
                {
                    return txtBoxDescription.Text;
                }
                return "No Description";
            }
        }

        /// <summary>
        /// True if the Provider of the Information source box has MixedDetectionModel.
        /// </summary>
        private bool _isMixedProvider
        {
            get
            {
                // Returns false unconditionally, so SetInitialState always takes the replace
                // branch and the radio handlers' mixed-provider terms drop out; for example, OK is
                // always enabled when Replace is checked.
                return false;
            }
        }

        /// <summary>
        /// Expects the DataSourceDocument in args[0] and optionally a Modes value in args[1]; both
        /// counts build a fresh MasterWizardData with MODE NONE. Any other argument count restores
        /// the cursor and throws ArgumentException. With AUTO_REPLACE, the saved database becomes
        /// both origin and original file, RunAutoReplace runs immediately, and false is returned
        /// without calling base.LoadView.
        /// </summary>
        public override bool LoadView(params object[] args)
        {
            Cursor = Cursors.WaitCursor;
            switch(args.Length)
            {
                case 1: // For Question Wizard.
                    _masterData = new MasterWizardData();
                    _masterData.MODE = MasterWizardData.MODES.NONE;
                    _masterData.DSD = (DataSourceDocument)args[0];
                    break;
                case 2:
                    _masterData = new MasterWizardData();
                    _masterData.MODE = MasterWizardData.MODES.NONE;
                    _masterData.DSD = (DataSourceDocument)args[0];

                    if ((Modes) args[1] == Modes.AUTO_REPLACE)
                    {
                        // Making both values equal keeps IsPassSchemaTypesNeeded true unless a new
                        // origin is picked, so ExecuteReplace copies the stored field data types
                        // onto the reread schema.
                        _originalSourceFile = _lastSource = _masterData.DSD.Parent.Database;
                        RunAutoReplace();
                        Cursor = Cursors.Default;
                        return false;
                    }
                    
                    break;
                default:
                    Cursor = Cursors.Default;
                    throw new ArgumentException("No Datasource argument recieved for Manage DataSource Content");
            }
            Cursor = Cursors.Default;
            return base.LoadView(args);
        }

        /// <summary>
        /// InitHistory is called first and finishes through queryThread_ExecutionFinished;
        /// provider, login and images come from the document's parent connection. Checking
        /// rdBtnAppend here fires its handler, and SetInitialState then checks rdBtnReplace, so the
        /// dialog opens on Replace. The menu has to exist before the first right-click on the grid.
        /// </summary>
        public override void TriggerAfterShown()
        {
            base.TriggerAfterShown();
            InitHistory();
            _provider = GetProviderEnumeration(_masterData.DSD.Parent.Provider);
            _user = _masterData.DSD.Parent.LoginData.User;
            _pass = _masterData.DSD.Parent.LoginData.Password;
            lblDescriptDelete.Visible = false;
            lblDescriptReplace.Visible = false;
            lblDescriptAppend.Visible = true;
            rdBtnAppend.Checked = true;
            btnOK.Enabled = false;
            btnSelect.Enabled = true;
            picBoxProvider.Image = ISImages.GetProviderImage(GetProviderName(_provider));
            picBoxHand.Image = ResourceExtractor.GetImage("DataWizard.sharing_48.png");
            picBoxOriginInformation.Image = ResourceExtractor.GetImage("DataWizard.information.png");
            picBoxHistory.Image = picBoxOriginInformation.Image;
            lblNewSource.Text = SELECT_LABEL;

            SetInitialState();

            InitToolTips();
            CreateMenu();
        }

        /// <summary>
        /// After the base call, an unfinished history query sets Cancel to false, so the close goes
        /// ahead.
        /// </summary>
        public override void TriggerBeforeClosure(IFloatingToolFrame owner, FormClosingEventArgs e)
        {
            base.TriggerBeforeClosure(owner, e);

            if (!_queringFinished)
            {
                e.Cancel = false;
            }
        }

        /// <summary>
        /// Runs from LoadView before the view is set up. Provider and login are read from the
        /// document's connection. If _lastSource is not found as a file by File.Exists, the user is
        /// asked for a new origin, and a cancelled or failed choice stops here. The Result of
        /// ExecuteReplace is not passed back to LoadView.
        /// </summary>
        private void RunAutoReplace()
        {
            _provider = GetProviderEnumeration(_masterData.DSD.Parent.Provider);
            _user = _masterData.DSD.Parent.LoginData.User;
            _pass = _masterData.DSD.Parent.LoginData.Password;
            if (!System.IO.File.Exists(_lastSource))
            {
                if (SelectNewOrigin(_masterData.DSD.Parent.Database) == Result.FAIL)
                {
                    return;
                }
            }
            ExecuteReplace();
        }

        private void PopulateHistoryToolTip()
        {
            _toolTipHistory = GetHistoryToolTip();
        }

        /// <summary>
        /// Adds one grid row per history pair: unchecked, the key member's caption as time, and the
        /// value member's caption as description. When the value member's Name equals the fixed
        /// marker string, "No Description" is kept instead. Enumerating a null _historyTuples
        /// throws, and the caller's catch absorbs that.
        /// </summary>
        private void PopulateHistoryGrid()
        {
            string description;
            string time;
            int rowIndex;
            foreach (KeyValuePair<IMember,IMember> tuple in _historyTuples)
            {
                description = "No Description";
                time = tuple.Key.Caption;
                if (tuple.Value.Name != "A56A9FC261A143a48F6019F602ABF409")
                {
                    description = tuple.Value.Caption;
                }

                // Rows.Add returns the new row's index; the key member goes into that row's Tag
                // because ExecuteDelete reads the members to delete back from there.
                rowIndex = gridHistory.Rows.Add(new object[] { false, time, description });
                gridHistory.Rows[rowIndex].Tag = tuple.Key;
            }
        }

        /// <summary>
        /// Result callback for the history query; a result that is not a UalDataReader leaves
        /// _historyTuples untouched.
        /// </summary>
        private void query_OnResult(QueryResult qresult)
        {
            if (!(qresult.ResultObj is UalDataReader))
            {
                return;
            }
            UalDataReader dataReader = (UalDataReader)qresult.ResultObj;
            _historyTuples = new Dictionary<IMember, IMember>();
            while(dataReader.Read())
            {
                // Key is the first foreground member and value the second, matching the two row
                // sections InitHistory builds; a repeated key makes Dictionary.Add throw.
                _historyTuples.Add(dataReader.ForegroundMembers[0], dataReader.ForegroundMembers[1]);
            }
            if (_historyTuples.Count == 0)
            {
                _historyTuples = null;
            }
        }

        /// <summary>
        /// Detaches the handler and disposes the thread before touching the results. The tooltip is
        /// built before the grid, so it already reflects the outcome even if grid population
        /// throws, for example when no rows were read and _historyTuples is null; either way
        /// _queringFinished ends up true.
        /// </summary>
        private void queryThread_ExecutionFinished(object sender, EventArgs e)
        {
            _queryThread.ExecutionFinished -= new EventHandler(queryThread_ExecutionFinished);
            _queryThread.Dispose();

            try
            {
                PopulateHistoryToolTip();
                PopulateHistoryGrid();
            }
            catch(Exception ex)
            {
                _queringFinished = true;
            }
            _queringFinished = true;
        }

        /// <summary>
        /// Initialize History.
        /// </summary>
        private void InitHistory()
        {
            // Without a document there is nothing to query, and _queringFinished stays false.
            if (_masterData == null || _masterData.DSD == null)
            {
                return;
            }
            // History lives in two dimensions looked up by fixed ids; if either is missing, the
            // query is skipped and the grid stays empty.
            DataSource dataSource = _masterData.DSD.DataSource;
            IDimension backDim = dataSource.Dimensions["8f185b32-5094-4338-96f4-a06e4432c3cc"];
            IDimension frontDim = dataSource.Dimensions["42d2330c-094a-41a6-8d9d-81a15eb7587f"];
            if (backDim == null || frontDim == null)
            {
                return;
            }
            try
            {
                // Two row sections, each taking all members at the last level of one dimension, so
                // every result row carries one member of each, in the order query_OnResult reads
                // them.
                Query dsQuery = new Query(dataSource);

                Prism.Libraries.QuestionComposition.Data.QuerySection qs = new QuerySection();
                qs.Slicers.Add(DescendantsSlicer.Create(backDim.LastLevel));
                dsQuery.Rows.Add(qs);

                QuerySection vertQs = new QuerySection();
                vertQs.Slicers.Add(DescendantsSlicer.Create(frontDim.LastLevel));
                dsQuery.Rows.Add(vertQs);

                UALQueryWrap query = new UALQueryWrap(_env, dsQuery, query_OnResult);
                _queryThread = new QueryThread(_env);
                _queryThread.ExecutionFinished += this.queryThread_ExecutionFinished;
                // Query returns whether any thread was started; when none was, the cleanup that
                // queryThread_ExecutionFinished would do is done here instead.
                bool anyThreadsLaunched = _queryThread.Query(new IntelliQueryCollection(IntelliQuery.Create(query)), true, true);
                if (!anyThreadsLaunched)
                {
                    _queryThread.ExecutionFinished -= new EventHandler(queryThread_ExecutionFinished);
                    _queryThread.Dispose();
                    _queryThread = null;
                    _queringFinished = true;
                }
            }
            catch(Exception e)
            {
                // This is the case of google spreadsheet of Canvas Users (not IS owners)
                rdBtnDelete.Enabled = false;
                // On any failure while building or launching the query, deletion and the History
                // link are taken away, and _queringFinished stays false.
                lblHistory.Visible = false;
            }
        }

        private void StepIn()
        {
        }

        /// <summary>
        /// Relevant when Replacing/Appending data.
        /// </summary>
        /// <returns></returns>
        private bool IsPassSchemaTypesNeeded()
        {
            // True while the origin is still the saved file; case is ignored, so "C:\Data\a.csv"
            // equals "c:\data\A.CSV". In that case ExecuteReplace copies the stored field data
            // types onto the reread schema.
            return _lastSource.Equals(_originalSourceFile, StringComparison.InvariantCultureIgnoreCase);
        }

        /// <summary>
        /// Reads the table schema of the freshly connected _lastDB. For CSV, a clone of the
        /// document's stored CSV schema is applied and the schema is read with an empty table name.
        /// The connection is then closed, given the same CSV schema again and reopened, leaving
        /// _lastDB connected and _lastCsvSchema set. Other providers read the table named by the
        /// definition's OriginalTable. Any exception gives FAIL, which ExecuteReplace routes to the
        /// provider wizard.
        /// </summary>
        private Result UpdateSchema()
        {
            try
            {
                if (_provider == AvailableProviders.CSV)
                {
                    ((CSVDatabase)_lastDB).CSVSchema = (ICSVSchema)_masterData.DSD.Definition.CSVSchema.Clone();
                    ((CSVDatabase)_lastDB).UpdateSchema();
                    // The CSV table schema is requested with an empty table name, as
                    // DuplicateCurrentSchemaAndValidate also does.
                    _lastSchema = _lastDB.GetTableSchema("");
                    ICSVSchema tmpCSVSchema = ((CSVDatabase)_lastDB).CSVSchema;
                    _lastDB.CloseConnection();
                    ((CSVDatabase)_lastDB).CSVSchema = tmpCSVSchema;
                    ((CSVDatabase)_lastDB).UpdateSchema();
                    _lastDB.OpenConnection();
                    _lastCsvSchema = (CSVSchema)((CSVDatabase)_lastDB).CSVSchema;
                }
                else
                {
                    _lastSchema= _lastDB.GetTableSchema(_masterData.DSD.Definition.OriginalTable);
                }
            }
            catch (Exception ex)
            {
                return Result.FAIL;
            }
            return Result.SUCCESS;
        }

        /// <summary>
        /// Opens the connection properties view modally with the current origin and login; the view
        /// returns the connection in args.DB. On anything but OK, a connection it left open is
        /// closed and nothing is stored; on OK, the connection becomes _lastDB. Every mode other
        /// than APPEND, NONE included, is sent as REPLACE.
        /// </summary>
        private Result ConnectToFile()
        {
            ConnectionPropertiesViewArgs args = new ConnectionPropertiesViewArgs();
            args.Provider = GetProviderName(_provider);
            args.DB = null;
            args.FileName = _lastSource;
            args.ConnectionName = String.Empty;
            args.UserName = _user;
            args.Password = _pass;
            args.Mode = (_mode == Modes.APPEND) ? MasterWizardData.MODES.APPEND : MasterWizardData.MODES.REPLACE;

            PrismDialogResultArgs result = _env.FrameManager.ShowFloatingModal(typeof(ConnectionPropertiesView), args);
            if (result.DialogResult != DialogResult.OK)
            {
                if (args.DB != null && args.DB.IsConnected)
                {
                    args.DB.CloseConnection();
                }
                return Result.FAIL;
            }
            _lastDB = args.DB;
            return Result.SUCCESS;
        }

        /// <summary>
        /// An already connected _lastDB is reused without showing any dialog. Otherwise the
        /// connect-to-database view opens with the saved server and connection title; APPEND maps
        /// to CONNECT and any other mode to EDIT. Failure handling matches ConnectToFile.
        /// </summary>
        private Result ConnectToGoogle()
        {
            if (_lastDB != null && _lastDB.IsConnected)
            {
                return Result.SUCCESS;
            }
            ConnectToDatabaseArgs args = new ConnectToDatabaseArgs();
            args.Provider = GetProviderName(_provider);
            args.DB = null;
            args.ConnectionName = _masterData.DSD.Parent.Title;
            // For this provider, _lastSource holds a database name rather than a file path.
            args.DatabaseName = _lastSource;
            args.UserName = _user;
            args.Password = _pass;
            args.Mode = (_mode == Modes.APPEND) ? ConnectToDatabaseArgs.MODES.CONNECT : ConnectToDatabaseArgs.MODES.EDIT;
            args.ServerLocation = _masterData.DSD.Parent.Server;
            args.IsCalledFromBIStudio = true;
            PrismDialogResultArgs result = _env.FrameManager.ShowFloatingModal(typeof (ConnectToDataBaseView), args);
            if (result.DialogResult != DialogResult.OK)
            {
                if (args.DB != null && args.DB.IsConnected)
                {
                    args.DB.CloseConnection();
                }
                return Result.FAIL;
            }
            _lastDB = args.DB;
            return Result.SUCCESS;
        }

        /// <summary>
        /// GOOGLE_SPREADSHEETS goes through the database connect view; every other provider, NONE
        /// included, goes through the file connection view.
        /// </summary>
        private Result Connect()
        {
            if (_provider == AvailableProviders.GOOGLE_SPREADSHEETS)
            {
                return ConnectToGoogle();
            }
            else
            {
                return ConnectToFile();
            }
        }

        /// <summary>
        /// Inverse of GetProviderEnumeration; the strings match the provider names stored on the
        /// document's connection, and NONE gives an empty string.
        /// </summary>
        private string GetProviderName(AvailableProviders provider)
        {
            switch (provider)
            {
                case AvailableProviders.CSV:
                    return "CSV";
                case AvailableProviders.EXCEL2003:
                    return "Excel";
                case AvailableProviders.EXCEL2007:
                    return "Microsoft Excel 2007";
                case AvailableProviders.ACCESS:
                    return "Access2007";
                case AvailableProviders.GOOGLE_SPREADSHEETS:
                    return "Google Spreadsheets";
                default:
                    return String.Empty;
            }
        }

        /// <summary>
        /// Lower-cases and trims before comparing, so " CSV " and "csv" both give CSV; any other
        /// string, including "AmazonS3", gives NONE. A null provider throws on ToLower.
        /// </summary>
        private AvailableProviders GetProviderEnumeration(string provider)
        {
            provider = provider.ToLower().Trim();

            if (provider == "CSV".ToLower().Trim())
            {
                return AvailableProviders.CSV;
            }
            else if (provider == "Excel".ToLower().Trim())
            {
                return AvailableProviders.EXCEL2003;
            }
            else if (provider == "Microsoft Excel 2007".ToLower().Trim())
            {
                return AvailableProviders.EXCEL2007;
            }
            else if (provider == "Access2007".ToLower().Trim())
            {
                return AvailableProviders.ACCESS;
            }
            else if (provider == "Google Spreadsheets".ToLower().Trim())
            {
                return AvailableProviders.GOOGLE_SPREADSHEETS;
            }
            return AvailableProviders.NONE;
        }

        /// <summary>
        /// Clears the wizard data after a new origin is picked, so connection, schema, metadata and
        /// result values from an earlier attempt do not reach the next wizard run; DSD and
        /// Description keep their values.
        /// </summary>
        private void ResetArgs()
        {
            _masterData.AddDataSource = false;
            _masterData.ConnectionName = null;
            _masterData.DataBase = null;
            _masterData.DataBaseServer = null;
            _masterData.FileName = null;
            _masterData.ISD = null;
            _masterData.MDD = null;
            _masterData.MODE = MasterWizardData.MODES.NONE;
            _masterData.Password = null;
            _masterData.Provider = null;
            _masterData.Result = MasterWizardData.RESULT.FAIL;
            _masterData.UpdatedCSVSchema = null;
            _masterData.UpdatedSchema = null;
            _masterData.UserName = null;
        }

        /// <summary>
        /// Shows the chosen origin and the provider icon once a selection is made.
        /// </summary>
        private void ShowNewSourceProperties()
        {
            lblNewSource.Text = _lastSource;
            lblNewSource.Visible = true;

            picBoxProvider.Visible = true;
        }

        /// <summary>
        /// Compares the schemas by column names only (COLUMN_NAMES_ONLY). The error box is
        /// optional: DuplicateCurrentSchemaAndValidate shows it, ExecuteReplace does not.
        /// </summary>
        private bool IdenticalSchems(ITableSchema originalSchema, ITableSchema updatedSchema, bool showErrorMessages)
        {
            TableSchemaDifferences diff = originalSchema.Compare(updatedSchema, TableSchemaDifferencesHandler.MatchTypes.COLUMN_NAMES_ONLY);
            if (diff.HasIdenticalFields)
            {
                return true;
            }
            else
            {
                if (showErrorMessages)
                {
                    _env.FrameManager.ShowErrorMessageBox("Cannot complete operation:\nSelected table does not have same fields as the original.", "Different Fields", MessageBoxButtons.OK);
                }
                return false;
            }
        }

        /// <summary>
        /// Reopens the document's saved origin with the saved login, builds the provider's database
        /// object, reads its table schema and checks that the column names match the stored
        /// definition. CSV returns early, with the stored CSV schema reapplied after closing. On
        /// success, _lastDB and _lastSchema hold the copy, closed. An exception shows a
        /// connectivity error, closes and clears both, and returns FAIL. An unrecognised provider
        /// returns FAIL without creating anything.
        /// </summary>
        private Result DuplicateCurrentSchemaAndValidate()
        {
            // Only lower-cased here, not trimmed, so a provider string with surrounding spaces
            // falls through to the FAIL branch.
            string provider = _masterData.DSD.Parent.Provider.ToLower();
            string fileName = _masterData.DSD.Parent.Database;
            string userName = _masterData.DSD.Parent.LoginData.User;
            string pass = _masterData.DSD.Parent.LoginData.Password;

            try
            {
                if (provider == "Access2007".ToLower())
                {
                    _lastDB = new Access2007Database(fileName, fileName, userName, pass);
                }
                else if (provider == "Google Spreadsheets".ToLower())
                {
                    _lastDB = new GSpreadsheetDatabase(fileName, userName, pass);
                }
                else if (provider == "AmazonS3".ToLower())
                {
                    _lastDB = new S3Database(fileName, userName, pass);
                }
                else if(provider == "CSV".ToLower())
                {
                    _lastDB = new CSVDatabase(fileName, null);
                    _lastDB.OpenConnection();
                    ((CSVDatabase)_lastDB).CSVSchema = (ICSVSchema)_masterData.DSD.Definition.CSVSchema.Clone();
                    ((CSVDatabase)_lastDB).UpdateSchema();
                    _lastSchema = _lastDB.GetTableSchema("");
                    if (!IdenticalSchems(_masterData.DSD.Definition.TableSchema, _lastSchema, true))
                    {
                        _lastDB = null;
                        _lastSchema = null;
                        return Result.FAIL;
                    }
                    ICSVSchema tmpCSVSchema = ((CSVDatabase)_lastDB).CSVSchema;
                    _lastDB.CloseConnection();
                    ((CSVDatabase)_lastDB).CSVSchema = tmpCSVSchema;
                    ((CSVDatabase)_lastDB).UpdateSchema();
                    return Result.SUCCESS;
                }
                else if (provider == "Excel".ToLower())
                {
                    _lastDB = new Excel2003Database(fileName, pass);
                }
                else if (provider == "Microsoft Excel 2007".ToLower())
                {
                    _lastDB = new Excel2003Database(fileName, pass);
                }
                else
                {
                    return Result.FAIL;
                }
                _lastDB.OpenConnection();
                _lastSchema = _lastDB.GetTableSchema(_masterData.DSD.DataSource.TableSchema.TableName);
                if (!IdenticalSchems(_masterData.DSD.Definition.TableSchema, _lastSchema, true))
                {
                    return Result.FAIL;
                }
            }
            catch (Exception ex)
            {
                // The message names the saved database from the document, since this method only
                // opens the saved origin.
                _env.FrameManager.ShowErrorMessageBox("Error opening the file: " + _masterData.DSD.Parent.Database + ".\n\nVerify file exists and edit the connection.", "Connectivity Error", MessageBoxButtons.OK);
                if (_lastDB != null && _lastDB.IsConnected)
                {
                    _lastDB.CloseConnection();
                }
                _lastDB = null;
                _lastSchema = null;
                return Result.FAIL;
            }
            if (_lastDB != null && _lastDB.IsConnected)
            {
                _lastDB.CloseConnection();
            }

            return Result.SUCCESS;
        }

        private Result SelectGoogleSpreadsheets()
        {
            return ConnectToGoogle();
        }

        /// <summary>
        /// Shows an open-file dialog filtered for the provider, prefilled with the given path
        /// unless it is the SELECT_LABEL placeholder. GOOGLE_SPREADSHEETS skips the dialog and
        /// connects instead, and NONE fails at once. Only an OK result changes _lastSource, so a
        /// cancel keeps the previous origin.
        /// </summary>
        private Result SelectNewOrigin(string fileFullName)
        {
            OpenFileDialog dlg = new OpenFileDialog();
            dlg.Multiselect = false;
            dlg.Title = "Select Origin";
            dlg.FileName = fileFullName.Equals(SELECT_LABEL) ? String.Empty : fileFullName;

            switch (_provider)
            {
                case AvailableProviders.CSV:
                    dlg.Filter = @"All Delimited files (*.txt; *.csv)|*.txt;*.csv|Text files (*.txt)|*.txt|CSV files (*.csv)|*.csv";
                    break;
                case AvailableProviders.EXCEL2003:
                    dlg.Filter = @"Excel 2000-2003 files (*.xls)|*.xls";
                    break;
                case AvailableProviders.EXCEL2007:
                    dlg.Filter = @"Excel 2007 files (*.xlsx)|*.xlsx";
                    break;
                case AvailableProviders.ACCESS:
                    dlg.Filter = @"All Access files (*.accdb; *.mdb)|*.accdb;*.mdb|Access 2000-2003 files (*.mdb)|*.mdb|Access 2007 files (*.accdb)|*.accdb";
                    break;
                case AvailableProviders.GOOGLE_SPREADSHEETS:
                    return SelectGoogleSpreadsheets();
                default:
                    return Result.FAIL;
            }

            DialogResult result = dlg.ShowDialog(this);
            if (result != DialogResult.OK)
            {
                return Result.FAIL;
            }
            // If no exception.
            _lastSource = dlg.FileName;
            return Result.SUCCESS;
        }

        /// <summary>
        /// Copies the current origin, login, connection title and description into _masterData for
        /// the provider views, with MODE REPLACE for anything but APPEND. It then builds a fresh
        /// metadata definition from _lastDB; only Access gets a database server object, while other
        /// providers pass null.
        /// </summary>
        private void UpdateMasterWizardData()
        {
            IDatabaseServer svr = null;
            if (_provider == AvailableProviders.ACCESS)
            {
                svr = new Access2007Server(_lastSource, _user, _pass);
            }
            _masterData.UserName = _user;
            _masterData.Password = _pass;
            _masterData.Provider = GetProviderName(_provider);
            _masterData.FileName = _lastSource;
            _masterData.DataBase = _lastDB;
            _masterData.Description = _description;
            _masterData.MODE = (_mode == Modes.APPEND) ? MasterWizardData.MODES.APPEND : MasterWizardData.MODES.REPLACE;
            _masterData.ConnectionName = _masterData.DSD.Parent.Title;
            _masterData.MDD = MetaDataDefinitionWizardHandler.CreateMetaDataDefinition(_masterData.Provider, _lastSource,_lastDB, svr, _masterData.ConnectionName); 
        }

        /// <summary>
        /// A cancelled or failed selection leaves the dialog as it was. After a selection, OK is
        /// enabled, the wizard data is reset and any connection left from an earlier attempt is
        /// closed, so the next OK connects to the new origin.
        /// </summary>
        private void btnSelect_Click(object sender, EventArgs e)
        {
            if (SelectNewOrigin(_lastSource) == Result.FAIL)
            {
                return;
            }
            btnOK.Enabled = true;
            ShowNewSourceProperties();
            _wizardSelectionWasMade = true;
            ResetArgs();
            if (_lastDB != null && _lastDB.IsConnected)
            {
                _lastDB.CloseConnection();
            }
        }

        /// <summary>
        /// Clears IsDeadDimension on every dimension of the stored definition; Replace calls it
        /// before each replace command.
        /// </summary>
        private void RaiseDeadDimensions()
        {
            for (int i = 0; i < _masterData.DSD.Definition.Dimensions.Count; i++)
            {
                _masterData.DSD.Definition.Dimensions[i].IsDeadDimension = false;
            }
        }

        /// <summary>
        /// Picks the updated dimension that receives an original dimension's settings. A single
        /// candidate is returned without checking its type. With several, the first whose first
        /// level has the same LevelType wins, and null means no match. Example: candidates with
        /// level types A and B and an original of type B give the second candidate.
        /// </summary>
        private MetaDataDimension GetDimension(MetaDataDimension dimFrom, List<MetaDataDimension> dimensions)
        {
            if (dimFrom == null || dimensions == null)
            {
                return null;
            }
            if (dimensions.Count == 1)
            {
                return dimensions[0];
            }
            for (int i = 0; i < dimensions.Count; i++)
            {
                if (dimensions[i].Levels[0].LevelType.Equals(dimFrom.Levels[0].LevelType))
                {
                    return dimensions[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Returns the first measure with the same Aggregation, or null; unlike GetDimension, a
        /// lone candidate is still checked.
        /// </summary>
        private MetaDataMeasure GetMeasure(MetaDataMeasure measureFrom, List<MetaDataMeasure> measures)
        {
            if (measureFrom == null || measures == null)
            {
                return null;
            }
            for(int i=0;i<measures.Count;i++)
            {
                if (measures[i].Aggregation.Equals(measureFrom.Aggregation))
                {
                    return measures[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Try matching the fields (dimensions and measures) by GUID, Name and Order.
        /// </summary>
        /// <returns></returns>
        private Result OrderFieldsAndReplace()
        {
            // Builds a new definition over the reread schema and carries over the original's
            // culture and row-skipping settings. The dimensions handler then creates default
            // dimensions for it, and original columns are mapped to new ones by alias.
            MetaDataDefinition originalMDD = _masterData.DSD.Definition;
            TableSchema originDestinationMapping = (TableSchema)_masterData.DSD.Definition.TableSchema;
            TableSchema destinationSchema = (TableSchema)_lastSchema;
            // The CSV schema is passed only when the stored provider is exactly "CSV", with case
            // counted.
            CSVSchema destinationCsvSchema = originalMDD.Provider == "CSV" ? _lastCsvSchema : null;
            MetaDataDefinition updatedMDD = new MetaDataDefinition(originalMDD.Name, originalMDD.PhysicalName, originalMDD.Provider, originalMDD.OriginalDatabase, originalMDD.OriginalTable, destinationSchema, destinationCsvSchema);
            updatedMDD.Culture = originalMDD.Culture;
            updatedMDD.FirstRowAsFieldsName = originalMDD.FirstRowAsFieldsName;
            updatedMDD.IgnoreFirstRows = originalMDD.IgnoreFirstRows;
            updatedMDD.IgnoreLastRows = originalMDD.IgnoreLastRows;
            updatedMDD.IgnoreRowsContains = originalMDD.IgnoreRowsContains;
            updatedMDD.IgnoreRowsStartsWith = originalMDD.IgnoreRowsStartsWith;
            DimensionsWizardHandler dimenWizardHandler = new DimensionsWizardHandler();
            dimenWizardHandler.CreateDefaultDimensions(updatedMDD, null);
            // Each pair maps an original column name (key) to the matching column of the new
            // schema (value), as the lookups below use them.
            Dictionary<string, string> mapping = TableSchemaDifferencesHandler.GetSchemaMappingByAlias(originDestinationMapping, destinationSchema);
            MetaDataUpdateInfo updateInfo = new MetaDataUpdateInfo(destinationSchema, updatedMDD);
            CompareSchemasHandler.PassFieldDataTypesByAlias(originDestinationMapping, destinationSchema);
            // For each mapped column, captions and visibility are copied from the original to the
            // updated fields, plus the dead and numeric flags for dimensions. Each matched pair is
            // recorded in updateInfo; originals with no match are simply not recorded.
            foreach (KeyValuePair<string,string> pair in mapping)
            {
                List<MetaDataDimension> originalDims = MetaDataDefinitionWizardHandler.GetDimensions(pair.Key, originalMDD.Dimensions);
                List<MetaDataDimension> updatedDims = MetaDataDefinitionWizardHandler.GetDimensions(pair.Value, updatedMDD.Dimensions);

                foreach (MetaDataDimension originalDim in originalDims)
                {
                    MetaDataDimension updatedDim = GetDimension(originalDim, updatedDims);

                    if (updatedDim != null)
                    {
                        updatedDim.Caption = originalDim.Caption;
                        updatedDim.IsDeadDimension = originalDim.IsDeadDimension;
                        updatedDim.IsNumeric = originalDim.IsNumeric;
                        updatedDim.IsVisible = originalDim.IsVisible;
                        updateInfo.Add(updatedDim, originalDim);
                    }
                }

                // Assumes both definitions have at least one measure dimension with at least one
                // level; an empty list throws on the index.
                List<MetaDataMeasure> originalMeasures = MetaDataDefinitionWizardHandler.GetMeasures(pair.Key, originalMDD.MeasureDimensions[0].Levels[0].Measures);
                List<MetaDataMeasure> updatedMeasures = MetaDataDefinitionWizardHandler.GetMeasures(pair.Value, updatedMDD.MeasureDimensions[0].Levels[0].Measures);

                foreach (MetaDataMeasure originalMeasure in originalMeasures)
                {
                    MetaDataMeasure updatedMeasure = GetMeasure(originalMeasure, updatedMeasures);

                    if (updatedMeasure != null)
                    {
                        updatedMeasure.Caption = originalMeasure.Caption;
                        updatedMeasure.IsVisible = originalMeasure.IsVisible;
                        updateInfo.Add(updatedMeasure, originalMeasure);
                    }
                }
            }

            // The update command applies the recorded field pairs to the document before Replace
            // loads the new rows; nothing here catches an exception it throws, so it reaches
            // btnOK_Click.
            UpdateDatasourceCommand updateCommand = ((DataSourceDocument)_masterData.DSD).CreateCommand("DSD.Update") as UpdateDatasourceCommand;

            updateCommand.Env = _env;
            updateCommand.Execute(updateInfo);
            return Replace();
        }

        /// <summary>
        /// Chooses how much work a replace needs. Equal column counts with identical aliases and
        /// base columns replace directly. Otherwise the new schema's aliases are validated, and an
        /// invalid result stops here. Equal counts with matching aliases reorder fields through
        /// OrderFieldsAndReplace, and anything else opens the provider wizard. The replace, reorder
        /// and wizard branches close a still-open connection on failure.
        /// </summary>
        private Result ExecuteReplaceByAlias()
        {
            TableSchema originDestinationMapping = (TableSchema)_masterData.DSD.Definition.TableSchema;
            TableSchema destinationSchema = (TableSchema)_lastSchema;
            // Both direct paths need equal column counts; for example, 5 columns originally and 6
            // now skip both and reach the wizard after alias validation.
            bool AreSameColumns = _masterData.DSD.Definition.TableSchema.DataColumns.Count.Equals(_lastSchema.DataColumns.Count);
            Result result;
            if (AreSameColumns && TableSchemaDifferencesHandler.SameByAliasesAndBaseColumns(originDestinationMapping, destinationSchema))
            {
                result = Replace();
                // If AM clicks Cancel (to not overeride dimensions.
                if (result == Result.SUCCESS)
                {
                    return Result.SUCCESS;
                }
                if (_lastDB != null && _lastDB.IsConnected)
                {
                    _lastDB.CloseConnection();
                }
                return Result.FAIL;
            }
            bool isGoodByAlias = CompareSchemasHandler.ValidSchemaAliases(destinationSchema, true, _env, 6);
            if (!isGoodByAlias)
            {
                return Result.FAIL;
            }
            if (AreSameColumns && TableSchemaDifferencesHandler.AreSameAliases(originDestinationMapping, destinationSchema))
            {
                result = OrderFieldsAndReplace();
                if (result == Result.SUCCESS)
                {
                    return Result.SUCCESS;
                }
                if (_lastDB != null && _lastDB.IsConnected)
                {
                    _lastDB.CloseConnection();
                }
                return Result.FAIL;
            }
            // The wizard handles the field mapping here; RunProvider also fills _masterData, which
            // ExecuteReplace then reads for the connection update.
            DialogResult dlgResult = RunProvider();

            if (dlgResult == DialogResult.OK)
            {
                return Result.SUCCESS;
            }
            if (_lastDB != null && _lastDB.IsConnected)
            {
                _lastDB.CloseConnection();
            }
            return Result.FAIL;
        }

        /// <summary>
        /// GOOGLE_SPREADSHEETS disables Select, the origin info icon, Append and Delete, leaving
        /// only a replace from the saved origin. Because _isMixedProvider is false, Replace is then
        /// checked and the saved database shown as the origin with its provider icon.
        /// </summary>
        private void SetInitialState()
        {
            if (_provider == AvailableProviders.GOOGLE_SPREADSHEETS)
            {
                btnSelect.Enabled = false;
                picBoxOriginInformation.Visible = false;
                rdBtnAppend.Enabled = false;
                rdBtnDelete.Enabled = false;
                lblAppend.Enabled = false;
                lblDelete.Enabled = false;
            }
            if (_isMixedProvider)
            {
                rdBtnAppend.Checked = true;
                btnOK.Enabled = false;
            }
            else
            {
                rdBtnReplace.Checked = true;
                // Checking rdBtnReplace above already ran its handler, which wrote the older
                // _lastSource into lblNewSource; this assignment overwrites it with the saved
                // database.
                lblNewSource.Text = _lastSource = _originalSourceFile = _masterData.DSD.Parent.Database;
                lblNewSource.ForeColor = Color.Black;
                picBoxProvider.Image = ISImages.GetProviderImage(_masterData.DSD.Parent.Provider);
            }
        }

        /// <summary>
        /// Clicking a caption label checks its radio button, and that button's CheckedChanged
        /// handler does the rest.
        /// </summary>
        private void lblReplace_Click(object sender, EventArgs e)
        {
            rdBtnReplace.Checked = true;
        }

        private void lblAppend_Click(object sender, EventArgs e)
        {
            rdBtnAppend.Checked = true;
        }

        private void lblDelete_Click(object sender, EventArgs e)
        {
            rdBtnDelete.Checked = true;
        }

        /// <summary>
        /// CheckedChanged also fires on the button that loses the check, so each handler returns
        /// early unless its button is now the checked one. Replace shows the origin panel with the
        /// current origin and, with _isMixedProvider false, always enables OK.
        /// </summary>
        private void rdBtnReplace_CheckedChanged(object sender, EventArgs e)
        {
            if (!rdBtnReplace.Checked)
            {
                return;
            }
            lblDescriptAppend.Visible = false;
            lblDescriptDelete.Visible = false;
            lblDescriptReplace.Visible = true;
            picBoxProvider.Visible = !_isMixedProvider || _wizardSelectionWasMade;
            lblNewSource.Text = _lastSource;
            panelDelete.Visible = false;
            panelAppendReplace.Visible = true;
            btnOK.Text = "Replace";
            btnOK.Enabled = !_isMixedProvider || _lastSource != SELECT_LABEL;
        }

        /// <summary>
        /// Append always needs a selected origin: until one is chosen, the label shows the
        /// placeholder and OK stays disabled, even though _lastSource already holds the saved
        /// database.
        /// </summary>
        private void rdBtnAppend_CheckedChanged(object sender, EventArgs e)
        {
            if (!rdBtnAppend.Checked)
            {
                return;
            }
            lblDescriptDelete.Visible = false;
            lblDescriptReplace.Visible = false;
            lblDescriptAppend.Visible = true;
            picBoxProvider.Visible = _wizardSelectionWasMade;
            lblNewSource.Text = _wizardSelectionWasMade ? _lastSource : SELECT_LABEL;
            panelDelete.Visible = false;
            panelAppendReplace.Visible = true;
            btnOK.Text = "Append";
            btnOK.Enabled = _wizardSelectionWasMade;
        }

        /// <summary>
        /// Delete swaps in the history panel and enables OK at once; ExecuteDelete treats an empty
        /// selection as success.
        /// </summary>
        private void rdBtnDelete_CheckedChanged(object sender, EventArgs e)
        {
            if (!rdBtnDelete.Checked)
            {
                return;
            }
            lblDescriptReplace.Visible = false;
            lblDescriptAppend.Visible = false;
            lblDescriptDelete.Visible = true;
            panelAppendReplace.Visible = false;
            panelDelete.Visible = true;
            btnOK.Text = "Delete";
            btnOK.Enabled = true;
        }

        #region TOOLTIPS ...

        /// <summary>
        /// Every tooltip here shares this placement: mouse-over allowed, anchored bottom-left.
        /// </summary>
        private void SetToolTipAppearance(TooltipData ttipdata, TooltipType color)
        {
            ttipdata.TooltipType = color;
            ttipdata.AllowMouseOver = true;
            ttipdata.VerticalAlignment = TooltipVerticalAlignment.BOTTOM;
            ttipdata.HorizontalAlignment = TooltipHorizontallAlignment.LEFT;
        }

        /// <summary>
        /// Lays out the text as header, blank line, first description, line break, second
        /// description.
        /// </summary>
        private TooltipData GetToolTipData(string title, string description1, string description2, TooltipType color)
        {
            var stb = new StringBuilder();
            TooltipData.AppendHeaderText(stb, title);
            TooltipData.AppendNewLine(stb);
            TooltipData.AppendNewLine(stb);
            TooltipData.AppendText(stb, description1);
            TooltipData.AppendNewLine(stb);
            TooltipData.AppendText(stb, description2);

            var tooltipdata = new TooltipData(stb.ToString());
            SetToolTipAppearance(tooltipdata, color);
            return tooltipdata;
        }

        /// <summary>
        /// Lists each history entry as "[time] description", using the same marker-name rule as
        /// PopulateHistoryGrid. A null _historyTuples, meaning no rows were read, gives "No
        /// History..." instead.
        /// </summary>
        private TooltipData GetHistoryToolTip()
        {
            var stb = new StringBuilder();
            TooltipData.AppendHeaderText(stb, "Histroy:");
            TooltipData.AppendNewLine(stb);
            if (_historyTuples == null)
            {
                TooltipData.AppendNewLine(stb);
                TooltipData.AppendText(stb, "No History...");
            }
            else
            {
                string description;
                string time;
                foreach (KeyValuePair<IMember,IMember> valuePair in _historyTuples)
                {
                    TooltipData.AppendNewLine(stb);
                    description = "No Description";
                    time = valuePair.Key.Caption;
                    if (valuePair.Value.Name != "A56A9FC261A143a48F6019F602ABF409")
                    {
                        description = valuePair.Value.Caption;
                    }
                    TooltipData.AppendText(stb, "["+time+"] " + description);
                }
            }

            var tooltipdata = new TooltipData(stb.ToString());
            SetToolTipAppearance(tooltipdata, TooltipType.INFORMATION);
            return tooltipdata;
        }
        
        /// <summary>
        /// Builds the fixed tooltips once the view is shown; the history tooltip is not among them
        /// because its text depends on the query result.
        /// </summary>
        public void InitToolTips()
        {
            _toolTipOriginInformation = GetToolTipData("Notice:", "Make sure the source and destination fields in the data sources match.",
                BrandStringFormatter.Convert("{0} will treat unrecognized field names as new fields.", Brand.Brand_prism),
                TooltipType.INFORMATION);

            _toolTipAppend = GetToolTipData("Append", "Selecting this option adds new records"
                , BrandStringFormatter.Convert("into your existing {0} data source.", Brand.Brand_prism), TooltipType.INFORMATION);

            _toolTipReplace = GetToolTipData("Replace", "Selecting this option clears the content of your data source,"
                , "and replace it with new content.", TooltipType.INFORMATION);

            _toolTipDelete = GetToolTipData("Delete", "Selecting this option allows you to delete"
                , BrandStringFormatter.Convert("records/columns from your {0} data source.", Brand.Brand_prism), TooltipType.INFORMATION);

            _toolTipSmartCheckUncheck = GetToolTipData("Notice", "Right click a Description to smart Check/Uncheck"
                , "rows with same Description", TooltipType.INFORMATION);
            _toolTipSmartCheckUncheck.AutoHideInterval = 2500;
        }
        #endregion TOOLTIPS

        private void lblAppend_MouseHover(object sender, EventArgs e)
        {
        }
        
        private void lblDelete_MouseHover(object sender, EventArgs e)
        {
            
        }

        private void lblReplace_MouseHover(object sender, EventArgs e)
        {
            
        }

        /// <summary>
        /// Shows nothing until the history query has finished and built _toolTipHistory; the
        /// designer also wires this handler to picBoxHistory.
        /// </summary>
        private void lblHistory_MouseHover(object sender, EventArgs e)
        {
            if (_toolTipHistory == null)
            {
                return;
            }
            _env.TooltipManager.Show(_toolTipHistory);
        }

        /// <summary>
        /// We're giving standard tooltip to the History this way.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void picBoxHistory_MouseHover(object sender, EventArgs e)
        {
            if (_toolTipHistory == null)
            {
                return;
            }
            _env.TooltipManager.Show(_toolTipHistory);
        }

        /// <summary>
        /// Show smart Check/Uncheck
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void gridHistory_MouseHover(object sender, EventArgs e)
        {
            // The hint is about right-clicking a row, so it is skipped while the grid is empty and
            // after its first showing.
            if (_smartToolTipWasShown || _toolTipSmartCheckUncheck == null || gridHistory.Rows.Count == 0)
            {
                return;
            }
            _env.TooltipManager.Show(_toolTipSmartCheckUncheck);
            _smartToolTipWasShown = true;
        }

        /// <summary>
        /// Shared by the labels, grid and history icon to hide whatever tooltip is showing.
        /// </summary>
        private void toolTip_MouseLeave(object sender, EventArgs e)
        {
            _env.TooltipManager.Hide();
        }

        private void picBoxOriginInformation_MouseHover(object sender, EventArgs e)
        {
            if (_toolTipOriginInformation== null)
            {
                return;
            }
            _env.TooltipManager.Show(_toolTipOriginInformation);
        }

        private void picBoxOriginInformation_MouseLeave(object sender, EventArgs e)
        {
            _env.TooltipManager.Hide();
        }

        /// <summary>
        /// Refreshes _masterData through UpdateMasterWizardData, then opens the provider's wizard
        /// view modally with it. CSV gets the CSV view, both Excel kinds get the spreadsheet file
        /// view, and Access and GOOGLE_SPREADSHEETS get the database view. The view's dialog result
        /// is returned; NONE returns Cancel without showing anything.
        /// </summary>
        private DialogResult RunProvider()
        {
            UpdateMasterWizardData();
            switch (_provider)
            {
                case AvailableProviders.CSV:
                    PrismDialogResultArgs csvResult = _env.FrameManager.ShowFloatingModal(typeof(CSVView), _masterData);
                    return csvResult.DialogResult;
                case AvailableProviders.EXCEL2003:
                case AvailableProviders.EXCEL2007:
                    PrismDialogResultArgs spreadSheetResult = _env.FrameManager.ShowFloatingModal(typeof (SpreadSheetFileView), _masterData);
                    return spreadSheetResult.DialogResult;
                case AvailableProviders.ACCESS:
                case AvailableProviders.GOOGLE_SPREADSHEETS:
                    PrismDialogResultArgs googleResult = _env.FrameManager.ShowFloatingModal(typeof(DatabaseView), _masterData);
                    return googleResult.DialogResult;
                default:
                    return DialogResult.Cancel;
            }
        }

        /// <summary>
        /// The connection is closed first, so the append command receives _lastDB closed together
        /// with the current schema and description; any exception becomes FAIL.
        /// </summary>
        private Result Append()
        {
            if (_lastDB != null && _lastDB.IsConnected)
            {
                _lastDB.CloseConnection();
            }
            try
            {
                AppendToDatasourceCommand appendCommand = ((DataSourceDocument) _masterData.DSD).CreateCommand("DSD.Append") as AppendToDatasourceCommand;
                appendCommand.Env = GetEnvironment();
                appendCommand.Execute(_lastDB, _lastSchema, _description);
            }
            catch (Exception e)
            {
                return Result.FAIL;
            }
            return Result.SUCCESS;
        }

        /// <summary>
        /// Like Append, but it clears dead-dimension flags before running the document's replace
        /// command.
        /// </summary>
        private Result Replace()
        {
            if (_lastDB != null && _lastDB.IsConnected)
            {
                _lastDB.CloseConnection();
            }

            RaiseDeadDimensions();
            try
            {
                ReplaceDatasourceCommand appendCommand = ((DataSourceDocument)_masterData.DSD).CreateCommand("DSD.Replace") as ReplaceDatasourceCommand;

                appendCommand.Env = GetEnvironment();
                appendCommand.Execute(_lastDB, _lastSchema, _description);
            }
            catch (Exception e)
            {
                return Result.FAIL;
            }
            return Result.SUCCESS;
        }

        /// <summary>
        /// Connects (a dialog for files, reuse or a dialog for GOOGLE_SPREADSHEETS), then goes
        /// through the provider wizard with the data filled into _masterData. Anything but OK
        /// closes the connection and fails.
        /// </summary>
        private Result ExecuteAppend()
        {
            Result result = Connect();
            if (result == Result.FAIL)
            {
                return Result.FAIL;
            }
            // giant if this returns anything but OK then disconnect _lastDB
            DialogResult dlgResult = RunProvider();
            if (dlgResult != DialogResult.OK)
            {
                if (_lastDB != null && _lastDB.IsConnected)
                {
                    _lastDB.CloseConnection();
                }
                return Result.FAIL;
            }
            return Result.SUCCESS;
        }

        /// <summary>
        /// A differing origin is refused up front when the document's connection cannot be updated.
        /// After connecting and rereading the schema, CSV and Excel take the alias path, and other
        /// providers replace directly when column names match. Everything else, an UpdateSchema
        /// failure included, falls through to the provider wizard. In this method the saved
        /// connection is rewritten only on a successful alias path or on the direct path.
        /// </summary>
        private Result ExecuteReplace()
        {
            // True when _lastSource differs from the origin saved in the document's connection,
            // for example after picking another file.
            bool lastSourceDifferent = ConnectionWizardHandler.ConnectionUpdateNeeded(_lastSource, _masterData.DSD);
            bool connectionCanBeUpdated = ConnectionWizardHandler.ConnectionCanBeUpdated(_masterData.DSD);

            if (lastSourceDifferent && !connectionCanBeUpdated)
            {
                _env.FrameManager.ShowInfoMessageBox("Data cannot be replaced:\n\n" +
                                                     "New data origin differs from the one currently saved in the connection.\n" +
                                                     "Connection update is allowed for a single data source.", "Notice");
                return Result.FAIL;
            }

            Result result = Connect();
            if (result == Result.FAIL)
            {
                return Result.FAIL;
            }
            // Duplicates the main properties of the schema.
            result = UpdateSchema();

            if (IsPassSchemaTypesNeeded())
            {
                CompareSchemasHandler.PassFieldDataTypes(_masterData.DSD.Definition.TableSchema, _lastSchema);
            }

            if (result == Result.SUCCESS)
            {
                if (_provider == AvailableProviders.CSV || _provider == AvailableProviders.EXCEL2003 || _provider == AvailableProviders.EXCEL2007)
                {
                    result = ExecuteReplaceByAlias();
                    if (result == Result.SUCCESS)
                    {
                        if (lastSourceDifferent) //neded for ExecuteReplaceByAlias() executed RunProvider() which executed UpdateMasterWizardData()
                        {
                            // Login values come from _masterData as RunProvider filled them; the
                            // boolean passed is true when both user name and password are empty.
                            ConnectionWizardHandler.UpdateConnection(_masterData.DSD.Parent, _env, GetProviderName(_provider), _lastSource, _lastSource, _masterData.DSD.Parent.Title, _masterData.UserName, _masterData.Password, String.IsNullOrEmpty(_masterData.UserName) && String.IsNullOrEmpty(_masterData.Password), null, _masterData.DataBase != null ? _masterData.DataBase.ConnectionProperties : null);
                        }
                    }
                    return result;
                }
                // Reached by Access or GOOGLE_SPREADSHEETS with matching column names. Example: an
                // Access table with unchanged columns in a newly picked file gets its connection
                // updated, then the data replaced.
                if (IdenticalSchems(_masterData.DSD.Definition.TableSchema, _lastSchema, false))
                {
                    if (lastSourceDifferent)
                    {
                        ConnectionWizardHandler.UpdateConnection(_masterData.DSD.Parent, _env, GetProviderName(_provider), _lastSource, _lastSource, _masterData.DSD.Parent.Title, _masterData.UserName, _masterData.Password, String.IsNullOrEmpty(_masterData.UserName) && String.IsNullOrEmpty(_masterData.Password), null, _masterData.DataBase != null ? _masterData.DataBase.ConnectionProperties : null);
                    }

                    result = Replace();
                    if(result == Result.FAIL)
                    {
                        return Result.FAIL;
                    }

                    
                    return Result.SUCCESS;
                }
                // else: Spreadsheets
            }

            // Possibly from Google Spreadsheet
            // giant if this returns anything but OK then disconnect _lastDB
            DialogResult dlgResult = RunProvider();
            if (dlgResult != DialogResult.OK)
            {
                if (_lastDB != null && _lastDB.IsConnected)
                {
                    _lastDB.CloseConnection();
                }
                return Result.FAIL;
            }
            return Result.SUCCESS;
        }

        /// <summary>
        /// Builds a member slicer from the Tag members of rows whose Delete cell is true and passes
        /// it to the document's delete-rows command. With no row checked, the parameter stays
        /// unassigned and SUCCESS returns without running the command, so the dialog still closes.
        /// </summary>
        private Result ExecuteDelete()
        {
            MemberSlicer ms = new MemberSlicer();
            Parameter param = ms.Parameters["Members Of The Same Dimension"];
            int rowIndex;
            DataGridViewRow row;
            for (rowIndex = 0; rowIndex < gridHistory.Rows.Count; rowIndex++)
            {
                row = gridHistory.Rows[rowIndex];
                // The cast needs every Delete cell to hold a bool; PopulateHistoryGrid starts each
                // at false, and the click and menu handlers only ever write bools.
                if ((bool) row.Cells[COLUMN_DELETE].Value)
                {
                    param.Value.Append(row.Tag as IMember);
                }
            }
            if (!param.IsAssigned)
            {
                return Result.SUCCESS; //Best guess...
            }
            DeleteFromDatasourceCommand deleteCommand = ((DataSourceDocument) _masterData.DSD).CreateCommand("DSD.DeleteRows") as DeleteFromDatasourceCommand;

            deleteCommand.Env = GetEnvironment();
            deleteCommand.Execute(ms);
            return Result.SUCCESS;
        }

        private Result ExecuteJoin()
        {
            return Result.FAIL;
        }

        /// <summary>
        /// Runs the action picked by _mode; NONE falls through to FAIL. A FAIL keeps the dialog
        /// open so the user can retry or choose another origin, while SUCCESS sets the dialog
        /// result to OK and closes the parent form.
        /// </summary>
        private void btnOK_Click(object sender, EventArgs e)
        {
            Result result;
            switch (_mode)
            {
                case Modes.APPEND:
                    result = ExecuteAppend();
                    break;
                case Modes.DELETE:
                    result = ExecuteDelete();
                    break;
                case Modes.JOIN:
                    result = ExecuteJoin();
                    break;
                case Modes.REPLACE:
                    result = ExecuteReplace();
                    break;
                default:
                    result = Result.FAIL;
                    break;
            }
            if (result == Result.FAIL)
            {
                return;
            }
            _dialogResult.DialogResult = DialogResult.OK;
            this.ParentForm.Close();
        }

        private void btnCancel_Click(object sender, EventArgs e)
        {
            _dialogResult.DialogResult = DialogResult.Cancel;
            ParentFrame.Close();
        }

        /// <summary>
        /// Menu shown on right-click in the history grid: a label, then an "all rows" group and a
        /// "same Description" group, each group started by IsFirstInGroup.
        /// </summary>
        private void CreateMenu()
        {
            _menu = new PrismMenu();
            PrismContextMenuItem item;
            PrismLabelItem labelItem =  new PrismLabelItem("Smart Check/Uncheck:");
            _menu.Add(labelItem);

            item = new PrismContextMenuItem("Check all rows");
            item.IsFirstInGroup = true;
            item.ExecutionCallback += MenuCheckAll;
            _menu.Add(item);

            item = new PrismContextMenuItem("Uncheck all rows");
            item.IsFirstInGroup = false;
            item.ExecutionCallback += MenuUncheckAll;
            _menu.Add(item);

            item = new PrismContextMenuItem("Check all rows with same Description");
            item.IsFirstInGroup = true;
            item.ExecutionCallback += MenuCheckSameDescription;
            _menu.Add(item);

            item = new PrismContextMenuItem("Uncheck all rows with same Description");
            item.IsFirstInGroup = false;
            item.ExecutionCallback += MenuUncheckSameDescription;
            _menu.Add(item);
        }

        /// <summary>
        /// Checks every row whose description equals the one right-clicked. Example: with rows
        /// described "Jan load", "No Description" and "Jan load", right-clicking the first row and
        /// choosing this checks rows one and three; rows already checked stay checked.
        /// </summary>
        private void MenuCheckSameDescription(object sender, EventArgs e)
        {
            for (int rowIndex = 0; rowIndex < gridHistory.Rows.Count; rowIndex++)
            {
                DataGridViewCheckBoxCell cell = (DataGridViewCheckBoxCell) gridHistory.Rows[rowIndex].Cells[COLUMN_DELETE];
                if (_currentDescription == (string)gridHistory.Rows[rowIndex].Cells[COLUMN_DESCRIPTION].Value)
                {
                    cell.Value = true;
                }
            }
        }

        private void MenuUncheckSameDescription(object sender, EventArgs e)
        {
            for (int rowIndex = 0; rowIndex < gridHistory.Rows.Count; rowIndex++)
            {
                DataGridViewCheckBoxCell cell = (DataGridViewCheckBoxCell)gridHistory.Rows[rowIndex].Cells[COLUMN_DELETE];
                if (_currentDescription == (string)gridHistory.Rows[rowIndex].Cells[COLUMN_DESCRIPTION].Value)
                {
                    cell.Value = false;
                }
            }
        }

        /// <summary>
        /// Sets every Delete cell regardless of description.
        /// </summary>
        private void MenuCheckAll(object sender, EventArgs e)
        {
            for (int rowIndex = 0; rowIndex < gridHistory.Rows.Count; rowIndex++)
            {
                DataGridViewCheckBoxCell cell = (DataGridViewCheckBoxCell) gridHistory.Rows[rowIndex].Cells[COLUMN_DELETE];
                cell.Value = true;
            }
        }

        private void MenuUncheckAll(object sender, EventArgs e)
        {
            for (int rowIndex = 0; rowIndex < gridHistory.Rows.Count; rowIndex++)
            {
                DataGridViewCheckBoxCell cell = (DataGridViewCheckBoxCell)gridHistory.Rows[rowIndex].Cells[COLUMN_DELETE];
                cell.Value = false;
            }
        }

        /// <summary>
        /// Header clicks are ignored. A left click anywhere in a row toggles its Delete cell, since
        /// the column is read-only and cannot be edited directly. A right click selects the row,
        /// records its description for the "same Description" commands and opens the menu.
        /// </summary>
        private void gridHistory_CellMouseDown(object sender, DataGridViewCellMouseEventArgs e)
        {
            if (e.RowIndex == HEADER_ROW)
            {
                return;
            }
            if (e.Button == MouseButtons.Left)
            {
                DataGridViewRow row = gridHistory.Rows[e.RowIndex];
                // Flips the stored bool; for example, false becomes true and the row is included
                // by ExecuteDelete.
                row.Cells[COLUMN_DELETE].Value = !((bool)row.Cells[COLUMN_DELETE].Value);
            }
            else if (e.Button == MouseButtons.Right)
            {
                gridHistory.Rows[e.RowIndex].Selected = true;
                _currentDescription = (string)gridHistory.Rows[e.RowIndex].Cells[COLUMN_DESCRIPTION].Value;
                OpenMenu(e.ColumnIndex);
            }
        }

        /// <summary>
        /// Opens the menu over gridHistory at the current screen mouse position.
        /// </summary>
        private void OpenMenu(int colIndex)
        {
            _env.GetEnvironmentWindow().ContextMenuHost.ShowContextMenu(_menu, gridHistory, MousePosition);
        }
    }
}
