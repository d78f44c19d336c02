/*
 * Converts SqlClient exceptions into the library's DatabaseException family. Connectivity
 * classifies by the number of the first SqlError, while QueryExecution and QueryFetching wrap
 * every SqlException as a QueryException. The explicit IExceptionProvider methods accept any
 * exception, forward a SqlException to the matching typed method and wrap anything else as a plain
 * DatabaseException. A shared instance is built by the static constructor and exposed through
 * Instance, but the class can also be instantiated directly.
 */
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using System;
using System.Data.SqlClient;

namespace Prism.Libraries.QuestionComposition.Databases.PostgreSQL
{
    using SystemException = System.Exception;

    internal class NpgsqlExceptionProvider :IExceptionProvider
    {
        #region private static members.

        /// <summary>
        /// Assigned once by the static constructor before any static member is used; instances hold
        /// no fields, so every instance behaves the same.
        /// </summary>
        private static NpgsqlExceptionProvider singleton;

        #endregion private static members.

        #region private members.

        /// <summary>
        /// Each helper passes the original exception to the new exception's constructor;
        /// AuthenticationFailed and WrongUsernameOrPassword give the same type, as do
        /// UnexpectedError and UnknownLoginFailure, so those pairs cannot be told apart by type.
        /// </summary>
        private DatabaseException UnexpectedError(SystemException exception)
        {
            return new DatabaseException(exception);
        }

        private AuthenticationException AuthenticationFailed(SystemException exception)
        {
            return new AuthenticationException(exception);
        }

        private AuthenticationException WrongUsernameOrPassword(SystemException exception)
        {
            return new AuthenticationException(exception);
        }

        private NetworkException NetworkUnreachable(SystemException exception)
        {
            return new NetworkException(exception);
        }

        private MissingDatabaseException MissingDatabase(SystemException exception)
        {
            return new MissingDatabaseException(exception);
        }

        private MissingServerException MissingServer(SystemException exception)
        {
            return new MissingServerException(exception);
        }

        private DatabaseException UnknownLoginFailure(SystemException exception)
        {
            return new DatabaseException(exception);
        }

        #endregion private members.

        #region public static members.

        static NpgsqlExceptionProvider()
        {
            singleton = new NpgsqlExceptionProvider();
        }

        #endregion public static members.

        #region public static properties.

        public static NpgsqlExceptionProvider Instance
        {
            get
            {
                return singleton;
            }
        }

        #endregion public static properties.

        #region public NpgsqlExceptionProvider members.

        public DatabaseException Connectivity(SqlException exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            // A SqlException with an empty Errors collection has no number to classify, so it
            // becomes a generic DatabaseException.
            if (exception.Errors.Count == 0)
            {
                return UnexpectedError(exception);
            }

            // Only the first error is examined and the checks run top to bottom, first match wins:
            // for example 4060 yields MissingDatabaseException and 18456 yields
            // AuthenticationException.
            SqlError error = exception.Errors[0];
            if (error.Number == 1231)
            {
                return NetworkUnreachable(exception);
            }
            if (error.Number == 10054)
            {
                return NetworkUnreachable(exception);
            }
            if (error.Number == 4060)
            {
                return MissingDatabase(exception);
            }
            // Number 17, or a message containing that text, maps to MissingServerException; the
            // message test applies to any number, but only after the earlier numbers failed to
            // match.
            if ((error.Number == 17) || exception.Message.Contains("Error Locating Server"))
            {
                return MissingServer(exception);
            }
            if (error.Number == 18452)
            {
                return AuthenticationFailed(exception);
            }
            if (error.Number == 18456)
            {
                return WrongUsernameOrPassword(exception);
            }
            // Inclusive range of five numbers, 18457 through 18461, giving a plain
            // DatabaseException, the same type as the fallback below.
            if ((error.Number >= 18457) && (error.Number <= 18461))
            {
                return UnknownLoginFailure(exception);
            }

            return UnexpectedError(exception);
        }

        /// <summary>
        /// No classification here: every non-null SqlException becomes a QueryException, returned
        /// as its DatabaseException base.
        /// </summary>
        public DatabaseException QueryExecution(SqlException exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            return new QueryException(exception);
        }

        /// <summary>
        /// Behaves exactly like QueryExecution.
        /// </summary>
        public DatabaseException QueryFetching(SqlException exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            return new QueryException(exception);
        }

        #endregion public NpgsqlExceptionProvider members.

        #region IExceptionProvider implementation.

        /// <summary>
        /// Reachable only through an IExceptionProvider reference; a null exception fails the type
        /// test and so goes to UnexpectedError rather than raising ArgumentNullException.
        /// </summary>
        DatabaseException IExceptionProvider.Connectivity(SystemException exception)
        {
            if (exception is SqlException)
            {
                return Connectivity((SqlException)exception);
            }
            else
            {
                return UnexpectedError(exception);
            }
        }

        DatabaseException IExceptionProvider.QueryExecution(SystemException exception)
        {
            // The object cast does not change the type test; routing is the same as in
            // Connectivity.
            if ((object)exception is SqlException)
            {
                return QueryExecution((SqlException)exception);
            }
            else
            {
                return UnexpectedError(exception);
            }
        }

        DatabaseException IExceptionProvider.QueryFetching(SystemException exception)
        {
            if ((object)exception is SqlException)
            {
                return QueryFetching((SqlException)exception);
            }
            else
            {
                return UnexpectedError(exception);
            }
        }

        #endregion IExceptionProvider implementation.
    }

}
