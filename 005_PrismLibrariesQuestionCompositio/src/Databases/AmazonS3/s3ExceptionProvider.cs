/*
 * Turns exceptions raised at three stages into the library's database exception types: connecting,
 * executing a query and fetching its results. A connection failure counts as a NetworkException
 * only when it is a WebException whose message contains "the remote name could not be resolved" in
 * any letter case. Any other connection failure becomes a DatabaseException, and both query stages
 * always give a QueryException.
 */
using System;
using System.Linq;
using System.Net;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases.AmazonS3
{
    public class S3ExceptionProvider : IExceptionProvider
    {
        #region IExceptionProvider Members

        public DatabaseException Connectivity(Exception exception)
        {
            if (exception == null) throw new ArgumentNullException("exception");

            if (exception is WebException && exception.Message.ToLower().Contains("the remote name could not be resolved"))
                return new NetworkException(exception);

            return new DatabaseException(exception);
        }

        public DatabaseException QueryExecution(Exception exception)
        {
            if (exception == null) throw new ArgumentNullException("exception");
            return new QueryException(exception);
        }

        public DatabaseException QueryFetching(Exception exception)
        {
            if (exception == null) throw new ArgumentNullException("exception");
            return new QueryException(exception);

        }

        #endregion


        /// <summary>
        /// The explicit interface members forward to the public methods, so both call paths share
        /// one mapping, including the ArgumentNullException on null input.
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
    }
}
