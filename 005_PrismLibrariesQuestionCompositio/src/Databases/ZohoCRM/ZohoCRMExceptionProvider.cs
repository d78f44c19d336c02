using System;


using Prism.Libraries.QuestionComposition.Databases.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases.ZohoCRM
{
    public class ZohoCRMExceptionProvider : IExceptionProvider
    {

        /// <summary>
        /// Handles connectivity exceptions.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns>
        /// An appropriate <see cref="DatabaseException" />, or a general
        /// <see cref="DatabaseException" /> if the exception type is not recognized.
        /// </returns>
        /// <exception cref="ArgumentNullException">Argument exception is null.</exception>
        public DatabaseException Connectivity(Exception exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            // If the server was not found at all.
            if (exception is System.Net.WebException && exception.Message.ToLower().Contains("the remote name could not be resolved"))
            {
                return new NetworkException(exception);
            }

            // An ArgumentException whose message says the module does not exist is reported as a
            // missing database.
            if (exception is ArgumentException && exception.Message.ToLower().Contains("the specified module does not exist"))
            {
                return new MissingDatabaseException(exception);
            }

            // Anything not matched above is wrapped as a plain DatabaseException.
            return new DatabaseException(exception);
        }

        /// <summary>
        /// Handles query execution exceptions.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns>
        /// A <see cref="QueryException" /> wrapping the exception.
        /// </returns>
        /// <exception cref="ArgumentNullException">Argument exception is null.</exception>
        public DatabaseException QueryExecution(Exception exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            return new QueryException(exception);
        }

        /// <summary>
        /// Handles query fetching exceptions.
        /// </summary>
        /// <param name="exception">The exception.</param>
        /// <returns>
        /// A <see cref="QueryException" /> wrapping the exception.
        /// </returns>
        /// <exception cref="ArgumentNullException">Argument exception is null.</exception>
        public DatabaseException QueryFetching(Exception exception)
        {
            if (exception == null)
            {
                throw new ArgumentNullException("exception");
            }

            return new QueryException(exception);
        }
        #region IPrismExceptions Members


        /// <summary>
        /// The explicit interface members forward to the public methods, so both paths share the
        /// same null check and mapping.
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
