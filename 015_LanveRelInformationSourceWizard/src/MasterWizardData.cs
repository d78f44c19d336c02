/*
 * Holds the state that the wizard's command, handlers and views pass around in a single mutable
 * object. That state covers the mode, provider and credentials, file and connection details,
 * chosen database objects, the schemas and documents produced, and a tracer. A caller creates it,
 * either empty or from saved ConnectionProperties, sets what it knows and hands the same instance
 * to a modal view. Results are read back from it after the view closes, as AddDatasource does with
 * DSD and Tracer. ConnectToDataBaseMode, UseWindowsAuthentication, IsMultipleTables and
 * AllowRelationshipsDefinitions are computed from other members on each read.
 */
using System;
using System.Collections.Generic;
using System.IO;
using LanveRel.InformationSourceWizard.Handlers;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceWizard.Views.ConnectToDatabase;
using LanveRel.InformationSourceWizard.Views.Database;
using LanveRel.InformationSourceWizard.Views.ODBC;
using LanveRel.InformationSourceManager;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Databases.Google.Adwords;
using Prism.Libraries.QuestionComposition.Databases.Google.Analytics;
using Prism.Libraries.QuestionComposition.Databases.Google.Spreadsheets;
using Prism.Libraries.QuestionComposition.Databases.Odbc;
using Prism.Libraries.QuestionComposition.Databases.Oledb;
using Prism.Libraries.QuestionComposition.Databases.Hydra;
using Prism.Libraries.QuestionComposition.Databases.QuickBase;
using Prism.Libraries.QuestionComposition.Databases.SalesForce;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using Tables = LanveRel.InformationSourceWizard.Views.Database.Tables;
using Prism.Libraries.QuestionComposition.Databases.QuickBooks;

namespace LanveRel.InformationSourceWizard
{
    public class MasterWizardData
    {
        /// <summary>
        /// Only two distinct values exist, since FAILURE, CANCEL and Cancel all equal FAIL. Code
        /// comparing against any of them cannot tell a cancelled wizard from a failed one, and
        /// which of the equal names ToString returns for that value is not fixed.
        /// </summary>
        public enum RESULT
        {
            FAIL,
            SUCCESS,
            // names callers use for a wizard closed without a connection
            FAILURE = FAIL,
            CANCEL = FAIL,
            Cancel = FAIL
        }


        /// <summary>
        /// Values run from NONE = 0 to ABACUS_CHANGE_PROVIDER_TABLE = 10, and the last four names
        /// are aliases. For example, NewConnection equals ABACUS_CHANGE_PROVIDER_TABLE (10) and
        /// REPLACE equals APPENDREPLACE_REPLACE (6), so a switch may not list an alias next to its
        /// target.
        /// </summary>
        public enum MODES
        {
            NONE,
            EDIT,
            NEW,
            ADD,
            APPEND,
            APPENDREPLACE_APPEND,
            APPENDREPLACE_REPLACE,
            //Abacus 
            ABACUS_ADD_TABLE,   //Add table in management UX
            AbacusChangeTable,
            ABACUS_CHANGE_PROVIDER_DATABASE,
            ABACUS_CHANGE_PROVIDER_TABLE,
            // 003 CloudConnectivity: choose another provider/database for a cube's tables
            MODE_GET_DATA_FROM = ABACUS_CHANGE_PROVIDER_DATABASE,
            // 003 CloudConnectivity vmTable: another provider / another database for one table
            NewConnection = ABACUS_CHANGE_PROVIDER_TABLE,
            ChangeDatabase = AbacusChangeTable,
            REPLACE = APPENDREPLACE_REPLACE,
        };

        /// <summary>
        /// These seven strings start empty rather than null, so UseWindowsAuthentication and the
        /// provider checks see "" until something is set. _sid, _version, the tokens and the Abacus
        /// names start null.
        /// </summary>
        private string _provider = string.Empty;
        private string _fileName = string.Empty;
        private string _connectionName = string.Empty;
        private string _userName = string.Empty;
        private string _password = string.Empty;
        private string _description = string.Empty;
        private string _connectionString=string.Empty;
        private bool _isUsingDirectConnection;
        private string _sid;
        private int _port;
        private string _version;
        private string _developerToken;
        private string _applicationKey;

        /// <summary>
        /// A new instance is in NEW mode, so ConnectToDataBaseMode reports NEW until MODE is
        /// changed.
        /// </summary>
        private MODES _mode = MODES.NEW;
        /// <summary>
        /// Defaults to FAIL, the enum's zero value.
        /// </summary>
        private RESULT _result;
        private bool _addDataSource;

        /// <summary>
        /// These lists start null; no member here creates them.
        /// </summary>
        private List<string> _databases;
        private List<string> _files;
        private List<string> _businessApplications;

