/*
 * Turns exceptions raised while connecting, running a query or fetching its rows into the
 * library's DatabaseException family. Callers that go through IExceptionProvider may pass any
 * Exception, but only a SqlException is classified; any other type becomes a plain
 * DatabaseException. Connection failures are sorted by the number of the first SqlError. Execution
 * and fetching failures always become a QueryException. One shared instance is exposed through
 * Instance, and the type holds no per-call state.
 */
using System;
using System.Data.SqlClient;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases.SalesForce
{
    class SalesForceExceptionProvider : IExceptionProvider
    {
        /// <summary>
        /// Several of these factories build the same type: AuthenticationFailed and
        /// WrongUsernameOrPassword both give AuthenticationException, and UnexpectedError and
        /// UnknownLoginFailure both give DatabaseException. Callers therefore cannot tell those
        /// cases apart by type alone.
        /// </summary>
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

        private static SalesForceExceptionProvider singleton;

        /// <summary>
        /// The static constructor fills the singleton once, before Instance is first read.
        /// </summary>
        static SalesForceExceptionProvider()
        {
            singleton = new SalesForceExceptionProvider();
        }

        public static SalesForceExceptionProvider Instance
        {
            get
            {
                return singleton;
            }
        }

        public DatabaseException Connectivity(SqlException exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");

            // An exception with no SqlError entries has nothing to classify, so it falls back to
            // the generic DatabaseException.
            if(exception.Errors.Count == 0)
                return UnexpectedError(exception);

            // Only the first error is inspected, so later entries in Errors never change the
            // result.
            SqlError error = exception.Errors[0];
            if(error.Number == 1231)
                return NetworkUnreachable(exception);
            if(error.Number == 10054)
                return NetworkUnreachable(exception);

            if(error.Number == 4060)
                return MissingDatabase(exception);

            // The number checks above run first. After them, either number 17 or a message
            // containing that phrase yields MissingServerException, so an error with some other
            // number can still land here through its message text.
            if(error.Number == 17 || exception.Message.Contains("Error Locating Server"))
                return MissingServer(exception);

            if(error.Number == 18452)
                return  AuthenticationFailed(exception);

            if(error.Number == 18456)
                return  WrongUsernameOrPassword(exception);
            // Both bounds are inclusive. For example, 18459 passes both and returns a plain
            // DatabaseException, while 18462 fails the upper bound and reaches UnexpectedError,
            // which also gives a DatabaseException.
            if(error.Number >= 18457 && error.Number <= 18461)
                return UnknownLoginFailure(exception);

            return  UnexpectedError(exception);
        }

        public DatabaseException QueryExecution(SqlException exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");

            // Execution failures are not sorted by error number; every non-null SqlException
            // becomes a QueryException.
            return new QueryException(exception);
        }

        public DatabaseException QueryFetching(SqlException exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");

            return new QueryException(exception);
        }

        #region IExceptionProvider Members

        /// <summary>
        /// A SqlException is cast and handed to the public overload. Null is not a SqlException, so
        /// it goes to UnexpectedError instead of raising the overload's ArgumentNullException.
        /// </summary>
        DatabaseException IExceptionProvider.Connectivity(Exception exception)
        {
            if(exception is SqlException)
                return Connectivity((SqlException)exception);

            return UnexpectedError(exception);
        }

        DatabaseException IExceptionProvider.QueryExecution(Exception exception)
        {
            if (exception is SqlException)
                return QueryExecution((SqlException)exception);

            return UnexpectedError(exception);
        }

        DatabaseException IExceptionProvider.QueryFetching(Exception exception)
        {
            if (exception is SqlException)
                return QueryFetching((SqlException) exception);

            return UnexpectedError(exception);
        }

        #endregion
    }
}
