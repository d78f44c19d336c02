/*
 * Translates exceptions raised while connecting, executing queries or fetching results into the
 * library's DatabaseException family. OLE DB connectivity failures are classified by the
 * NativeError of the first OleDbError, so callers can catch AuthenticationException,
 * NetworkException, MissingDatabaseException or MissingServerException separately. Unmatched codes
 * become a plain DatabaseException. Query execution and fetching errors always become
 * QueryException. The explicit IExceptionProvider members accept any Exception, send an
 * OleDbException to the typed overloads, and otherwise fall back to a plain DatabaseException. One
 * shared instance is built by the static constructor and exposed through Instance.
 */
using System;
using System.Data.OleDb;
using IEP = Prism.Libraries.QuestionComposition.Databases.IExceptionProvider;
using Exception = System.Exception;
using AccessViolationException = System.AccessViolationException;
using DE = Prism.Libraries.QuestionComposition.Databases.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases.Access2007
{
    internal class Access2007ExceptionProvder : IEP
    {
        static Access2007ExceptionProvder()
        {
            singleton = new Access2007ExceptionProvder();
        }

        public static Access2007ExceptionProvder Instance
        {
            get
            {
                return singleton;
            }
        }

        /// <summary>
        /// A null argument throws ArgumentNullException. Only the first entry in Errors decides the
        /// result; later entries are not inspected.
        /// </summary>
        public DE.DatabaseException Connectivity(OleDbException exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            // An OleDbException with an empty Errors collection has no code to classify, so it
            // becomes a plain DatabaseException.
            if (exception.Errors.Count == 0)
            {
                return UnexpectedError(exception);
            }

            OleDbError sqlError = exception.Errors[0];

            if (sqlError.NativeError == 1231)
            {
                return NetworkUnreachable(exception);
            }

            if (sqlError.NativeError == 4060)
            {
                return MissingDatabase(exception);
            }

            if (sqlError.NativeError == 17)
            {
                return MissingServer(exception);
            }

            if (sqlError.NativeError == 18452)
            {
                //login denied for this server
                return AuthenticationFailed(exception);
            }

            if (sqlError.NativeError == 18456)
            {
                return WrongUsernameOrPassword(exception);
            }

            if (sqlError.NativeError == -67044352)
            {
                return FileAlreadyInUseError(exception);
            }

            // The range is inclusive, so all five codes from 18457 through 18461 go to
            // UnknownLoginFailure and get the same plain DatabaseException as unmatched codes.
            if ((sqlError.NativeError >= 18457) && (sqlError.NativeError <= 18461))
            {
                return UnknownLoginFailure(exception);
            }

            return UnexpectedError(exception);
        }

        /// <summary>
        /// Every non-null OleDbException becomes a QueryException; no error codes are examined
        /// here.
        /// </summary>
        public DE.DatabaseException QueryExecution(OleDbException exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            return new DE.QueryException(exception);
        }

        public DE.DatabaseException QueryFetching(OleDbException exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            return new DE.QueryException(exception);
        }

        /// <summary>
        /// A non-OleDb exception that is not an access violation still goes through
        /// UnknownLoginFailure, which yields a plain DatabaseException.
        /// </summary>
        DE.DatabaseException IEP.Connectivity(Exception exception)
        {
            if (exception is OleDbException)
            {
                return Connectivity((OleDbException)exception);
            }
            else if (exception is AccessViolationException)
            {
                return AccessViolationException(exception);
            }

            return UnknownLoginFailure(exception);
        }

        /// <summary>
        /// Only an OleDbException reaches QueryException; any other exception type becomes a plain
        /// DatabaseException through UnknownLoginFailure.
        /// </summary>
        DE.DatabaseException IEP.QueryExecution(Exception exception)
        {
            if (exception is OleDbException)
            {
                return QueryExecution((OleDbException)exception);
            }

            return UnknownLoginFailure(exception);
        }

        /// <summary>
        /// Routes exceptions the same way as QueryExecution, for failures while fetching rows.
        /// </summary>
        DE.DatabaseException IEP.QueryFetching(Exception exception)
        {
            if (exception is OleDbException)
            {
                return QueryFetching((OleDbException)exception);
            }

            return UnknownLoginFailure(exception);
        }

        //Unexpected error
        private DE.DatabaseException UnexpectedError(Exception exception)
        {
            // UnexpectedError, FileAlreadyInUseError, AccessViolationException and
            // UnknownLoginFailure all build the same DatabaseException type. Callers can tell them
            // apart only by the exception passed in, not by the result's type.
            return new DE.DatabaseException(exception);
        }

        private DE.DatabaseException FileAlreadyInUseError(Exception exception)
        {
            return new DE.DatabaseException(exception);
        }

        private DE.DatabaseException AccessViolationException(Exception exception)
        {
            return new DE.DatabaseException(exception);
        }

        /// <summary>
        /// Both authentication outcomes, denied login and wrong credentials, share
        /// AuthenticationException.
        /// </summary>
        private DE.AuthenticationException AuthenticationFailed(Exception exception)
        {
            return new DE.AuthenticationException(exception);
        }

        private DE.AuthenticationException WrongUsernameOrPassword(Exception exception)
        {
            return new DE.AuthenticationException(exception);
        }

        private DE.NetworkException NetworkUnreachable(Exception exception)
        {
            return new DE.NetworkException(exception);
        }

        private DE.MissingDatabaseException MissingDatabase(Exception exception)
        {
            return new DE.MissingDatabaseException(exception);
        }

        private DE.MissingServerException MissingServer(Exception exception)
        {
            return new DE.MissingServerException(exception);
        }

        private DE.DatabaseException UnknownLoginFailure(Exception exception)
        {
            return new DE.DatabaseException(exception);
        }

        /// <summary>
        /// Assigned once in the static constructor, before Instance can be read.
        /// </summary>
        private static Access2007ExceptionProvder singleton;
    }
}
