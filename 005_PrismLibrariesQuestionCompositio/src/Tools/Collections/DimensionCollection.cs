using System.Collections;
using System.Collections.Generic;

using System.Linq;

using Prism.Libraries.QuestionComposition.Data;

using Prism.Runtime.Common.Collections;
using CollectionBase = Prism.Runtime.Common.Collections.CollectionBase;

namespace Prism.Libraries.QuestionComposition.Tools.Collections
{
	/// <summary>
	///   This collection provides friendly, easy-to-understand methods you can use to work with
	///   dimensions. Dimensions are contained in a CollectionBase, which allows you to access
	///   them sequentially.
	/// </summary>
	public sealed class DimensionCollection : CollectionBase, IDimensionEnumerator, IList<IDimension>
	{
		/// <summary>
		///   Constructor. Initalizes a new instance of this class.
		/// </summary>
		public DimensionCollection() : base()
		{
			// The base class works on list, so it must be assigned before any other member is
			// used.
			list = new ArrayList();
		}
		
		/// <summary>
		///   Constructor. Initalizes a new instance of this class.
		/// </summary>
		public DimensionCollection(int capacity) : base()
		{
			list = new ArrayList(capacity);
		}
		

		#region Public methods
		
		/// <summary>
		///   Add the specified <see cref="IDimension"/> to the collection.
		/// </summary>
		/// <param name="dimension">The <see cref="IDimension"/> to add.</param>
		public void Add(IDimension dimension)
		{
			BAdd(dimension);
		}

		/// <summary>
		///   Remove the specified <see cref="IDimension"/> from the collection.
		/// </summary>
		/// <param name="dimension">The <see cref="IDimension"/> to remove.</param>
		public bool Remove(IDimension dimension)
		{
			// Always returns true, even when the dimension was not in the collection.
			BRemove(dimension);
			return true;
		}

		/// <summary>
		///   Remove the specified <see cref="IDimension"/> from the collection.
		/// </summary>
		/// <param name="index">The index of the <see cref="IDimension"/> to remove.</param>
		public void RemoveAt(int index)
		{
			BRemoveAt(index);
		}

		/// <summary>
		///	  Remove a specified number of <see cref="IDimension"/> objects from the collection, starting at the specified index.
		/// </summary>
		/// <param name="index">The index to start.</param>
		/// <param name="count">The number of items to remove.</param>
		public void RemoveRange(int index, int count)
		{
			BRemoveRange(index, count);
		}

		/// <summary>
		///   Insert the specified <see cref="IDimension"/> into the collection at the specified index. 
		/// </summary>
		/// <param name="index">The index at which to insert the <see cref="IDimension"/>.</param>
		/// <param name="dimension">The <see cref="IDimension"/> to insert.</param>
		public void Insert(int index, IDimension dimension)
		{
			BInsert(index, dimension);
		}

		/// <summary>
		///   Insert the subelements of the specified <see cref="DimensionCollection"/> into this collection at the specified index.
		/// </summary>
		/// <param name="index">The index at which to insert.</param>
		/// <param name="dc">The <see cref="DimensionCollection"/> whoses subelements are to be inserted.</param>
		public void InsertRange(int index, DimensionCollection dc)
		{
			BInsertRange(index,dc.list);
		}

		/// <summary>
		///   Replace the specified <see cref="IDimension"/> with the specified new <see cref="IDimension"/>.
		/// </summary>
		/// <param name="oldDimension">The <see cref="IDimension"/> to replace.</param>
		/// <param name="newDimension">The new <see cref="IDimension"/>.</param>
		public void Replace(IDimension oldDimension,IDimension newDimension )
		{
			BReplace(oldDimension,newDimension);
		}

		/// <summary>
		///   Determines whether the specifed <see cref="IDimension"/> is in the collection.
		/// </summary>
		/// <param name="dimension">The <see cref="IDimension"/> to search for within the collection.</param>
		/// <returns>
		///	  Whether or not the specified <see cref="IDimension"/> is in the collection.
		/// </returns>
		public bool Contains(IDimension dimension) 
		{
			return(BContains(dimension));
		}

		/// <summary>
		///   Determines the index of the specified <see cref="IDimension"/>.
		/// </summary>
		/// <param name="dimension">The <see cref="IDimension"/> to find.</param>
		/// <returns>
		///   The index of the specified <see cref="IDimension"/>.
		/// </returns>
		public int IndexOf(IDimension dimension) 
		{
			return(BIndexOf(dimension));
		}

		/// <summary>
		///   Clone this collection, returning a deep copy. 
		/// </summary>
		/// <returns>This collection's clone.</returns>
		public DimensionCollection Clone()
		{
			// The clone is presized to the current Count.
			DimensionCollection clone = new DimensionCollection(Count);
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
		public DimensionCollection GetRange(int index, int count)
		{
			// count is both the capacity and the number of items taken from index.
			DimensionCollection dsc = new DimensionCollection(count);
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
		///   Gets or sets the <see cref="IDimension"/> at the specified index. 
		/// </summary>
		public IDimension this[int index] 
		{
			get
			{
				// The "as" cast yields null for a stored item that is not an IDimension.
				return(BGetElementAt(index) as IDimension);				
			} 
			set
			{
				BSetElementAt(index,value);
			}
		}
		#endregion

		#region IDimensionEnumerator Members

		/// <summary>
		/// Explicit implementation that forwards to the base Count.
		/// </summary>
		int IDimensionEnumerator.Count
		{
			get { return this.Count; }
		}

		#endregion

		#region IList<IDimension> Members

		/// <summary>
		/// Always reports writable, since Add, Remove and Insert change the list.
		/// </summary>
		bool ICollection<IDimension>.IsReadOnly
		{
			get { return false; }
		}
		void ICollection<IDimension>.CopyTo(IDimension[] array, int arrayIndex)
		{
			// Copies straight from the untyped list; any item that is not an IDimension makes the
			// copy throw.
			this.list.CopyTo(array, arrayIndex);
		}

		/// <summary>
		/// OfType skips items that are not IDimension, so the typed enumeration can give fewer
		/// items than Count.
		/// </summary>
		IEnumerator<IDimension> IEnumerable<IDimension>.GetEnumerator()
		{
			return (list.AsQueryable().OfType<IDimension>()).GetEnumerator();
		}
		/// <summary>
		/// Same value as base Count; exposed separately for ICollection&lt;IDimension&gt;.
		/// </summary>
		int ICollection<IDimension>.Count
		{
			get { return base.Count; }
		}
		#endregion
	}
}
