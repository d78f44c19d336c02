/*
 * Base for a database server that subclasses configure through protected fields and expose
 * read-only. A subclass supplies a prepared but unopened connection and an exception provider.
 * GetOpenConnection and CloseConnection wrap Open and Close so that any failure passes through the
 * provider's Connectivity mapping. When the provider returns null, the original exception is
 * thrown instead. Subclasses also decide how individual databases and the list of database names
 * are obtained.
 */
using System.Data;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using System;

namespace Prism.Libraries.QuestionComposition.Databases
{
    public abstract class DatabaseServer : IDatabaseServer
    {
        protected string connectionString;

        protected string serverName;
        public string ServerName { get { return serverName; } }

        /// <summary>
        /// Stays -1 unless a subclass assigns a port.
        /// </summary>
        protected int port = -1;
        public int Port { get { return port; } }

        protected string userName;
        public string UserName { get { return userName; } }

        protected string password;
        protected bool isUsingDirectConnection;

        public bool IsUsingDirectConnection { get { return isUsingDirectConnection; } }

        /// <summary>
        /// Starts empty rather than null, so ServiceId is non-null unless a subclass assigns null.
        /// </summary>
        protected string serviceId = string.Empty;
        public string ServiceId { get { return serviceId; } }

        public abstract IDbConnection GetPreparedConnection();
        protected abstract IExceptionProvider GetExceptionProvider();

        protected IDbConnection GetOpenConnection()
        {
            IDbConnection conn = GetPreparedConnection();
            try
            {
                conn.Open();
            }
            catch (Exception err)
            {
                DatabaseException qce = GetExceptionProvider().Connectivity(err);

                if (qce != null)
                    throw qce;
                else
                    throw err;
            }
            // The connection returned here is already open, and the caller owns it.
            // CloseConnection applies the same error mapping on release.
            return conn;
        }

        protected void CloseConnection(IDbConnection connection)
        {
            try
            {
                connection.Close();
            }
            catch (Exception err)
            {
                DatabaseException qce = GetExceptionProvider().Connectivity(err);

                if (qce != null)
                    throw qce;
                else
                    throw err;
            }
        }

        public abstract IDatabase GetDatabase(string databaseName);
        public abstract List<string> GetDatabaseNames();



    }
}
