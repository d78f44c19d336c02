/*
 * Keeps dimension ranges both in insertion order in an ArrayList and by Key in a Hashtable, so a
 * range can be found by position or by key. Add, Remove, RemoveAt, Clear and the position setter
 * change both stores together, and Count follows the list. Add rejects a repeated Key with the
 * exception Hashtable.Add throws, while Insert lets the list take a duplicate and keeps the first
 * range stored for that key.
 */
using System;
using System.Collections;

namespace LanveRel.GridServices
{
	public class DimensionRangeCollection
	{
		#region Class Members

		protected Hashtable table;
		protected ArrayList list;
		#endregion

		#region Constructors

		public DimensionRangeCollection()
		{ 
			this.list   = new ArrayList();
			this.table  = new Hashtable();
		}

		public DimensionRangeCollection(int capacity)
		{
			
			this.list   = new ArrayList(capacity);
			this.table  = new Hashtable(capacity);
		}

		public DimensionRangeCollection(DimensionRangeCollection collection)
		{
			
			this.list  = new ArrayList(collection.Count);
			this.table = new Hashtable(collection.Count);

			for(int i=0; i < collection.Count; i++)
			{
				this.Add(collection[i]);
			}
		}
		/// <summary>
		/// Each entry is cast with as, so the source must hold only dimension ranges; any other
		/// entry reaches Add as null.
		/// </summary>
		public DimensionRangeCollection(MatrixRangeCollection collection)
		{

			this.list = new ArrayList(collection.Count);
			this.table = new Hashtable(collection.Count);

			for (int i = 0; i < collection.Count; i++)
			{
				this.Add(collection[i] as DimensionRange);
			}
		}

		#endregion

		#region Methods

		public void Add(DimensionRange range)
		{
			this.list.Add(range);
			this.table.Add(range.Key, range);
		}

		/// <summary>
		/// A repeated key is placed in the list, but the table keeps the range that was stored
		/// first under that key.
		/// </summary>
		public virtual void Insert(int index,DimensionRange range)
		{
			this.list.Insert(index, range);
			if(!table.ContainsKey(range.Key)) {
				this.table.Add(range.Key, range);
			}
		}


		/// <summary>
		/// ArrayList.Remove drops only the first equal entry, but the key is removed from the table
		/// either way.
		/// </summary>
		public void Remove(DimensionRange range)
		{
			this.list.Remove(range);
			this.table.Remove(range.Key);
		}

		public void RemoveAt(int index)
		{
			DimensionRange r = this.list[index] as DimensionRange;
			this.list.RemoveAt(index);
			this.table.Remove(r.Key);
		}

		public bool Contains(DimensionRange dimensionRange)
		{
			return this.table.ContainsKey(dimensionRange.Key);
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
		/// The clone holds the same range objects in the same order, so changing a range through
		/// one collection shows in the other.
		/// </summary>
		public object Clone()
		{	
			DimensionRangeCollection clone = new DimensionRangeCollection(this.list.Count);
			for(int i=0; i < this.list.Count; i++)
			{
				clone.Add(this.list[i] as DimensionRange);
			}
			return clone;
		}

		#endregion

		#region Properties

		internal ArrayList InternalList
		{
			get
			{
				return this.list;
			}
		}
        
		public int Count
		{
			get
			{
				return this.list.Count;
			}
		}

		public DimensionRange this[int index] 
		{
			get
			{
				return this.list[index] as DimensionRange;
			}
			set
			{
				// The old key is removed before the new value is stored, so a replacement with a
				// different Key leaves no stale entry behind. Setting through the table indexer
				// overwrites rather than throwing when the key already exists.
				this.table.Remove((this.list[index] as DimensionRange).Key);
				this.list[index] = value;
				this.table[value.Key] = value;
			}
		}

		/// <summary>
		/// Returns null for an unknown key, because the Hashtable indexer does.
		/// </summary>
		public DimensionRange this[string key] 
		{
			get
			{
				return this.table[key] as DimensionRange;
			}
		}

		#endregion

	}
}