        private IDatabase _dataBase;
        private IDatabaseServer _dbServer;

        private MetaDataDefinition _mdd;
        private InformationSourceDocument _isd;
        private DataSourceDocument _dsd;
        private TableSchema _updatedSchema;
        private CSVSchema _updatedCSVSchema;
        private WizardTracer _tracer;
        private TableSchemaDifferences _fieldDifferences;
        private LevelFields _levelFields;
        private MetaDataUpdateInfo _mapper;
        private AliasHandler _aliasHandler;
        private string _cloudID;
        private bool _isAbacusAddTables;
        private bool _isCalledFromBIStudio;
        private Tables _multipleTables;
        private string _databaseName;
        private string _databaseAlias;
        private string _serverLocation;
        private TableQueries _tableQueries;
        private bool _isNamedRelationsNeeded;
        private string _sqlExpression;

        public Cloud Cloud { get; set; }
        public View CloudView { get; set; }
        private Dictionary<string, string> _odbcOledbTableToSqlMapper;

        public MasterWizardData()
        {

        }

        /// <summary>
        /// Tests cp against one type after another and fills only the fields that type carries. The
        /// first match wins, and a cp that matches none of the tests, or is null, leaves every
        /// field at its default.
        /// </summary>
        public MasterWizardData(ConnectionProperties cp)
        {
            if (cp is IFileConnectionProperties)
            {
                var fileCp = cp as IFileConnectionProperties;
                _fileName = fileCp.Path;
                _password = fileCp.Password;
                _provider = fileCp.Provider;
            }
            else if (cp is IDatabaseConnectionProperties)
            {
                var dbCp = cp as IDatabaseConnectionProperties;

                _password = dbCp.Password;
                _userName = dbCp.UserName;
                _provider = dbCp.Provider;
                _isUsingDirectConnection = dbCp.IsUsingDirectConnection;
                _sid = dbCp.ServiceId;
                _port = dbCp.Port;
                // Runs after _provider is set from dbCp, since the check reads Provider. For an
                // Access provider the Database value is kept as FileName, and the three
                // provider-specific branches below are skipped.
                if (LanveRel.InformationSourceManager.ProvidersService.IsAccessProvider(Provider))
                {
                    //Local Access
                    _fileName = dbCp.Database;
 
                }
                else if(cp is QuickBooksConnectionProperties)
                {
                    // QuickBooks keeps its VersionXml in Version.
                    Version = (cp as QuickBooksConnectionProperties).VersionXml;
                }
                else if (cp is QuickBaseConnectionProperties)
                {
                    var qb = cp as QuickBaseConnectionProperties;
                    DeveloperToken = qb.DeveloperToken;
                    ApplicationKey = qb.ApplicationKey;
                }
                else if (cp is SalesForceConnectionProperties)
                {
                    var sf = cp as SalesForceConnectionProperties;
                    // The SalesForce access token goes into DeveloperToken, the same slot
                    // QuickBase uses for its developer token, so Provider decides what that value
                    // means.
                    DeveloperToken = sf.AccessToken;
                }
            }
            else if (cp is OdbcConnectionProperties)
            {
                // ODBC, OLE DB and Hydra connections keep provider, connection string and SQL
                // expression; user name and password stay empty.
                var odbcCp = cp as OdbcConnectionProperties;
                _provider = odbcCp.Provider;
                _connectionString = odbcCp.ConnectionString;
                _sqlExpression = odbcCp.SqlExpression;
            }
            else if (cp is OleDbConnectionProperties)
            {
                var oledbCp = cp as OleDbConnectionProperties;
                _provider = oledbCp.Provider;
                _connectionString = oledbCp.ConnectionString;
                _sqlExpression = oledbCp.SqlExpression;
            }
            else if (cp is HydraConnectionProperties)
            {
                var hydraCp = cp as HydraConnectionProperties;
                _provider = hydraCp.Provider;
                _connectionString = hydraCp.ConnectionString;
                _sqlExpression = hydraCp.SqlExpression;
            }
            else if (cp is AdwordsConnectionProperties || cp is GAnalyticsConnectionProperties)
            {
                // Adwords and Analytics bring only their provider.
                _provider = cp.Provider;
            }
            else if (cp is GSpreadsheetConnectionProperties)
            {
                var gsp = cp as GSpreadsheetConnectionProperties;
                _provider = gsp.Provider;
                // The Google spreadsheet account's email is kept as UserName.
                _userName = gsp.Email;
                _password = gsp.Password;
            }
        }

        /// <summary>
        /// Copied only from database connection properties; other constructor paths leave it false.
        /// </summary>
        public bool IsUsingDirectConnection
        {
            get { return _isUsingDirectConnection; }
            set { _isUsingDirectConnection = value; }
        }

