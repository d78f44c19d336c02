/*
 * Represents an OLE DB server reached through one connection string. It hands out unopened
 * OleDbConnection objects and the OLE DB exception mapper, and it exposes a database built on that
 * same connection string. The server reports a single database name, ServerName.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using Prism.Runtime.UAS.AbstractLanguage;

namespace Prism.Libraries.QuestionComposition.Databases.Oledb
{
    public class OledbServer : DatabaseServer
    {
        #region Database schema

        protected String databaseNameColumn;

        #endregion

        #region IServer members

        /// <summary>
        /// Returns a new connection that has not been opened. The caller owns it and must open and
        /// dispose it.
        /// </summary>
        public override IDbConnection GetPreparedConnection()
        {
            return new OleDbConnection(connectionString);
        }

        protected override IExceptionProvider GetExceptionProvider()
        {
            return new OledbExceptionProvider();
        }

        #endregion

        #region Virtual members

        /// <summary>
        /// Sets databaseNameColumn as a side effect, so it must run before the result column is
        /// read by that name.
        /// </summary>
        protected virtual String AllDatabasesSQL()
        {
            databaseNameColumn = "DATABASE_NAME";
            return "EXEC sp_databases";
        }

        #endregion

        #region Ctor

        public OledbServer(String connectionString) : base()
        {
            if (connectionString == null)
            {
                throw new ArgumentNullException("connectionString");
            }
            this.connectionString = connectionString;
        }

        #endregion

        #region IServer members

        /// <summary>
        /// The name is checked only for null. The returned database is built from this server's
        /// connection string.
        /// </summary>
        public override IDatabase GetDatabase(String databaseName)
        {
            if (databaseName == null)
            {
                throw new ArgumentNullException("databaseName");
            }
            return new OledbDatabase(new OleDbConnectionProperties
                                         {
                                             ConnectionString = this.connectionString
                                         });
        }

        /// <summary>
        /// Always returns a list with exactly one entry.
        /// </summary>
        public override List<string> GetDatabaseNames()
        {
            return new List<string>(new string[] { ServerName });
        }

        #endregion
    }
}
