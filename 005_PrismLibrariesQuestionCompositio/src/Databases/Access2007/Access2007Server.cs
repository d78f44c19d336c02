/*
 * Represents an Access 2007 database file as a server within the library's DatabaseServer model.
 * The constructor builds one OLE DB connection string up front, using the ACE 12.0 provider and a
 * data source path from Access2007Database.GetSQLiteFileName; every connection from
 * GetPreparedConnection reuses it. The file is the only database, so GetDatabaseNames lists just
 * the server name. GetDatabase wraps the requested name in an Access2007Database with the same
 * credentials.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.OleDb;
using Prism.Libraries.QuestionComposition.UalClient;
using IEP = Prism.Libraries.QuestionComposition.Databases.IExceptionProvider;

namespace Prism.Libraries.QuestionComposition.Databases.Access2007
{
    public class Access2007Server : DatabaseServer
    {
        /// <summary>
        /// Only serverName is required; userName decides which credentials go into the connection
        /// string. With a user name, UID and Password are added even if password is null; without
        /// one, Persist Security Info is set to False instead.
        /// </summary>
        public Access2007Server(string serverName, string userName, string password)
        {
            if (serverName == null)
            {
                throw new ArgumentNullException("serverName");
            }

            this.serverName = serverName;
            this.userName = userName;
            this.password = password;
            Prism.Libraries.QuestionComposition.UalClient.ConnectionInfo oledbConnectionProperties = new Prism.Libraries.QuestionComposition.UalClient.ConnectionInfo();
            oledbConnectionProperties.Add("Provider", "Microsoft.ACE.OLEDB.12.0");
            oledbConnectionProperties.Add("Data Source", Access2007Database.GetSQLiteFileName(this.serverName, null));
            if (this.userName != null)
            {
                //If the connection uses a specific user...
                oledbConnectionProperties.Add("UID", this.userName);
                oledbConnectionProperties.Add("Password", this.password);
            }
            else
            {
                oledbConnectionProperties.Add("Persist Security Info", "False");
            }

            connectionString = oledbConnectionProperties.ToString();
        }

        public override List<string> GetDatabaseNames()
        {
          List<string> result = new List<string> { this.ServerName };
          return result;
        }

        public override IDatabase GetDatabase(string databaseName)
        {
            if (databaseName == null)
            {
                throw new ArgumentNullException("databaseName");
            }

            return new Access2007Database(serverName, databaseName, this.userName, this.password);
        }

        /// <summary>
        /// Returns a new, unopened OleDbConnection on each call; the caller opens and disposes it.
        /// </summary>
        public override IDbConnection GetPreparedConnection()
        {
            OleDbConnection result = new OleDbConnection(connectionString);
            return result;
        }

        //=============
        //PROTECTED
        //=============
        protected string databaseNameColumn;

        /// <summary>
        /// Creates a fresh provider on each call instead of returning the shared Instance.
        /// </summary>
        protected override IEP GetExceptionProvider()
        {
            return new Access2007ExceptionProvder();
        }

        /// <summary>
        /// Sets databaseNameColumn as a side effect, so that column name holds only after this
        /// method has run.
        /// </summary>
        protected virtual string AllDatabasesSQL()
        {
            databaseNameColumn = "DATABASE_NAME";
            return "EXEC sp_databases";
        }
    }
}
