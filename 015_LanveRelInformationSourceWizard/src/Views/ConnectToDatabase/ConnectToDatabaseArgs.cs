/*
 * Holds the settings that a database connection step of the wizard reads and fills in: the mode,
 * the provider's connection properties, flat server, database and credential fields, and related
 * document, tracer, cloud and metadata objects. The constructor that takes connection properties
 * unpacks them into the flat fields by testing the runtime type. File, ODBC, Hydra and OLE DB
 * properties return early, after copying only a path or a connection string. Other types can pass
 * through both the general database branch and the later SalesForce, Google spreadsheet or Zendesk
 * branch, so fields set later overwrite earlier ones. The ODBC mode is derived from
 * ConnectionString and DSN each time it is read.
 */
using System;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Metadata;
using LanveRel.InformationSourceManager.Tools;
using LanveRel.InformationSourceManager.Documents;
using LanveRel.InformationSourceManager.Abacus.Model;
using LanveRel.InformationSourceWizard.Properties;

namespace LanveRel.InformationSourceWizard.Views.ConnectToDatabase
{
    using ConnectionProperties = Prism.Libraries.QuestionComposition.Databases.ConnectionProperties;
    using Prism.Libraries.QuestionComposition.Databases.QuickBooks;
	public class ConnectToDatabaseArgs
	{
		/// <summary>
		/// Values follow declaration order from NEW = 0, so AbacusChangeDatabase is 6 and CONNECT
		/// is 7.
		/// </summary>
		public enum MODES
		{
			NEW,
			EDIT,
			ADD,
			NEW_USER,
			APPEND,
			REPLACE,
			AbacusChangeDatabase,
			// 003 CloudConnectivity: pick another database for a cube's tables
			GET_A_DATABASE = AbacusChangeDatabase,
			// ManageDataSourceContentView: connect to the source to append its data
			CONNECT
		}

		/// <summary>
		/// Leaves every field at its initializer: empty strings for the name, server, user and
		/// password fields, null for the rest, and 0 for Port.
		/// </summary>
		public ConnectToDatabaseArgs()
		{
		}

