/*
 * Holds range formats both in insertion order and by Key. Index access and enumeration follow the
 * list; key lookup and Contains use the table. Both stores must change together, so Add, Remove
 * and Clear each update both.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace LanveRel.GridServices.Appearance
{
	public class RangeFormatCollection : IEnumerable<IRangeFormat>
	{
		protected ArrayList list = new ArrayList();
		protected Hashtable table = new Hashtable();

		public RangeFormatCollection() {
		}

		public LanveRel.GridServices.Appearance.IRangeFormat this[int index] 
		{
			get 
			{
				return list[index] as IRangeFormat;
			}
		}


		public LanveRel.GridServices.Appearance.IRangeFormat this[string key] 
		{
			get 
			{
				return table[key] as IRangeFormat;
			}
		}

		public int Count
		{
			get 
			{
				return list.Count;
			}
		}

		public ArrayList List 
		{
			get 
			{
				return list;
			}
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return List.GetEnumerator();
		}

		public System.Collections.Generic.IEnumerator<IRangeFormat> GetEnumerator()
		{
			return List.OfType<IRangeFormat>().GetEnumerator();
		}

		/// <summary>
		/// Hashtable.Add throws on a duplicate key, so two formats with the same Key cannot both be
		/// added. The key is read once here, so a format whose Modifications later change stays
		/// filed under its old key.
		/// </summary>
		public void Add(IRangeFormat format) {
			list.Add(format);
			table.Add(format.Key, format);
		}

		/// <summary>
		/// An unknown key finds nothing, and both removals then do nothing.
		/// </summary>
		public void Remove(string key) {		
			IRangeFormat format = (table[key] as IRangeFormat);
			list.Remove(format);
			table.Remove(key);
		}

		public void Remove(IRangeFormat format) {		
			this.Remove(format.Key);
		}
		public void Clear() {
			table.Clear();
			list.Clear();
		}

		public bool Contains(IRangeFormat format) {
			return table.ContainsKey(format.Key);
		}

		public bool ContainsKey(string key) {
			return table.ContainsKey(key);
		}

		/// <summary>
		/// Shallow copy: the new collection holds the same format instances, not clones.
		/// </summary>
		public object Clone() {
			RangeFormatCollection clone = new RangeFormatCollection();
			for (int i = 0; i < list.Count; i++) {
				clone.Add((list[i] as IRangeFormat));
			}
			return clone;
		}

	}
}
