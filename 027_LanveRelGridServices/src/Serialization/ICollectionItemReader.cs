#region Using directives

#region .NET Framework 4

using System.Xml;

#endregion

#endregion

namespace LanveRel.GridServices.Serialization
{
    public interface ICollectionItemReader
    {
        string ELEMENT_TAG { get;}
        // assumes the reader has read the element and is positioned on the element node
		object ReadElement( XmlTextReader reader );
		/// <summary>
		/// The tag overload passes extra context through to the item reader.
		/// </summary>
		object ReadElement( XmlTextReader reader, object tag );
    }
}
