/*
 * Turns exceptions raised while connecting to or querying an OLE DB source into the
 * DatabaseException family. For connection failures it looks at the native error code of the first
 * OleDbError and picks a subtype: NetworkException, MissingDatabaseException,
 * MissingServerException or AuthenticationException. Any other code falls back to a plain
 * DatabaseException. Query execution and fetch failures from OLE DB become QueryException. The
 * explicit IExceptionProvider methods accept any Exception and route OLE DB ones to the typed
 * overloads. One shared instance is built by the static constructor and exposed through Instance.
 */
using System;
using System.Data.OleDb;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases.Oledb
{
    internal class OledbExceptionProvider : IExceptionProvider
    {
        #region Ctor

        /// <summary>
        /// Assigned once by the static constructor, so Instance never returns null.
        /// </summary>
        private static OledbExceptionProvider singleton;

        static OledbExceptionProvider()
        {
            singleton = new OledbExceptionProvider();
        }

        public static OledbExceptionProvider Instance
        {
            get { return singleton; }
        }

        #endregion

        #region Common error

        /// <summary>
        /// The helpers in this region wrap the cause in a plain DatabaseException. Callers
        /// therefore cannot tell these cases apart by exception type, only by the wrapped inner
        /// exception.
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

        #endregion

        #region Connectivity error

        /// <summary>
        /// Expects an exception that arose while opening a connection. A null exception throws
        /// ArgumentNullException.
        /// </summary>
        public DatabaseException Connectivity(OleDbException exception)
        {
            if (exception == null) throw new ArgumentNullException("exception");

            // An OleDbException with an empty Errors collection has no native code to check, so it
            // is reported as unexpected.
            if (exception.Errors.Count == 0)
            {
                return UnexpectedError(exception);
            }
            // Parsing 1st error
            OleDbError err = exception.Errors[0];

            // The checks run in order and the first match wins. The exact codes are tested before
            // the 18457–18461 range, so 18456 becomes WrongUsernameOrPassword and never
            // UnknownLoginFailure.
            if (err.NativeError == 1231)
            {
                return NetworkUnreachable(exception);
            }
            if (err.NativeError == 4060)
            {
                return MissingDatabase(exception);
            }
            if (err.NativeError == 17)
            {
                return MissingServer(exception);
            }
            if (err.NativeError == 18452)
            {
                return AuthenticationFailed(exception);
            }
            if (err.NativeError == 18456)
            {
                return WrongUsernameOrPassword(exception);
            }
            if (err.NativeError == -67044352)
            {
                return FileAlreadyInUseError(exception);
            }

            // The range is inclusive: 18457 and 18461 both map to UnknownLoginFailure, while 18462
            // falls through to UnexpectedError.
            if (err.NativeError >= 18457 && err.NativeError <= 18461)
            {
                return UnknownLoginFailure(exception);
            }

            return UnexpectedError(exception);
        }

        /// <summary>
        /// AuthenticationFailed and WrongUsernameOrPassword both return AuthenticationException.
        /// </summary>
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

        #region Query exceptions errors

        /// <summary>
        /// Every non-null OLE DB exception becomes a QueryException, whatever its error codes.
        /// </summary>
        public DatabaseException QueryExecution(OleDbException exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }
            return new QueryException(exception);
        }

        public DatabaseException QueryFetching(OleDbException exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }
            return new QueryException(exception);
        }

        #endregion

        #region IExceptionProvider Members

        /// <summary>
        /// An AccessViolationException is tested for separately, since a fault inside the native
        /// provider may not surface as an OleDbException.
        /// </summary>
        DatabaseException IExceptionProvider.Connectivity(Exception exception)
        {
            if (exception is OleDbException)
            {
                return Connectivity((OleDbException) exception);                
            }

            if (exception is AccessViolationException)
            {
                return AccessViolationException(exception);
            }

            // Any other exception type is wrapped in a plain DatabaseException.
            return UnknownLoginFailure(exception);
        }

        DatabaseException IExceptionProvider.QueryExecution(Exception exception)
        {
            if (exception is OleDbException)
            {
                return QueryExecution((OleDbException)exception);
            }

            // A query failure that is not an OleDbException does not become a QueryException. It
            // is wrapped as a plain DatabaseException.
            return UnknownLoginFailure(exception);
        }

        DatabaseException IExceptionProvider.QueryFetching(Exception exception)
        {
            if (exception is OleDbException)
            {
                return QueryFetching((OleDbException)exception);
            }

            return UnknownLoginFailure(exception);
        }
        #endregion
    }
}
