using System;
using System.Collections;




using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.ObjectModel;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data
{
	/// <summary>
	///	Declares a strongly type, read only, collection used to hold query sections	
	/// </summary>
	
	public class QuerySectionReadOnlyCollection : Prism.Runtime.Common.Collections.CollectionBase 
	{
		#region Fields
	
		/// <summary>
		/// Cached distinct dimensions of all sections; null means stale and is rebuilt on the next
		/// read of Dimensions.
		/// </summary>
		DimensionReadOnlyCollection dimensions;

		/// <summary>
		/// Cache of dimension to QuerySectionCollection built by GetCollectionForDimension; any
		/// change touching a dimension drops its entry so it is rebuilt.
		/// </summary>
		Hashtable _ListPerDimension;		
		#endregion

		#region Constructor
	
		/// <summary>
		///		Default constructor
		/// </summary>
		public QuerySectionReadOnlyCollection():this(5)
		{
    
		}
		

		#endregion

		#region Events
		/// <summary>
		///  Occurs when a query section is added to the collection
		/// </summary>
		public event QuerySectionEventHandler OnQuerySectionAdded
		{
			add
			{
OnQuerySectionAddedEvent.Add(value);
			}
			remove
			{
OnQuerySectionAddedEvent.Remove(value);
			}
		}
		/// <summary>
		///  Occurs when a query section is removed from the collection
		/// </summary>
		public event QuerySectionEventHandler OnQuerySectionRemoved
		{
			add
			{
OnQuerySectionRemovedEvent.Add(value);
			}
			remove
			{
OnQuerySectionRemovedEvent.Remove(value);
			}
		}
		#endregion

		#region Methods
	
		// use weak events as collections might be short lived
        private readonly WeakEvent<QuerySectionEventArgs>
            OnQuerySectionAddedEvent = new WeakEvent<QuerySectionEventArgs>("OnQuerySectionAdded");

		// use weak events as collections might be short lived
        private readonly WeakEvent<QuerySectionEventArgs>
            OnQuerySectionRemovedEvent = new WeakEvent<QuerySectionEventArgs>("OnQuerySectionRemoved");

		/// <summary>
		///		Constructor to create the collection with a given size
		/// </summary>
		public QuerySectionReadOnlyCollection(int capacity) 
		{
			this.list = new ArrayList(capacity); 
			this._ListPerDimension = new Hashtable(); 
            this.dimensions = null; 
		}
		

		/// <summary>
		///		Add a query section to the end of the collection
		/// </summary>
		internal void Add(QuerySection querySection)
		{ 
			// Adding a section invalidates only the cached group for its own dimension; groups for
			// other dimensions stay valid.
			base.BAdd(querySection); 
			IDimension dim	= querySection.Dimension;
			if (dim != null && this._ListPerDimension.Contains(dim)) 
            {
				this._ListPerDimension.Remove(dim); 
            }
			this.dimensions = null; 
			// Raised after the list and caches are updated, so handlers see the new state.
			this.OnQuerySectionAddedEvent.Raise(this, new QuerySectionEventArgs(querySection)); 
		}

		/// <summary>
		///		Remove a query section from the collection
		/// </summary>
		internal void Remove(QuerySection querySection)
		{ 
			// The section is removed from the list only and is not disposed, so the caller still
			// owns it.
			base.BRemove(querySection); // don't dispose
			this.dimensions = null; 
            IDimension dim = querySection.Dimension;
			if (dim != null && this._ListPerDimension.Contains(dim))
            {
				this._ListPerDimension.Remove(dim); 
            }
			this.OnQuerySectionRemovedEvent.Raise(this, new QuerySectionEventArgs(querySection));
		}

		/// <summary>
		///		Remove a query section at a particular index
		/// </summary>
		internal void RemoveAt(int index)
		{ 
			// Fetched before removal because the event and the cache invalidation need the removed
			// section.
			QuerySection	removedQuerySection = base.BGetElementAt(index) as QuerySection;
            this.dimensions = null;
			base.BRemoveAt(index);	// don't dispose
			IDimension dim = removedQuerySection.Dimension;
			if (dim != null && this._ListPerDimension.Contains(dim))
            {
                this._ListPerDimension.Remove(dim); 
            }
			this.OnQuerySectionRemovedEvent.Raise(this, new QuerySectionEventArgs(removedQuerySection));
		}
		
		/// <summary>
		///		Replace an existing query section (oldSection) with a new query section (newSection)
		/// </summary>
		internal void Replace(QuerySection newSection, QuerySection oldSection)
		{ 
			// Both the old and the new dimension groups are dropped, since the old one loses a
			// section and the new one gains it.
			base.BReplace(newSection, oldSection); 
			this.dimensions = null; 
			IDimension dim = oldSection.Dimension;
			if (dim != null && this._ListPerDimension.Contains(dim)) 
            {
				this._ListPerDimension.Remove(dim); 
            }
			dim =newSection.Dimension;
			if (dim != null && this._ListPerDimension.Contains(dim)) 
			{
				this._ListPerDimension.Remove(dim); 
            }
			// The removed event is raised before the added event, as if a Remove were followed by
			// an Add.
			this.OnQuerySectionRemovedEvent.Raise(this, new QuerySectionEventArgs(oldSection)); 
			this.OnQuerySectionAddedEvent.Raise(this, new QuerySectionEventArgs(newSection)); 
		}

		/// <summary>
		///		Insert a query section at a particular index
		/// </summary>
		internal void Insert(int index, QuerySection querySection) 
		{ 
			base.BInsert(index, querySection); 
			this.dimensions = null; 
			IDimension dim = querySection.Dimension;
			if (dim != null && this._ListPerDimension.Contains(dim)) 
            {
				this._ListPerDimension.Remove(dim); 
            }
			this.OnQuerySectionAddedEvent.Raise(this, new QuerySectionEventArgs(querySection)); 
		}
		
		/// <summary>
		///		Insert a range of query section at a particular index
		/// </summary>
		internal void InsertRange(int index, QuerySectionCollection querySections)
		{ 
			// Copied into an ArrayList because BInsertRange takes a plain list.
			ArrayList arr = new ArrayList(querySections.Count); 
            this.dimensions = null; 
			for(int i = 0; i < querySections.Count; i++) 
            {
                arr.Add(querySections[i]);
            }
			// The cached group for each inserted section's dimension is dropped, and an added event
			// is raised for each inserted section.
			base.BInsertRange(index, arr); 
			for(int i = 0; i < arr.Count; i++) 
            {
                QuerySection querySection = arr[i] as QuerySection;
                IDimension dim = querySection.Dimension;
                if (dim != null && this._ListPerDimension.Contains(dim))
                {
                    this._ListPerDimension.Remove(dim);
                }
                this.OnQuerySectionAddedEvent.Raise(this, new QuerySectionEventArgs(querySection));
            }
		}

		/// <summary>
		///		Clear the query sections
		/// </summary>
		internal void Clear()
	    { 
            this.dimensions = null; 
			// Removes one by one through RemoveAt so a removed event is raised for every section.
			while(base.Count > 0) 
			{
                this.RemoveAt(0);
            }
			// Also drops cached groups whose dimension is null or was never touched by RemoveAt.
			this._ListPerDimension.Clear(); 
		}

		/// <summary>
		///		Determines whether a query section is in the collection
		/// </summary>
		public bool Contains(QuerySection querySection)
		{ 
			return base.BContains(querySection); 
		}
		
		/// <summary>
		///		Returns the index of a particular query section
		/// </summary>
		public int IndexOf(QuerySection querySection) 
		{ 
			return base.BIndexOf(querySection); 
		}

		/// <summary>
		///		Returns a collection of query sections grouped on a particular dimension
		/// </summary>
		public QuerySectionCollection GetCollectionForDimension(IDimension dimension) 
		{ 
			if (dimension == null) 
            {
                throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("dimension"));
            }
			QuerySectionCollection coll; 
            
			// Groups are matched by reference equality of the dimension and built lazily on first
			// request; the same cached instance is returned until a change drops it.
			if (this._ListPerDimension.Contains(dimension)) 
			{
                coll = this._ListPerDimension[dimension] as QuerySectionCollection;
			}
			else 
			{
                coll = new QuerySectionCollection();
                for (int i = 0; i < base.Count; i++)
                {
                    if (this[i].Dimension == dimension)
                    {
                        coll.Add(this[i]);
                    }
                }
                this._ListPerDimension.Add(dimension, coll); 
			}
			return coll; 

		}

		/// <summary>
		///		Give a slicer, returns the query section that contains the slicer.
		///		If not found, returns null
		/// </summary>
		public QuerySection FindSectionBySlicer(ISlicer slicer) 
		{ 
			if (slicer == null) 
            {
                throw new ArgumentNullException(GeneralExceptionStrings.ArgumentCannotBeNull("slicer"));
            }
			// A slicer without a dimensionality cannot belong to any dimension group, so no
			// section is searched.
			if (slicer.Dimensionality == null)
            {
                return null;
            }
			else 
			{ 
				// Only sections of the slicer's dimension are searched, and the first one holding
				// the slicer wins.
				QuerySectionCollection qsc = this.GetCollectionForDimension(slicer.Dimensionality);
				for (int i=0; i < qsc.Count; i++)
				{
					if (qsc[i].Slicers.Contains(slicer))
					{
						return qsc[i];
					}
				}
			}
			return null; 
		}
		#endregion

		#region Properties

		/// <summary>
		///		Gets a particular query section at a particular index
		/// </summary>
		public QuerySection this[int index]
		{
			get 
			{ 
				return base.BGetElementAt(index) as QuerySection; 
			}
		}

		/// <summary>
		///		Gets a collection of dimensions ( each occurrence is distinct) for all query sections
		/// </summary>
		public DimensionReadOnlyCollection Dimensions
		{
			get
			{
			    // Rebuilt only when a mutation has cleared the cache; sections with a null
			    // dimension are skipped.
			    if (this.dimensions == null)
			    {
			        for (int i = 0; i < base.Count; i++)
			        {
                        if (this[i].Dimension != null)
                        {
                            if (this.dimensions == null)
                            {
                                // Do not remove following line; the parent data source is read on purpose
                                object parentDataSource = this[i].Dimension.ParentDataSource;
                                this.dimensions = new DimensionReadOnlyCollection();
                            }
                            // Dimensions are added for each section without a duplicate check
                            // here, so any distinctness depends on
                            // DimensionReadOnlyCollection.Add.
                            this.dimensions.Add(this[i].Dimension);
                        }
			        }
			    }
			    // An empty or all-null-dimension collection yields an empty collection, never
			    // null.
			    if(this.dimensions == null) 
				{
				   this.dimensions = new DimensionReadOnlyCollection();
				}

				return this.dimensions; 
			}
		}
		#endregion
	}
}
