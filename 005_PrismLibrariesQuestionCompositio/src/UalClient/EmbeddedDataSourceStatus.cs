/*
 * State of an embedded data source compared with its serialized copy: in step, missing, older or
 * newer.
 */
namespace Prism.Libraries.QuestionComposition.UalClient
{
    public enum EmbeddedDataSourceStatus
    {
        Synchronized,
        DoesNotExist,
        ExistingIsOlderThanSerialized,
        ExistingIsNewerThanSerialized
    }
}
