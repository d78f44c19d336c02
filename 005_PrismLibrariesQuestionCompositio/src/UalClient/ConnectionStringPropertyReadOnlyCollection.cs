/*
 * Turns connection-string text into a case-insensitive collection of uppercased name/value
 * properties, and turns the collection back into text, caching that text until the contents
 * change. The string constructor parses the input with a regular expression and keeps the original
 * text as the cache. Add and Clear drop the cache, and ToString rebuilds it as NAME=VALUE; pairs.
 * The static helpers parse a string, add or filter out User and Password entries, and return the
 * rebuilt text.
 */
using System;
using System.Collections;
using System.Text;
using System.Text.RegularExpressions;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.UalClient
{
	public sealed class ConnectionStringPropertyReadOnlyCollection : Prism.Runtime.Common.Collections.DictionaryBase
	{
		const string CONNECTION_STRING_PROPERTY_SEPARATOR = ";";
		/// <summary>
		/// A section is name=value followed by ';'. The name cannot hold ';' or '=', the value
		/// cannot hold ';'.
		/// </summary>
		const string CONNECTION_STRING_PATTERN = "(?<Section>(?<PropertyName>(([^;=])*))[=](?<PropertyValue>([^;])*)[;])";

		/// <summary>
		/// Cached text, holding either the original input after string parsing or the last ToString
		/// result; null means the text must be rebuilt from the properties.
		/// </summary>
		string connectionString = null;

		#region Constructors

		internal ConnectionStringPropertyReadOnlyCollection()
		{
			hashtable = new System.Collections.Hashtable();
			list = new System.Collections.ArrayList();
			caseSensitive = false;
			connectionString = null;
		}

		public ConnectionStringPropertyReadOnlyCollection(string connectionString) : this()
		{
			if (connectionString == null) { throw new ArgumentNullException("connectionString"); }

			//Make sure that the connection string ends with ";"

			string s = connectionString;
			if (!s.Equals(""))
			{
				// The pattern needs every section to end in ';', so 'A=1;B=2' becomes 'A=1;B=2;'
				// to let the last pair match; a section with no '=' matches nothing and is
				// skipped.
				if (!s.EndsWith(";")) { s += ";"; }

				Regex re = new Regex(CONNECTION_STRING_PATTERN);
				MatchCollection matches = re.Matches(s);

				foreach (Match match in matches)
				{
					Group section = match.Groups["Section"];
					// Both parts are uppercased and trimmed, so ' Data Source = srv ' becomes
					// 'DATA SOURCE' and 'SRV'; when a name repeats, the first value is kept.
					string propertyName = match.Groups["PropertyName"].Value.ToUpper().Trim();
					string propertyValue = match.Groups["PropertyValue"].Value.ToUpper().Trim();

					//Guard against duplicate entries
					if (!Contains(propertyName))
					{
						Add(new ConnectionStringProperty(propertyName, propertyValue));
					}
				}
			}
			// This is set after the loop because each Add clears the cache. As a result, ToString
			// returns the input exactly as given rather than the uppercased form. An empty input
			// keeps '' and has no properties.
			this.connectionString = connectionString;
		}

		public ConnectionStringPropertyReadOnlyCollection(string[] propertyNames, string[] propertyValues) : this()
		{
			if (propertyNames == null) { throw new ArgumentNullException("propertyNames"); }
			if (propertyValues == null) { throw new ArgumentNullException("propertyValues"); }
			if (propertyNames.Length != propertyValues.Length) { throw new ArgumentException("Arguments 'propertyNames' and 'propertyValues' must contain the same number of elements."); }

			for (int i = 0; i < propertyNames.Length; i++)
			{
				// A null value becomes an empty string and a null name throws; names and values
				// are stored as given, without uppercasing.
				string name, value = string.Empty;

				if (propertyNames[i] == null)
				{
					throw new ArgumentException("Argument 'propertyNames' must not contain null elements.");
				}
				name = propertyNames[i];
				if (propertyValues[i] != null)
				{
					value = propertyValues[i];
				}
				Add(new ConnectionStringProperty(name, value));
			}
		}

		#endregion

		#region Operational Methods

		public void Add(ConnectionStringProperty property)
		{
			// Either branch clears the cache, so the next ToString reflects the change.
			if (Contains(property))
			{
				// Uprades the value of the property
				BSetElementByKey(property.Name, property);
			}
			else
			{
				BAdd(property);
			}
			connectionString = null;
		}

		internal void Clear()
		{
			BClear();
			connectionString = null;
		}

		public int IndexOf(ConnectionStringProperty property)
		{
			return BIndexOf(property);
		}

		public bool Contains(ConnectionStringProperty property)
		{
			return BContains(property);
		}

		public bool Contains(string propertyName)
		{
			return BContainsKey(propertyName);
		}

		/// <summary>
		/// The rebuilt form ends every pair with ';', so A=1 and B=2 give 'A=1;B=2;'.
		/// </summary>
		public override string ToString()
		{
			if (this.connectionString != null) { return this.connectionString; }
			StringBuilder sb = new StringBuilder();

			for (int i = 0; i < Count; i++)
			{
				ConnectionStringProperty p = this[i];
				sb.Append(p.Name + "=" + p.Value + ";");
			}

			connectionString = sb.ToString();
			return connectionString;
		}

		#endregion

		#region Properties

		public ConnectionStringProperty this[int index]
		{
			get
			{
				return BGetElementAt(index) as ConnectionStringProperty;
			}
		}

		public ConnectionStringProperty this[string name]
		{
			get
			{
				return BGetElementByKey(name) as ConnectionStringProperty;
			}
		}

		#endregion

		// Takes a connection string without a user & password, and appends a User and
		// Password setting so they can be used in the DB connection.
		public static string GetFullString(string securedString, string user, string password)
		{
			if (securedString == null) { Exceptions.NullReference("securedString"); }
			if (user == null) { Exceptions.NullReference("user"); }
			if (password == null) { Exceptions.NullReference("password"); }
			ConnectionStringPropertyReadOnlyCollection fullPropertyCollection =
				new ConnectionStringPropertyReadOnlyCollection(securedString);

			// The user and password are added only when both are non-empty, and adding them drops
			// the cached input so the result is rebuilt from the uppercased parsed properties;
			// otherwise the original string comes back unchanged.
			if (!user.Equals(String.Empty) && !password.Equals(String.Empty))
			{
				fullPropertyCollection.Add(new ConnectionStringProperty("User", user));
				fullPropertyCollection.Add(new ConnectionStringProperty("Password", password));
			}

			return fullPropertyCollection.ToString();
		}

		// Takes a connection string with a user & password, and removes the User and
		// Password setting so the connection string can be secure.
		public static string GetSecuredString(string s)
		{
			if (s == null) { Exceptions.NullReference("s"); }
			ConnectionStringPropertyReadOnlyCollection originalPropertyCollection =
				new ConnectionStringPropertyReadOnlyCollection(s);
			ConnectionStringPropertyReadOnlyCollection securedPropertyCollection =
				new ConnectionStringPropertyReadOnlyCollection();

			for (int i = 0; i < originalPropertyCollection.Count; i++)
			{
				// Parsed names are already uppercase, so both checks match any original casing:
				// 'Data Source=srv;User=u;Password=p' gives 'DATA SOURCE=SRV;'. Even when nothing
				// is removed, the result is the rebuilt uppercase form, not the input.
				if (!(originalPropertyCollection[i].Name.ToUpper().Equals(("User").ToUpper()) ||
					originalPropertyCollection[i].Name.Equals(("Password").ToUpper())))
				{
					securedPropertyCollection.Add(originalPropertyCollection[i]);
				}
			}

			return securedPropertyCollection.ToString();
		}
	}
}
