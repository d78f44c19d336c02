/*
 * Response to row errors while storing: skip them, retry, or cancel.
 */
namespace Prism.Libraries.QuestionComposition.UalClient.Storage.TemporaryStorage
{
    public enum StoreQueryErrorBehaviour
    {
        Skip,
        Retry,
        Cancel,
    }
}
