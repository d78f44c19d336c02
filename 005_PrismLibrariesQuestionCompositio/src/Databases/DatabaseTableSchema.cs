/*
 * Defines three name-keyed collections built on DictionaryBase, for table indexes, table
 * properties and extended properties. Each keeps an ArrayList for order and a Hashtable for key
 * lookup, and most members forward to the base B* methods. Typed indexers return the concrete
 * classes, and explicit interface members expose them as ITableIndex, ITableProperty or
 * IExtendedProperty. TableIndexDictionary sets caseSensitive to false, and the property
 * dictionaries leave it as the base starts it.
 */
using System;
using System.Collections;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Databases
{
	/// <summary>
	/// Holds indexes in insertion order. The Add overloads differ only in which TableIndex
	/// constructor they call.
	/// </summary>
	public class TableIndexDictionary : Prism.Runtime.Common.Collections.DictionaryBase, ITableIndexDictionary
	{
		#region Initialization

		public TableIndexDictionary()
		{
			list = new ArrayList();
			hashtable = new Hashtable();
			caseSensitive = false;
		} 

		#endregion

		#region Add

		public void Add(TableIndex index)
		{
			this.BAdd(index);
		}

		public void Add(string name, string tableName, bool isClustered, bool isUnique)
		{
			Add(new TableIndex(name, tableName, isClustered, isUnique));
		}

		public void Add(string name, string tableName)
		{
			Add(new TableIndex(name, tableName));
		}

		public void Add(string tableName, bool isClustered, bool isUnique)
		{
			Add(new TableIndex(tableName, isClustered, isUnique));
		}

		public void Add(string tableName)
		{
			Add(new TableIndex(tableName));
		}

		public void AddRange(ITableIndexContainer indices)
		{
			// A null container leaves the dictionary unchanged.
			if (indices == null)
				return;

			// Another TableIndexDictionary is appended from its backing list in one insert. Any
			// other container is copied item by item through its int indexer and Count.
			if (indices is TableIndexDictionary)
				this.BInsertRange(this.Count, (indices as TableIndexDictionary).list);
			else
				for (int i = 0; i < indices.Count; i++)
					this.BAdd(indices[i]);
		}

		#endregion

		#region Clear

		public void Clear()
		{
			base.BClear();
		} 

		#endregion

		#region Accessors

		/// <summary>
		/// Read-only, unlike DataColumnDictionary's indexers. The as cast gives null when the entry
		/// is not a TableIndex.
		/// </summary>
		public new TableIndex this[int index]
		{
			get { return this.BGetElementAt(index) as TableIndex; }
		}

		public new TableIndex this[string indexName]
		{
			get { return this.BGetElementByKey(indexName) as TableIndex; }
		}

		ITableIndex ITableIndexDictionary.this[string indexName]
		{
			get { return this[indexName]; }
		}

		public bool Contains(string indexName)
		{
			return base.BContainsKey(indexName);
		}

		public bool Contains(ITableIndex index)
		{
			return base.BContains(index);
		}

		public int IndexOf(string indexName)
		{
			return base.BIndexOfKey(indexName);
		}

		public int IndexOf(ITableIndex index)
		{
			return base.BIndexOf(index);
		}

		/// <summary>
		/// Same lookup as the string indexer, typed as ITableIndex.
		/// </summary>
		public ITableIndex GetItem(string indexName)
		{
			return base.BGetElementByKey(indexName) as ITableIndex;
		}

		#endregion

		#region ITableIndexContainer Members

		ITableIndex ITableIndexContainer.this[int index]
		{
			get { return this[index]; }
		}

		int ITableIndexContainer.Count
		{
			get { return Count; }
		}

		#endregion
	}

	/// <summary>
	/// Holds TableProperty entries keyed through the base. The two-argument Add builds a
	/// TableProperty from a name and a value.
	/// </summary>
	public class TablePropertyDictionary : Prism.Runtime.Common.Collections.DictionaryBase, ITablePropertyDictionary
	{
		#region Initialization

		public TablePropertyDictionary()
		{
			list = new ArrayList();
			hashtable = new Hashtable();
		}
		#endregion

		#region Add

		/// <summary>
		/// Accepts any ITableProperty, but the typed indexers cast back to TableProperty, so
		/// another implementation reads back as null.
		/// </summary>
		public void Add(ITableProperty property)
		{
			base.BAdd(property);
		}

		public void Add(string propertyName, object propertyValue)
		{
			base.BAdd(new TableProperty(propertyName, propertyValue));
		}

		#endregion

		#region Clear

		public void Clear()
		{
			base.BClear();
		} 

		#endregion

		#region Accessors

		public bool Contains(string propertyName)
		{
			return base.BContainsKey(propertyName);
		}

		public bool Contains(ITableProperty property)
		{
			return base.BContains(property);
		}

		public int IndexOf(string propertyName)
		{
			return base.BIndexOfKey(propertyName);
		}

		public int IndexOf(ITableProperty property)
		{
			return base.BIndexOf(property);
		}

		public new TableProperty this[int index]
		{
			get { return this.BGetElementAt(index) as TableProperty; }
		}

		public new TableProperty this[string propertyName]
		{
			get { return this.BGetElementByKey(propertyName) as TableProperty; }
		}

		ITableProperty ITablePropertyDictionary.this[string property]
		{
			get { return this[property]; }
		}

		ITableProperty ITablePropertyDictionary.this[int index]
		{
			get { return this[index]; }
		}
		
		int ITablePropertyDictionary.Count
		{
			get { return Count; }
		}
		#endregion
	}

	/// <summary>
	/// Mirrors TablePropertyDictionary for ExtendedProperty entries, and explicitly implements only
	/// the string indexer of its interface.
	/// </summary>
	public class ExtendedPropertyDictionary : Prism.Runtime.Common.Collections.DictionaryBase, IExtendedPropertyDictionary
	{
		#region Initialization

		public ExtendedPropertyDictionary()
		{
			list = new ArrayList();
			hashtable = new Hashtable();
		}
		#endregion

		#region Add

		/// <summary>
		/// As with table properties, an entry that is not an ExtendedProperty reads back as null
		/// from the typed indexers.
		/// </summary>
		public void Add(IExtendedProperty property)
		{
			base.BAdd(property);
		}

		public void Add(string propertyName, object propertyValue)
		{
			base.BAdd(new ExtendedProperty(propertyName, propertyValue));
		}

		#endregion

		#region Clear

		public void Clear()
		{
			base.BClear();
		} 

		#endregion

		#region Accessors

		public bool Contains(string propertyName)
		{
			return base.BContainsKey(propertyName);
		}

		public bool Contains(IExtendedProperty property)
		{
			return base.BContains(property);
		}

		public int IndexOf(string propertyName)
		{
			return base.BIndexOfKey(propertyName);
		}

		public int IndexOf(IExtendedProperty property)
		{
			return base.BIndexOf(property);
		}

		public new ExtendedProperty this[int index]
		{
			get { return this.BGetElementAt(index) as ExtendedProperty; }
		}

		public new ExtendedProperty this[string propertyName]
		{
			get { return this.BGetElementByKey(propertyName) as ExtendedProperty; }
		}

		IExtendedProperty IExtendedPropertyDictionary.this[string property]
		{
			get { return this[property]; }
		}
		#endregion
	}
}
