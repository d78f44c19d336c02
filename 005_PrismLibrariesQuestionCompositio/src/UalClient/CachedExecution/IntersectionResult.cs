/*
 * Outcome of intersecting cached results: failed, empty, or succeeded.
 */
namespace Prism.Libraries.QuestionComposition.UalClient.CachedExecution
{
    public enum IntersectionResult
    {
        Failed,
        EmptyResult,
        Succedded
    }
}
