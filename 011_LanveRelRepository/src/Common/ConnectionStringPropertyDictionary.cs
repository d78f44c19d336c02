using System;
using System.Collections;
using System.Text.RegularExpressions;
using Prism.Runtime.Common.Collections;

namespace LanveRel.Repository.Common {

	/// <summary>
	/// 	<para>
	/// 		Represents database connection string for database log, containing the connection string properties 
	///			defined in the supplied connection string.
	/// 	</para>
	/// 	<para>
	///  	Use this class when accessing individual connection string properties.
	/// 	</para>	
	/// </summary>
	public sealed class ConnectionStringPropertyDictionary : Prism.Runtime.Common.Collections.DictionaryBase {

		#region Constructor and private methods.

		private const string CONNECTION_STRING_PROPERTY_SEPARATOR = ";";

		/// <summary>
		/// Each match is one "name=value;" section; the name may not contain ';' or '=',
		/// and the value may not contain ';' but may contain '='.
		/// </summary>
		private const string CONNECTION_STRING_PATTERN=@"(?<Section>(?<PropertyName>(([^;=])*))[=](?<PropertyValue>([^;])*)[;])";

		/// <summary>
		/// Initializes a new instance of the ConnectionStringPropertyDictionary class.
		/// </summary>
		/// <param name="connectionString">Used to initialize the connection string properties wrapped by this class.</param>
		/// <exception cref="System.ArgumentException">Thrown if connectionString is null or empty.</exception>
		public ConnectionStringPropertyDictionary(string connectionString) {
			// A whitespace-only string is rejected here, so the later empty check never fails.
			if(connectionString == null || connectionString.Trim()=="") {
				throw new ArgumentException("Argument 'connectionString' cannot be null or empty.");
			}

			list = new ArrayList();
			hashtable = new Hashtable();
			string connectionStringToParse = connectionString;
			if(connectionStringToParse!="") {
				// The pattern needs a trailing ';' on every section, so one is appended; without
				// it the last property would be lost.
				if(!connectionStringToParse.EndsWith(CONNECTION_STRING_PROPERTY_SEPARATOR)) {
					connectionStringToParse+=CONNECTION_STRING_PROPERTY_SEPARATOR;
				}
				MatchCollection m = Regex.Matches(connectionStringToParse,CONNECTION_STRING_PATTERN);

				for(int i=0;i<m.Count;i++) {
					Match match = m[i];
					Group section = match.Groups["Section"];
					// Names and values are trimmed, so "Data Source = x ;" yields the name "Data
					// Source" and the value "x".
					string propertyName = match.Groups["PropertyName"].Value.Trim();
					string propertyValue = match.Groups["PropertyValue"].Value.Trim();
				
					ConnectionStringProperty property = new ConnectionStringProperty(propertyName,propertyValue);
					// How a repeated property name is handled is left to BAdd.
					Add(property);
				}
			}
		}

		private void Add(ConnectionStringProperty property) {
			BAdd(property);
		}
		#endregion

		#region Public interface: Seraching, indexing, etc.
		
		/// <summary>
		/// Use this method to obtain the index of the supplied connection string property.
		/// </summary>
		/// <param name="property">The connection string property whose index you wish to obtain.</param>
		/// <returns>index of the supplied connection string property</returns>
		public int IndexOf(ConnectionStringProperty property) {
			return BIndexOf(property);
		}
		/// <summary>
		/// Use this method to obtain the index of a connection string property with the supplied <b>propertyName</b>.
		/// </summary>
		/// <param name="propertyName">The connection string property name) whose index you wish to obtain.</param>
		/// <returns>index of the connection string property with the supplied <b>propertyName</b></returns>
		public int IndexOf(string propertyName) {
			return BIndexOfKey(propertyName);
		}
		/// <summary>
		/// Use this method to determine whether the supplied connection string property exists in this package.
		/// </summary>
		/// <param name="property">The connection string property you wish to determine exist in this dictionary.</param>
		/// <returns>a value indicating whether the supplied connection string property exists in this dictionary</returns>
		public bool Contains(ConnectionStringProperty property){
			return BContains(property);
		}
		/// <summary>
		/// Use this method to determine whether a connection string ptoperty with the supplied is contained in this package.
		/// </summary>
		/// <param name="propertyName">The connection string property name to determine existence for.</param>
		/// <returns>a value indicating whether a connection string property with the supplied is contained in this packages</returns>
		public bool Contains(string propertyName){
			return BContainsKey(propertyName);
		}
		/// <summary>
		/// 	<para>
		/// 	Returns the ConnectionStringProperty specified by index.
		/// 	</para>
		/// </summary>
		public ConnectionStringProperty this[int index] {
			get {
				return (BGetElementAt(index) as ConnectionStringProperty);
			}
		}
		/// <summary>
		/// 	<para>
		/// 	Returns the ConnectionStringProperty specified by property name.
		/// 	</para>
		/// 	<para>
		/// 	If the supplied propertyName does not exist in this dictionary, a value of null will be 
		/// 	returned.
		/// 	</para>
		/// </summary>
		public ConnectionStringProperty this[string propertyName] {
			get {
				// Returns null when no property has that name.
				return (BGetElementByKey(propertyName) as ConnectionStringProperty);
			}
		}
		#endregion
	}
}
