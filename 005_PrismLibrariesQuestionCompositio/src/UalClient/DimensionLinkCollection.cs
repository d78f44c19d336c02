/*
 * Keeps dimension links in a keyed collection that preserves insertion order, with case
 * sensitivity turned off, and answers which links touch a dimension or data source. The filter
 * methods scan every link and return a new collection, and the pairwise Contains overloads chain
 * two such filters. Lookups by a pair of dimensions build the key with DimensionLink.GetKey, so
 * they only find a link stored under that key.
 */
using System.Collections;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.UalClient
{
	public class DimensionLinkCollection : DictionaryBase
	{
		#region Constructor.

		/// <summary>
		/// Starts with room for five links; both stores grow as needed.
		/// </summary>
		public DimensionLinkCollection() : this(5)
		{
		}

		public DimensionLinkCollection(int capacity)
		{
			list = new ArrayList(capacity);
			hashtable = new Hashtable(capacity);
			caseSensitive = false;
		}

		#endregion

		#region Add, Remove methods.

		public void Add(DimensionLinkCollection links)
		{
			if (links == null)
				throw Exceptions.NullReference("links");

			//
			// Add all the links that are not already included in the collection.
			//
			for (int thruLink = 0; thruLink < links.Count; thruLink++)
			{
				// Links whose key is already present are skipped, so merging an overlapping
				// collection keeps the existing link and adds only new keys.
				if (!Contains(links[thruLink].Key)) Add(links[thruLink]);
			}
		}

		public void Add(DimensionLink dimensionLink)
		{
			BAdd((IDictionaryElement)dimensionLink);
		}

		public void RemoveAt(int index)
		{
			BRemoveAt(index);
		}

		public void Remove(DimensionLink dimensionLink)
		{
			BRemove((IDictionaryElement)dimensionLink);
		}

		public void Clear()
		{
			BClear();
		}

		#endregion

		#region Contains, IndexOf methods.

		public bool Contains(IDimension dimension1, IDimension dimension2)
		{
			if (dimension1 == null || dimension2 == null) return false;
			DimensionLinkCollection linksForDimension1 = GetForDimension(dimension1);
			// First keeps the links touching dimension1, then keeps those that also touch
			// dimension2; any survivor means the two are linked. When both arguments are the same
			// dimension, any link touching it counts.
			DimensionLinkCollection linksForDimension2 = linksForDimension1.GetForDimension(dimension2);
			return (linksForDimension2.Count > 0);
		}

		public bool Contains(DataSource dataSource1, DataSource dataSource2)
		{
			if (dataSource1 == null || dataSource2 == null) return false;
			DimensionLinkCollection linksForDataSource1 = GetForDataSource(dataSource1);
			DimensionLinkCollection linksForDataSource2 = linksForDataSource1.GetForDataSource(dataSource2);
			return (linksForDataSource2.Count > 0);
		}

		public bool Contains(object key)
		{
			// A null key gives false here instead of being passed to the base lookup.
			if (key == null) return false;
			return BContainsKey(key);
		}

		public int IndexOf(IDimension dimension1, IDimension dimension2)
		{
			if (dimension1 == null || dimension2 == null) return -1;
			// Builds the same key the link is stored under, so the result does not depend on
			// guessing the order the link was created with.
			string key = DimensionLink.GetKey(dimension1, dimension2);
			return BIndexOfKey(key);
		}

		#endregion

		#region GetForDimension, HasForDimension methods.

		public bool HasForDimension(IDimension dimension)
		{
			if (dimension == null) return false;
			for (int thruLink = 0; thruLink < Count; thruLink++)
			{
				if (this[thruLink].Dimension1 == dimension || this[thruLink].Dimension2 == dimension)
					return true;
			}
			return false;
		}

		public DimensionLinkCollection GetForDimension(IDimension dimension)
		{
			// A null dimension gives an empty collection rather than null, so callers can chain
			// filters or test Count directly.
			if (dimension == null) return new DimensionLinkCollection();

			DimensionLinkCollection links = new DimensionLinkCollection();
			for (int thruLink = 0; thruLink < Count; thruLink++)
			{
				if (this[thruLink].Dimension1 == dimension || this[thruLink].Dimension2 == dimension)
					links.Add(this[thruLink]);
			}
			return links;
		}

		public DimensionLinkCollection GetForDataSource(DataSource dataSource)
		{
			if (dataSource == null) return new DimensionLinkCollection();

			DimensionLinkCollection links = new DimensionLinkCollection();
			for (int thruLink = 0; thruLink < Count; thruLink++)
			{
				// A link matches when the parent data source of either of its dimensions is this
				// data source, compared by reference.
				if (this[thruLink].Dimension1.ParentDataSource == dataSource || this[thruLink].Dimension2.ParentDataSource == dataSource)
					links.Add(this[thruLink]);
			}
			return links;
		}

		public bool HasForDataSource(DataSource dataSource)
		{
			if (dataSource == null) return false;
			for (int thruLink = 0; thruLink < Count; thruLink++)
			{
				if (this[thruLink].Dimension1.ParentDataSource == dataSource || this[thruLink].Dimension2.ParentDataSource == dataSource)
					return true;
			}
			return false;
		}

		#endregion

		#region Public read-only properties.

		public bool IsEmpty
		{
			get { return (Count == 0); }
		}

		public DimensionLink this[int index]
		{
			// The as cast yields null for an element that is not a DimensionLink.
			get { return BGetElementAt(index) as DimensionLink; }
		}

		public DimensionLink this[IDimension dimension1, IDimension dimension2]
		{
			get
			{
				string key = DimensionLink.GetKey(dimension1, dimension2);
				return BGetElementByKey(key) as DimensionLink;
			}
		}

		public DimensionLink this[string key]
		{
			get { return BGetElementByKey(key) as DimensionLink; }
		}
		#endregion
	}
}
