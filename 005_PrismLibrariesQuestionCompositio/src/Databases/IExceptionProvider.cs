/*
 * Wraps a raw exception as a DatabaseException for each failure stage: connecting, running a
 * query, or fetching its results.
 */
using Prism.Libraries.QuestionComposition.Databases.Exceptions;

namespace Prism.Libraries.QuestionComposition.Databases {
    public interface IExceptionProvider {
        DatabaseException Connectivity(System.Exception exception);
        DatabaseException QueryExecution(System.Exception exception);
        DatabaseException QueryFetching(System.Exception exception);
    }
}
