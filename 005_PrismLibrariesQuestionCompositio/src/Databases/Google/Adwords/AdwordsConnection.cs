/*
 * Implements IDbConnection over the AdWords service without holding any connection state: Open,
 * Close and Dispose do nothing, and every other member throws NotImplementedException.
 */
using System;
using System.Data;



namespace Prism.Libraries.QuestionComposition.Databases.Google.Adwords
{
    /// <summary>
    /// Represents an open connection to the AdWords service.
    /// </summary>
    class AdwordsConnection : IDbConnection
    {
        #region IDbConnection Members

        /// <summary>
        /// Members are implemented explicitly, so they can only be reached through an IDbConnection
        /// or IDisposable reference.
        /// </summary>
        IDbTransaction IDbConnection.BeginTransaction(IsolationLevel il)
        {
            throw new NotImplementedException();
        }

        IDbTransaction IDbConnection.BeginTransaction()
        {
            throw new NotImplementedException();
        }

        void IDbConnection.ChangeDatabase(string databaseName)
        {
            throw new NotImplementedException();
        }

        void IDbConnection.Close()
        {

        }

        string IDbConnection.ConnectionString
        {
            get
            {
                throw new NotImplementedException();
            }
            set
            {
                throw new NotImplementedException();
            }
        }

        int IDbConnection.ConnectionTimeout
        {
            get { throw new NotImplementedException(); }
        }

        IDbCommand IDbConnection.CreateCommand()
        {
            throw new NotImplementedException();
        }

        string IDbConnection.Database
        {
            get { throw new NotImplementedException(); }
        }

        /// <summary>
        /// Open succeeds without doing any work, so reaching this point does not mean the service
        /// can be reached.
        /// </summary>
        void IDbConnection.Open()
        {

        }

        /// <summary>
        /// Callers that check State after Open get NotImplementedException.
        /// </summary>
        ConnectionState IDbConnection.State
        {
            get { throw new NotImplementedException(); }
        }

        #endregion
        #region IDisposable Members

        void IDisposable.Dispose()
        {

        }

        #endregion
    }
}
