using System.Collections.Generic;
using System.Collections;

namespace LanveRel.Repository.Interfaces
{
	/// <summary>
	/// Contains an indexer-based collection of IProperties.
	/// </summary>
	public interface IPropertyDictionary : IEnumerable<IProperty>
	{
		/// <summary>
		/// Adds a new property to this properties dictionary,
		/// using the input property name and value.
		/// </summary>
		/// <param name="propertyName">The name of the property.</param>
		/// <param name="propertyValue">The value of the property.</param>
		/// <returns>The newly added property.</returns>
		IProperty AddNew(string propertyName, string propertyValue);


		/// <summary>
		/// Removes all properties from this dictionary.
		/// </summary>
		void Clear();


		/// <summary>
		/// Removes the specified property from this dictionary.
		/// </summary>
		/// <param name="property">The property to remove, cannot be null.</param>
		void Remove(IProperty property);
		

		/// <summary>
		/// Removes from this dictionary the specified property name.
		/// </summary>
		/// <param name="propertyName">The name of the property to remove.</param>
		void Remove(string propertyName);
		
		
		/// <summary>
		/// Indicates whether this dictionary has property specified by input parameter.
		/// </summary>
		/// <param name="property">The property to search for, cannot be null.</param>
		/// <returns>True if the property is found, false otherwise.</returns>
		bool Contains(IProperty property);


		/// <summary>
		/// Indicates whether this dictionary has property specified by input param.
		/// </summary>
		/// <param name="propertyName">The name of the property to search for, cannot be null.</param>
		/// <returns>True if a property with the input name is found, false otherwise.</returns>
		bool Contains(string propertyName);
	

		/// <summary>
		/// The number of properties in this dictionary
		/// </summary>
		int Count {get;}

		/// <summary>
		/// Allows access to properties in this dictionary by name
		/// </summary>
		IProperty this[string propertyName] {get;}

	}//end IPropertyDictionary interface
}//end LanveRel.Repository.Interfaces namespace
