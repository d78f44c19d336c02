/*
 * Declares a read-only DataSourceDID string, the same type as a document's DID.
 */
namespace Prism.Runtime.AES.IntelliApp
{
    public interface IIntelliDataObject
    {
        string DataSourceDID { get; }
    }
}
