using System.Xml;

namespace Prism.Runtime.AES.Serialization
{
    /// <summary>
    /// Tells a plain save and load apart from a duplication.
    /// </summary>
    public enum SerializationMethod
    {
        SaveLoad,
        Duplicate
    }

    public interface IDocumentSerialize 
	{
		/// <summary>
		/// The caller chooses whether command history is written.
		/// </summary>
		void Serialize(string ssid, bool shouldSerializeHistory, XmlTextWriter writer);
	}
}