        public string ServiceId
        {
            get { return _sid; }
            set { _sid = value; }
        }

        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        public string SqlExpression
        {
            get { return _sqlExpression; }
            set { _sqlExpression = value; }
        }

        public Dictionary<string, string> OdbcOledbTableToSqlMapper
        {
            get { return _odbcOledbTableToSqlMapper; }
            set { _odbcOledbTableToSqlMapper = value; }
        }

        /// <summary>
        /// Set to true by AddDatasource before it opens NewConnectionView.
        /// </summary>
        public bool AddDataSource
        {
            set { _addDataSource = value; }
            get { return _addDataSource; }
        }

        /// <summary>
        /// ConnectToDataBaseMode is derived from this value on every read.
        /// </summary>
        public MODES MODE
        {
            set { _mode = value; }
            get { return _mode; }
        }

        public RESULT Result
        {
            set { _result = value; }
            get { return _result; }
        }

        /// <summary>
        /// Folds the wizard mode onto the narrower ConnectToDatabaseArgs set. The three Abacus
        /// change modes give AbacusChangeDatabase and the three append modes give APPEND. Aliases
        /// follow their targets: REPLACE (equal to APPENDREPLACE_REPLACE) gives APPEND, and
        /// NewConnection gives AbacusChangeDatabase. NONE and ABACUS_ADD_TABLE match no case and
        /// fall to NEW.
        /// </summary>
        public ConnectToDatabaseArgs.MODES ConnectToDataBaseMode
        {
            get
            {
                switch (_mode)
                {
                    case MODES.AbacusChangeTable:
                    case MODES.ABACUS_CHANGE_PROVIDER_DATABASE:
                    case MODES.ABACUS_CHANGE_PROVIDER_TABLE:
                        return ConnectToDatabaseArgs.MODES.AbacusChangeDatabase;

                    case MODES.ADD:
                        return ConnectToDatabaseArgs.MODES.ADD;
                    case MODES.APPEND:
                    case MODES.APPENDREPLACE_APPEND:
                    case MODES.APPENDREPLACE_REPLACE:
                        return ConnectToDatabaseArgs.MODES.APPEND;
                    case MODES.EDIT:
                        return ConnectToDatabaseArgs.MODES.EDIT;
                    case MODES.NEW:
                        return ConnectToDatabaseArgs.MODES.NEW;
                    default:
                        return ConnectToDatabaseArgs.MODES.NEW;

                }

            }
        }

        public List<string> Databases
        {
            set { _databases = value; }
            get { return _databases; }
        }


        public List<string> Files
        {
            set { _files = value; }
            get { return _files; }
        }

        public List<string> BusinessApplications
        {
            set { _businessApplications = value; }
            get { return _businessApplications; }
        }

        /// <summary>
        /// PropertiesWizardHandler and AllowRelationshipsDefinitions both match this name without
        /// regard to case.
        /// </summary>
        public string Provider
        {
            set { _provider = value; }
            get { return _provider; }
        }

        /// <summary>
        /// PropertiesDialog fails at once when this or MDD is null.
        /// </summary>
        public IDatabase DataBase
        {
            set { _dataBase = value; }
            get { return _dataBase; }
        }

        public IDatabaseServer DataBaseServer
        {
            set { _dbServer = value; }
            get { return _dbServer; }
        }


        public string FileName
        {
            set { _fileName = value; }
            get { return _fileName; }
        }

        public string ConnectionName
        {
            set { _connectionName = value; }
            get { return _connectionName; }
        }

        public string UserName
        {
            set { _userName = value; }
            get { return _userName; }
        }

        public string Password
        {
            set { _password = value; }
            get { return _password; }
        }

        /// <summary>
        /// True when either value equals the empty string; for example, UserName "sa" with Password
        /// "" gives true. A null is not equal to string.Empty, so a side set to null counts as
        /// filled.
        /// </summary>
        public bool UseWindowsAuthentication
        {
            get { return UserName == string.Empty || Password == string.Empty; }

        }

        public MetaDataDefinition MDD
        {
            set { _mdd = value; }
            get { return _mdd; }
        }

        /// <summary>
        /// AddDatasource fills this from its "IS" parameter before showing the dialog.
        /// </summary>
        public InformationSourceDocument ISD
        {
            set { _isd = value; }
            get { return _isd; }
        }

        /// <summary>
        /// AddDatasource reads this after the modal closes; a non-null value means a data source
        /// was made and becomes the command result.
        /// </summary>
        public DataSourceDocument DSD
        {
            set { _dsd = value; }
            get { return _dsd; }
        }

