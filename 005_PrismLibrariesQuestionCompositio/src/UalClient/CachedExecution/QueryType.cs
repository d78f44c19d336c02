/*
 * Whether a query runs against a remote source or an embedded one.
 */
namespace Prism.Libraries.QuestionComposition.UalClient.CachedExecution
{
    public enum QueryType
    {
        Remote,
        Embedded
    }
}
