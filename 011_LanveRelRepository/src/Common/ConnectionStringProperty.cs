using Prism.Runtime.Common.Collections;

namespace LanveRel.Repository.Common
{
	/// <summary>
	/// 	<para>
	/// 		Instances of this class is returned by an instance of the ConnectionStringPropertyDictionary 
	/// 		class.
	/// 	</para>
	/// 	<para>
	///  	Use these instances to access one individual property defined in the connection string.
	/// 	</para>
	/// </summary>
	public sealed class ConnectionStringProperty : IDictionaryElement {

		private string propertyName;
		private string propertyValue;

		/// <summary>
		/// Constructs the ConnectionStringProperty instance.
		/// </summary>
		/// <param name="propertyName">Used to initialize the Name property.</param>
		/// <param name="propertyValue">Used to initialize the Value property.</param>
		internal ConnectionStringProperty(string propertyName, string propertyValue) {
			// The name is stored as given; the dictionary constructor trims it before passing it
			// in.
			this.propertyName = propertyName;
			this.propertyValue = propertyValue;
		}

		/// <summary>
		/// Gets name of the connection string property.
		/// </summary>
		public string Name {
			get { return propertyName; }
		}

		/// <summary>
		/// Gets value specified as the connection string property.
		/// </summary>
		public string Value {
			get { return propertyValue; }
		}

		/// <summary>
		/// The dictionary looks properties up by this key, so lookups go by property name.
		/// </summary>
		object IDictionaryElement.Key {
			get { return Name; }
		}

	}
}
