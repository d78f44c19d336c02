/*
 * An item reader that also reports a read-only Order number.
 */
#region Using directives

#region .NET Framework 4


#endregion

#endregion

namespace LanveRel.GridServices.Serialization
{
    public interface IOrderedCollectionItemReader : ICollectionItemReader
    {
		int Order {get;}
	}
}
