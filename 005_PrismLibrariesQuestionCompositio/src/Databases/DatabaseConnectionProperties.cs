namespace Prism.Libraries.QuestionComposition.Databases
{
    using System;
    using System.Globalization;
    using System.Xml.Serialization;

    using Prism.Libraries.QuestionComposition.Databases;

    /// <summary>
    /// The database connection properties.
    /// </summary>
    public class DatabaseConnectionProperties : 
        ConnectionProperties, 
        IDatabaseConnectionProperties, 
        IUserPasswordAuthenticationProperties, 
        ITableConnectionProperties, 
        ISchemaConnectionProperties
    {
        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseConnectionProperties"/> class.
        /// </summary>
        public DatabaseConnectionProperties()
        {
        }

        public DatabaseConnectionProperties(String provider)
            : this(provider, (CultureInfo)null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseConnectionProperties"/> class.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="culture">The culture.</param>
        public DatabaseConnectionProperties(String provider, CultureInfo culture)
            : this(provider, String.Empty, -1, String.Empty, String.Empty, String.Empty, String.Empty, String.Empty, culture)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseConnectionProperties"/> class.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="server">The server.</param>
        /// <param name="database">The database.</param>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <param name="culture">The culture.</param>
        public DatabaseConnectionProperties(String provider, String server, String database, String user, String password, CultureInfo culture)
            : this(provider, server, -1, database, String.Empty, String.Empty, user, password, culture)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseConnectionProperties"/> class.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="server">The server.</param>
        /// <param name="port">The port.</param>
        /// <param name="database">The database.</param>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <param name="culture">The culture.</param>
        public DatabaseConnectionProperties(String provider, String server, Int32 port, String database, String user, String password, CultureInfo culture)
            : this(provider, server, port, database, String.Empty, String.Empty, user, password, culture)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseConnectionProperties"/> class.
        /// </summary>
        /// <param name="provider">
        /// The provider.
        /// </param>
        /// <param name="server">
        /// The server.
        /// </param>
        /// <param name="port">
        /// The port.
        /// </param>
        /// <param name="database">
        /// The database.
        /// </param>
        /// <param name="schema">
        /// The schema.
        /// </param>
        /// <param name="table">
        /// The table.
        /// </param>
        /// <param name="user">
        /// The user.
        /// </param>
        /// <param name="password">
        /// The password.
        /// </param>
        /// <param name="culture">
        /// The culture.
        /// </param>
        public DatabaseConnectionProperties(
            String provider, 
            String server, 
            Int32 port, 
            String database, 
            String schema, 
            String table, 
            String user, 
            String password, 
            CultureInfo culture)
            : this(provider, server, port, database, schema, table, user, password, culture, "Oracle".Equals(provider, StringComparison.OrdinalIgnoreCase), string.Empty)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="DatabaseConnectionProperties"/> class.
        /// </summary>
        /// <param name="provider">The provider.</param>
        /// <param name="server">The server.</param>
        /// <param name="port">The port.</param>
        /// <param name="database">The database.</param>
        /// <param name="schema">The schema.</param>
        /// <param name="table">The table.</param>
        /// <param name="user">The user.</param>
        /// <param name="password">The password.</param>
        /// <param name="culture">The culture.</param>
        /// <param name="isUsingDirectConnection">Indicates whether a network tnsnames info is used or direct server-port-database</param>
        /// <param name="serviceId">The service ID.</param>
        public DatabaseConnectionProperties(String provider, String server, Int32 port, String database, String schema, String table, String user, String password, CultureInfo culture, bool isUsingDirectConnection, string serviceId)
            : base(provider, culture)
        {
            // Every serialized property is set here so the XML form, and with it equality, is
            // fully determined by the arguments.
            this.Server = server;
            this.Database = database;
            this.UserName = user;
            this.Password = password;
            // The shorter constructors pass -1 when no port is given.
            this.Port = port;
            this.Table = table;
            this.Schema = schema;
            // The chained constructors pass true only when the provider is "Oracle", in any letter
            // case; other providers get false unless this overload is called directly.
            this.IsUsingDirectConnection = isUsingDirectConnection;
            this.ServiceId = serviceId;
            // Every constructor that takes arguments ends here, so they all start with a timeout
            // of 30; the parameterless one leaves it at 0.
            this.TimeOut = 30;
        }

        #endregion

        #region Properties

        /// <summary>
        /// Gets or sets the time out.
        /// </summary>
        [XmlAttribute]
        public Int32 TimeOut { get; set; }

        /// <summary>
        /// Gets or sets the user name.
        /// </summary>
        [XmlAttribute]
        public String UserName { get; set; }

        /// <summary>
        /// Gets or sets the password.
        /// </summary>
        [XmlAttribute]
        public String Password { get; set; }

        /// <summary>
        /// Gets or sets the database.
        /// </summary>
        [XmlAttribute]
        public String Database { get; set; }

        /// <summary>
        /// Gets or sets the server.
        /// </summary>
        [XmlAttribute]
        public String Server { get; set; }

        /// <summary>
        /// Gets or sets the port.
        /// </summary>
        [XmlAttribute]
        public Int32 Port { get; set; }

        /// <summary>
        /// Gets or sets the schema.
        /// </summary>
        [XmlAttribute]
        public String Schema { get; set; }

        /// <summary>
        /// Gets or sets the table.
        /// </summary>
        [XmlAttribute]
        public String Table { get; set; }

        /// <summary>
        /// Gets or sets whether network connection info (tnsnames "Oracle") is used or direct server port and database
        /// </summary>
        [XmlAttribute]
        public bool IsUsingDirectConnection { get; set; }

        /// <summary>
        /// Gets or sets the service ID.
        /// </summary>
        [XmlAttribute]
        public string ServiceId { get; set; }

        #endregion
    }
}
