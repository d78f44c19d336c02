/*
 * Parses a semicolon-separated list of name=value pairs into ordered properties, lets callers
 * read, change, add and remove them, and writes them back out as text, optionally leaving out
 * chosen names. Each pair is stored as a private element keyed by its name. LoadFromString walks
 * the text with GetPropertyName and GetPropertyValue, which share one moving index.
 * ConnectionInfoEnumerator separately walks two equal-length lists in step.
 */
using System;
using System.Collections;
using Prism.Runtime.Base.Exceptions;
using System.Text;
using System.Collections.Generic;
using Prism.Runtime.Common.Collections;
namespace Prism.Libraries.QuestionComposition.UalClient
{
	public class ConnectionInfoEnumerator : IEnumerator
	{
		ArrayList propertyNames;
		ArrayList propertyValues;

		int index;
	
		internal ConnectionInfoEnumerator(ArrayList propertyNames, ArrayList propertyValues)
		{
			if(propertyNames == null) { throw new ArgumentNullException("propertyNames"); }
			if(propertyValues == null) { throw new ArgumentNullException("propertyValues"); }
			if(propertyNames.Count != propertyValues.Count) { throw new ArgumentException("Arguments 'propertyNames' and 'propertyValues' must contain the same number of elements."); }

			this.propertyNames = propertyNames;
			this.propertyValues = propertyValues;
			// -1 places the cursor before the first pair, so Current is meaningful only after
			// MoveNext has returned true.
			this.index = -1;
		}
	
		public string[] Current
		{
			get
			{
				if(index >= propertyNames.Count) { return null; }
				return new string[] { propertyNames[index].ToString() , propertyValues[index].ToString() };
			}
		}
		
		public void Reset() 
		{
			index = -1;
		}

		object IEnumerator.Current
		{
			get
			{
				return Current;
			}
		}
	
		public bool MoveNext()
		{
			++index;
			if(index >= propertyNames.Count)
			{	
				// Running off the end resets to -1, so a further MoveNext starts over at the first
				// pair instead of staying finished.
				index = -1;
				return false;
			}
			return true;
		}
		
	}

	public class ConnectionInfo : Prism.Runtime.Common.Collections.DictionaryBase
	{
		const string SEPARATOR = ";";
		const string EQUALITY = "=";

		#region Members
		/// <summary>
		/// The name is fixed and non-null because it is the dictionary key; only Value may change,
		/// and it may be null.
		/// </summary>
		private class ConnectionInfoProperty : IDictionaryElement
		{
			string name;
			string value;

			public ConnectionInfoProperty(string name, string value) 
			{ 
				if(name == null) { throw new ArgumentNullException("name"); }
				this.name = name;
				this.value = value;
			}

			public string Name
			{
				get
				{
					return name;
				}
			}

			public string Value
			{
				get
				{
					return value;
				}
				set
				{
					this.value = value;	
				}
			}

			object IDictionaryElement.Key
			{
				get
				{
					return name;
				}
			}
		}

		#endregion

		#region Helper Members
		
		string GetPropertyName(string s, ref int index)
		{
			StringBuilder stringBuilder = new StringBuilder();
			while(index < s.Length)
			{
				// Stops on the '=' without consuming it; trimming turns a name written as 'Data
				// Source ' into 'Data Source'.
				if(s.Substring(index, 1) == EQUALITY) 
				{ 
					break;
				}
				else
				{
					stringBuilder.Append(s[index]);
					++index;
				}
			}
			return stringBuilder.ToString().Trim();
		}

		string GetPropertyValue(string s, ref int index)
		{
			StringBuilder stringBuilder = new StringBuilder();
			while(index < s.Length)
			{
				// The value runs to the next ';' or to the end, so it may contain '=' but not ';';
				// the ';' is left for the caller to step over.
				if(s.Substring(index, 1) == SEPARATOR)
				{
					break;
				}
				else
				{
					stringBuilder.Append(s[index]);
					++index;
				}			
			}
			return stringBuilder.ToString().Trim();
		}

		void LoadFromString(string s)
		{
			int index = 0;
			
			// Trace for 'a=1; b=2': the name 'a' stops at index 1, the '=' is skipped, and the
			// value '1' stops at the ';' at index 3, which is also skipped; then ' b' trims to 'b'
			// and '2' runs to the end. A trailing ';' leaves the index at the length and ends the
			// loop without adding an empty pair; an empty string adds nothing.
			while(index < s.Length)
			{
				// A segment with no '=', such as the 'b' in 'a=1;b', reads to the end of the
				// string and then raises FormatException.
				string propertyName = GetPropertyName(s, ref index);
				
				// if we have reached the end of the string, there is something wrong.
				if(index >= s.Length) { throw new FormatException("Unexpected end of string."); }
				
				// Move by the ammount of the "=" symbol.
				index += EQUALITY.Length;
				
                string propertyValue = GetPropertyValue(s, ref index);

				Add(propertyName, propertyValue);

                // Move by the ammount of the ";" symbol even though it could be last.
                if (index < s.Length)
                {
                    index += SEPARATOR.Length;
                }
			}
		}
		
		ConnectionInfoProperty GetProperty(int index)
		{
			return list[index] as ConnectionInfoProperty;
		}

		ConnectionInfoProperty GetProperty(string name)
		{
			return hashtable[name] as ConnectionInfoProperty;
		}

		#endregion

