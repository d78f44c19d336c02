/*
 * Turns SqlClient exceptions into the library's DatabaseException types through one shared
 * instance created by the static constructor. Connectivity decides by the Number of the first
 * SqlError, and for the missing-server case also by the message text. It picks a network,
 * missing-database, missing-server, authentication or generic exception. QueryExecution and
 * QueryFetching wrap each SqlException as a QueryException. The explicit IExceptionProvider
 * methods accept any Exception, pass a SqlException on to these typed methods, and wrap anything
 * else as a generic DatabaseException.
 */
using System;
using System.Data.SqlClient;

using Prism.Libraries.QuestionComposition.Databases.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases.SqlServer
{
	internal class SqlServerExceptionProvider : IExceptionProvider
	{
		private static SqlServerExceptionProvider singleton;
		
		/// <summary>
		/// The static constructor runs once before the first use of the class, so Instance is never
		/// null.
		/// </summary>
		static SqlServerExceptionProvider()
		{
			singleton = new SqlServerExceptionProvider();
		}

		public static SqlServerExceptionProvider Instance
		{
			get { return singleton; }
		}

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

		public DatabaseException Connectivity(SqlException exception)
		{
			if(exception == null)
				throw new ArgumentNullException("exception");

			// An exception with no errors has no number to test, so it falls back to the generic
			// error.
			if(exception.Errors.Count == 0)
				return this.UnexpectedError(exception);
			
			// Only the first error decides the mapping; any later entries in Errors are ignored.
			SqlError error = exception.Errors[0];

			// no network
			if(error.Number == 1231)
				return this.NetworkUnreachable(exception);

			// The checks run in order and the first match returns: Number 4060 gives
			// MissingDatabaseException, while 18458 falls inside the 18457–18461 range and gives a
			// plain DatabaseException.
			if(error.Number == 10054)
				return this.NetworkUnreachable(exception);

			// database not found
			if(error.Number == 4060)
				return this.MissingDatabase(exception);

			// server not found
			if(error.Number == 17 || exception.Message.Contains("Error Locating Server"))
				return this.MissingServer(exception);

			// server access forbidden
			if(error.Number == 18452)
				return this.AuthenticationFailed(exception);

			// wrong username or password
			if(error.Number == 18456)
				return this.WrongUsernameOrPassword(exception);

			// other login failures
			if(error.Number >= 18457 && error.Number <= 18461)
				return this.UnknownLoginFailure(exception);

			// unexpected error
			return this.UnexpectedError(exception);
		}

		public DatabaseException QueryExecution(SqlException exception)
		{
			if(exception == null)
				throw new ArgumentNullException("exception");

			// Every SqlException becomes a QueryException here, whatever its error number.
			return new QueryException(exception);
		}

		public DatabaseException QueryFetching(SqlException exception)
		{
			if(exception == null)
				throw new ArgumentNullException("exception");

			return new QueryException(exception);
		}

		DatabaseException IExceptionProvider.Connectivity(Exception exception)
		{
			// A null argument fails the is test and reaches UnexpectedError, so the explicit
			// interface path never throws the typed method's ArgumentNullException.
			if(exception is SqlException)
				return this.Connectivity(exception as SqlException);

			return this.UnexpectedError(exception);
		}

		DatabaseException IExceptionProvider.QueryExecution(Exception exception)
		{
			if(exception is SqlException)
				return this.QueryExecution(exception as SqlException);

			return this.UnexpectedError(exception);
		}

		DatabaseException IExceptionProvider.QueryFetching(Exception exception)
		{
			if(exception is SqlException)
				return this.QueryFetching(exception as SqlException);

			return this.UnexpectedError(exception);
		}		
	}
}
