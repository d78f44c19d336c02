/*
 * An ordered, keyed collection of IDataReader on top of the Prism DictionaryBase. Lookups, adds
 * and removals all go through the base B-prefixed calls. The constructor provides the list and
 * hashtable storage. Unlike the command collection, Contains here takes only a key. The indexers
 * cast with as, so an element of another type reads as null.
 */
using System.Collections;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace LanveRel.Visualization.CustomControls.CustomTree
{
	/// <summary>
	/// Collection of IDataReader
	/// </summary>
	/// <remarks>
	/// $NOTE$ : operation is not thread-safe
	/// </remarks>
	public class IDataReaderCollection: DictionaryBase 	
	{
		#region Constructor

		/// <summary>
		/// Assigns the base class's list and hashtable storage fields, which the calls below rely
		/// on.
		/// </summary>
		public IDataReaderCollection() 
		{
			list		= new ArrayList();
			hashtable	= new Hashtable();
		}
		#endregion
		#region Public methods

		public virtual bool Contains(object key) 
		{
			return BContainsKey(key);
		}

		public virtual void Add(IDataReader reader) 
		{
			BAdd(reader);
		}

        public virtual void Remove(IDataReader reader)
		{
			BRemove(reader);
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

        public virtual IDataReader this[int index]
        {
            // The as cast returns null rather than throwing when the element is not an
            // IDataReader.
            get { return BGetElementAt(index) as IDataReader; }
        }	
        public virtual IDataReader this[object key]
        {
            get { return BGetElementByKey(key) as IDataReader;}
        }	
		
		#endregion
	}
}
