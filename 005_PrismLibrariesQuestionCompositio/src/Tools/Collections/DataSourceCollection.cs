using System;
using System.Collections;

using Prism.Libraries.QuestionComposition.Data;

using Prism.Runtime.Common.Collections;
using CollectionBase = Prism.Runtime.Common.Collections.CollectionBase;

namespace Prism.Libraries.QuestionComposition.Tools.Collections
{
	/// <summary>
	///   A strongly typed list of <see cref="DataSource"/> objects.
	/// </summary>
	public sealed class DataSourceCollection : CollectionBase
	{
		/// <summary>
		///   Constructor. Initalizes a new instance of this class.
		/// </summary>
		public DataSourceCollection() : base()
		{
			// The base class works on the list field, so each constructor must assign it before
			// any other member is used.
			list = new ArrayList();
		}
		
		/// <summary>
		///   Constructor. Initalizes a new instance of this class.
		/// </summary>
		public DataSourceCollection(int capacity) : base()
		{
			// Capacity only presizes the list; Count still starts at 0.
			list = new ArrayList(capacity);
		}
		

		#region Public methods
		
		/// <summary>
		///   Add the specified <see cref="DataSource"/> to the collection.
		/// </summary>
		/// <param name="dataSource">The <see cref="DataSource"/> to add.</param>
		public void Add(DataSource dataSource)
		{
			BAdd(dataSource);
		}

		/// <summary>
		///   Remove the specified <see cref="DataSource"/> from the collection.
		/// </summary>
		/// <param name="dataSource">The <see cref="DataSource"/> to remove.</param>
		public void Remove(DataSource dataSource)
		{
			BRemove(dataSource);
		}

		/// <summary>
		///   Remove the specified <see cref="DataSource"/> from the collection.
		/// </summary>
		/// <param name="index">The index of the <see cref="DataSource"/> to remove.</param>
		public void RemoveAt(int index)
		{
			BRemoveAt(index);
		}

		/// <summary>
		///	  Remove a specified number of <see cref="DataSource"/> objects from the collection, starting at the specified index.
		/// </summary>
		/// <param name="index">The index to start.</param>
		/// <param name="count">The number of items to remove.</param>
		public void RemoveRange(int index, int count)
		{
			BRemoveRange(index, count);
		}

		/// <summary>
		///   Insert the specified <see cref="DataSource"/> into the collection at the specified index. 
		/// </summary>
		/// <param name="index">The index at which to insert the <see cref="DataSource"/>.</param>
		/// <param name="dataSource">The <see cref="DataSource"/> to insert.</param>
		public void Insert(int index, DataSource dataSource)
		{
			BInsert(index, dataSource);
		}

		/// <summary>
		///   Insert the subelements of the specified <see cref="DataSourceCollection"/> into this collection at the specified index.
		/// </summary>
		/// <param name="index">The index at which to insert.</param>
		/// <param name="dc">The <see cref="DataSourceCollection"/> whoses subelements are to be inserted.</param>
		public void InsertRange(int index, DataSourceCollection dc)
		{
			// Inserts the items of dc's list in their order starting at index; dc must not be
			// null.
			BInsertRange(index,dc.list);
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
		///   Determines whether the specifed <see cref="DataSource"/> is in the collection.
		/// </summary>
		/// <param name="dataSource">The <see cref="DataSource"/> to search for within the collection.</param>
		/// <returns>
		///	  Whether or not the specified <see cref="DataSource"/> is in the collection.
		/// </returns>
		public Boolean Contains(DataSource dataSource) 
		{
			return(BContains(dataSource));
		}

		/// <summary>
		///   Determines the index of the specified <see cref="DataSource"/>.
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
		///   Clone this collection, returning a deep copy. 
		/// </summary>
		/// <returns>This collection's clone.</returns>
		public DataSourceCollection Clone()
		{
			// The clone is presized to the current Count so copying does not grow the list.
			DataSourceCollection clone = new DataSourceCollection(this.Count);
			BClone(clone);
			return(clone);
		}

		/// <summary>	
		///   Return a new instance of this collection that represents only a range of the current instance's data.
		/// </summary>
		/// <param name="index">The index to start.</param>
		/// <param name="count">The number of items to return.</param>
		/// <returns>
		///   The specified range of data
		/// </returns>
		public DataSourceCollection GetRange(int index, int count)
		{
			// count is used both as the capacity and as the number of items taken from index
			// onward.
			DataSourceCollection dsc = new DataSourceCollection(count);
			BGetRange(index, count, dsc);
			return(dsc);
		}

		/// <summary>
		///	  Clear this collection.
		/// </summary>
		public void Clear()
		{
			BClear();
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
				// The "as" cast gives null instead of throwing if the stored item is not a
				// DataSource.
				return(BGetElementAt(index) as DataSource);				
			} 
			set
			{
				// The setter accepts any DataSource, including null, and passes it straight to the
				// base class.
				BSetElementAt(index,value);
			}
		}
		#endregion
	}
}