		#region Constructors
		/// <summary>
		/// Creates this instance's own list and hashtable for the base and sets its caseSensitive
		/// flag to true.
		/// </summary>
		public ConnectionInfo()
		{
			this.list = new ArrayList();
			this.hashtable = new Hashtable();
			this.caseSensitive = true;
		}

		public ConnectionInfo(string[] propertyNames, string[] propertyValues) : this()
		{
			if(propertyNames == null) { throw new ArgumentNullException("propertyNames"); }
			// A missing values array becomes an array of nulls of the same length, so every
			// property is added with a null value.
			if(propertyValues == null) { propertyValues = new string[propertyNames.Length]; }
			if(propertyNames.Length != propertyValues.Length) { throw new ArgumentException("Arrays 'propertyNames' and 'PropertyValues' must be of the same length."); }

			for(int i = 0; i < propertyNames.Length; i++) 
			{ 
				Add(propertyNames[i], propertyValues[i]);
			}
		}

		/// <summary>
		/// A null string yields an empty collection rather than an error; malformed text raises
		/// FormatException from the parser.
		/// </summary>
		public ConnectionInfo(string connectionString) : this()
		{
			// If the connectionstring is set to null we just proceed as normal.
			if(connectionString == null) { return; }
			LoadFromString(connectionString);
		}
		#endregion

		#region Methods
		public void Add(string propertyName, string propertyValue)
		{
			BAdd(new ConnectionInfoProperty(propertyName, propertyValue));
		}

		public void Remove(string propertyName)
		{
			BRemoveKey(propertyName);
		}

		public void Clear()
		{
			BClear();
		}

		/// <summary>
		/// Joins the pairs in list order with no trailing ';', so properties a=1 and b=2 give
		/// 'a=1;b=2'; a null value is written as nothing, giving 'a='.
		/// </summary>
		public override string ToString()
		{
			StringBuilder sb = new StringBuilder();
			for(int i = 0; i < Count; i++) 
			{
				ConnectionInfoProperty property = GetProperty(i);
				if(i == Count - 1) {
					sb.Append(property.Name + EQUALITY + property.Value);
				} else {
					sb.Append(property.Name + EQUALITY + property.Value + SEPARATOR);
				}
			}
			return sb.ToString();
		}

		/// <summary>
		/// Returns a string representation of the connection stings with the specified restrictions on property names.
		/// </summary>
		/// <param name="propertyNameRestrictions"></param>
		/// <returns></returns>
		public string ToString(string[] propertyNameRestrictions)
		{
			// If the restrictions are null or empty, just return the plain string.
			if(propertyNameRestrictions == null || propertyNameRestrictions.Length == 0) { return ToString(); }
			
			// Make a table with the restrictions for faster lookup.
			int i;
			// Names are lowered on both sides, so the exclusion ignores case; null entries and
			// repeated names are dropped.
			Dictionary<string, object> restrictions = new Dictionary<string, object>(propertyNameRestrictions.Length);
			for(i = 0; i < propertyNameRestrictions.Length; i++)
			{
				if(propertyNameRestrictions[i] != null)
				{
					string val = propertyNameRestrictions[i].ToLower();
					if(!restrictions.ContainsKey(val))
						restrictions.Add(val, null);
				}
			}

			StringBuilder sb = new StringBuilder();
			for(i = 0; i < Count; i++) 
			{
				ConnectionInfoProperty property = GetProperty(i);
				if(!restrictions.ContainsKey(property.Name.ToLower()))
				{
					// Unlike ToString(), every kept pair is followed by ';', so excluding
					// 'password' from a=1;Password=x gives 'a=1;'.
					sb.Append(property.Name + EQUALITY + property.Value + SEPARATOR);
				}
			}
			return sb.ToString();
		}


		/// <summary>
		/// Uses the same case-insensitive exclusion as ToString(string[]), but the kept pairs go
		/// into a new ConnectionInfo and are joined by its ToString. Without 'password',
		/// 'a=1;Password=x;b=2' therefore gives 'a=1;b=2' with no trailing ';'. A null names array
		/// removes nothing.
		/// </summary>
		public string GetWithout(params string[] names)
		{
			if (names == null)
				names = new string[] {};
			
			Dictionary<string,object> m = new Dictionary<string,object>();
			
			int i;
			
			for (i=0; i<names.Length; i++)
			{
				string name = names[i];
				if (name != null)
				{
					name = name.ToLower();
					
					if (!m.ContainsKey(name))
						m.Add(name,null);
				}
			}
			
			ConnectionInfo retval = new ConnectionInfo();
			
			for(i = 0; i < Count; i++) 
			{
				ConnectionInfoProperty p = BGetElementAt(i) as ConnectionInfoProperty;
				if(!m.ContainsKey(p.Name.ToLower()))
					retval.Add(p.Name,p.Value);
			}
			
			return retval.ToString();
		}




		public bool Contains(string propertyName)
		{
			return BContainsKey(propertyName);
		}
		#endregion

		#region Properties
		/// <summary>
		/// Both indexers change Value in place on the stored element, so its position and name stay
		/// as they were.
		/// </summary>
		public string this[int index]
		{
			get
			{
				return (BGetElementAt(index) as ConnectionInfoProperty).Value;
			}
			set
			{
				(BGetElementAt(index) as ConnectionInfoProperty).Value = value;
			}
		}

		public string this[string name]
		{
			get
			{
				return (BGetElementByKey(name) as ConnectionInfoProperty).Value;
			}
			set
			{
				(BGetElementByKey(name) as ConnectionInfoProperty).Value = value;
			}
		}
		#endregion
	}
}
