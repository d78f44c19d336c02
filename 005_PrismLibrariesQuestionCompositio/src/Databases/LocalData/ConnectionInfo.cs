using System;
namespace Prism.Libraries.QuestionComposition.Databases.LocalData
{
    /// <summary>
    /// A <see cref="ConnectionInfo"/> is a meta-class which holds information necessary for establishing a
    /// connection to the database.  Its constructors provide all the options necessary for establishing a
    /// connection.
    /// </summary>
    public class ConnectionInfo
    {
        /// <summary>
        /// Username and password stay null unless one of the longer constructors sets them.
        /// </summary>
        String server,
            database,
            username,
            password,
            tableName;

        public ConnectionInfo(String server, String database, string tableName)
        {
            if (server == null)
                throw new ArgumentNullException("server");
            // Server and database must be non-null; tableName may be null.
            if (database == null)
                throw new ArgumentNullException("database");
            if (database == null)
                throw new ArgumentNullException("database");
            this.server = server;
            this.database = database;
            this.tableName = tableName;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionInfo"/> class.
        /// </summary>
        /// <param name="server">
        /// The server (either an IP address or the value of the 'server' property in your connection 
        /// properties).
        /// </param>
        /// <param name="database">The scope (catalog) to be used.</param>
        public ConnectionInfo(String server, String database, string tableName, String userName, String password)
            : this(server, database, tableName)
        {
            // Null is accepted for both, so a null password means none was given.
            this.username = userName;
            this.password = password;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="ConnectionInfo"/> class.
        /// </summary>
        /// <param name="server">
        /// The server (either an IP address or the value of the 'server' property in your connection 
        /// properties).
        /// </param>
        /// <param name="database">The scope (catalog) to be used.</param>
        public ConnectionInfo(String server, String database, string tableName, String userName)
            : this(server, database, tableName, userName, null)
        { }

        /// <summary>
        /// Gets the <see cref="Server"/>, the IP address or server name where your connection string will guide 
        /// you to the underlying database system.
        /// </summary>
        public String Server
        {
            get { return this.server; }
        }

        /// <summary>
        /// Gets the <see cref="Database"/>.
        /// </summary>
        public String Database
        {
            get { return this.database; }
        }

        /// <summary>
        /// Gets the name of the table that you're interested in working with.
        /// </summary>
        public string TableName
        {
            get { return this.tableName; }
        }

        /// <summary>
        /// Gets the UserName used to connect to a Serve.
        /// </summary>
        /// <value></value>
        public String UserName
        {
            get { return this.username; }
        }

        /// <summary>
        /// Gets the password to be used in the connection.
        /// </summary>
        public String Password
        {
            get { return this.password; }
        }
    }
}
