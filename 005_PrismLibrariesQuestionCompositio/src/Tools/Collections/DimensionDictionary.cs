using System.Collections;
using System.Collections.Generic;
using System.Linq;

using Prism.Libraries.QuestionComposition.Data;

using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.Tools.Collections
{
	/// <summary>
	/// This class provides frienly, easy-to-use methods to work with dimensions,
	/// which are containd nin a DictionaryBase, allowing for faster lookups.
	/// </summary>
	public sealed class DimensionDictionary : DictionaryBase, IDimensionEnumerator
	{
		/// <summary>
		///   Constructor. Initalizes a new instance of this class.
		/// </summary>
		public DimensionDictionary() : base()
		{
			// Both the ordered list and the lookup table must be created, since the base class
			// keeps items in order and by unique name.
			list = new ArrayList();
			hashtable = new Hashtable();
		}

		/// <summary>
		///   Constructor. Initalizes a new instance of this class.
		/// </summary>
		public DimensionDictionary(int capacity) : base()
		{
			list = new ArrayList(capacity);
			hashtable = new Hashtable(capacity);
		}

        /// <summary>
        /// A null sequence gives an empty dictionary; items are added in enumeration order through
        /// Add.
        /// </summary>
        public DimensionDictionary(IEnumerable<IDimension> dims)
            : this()
        {
            if (dims != null)
            {
                foreach (IDimension dim in dims)
                {
                    this.Add(dim);
                }
            }
        }
		#region Public methods

		/// <summary>
		///   Add the provided <see cref="IDimension"/> the provided <see cref="DimensionCollection"/>
		///   to the collection.
		/// </summary>
		/// <param name="dims">The <see cref="DimensionCollection"/> to add.</param>
		public void Add(DimensionCollection dims)
		{
			// Items are added one by one in index order; dims must not be null.
			for (int i = 0; i < dims.Count; ++i)
			{
				this.Add(dims[i]);
			}
		}

		/// <summary>
		///   Add the provided <see cref="DimensionDictionary"/> to the collection.
		/// </summary>
		/// <param name="dims">The <see cref="DimensionDictionary"/> to add.</param>
		public void Add(DimensionDictionary dims)
		{
			// Items are added one by one in index order; dims must not be null.
			for (int i = 0; i < dims.Count; ++i)
			{
				this.Add(dims[i]);
			}
		}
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
		public void Remove(IDimension dimension)
		{
			BRemove(dimension);
		}

		/// <summary>
		///   Remove the <see cref="IDimension"/> with the specified unique name
		///   from the collection.
		/// </summary>
		/// <param name="dimensionUniqueName">The unique name of the <see cref="IDimension"/> to
		///   remove.</param>
		public void Remove(string dimensionUniqueName)
		{
			// Removes by the key the base class stores, here the dimension's unique name.
			BRemoveKey(dimensionUniqueName);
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
		///   Insert the subelements of the specified <see cref="DimensionDictionary"/> into this collection at the specified index.
		/// </summary>
		/// <param name="index">The index at which to insert.</param>
		/// <param name="dd">The <see cref="DimensionDictionary"/> whoses subelements are to be inserted.</param>
		public void InsertRange(int index, DimensionDictionary dd)
		{
			// Inserts the items of dd's list starting at index; dd must not be null.
			BInsertRange(index,dd.list);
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
		///	  Clear the contents of the collection.
		/// </summary>
		public void Clear() 
		{ 
			BClear(); 
		}


		/// <summary>
		///   Determines whether the collection contains the specifed <see cref="IDimension"/>.
		/// </summary>
		/// <param name="dimension">The <see cref="IDimension"/> to search for in the collection.</param>
		/// <returns>
		///	  Whether or not the specified <see cref="IDimension"/> is in the collection.
		/// </returns>

		public bool Contains(IDimension dimension) 
		{
			return(BContains(dimension));
		}

		/// <summary>
		///   Determines whether the collection contains the <see cref="IDimension"/> with the specifed
		///   unique name.
		/// </summary>
		/// <param name="dimensionUniqueName">The unique name of the <see cref="IDimension"/> to search for.</param>
		/// <returns> 
		///	  Whether or not the collection contains the specified <see cref="IDimension"/>.
		/// </returns>
		public bool Contains(string dimensionUniqueName) 
		{
			return(BContainsKey(dimensionUniqueName));
		}

		/// <summary>
		///   Determine the index of the specified <see cref="IDimension"/>.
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
		///   Determine the index of the specified <see cref="IDimension"/>.
		/// </summary>
		/// <param name="dimensionUniqueName">The name of the <see cref="IDimension"/> to find.</param>
		/// <returns>
		///   The index of the specified <see cref="IDimension"/>.
		/// </returns>
		public int IndexOf(string dimensionUniqueName) 
		{
			return(BIndexOfKey(dimensionUniqueName));
		}

		/// <summary>
		///   Return a clone (deep copy) of this collection.
		/// </summary>
		/// <returns>The clone.</returns>
		public DimensionDictionary Clone()
		{
			// The clone is presized to Count.
			DimensionDictionary clone = new DimensionDictionary(Count);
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
		public DimensionDictionary GetRange(int index,int count)
		{
			// count is both the capacity and the number of items taken starting at index.
			DimensionDictionary dd = new DimensionDictionary(count);
			BGetRange(index,count,dd);
			return(dd);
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
				return(BGetElementAt(index) as IDimension);				
			} 
			set
			{
				BSetElementAt(index,value);
			}
		}

		/// <summary>
		///   Gets the <see cref="IDimension"/> with the specified name.
		/// </summary>
		public IDimension this[string dimensionUniqueName]
		{
			get
			{
				// Returns null when no item is stored under that unique name or it is not an
				// IDimension.
				return(BGetElementByKey(dimensionUniqueName) as IDimension);
			}
		}
		#endregion
        #region IDimensionEnumerator Members

        /// <summary>
        /// The untyped enumerator yields every stored item, while the typed one skips items that
        /// are not IDimension.
        /// </summary>
        IEnumerator IEnumerable.GetEnumerator()
        {
            return (this.list.GetEnumerator());
        }

        IEnumerator<IDimension> IEnumerable<IDimension>.GetEnumerator()
        {
            // OfType filters the list, so the typed enumeration may give fewer items than Count.
            return (this.list.OfType<IDimension>().GetEnumerator());
        }

        int IDimensionEnumerator.Count
        {
            get { return this.Count; }
        }

        #endregion
    }
}
