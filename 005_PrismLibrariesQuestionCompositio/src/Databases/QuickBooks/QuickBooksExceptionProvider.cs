/*
 * Converts exceptions from the QuickBooks SQL connection into the library's DatabaseException
 * types. The explicit IExceptionProvider members accept any Exception. They forward a SqlException
 * to the typed public overloads and wrap anything else as a plain DatabaseException. Connectivity
 * picks a subclass from the number of the first SqlError, and both query paths return a
 * QueryException.
 */
using System;
using System.Data.SqlClient;
using Prism.Libraries.QuestionComposition.Databases.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases.QuickBooks
{
	internal class QuickBooksExceptionProvider : IExceptionProvider
	{
		#region Singleton

		private static QuickBooksExceptionProvider singleton;

		/// <summary>
		/// The static constructor creates the shared instance once, before Instance is first read.
		/// </summary>
		static QuickBooksExceptionProvider()
		{
			singleton = new QuickBooksExceptionProvider();
		}

		public static QuickBooksExceptionProvider Instance
		{
			get { return singleton; }
		}

		#endregion

		#region Handlers

		#region General

		/// <summary>
		/// Each handler below passes the original exception to its result type's constructor.
		/// Several share a type, so they differ only in which error numbers lead to them.
		/// </summary>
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

		#endregion

		#endregion

		public DatabaseException Connectivity(SqlException exception)
		{
			if (exception == null)
			{
				throw new ArgumentNullException("exception");
			}
			// With no SqlError to inspect there is no number to classify, so the result is the
			// generic DatabaseException.
			if (exception.Errors.Count == 0)
			{
				return UnexpectedError(exception);
			}

			// Only the first error decides the category, and later entries are ignored. Checks run
			// top to bottom, so number 4060 returns MissingDatabaseException before the server
			// test is reached.
			SqlError sqlError = exception.Errors[0];

			if (sqlError.Number == 1231)
			{
				return NetworkUnreachable(exception);
			}
			if (sqlError.Number == 10054)
			{
				return NetworkUnreachable(exception);
			}
			if (sqlError.Number == 4060)
			{
				return MissingDatabase(exception);
			}
			// This branch also matches on message text. If no earlier number matched, an error
			// with any other number still becomes MissingServerException when its message contains
			// that phrase.
			if (sqlError.Number == 17 || exception.Message.Contains("Error Locating Server"))
			{
				return MissingServer(exception);
			}
			if (sqlError.Number == 18452)
			{
				return AuthenticationFailed(exception);
			}
			if (sqlError.Number == 18456)
			{
				return WrongUsernameOrPassword(exception);
			}
			// The range is inclusive: 18457 through 18461 all give a plain DatabaseException,
			// while 18462 falls through to the default.
			if (sqlError.Number >= 18457 && sqlError.Number <= 18461)
			{
				return UnknownLoginFailure(exception);
			}

			return UnexpectedError(exception);
		}
		public DatabaseException QueryExecution(SqlException exception)
		{
			if (exception == null)
			{
				throw new ArgumentNullException("exception");
			}
			return new QueryException(exception);
		}
		public DatabaseException QueryFetching(SqlException exception)
		{
			if (exception == null)
			{
				throw new ArgumentNullException("exception");
			}
			return new QueryException(exception);
		}
		#region IExceptionProvider Members

		/// <summary>
		/// A null argument fails the is test and goes to UnexpectedError, instead of raising
		/// ArgumentNullException as the typed overloads do.
		/// </summary>
		DatabaseException IExceptionProvider.Connectivity(Exception exception)
		{
			if (exception is SqlException)
			{
				return Connectivity((SqlException)exception);
			}
			return UnexpectedError(exception);
		}
		DatabaseException IExceptionProvider.QueryExecution(Exception exception)
		{
			if (exception is SqlException)
			{
				return QueryExecution((SqlException)exception);
			}
			return UnexpectedError(exception);
		}
		DatabaseException IExceptionProvider.QueryFetching(Exception exception)
		{
			if (exception is SqlException)
			{
				return QueryFetching((SqlException)exception);
			}
			return UnexpectedError(exception);
		}

		#endregion
	}
}
