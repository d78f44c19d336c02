using LanveRel.Repository.Interfaces;
using Prism.Runtime.Common.Collections;

namespace LanveRel.Repository.Common {
	/// <summary>
	/// Represents a named property of a file or folder in the repository.
	/// </summary>
	public class Property : IProperty {
		/// <summary>
		/// <i>Constructor</i> for <see cref="Property"/>
		/// </summary>
		/// <param name="name">The name of the property.</param>
		/// <param name="value">The value of the property.</param>
		public Property(string name, string value) {
			// Name is the dictionary key; renaming a property already in a dictionary does not
			// rekey it.
			this.name = name; this.value = value;
		}
		private string name = "";
		private string value = "";

		/// <summary>
		/// Get / Set: Name.
		/// </summary>
		public string Name {
			get { return name; }
			set { name = value; }
		}
		/// <summary>
		/// Get / Set: Value.
		/// </summary>
		public string Value{
			get { return value;}
			set { this.value = value;}
		}

		object IDictionaryElement.Key {
			get { return Name; }
		}
	}
}
