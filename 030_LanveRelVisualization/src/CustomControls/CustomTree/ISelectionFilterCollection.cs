/*
 * An ordered, keyed collection of ISelectionFilter on top of the Prism DictionaryBase. Every
 * operation is passed to the base B-prefixed calls, using the list and hashtable storage set up in
 * the constructor. Contains checks by key only. The typed indexers cast with as, so an element of
 * another type reads as null instead of raising an error.
 */
using System.Collections;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace LanveRel.Visualization.CustomControls.CustomTree
{
	/// <summary>
	/// Collection of ISelectionFilter
	/// </summary>
	/// <remarks>
	/// $NOTE$ : operation is not thread-safe
	/// </remarks>
	public class ISelectionFilterCollection: DictionaryBase 	
	{
		#region Constructor

		public ISelectionFilterCollection() 
		{
			// Sets up the base class's list and hashtable storage fields used by the calls below.
			list		= new ArrayList();
			hashtable	= new Hashtable();
		}
		#endregion
		#region Public methods

		public virtual bool Contains(object key) 
		{
			return BContainsKey(key);
		}

		public virtual void Add(ISelectionFilter filter) 
		{
			BAdd(filter);
		}

        public virtual void Remove(ISelectionFilter filter)
		{
			BRemove(filter);
		}

		public virtual void Remove(object key) 
		{
			BRemoveKey(key);
		}

		public virtual void Clear() 
		{
			BClear();
		}
		#endregion
		#region Read- Only properties

        public virtual bool IsEmpty
        {
            get { return Count == 0; }
        }

        public virtual ISelectionFilter this[int index]
        {
            // The as cast returns null when the stored element is not an ISelectionFilter.
            get { return BGetElementAt(index) as ISelectionFilter; }
        }	
        public virtual ISelectionFilter this[object key]
        {
            get { return BGetElementByKey(key) as ISelectionFilter;}
        }	
		
		#endregion
	}
}
