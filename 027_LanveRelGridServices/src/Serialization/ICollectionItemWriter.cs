/*
 * Writes one collection item to an XmlTextWriter, optionally with a tag, and tracks a settable
 * current index.
 */
#region Using directives

#region .NET Framework 4

using System.Xml;

#endregion

#endregion

namespace LanveRel.GridServices.Serialization
{
    public interface ICollectionItemWriter
    {
		void Serialize( object item, XmlTextWriter xtw );
		void Serialize( object item, XmlTextWriter xtw,  object tag );

        int CurrentIndex {get;set;}
    }
}
