/*
 * Turns failures from the spreadsheet service into the library's DatabaseException types by
 * matching lowercase substrings of the message. The public QueryExecution and QueryFetching always
 * wrap the error in a QueryException. The explicit IExceptionProvider implementations all route to
 * Connectivity, so callers using the interface get message-based classification even for query
 * errors.
 */
using Prism.Libraries.QuestionComposition.Databases.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases.Google.Spreadsheets
{
    public class GSpreadsheetExceptionProvider : IExceptionProvider
    {
        public DatabaseException Connectivity(System.Exception exception)
        {
            if (exception == null)
                throw new System.ArgumentNullException("exception");
            // Lowercasing makes the substring checks case-insensitive. For example, "Request
            // failed" with an inner message containing "could not be resolved" yields a
            // NetworkException built from the inner exception.
            string errorString = exception.Message.ToLower();
            
            // Check for a network error first
            if (errorString.Contains("request failed") && exception.InnerException != null)
                if ((exception.InnerException.Message.ToLower()).Contains("not be resolved"))
                    return new NetworkException(exception.InnerException);
            
            if (errorString.Contains("invalid credentials"))
                return new AuthenticationException(exception);
            
            // For parse failures, the inner exception is wrapped rather than the outer one.
            if (errorString.Contains("parsing failed..."))
                return new DatabaseException(exception.InnerException);

            // Anything unmatched falls back to a plain DatabaseException. Connectivity never
            // returns null, so callers' null fallbacks are not reached with this provider.
            return new DatabaseException(exception);
        }

        public DatabaseException QueryExecution(System.Exception exception)
        {
            if (exception == null)
                throw new System.ArgumentNullException("exception");
            return new QueryException(exception);
        }

        public DatabaseException QueryFetching(System.Exception exception)
        {
            if (exception == null)
                throw new System.ArgumentNullException("exception");
            return new QueryException(exception);
        }

        DatabaseException IExceptionProvider.Connectivity(System.Exception exception)
        {
            return Connectivity(exception);
        }

        DatabaseException IExceptionProvider.QueryExecution(System.Exception exception)
        {
            return Connectivity(exception);
        }

        DatabaseException IExceptionProvider.QueryFetching(System.Exception exception)
        {
            return Connectivity(exception);
        }
    }
}
