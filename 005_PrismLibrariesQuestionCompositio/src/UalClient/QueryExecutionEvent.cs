/*
 * Handler signature for query execution events, which takes only the event arguments.
 */
namespace Prism.Libraries.QuestionComposition.UalClient
{
    public delegate void QueryExecutionEvent(QueryExecutionEventArgs e);
}
