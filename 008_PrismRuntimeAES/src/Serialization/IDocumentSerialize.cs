using System.Xml;

namespace Prism.Runtime.AES.Serialization
{
    /// <summary>
    /// Tells a plain save and load apart from a duplication.
    /// </summary>
    public enum SerializationMethod
    {
        SaveLoad,
        Duplicate,
        // Other names callers use; the writes and reads of a document's parts are a save or a load.
        Database = SaveLoad,
        NotSet = SaveLoad,
        IncludeType = SaveLoad,
        Copy = Duplicate,
        Normal = SaveLoad,
        Serialize = SaveLoad,
        Full = SaveLoad,
        Document = SaveLoad
    }

    public interface IDocumentSerialize 
	{
		/// <summary>
		/// The caller chooses whether command history is written.
		/// </summary>
		void Serialize(string ssid, bool shouldSerializeHistory, XmlTextWriter writer);
	}
}
