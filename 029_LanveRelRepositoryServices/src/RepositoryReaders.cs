using System;
using System.Collections;
using LanveRel.Repository.Interfaces;

namespace LanveRel.RepositoryServices
{
	/// <summary>
	/// This class keeps track all readers being registered into
	/// the BaseReadWriteDocument
	/// </summary>
	public class RepositoryReaders
	{
		/// <summary>
		/// Reader lookup by type key; _list holds the same readers as the table values, in
		/// insertion order.
		/// </summary>
		Hashtable	_table;
		ArrayList	_list;
		/// <summary>
		/// Constructor
		/// </summary>
		internal RepositoryReaders()
		{
			_list	= new ArrayList();
			_table	= new Hashtable();
		}
		/// <summary>
		/// Adds new reader into the list
		/// </summary>
		internal void Add(String type, IRepositoryReader reader)
		{
			// Both key and reader must be non-null; null throws NullReferenceException, not
			// ArgumentNullException.
			if(type == null)
				throw new NullReferenceException();			
			if(reader == null)
				throw new NullReferenceException();
			// Checked before adding to _list so a rejected duplicate leaves both collections
			// unchanged.
			if(_table.ContainsKey(type) == true)
				throw new ArgumentException("Key already exists in collecion");
			_list.Add(reader);
			_table.Add(type, reader);
		}
		/// <summary>
		/// Removes reader from a list by its key
		/// </summary>
		internal void Remove(String type)
		{
			if(type == null)
				throw new NullReferenceException();
			if(_table.ContainsKey(type) == false)
				throw new ArgumentException("Key not found in collecion");
			// List removal is by reader equality, so a reader shared by several keys leaves one
			// list copy per remaining key.
			Object val	= _table[type];
			_list.Remove(val);
			_table.Remove(type);
		}
		/// <summary>
		/// Checks if reader with selected key is exists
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
		/// Returns reader by a key
		/// </summary>
		public IRepositoryReader this[String type]
		{
			get
			{
				// Contains also rejects a null key, so the indexer throws NullReferenceException
				// for null and ArgumentException for unknown keys.
				if(Contains(type) == false)
					throw new ArgumentException("Type not found in collection");
				return _table[type] as IRepositoryReader;
			}
		}
	}
}
