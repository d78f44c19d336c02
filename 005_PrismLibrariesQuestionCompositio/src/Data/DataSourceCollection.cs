/*
 * Gives an ordered, name-keyed dictionary base class a DataSource-typed surface. Every member
 * forwards to the matching base "B" method. The constructor supplies the list and hashtable those
 * methods work on. Positional access and name access both go through the same base storage.
 */
using System.Collections;

using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.Data
{
	public class DataSourceCollection : DictionaryBase
	{
		/// <summary>
		/// The base methods rely on list and hashtable being created here. caseSensitive is cleared
		/// for this collection.
		/// </summary>
		public DataSourceCollection() : base()
		{
			list = new ArrayList();
			hashtable = new Hashtable();
			caseSensitive = false;
		}

		public void Add(DataSource dataSource) { BAdd(dataSource); }
		public void Insert(int index, DataSource dataSource) { BInsert(index, dataSource); }
		/// <summary>
		/// This reads dataSources.list directly, so a null argument fails with
		/// NullReferenceException rather than ArgumentNullException.
		/// </summary>
		public void InsertRange(int index, DataSourceCollection dataSources) { BInsertRange(index, dataSources.list); }
		public void Remove(DataSource dataSource) { BRemove(dataSource); }
		public void RemoveAt(int index) { BRemoveAt(index); }
		public void RemoveRange(int index, int count) { BRemoveRange(index, count); }
		public void Clear() { BClear(); }

		/// <summary>
		/// A fresh, empty collection is built first so the base can fill it with the count elements
		/// starting at index.
		/// </summary>
		public DataSourceCollection GetRange(int index, int count) 
		{ 
			DataSourceCollection newDataSources = new DataSourceCollection();
			BGetRange(index, count, newDataSources);
			return newDataSources;
		}
		public int IndexOf(DataSource dataSource) { return BIndexOf(dataSource); }
		public int IndexOf(string name) { return BIndexOfKey(name); }
		
		public bool Contains(DataSource dataSource) { return BContains(dataSource); }
		public bool Contains(string name) { return BContainsKey(name); }
		
		/// <summary>
		/// Because of "as", an element that is not a DataSource comes back as null instead of
		/// throwing.
		/// </summary>
		public DataSource this[int index] { get { return BGetElementAt(index) as DataSource; } }
		public DataSource this[string name] { get { return BGetElementByKey(name) as DataSource; } }		
	}
}
