using System;
using System.Collections.Generic;
using System.Data;

using Intuit.QuickBase.Client;

namespace Prism.Libraries.QuestionComposition.Databases.QuickBase
{
    /// <summary>
    /// Represents a connection to a QuickBase application.
    /// </summary>
    public class QuickBaseConnection : IDbConnection
    {
        Dictionary<string, IQTable> tables;

        public QuickBaseConnectionProperties ConnectionProperties { get; private set; }
        public IQClient IQClient { get; private set; }
        public IQApplication iQApplication { get; private set; }

        /// <summary>
        /// Creates an instance of the QuickBase Connection class.
        /// </summary>
        /// <param name="cp">The Quickbase connection settings.</param>
        public QuickBaseConnection(QuickBaseConnectionProperties cp)
        {
            if (cp == null)
            {
                throw new ArgumentNullException("cp");
            }
            this.ConnectionProperties = cp;
            // The constructor logs in and connects immediately, so creating an instance makes
            // network calls and fails on bad credentials.
            IQClient = Intuit.QuickBase.Client.QuickBase.Login(cp.UserName, cp.Password);
            // iQApplication is always null at this point inside the constructor, so the connect
            // call always runs.
            if (iQApplication == null)
            {
                iQApplication = IQClient.Connect(cp.ApplicationKey, cp.DeveloperToken);
            }
        }
        /// <summary>
        /// There is no table ID in the data connection (but there is table name), the current data source will become a Quickbase object.
        /// Thus, we want to get the table ID before quering and inserting values.
        /// </summary>
        public string GetTableIDByName(string tableName)
        {

            // Table names are compared exactly and the first match wins. An empty string means no
            // table was found.
            foreach (string tableKey in QuickBaseTables.Keys)
            {
                if (QuickBaseTables[tableKey].TableName == tableName)
                {
                    return QuickBaseTables[tableKey].TableId;
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Gets the tables of the application, loading them when none are cached.
        /// </summary>
        public Dictionary<string, IQTable> QuickBaseTables
        {
            get
            {
                // An empty dictionary also counts as not loaded, so an application with no tables
                // is queried again on every access.
                if (tables == null || tables.Keys.Count == 0)
                {
                    tables = GetTables();
                }
                return tables;
            }
        }

        /// <summary>
        /// Geta all QuickBase tables
        /// </summary>
        /// <returns>A data dictionary that has the table name and the table ref</returns>
        public Dictionary<string, IQTable> GetTables()
        {
            return iQApplication.GetTables();
        }
        #region IDbConnection Members

        /// <summary>
        /// Only Open, Close, Dispose and the table lookups are supported; the other IDbConnection
        /// members throw NotSupportedException.
        /// </summary>
        IDbTransaction IDbConnection.BeginTransaction(IsolationLevel il)
        {
            throw new NotSupportedException();

        }

        IDbTransaction IDbConnection.BeginTransaction()
        {
            throw new NotSupportedException();
        }

        void IDbConnection.ChangeDatabase(string databaseName)
        {
            throw new NotSupportedException();
        }

        string IDbConnection.ConnectionString
        {
            get
            {
                throw new NotSupportedException();
            }
            set
            {
                throw new NotSupportedException();
            }
        }

        int IDbConnection.ConnectionTimeout
        {
            get { throw new NotSupportedException(); }
        }

        string IDbConnection.Database
        {
            get { throw new NotSupportedException(); }
        }

        /// <summary>
        /// Opens a connection to the QuickBase application specified
        /// by the <see cref="QuickBaseConnection.ConnectionProperties"/>.
        /// </summary>
        public void Open()
        {
            // Open checks that UserName and Password are set, but the login itself already
            // happened in the constructor.
            if (string.IsNullOrEmpty(this.ConnectionProperties.UserName))
            {
                throw new InvalidOperationException("Email not set.");
            }

            if (string.IsNullOrEmpty(this.ConnectionProperties.Password))
            {
                throw new InvalidOperationException("Password not set.");
            }

            // Connects again only when there is no application handle yet.
            if (iQApplication == null)
            {
                iQApplication = IQClient.Connect(this.ConnectionProperties.ApplicationKey, this.ConnectionProperties.DeveloperToken);
            }
        }

        /// <summary>
        /// Closes the connection to the database. This is the preferred method of closing 
        /// any open connection.
        /// </summary>
        public void Close()
        {
            if (iQApplication != null)
            {
                IQClient.Disconnect(iQApplication);
                iQApplication = null;
                tables = null;
            }
        }
        /// <summary>
        /// Indicates if the connection is open it QuickBases database.
        /// </summary>
        public bool IsConnected
        {
            // False if iQApplication is null.
            get { return iQApplication != null && iQApplication.ApplicationId != null; }
        }

        ConnectionState IDbConnection.State
        {
            get { throw new NotSupportedException(); }
        }

        #endregion

        #region IDisposable Members

        void IDisposable.Dispose()
        {
            // Dispose just closes the connection.
            Close();
        }
        #endregion

        #region IDbConnection Members
        public IDbCommand CreateCommand()
        {
            throw new NotSupportedException();
        }
        #endregion
    }
}
