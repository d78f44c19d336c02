/*
 * Maps exceptions raised while connecting to or querying SQL Server onto the library's
 * DatabaseException types. Connectivity looks only at the first SqlError. It picks a network,
 * missing database, missing server, authentication or generic exception from that error's number,
 * and for the server case also from the message text. Query execution and fetching failures each
 * become a QueryException. The explicit IExceptionProvider methods accept any Exception:
 * SqlException instances go to the typed overloads and everything else becomes a generic
 * DatabaseException.
 */
namespace Prism.Libraries.QuestionComposition.Databases.QuickBase {
	using System;
	using System.Data.SqlClient;
	using Prism.Libraries.QuestionComposition.Databases.Exceptions;

	internal class QuickBaseExceptionProvider : IExceptionProvider {

		#region Singleton

		/// <summary>
		/// Created once by the static constructor; Instance always returns this same object.
		/// </summary>
		private static QuickBaseExceptionProvider singleton;

		static QuickBaseExceptionProvider() { QuickBaseExceptionProvider.singleton = new QuickBaseExceptionProvider(); }
		/// <summary>Singleton static instance. Access point to the current single instance.</summary>
		public static QuickBaseExceptionProvider Instance { get { return QuickBaseExceptionProvider.singleton; } }

		#endregion

		#region Common Exception instantiators

		/// <summary>
		/// Each helper wraps the original exception unchanged. AuthenticationFailed and
		/// WrongUsernameOrPassword both yield AuthenticationException, and UnknownLoginFailure
		/// yields the base type, so callers can't tell those cases apart by type.
		/// </summary>
		private DatabaseException UnexpectedError(Exception exception) { return new DatabaseException(exception); }

		private AuthenticationException AuthenticationFailed(Exception exception) { return new AuthenticationException(exception); }
		private AuthenticationException WrongUsernameOrPassword(Exception exception) { return new AuthenticationException(exception); }

		private NetworkException NetworkUnreachable(Exception exception) { return new NetworkException(exception); }

		private MissingDatabaseException MissingDatabase(Exception exception) { return new MissingDatabaseException(exception); }
		private MissingServerException MissingServer(Exception exception) { return new MissingServerException(exception); }

		private DatabaseException UnknownLoginFailure(Exception exception) { return new DatabaseException(exception); }

		#endregion

		/// <summary>
		/// The checks run top to bottom and the first match wins. For example, number 18459 falls
		/// in the 18457 to 18461 range and becomes the generic login-failure DatabaseException, and
		/// any number not listed also ends as a generic DatabaseException.
		/// </summary>
		public DatabaseException Connectivity(SqlException exception) {
			if (exception == null)
				throw new ArgumentNullException("exception");

			if (exception.Errors.Count == 0)
				return UnexpectedError(exception);

			// Later errors in the collection are ignored, even if one of them would match a more
			// specific case.
			SqlError error = exception.Errors[0];

			// Security SQL Server
			if (error.Number == 1231)
				return NetworkUnreachable(exception);

			// Security SQL Azure
			if (error.Number == 10054)
				return NetworkUnreachable(exception);

			// Security SQL Server - SQL Azure
			if (error.Number == 4060)
				return MissingDatabase(exception);

			// Hostname not found (Also connected to the generic Exceptions Server not found or not accessible.)
			// ref. http://msdn.microsoft.com/en-us/library/cc645603.aspx#C
			if (error.Number == 17 || exception.Message.Contains("Error Locating Server"))
				return MissingServer(exception);

			// Security SQL Server
			if (error.Number == 18452)
				return AuthenticationFailed(exception);

			// Security SQL Server
			if (error.Number == 18456)
				return WrongUsernameOrPassword(exception);

			// Security SQL Server - SQL Azure
			if (error.Number >= 18457 && error.Number <= 18461)
				return UnknownLoginFailure(exception);

			return UnexpectedError(exception);
		}

		public DatabaseException QueryExecution(SqlException exception) {
			if (exception == null)
				throw new ArgumentNullException("exception");

			return new QueryException(exception);
		}

		public DatabaseException QueryFetching(SqlException exception) {
			if (exception == null)
				throw new ArgumentNullException("exception");

			return new QueryException(exception);
		}

		#region IQueryExceptionProvider Implementation

		/// <summary>
		/// A null argument fails the type test, so it goes to UnexpectedError instead of raising
		/// ArgumentNullException as the typed overloads do.
		/// </summary>
		DatabaseException IExceptionProvider.Connectivity(Exception exception) {
			if (exception is System.Data.SqlClient.SqlException)
				return this.Connectivity((System.Data.SqlClient.SqlException)exception);
			else
				return UnexpectedError(exception);
		}

		DatabaseException IExceptionProvider.QueryExecution(Exception exception) {
			if (exception is System.Data.SqlClient.SqlException)
				return this.QueryExecution((System.Data.SqlClient.SqlException)exception);
			else
				return UnexpectedError(exception);
		}

		DatabaseException IExceptionProvider.QueryFetching(Exception exception) {
			if (exception is System.Data.SqlClient.SqlException)
				return this.QueryFetching((System.Data.SqlClient.SqlException)exception);
			else
				return UnexpectedError(exception);
		}
		#endregion
	}
}
