using System;
using System.Collections;
using LanveRel.Repository.Interfaces;

namespace LanveRel.RepositoryServices
{
	/// <summary>
	/// Writer lookup by type key; each key maps to exactly one writer, and _list mirrors the
	/// table's values.
	/// </summary>
	public class RepositoryWriters
	{
		Hashtable	_table;
		ArrayList	_list;
		/// <summary>
		/// Constructor
		/// </summary>
		internal RepositoryWriters()
		{
			_list	= new ArrayList();
			_table	= new Hashtable();
		}
		/// <summary>
		/// Adds new serializer into the list
		/// </summary>
		internal void Add(string type, IRepositoryWriter writer)
		{
			// Null key or writer raises NullReferenceException rather than ArgumentNullException;
			// callers catching one will miss the other.
			if(type == null)
				throw new NullReferenceException();
			if(writer == null)
				throw new NullReferenceException();
			// Duplicate keys are rejected before either collection changes, keeping list and table
			// in step.
			if(_table.ContainsKey(type) == true)
				throw new ArgumentException("Key already exists in collecion");
			_list.Add(writer);
			_table.Add(type, writer);
		}
		/// <summary>
		/// Removes serializer from a list by its key
		/// </summary>
		internal void Remove(string type)
		{
			if(type == null)
				throw new NullReferenceException();
			if(_table.ContainsKey(type) == false)
				throw new ArgumentException("Key not found in collecion");
			// Removes the first list entry equal to this writer; if one writer is under two keys,
			// the list loses only one copy.
			object val	= _table[type];
			_list.Remove(val);
			_table.Remove(type);
		}
		/// <summary>
		/// Checks if serializer with selected key is exists
		/// </summary>
		/// <param name="type">Key identifier</param>
		/// <returns>True if exists</returns>
		public bool Contains(String type)
		{
			if(type == null)
				throw new NullReferenceException();
			return _table.ContainsKey(type);
		}
		/// <summary>
		/// Returns serializer by a key
		/// </summary>
		public IRepositoryWriter this[String type]
		{
			get
			{
				// A missing key throws instead of returning null, so check Contains first when
				// absence is expected.
				if(Contains(type) == false)
					throw new ArgumentException("Type not found in collection");
				return _table[type] as IRepositoryWriter;
			}
		}
	}
}
