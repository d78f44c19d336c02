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
        // Other names callers use.
        Components = 2,
        Database = 3,
        NotSet = 4,
        IncludeType = 5,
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
