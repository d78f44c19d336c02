/*
 * Maps exceptions raised by the Devart Oracle provider into the library's DatabaseException
 * family, split by phase: connecting, executing a query and fetching results. The explicit
 * IExceptionProvider members accept any exception and forward OracleException instances to the
 * typed public methods; any other exception becomes a plain DatabaseException. For connectivity,
 * the code of the first entry in Errors, when there is one, selects the subtype. Execution and
 * fetching yield QueryException for any non-null input. The static constructor builds one shared
 * instance, which Instance returns.
 */
namespace Prism.Libraries.QuestionComposition.Databases.Oracle
{
	#region Using Directives

	using System;
    using Exceptions;
    using Devart.Data.Oracle;

	#endregion

	internal class OracleExceptionProvider : IExceptionProvider
	{
		/// <summary>
		/// Assigned once by the static constructor and returned by Instance; the type has no other
		/// fields.
		/// </summary>
		private static OracleExceptionProvider singleton;

		/// <summary>
		/// Each private helper below only wraps the exception. Several share a result type:
		/// AuthenticationFailed and WrongUsernameOrPassword both give AuthenticationException, and
		/// UnknownLoginFailure gives a plain DatabaseException, so callers cannot tell those cases
		/// apart by type.
		/// </summary>
		private DatabaseException UnexpectedError(System.Exception exception)
		{
			return new DatabaseException(exception);
		}

		private AuthenticationException AuthenticationFailed(System.Exception exception)
		{
			return new AuthenticationException(exception);
		}

		private AuthenticationException WrongUsernameOrPassword(System.Exception exception)
		{
			return new AuthenticationException(exception);
		}

		private NetworkException NetworkUnreachable(System.Exception exception)
		{
			return new NetworkException(exception);
		}

		private MissingDatabaseException MissingDatabase(System.Exception exception)
		{
			return new MissingDatabaseException(exception);
		}

		private MissingServerException MissingServer(System.Exception exception)
		{
			return new MissingServerException(exception);
		}

        private DatabaseException UnknownLoginFailure(System.Exception exception)
		{
            return new DatabaseException(exception);
		}       

		static OracleExceptionProvider()
		{
			singleton = new OracleExceptionProvider();
		}

		public static OracleExceptionProvider Instance
		{
			get
			{
				return singleton;
			}
		}

		public DatabaseException Connectivity(OracleException exception)
		{
			if (exception == null)
			{
				throw new System.ArgumentNullException("exception");
			}

			// The top-level code is the fallback when Errors is null or empty.
			int errorCode = exception.Code;
            string errorMessage = exception.Message;
		

			if (exception.Errors != null && exception.Errors.Count > 0)
			{
				// When provider errors are listed, the first one decides the mapping. For example,
				// Errors[0].Code 1017 yields AuthenticationException whatever exception.Code
				// holds.
				errorCode = exception.Errors[0].Code;
				errorMessage = exception.Errors[0].Message;
			}

			// Codes not listed here are wrapped as an unexpected error.
			if (errorCode == 1231)
			{
				return NetworkUnreachable(exception);
			}
			else if (errorCode == 4060)
			{
				return MissingDatabase(exception);
			}
			else if (errorCode == 17)
			{
				return MissingServer(exception);
			}
			else if (errorCode == 1017)
			{
				return AuthenticationFailed(exception);
			}
			else if (errorCode == 18456)
			{
				return WrongUsernameOrPassword(exception);
			}
			else if (errorCode >= 18457 && errorCode <= 18461)
			{
				return UnknownLoginFailure(exception);
			}
			return UnexpectedError(exception);
		}

		public DatabaseException QueryExecution(OracleException exception)
		{
			if (exception == null)
			{
				throw new System.ArgumentNullException("exception");
			}

			return new QueryException(exception);
		}

		public DatabaseException QueryFetching(OracleException exception)
		{
			if (exception == null)
			{
				throw new System.ArgumentNullException("exception");
			}

			return new QueryException(exception);
		}

		/// <summary>
		/// A null argument fails the type test and reaches UnexpectedError, so this path wraps null
		/// instead of throwing ArgumentNullException as the typed overloads do.
		/// </summary>
		DatabaseException IExceptionProvider.Connectivity(System.Exception exception)
		{
            if (exception is OracleException)
				return Connectivity((OracleException)exception);

			return UnexpectedError(exception);
		}

		DatabaseException IExceptionProvider.QueryExecution(System.Exception exception)
		{
            if (exception is OracleException)
				return QueryExecution((OracleException)exception);

			return UnexpectedError(exception);
		}

		DatabaseException IExceptionProvider.QueryFetching(System.Exception exception)
		{
            if (exception is OracleException)
				return QueryFetching((OracleException)exception);

			return UnexpectedError(exception);
		}
	}
}
