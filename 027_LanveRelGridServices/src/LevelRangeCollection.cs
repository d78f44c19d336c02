/*
 * Generic counterpart of the dimension range collection for level ranges: a List keeps order and a
 * Dictionary indexes by Key, and every change updates both. Add throws on a repeated or null key
 * through Dictionary.Add. The key indexer throws KeyNotFoundException for a missing key instead of
 * returning null.
 */
using System;
using System.Collections.Generic;

using LanveRel.GridServices;

namespace LanveRel.GridServices
{
	public class LevelRangeCollection
	{
		#region Class Members

		protected Dictionary<string, LevelRange> table;
		protected List<LevelRange> list;
		#endregion

		#region Constructors

		public LevelRangeCollection()
		{ 
			this.list   = new List<LevelRange>();
			this.table  = new Dictionary<string, LevelRange>();
		}

		public LevelRangeCollection(int capacity)
		{
			
			this.list   = new List<LevelRange>(capacity);
			this.table  = new Dictionary<string, LevelRange>(capacity);
		}
		#endregion

		#region Methods

		public void Add(LevelRange range)
		{
			this.list.Add(range);
			this.table.Add(range.Key, range);
		}

		/// <summary>
		/// List.Remove drops only the first equal entry; the key is removed from the dictionary
		/// regardless.
		/// </summary>
		public void Remove(LevelRange range)
		{
			this.list.Remove(range);
			this.table.Remove(range.Key);
		}

		public void RemoveAt(int index)
		{
			LevelRange r = this.list[index];
			this.list.RemoveAt(index);
			this.table.Remove(r.Key);
		}

		public bool Contains(LevelRange levelRange)
		{
			return this.table.ContainsKey(levelRange.Key);
		}
        
		public bool ContainsKey(string key)
		{
			return this.table.ContainsKey(key);
		}

		public void Clear()
		{
			this.table.Clear();
			this.list.Clear();
		}

		/// <summary>
		/// Shallow copy: the clone shares the same LevelRange objects.
		/// </summary>
		public object Clone()
		{	
			LevelRangeCollection clone = new LevelRangeCollection(this.list.Count);
			for(int i=0; i < this.list.Count; i++)
			{
				clone.Add(this.list[i]);
			}
			return clone;
		}

		#endregion

		#region Properties
        
		public int Count
		{
			get
			{
				return this.list.Count;
			}
		}

		public LevelRange this[int index] 
		{
			get
			{
				return this.list[index];
			}
			set
			{
				// The old key is removed first, so replacing a range with one under a different
				// Key leaves no orphaned dictionary entry.
				this.table.Remove(this.list[index].Key);
				this.list[index] = value;
				this.table[value.Key] = value;
			}
		}

		public LevelRange this[string key] 
		{
			get
			{
				return this.table[key];
			}
		}

		#endregion

	}
}
