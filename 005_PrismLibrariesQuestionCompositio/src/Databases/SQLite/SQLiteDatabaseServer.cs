/*
 * Treats a folder of SQLite database files as a database server. The constructor turns the server
 * name into a connection string, GetPreparedConnection creates a Microsoft.Data.Sqlite connection
 * on it, and GetDatabase or GetStorageDatabase build SQLiteDatabase objects for a named database.
 * DropDatabase and DatabaseExists work on the folder's files directly.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.IO;


namespace Prism.Libraries.QuestionComposition.Databases.SQLite
{
    public class SQLiteDatabaseServer : DatabaseServer, IStorageServer
    {
        protected string databaseNameColumn;

        #region Abstract method implementation

        /// <summary>
        /// Defined in <see cref="ServerBaseClass"/>.
        /// </summary>
        /// <returns></returns>
        public override IDbConnection GetPreparedConnection()
        {
            // The provider setup runs every time, before the connection object is created; the
            // connection is returned unopened.
            SQLiteDatabase.InitializeProvider();
            return new Microsoft.Data.Sqlite.SqliteConnection(this.connectionString);
        }

        /// <summary>
        /// Defined in <see cref="ServerBaseClass"/>.
        /// </summary>
        /// <returns></returns>
        protected override IExceptionProvider GetExceptionProvider()
        {
            return new SQLiteExceptionProvder();
        }

        #endregion

        #region Helpers

		/// <summary>
		/// Returns the SQL string for returning the list of all
		/// databases.
		/// </summary>
		/// <returns></returns>
		protected virtual string AllDatabasesSQL()
		{
			// The name column is assigned as a side effect, so it is only set after this method
			// has been called.
			this.databaseNameColumn = "DATABASE_NAME";
            return "EXEC sp_databases";
		}

        #endregion Helpers

        #region Constructors

        /// <param name="serverName">specifies the server folder to read the db from (especially for read-only servers)</param>
        /// <param name="userName">user name (or null if none)</param>
        /// <param name="password">password (or null if none)</param>

        public SQLiteDatabaseServer(string serverName, string userName, string password)
        {
            if(serverName == null)
                throw new ArgumentNullException("serverName");
            this.serverName = serverName;
            this.userName = userName;
            this.password = password;
            Prism.Libraries.QuestionComposition.UalClient.ConnectionInfo ci = new Prism.Libraries.QuestionComposition.UalClient.ConnectionInfo();
            // Data Source is derived from the server name only, with null passed for the other two
            // arguments.
            ci.Add("Data Source", SQLiteDatabase.GetSQLiteFileName(null, this.serverName, null));
            // UID and Password are added only when a user name is given; without one the string
            // holds just Data Source.
            if(this.userName != null)
            {
                ci.Add("UID", this.userName);
                ci.Add("Password", this.password);
            }
            this.connectionString = ci.ToString();
        }

        #endregion Constructors

        #region IProviderBase

        /// <summary>
        /// Defined in <see cref="IOleDbServer"/>.
        /// </summary>
        /// <returns></returns>
        public override IDatabase GetDatabase(string databaseName)
        {
            if(databaseName == null)
                throw new ArgumentNullException("databaseName");
            return new SQLiteDatabase(serverName, databaseName,userName, password);
        }

		public override List<string> GetDatabaseNames()
		{

		    return new List<string>(){this.ServerName};
		}

        #endregion IProviderBase
        #region IStorageServer Members

        public void CreateDatabase(string name)
        {
        }

        public void DropDatabase(string name)
        {
            // The name is combined with the folder as given, with no extension added, so it must
            // match the file name exactly.
            string fname = Path.Combine(this.serverName , name);
            // Any exception from the delete, such as a locked file or a missing folder, is caught
            // and ignored, so the call gives no sign of failure.
            try
            {                     
                File.Delete(fname);
            }
            catch
            {
            }
                
        }

        public bool DatabaseExists(string name)
        {
            DirectoryInfo d = new DirectoryInfo(this.ServerName);
            // Names are matched with exact, case-sensitive string equality against the files in
            // the folder; a missing folder makes GetFiles throw.
            foreach (FileInfo fi in d.GetFiles())
            {
                if (fi.Name.Equals(name))
                    return true;
            }
            return false;
        }

        public IStorageDatabase GetStorageDatabase(string name)
        {
            // Unlike GetDatabase, no null check is made and no user name or password is passed on.
            return new SQLiteDatabase(this.ServerName, name);
        }

        private string FileName(string name)
        {
            return this.ServerName + @"\" + name + ".db";
        }
       
        #endregion
    }
}
