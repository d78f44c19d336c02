/*
 * Connects the query layer to a Zendesk account and turns provider errors into the library's
 * database exception types. When a ZendeskServer is constructed it immediately calls the Zendesk
 * API, reads the account's views and stores their titles and ids in a static dictionary.
 * GetDatabaseNames later reads that dictionary, so a server must be constructed (or
 * SetViewNamesAndID called) first. GetPreparedConnection and GetDatabase build connection and
 * database objects from the stored credentials and URL. The table query runner hands a table query
 * straight to the database's report reader.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;
using System.Globalization;
using System.Data;
using System.Data.SqlClient;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using ZendeskApi_v2;
using ZendeskApi_v2.Models.Views;
using System.Dynamic;

namespace Prism.Libraries.QuestionComposition.Databases.Zendesk
{
/// <summary>
    /// A temporary class used to since the provider throws Sql Exceptions
    /// </summary>
    internal class ZendeskExceptionProvider : IExceptionProvider
    {
        /// <summary>
        /// Created once in the static constructor and exposed through Instance; the class holds no
        /// other state.
        /// </summary>
        private static ZendeskExceptionProvider singleton;
        private DatabaseException UnexpectedError(Exception exception) {
            return new DatabaseException(exception);
        }
        private AuthenticationException AuthenticationFailed(Exception exception) {
            return new AuthenticationException(exception);
        }
        private AuthenticationException WrongUsernameOrPassword(Exception exception) {
            return new AuthenticationException(exception);
        }
        private NetworkException NetworkUnreachable(Exception exception) {
            return new NetworkException(exception);
        }
        private MissingDatabaseException MissingDatabase(Exception exception) {
            return new MissingDatabaseException(exception);
        }
        private MissingServerException MissingServer(Exception exception) {
            return new MissingServerException(exception);
        }
        private DatabaseException UnknownLoginFailure(Exception exception) {
            return new DatabaseException(exception);
        }
        static ZendeskExceptionProvider() {
            singleton = new ZendeskExceptionProvider();
        }
        public static ZendeskExceptionProvider Instance {
            [System.Diagnostics.DebuggerStepThrough]
            get {return singleton;}
        }
        /// <summary>
        /// Picks an exception type from the first SqlError's number, testing the rules in the order
        /// below. For example, error number 18459 fails every earlier test and falls into the
        /// 18457–18461 range, giving UnknownLoginFailure. Any number that no rule matches gives
        /// UnexpectedError.
        /// </summary>
        public DatabaseException Connectivity(SqlException exception)
        {
            if (exception == null) {
                throw new ArgumentNullException("exception");
            }

            // A SqlException with an empty Errors collection has nothing to inspect, so it is
            // wrapped as a generic DatabaseException.
            if (exception.Errors.Count == 0) {
                return UnexpectedError(exception);
            }

            SqlError sqlError = exception.Errors[0];  // Only use the first error, the rest have been due to not handling errors well, and they just fill up clutter.

            // Numbers 1231 and 10054 both map to NetworkException.
            if (sqlError.Number == 1231) {
                return NetworkUnreachable(exception);
            }
            
            if (sqlError.Number == 10054) {
                return NetworkUnreachable(exception);
            }
                    
            if (sqlError.Number == 4060) {
                return MissingDatabase(exception);                
            }

            // Matches either on the number or on the message text, so a message containing "Error
            // Locating Server" maps to MissingServerException whatever its number.
            if (sqlError.Number == 17 || exception.Message.Contains("Error Locating Server")) {
                return MissingServer(exception);                
            }

            if (sqlError.Number == 18452) {
                return AuthenticationFailed(exception);
            }
            
            if (sqlError.Number == 18456) {
                return WrongUsernameOrPassword(exception);
            }

            // Both range bounds are inclusive.
            if (sqlError.Number >= 18457 && sqlError.Number <= 18461) {
                return UnknownLoginFailure(exception);
            }

            return UnexpectedError(exception);                      
        }

        /// <summary>
        /// Unlike Connectivity, this method does not inspect the error number; every non-null input
        /// becomes a QueryException. QueryFetching below does the same.
        /// </summary>
        public DatabaseException QueryExecution(SqlException exception)
        {
            if (exception == null) {
                throw new ArgumentNullException("exception");
            }

            return new QueryException(exception);
        }

        public DatabaseException QueryFetching(SqlException exception)
        {
            if (exception == null) {
                throw new ArgumentNullException("exception");
            }

            return new QueryException(exception);
        }

        /// <summary>
        /// These interface methods take any Exception. Only a SqlException reaches the number-based
        /// mapping; every other exception type is wrapped as UnexpectedError.
        /// </summary>
        DatabaseException IExceptionProvider.Connectivity(Exception exception)
        {
            if (exception is SqlException) {
                return Connectivity((SqlException)exception);
            }
            return UnexpectedError(exception);
        }

        DatabaseException IExceptionProvider.QueryExecution(Exception exception)
        {
            if (exception is SqlException) {
                return QueryExecution((SqlException)exception);
            }
            return UnexpectedError(exception);
        }

        DatabaseException IExceptionProvider.QueryFetching(Exception exception)
        {
            if (exception is SqlException) {
                return QueryFetching((SqlException)exception);
            }
            return UnexpectedError(exception);
        }
    }

    public class ZendeskServer : DatabaseServer
    {
        protected string databaseNameColumn;
       
        /// <summary>
        /// Static and shared by every ZendeskServer. Each call to SetViewNamesAndID replaces it, so
        /// after several servers are constructed, it holds the views of the most recent one.
        /// </summary>
        public static Dictionary<string,string> DatabasesNamesandIdDics;
        public string ServerLocation { get; private set; }

        /// <summary>
        /// The constructor of the database server object
        /// </summary>
        /// <param name="email">The user's user name</param>
        /// <param name="password">The user's password</param>
        /// <param name="serverLocation">The server URL that we are connecting to</param>
         public ZendeskServer(string email, string password, string serverLocation)
        {
            // Checks email and password for null before anything else; serverLocation is not
            // checked.
            if (email == null)
                throw new ArgumentNullException("serverName");

            if (password == null)
                throw new ArgumentNullException("password");
            this.userName = email;
            this.password = password;
            // Trailing whitespace is removed before the URL is stored and passed to the API
            // client.
            this.ServerLocation = serverLocation.TrimEnd();
            
            // set the database name (and id) on the login screen
            SetViewNamesAndID(this.ServerLocation, userName, this.password);
        }

        // Creates the connection to the DB
        public override IDbConnection GetPreparedConnection()
        {
            // The database argument is String.Empty, so the connection is scoped only by the
            // server URL and the credentials.
            return new ZendeskConnection(new ZendeskConnectionProperties(ZendeskConnectionProperties.PROVIDER_NAME, ServerLocation, String.Empty, userName, password, CultureInfo.CurrentCulture), ServerLocation);
        }

        protected override IExceptionProvider GetExceptionProvider()
        {
            return new ZendeskExceptionProvider();
        }

        /// <summary>
        /// The function returns an sql command that can be sent to the server.
        /// </summary>
        protected virtual String AllDatabasesSQL()
        {             
            // Has a side effect: it sets databaseNameColumn before returning the command text.
            // Callers that read the result column must call this method first.
            databaseNameColumn = "DATABASE_NAME";
            return "EXEC sp_databases";            
        }

        //Gets the object that represents the Zendesk database
        public override IDatabase GetDatabase(string databaseName)
        {
            if (databaseName == null)
                throw new ArgumentNullException("databaseName");

            // Each call returns a new ZendeskDatabase bound to the current credentials and the
            // given view name.
            return new ZendeskDatabase(userName,password,ServerLocation, databaseName);
        }

        /// <summary>
        /// The function stores the names and the IDs of the views (databases) connected to zendesk server 
        /// </summary>
        /// <param name="serverLocation">The URL of the server</param>
        /// <param name="userName">The user's user name</param>
        /// <param name="password">The user's passwords</param>
        /// <returns>A collection of stored database names and ids</returns>
        public static Dictionary<string,string> SetViewNamesAndID(string serverLocation,string userName,string password)
        {
            // A fresh dictionary is built on every call, so views from an earlier account do not
            // carry over.
            DatabasesNamesandIdDics = new Dictionary<string, string>();
            ZendeskApi zendeskApi = new ZendeskApi(serverLocation, userName,password);
            List<View> views = zendeskApi.GetViews();
            // A null view list is treated as a login failure, and the constructor lets this
            // exception propagate.
            if (views == null)
                throw new Exception("Failed to connect to Zendesk Server : URL , user name or password are wrong");
            long id;
            string title;
            foreach (View view in views)
            {
                id = view.Id;
                title = view.Title;
                // Titles are the keys, so when two views share a title, only the first view's id
                // is kept and later ones are skipped.
                if (!DatabasesNamesandIdDics.ContainsKey(title))
                {
                    // Ids are stored as invariant-culture text; for example, the id 360001 is
                    // stored as "360001", with no group separators.
                    DatabasesNamesandIdDics.Add(title,id.ToString(CultureInfo.InvariantCulture));
                }            
            }
            
            return DatabasesNamesandIdDics;
        }
        /// <summary>
        /// The function returns a list of the views names retrieved from the DatabasesNamesandIdDics
        /// </summary>
        /// <returns>A list of view names</returns>
        public override List<String> GetDatabaseNames()
        {
            // Returns a new list copied from the keys. Callers can change the list without
            // touching the static dictionary.
            List<String> view_Names = DatabasesNamesandIdDics.Keys.ToList();
            
            return view_Names;
        }
    }

    public class ZendeskTableQueryRunner : TableQueryRunner<ZendeskDatabase>
    {
        public override IDataReader Run(ZendeskDatabase db, TableQuery q, IEnumerable<DataColumn> columns)
        {
            // The query's table name and the requested columns are passed straight to
            // ExecuteReportReader. The caller owns the returned reader.
            IDataReader reader = db.ExecuteReportReader(q.Table, columns);
            return reader;

        }
    }

}