		public ConnectToDatabaseArgs(ConnectionProperties cp)
		{
			ConnectionProperties = cp;
			// With null properties, only ConnectionProperties is assigned and Provider stays
			// empty.
			if (ConnectionProperties == null)
			{
				return;
			}
			Provider = cp.Provider;
			//
			// set general properties
			//
			if (cp is IFileConnectionProperties)
			{
				IFileConnectionProperties fconnectionProperties = cp as IFileConnectionProperties;
				// A file source has no separate server or database, so its path fills the
				// location, name and alias fields alike.
				ServerLocation = fconnectionProperties.Path;
				DatabaseName = fconnectionProperties.Path; // input
				DatabaseAlias = fconnectionProperties.Path; // input
				// Returning here also skips the SalesForce, Google and Zendesk tests below.
				return;
			}
			else if (cp is Prism.Libraries.QuestionComposition.Databases.Odbc.OdbcConnectionProperties)
			{
				Prism.Libraries.QuestionComposition.Databases.Odbc.OdbcConnectionProperties connectionProperties = cp as Prism.Libraries.QuestionComposition.Databases.Odbc.OdbcConnectionProperties;
				ConnectionString = connectionProperties.ConnectionString;
				_sqlExpression = connectionProperties.SqlExpression;
				return;
			}
            else if (cp is Prism.Libraries.QuestionComposition.Databases.Hydra.HydraConnectionProperties)
            {
                Prism.Libraries.QuestionComposition.Databases.Hydra.HydraConnectionProperties connectionProperties = cp as Prism.Libraries.QuestionComposition.Databases.Hydra.HydraConnectionProperties;
                ConnectionString = connectionProperties.ConnectionString;
                _sqlExpression = connectionProperties.SqlExpression;
                return;
            }
			else if (cp is Prism.Libraries.QuestionComposition.Databases.Oledb.OleDbConnectionProperties)
			{
				Prism.Libraries.QuestionComposition.Databases.Oledb.OleDbConnectionProperties connectionProperties = cp as Prism.Libraries.QuestionComposition.Databases.Oledb.OleDbConnectionProperties;
				ConnectionString = connectionProperties.ConnectionString;
				_sqlExpression = connectionProperties.SqlExpression;
				return;
			}
			else if (cp is IDatabaseConnectionProperties)
			{
				IDatabaseConnectionProperties databaseConnectionProperties = cp as IDatabaseConnectionProperties;
				DatabaseName = databaseConnectionProperties.Database;
				DatabaseAlias = databaseConnectionProperties.Database;
				ServerLocation = databaseConnectionProperties.Server;
				UserName = databaseConnectionProperties.UserName;
				Password = databaseConnectionProperties.Password;
				IsUsingDirectConnection = databaseConnectionProperties.IsUsingDirectConnection;
                ServiceId = databaseConnectionProperties.ServiceId;
                Port = databaseConnectionProperties.Port;

                // for quickbooks
                if (cp is QuickBooksConnectionProperties)
                    Version = (cp as QuickBooksConnectionProperties).VersionXml; // populate the combobox

				// for quickbase
				else if (cp is Prism.Libraries.QuestionComposition.Databases.QuickBase.QuickBaseConnectionProperties)
				{				
					DeveloperToken = (cp as Prism.Libraries.QuestionComposition.Databases.QuickBase.QuickBaseConnectionProperties).DeveloperToken;
					ApplicationKey = (cp as Prism.Libraries.QuestionComposition.Databases.QuickBase.QuickBaseConnectionProperties).ApplicationKey;
				}					
			}
			//
			// SalesForce
			//
			if (cp is Prism.Libraries.QuestionComposition.Databases.SalesForce.SalesForceConnectionProperties)
			{
				Prism.Libraries.QuestionComposition.Databases.SalesForce.SalesForceConnectionProperties connectionProperties = cp as Prism.Libraries.QuestionComposition.Databases.SalesForce.SalesForceConnectionProperties;
				DatabaseName = connectionProperties.Database;
				DatabaseAlias = connectionProperties.Database;
				UserName = connectionProperties.UserName;
				Password = connectionProperties.Password;
				// The SalesForce access token is stored in DeveloperToken, which has no field of
				// its own for SalesForce.
				DeveloperToken = connectionProperties.AccessToken;
				// SalesForce has no server address here, so the provider string stands in as the
				// location shown to the user.
				ServerLocation = cp.Provider; // set the location accordingly
			}
			//
			// google spreadsheets
			//
			else if (cp is Prism.Libraries.QuestionComposition.Databases.Google.Spreadsheets.GSpreadsheetConnectionProperties)
			{
				Prism.Libraries.QuestionComposition.Databases.Google.Spreadsheets.GSpreadsheetConnectionProperties connectionProperties = cp as Prism.Libraries.QuestionComposition.Databases.Google.Spreadsheets.GSpreadsheetConnectionProperties;
				DatabaseName = connectionProperties.Database;
				DatabaseAlias = connectionProperties.Database;
				// The account email is stored as the user name.
				UserName = connectionProperties.Email;
				Password = connectionProperties.Password;
			}
			//
			// zendesk
			//
			else if (cp is Prism.Libraries.QuestionComposition.Databases.Zendesk.ZendeskConnectionProperties)
			{
				Prism.Libraries.QuestionComposition.Databases.Zendesk.ZendeskConnectionProperties connectionProperties = cp as
					Prism.Libraries.QuestionComposition.Databases.Zendesk.ZendeskConnectionProperties;
				DatabaseName = connectionProperties.Database;
				DatabaseAlias = connectionProperties.Database;
				UserName = connectionProperties.UserName;
				Password = connectionProperties.Password;
				ServerLocation = connectionProperties.Server;
				ServerLocation = connectionProperties.Server;
			}
		}

        private bool _isCalledFromBIStudio;
        public bool IsCalledFromBIStudio
        {
            get { return this._isCalledFromBIStudio; }
            set{ this._isCalledFromBIStudio = value; }
        }

  		/// <summary>
  		/// Defaults to NEW, the enum's zero value, when it is never set.
  		/// </summary>
  		MODES _mode;
		public MODES Mode
		{
			get { return _mode; }
			set { _mode = value; }
		}

		private ConnectionProperties _connectionProperties;
		public ConnectionProperties ConnectionProperties
		{
			get { return _connectionProperties; }
			set { _connectionProperties = value; }
		}

		/// <summary>
		/// Starts empty rather than null, so callers can compare it without a null check.
		/// </summary>
		private string _provider = string.Empty;
		public string Provider
		{
			get { return _provider; }
			set { _provider = value; }
		}

		IDatabase _db;
		public IDatabase DB
		{
			get { return _db; }
			set { _db = value; }
		}

		IDatabaseServer _dbServer;
		public IDatabaseServer DBServer
		{
			get { return _dbServer; }
			set { _dbServer = value; }
		}

		MetaDataDefinition _mdd;
		public MetaDataDefinition MDD
		{
			get { return _mdd; }
			set { _mdd = value; }
		}

