/*
 * Maps exceptions raised while connecting to, querying or reading from a MySQL server into the
 * library's DatabaseException family. Each of the three explicit interface methods tests whether
 * the incoming exception is a Devart MySqlException. If it is, the method passes it to the
 * matching public overload. Any other exception is wrapped as a plain DatabaseException.
 * Connectivity picks the subtype from the numeric error code, while the two query overloads wrap
 * every non-null exception in a QueryException.
 */
using System;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using Devart.Data.MySql;

namespace Prism.Libraries.QuestionComposition.Databases.MySQL
{
    internal class MySQLExceptionProvider : IExceptionProvider
    {
        /// <summary>
        /// Created once when the type initialises and returned by Instance; the class holds no
        /// per-call state.
        /// </summary>
        private static MySQLExceptionProvider singleton = new MySQLExceptionProvider();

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
   
        public static MySQLExceptionProvider Instance
        {
            get { return singleton; }
        }

        /// <summary>
        /// A null argument fails the type test here and is wrapped by UnexpectedError, so it never
        /// reaches the public overload's checks.
        /// </summary>
        DatabaseException IExceptionProvider.Connectivity(Exception exception)
        {
            if (exception is MySqlException)
                return Connectivity(exception as MySqlException);

            return UnexpectedError(exception);
        }

        DatabaseException IExceptionProvider.QueryExecution(Exception exception)
        {
            if (exception is MySqlException)
                return QueryExecution(exception as MySqlException);

            return UnexpectedError(exception);
        }

        DatabaseException IExceptionProvider.QueryFetching(Exception exception)
        {
            if (exception is MySqlException)
                return QueryFetching(exception as MySqlException);

            return UnexpectedError(exception);
        }

        /// <summary>
        /// Codes with their own case map to specific subtypes, e.g. 1049 yields
        /// MissingDatabaseException and 1042 MissingServerException, while code 0 is treated as
        /// unexpected.
        /// </summary>
        public DatabaseException Connectivity(MySqlException exception)
        {
            switch (exception.Code)
            {
                case 0:
                    return UnexpectedError(exception);

                case 1043:
                    return NetworkUnreachable(exception);

                case 1049:
                    return MissingDatabase(exception);

                case 1042:
                    return MissingServer(exception);

                case 1044: // Access denied for user {0} on database {1}
                    return AuthenticationFailed(exception);

                case 1045:
                    return WrongUsernameOrPassword(exception);
                
                default:
                    // Because 1042 to 1045 have their own cases, in practice only codes 1000 to
                    // 1041 reach UnknownLoginFailure; e.g. 1040 lands here, while 2013 or a
                    // negative code falls through to UnexpectedError.
                    if (exception.Code >= 1000 && exception.Code <= 1045)
                        return UnknownLoginFailure(exception);
                    
                    return UnexpectedError(exception);
            }
        }

        /// <summary>
        /// Both query overloads ignore the error code and wrap any non-null MySqlException in a
        /// QueryException; only direct calls can hit the null check, since the interface path never
        /// forwards null.
        /// </summary>
        public DatabaseException QueryExecution(MySqlException exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");

            return new QueryException(exception);
        }

        public DatabaseException QueryFetching(MySqlException exception)
        {
            if (exception == null)
                throw new ArgumentNullException("exception");

            return new QueryException(exception);
        }
    }
}
