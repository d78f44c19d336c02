using Prism.Runtime.Base;
using Prism.Runtime.Base.Branding;
using Prism.Runtime.Common.Resources.Branding;

namespace Prism.Libraries.QuestionComposition.Databases.LocalData
{
    /// <summary>
    /// Abstract base class for the various local databases.
    /// </summary>
    internal abstract class LocalDatabase
    {
        /// <summary>
        /// Deletes and recreates a new database 
        /// </summary>
        public abstract void CreateNewDatabase();

        /// <summary>
        /// Gets the storage database.
        /// </summary>
        /// <value>The storage database.</value>
        public abstract StorageDatabase GetStorageDatabase();
        
        /// <summary>
        /// Gets a value indicating whether this instance is installed.
        /// </summary>
        /// <value>
        /// <c>true</c> if this database is installed; otherwise, <c>false</c>.
        /// </value>
        public abstract bool IsInstalled
        {
            get;
        }

        /// <summary>
        /// Gets a value indicating whether this instance is running.
        /// </summary>
        /// <value>
        /// <c>true</c> if this database is running; otherwise, <c>false</c>.
        /// </value>
        public abstract bool IsRunning
        {
            get;
        }

        /// <summary>
        /// Gets a new unique table name for this database.
        /// </summary>
        public abstract string GetNewTableName();

        /// <summary>
        /// Gets the name of the server.
        /// </summary>
        /// <value>The name of the server.</value>
        public abstract string ServerName
        {
            get;
        }

        /// <summary>
        /// Gets the current (database) database being used.
        /// </summary>
        /// <value>The database.</value>
        public abstract string Database
        {
            get;
        }

        /// <summary>
        /// Gets the current (database) user name.
        /// </summary>
        /// <value>The username.</value>
        public abstract string UserName
        {
            get;
        }

        /// <summary>
        /// Gets the current (database) password.
        /// </summary>
        /// <value>The password.</value>
        public abstract string Password
        {
            get;
        }
    }
}
