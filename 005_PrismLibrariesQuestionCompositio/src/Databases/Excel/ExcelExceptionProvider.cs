/*
 * Turns exceptions raised while working with Excel data into the database exception types used by
 * the rest of the library. Connectivity sorts errors by exception type and then by message text.
 * QueryExecution and QueryFetching always wrap the error in a QueryException. The explicit
 * interface members forward to the public methods, and a null exception is rejected in each.
 */
using System;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;
using System.IO;
namespace Prism.Libraries.QuestionComposition.Databases.Excel
{
    internal class ExcelExceptionProvider : IExceptionProvider
    {
        /// <summary>
        /// One shared instance, created when the class is first used and exposed through Instance.
        /// </summary>
        private static ExcelExceptionProvider singleton = new ExcelExceptionProvider();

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

        public static ExcelExceptionProvider Instance { get { return singleton; } }
        /// <summary>
        /// Checks run in order: a missing directory or file becomes MissingDatabaseException, and
        /// an InvalidOperationException naming the driver checked below gets an install message.
        /// Only after that does a message containing "password" in any case become
        /// AuthenticationException, so a missing file whose message mentions a password still maps
        /// to MissingDatabaseException. Anything else becomes a plain DatabaseException.
        /// </summary>
        public DatabaseException Connectivity(Exception exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }
            if (exception is DirectoryNotFoundException)
            {
                return MissingDatabase(exception);
            }
            if (exception is System.InvalidOperationException)
            {
                // Lowercasing makes the match ignore case.
                if (exception.Message.ToLower().Contains("microsoft.ace.oledb"))
                {
                    return new DatabaseException("2007 Office System Driver - Data Connectivity Components is missing. Please download, install and try again.", exception);
                }
            }
            if (exception is FileNotFoundException)
            {
                return MissingDatabase(exception);
            }
            if (exception.Message.ToLower().Contains("password"))
            {
                return AuthenticationFailed(exception);
            }
            return UnexpectedError(exception);
        }
        public DatabaseException QueryExecution(Exception exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }
            // No distinction is made by type; every non-null exception becomes a QueryException.
            return new QueryException(exception);
        }
        public DatabaseException QueryFetching(Exception exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }
            return new QueryException(exception);
        }
        DatabaseException IExceptionProvider.Connectivity(Exception exception)
        {
            return Connectivity(exception);
        }
        DatabaseException IExceptionProvider.QueryExecution(Exception exception)
        {
            return QueryExecution(exception);
        }
        DatabaseException IExceptionProvider.QueryFetching(Exception exception)
        {
            return QueryFetching(exception);
        }
    }
}
