using System;
using System.Data.Common;
using System.Data;
using Prism.Runtime.Base.Exceptions;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base
{
    /// <summary>
    /// Represents a base class for database access
    /// </summary>
    public abstract class DBBase
    {
        #region Properties: Public

        /// <summary>
        /// Gets or sets the database's local connection string.
        /// </summary>
        public string ConnectionString
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            set;
        }
        #endregion

        #region Methods: Abstract
        #region Methods: Public
        /// <summary>
        /// Get ADO.Net based connection for the database
        /// </summary>
        /// <returns></returns>
        public abstract IDbConnection GetAdoConnection();

        /// <summary>
        /// Get Generic connection a.k.a ADO.Net 2.0 provider pattern connection for the database
        /// </summary>
        /// <returns></returns>
        public abstract DbConnection GetDbConnection();
        #endregion
        #region Methods: Internal
        /// <summary>
        /// Creates the schema of the database on the disk
        /// </summary>
        internal abstract void CreateSchema();
        #endregion
        #endregion

        #region Methods: Public

        /// <summary>
        /// Gets the schema from the external database. 
        /// </summary>
        /// <returns></returns>
        public abstract DataTable GetSchema();




        #region Methods: Internal
        /// <summary>
        /// Opens and immediately disposes a connection to prove the connection string works;
        /// failures are logged before being rethrown.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public virtual void VerifyConnection()
        {
            try
            {
                using (IDbConnection conn = GetAdoConnection())
                {
                    conn.Open();
                }
            }
            catch (Exception ex)
            {
                Prism.Runtime.Base.Tools.Logger.Instance.AppendException(ex, "Prism.Runtime.Base.Logger.DBBase.VerifyConnection()");
                // Rethrowing the captured variable resets the stack trace to this method.
                throw ex;
            }
        }
        #endregion
        #endregion
    }
}
