/*
 * Keeps each style twice, in insertion order for index access and Count and in a hashtable under
 * its Key; Add, Remove and Clear update both stores together.
 */
using System;
using System.Collections;

namespace LanveRel.GridServices
{
	/// <summary>
	/// Encapsulates a set of styles; provides accessors into the hashtable of styles
	/// </summary>
	public class StyleCollection : ICloneable
	{

		public StyleCollection()
		{
		}

		protected ArrayList list = new ArrayList();
		protected Hashtable table = new Hashtable();

		public Style this[int index]
		{
			get
			{
                return this.list[index] as Style;
			}
		}

		public Style this[string key]
		{
			get
			{
                // Hashtable returns null for an unknown key, so this indexer does too.
                return this.table[key] as Style;
			}
		}

		public int Count
		{
			get
			{
				return this.list.Count;
			}
		}

		public void Add(Style style)
		{
			this.list.Add(style);
			// Keys must be unique: Hashtable.Add throws ArgumentException on a key already
			// present.
			this.table.Add(style.Key, style);
		}

		public void Remove(Style style)
		{
            this.table.Remove(style.Key);
			this.list.Remove(style);
		}

		public void Clear()
		{
            this.table.Clear();
			this.list.Clear();
		}

		public bool Contains(Style style)
		{
            // Matches by key only, so a different Style with the same key counts as contained.
            return this.table.ContainsKey(style.Key);
		}

		public bool ContainsKey(string key)
		{
            return this.table.ContainsKey(key);
		}

		public object Clone()
		{
			StyleCollection retVal = new StyleCollection();
			for(int i=0;i<list.Count;i++)
			{
				// The clone holds the same Style instances rather than copies, so editing a style
				// shows through both collections.
				retVal.Add(this.list[i] as Style);
			}

			return retVal;

		}
	}
}
