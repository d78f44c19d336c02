using System;
using System.Globalization;
using System.Xml;
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Metadata;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager
{
    /// <summary>
    /// The definition of one information source (connection): what an InformationSourceDocument is
    /// created from and saved as. Serialize writes it as attributes of the writer's current element
    /// (named as in InformationSourceDocument), the XmlTextReader constructor reads them back; the
    /// login data is saved separately (LoginData.Serialize).
    /// </summary>
    public class InfosourceInfo
    {
        private string _id;
        private string _caption;
        private string _provider;
        private string _server;
        private string _database;
        private bool _isUsingDirectConnection;
        private string _serviceId;
        private int _port = -1;
        private LoginData _loginData;
        private MetaDataDeclaration _dataDeclaration;
        private string _connectionString;

        /// <summary>
        /// A new information source; its ID is the unique name of provider, server and database.
        /// </summary>
        public InfosourceInfo(string provider, string server, string database, string caption, string user, string password,
            bool useWindowsAuthentication, MetaDataDeclaration dataDeclaration, bool isUsingDirectConnection, string serviceId, int port)
            : this(ISMNames.GetUniqueName(provider, server, database), provider, server, database, caption, user, password,
                   useWindowsAuthentication, dataDeclaration, isUsingDirectConnection, serviceId, port)
        {
        }

        public InfosourceInfo(string id, string provider, string server, string database, string caption, string user, string password,
            bool useWindowsAuthentication, MetaDataDeclaration dataDeclaration, bool isUsingDirectConnection, string serviceId, int port)
        {
            PrismNullArgumentException.VerifyNotNull(id, "id");
            _id = id;
            _provider = provider;
            _server = server;
            _database = database;
            _caption = caption;
            _dataDeclaration = dataDeclaration;
            _isUsingDirectConnection = isUsingDirectConnection;
            _serviceId = serviceId;
            _port = port;
            _loginData = new LoginData(id, user, password, useWindowsAuthentication);
        }

        /// <summary>
        /// Copies the connection of an existing information source, its login data included.
        /// </summary>
        internal InfosourceInfo(InformationSourceDocument isdoc)
        {
            PrismNullArgumentException.VerifyNotNull(isdoc, "isdoc");
            _id = isdoc.DID;
            _caption = isdoc.Title;
            _provider = isdoc.Provider;
            _server = isdoc.Server;
            _database = isdoc.Database;
            _isUsingDirectConnection = isdoc.IsUsingDirecConnection;
            _serviceId = isdoc.ServiceId;
            _port = isdoc.Port;
            _loginData = isdoc.LoginData;
        }

        /// <summary>
        /// Reads the attributes of the reader's current element (the first element when the
        /// reader has not started). Missing attributes keep their defaults.
        /// </summary>
        internal InfosourceInfo(XmlTextReader reader)
        {
            PrismNullArgumentException.VerifyNotNull(reader, "reader");
            reader.MoveToContent();

            if (reader.MoveToAttribute(InformationSourceDocument._DIDNode))
                _id = reader.Value;
            if (reader.MoveToAttribute(InformationSourceDocument._Caption))
                _caption = reader.Value;
            if (reader.MoveToAttribute(InformationSourceDocument._ProviderNode))
                _provider = reader.Value;
            if (reader.MoveToAttribute(InformationSourceDocument._ServerNode))
                _server = reader.Value;
            if (reader.MoveToAttribute(InformationSourceDocument._DatabaseNode))
                _database = reader.Value;
            if (reader.MoveToAttribute(InformationSourceDocument._IsUsingDirectConnectionNode))
                _isUsingDirectConnection = reader.Value == "1";
            if (reader.MoveToAttribute(InformationSourceDocument._ServiceIdNode))
                _serviceId = reader.Value;
            if (reader.MoveToAttribute(InformationSourceDocument._PortNode))
                _port = int.Parse(reader.Value, CultureInfo.InvariantCulture);
        }

        public string ID
        {
            get { return _id; }
        }

        public string Caption
        {
            get { return _caption; }
            set { _caption = value; }
        }

        public string Provider
        {
            get { return _provider; }
        }

        public string Server
        {
            get { return _server; }
        }

        public string Database
        {
            get { return _database; }
        }

        public bool IsUsingDirectConnection
        {
            get { return _isUsingDirectConnection; }
        }

        public string ServiceId
        {
            get { return _serviceId; }
        }

        public int Port
        {
            get { return _port; }
        }

        /// <summary>
        /// Null when read from XML until the caller sets the login data read after it.
        /// </summary>
        public LoginData LoginData
        {
            get { return _loginData; }
            set { _loginData = value; }
        }

        /// <summary>
        /// The tables/cubes chosen for this source (null when none were given).
        /// </summary>
        public MetaDataDeclaration DataDeclaration
        {
            get { return _dataDeclaration; }
        }

        /// <summary>
        /// The connection properties the wizard built for this source; a connection-string
        /// provider's properties also give ConnectionString.
        /// </summary>
        public ConnectionProperties ConnectionProperties { get; set; }

        public string ConnectionString
        {
            get
            {
                var csp = ConnectionProperties as IConnectionStringConnectionProperties;
                return csp != null ? csp.ConnectionString : _connectionString;
            }
            set { _connectionString = value; }
        }

        /// <summary>
        /// Writes the connection as attributes of the writer's current element.
        /// </summary>
        public void Serialize(XmlTextWriter writer)
        {
            PrismNullArgumentException.VerifyNotNull(writer, "writer");

            writer.WriteAttributeString(InformationSourceDocument._DIDNode, _id);
            writer.WriteAttributeString(InformationSourceDocument._Caption, _caption ?? string.Empty);
            writer.WriteAttributeString(InformationSourceDocument._ProviderNode, _provider ?? string.Empty);
            writer.WriteAttributeString(InformationSourceDocument._ServerNode, _server ?? string.Empty);
            writer.WriteAttributeString(InformationSourceDocument._DatabaseNode, _database ?? string.Empty);
            writer.WriteAttributeString(InformationSourceDocument._IsUsingDirectConnectionNode, _isUsingDirectConnection ? "1" : "0");
            writer.WriteAttributeString(InformationSourceDocument._ServiceIdNode, _serviceId ?? string.Empty);
            writer.WriteAttributeString(InformationSourceDocument._PortNode, _port.ToString(CultureInfo.InvariantCulture));
        }
    }
}
