/*
 * Holds slicers in an ordered list plus a keyed table inherited from DictionaryBase, and answers
 * queries across them: merged levels, measure detection, lookup by dimension, and a comma-joined
 * expression. A de-duplicated list of the slicers' dimensions is built lazily and cached in a
 * field. Every mutating method resets that cache to null so the next read rebuilds it. The file
 * also holds a small event-args wrapper, a hashtable keyed by lower-cased names, and a read-only
 * variant whose mutators are internal.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.Data.Slicers
{
	#region SlicerCollection
	/// <summary />
	public sealed class SlicerCollection : DictionaryBase, IAssignableEnumerator, ISlicerEnumerator
	{
		/// <summary>
		/// Cache behind Dimensions; null means it has not been built yet or was invalidated.
		/// </summary>
		private DimensionReadOnlyCollection dimensions;

		#region Constructors and destructor
		public SlicerCollection()
		{
			list = new ArrayList();
			hashtable = new Hashtable();

			// Sets the inherited caseSensitive flag and starts with no cached dimensions.
			caseSensitive = true;
			dimensions = null;
		}

		public SlicerCollection(int capacity)
		{
			list = new ArrayList(capacity);
			hashtable = new Hashtable(capacity);

			caseSensitive = true;
			dimensions = null;
		}
		#endregion

		public void Add(ISlicer slicer)
		{
			BAdd(slicer);
			dimensions = null;
		}

		public void AddRange(SlicerCollection slicers)
		{
			// Appends the other collection's underlying list at the end, then invalidates the
			// cache.
			BInsertRange(Count, slicers.list);
			dimensions = null;
		}

		/// <summary>
		/// Goes through Add one slicer at a time, so each insertion also clears the cache.
		/// </summary>
		public void AddRange(IEnumerable<ISlicer> slicers)
		{
			foreach (ISlicer slicer in slicers)
			{
				Add(slicer);
			}
		}

		public void Add(IAssignableEnumerator c)
		{
			// A null argument raises NullReferenceException, and items that are not slicers are
			// skipped without notice.
			if (c == null) { throw new NullReferenceException("Non null params"); }

			for (int a = 0; a < c.Count; a++)
			{
				if (c[a] is ISlicer)
				{
					Add(c[a] as ISlicer);
				}
			}
			dimensions = null;
		}

		public void Insert(int index, ISlicer slicer)
		{
			BInsert(index, slicer);
			dimensions = null;
		}

		public void Remove(ISlicer slicer)
		{
			BRemove(slicer);
			dimensions = null;
		}

		public void RemoveAt(int index)
		{
			BRemoveAt(index);
			dimensions = null;
		}

		public void Clear()
		{
			BClear();
			dimensions = null;
		}

		public bool Contains(ISlicer slicer)
		{
			return BContains(slicer);
		}

		public bool Contains(string slicerName)
		{
			return BContainsKey(slicerName);
		}

		public int IndexOf(ISlicer slicer)
		{
			return BIndexOf(slicer);
		}

		public int IndexOf(string slicerName)
		{
			return BIndexOfKey(slicerName);
		}

		/// <summary />
		public LevelReadOnlyCollection GetLevels()
		{
			// Merges the levels of all slicers in order and keeps the first level for each
			// UniqueName. For example, slicers with levels [A,B] and [B,C] give [A,B,C]. The list
			// is created lazily, and an empty collection is returned when no slicer has levels.
			LevelReadOnlyCollection retList = null;
			for (int a = 0; a < Count; a++)
			{
				LevelReadOnlyCollection slicerLevels = this[a].GetLevels();
				for (int b = 0; b < slicerLevels.Count; b++)
				{
					if (retList == null) { retList = new LevelReadOnlyCollection(); }

					if (!retList.Contains(slicerLevels[b].UniqueName))
					{
						retList.Add(slicerLevels[b]);
					}
				}
			}

			if (retList == null)
			{ return new LevelReadOnlyCollection(); }
			else
			{ return retList; }
		}

		/// <summary>
		/// Expects every slicer to have a non-null Dimensionality. Returns true as soon as one
		/// slicer sits on a measure dimension.
		/// </summary>
		public bool HasMeasures
		{
			get
			{
				for (int a = 0; a < Count; a++)
				{
					ISlicer slicer = this[a];
					if (slicer.Dimensionality.DimensionType == DimensionTypes.Measure) { return true; }
				}

				return false;
			}
		}

		/// <summary>
		/// Returns the first slicer on a measure dimension, or null if there is none.
		/// </summary>
		public ISlicer GetSlicerForMeasureDimension
		{
			get
			{
				for (int a = 0; a < Count; a++)
				{
					ISlicer slicer = this[a];
					if (slicer.Dimensionality.DimensionType == DimensionTypes.Measure) { return slicer; }
				}

				return null;
			}
		}

		public ISlicer GetSlicerForDimension(IDimension dimension)
		{
			for (int a = 0; a < Count; a++)
			{
				ISlicer slicer = this[a];
				// Interface == compares references, so only the very same dimension object
				// matches.
				if (slicer.Dimensionality == dimension) { return slicer; }
			}

			return null;
		}

		/// <summary>
		/// Builds a new collection holding the slicers whose dimension is not a measure dimension,
		/// in their original order.
		/// </summary>
		public SlicerCollection GetWithoutMeasures()
		{
			SlicerCollection retList = new SlicerCollection();
			for (int a = 0; a < Count; a++)
			{
				ISlicer slicer = this[a];
				if (slicer.Dimensionality.DimensionType != DimensionTypes.Measure)
				{ retList.Add(slicer); }
			}

			return retList;
		}

		public string GetUalExpression()
		{
			// An empty collection yields an empty string. Otherwise the expressions are joined by
			// commas with none trailing, for example "x,y".
			if (Count == 0) { return string.Empty; }

			StringBuilder retVal = new StringBuilder();
			retVal.Append(this[0].ToExpression());
			for (int a = 1; a < Count; a++)
			{
				ISlicer slicer = this[a];
				retVal.Append(",");
				retVal.Append(slicer.ToExpression());

			}

			return retVal.ToString();
		}

		#region Indexers
		public ISlicer this[int index]
		{
			get { return BGetElementAt(index) as ISlicer; }
		}

		public ISlicer this[string slicerName]
		{
			get { return BGetElementByKey(slicerName) as ISlicer; }
		}
		#endregion

		#region Properties
		public DimensionReadOnlyCollection Dimensions
		{
			get
			{
				// Rebuilt only after invalidation. Slicers without a dimensionality are skipped,
				// and each dimension UniqueName appears once. If every slicer lacks a
				// dimensionality, the cache stays null, null is returned, and the scan repeats on
				// the next read.
				if (dimensions == null)
				{
					if (Count == 0)
					{
						dimensions = new DimensionReadOnlyCollection();
					}
					else
					{
						for (int a = 0; a < Count; a++)
						{
							IDimension currentDimension = this[a].Dimensionality;
							if (currentDimension != null)
							{
								if (dimensions == null) { dimensions = new DimensionReadOnlyCollection(); }
								if (!dimensions.Contains(currentDimension.UniqueName))
								{
									dimensions.Add(currentDimension);
								}
							}
						}
					}
				}

				return dimensions;
			}
		}
		#endregion

		public AssignableCollection ToCollection()
		{
			AssignableCollection retList = new AssignableCollection(Count);
			retList.InsertRange(0, this);
			return retList;
		}

		public IAssignable[] ToArray()
		{
			// Copies the underlying list into an array typed as IAssignable.
			return (IAssignable[])list.ToArray(typeof(IAssignable));
		}

		#region IAssignableEnumerator Members
		IAssignable IAssignableEnumerator.this[int index]
		{
			get { return BGetElementAt(index) as IAssignable; }
		}

		IEnumerator<IAssignable> IEnumerable<IAssignable>.GetEnumerator()
		{
			// Enumerates only the list items that are IAssignable.
			return list.OfType<IAssignable>().GetEnumerator();
		}

		int IAssignableEnumerator.Count
		{
			get { return Count; }
		}

		#endregion

		#region ISlicerEnumerator Members
		int ISlicerEnumerator.Count
		{
			get { return Count; }
		}
		#endregion
	}
	#endregion

	#region SlicerEventArgs
	/// <summary>
	/// Read-only carrier for the slicer an event refers to.
	/// </summary>
	public class SlicerEventArgs
	{
		ISlicer _Slicer = null;

		internal SlicerEventArgs(ISlicer slicer)
		{
			this._Slicer = slicer;
		}

		public ISlicer Slicer
		{
			get { return this._Slicer; }
		}
	}
	#endregion

	#region SlicerHashtable
	/// <summary>
	/// Wraps a Hashtable and lower-cases every key on add, remove, lookup and ContainsKey, so
	/// "Sales" and "sales" address one entry. Add throws on a duplicate lower-cased key, and a null
	/// key throws when it is lowered.
	/// </summary>
	public class SlicerHashtable
	{
		private System.Collections.Hashtable _Hashtable;

		public SlicerHashtable()
		{
			this._Hashtable = new System.Collections.Hashtable();
		}

		public SlicerHashtable(int capacity)
		{
			this._Hashtable = new System.Collections.Hashtable(capacity);
		}

		#region Methods
		public void Add(string key, ISlicer slicer)
		{
			this._Hashtable.Add(key.ToLower(), slicer);
		}

		public void Remove(string key)
		{
			this._Hashtable.Remove(key.ToLower());
		}

		public void Clear()
		{
			this._Hashtable.Clear();
		}
		#endregion

		#region Properties
		public bool ContainsKey(string key)
		{
			return this._Hashtable.ContainsKey(key.ToLower());
		}

		public int Count
		{
			get
			{
				return this._Hashtable.Count;
			}
		}

		public ISlicer this[string key]
		{
			get
			{
				// A missing key gives null.
				return this._Hashtable[key.ToLower()] as ISlicer;
			}
		}
		#endregion
	}
	#endregion

	#region SlicerReadOnlyCollection
	/// <summary />
	public class SlicerReadOnlyCollection : DictionaryBase, ISlicerEnumerator
	{
		/// <summary>
		/// Unlike SlicerCollection, this constructor does not set caseSensitive. Only internal code
		/// can add to, append to or clear this collection.
		/// </summary>
		public SlicerReadOnlyCollection()
		{
			list = new ArrayList();
			hashtable = new Hashtable();
		}

		internal void Add(ISlicer slicer)
		{
			BAdd(slicer);
		}

		internal void AddRange(SlicerReadOnlyCollection range)
		{
			BInsertRange(Count, range.list);
		}

		internal void Clear()
		{
			BClear();
		}

		/// <summary />
		public bool Contains(ISlicer slicer)
		{
			return BContains(slicer);
		}

		/// <summary />
		public bool Contains(string slicerName)
		{
			return BContainsKey(slicerName);
		}

		/// <summary />
		public int IndexOf(ISlicer slicer)
		{
			return BIndexOf(slicer);
		}

		/// <summary />
		public int IndexOf(string slicerName)
		{
			return BIndexOfKey(slicerName);
		}

		/// <summary />
		public ISlicer this[int index]
		{
			get
			{
				return BGetElementAt(index) as ISlicer;
			}
		}

		/// <summary />
		public ISlicer this[string slicerName]
		{
			get
			{
				return BGetElementByKey(slicerName) as ISlicer;
			}
		}

		#region ISlicerEnumerator Members

		int ISlicerEnumerator.Count
		{
			get { return Count; }
		}

		#endregion
	}
	#endregion
}
