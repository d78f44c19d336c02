/*
 * Maps exceptions raised while talking to a SQLite database onto the library's own database
 * exception types, through a single shared provider instance. Callers reach it through Instance or
 * the IExceptionProvider interface; the interface members forward to the public methods.
 * Connectivity failures become a plain DatabaseException, and query execution or fetching failures
 * become a QueryException. Every public mapping method rejects a null exception before wrapping
 * it.
 */
using System;

using System.Data.Common;




using Prism.Libraries.QuestionComposition.Databases.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases.SQLite
{
    /// <summary>
    /// Native SQLite Exception Provider
    /// </summary>
    class SQLiteExceptionProvder : IExceptionProvider
    {
        private DatabaseException UnexpectedError(Exception exception)
        {
            return new DatabaseException(exception);
        }

        private AuthenticationException AuthenticationFailed(Exception exception)
        {
            return new AuthenticationException(exception);
        }

        private AuthenticationException WrongUsernameOrPassword(Exception exception)
        {

            return new AuthenticationException(exception);
        }

        private NetworkException NetworkUnreachable(Exception exception)
        {
            return new NetworkException(exception);
        }

        private MissingDatabaseException MissingDatabase(Exception exception)
        {
            return new MissingDatabaseException(exception);
        }

        private MissingServerException MissingServer(Exception exception)
        {
            return new MissingServerException(exception);
        }

        
        private DatabaseException UnknownLoginFailure(Exception exception)
        {
            return new DatabaseException(exception);
        }


        /// <summary>
        /// Created once by the static constructor, so Instance returns the same object for the
        /// whole application domain without any locking.
        /// </summary>
        private static SQLiteExceptionProvder singleton;

        static SQLiteExceptionProvder()
        {
            singleton = new SQLiteExceptionProvder();
        }

        public static SQLiteExceptionProvder Instance
        {
            get
            {
                return singleton;
            }
        }

        #region ExceptionProvider Members

        /// <summary>
        /// Every connectivity failure goes through UnexpectedError, so it becomes a generic
        /// DatabaseException that wraps the original exception.
        /// </summary>
        public DatabaseException Connectivity(System.Exception exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");

            return this.UnexpectedError(exception);
        }

        /// <summary>
        /// Wraps the failure in a QueryException, returned through the DatabaseException return
        /// type; a null argument throws ArgumentNullException.
        /// </summary>
        public DatabaseException QueryExecution(Exception exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");

            return new QueryException(exception);
        }

        /// <summary>
        /// Maps the failure the same way as QueryExecution, so callers cannot tell execution
        /// failures from fetching failures by exception type.
        /// </summary>
        public DatabaseException QueryFetching(Exception exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");

            return new QueryException(exception);
        }

        #endregion


        #region IExceptionProvider Members

        /// <summary>
        /// Explicit interface members that only forward, so interface callers get exactly the same
        /// mapping and null checks as direct callers.
        /// </summary>
        DatabaseException IExceptionProvider.Connectivity(Exception exception)
        {
            return this.Connectivity(exception);
        }

        DatabaseException IExceptionProvider.QueryExecution(Exception exception)
        {
            return this.QueryExecution(exception);
        }

        DatabaseException IExceptionProvider.QueryFetching(Exception exception)
        {
            return this.QueryFetching(exception);
        }

        #endregion
    }
}
