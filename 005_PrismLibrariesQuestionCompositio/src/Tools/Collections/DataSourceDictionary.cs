using System;
using System.Collections;

using Prism.Libraries.QuestionComposition.Data;

using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.Tools.Collections
{
	/// <summary>
	///   This collection includes a <see cref="Hashtable"/> to increase lookup speed.
	/// </summary>
	public sealed class DataSourceDictionary : DictionaryBase
	{
		/// <summary>
		///   Constructor. Initalizes a new instance of this class.
		/// </summary>
		public DataSourceDictionary() : base()
		{
			// Both the ordered list and the hashtable must be created, because the base class
			// keeps items in order in one and by name in the other.
			list = new ArrayList();
			hashtable = new Hashtable();
		}

		/// <summary>
		///   Constructor. Initalizes a new instance of this class.
		/// </summary>
		public DataSourceDictionary(int capacity) : base()
		{
			// The list and hashtable get the same capacity because they are meant to hold the same
			// items.
			list = new ArrayList(capacity);
			hashtable = new Hashtable(capacity);
		}
		#region Public methods

		/// <summary>
		///   Add the <see cref="DataSource"/> to the collection.
		/// </summary>
		/// <param name="dataSource">The <see cref="DataSource"/> to add.</param>
		public void Add(DataSource dataSource)
		{
			BAdd(dataSource);
		}

		/// <summary>
		///   Remove the <see cref="DataSource"/> from the collection.
		/// </summary>
		/// <param name="dataSource">The <see cref="DataSource"/> to remove.</param>
		public void Remove(DataSource dataSource)
		{
			BRemove(dataSource);
		}

		/// <summary>
		///   Remove the <see cref="DataSource"/> with the specified name from the collection.
		/// </summary>
		/// <param name="dataSourceName">The name of the <see cref="DataSource"/> to remove.</param>
		public void Remove(String dataSourceName)
		{
			// Removes by the key the base class stores for each item, here the data source name.
			BRemoveKey(dataSourceName);
		}

		/// <summary>
		///   Remove the <see cref="DataSource"/> at the specified index.  
		/// </summary>
		/// <param name="index">The index to remove the <see cref="DataSource"/> at.</param>
		public void RemoveAt(int index)
		{
			BRemoveAt(index);
		}

		/// <summary>
		///	  Remove a range of <see cref="DataSource">data sources</see> starting at the specified index. 
		/// </summary>
		/// <param name="index">The index to start.</param>
		/// <param name="count">The number of items to remove.</param>
		public void RemoveRange(int index,int count)
		{
			BRemoveRange(index,count);
		}

		/// <summary>
		///   Insert the <see cref="DataSource"/> into the collection at the specified index.
		/// </summary>
		/// <param name="index">The index to insert the <see cref="DataSource"/>.</param>
		/// <param name="dataSource">The <see cref="DataSource"/> to insert.</param>
		public void Insert(int index, DataSource dataSource)
		{
			BInsert(index,dataSource);
		}

		/// <summary>
		///   Insert the elements of the specified collection into this collection.
		/// </summary>
		/// <param name="index">The index to start inserting.</param>
		/// <param name="dsd">The collection whoses elements are to be inserted.</param>
		public void InsertRange(int index, DataSourceDictionary dsd)
		{
			// Inserts the items of dsd's list starting at index; dsd must not be null.
			BInsertRange(index,dsd.list);
		}

		/// <summary>
		///   Replace the specified <see cref="DataSource"/> with the specified new <see cref="DataSource"/>.
		/// </summary>
		/// <param name="oldDataSource">The <see cref="DataSource"/> to replace.</param>
		/// <param name="newDataSource">The new <see cref="DataSource"/>.</param>
		public void Replace(DataSource oldDataSource,DataSource newDataSource )
		{
			BReplace(oldDataSource,newDataSource);
		}
		

		/// <summary>
		///	  Clear the contents of the collection.
		/// </summary>
		public void Clear() 
		{ 
			BClear(); 
		}


		/// <summary>
		///   Determines whether the collection contains the specifed <see cref="DataSource"/>.
		/// </summary>
		/// <param name="dataSource">The <see cref="DataSource"/> to search for in the collection.</param>
		/// <returns>
		///	  Whether or not the specified <see cref="DataSource"/> is in the collection.
		/// </returns>

		public Boolean Contains(DataSource dataSource) 
		{
			return(BContains(dataSource));
		}

		/// <summary>
		///   Determines whether the collection contains the <see cref="DataSource"/> with the specified name.
		/// </summary>
		/// <param name="dataSourceName">The name of the <see cref="DataSource"/> to search for.</param>
		/// <returns> 
		///	  Whether or not the collection contains the specified <see cref="DataSource"/>.
		/// </returns>
		public Boolean Contains(string dataSourceName) 
		{
			return(BContainsKey(dataSourceName));
		}

		/// <summary>
		///   Determine the index of the specified <see cref="DataSource"/>.
		/// </summary>
		/// <param name="dataSource">The <see cref="DataSource"/> to find.</param>
		/// <returns>
		///   The index of the specified <see cref="DataSource"/>.
		/// </returns>
		public int IndexOf(DataSource dataSource) 
		{
			return(BIndexOf(dataSource));
		}

		/// <summary>
		///   Determine the index of the specified <see cref="DataSource"/>.
		/// </summary>
		/// <param name="dataSourceName">The name of the <see cref="DataSource"/> to find.</param>
		/// <returns>
		///   The index of the specified <see cref="DataSource"/>.
		/// </returns>
		public int IndexOf(string dataSourceName) 
		{
			// Looks the index up by name rather than by object reference.
			return(BIndexOfKey(dataSourceName));
		}

		/// <summary>
		///   Return a clone (deep copy) of this collection.
		/// </summary>
		/// <returns>The clone.</returns>
		public DataSourceDictionary Clone()
		{
			// The clone is presized to Count so the list and hashtable do not grow while it is
			// filled.
			DataSourceDictionary clone = new DataSourceDictionary(this.Count);
			BClone(clone);
			return(clone);
		}

		/// <summary>
		///   Return a new instance of this collection that represents only a range of the current instance's contents.
		/// </summary>
		/// <param name="index">The index to start.</param>
		/// <param name="count">The number of items to return.</param>
		/// <returns>
		///	  A new instance of this collection that represents only a range of the current instance's contents.
		/// </returns>
		public DataSourceDictionary GetRange(int index,int count)
		{
			// count is both the capacity and the number of items taken starting at index.
			DataSourceDictionary dsd = new DataSourceDictionary(count);
			BGetRange(index,count,dsd);
			return(dsd);
		}
		#endregion
		#region Accessors
		/// <summary>
		///   Gets or sets the <see cref="DataSource"/> at the specified index.
		/// </summary>
		public DataSource this[int index]  
		{
			get
			{
				return(BGetElementAt(index) as DataSource);				
			} 
			set
			{
				BSetElementAt(index,value);
			}
		}

		/// <summary>
		///   Gets the <see cref="DataSource"/> with the specified name.
		/// </summary>
		public DataSource this[string dataSourceName]
		{
			get
			{
				// The "as" cast returns null when nothing is stored under that name or the item is
				// not a DataSource.
				return(BGetElementByKey(dataSourceName) as DataSource);
			}
		}
		#endregion
	}
	
}
