/*
 * Implements IDbConnection for the UAL client. It keeps a connection string, its parsed
 * ConnectionInfo and cached copies of provider, server, database, user and password in step.
 * ResetConnectivityFields keeps that cache: constructors, Open, RefreshConnectionInfo and the
 * ConnectionInfo setter fill it from ConnectionInfo, while Close and Reset clear the credentials.
 * Each fill also builds a database object through DatabaseManager.GetDatabaseOld to read the
 * provider's display name, and IsOlap builds another on demand to learn the database kind. Open,
 * Reset and the two connection setters check the Closed or Open state first, and changing the
 * connection clears the data source collection.
 */
using System;
using System.Data;
using System.Data.OleDb;
using Prism.Libraries.QuestionComposition.Databases;
using System.Reflection;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.UalClient
{
    /// <summary>
    /// The state moves only between Closed and Open, set by Open and Close. Transactions and
    /// ChangeDatabase are not supported, and disposing just closes.
    /// </summary>
    public class UalConnection : IDbConnection
    {
        /// <summary>
        /// The class passes whatever UalProvider value it reads straight to DatabaseManager without
        /// comparing it against these constants.
        /// </summary>
        public const string PROVIDER_SQLSERVER2000 = "sql";
        public const string PROVIDER_SQLSERVER2005 = "sql2005";
        public const string PROVIDER_ANALYSISSERVICES2000 = "MSOlap8";
        public const string PROVIDER_ANALYSISSERVICES2005 = "MSOlap9";
        public const string PROVIDER_ORACLE = "Oracle";
        public const string PROVIDER_EXCEL = "Excel";
        public const string PROVIDER_EXCEL2007 = "Microsoft Excel 2007";
        public const string PROVIDER_ACCESS2007 = "Access2007";
        public const string PROVIDER_MYSQL = "MySql";
        public const string PROVIDER_SQLITE = "SQLite";
        public const string PROVIDER_CSV = "CSV";
        public const string PROVIDER_S3 = "AmazonS3";
        public const string PROVIDER_CLOUDFRONT = "AmazonCloudFront";
        public const string PROVIDER_GOOGLESPREADSHEETS = "Google Spreadsheets";
        public const string PROVIDER_GOOGLE_ADWORDS = "GoogleAdwords";
        public const string PROVIDER_GOOGLE_ANALYTICS = "GoogleAnalytics";
        public const string PROVIDER_QUICKBOOKS = "QuickBooks";
        public const string PROVIDER_POSTGRESQL = "PostgreSQL";
        public const string PROVIDER_QUICKBASE = "QuickBase";
        public const string PROVIDER_ZENDESK = "Zendesk";
        public const string PROVIDER_SALESFORCE = "SalesForce";
        public const string PROVIDER_REDSHIFT = "RedShift";
        public const string PROVIDER_HEROKU_POSTGRES = "HerokuPostgres";
        public const string PROVIDER_ZOHO_CRM = "ZohoCRM";
        public const string PROVIDER_ABACUS = "Abacus";
        public const string PROVIDER_ABACUSDIRECT = "AbacusDirect";


        /// <summary>
        /// Keys written when a connection string is built from separate values and read back from
        /// ConnectionInfo. UalProvider, Server, Database, User and Password match the lookup keys
        /// used below, so a string built here parses back into the same cached fields.
        /// </summary>
        public const string CONNECTION_PROPERTY_PROVIDER = "UalProvider";
        public const string CONNECTION_PROPERTY_SERVER = "Server";
        public const string CONNECTION_PROPERTY_USER = "User";
        public const string CONNECTION_PROPERTY_PASSWORD = "Password";
        public const string CONNECTION_PROPERTY_DATABASE = "Database";
        public const string CONNECTION_PROPERTY_PORT = "Port";
        public const string UALPROVIDER_PROPERTY = "UalProvider";

        public const string UAL_PROVIDER_SQL2000 = "Sql";
        public const string UAL_PROVIDER_SQL2005 = "Sql2005";
        public const string UAL_PROVIDER_MSOLAP2000 = "mdx.ms";
        public const string UAL_PROVIDER_MSOLAP2005 = "mdx.ms2";
        public const string UAL_PROVIDER_EXCEL = "Excel";

        public const string SERVER_PROPERTY = "Server";
        public const string SERVER1_PROPERTY = "Data Source";
        public const string DATABASE_PROPERTY = "Database";
        public const string DATABASE1_PROPERTY = "Initial Catalog";
        public const string USERNAME_PROPERTY = "UserName";
        public const string USERNAME1_PROPERTY = "User Id";
        public const string PASSWORD_PROPERTY = "Password";

        private const int DEFAULT_TIME_OUT = 45;

        /// <summary>
        /// Cached copies filled by ResetConnectivityFields(false). Clearing touches only user,
        /// password and the extended properties, so provider, server and database keep their values
        /// after Close.
        /// </summary>
        private string ualProviderName;
        /// <summary>
        /// Taken from the database object's ProviderName each time the cache is filled.
        /// </summary>
        private string ualProviderFriendlyName;
        private string server;
        private string database;
        private string user;
        private string password;
        private string connectionString;
        /// <summary>
        /// Set to 32 hex characters by Open and set back to null by Close.
        /// </summary>
        private string sessionID;
        /// <summary>
        /// Starts at 0 because no constructor sets it. It is read and written only through
        /// ConnectionTimeout.
        /// </summary>
        private int timeOut;
        private string extendedConnectionStringProps;
        /// <summary>
        /// isOlap holds the last IsOlap answer. getIsOlap marks that answer stale: the constructor
        /// and every ResetConnectivityFields call set it, and the next IsOlap read clears it.
        /// </summary>
        private bool isOlap = false;
        private bool getIsOlap = false;
        private UalDatabase temporaryDatabase;

        private ConnectionInfo connectionInfo;
        private ConnectionState connectionState;
        /// <summary>
        /// Created once in the parameterless constructor and then only cleared, never replaced, so
        /// callers can hold on to the reference.
        /// </summary>
        private DataSourceReadOnlyCollection dataSources;
        
        /// <summary>
        /// Kept across Close. Open creates a new session only when none is set, so a session
        /// assigned by the caller is reused.
        /// </summary>
        private UalSession session;

        /// <summary>
        /// Copies User and Password from connectionInfo into the cached fields, which means
        /// connectionInfo must be non-null. A missing key leaves the current value, so after a
        /// clear that field stays null.
        /// </summary>
        private void ResetLoginFields()
        {
            //
            // Checks for the User and Pass property.  This must be done in a two stage operation because we may need to retrive the password from the connection string, and we may need to retrieve username from connection string.
            //
            //Usermame
            //if there is a user
            if (connectionInfo.Contains(CONNECTION_PROPERTY_USER))
            {
                user = connectionInfo[CONNECTION_PROPERTY_USER];
                //and a password
                if (connectionInfo.Contains(CONNECTION_PROPERTY_PASSWORD))
                {
                    password = connectionInfo[CONNECTION_PROPERTY_PASSWORD];
                }

            }
            //else if there is a password, but no user
            if (connectionInfo.Contains(CONNECTION_PROPERTY_PASSWORD) && connectionInfo.Contains(CONNECTION_PROPERTY_PASSWORD))
            {
                password = connectionInfo[CONNECTION_PROPERTY_PASSWORD];
            }
        }
  



        //
        // This function ensures that all key connectivity fields are refreshed based on the underlying
        // connection string value 
        //
        // if toNull: resets anything that is not considered safe to retain
        // else:      extracts the property values from the connection string and populates the cached connection properties
        //
        private void ResetConnectivityFields(bool toNull)
        {
            //
            //If we are being asked to set them to null
            //
            if (toNull)
            {
                // Only the credentials and the extended properties are cleared. Provider, server,
                // database and the friendly name keep their last values.
                user = null;
                password = null;

                extendedConnectionStringProps = null;
            }
            //else we are resetting them to be like the connection string values
            else
            {
                //
                // extracts the values from the connection string object and plugs them into
                // the known (and cached) connection properties for fast access
                //

                //
                // UalProvider
                //
                if (connectionInfo.Contains(UALPROVIDER_PROPERTY))
                {
                    // Each key is copied only when present. A missing key keeps the previously
                    // cached value instead of becoming null.
                    ualProviderName = connectionInfo[UALPROVIDER_PROPERTY];
                }


                //
                // Server 
                //
                if (connectionInfo.Contains(SERVER_PROPERTY))
                {
                    server = connectionInfo[SERVER_PROPERTY];
                }

                //
                // Database
                //
                if (connectionInfo.Contains(DATABASE_PROPERTY))
                {
                    database = connectionInfo[DATABASE_PROPERTY];
                }

                //
                // Username and Password
                //
                ResetLoginFields();

                //
                // retrieves the connection properties that do not have a paired key-word
                // on the UalConnection object.  These are held in the extended connection
                // string property 'ExtendedConnectionStringProps'
                //
                extendedConnectionStringProps = connectionInfo.GetWithout(new string[]{UALPROVIDER_PROPERTY,
                                                                                       DATABASE_PROPERTY,
                                                                                       PASSWORD_PROPERTY,
                                                                                       CONNECTION_PROPERTY_USER,
                                                                                       SERVER_PROPERTY});

                // Builds a database object from the freshly cached values only to read
                // ProviderName, then disposes it. If GetDatabaseOld or the cast throws, the fields
                // set above stay updated, the friendly name does not change, and the exception
                // reaches the constructor, Open, RefreshConnectionInfo or setter that called this.
                using (IAnalyticDatabase db = (IAnalyticDatabase)DatabaseManager.GetDatabaseOld(ualProviderName, server, database, user, password, null))
                {
                    ualProviderFriendlyName = db.ProviderName;
                }
            }
            // Runs on both branches so that the next IsOlap read asks the database again with the
            // current values.
            getIsOlap = true;
        }





        /// <summary>
        /// The only place connectionState is written.
        /// </summary>
        private void SetConnectionState(ConnectionState state)
        {
            this.connectionState = state;
        }

        private void DemandState(ConnectionState state)
        {
            if (State != state)
            {
                // For example, calling Open on an open connection produces "This operation
                // requires the connection to be 'Closed'.  Actual state is 'Open'."
                throw new InvalidOperationException("This operation requires the connection to be '" + state.ToString() + "'.  Actual state is '" + State.ToString() + "'.");
            }
        }

        /// <summary>
        /// Checks for the Server, Database and UalProvider keys in that order and throws
        /// BugException for the first one missing. User and password are never required.
        /// connectionInfo is dereferenced, so it must be set.
        /// </summary>
        private void DemandConnectionProperties()
        {
            if (connectionInfo.Contains(SERVER_PROPERTY))
            {
                
            }
            else
            {
                throw new BugException("Missing connection property: Server");
            }

            if (connectionInfo.Contains(DATABASE_PROPERTY))
            {
                
            }
            else
            {
                throw new BugException("Missing connection property: Database");
            }

            if (connectionInfo.Contains(UALPROVIDER_PROPERTY))
            {

            }
            else
            {
                throw new BugException("Missing connection property: UalProvider");
            }

            if (connectionInfo.Contains(CONNECTION_PROPERTY_USER) && connectionInfo.Contains(CONNECTION_PROPERTY_PASSWORD))
            {
                
            }
            else if (!connectionInfo.Contains(CONNECTION_PROPERTY_PASSWORD))
            {
            }
        }



      

        private void EstablishSession()
        {
            // Called from Open only when no session exists yet.
            session = new UalSession();
        }

        private void BeginTemporarySession()
        {
        }

        private void EndTemporarySession()
        {
        }





        
        //
        // UalConnection Constructor with connection string parameter
        //
        public UalConnection(string connectionString)
            : this()
        {
            this.connectionString = connectionString;

            // A null or empty string leaves connectionInfo null and only clears credentials. A
            // non-empty string is parsed and cached at once, which already builds a database
            // object through DatabaseManager.
            if (connectionString != null && connectionString != string.Empty)
            {
                this.connectionInfo = new ConnectionInfo(connectionString);
                ResetConnectivityFields(false);
            }
            else
            {
                ResetConnectivityFields(true);
            }
        }

        //
        // UalConnection Constructor with ualProviderName, server, database, userName, and password parameters
        //

        public UalConnection(string ualProviderName, string server, string database, string userName, string password)
            : this()
        {
            // For example ("Sql", "srv", "db", null, "pw") gives
            // "UalProvider=Sql;Server=srv;Database=db;Password=pw;", with the User pair left out.
            connectionString = CONNECTION_PROPERTY_PROVIDER + "=" + ualProviderName + ";" +
                               CONNECTION_PROPERTY_SERVER + "=" + server + ";" +
                               CONNECTION_PROPERTY_DATABASE + "=" + database + ";";

            // A null user or password leaves out its key entirely, so ResetLoginFields keeps that
            // field null. An empty string still adds the key.
            if (userName != null)
            {
                connectionString += CONNECTION_PROPERTY_USER + "=" + userName + ";";
            }

            if (password != null)
            {
                connectionString += CONNECTION_PROPERTY_PASSWORD + "=" + password + ";";
            }

            if (connectionString != null && connectionString != string.Empty)
            {
                this.connectionInfo = new ConnectionInfo(connectionString);
                ResetConnectivityFields(false);
            }
            else
            {
                this.connectionString = null;
                ResetConnectivityFields(true);
            }
        }

        //
        // UalConnection Constructor with connectionInfo parameter
        //
        public UalConnection(ConnectionInfo connectionInfo)  : this()
        {
            this.connectionInfo = connectionInfo;

            if (connectionInfo != null)
            {
                // connectionString is derived from ConnectionInfo.ToString, so both describe the
                // same pairs.
                this.connectionString = connectionInfo.ToString();
                ResetConnectivityFields(false);
            }
            else
            {
                ResetConnectivityFields(true);
            }
        }




        /// <summary>
        /// Every other constructor chains here first. That way dataSources exists and the state is
        /// Closed before any connection values are read.
        /// </summary>
        public UalConnection()
        {
            // init them all to null
            ResetConnectivityFields(true);

            // set state to closed
            SetConnectionState(ConnectionState.Closed);

            // init the datasources object
            dataSources = new DataSourceReadOnlyCollection();

            // init  the session
            session = null;

            // init the sessionID
            sessionID = null;

            // init temporary database
            temporaryDatabase = null;

            // init getIsOlap
            getIsOlap = true;
        }

        /// <summary>
        /// Reports any failure as false instead of throwing, including failures inside
        /// GetDatabaseOld. On failure it calls Close, which also clears the cached user and
        /// password, so the credentials must be reloaded by Open or RefreshConnectionInfo. The
        /// state is not checked.
        /// </summary>
        public bool TestConnection()
        {
            bool success = true;

            try
            {
                using (IAnalyticDatabase db = (IAnalyticDatabase)DatabaseManager.GetDatabaseOld(this.UalProviderName, server, database, user, password, null))
                {
                    db.TestConnection();
                }
            }
            catch
            {
                this.Close();

                success = false;
            }

            return success;
        }

        public void Reset()
        {
            // Allowed only while Closed. connectionString and connectionInfo are kept, so the same
            // connection can be opened again afterwards.
            DemandState(ConnectionState.Closed);


            if (dataSources != null)
            {
                // close out all of the datasources, which will also cancel all possiible queries on this connection
                for (int i = 0; i < dataSources.Count; i++)
                {
                    // Each data source is reset before the collection is emptied below. Clearing
                    // first would drop them without resetting them.
                    dataSources[i].Reset();
                }
            }

            // clear all fields
            ResetConnectivityFields(true);

            // clear the datasources so that we can start over again without having to open or close the connection object
            dataSources.Clear();
        }






        /// <summary>
        /// Adds or overwrites both keys in connectionInfo, regenerates connectionString from it and
        /// reloads the cached credentials. connectionInfo must be non-null. The state is not
        /// checked, and the friendly name and the IsOlap cache stay as they were.
        /// </summary>
        public void ChangeUsernameAndPassword(string userName, string password)
        {
            if (!connectionInfo.Contains(CONNECTION_PROPERTY_USER))
            {
                connectionInfo.Add(CONNECTION_PROPERTY_USER, userName);
            }
            else
            {
                connectionInfo[CONNECTION_PROPERTY_USER] = userName;
            }

            if (!connectionInfo.Contains(CONNECTION_PROPERTY_PASSWORD))
            {
                connectionInfo.Add(CONNECTION_PROPERTY_PASSWORD, password);
            }
            else
            {
                connectionInfo[CONNECTION_PROPERTY_PASSWORD] = password;
            }

            this.connectionString = connectionInfo.ToString();

            ResetLoginFields();
        }



        /// <summary>
        /// Refills the cache from connectionInfo when a connection string exists, otherwise clears
        /// the credentials. This is needed after setting ConnectionString, because that setter does
        /// not refresh the cached fields.
        /// </summary>
        public void RefreshConnectionInfo()
        {
            if (this.ConnectionString != null)
            {
                ResetConnectivityFields(false);
            }
            else
            {
                ResetConnectivityFields(true);
            }
        }





        public DataSourceReadOnlyCollection DataSources
        {
            get
            {
                return dataSources;
            }
        }



        /// <summary>
        /// Replacing the session does not change sessionID. Open keeps whatever session is set
        /// here.
        /// </summary>
        public UalSession Session
        {
            get
            {
                return session;
            }
            set
            {
                this.session = value;
            }
        }

        public UalDatabase TemporaryDatabase
        {
            get
            {
                return temporaryDatabase;
            }
        }

        public string Server
        {
            get
            {
                return server;
            }
        }


        public string UserName
        {
            get
            {
                return user;
            }
        }

        /// <summary>
        /// Return the password of to access to the server
        /// </summary>
        public string Password
        {
            get
            {
                return password;
            }
        }

        /// <summary>
        /// Every connection pair except UalProvider, Server, Database, User and Password, as
        /// returned by ConnectionInfo.GetWithout.
        /// </summary>
        public string ExtendedConnectionStringProps
        {
            get
            {
                return extendedConnectionStringProps;
            }
        }


        /// <summary>
        /// The name of the Provider to use.
        /// </summary>
        public string UalProviderName
        {
            get
            {
                return ualProviderName;
            }
        }

        /// <summary>
        /// Changes only when the cache is filled from the connection string. Close does not clear
        /// it.
        /// </summary>
        public string UalProviderFriendlyName
        {
            get
            {
                return ualProviderFriendlyName;
            }
        }
        /// <summary>
        /// Get a random string composed by 32 hex chars that
        /// you can use to identify a session while the connection is open.
        /// </summary>
        public string SessionID
        {
            // Null before the first Open and again after Close.
            get
            {
                return sessionID;
            }
        }

        public bool IsOpen
        {
            get
            {
                return State == ConnectionState.Open;
            }
        }

        /// <summary>
        /// The first read after a fill or clear builds a database object from the cached values and
        /// stores IsOlapDatabase. Later reads return the stored answer without contacting the
        /// database. No state is checked, so after Close the lookup runs with null credentials.
        /// </summary>
        public bool IsOlap
        {
            get
            {
                if (getIsOlap)
                {
                    // This object is disposed once read, like the one in ResetConnectivityFields.
                    using (IAnalyticDatabase db = (IAnalyticDatabase)DatabaseManager.GetDatabaseOld(this.UalProviderName, this.Server, this.Database, this.UserName, this.Password, null))
                    {
                        isOlap = db.IsOlapDatabase;
                    }

                    getIsOlap = false;
                }
                return isOlap;
            }
        }



        /// <summary>
        /// This Method connect the connection to the server using the Properties specified in the connection string.
        /// </summary>
        /// <exception cref="BugException">If a required connection property is missing</exception>
        public void Open()
        {
            // Order matters here. The state and the required keys are checked before anything is
            // cached, and the state turns Open only after the database object has been created
            // without an exception, so a failed Open leaves the connection Closed.
            DemandState(ConnectionState.Closed);

            DemandConnectionProperties();

            ResetConnectivityFields(false);

            // Created and disposed at once. Its only effect is that an exception raised while
            // creating it stops Open before the state changes.
            using (IAnalyticDatabase db = (IAnalyticDatabase)DatabaseManager.GetDatabaseOld(this.UalProviderName, server, database, user, password, null))
            {
            }

            SetConnectionState(ConnectionState.Open);

            if (session == null)
            {
                EstablishSession();
            }

            // Guid.ToString gives 32 hex digits and four hyphens, so removing the hyphens leaves
            // 32 characters. A new value is made on every Open.
            sessionID = Guid.NewGuid().ToString().Replace("-", "");

            BeginTemporarySession();
        }

        /// <summary>
        /// This Method Close the opened connection (if there is).
        /// </summary>
        public void Close()
        {
            // Works in any state, including when already Closed. It clears credentials and
            // extended properties but keeps server, database, provider, connection string, session
            // and data sources.
            ResetConnectivityFields(true);

            SetConnectionState(ConnectionState.Closed);

            sessionID = null;

            EndTemporarySession();
        }

        public UalCommand CreateCommand()
        {
            // Returns a new command bound to this connection on each call, without checking the
            // state.
            return new UalCommand(this);
        }

        public string ConnectionString
        {
            get
            {
                return connectionString;
            }
            set
            {
                // Allowed only while Closed. The data sources are cleared only when the new text
                // differs from the old stored string, and that string is then replaced by
                // ConnectionInfo's ToString form. The cached fields are not refreshed here; Open
                // or RefreshConnectionInfo does that.
                DemandState(ConnectionState.Closed);

                string previousConnectionString = this.connectionString;

                this.connectionString = value;

                if (value != null)
                {
                    if (value != previousConnectionString)
                    {
                        // clear the datasources since we are changing the connection string
                        dataSources.Clear();
                    }
                    this.connectionInfo = new ConnectionInfo(value);
                    this.connectionString = this.connectionInfo.ToString();
                    
                }
                else
                {
                    // A null value drops connectionInfo but keeps the cached fields and the data
                    // sources.
                    this.connectionInfo = null;
                }
            }
        }




        public ConnectionInfo ConnectionInfo
        {
            get
            {
                return connectionInfo;
            }
            set
            {
                // Allowed only while Closed. The cache is refilled and the data sources cleared
                // only when the new object's ToString differs from the current string. A null
                // value clears the string but leaves the cached fields as they are.
                DemandState(ConnectionState.Closed);

                connectionInfo = value;

                if (value != null)
                {
                    string tempConnectionString = value.ToString();

                    if (tempConnectionString != this.connectionString)
                    {
                        this.connectionString = tempConnectionString;

                        ResetConnectivityFields(false);

                        // clear the datasources since we are changing the Connection info
                        dataSources.Clear();
                    }
                }
                else
                {
                    this.connectionString = null;
                }
            }
        }

        /// <summary>
        /// The name of the Database to use.
        /// </summary>
        public string Database
        {
            get
            {
                return database;
            }
        }

        public int ConnectionTimeout
        {
            get
            {
                return timeOut;
            }
            set
            {
                // Zero and positive values are accepted and only stored; nothing in this class
                // uses the value when opening.
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("value");
                }
                else
                {
                    timeOut = value;
                }
            }
        }

        public ConnectionState State
        {
            get
            {
                return connectionState;
            }
        }




        void IDbConnection.ChangeDatabase(string databaseName)
        {
            // The database comes only from the connection string. ChangeDatabase and both
            // BeginTransaction overloads throw NotSupportedException.
            throw new NotSupportedException();
        }

        IDbTransaction IDbConnection.BeginTransaction(IsolationLevel il)
        {
            throw new NotSupportedException();
        }

        IDbTransaction IDbConnection.BeginTransaction()
        {
            throw new NotSupportedException();
        }

        IDbCommand IDbConnection.CreateCommand()
        {
            // Forwards to the public CreateCommand, so callers using IDbConnection also get a
            // UalCommand.
            return CreateCommand();
        }

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            // Dispose only closes. The session and data sources are not disposed, and Open can be
            // called again afterwards.
            this.Close();
        }

        #endregion
    }
}
