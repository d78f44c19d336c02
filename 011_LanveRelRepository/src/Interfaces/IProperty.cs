using Prism.Runtime.Common.Collections;

namespace LanveRel.Repository.Interfaces
{
	/// <summary>
	/// A named property with a string value.
	/// </summary>
	public interface IProperty: IDictionaryElement
	{
		/// <summary>
		/// The name of this property
		/// </summary>
		string Name{get;}
		
		
		/// <summary>
		/// The value of this property.
		/// </summary>
		string Value{get;}
	}
}
