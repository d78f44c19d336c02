/*
 * Declares the handler type for query events, given the database and the event arguments.
 */
namespace Prism.Libraries.QuestionComposition.Databases
{
    public delegate void QueryEventHandler(IAnalyticDatabase database, QueryEventArgs e);
}
