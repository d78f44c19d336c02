/*
 * Maps exceptions raised while connecting, executing and fetching into the DatabaseException
 * family. The public ODBC-typed methods do the classification. The explicit IExceptionProvider
 * members accept any Exception, forward OdbcException instances to those methods and map
 * everything else to fixed kinds. The provider keeps no state, so the shared Instance and
 * separately constructed providers behave the same. Only network, missing database, missing
 * server, authentication and query failures surface as distinct subtypes; the rest arrive as a
 * plain DatabaseException.
 */
using System;
using System.Data.Odbc;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases.Odbc
{
    /// <summary>
    /// Sorts ODBC failures into the connector's exception kinds; only the native code of the
    /// first error in the collection is looked at.
    /// </summary>
    internal class OdbcExceptionProvider : IExceptionProvider
    {
        #region Exceptions

        /// <summary>
        /// Each helper wraps the original exception unchanged. The four typed as DatabaseException
        /// produce exceptions a caller cannot tell apart by type; they differ only in which branch
        /// chose them.
        /// </summary>
        private DatabaseException UnexpectedError(Exception exception)
        {
            return new DatabaseException(exception);
        }
        private DatabaseException FileAlreadyInUseError(Exception exception)
        {
            return new DatabaseException(exception);
        }
        private DatabaseException AccessViolationException(Exception exception)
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

        #endregion

        /// <summary>
        /// Created once by the type initializer. Since the class holds no other fields, every
        /// caller can share this one instance.
        /// </summary>
        private static OdbcExceptionProvider singleton = new OdbcExceptionProvider ();

        public static OdbcExceptionProvider Instance{
            get {
                return singleton;
            }
        }

        /// <summary>
        /// Only Errors[0].NativeError is tested, against fixed codes and then one range. For
        /// example, a first error with native code 18459 misses every equality test, falls in
        /// 18457..18461 and gives the unknown-login kind. Code 18462 falls through to
        /// UnexpectedError.
        /// </summary>
        public DatabaseException Connectivity(OdbcException exception)
        {
            if(exception == null)
            {
                throw new ArgumentNullException ("exception");
            }

            // An OdbcException with no error records has no native code to test, so it falls back
            // to the generic kind.
            if(exception.Errors.Count == 0)
            {
                return UnexpectedError (exception);
            }

            OdbcError error = exception.Errors [0];

            // The ifs are chained without else but each one returns, so the first matching code
            // decides the result.
            if(error.NativeError == 1231)//Network error or CONNECTION_TIMEOUT
            {
                return NetworkUnreachable (exception);
            } if(error.NativeError == 4060)
            {
                return MissingDatabase (exception);
            } if(error.NativeError == 17)
            {
               return MissingServer (exception);
            }if(error.NativeError == 18452)
            {
                return AuthenticationFailed (exception);
            }if(error.NativeError == 18456)
            {
                return WrongUsernameOrPassword (exception);
            }if(error.NativeError == -67044352)
            {
                return FileAlreadyInUseError (exception);
            }
            if(error.NativeError >= 18457 && error.NativeError <= 18461)            {
                return UnknownLoginFailure (exception);
            }

            return UnexpectedError (exception);
        }

        /// <summary>
        /// Execution failures are not classified by native code: any ODBC exception becomes a
        /// QueryException.
        /// </summary>
        public DatabaseException QueryExecution(OdbcException exception)
        {
            if(exception == null)
            {
                throw new ArgumentNullException ("exception");
            }

            return new QueryException (exception);

        }

        /// <summary>
        /// Maps exactly like QueryExecution; the two differ only in which interface member reaches
        /// them.
        /// </summary>
        public DatabaseException QueryFetching(OdbcException exception)
        {
            if(exception == null)
            {
                throw new ArgumentNullException ("exception");
            }

            return new QueryException (exception);
        }



        /// <summary>
        /// Non-ODBC exceptions are handled here; anything that is neither ODBC nor an access
        /// violation becomes the unknown-login kind.
        /// </summary>
        DatabaseException IExceptionProvider.Connectivity(Exception exception)
        {
            // The ODBC test comes first, so ODBC failures always get native-code classification
            // rather than a fixed kind.
            if(exception is OdbcException)
            {
                return Connectivity ((OdbcException)exception);
            }

            // The type is fully qualified because the private helper method
            // AccessViolationException would otherwise be found by name lookup instead of the
            // type.
            if(exception is System.AccessViolationException)
            {
                return AccessViolationException (exception);
            }

            return UnknownLoginFailure (exception);
        }

        DatabaseException IExceptionProvider.QueryExecution(Exception exception)
        {
            if(exception is OdbcException)
            {
                return QueryExecution ((OdbcException)exception);
            }

            // Every non-ODBC exception during execution is reported with the unknown-login kind,
            // not as a query error.
            return UnknownLoginFailure (exception);
        }

        /// <summary>
        /// Mirrors the execution mapping: ODBC exceptions become QueryException, and anything else
        /// gets the unknown-login kind.
        /// </summary>
        DatabaseException IExceptionProvider.QueryFetching(Exception exception)
        {
            if(exception is OdbcException)
            {
                return QueryFetching ((OdbcException)exception);
            }

            return UnknownLoginFailure (exception);
        }
    }
}
