/*
 * Holds three string key names for serialization info and a document's DID and title.
 */
namespace Prism.Runtime.AES.Serialization
{
    public class SerializationConstants
    {
        public const string SERIALIZATION_INFO = "SERIALIZATION_INFO";
        public const string DOCUMENT_DID = "DOCUMENT_DID";
        public const string DOCUMENT_TITLE = "DOCUMENT_TITLE";
    }
}
