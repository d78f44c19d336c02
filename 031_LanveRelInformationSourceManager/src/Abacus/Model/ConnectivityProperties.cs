using System;
using System.Linq;
using System.Xml;
using LanveRel.InformationSourceManager.Abacus.Model.Data;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Base.Exceptions;
using System.Data.SqlClient;
using Prism.Runtime.Base;
using System.Xml.Linq;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Libraries.QuestionComposition.Metadata.CSVSchema;
using System.Globalization;

namespace LanveRel.InformationSourceManager.Abacus.Model
{
	/// <summary>
	/// Represent connectivity properties.
	/// </summary>
	public class ConnectivityProperties : BindableObject
	{
		/// <summary>
		/// The provider key.
		/// </summary>
		private string _provider;
		/// <summary>
		/// Server key.
		/// </summary>
		private string _server;
		/// <summary>
		/// Database key.
		/// </summary>
		private string _database;
		/// <summary>
		/// Table key.
		/// </summary>
		private string _table;
		/// <summary>
		/// Schema key.
		/// </summary>
		private string _schema;
		/// <summary>
		/// User name key.
		/// </summary>
		private string _username;
		/// <summary>
		/// password key.
		/// </summary>
		private string _password;
		/// <summary>
		/// Additional info
		/// </summary>
		private object _additional;
		/// <summary>
		/// Culture
		/// </summary>
		private CultureInfo _culture;

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectivityProperties"/> class.
		/// </summary>
		/// <param name="origin">The origin.</param>
		public ConnectivityProperties(ConnectivityProperties origin)
			: this()
		{
			// Copies by serializing the origin to XML and loading it back, so every field the XML
			// carries is taken, including the culture and the CSV schema, which is rebuilt as a
			// new object rather than shared.
			Update(origin);
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="ConnectivityProperties"/> class.
		/// </summary>
		/// <param name="connInfo">
		/// The conn info.
		/// </param>
		public ConnectivityProperties(InfosourceInfo connInfo)
			: this()
		{
			// The lookups below assume LoginData and DataDeclaration are set and that there is at
			// least one definition; only connInfo itself is checked.
			PrismNullArgumentException.VerifyNotNull(connInfo, "connInfo");
			_provider = connInfo.Provider;
			_server = connInfo.Server;
			_database = connInfo.Database;
			// Null user or password becomes an empty string, so HasLoginInfo and the XML
			// attributes never see null from this path.
			_username = connInfo.LoginData.User == null ? string.Empty : connInfo.LoginData.User;
			_password = connInfo.LoginData.Password == null ? string.Empty : connInfo.LoginData.Password;
			// Only the first definition is read; table, schema, culture and import options all
			// come from it.
			MetaDataDefinition mdd = connInfo.DataDeclaration.Definitions[0];
			_table = mdd.TableSchema.TableName;
			_schema = mdd.TableSchema.SchemaName;
			// Goes through the property setter, so a null culture from the schema falls back to
			// the current thread culture.
			Culture = mdd.TableSchema.Culture;
			SetAdditionalInfo(mdd, connInfo);
		}

		/// <summary>
		/// Initializes a new, empty instance of the <see cref="ConnectivityProperties"/> class.
		/// </summary>
		protected ConnectivityProperties()
			: base()
		{
			// Every string field starts empty rather than null, so IsEmpty can read
			// _provider.Length without a null check.
			_provider = string.Empty;
			_server = string.Empty;
			_database = string.Empty;
			_table = string.Empty;
			_schema = string.Empty;
			_username = string.Empty;
			_password = string.Empty;
		}

		/// <summary>
		/// Sets the additional info.
		/// </summary>
		/// <param name="mdd">
		/// The MDD.
		/// </param>
		/// <param name="connInfo">
		/// The conn info.
		/// </param>
		private void SetAdditionalInfo(MetaDataDefinition mdd, InfosourceInfo connInfo)
		{
			// For ODBC sources the connection string and SQL replace server and database, which
			// are cleared; HasLoginInfo is then false for these sources.
			if (ProvidersService.IsODBCProvider(mdd.Provider))
			{
				SQL = mdd.TableSchema.SqlExpression;
				ConnectionString = connInfo.ConnectionString;
				Server = string.Empty;
				Database = string.Empty;
			}
			// A definition without a CSV schema leaves any earlier additional info untouched.
			if (mdd.CSVSchema != null)
			{
				_additional = mdd.CSVSchema;
			}

			// The row-skipping options are copied for every provider, not only for CSV.
			IgnoreFirstRows = mdd.IgnoreFirstRows;
			IgnoreLastRows = mdd.IgnoreLastRows;
			FirstRowAsFieldsName = mdd.FirstRowAsFieldsName;
			IgnoreRowsContains = mdd.IgnoreRowsContains;
			IgnoreRowsStartsWith = mdd.IgnoreRowsStartsWith;
		}

        /// <summary>
		/// Update this <see cref="ConnectivityProperties"/> with <paramref name="b"/> values.
		/// </summary>
		/// <param name="b">The connectivity properties to update from.</param>
		public void Update(ConnectivityProperties b)
		{
			PrismNullArgumentException.VerifyNotNull(b, "b");
			// Load throws a DeserializationException on a wrong root name and
			// NotImplementedException on unknown additional info, so Update fails the same way as
			// loading from XML.
			Load(b.GetXml());
		}

		#region global properties
		/// <summary>
		/// Gets an empty ConnectivityProperties for cloud.
		/// </summary>
        /// <value>The cloud empty.</value>
		public static ConnectivityProperties CloudEmpty
		{
			// A fresh instance each call; the non-empty provider makes IsEmpty false even though
			// every connection field is empty.
			get { return new ConnectivityProperties() { _provider = "Abacus" }; }
		}
        /// <summary>
        /// Gets the empty.
        /// </summary>
        /// <value>The empty.</value>
		public static ConnectivityProperties Empty
		{
			get
			{
				// A fresh instance each call, so callers can change it without affecting others.
				return new ConnectivityProperties();
			}
		}
		#endregion

        #region public methods
        /// <summary>
        /// Resets the login info.
        /// </summary>
		public void ResetLoginInfo()
		{
			// Provider, table, schema, SQL and connection string are kept; the fields are set
			// directly, so no change notification is raised.
			_server = string.Empty;
			_database = string.Empty;
			_username = string.Empty;
			_password = string.Empty;
		}
		#endregion

		#region public properties

		/// <summary>
		/// Gets or sets the prefix of rows to ignore.
		/// </summary>
		/// <value>The prefix of rows to ignore.</value>
        public string IgnoreRowsStartsWith { get; set; }

		/// <summary>
		/// Gets or sets the text contained in rows to ignore.
		/// </summary>
		/// <value>The text contained in rows to ignore.</value>
        public string IgnoreRowsContains { get; set; }

        /// <summary>
        /// Gets or sets the number of last rows to ignore.
        /// </summary>
        /// <value>The number of last rows to ignore.</value>
        public int IgnoreLastRows { get; set; }
        /// <summary>
        /// Gets or sets the number of first rows to ignore.
        /// </summary>
        /// <value>The number of first rows to ignore.</value>
        public int IgnoreFirstRows { get; set; }

        /// <summary>
        /// Gets or sets a value indicating whether the first row holds the field names.
        /// </summary>
        /// <value><c>true</c> if the first row holds the field names; otherwise, <c>false</c>.</value>
        public bool FirstRowAsFieldsName { get; set; }
		/// <summary>
		/// Gets or sets the ODBC SQL.
		/// </summary>
		/// <value>The ODBC SQL.</value>
		public string SQL { get; set; }

		/// <summary>
		/// Gets or sets the connection string.
		/// </summary>
		/// <value>The connection string.</value>
		public string ConnectionString { get; set; }

        /// <summary>
        /// Gets a value indicating whether this instance has login info.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if this instance has login info; otherwise, <c>false</c>.
        /// </value>
		public bool HasLoginInfo
		{
			get
			{
				// Needs both server and database; user name and password are not considered.
				return !string.IsNullOrEmpty(_server) && !string.IsNullOrEmpty(_database);
			}
		}

        /// <summary>
        /// Checks if conncitity properties is empty.
        /// </summary>
        /// <value><c>true</c> if this instance is empty; otherwise, <c>false</c>.</value>
        public bool IsEmpty
        {
            get
            {
                // Empty means no provider only; a provider with no server or table still counts as
                // not empty.
                return _provider.Length == 0;
            }
        }
        /// <summary>
        /// Culture
        /// </summary>
        public CultureInfo Culture
        {
            get
            {
                if (_culture == null)
                {
                    // The thread culture is captured once and kept, so later changes to the thread
                    // culture do not affect this instance.
                    _culture = System.Threading.Thread.CurrentThread.CurrentCulture;
                }
                return _culture;
            }
            set
            {
                if (value == null)
                {
                    value = System.Threading.Thread.CurrentThread.CurrentCulture;
                }

                // Unlike the other setters, no change notification is raised here.
                if (value == _culture)
                {
                    return;
                }
                _culture = value;
            }
        }
		/// <summary>
		/// Gets the provider.
		/// </summary>
		/// <value>The provider.</value>
		public string Provider
		{
			get
			{
				return _provider;
			}
		}
		/// <summary>
		/// Gets or sets the server.
		/// </summary>
		/// <value>The server.</value>
		public string Server
		{
			get
			{
				return _server;
			}
			set
			{
				if (value == _server)
				{
					return;
				}
				_server = value;
                RaisePropertyChanged("Server");
			}
		}
		/// <summary>
		/// Gets or sets the database.
		/// </summary>
		/// <value>The database.</value>
		public string Database
		{
			get
			{
				return _database;
			}
			set
			{
				if (value == _database)
				{
					return;
				}
				_database = value;
                RaisePropertyChanged("Database");
			}
		}
		/// <summary>
		/// Gets or sets the name of the user.
		/// </summary>
		/// <value>The name of the user.</value>
		public string UserName
		{
			get
			{
				return _username;
			}
			set
			{
				if (value == _username)
				{
					return;
				}
				_username = value;
                RaisePropertyChanged("UserName");
			}
		}
		/// <summary>
		/// Gets or sets the password.
		/// </summary>
		/// <value>The password.</value>
		public string Password
		{
			get
			{
				return _password;
			}
			set
			{
				if (value == _password)
				{
					return;
				}
				_password = value;
                RaisePropertyChanged("Password");
			}
		}
		/// <summary>
		/// Gets the schema.
		/// </summary>
		/// <value>The schema.</value>
		public string Schema
		{
			get
			{
				return _schema;
			}
		}
		/// <summary>
		/// Gets the table.
		/// </summary>
		/// <value>The table.</value>
		public string Table
		{
			get
			{
				return _table;
			}
		}
		/// <summary>
		/// The Provider specific (CSV)
		/// </summary>
		public object Additional
		{
			get
			{
				return _additional;
			}
		}
		#endregion

		#region serialization
		/// <summary>
		/// Converts to an xml element.
		/// </summary>
		/// <returns>Xml element.</returns>
		public XElement GetXml()
		{
			XElement root = new XElement(XName.Get("ConnectivityProperties"));
			root.SetAtt("Provider", Provider);
			root.SetAtt("Server", Server);
			root.SetAtt("Database", Database);
			root.SetAtt("Table", this.Table);
			root.SetAtt("Schema", Schema);
			root.SetAtt("UserName", UserName);
			root.SetAtt("Password", Password);
            // Stored as the LCID number, so Load rebuilds it with new CultureInfo(int); a culture
            // with no distinct LCID will not round-trip.
            root.SetAtt("Culture", Culture.LCID);
            root.SetAtt("IgnoreLastRows", IgnoreLastRows);
            root.SetAtt("IgnoreFirstRows", IgnoreFirstRows);
            root.SetAtt("IgnoreRowsContains", IgnoreRowsContains);
            root.SetAtt("IgnoreRowsStartsWith", IgnoreRowsStartsWith);
            root.SetAtt("FirstRowAsFieldsName", FirstRowAsFieldsName);
            root.SetAtt("SQL", SQL);
            root.SetAtt("ConnectionString", ConnectionString);
			if (_additional != null)
			{
				// Only DelimitedCSVSchema can be written; any other additional type throws, so an
				// instance holding one cannot be saved or copied through Update.
				if (_additional is DelimitedCSVSchema)
				{
                    root.Add(new XElement("ConnectivityProperties.Additional",
                        (_additional as DelimitedCSVSchema).GetXml()));
				}
				else
				{
					throw new NotImplementedException(_additional.GetType().ToString() + " is not supported additional info @ ConnectivityProperties");
				}
			}

			return root;
		}

        /// <summary>
        /// Loads from an xml element.
        /// </summary>
        /// <param name="root">The xml element.</param>
        /// <exception cref="System.ArgumentNullException">xml element is null.</exception>
        /// <exception cref="DeserializationException">xml element is not of type ConnectivityProperties.</exception>
        public virtual void Load(XElement root)
		{
			PrismNullArgumentException.VerifyNotNull(root, "root");
			if (root.Name.LocalName != "ConnectivityProperties")
			{
				throw new DeserializationException("error deserizliaing, expecting 'ConnectivityProperties' got '" + root.Name.LocalName + "'");
			}
			// Fields are set directly, so loading raises no change notifications for Server,
			// Database, UserName or Password.
			_provider = root.GetAttString("Provider");
			_server = root.GetAttString("Server");
			_database = root.GetAttString("Database");
			_table = root.GetAttString("Table");
			_schema = root.GetAttString("Schema");
			_username = root.GetAttString("UserName");
			_password = root.GetAttString("Password");
            // Reads the integer LCID written by GetXml; it has to be a culture id that CultureInfo
            // accepts or this throws.
            _culture = new CultureInfo(root.GetAttInt("Culture"));
            SQL = root.GetAttString("SQL");
            ConnectionString = root.GetAttString("ConnectionString");
            IgnoreLastRows = root.GetAttInt("IgnoreLastRows");
            IgnoreFirstRows = root.GetAttInt("IgnoreFirstRows");
            IgnoreRowsContains = root.GetAttString("IgnoreRowsContains");
            IgnoreRowsStartsWith = root.GetAttString("IgnoreRowsStartsWith");
            FirstRowAsFieldsName = root.GetAttBool("FirstRowAsFieldsName");
			// When the additional element is missing, _additional is cleared.
			if (root.Element("ConnectivityProperties.Additional") == null)
			{
				_additional = null;
			}
			else
			{
				XElement csvItem = (root.Element("ConnectivityProperties.Additional").Element("DelimitedCSVSchema"));
				if (csvItem != null)
				{
					_additional = new DelimitedCSVSchema(csvItem);
					// Returns early; the element is only treated as unsupported when no
					// DelimitedCSVSchema child is found.
					return;
				}
				throw new NotImplementedException(root.Element("ConnectivityProperties.Additional").FirstNode.ToString() + " is not supported additional info @ ConnectivityProperties");
			}
		}
        #endregion

        #region internal functionality
        /// <summary>
        /// Converts to ConnectionProperties.
        /// </summary>
        /// <returns>
        /// A new instance of ConnectionProperties.
        /// </returns>
        internal ConnectionProperties ToConnectionProperties()
        {
            ConnectionProperties cp = null;
            // Only Excel providers give a FileConnectionProperties, with Database used as the file
            // and Password passed along; CSV and all other providers give null.
            if (ProvidersService.IsExcelProvider(Provider))
            {
                cp = new FileConnectionProperties(Provider, Database, Password);
            }
            else
            {
                if (ProvidersService.IsCsvProvider(Provider))
                {
                    return null;
                }
            }

            return cp;
        }
		#endregion

	}
}
