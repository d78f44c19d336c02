/*
 * Represents one information source: a provider, server and database, plus direct-connection,
 * service-id and port settings. Its children are data source documents. The constructor copies
 * connection details from an InfosourceInfo and makes sure the parent's LDT holds login data for
 * this ID. UalConnection is built lazily from those details and the login data, and it takes over
 * any temporary session. The Server and Database setters close an open connection, disconnect each
 * child data source, update the connection info and, for Abacus providers, copy the new value into
 * each child's cloud properties. The Title setter makes the title unique among siblings.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.IO;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Runtime.AES.Documents;
using Prism.Runtime.AES;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Tools;

namespace LanveRel.InformationSourceManager.Documents
{
    [AttachCommand("LanveRel.InformationSourceManager.Commands.AddDatasourcesCommand")]
    [AttachCommand("LanveRel.InformationSourceManager.Commands.RemoveDataSourceCommand")]
    [AttachCommand("LanveRel.InformationSourceManager.Commands.UpdateConnectionInformationCommand")]
    public class InformationSourceDocument : ApplicationDocument
    {
        #region XML elements

        /// <summary>
        /// _ServerNode and _DatabaseNode also serve as keys into UalConnection.ConnectionInfo in
        /// the Server and Database setters.
        /// </summary>
        internal const string _ProviderNode = "Provider";
        internal const string _DSIdPrefix = "DSID";
        internal const string _ServerNode = "Server";
        internal const string _DatabaseNode = "Database";
        internal const string _IsUsingDirectConnectionNode = "UseDirectConnection";
        internal const string _ServiceIdNode = "SID";
        internal const string _PortNode = "Port";
        internal const string _Caption = "Caption";
        internal const string _Root = "InformationSource";
        internal const string _AutoSynch = "AutoSynch";
        internal const string _HasEmbeddedData = "HasEmbeddedData";
        internal const string _IsSynchronizable = "IsSynchronizable";
        internal const string _DataSourcesNode = "DataSources";
        internal const string _DIDNode = "DID";

        #endregion

        #region Constants

        internal const string _DefaultPassword = "nopass";

        #endregion

        #region delegates

        public delegate void ISDHandler(InformationSourceDocument isdoc);

        #endregion

        #region variables

        private string _user = string.Empty;
        private string _password = string.Empty;

        private UalConnection _connection;

        private string _server;
        private string _database;
        private string _provider;
        private bool _isUsingDirectConnection;
        private string _sid;
        private int _port;

        /// <summary>
        /// OLD_BeginSerializationProcess sets this field and OLD_EndSerializationProcess clears it.
        /// While it is null, OLD_SerializationContext hands out an unstored context.
        /// </summary>
        private SerializationContext _currentContext;

        // for those cases that a temporary session must be used, while no connection has been opened
        private UalSession _tempSession;

        #endregion

        #region Constructor

        /// <summary>
        /// internal (can be created only by PMSD, when loading data from the xml)
        /// </summary>
        internal InformationSourceDocument(InformationSourceManagerDocument parent, InfosourceInfo source)
            : base(parent, source.ID, source.Caption)
        {
            // The LDT is only seeded when it has no entry for this ID, so existing login data is
            // kept. If the source carries no login data, an empty record for the ID is stored
            // instead.
            if (!parent.LDT.HasLoginData(source.ID))
            {
                if (source.LoginData != null)
                    parent.LDT.UpdateLoginData(source.LoginData, false);
                else
                    parent.LDT.UpdateLoginData(LoginData.CreateEmptyFor(source.ID), false);
            }

            this._provider = source.Provider;
            this._server = source.Server;
            this._database = source.Database;
            this._isUsingDirectConnection = source.IsUsingDirectConnection;
            this._sid = source.ServiceId;
            this._port = source.Port;

            // This goes through the overridden Title setter, so a caption that clashes with a
            // sibling's title gets a suffix.
            this.Title = source.Caption;
        }

        #endregion

        #region Properties

        public bool OLD_HasSerializationContext
        {
            get { return this._currentContext != null; }
        }

        /// <summary>
        /// Between Begin and End, every read returns the same shared context. Outside that window,
        /// each read builds a new context on the connection's session.
        /// </summary>
        public SerializationContext OLD_SerializationContext
        {
            get
            {
                if (this._currentContext != null)
                    return this._currentContext;

                // Reading UalConnection can create the connection if none exists yet.
                return new SerializationContext(this.UalConnection.Session);
            }
        }

        public SerializationContext OLD_BeginSerializationProcess()
        {
            this._currentContext = new SerializationContext(this.UalConnection.Session);
            return this._currentContext;
        }
        
        public void OLD_EndSerializationProcess()
        {
            this._currentContext = null;
        }

        public UalConnection UalConnection
        {
            get
            {
                // The connection is built once, from Provider, Server, Database and the login data
                // current at that moment. This getter does not rebuild it when the login data
                // changes later.
                if (this._connection == null)
                {
                    // A session is created if none is pending, so the new connection gets one. The
                    // field is then cleared, so the connection alone holds the session.
                    if (this._tempSession == null)
                        this._tempSession = new UalSession();

                    LoginData ld = this.LoginData;

                    this._connection = new UalConnection(this.Provider,
                        this.Server, this.Database, ld.User, ld.Password);

                    this._connection.Session = this._tempSession; // the session (from now on) will be the same as the session of the given ual connection
                    this._tempSession = null;
                }

                return this._connection;
            }
        }

        public UalSession UalSession
        {
            get { return this.UalConnection.Session; }
        }

        public virtual LoginData LoginData
        {
            get
            {
                // A missing LDT entry is replaced by an empty record, which is also stored, so
                // callers get a non-null LoginData.
                var data = Parent.LDT[base.DID];
                if (data == null)
                {
                    data = LoginData.CreateEmptyFor(base.DID);
                    Parent.LDT.UpdateLoginData(data, true);
                }

                return data;
            }
        }

        public string Server
        {
            get { return this._server; }
            set
            {
                PrismNullArgumentException.VerifyNotNull(value, "server");

                // The open connection is closed and each data source disconnected before the
                // server changes, so nothing stays attached to the old server. Datasources is a
                // freshly sorted copy of the children.
                if (this.UalConnection.IsOpen)
                {
                    this.UalConnection.Close();
                    this.Datasources.ForEach(ds => ds.DataSource.Disconnect());
                }

                // One chained assignment updates both the field and the connection info. If no
                // connection existed yet, reading UalConnection here creates one first.
                this.UalConnection.ConnectionInfo[_ServerNode] = this._server = value;

                // For Abacus providers, the new server is also written into each child
                // DataSourceDocument's cloud connectivity properties.
                if (ProvidersService.IsAbacusProvider(this))    // will update all data sources
                {
                    foreach (var dsdoc in this.Children.OfType<DataSourceDocument>())
                        dsdoc.AbacusData.Cloud.ConnectivityProperties.Server = value;
                }
            }
        }

        public string Provider
        {
            get
            {
                return this._provider;
            }
        }

        public string Database
        {
            get { return this._database; }
            internal set
            {
                PrismNullArgumentException.VerifyNotNull(value, "database");

                if (this.UalConnection.IsOpen)
                {
                    this.UalConnection.Close();
                    this.Datasources.ForEach(ds => ds.DataSource.Disconnect());
                }

                this._database = value;

                // Unlike Server, the database key must already exist in the connection info. If it
                // is missing, InvalidOperationException is thrown after the connection has been
                // closed and _database already changed.
                if (this.UalConnection.ConnectionInfo.Contains(InformationSourceDocument._DatabaseNode))
                    this.UalConnection.ConnectionInfo[InformationSourceDocument._DatabaseNode] = this._database;
                else
                    throw new InvalidOperationException("Cannot update database name at UalConnection");

                // The UalConnection reads above have already created _connection, so the field is
                // non-null here.
                _connection.RefreshConnectionInfo();
                
                if (ProvidersService.IsAbacusProvider(this))    // will update all data sources
                {
                    foreach (var dsdoc in this.Children.OfType<DataSourceDocument>())
                        dsdoc.AbacusData.Cloud.ConnectivityProperties.Database = value;
                }
            }
        }

        public bool IsUsingDirecConnection
        {
            get { return this._isUsingDirectConnection; }
            set { this._isUsingDirectConnection = value; }
        }

        public string ServiceId
        {
            get { return this._sid; }
            set { this._sid = value; }
        }

        public int Port
        {
            get { return this._port; }
            set { this._port = value; }
        }

        /// <summary>
        /// Each read builds a new InfosourceInfo from the current state.
        /// </summary>
        public InfosourceInfo ISDATA
        {
            get { return new InfosourceInfo(this); }
        }

        #region DataSources

        /// <summary>
        /// Each read returns a new list of the children cast to DataSourceDocument, sorted by Title
        /// with string.CompareTo. Changing the list does not change Children.
        /// </summary>
        public List<DataSourceDocument> Datasources
        {
            get
            {
                var datasources = new List<DataSourceDocument>(this.Children.Count);

                for (int i = 0; i < this.Children.Count; i++)
                    datasources.Add(this.Children[i] as DataSourceDocument);

                datasources.Sort(delegate(DataSourceDocument x, DataSourceDocument y)
                {
                    return x.Title.CompareTo(y.Title);
                });

                return datasources;
            }

        }

        #endregion

        #region Other properties

        /// <summary>
        /// Gets an unique source key to all the datasources contained in the information source
        /// </summary>
        public string SourceKey
        {
            // Built by ISMNames.GetUniqueName: the hashes of the uppercased database and server,
            // then the uppercased provider, joined by '_'.
            get { return ISMNames.GetUniqueName(this.Provider, this.Server, this.Database); }
        }

        /// <summary>
        /// Gets True if the datasource uses a independent provider.
        /// </summary>
        public bool IsIndependent
        {
            get { return ProvidersService.IsIndependentProvider(this.Provider); }
        }

        #endregion

        #endregion

        #region Methods

        public bool IsOfServer(string server)
        {
            PrismNullArgumentException.VerifyNotNull(server, "server");
            // The comparison ignores case, so "SRV1" matches "srv1". A null argument throws before
            // the comparison.
            return _server.Equals(server, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsOfDatabase(string database)
        {
            PrismNullArgumentException.VerifyNotNull(database, "database");
            return _database.Equals(database, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Gets True if the case the specified provider, server, database and user are equals to the information source's properties.
        /// </summary>
        public bool IsOf(string provider, string server, string database, string user)
        {
            // The checks short-circuit from left to right. The null checks on server and database
            // only run once the provider has matched.
            return this.IsOfProvider(provider) && this.IsOfServer(server) && this.IsOfDatabase(database) && this.IsOfUser(user);
        }

        public bool IsOfUser(string userName)
        {
            // Null is treated as an empty name. The user matches when the login data has an empty
            // user, or when User equals the name ignoring case.
            if (userName == null)
                userName = string.Empty;

            return (this.LoginData.IsEmptyUser && userName.Length == 0) || this.LoginData.User.Equals(userName, StringComparison.OrdinalIgnoreCase);
        }

        public bool IsOfProvider(string provider)
        {
            // A null provider makes string.Equals return false, not throw.
            return _provider.Equals(provider, StringComparison.OrdinalIgnoreCase);
        }

        #endregion

        #region Overrides

        public override string Title
        {
            set
            {
                PrismNullArgumentException.VerifyNotNull(value, "title");

                // Looks for a sibling, other than this document, whose title equals the value
                // ignoring case. If there is one, the setter appends the database file name
                // without its extension for file providers, or the server otherwise. Example:
                // "Sales" with database "north.db" becomes "Sales (north)".
                IDocument doc = this.Parent.Children.FirstOrDefault(d => d.Title.Equals(value, System.StringComparison.OrdinalIgnoreCase));
                if (doc != null && doc != this)
                {
                    bool isFile = ProvidersService.IsFileProvider(this);
                    string unique = null;
                    
                    if (isFile)
                        unique = value + " (" + Path.GetFileNameWithoutExtension(this.Database) + ')';
                    else 
                        unique = value + " (" + this.Server + ')';

                    doc = this.Parent.Children.FirstOrDefault(d => d.Title.Equals(unique, System.StringComparison.OrdinalIgnoreCase));

                    // If the suffixed title clashes too, a "{0}" placeholder goes inside the
                    // parentheses, and StringTools.GetUniqueUsingFormat fills it so the result
                    // differs from every sibling title.
                    if (doc != null && doc != this)
                    {
                        if (isFile)
                            unique = value + " (" + Path.GetFileNameWithoutExtension(this.Database) + " - {0})";
                        else
                            unique = value + " (" + this.Server + " - {0})";

                        unique = StringTools.GetUniqueUsingFormat(unique, this.Parent.Children.Select(d => d.Title));
                    }

                    value = unique;
                }

                // Both _name and _title receive the final, possibly suffixed, value.
                this._name = this._title = value;
            }
            get
            {
                return base.Title;
            }
        }

        public new InformationSourceManagerDocument Parent
        {
            // The as-cast yields null when the parent is not an InformationSourceManagerDocument.
            get { return base.Parent as InformationSourceManagerDocument; }
        }

        #endregion
    }
}
