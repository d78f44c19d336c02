/*
 * Wraps exceptions in DatabaseException types. A connectivity WebException whose message says the
 * remote name could not be resolved becomes a NetworkException. Any other connectivity error
 * becomes a plain DatabaseException. Both kinds of query error become a QueryException. The
 * explicit interface members forward to the public methods, and null input throws
 * ArgumentNullException.
 */
using System;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;


namespace Prism.Libraries.QuestionComposition.Databases.AmazonCloudFront
{
	/// <summary>
	/// Summary description for CloudFrontExceptionProvider.
	/// </summary>
	public class CloudFrontExceptionProvider : IExceptionProvider
	{
		#region IExceptionProvider Members

		public DatabaseException Connectivity(Exception exception)
		{
			if (exception == null)
			{
				throw new ArgumentNullException("exception");
			}
			else if (exception is System.Net.WebException && exception.Message.ToLower().Contains("the remote name could not be resolved"))
			{
				return new NetworkException(exception);
			}

			return new DatabaseException(exception);
		}

		public DatabaseException QueryExecution(Exception exception)
		{
			if (exception == null)
			{
				throw new ArgumentNullException("exception");
			}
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