        public TableSchema UpdatedSchema
        {
            set { _updatedSchema = value; }
            get { return _updatedSchema; }
        }

        public CSVSchema UpdatedCSVSchema
        {
            set { _updatedCSVSchema = value; }
            get { return _updatedCSVSchema; }
        }

        /// <summary>
        /// When set and not yet ended, AddDatasource ends it after the modal and sends its report.
        /// </summary>
        public WizardTracer Tracer
        {
            set { _tracer = value; }
            get { return _tracer; }
        }

        public string Description
        {
            set { _description = value; }
            get { return _description; }
        }

        public TableSchemaDifferences FieldDifferences
        {
            set { _fieldDifferences = value; }
            get { return _fieldDifferences; }
        }

        public LevelFields LevelFields
        {
            get { return _levelFields; }
            set { _levelFields = value; }
        }

        public MetaDataUpdateInfo Mapper 
        {
            get { return _mapper; }
            set { _mapper = value; }
        }

        public AliasHandler AliasHandler
        {
            get { return _aliasHandler; }
            set { _aliasHandler = value; }
        }

        public string CloudID
        {
            get { return _cloudID; }
            set { _cloudID = value; }
        }

        /// <summary>
        /// AddDatasource sets this to true; the backing field is _isCalledFromBIStudio.
        /// </summary>
        public bool IsCalledFromBIStudion
        {
            get { return _isCalledFromBIStudio; }
            set { _isCalledFromBIStudio = value; }
        }

        public bool IsAbacusAddTables
        {
            get { return _isAbacusAddTables; }
            set { _isAbacusAddTables = value; }
        }

        /// <summary>
        /// IsMultipleTables is computed from this list.
        /// </summary>
        public Tables MultipleTables
        {
            get { return _multipleTables; }
            set { _multipleTables = value; }
        }

        public bool IsNamedRelationsNeeded
        {
            get { return _isNamedRelationsNeeded;}
            set { _isNamedRelationsNeeded = value; }
        }

        /// <summary>
        /// False for a null or empty table list, true once it holds at least one entry.
        /// </summary>
        public bool IsMultipleTables
        {
            get { return _multipleTables != null && _multipleTables.Count > 0; }
        }

        public string AbacusDatabaseName
        {
            get { return _databaseName; }
            set { _databaseName = value; }
        }

        public string AbacusDatabaseAlias
        {
            get { return _databaseAlias; }
            set { _databaseAlias = value; }
        }

        public string AbacusServerLocation
        {
            get { return _serverLocation; }
            set { _serverLocation = value; }
        }

        /// <summary>
        /// Holds the QuickBooks VersionXml when built from its connection properties.
        /// </summary>
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }


        public string DeveloperToken
        {
            get { return _developerToken; }
            set { _developerToken = value; }
        }

        public string ApplicationKey
        {
            get { return _applicationKey; }
            set { _applicationKey = value; }
        }

        /// <summary>
        /// False for a null or empty provider; otherwise true only for the eleven names below,
        /// compared ordinally and case-insensitively. For example, "POSTGRESQL" gives true and
        /// "Oracle" gives false. This list differs from the one PropertiesDialog uses to pick the
        /// database view.
        /// </summary>
        public bool AllowRelationshipsDefinitions
        {
            get
            {
                if (string.IsNullOrEmpty(Provider))
                {
                    return false;
                }
                return Provider.Equals("sql", StringComparison.OrdinalIgnoreCase)
                    || Provider.Equals("sql2005", StringComparison.OrdinalIgnoreCase)
                    || Provider.Equals("MySql", StringComparison.OrdinalIgnoreCase)
                    || Provider.Equals("Access2007", StringComparison.OrdinalIgnoreCase)
                    || Provider.Equals("GoogleAdwords", StringComparison.OrdinalIgnoreCase)
                    || Provider.Equals("GoogleAnalytics", StringComparison.OrdinalIgnoreCase)
                    || Provider.Equals("SalesForce", StringComparison.OrdinalIgnoreCase)
                    || Provider.Equals("Zendesk", StringComparison.OrdinalIgnoreCase)
                    || Provider.Equals("RedShift", StringComparison.OrdinalIgnoreCase)
                    || Provider.Equals("HerokuPostgres", StringComparison.OrdinalIgnoreCase)
                    || Provider.Equals("PostgreSQL", StringComparison.OrdinalIgnoreCase);
            }
        }

        /// <summary>
        /// Filled from the ODBC, OLE DB or Hydra properties by the ConnectionProperties
        /// constructor; empty otherwise until set.
        /// </summary>
        public string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        public TableQueries TableQueries
        {
            get { return _tableQueries; }
            set { _tableQueries = value; }
        }
    }
}
