/*
 * Represents an ODBC data source identified only by its connection string, which doubles as the
 * server name. Connections are handed out unopened, built from that string. The reported database
 * list holds just that one name, and GetDatabase builds its database from it as well.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.Odbc;

namespace Prism.Libraries.QuestionComposition.Databases.Odbc
{
    public class OdbcServer : DatabaseServer
    {
        public OdbcServer (string connectionString)
        {
            if (connectionString == null) {
                throw new ArgumentNullException ("connectionString");
            }

            // The whole connection string becomes serverName, so GetDatabase and GetDatabaseNames
            // both see the connection string.
            serverName = connectionString;
            this.connectionString = connectionString;
        }

        public override IDbConnection GetPreparedConnection(){
            return new OdbcConnection (connectionString);
        }

        #region implemented abstract members of DatabaseServer
        protected override IExceptionProvider GetExceptionProvider ()
        {
            return new OdbcExceptionProvider ();
        }
        #endregion

        public override IDatabase GetDatabase (string connectionString)
        {
            if (connectionString == null) {
                throw new ArgumentNullException ("connectionString");
            }

            // The argument is only null-checked. The database is built from serverName, which
            // holds the constructor's connection string.
            return new OdbcDatabase (serverName);
        }

        #region implemented abstract members of DatabaseServer
        public override List<string> GetDatabaseNames ()
        {
            return new List<string> {
                ServerName
            };
        }
        #endregion

        /// <summary>
        /// Sets databaseNameColumn as a side effect, so that field holds a value only after this
        /// method has run.
        /// </summary>
        protected virtual string AllDatabasesSQL ()
        {
            databaseNameColumn = "DATABASE_NAME";
            return "EXEC sp_databases";
        }

        protected string databaseNameColumn;
    }
}
