/*
 * An item writer that also takes an explicit order when serializing, with or without a tag, and
 * exposes Order.
 */
#region Using directives

#region .NET Framework 4

using System.Xml;

#endregion

#endregion

namespace LanveRel.GridServices.Serialization
{
    public interface IOrderedCollectionItemWriter : ICollectionItemWriter
    {
		void Serialize( object item, XmlTextWriter xtw, int order );
        void Serialize(object item, XmlTextWriter xtw, int order, object tag);
		int Order {get;}
    }
}