		private string _connectionName = string.Empty;
		public string ConnectionName
		{
			get { return _connectionName; }
			set { _connectionName = value; }
		}

		private string _databaseName = string.Empty;
		public string DatabaseName
		{
			get { return _databaseName; }
			set { _databaseName = value; }
		}

		private string _serverLocation = string.Empty;
		public string ServerLocation
		{
			get { return _serverLocation; }
			set { _serverLocation = value; }
		}

		private string _userName = string.Empty;
		public string UserName
		{
			get { return _userName; }
			set { _userName = value; }
		}

		private string _password = string.Empty;
		public string Password
		{
			get { return _password; }
			set { _password = value; }
		}

		private WizardTracer _tracer;
		public WizardTracer Tracer
		{
			get { return _tracer; }
			set { _tracer = value; }
		}

		private InformationSourceDocument _isd;
		public InformationSourceDocument ISD
		{
			get { return _isd; }
			set { _isd = value; }
		}

		/// <summary>
		/// Default is null, unlike the name and credential fields, which start empty.
		/// </summary>
		private string _cloudID;
		public string CloudID
		{
			get { return _cloudID; }
			set { _cloudID = value; }
		}

		public Cloud Cloud { get; set; }
		public View CloudView { get; set; }

		private string _databaseAlias = string.Empty;
		public string DatabaseAlias
		{
			get { return _databaseAlias; }
			set { _databaseAlias = value; }
		}

		/// <summary>
		/// False unless a caller sets it.
		/// </summary>
		private bool _isAbacusAddTable = false;
		public bool IsAbacusAddTable
		{
			get { return _isAbacusAddTable; }
			set { _isAbacusAddTable = value; }
		}

        /// <summary>
        /// Set by the constructor for ODBC, Hydra and OLE DB sources, and null otherwise.
        /// </summary>
        private string _connectionString;
        public string ConnectionString
        {
            get { return _connectionString; }
            set { _connectionString = value; }
        }

        /// <summary>
        /// Never set by the constructor and read only when OdbcConnectionMode works out the mode.
        /// </summary>
        private string _dsn;
        public string DSN
        {
            get { return _dsn; }
            set { _dsn = value; }
        }

        /// <summary>
        /// Flag values that can be combined: All is 0x3, the bitwise OR of DSN (0x1) and
        /// ConnectionString (0x2).
        /// </summary>
        public enum OdbcConnectionModes
        {
            None = 0x0,
            DSN = 0x1,
            ConnectionString = 0x2,
            All = DSN | ConnectionString
        }

        /// <summary>
        /// Computed on every read rather than stored, so it follows later changes to
        /// ConnectionString and DSN.
        /// </summary>
        public OdbcConnectionModes OdbcConnectionMode
        {
            get
            {
                OdbcConnectionModes value = OdbcConnectionModes.None;
                // Null and empty strings both count as unset. For example, ConnectionString set
                // and DSN null gives ConnectionString (2), both set gives All (3), and neither
                // gives None (0).
                if (!String.IsNullOrEmpty(_connectionString))
                    value |= OdbcConnectionModes.ConnectionString;
                if (!String.IsNullOrEmpty(_dsn))
                    value |= OdbcConnectionModes.DSN;
                return value;
            }
        }

        private bool _isUsingDirectConnection;
        public bool IsUsingDirectConnection
        {
            get { return _isUsingDirectConnection; }
            set { _isUsingDirectConnection = value; }
        }

        private string _sid;
        public string ServiceId
        {
            get { return _sid; }
            set { _sid = value; }
        }

        /// <summary>
        /// 0 means no port was supplied, since the constructor copies Port only in the general
        /// database branch.
        /// </summary>
        private int _port = 0;
        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }

        /// <summary>
        /// Filled only for QuickBooks sources, from their VersionXml.
        /// </summary>
        private string _version;
        public string Version
        {
            get { return _version; }
            set { _version = value; }
        }

        /// <summary>
        /// Shared between QuickBase developer tokens and SalesForce access tokens, so its meaning
        /// depends on the provider.
        /// </summary>
        private string _developerToken;
        public string DeveloperToken
        {
            get { return _developerToken; }
            set { _developerToken = value; }
        }

        private string _applicationKey;
        public string ApplicationKey
        {
            get { return _applicationKey; }
            set { _applicationKey = value; }
        }

        /// <summary>
        /// Filled from the ODBC, Hydra or OLE DB properties' SqlExpression by the constructor, and
        /// null for every other source.
        /// </summary>
        string _sqlExpression;
	}
}
