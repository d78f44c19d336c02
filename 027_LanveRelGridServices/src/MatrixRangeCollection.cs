/*
 * Holds matrix ranges both in order in an ArrayList and by Key in a Dictionary. It answers queries
 * over them: distinct measures, distinct dimensions, and a combined RangeTypes flag. The
 * DimensionRangeCollection and LevelRangeCollection built from its member ranges are cached and
 * rebuilt when contentChanged is set. Adds, inserts, removals and Clear set that flag. Through
 * explicit interface members, the same list is also exposed as assignables and members, using each
 * MemberRange's Member.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

using LanveRel.GridServices.Appearance;
namespace LanveRel.GridServices
{
	public class MatrixRangeCollection : ICollection, IAssignableEnumerator, IEnumerable<IAssignable>, IMemberEnumerator, IEnumerable<IMemberExpression>
	{
		protected ArrayList list;
		protected Dictionary<string, IMatrixRange> table;
		protected DimensionRangeCollection dRanges;
		protected LevelRangeCollection lRanges;
		/// <summary>
		/// Set by every add, insert, remove and Clear; cleared only when
		/// UpdateDimensionAndLevelCollections rebuilds the cached collections.
		/// </summary>
		protected bool contentChanged;

		#region Constructors
		public MatrixRangeCollection()
		{
			this.list = new ArrayList();
			this.table = new Dictionary<string, IMatrixRange>();
		}

		public MatrixRangeCollection(int size)
		{
			this.list = new ArrayList(size);
			this.table = new Dictionary<string, IMatrixRange>(size);
		}

		public MatrixRangeCollection(MatrixRangeCollection collection)
		{
			this.list = new ArrayList(collection.Count);
			this.table = new Dictionary<string, IMatrixRange>(collection.Count);

			for (int i = 0; i < collection.Count; i++)
			{
				Add(collection[i]);
			}
		}
		#endregion
		#region Methods

		/// <summary>
		/// Returns distinct measure members in order of first appearance; the dictionary only
		/// rejects repeats. Entries that are not member ranges, or that have no member, are
		/// skipped.
		/// </summary>
		public List<IMember> GetParticipatingMeasures()
		{
			List<IMember> list = new List<IMember>();
			Dictionary<IMember, bool> dict = new Dictionary<IMember, bool>();
			MemberRange mRange = null;
			for (int i = 0; i < this.list.Count; i++)
			{
				mRange = this.list[i] as MemberRange;
				if (mRange != null && mRange.Member != null)
				{
					if (mRange.Member.ParentDimension.DimensionType == DimensionTypes.Measure && !dict.ContainsKey(mRange.Member))
					{
						list.Add(mRange.Member);
						dict.Add(mRange.Member, true);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// A dimension comes from a member's parent dimension, a DimensionFieldRange's
		/// Dimensionality, or a FieldRange's parent field range's Dimensionality. Entries matching
		/// none of these add nothing, and each dimension appears once, at its first position.
		/// </summary>
		public List<IDimension> GetParticipatingDimensions()
		{
			Dictionary<IDimension, bool> dict = new Dictionary<IDimension, bool>();
			List<IDimension> list = new List<IDimension>();
			IDimension d;
			IMatrixRange mRange = null;
			for (int i = 0; i < this.list.Count; i++)
			{
				d = null;
				mRange = this.list[i] as IMatrixRange;
				if (mRange is MemberRange && (mRange as MemberRange).Member != null)
				{
					d = (mRange as MemberRange).Member.ParentDimension;
				}
				else
				{
					if (mRange is DimensionFieldRange)
					{
						d = (mRange as DimensionFieldRange).Dimensionality;
					}
					else
					{
						if (mRange is FieldRange && (mRange as FieldRange).ParentFieldRange != null)
						{
							d = (mRange as FieldRange).ParentFieldRange.Dimensionality;
						}
					}
				}
				if (d != null && !dict.ContainsKey(d))
				{
					list.Add(d);
					dict.Add(d, true);
				}
			}
			return list;
		}

		/// <summary>
		/// Flags from all entries are OR-ed together. Example: a calculated member of a Measure
		/// dimension plus a value range gives Members | Measures | CalculatedMembers |
		/// CalculatedMeasures | Values. A member range with a null Member still adds Members.
		/// </summary>
		public RangeTypes GenerateRangeTypes()
		{
			RangeTypes rtype = RangeTypes.None;
			IMatrixRange mRange = null;
			for (int i = 0; i < this.list.Count; i++)
			{
				mRange = this.list[i] as IMatrixRange;
				if (mRange is MemberRange)
				{
					rtype |= RangeTypes.Members;
					MemberRange mr = mRange as MemberRange;
					bool isCustomMember = mr.Member != null && mr.Member.ParentDimension.DimensionType == DimensionTypes.Measure;
					if (isCustomMember)
					{
						rtype |= RangeTypes.Measures;
					}
					if (mr.Member is CalculatedMember)
					{
						rtype |= RangeTypes.CalculatedMembers;
						if (isCustomMember)
						{
							rtype |= RangeTypes.CalculatedMeasures;
						}
					}
				}
				if (mRange is FieldRange)
				{
					rtype |= RangeTypes.Fields;
				}
				if (mRange is ValueRange)
				{
					rtype |= RangeTypes.Values;
				}
			}
			return rtype;
		}

		#endregion
		#region Properties

		internal ArrayList List
		{
			get
			{
				return this.list;
			}
		}

		public bool ContainsKey(string key)
		{
			return this.table.ContainsKey(key);
		}

		public bool TryGetValue(string key, out IMatrixRange range)
		{
			return this.table.TryGetValue(key, out range);
		}


		/// <summary>
		/// Returns null for a missing key instead of throwing.
		/// </summary>
		public virtual IMatrixRange this[string key]
		{
			get
			{
				IMatrixRange matrixRange = null;
				this.table.TryGetValue(key, out matrixRange);
				return matrixRange;
			}
		}


		public virtual IMatrixRange this[int index]
		{
			get
			{
				return this.list[index] as IMatrixRange;
			}
		}

		public int Count
		{
			get
			{
				return this.list.Count;
			}
		}

		internal ICollection InternalList
		{
			get
			{
				return this.list;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Entries are compared by reference and position, because != between interface-typed
		/// values is reference comparison.
		/// </summary>
		public bool Equals(MatrixRangeCollection b)
		{
			if (b == null || b.Count != this.Count)
				return false;
			bool isEqual = true;
			for (int i = 0; i < this.Count; i++)
			{
				if (b[i] != this[i])
				{
					isEqual = false;
					break;
				}
			}
			return isEqual;
		}

		public void Add(IAssignable assignable)
		{
		}

		/// <summary>
		/// Linear scan that compares Keys and returns the first match, or -1.
		/// </summary>
		public virtual int IndexOf(string uniqueName)
		{
			for (int i = 0; i < this.list.Count; i++)
			{
				if ((this.list[i] as IMatrixRange).Key == uniqueName)
				{
					return i;
				}
			}
			return -1;
		}

		public virtual int IndexOf(IMatrixRange range)
		{
			for (int i = 0; i < this.list.Count; i++)
			{
				if ((this.list[i] as IMatrixRange).Key == range.Key)
				{
					return i;
				}
			}
			return -1;
		}

		/// <summary>
		/// Unlike the overloads above, this one matches with ArrayList.IndexOf, which uses Equals
		/// rather than Key.
		/// </summary>
		public virtual int IndexOf(IMatrixRange range, int startIndex)
		{
			return this.list.IndexOf(range, startIndex);
		}

		public bool Contains(IMatrixRange range)
		{
			if (range == null || range.Key == null)
			{
				return false;
			}
			return this.table.ContainsKey(range.Key);
		}

		/// <summary>
		/// Ranges whose key is already present are skipped. contentChanged is set even when nothing
		/// is added.
		/// </summary>
		public virtual void Add(MatrixRangeCollection collection)
		{
			this.contentChanged = true;
			IMatrixRange range = null;
			for (int i = 0; i < collection.Count; i++)
			{
				range = collection[i];
				if (!this.table.ContainsKey(range.Key))
				{
					this.list.Add(range);
					this.table.Add(range.Key, range);
				}
			}
		}

		/// <summary>
		/// Dictionary.Add throws on a repeated or null key.
		/// </summary>
		public virtual void Add(IMatrixRange range)
		{
			this.contentChanged = true;
			this.list.Add(range);
			this.table.Add(range.Key, range);
		}

		/// <summary>
		/// Keys enter the table before any range enters the list. ArrayList.AddRange reads the
		/// collection through its CopyTo, which copies the inner list.
		/// </summary>
		public virtual void AddRange(MatrixRangeCollection ranges)
		{
			this.contentChanged = true;
			for (int i = 0; i < ranges.Count; i++)
			{
				this.table.Add(ranges[i].Key, ranges[i]);
			}
			if (ranges.Count > 0)
			{
				this.list.AddRange(ranges);
			}
		}

		public virtual void Insert(int index, IMatrixRange range)
		{
			this.contentChanged = true;
			this.list.Insert(index, range);
			this.table.Add(range.Key, range);
		}

		public virtual void InsertRange(int index, MatrixRangeCollection listOfRanges)
		{
			this.contentChanged = true;
			// The clone holds the same range objects, so the inserted entries are the same
			// references that the table is keyed with below.
			this.list.InsertRange(index, (listOfRanges.Clone() as MatrixRangeCollection).InternalList);
			for (int i = 0; i < listOfRanges.Count; i++)
			{
				this.table.Add(listOfRanges[i].Key, listOfRanges[i]);
			}
		}

		public virtual void InsertRange(int index, ArrayList listOfRanges)
		{
			this.contentChanged = true;
			// An empty list returns early but still marks the content as changed. Every item must
			// be an IMatrixRange, because the as cast below is dereferenced.
			if (listOfRanges.Count == 0)
				return;
			this.list.InsertRange(index, listOfRanges);
			for (int i = 0; i < listOfRanges.Count; i++)
			{
				this.table.Add((listOfRanges[i] as IMatrixRange).Key, listOfRanges[i] as IMatrixRange);
			}
		}

		/// <summary>
		/// Removes every equal entry by stored index, last index first, so the earlier positions
		/// stay valid.
		/// </summary>
		public virtual void Remove(IMatrixRange range)
		{
			this.contentChanged = true;
			ArrayList aux = new ArrayList();
			for (int i = 0; i < this.list.Count; i++)
			{
				// Matching uses each entry's Equals. The table entry is removed by range.Key even
				// when no list entry matched.
				if (this.list[i].Equals(range))
				{
					aux.Add(i);
				}
			}
			for (int i = aux.Count - 1; i >= 0; i--)
			{
				this.list.RemoveAt(Convert.ToInt32(aux[i]));
			}

			this.table.Remove(range.Key);
		}

		public virtual void Remove(string key)
		{
			this.contentChanged = true;
			// The Dictionary indexer throws KeyNotFoundException for an unknown key, whereas the
			// string-array overload skips missing keys.
			IMatrixRange range = this.table[key];
			ArrayList aux = new ArrayList();
			for (int i = 0; i < this.list.Count; i++)
			{
				if (this.list[i].Equals(range))
				{
					aux.Add(i);
				}
			}
			for (int i = aux.Count - 1; i >= 0; i--)
			{
				this.list.RemoveAt(Convert.ToInt32(aux[i]));
			}

			this.table.Remove(key);
		}

		public virtual void Remove(string[] keys)
		{
			this.contentChanged = true;
			for (int i = 0; i < keys.Length; i++)
			{
				if (this.table.ContainsKey(keys[i]))
				{
					IMatrixRange range = this.table[keys[i]];
					ArrayList aux = new ArrayList();
					for (int j = 0; j < this.list.Count; j++)
					{
						if (this.list[j].Equals(range))
						{
							aux.Add(j);
						}
					}
					for (int j = aux.Count - 1; j >= 0; j--)
					{
						this.list.RemoveAt(Convert.ToInt32(aux[j]));
					}

					this.table.Remove(keys[i]);
				}
			}
		}

		/// <summary>
		/// Removes every entry equal to the one at index, not only that position.
		/// </summary>
		public void Remove(int index)
		{
			this.contentChanged = true;
			IMatrixRange range = this.list[index] as IMatrixRange;
			ArrayList aux = new ArrayList();
			for (int i = 0; i < this.list.Count; i++)
			{
				if (this.list[i].Equals(range))
				{
					aux.Add(i);
				}
			}
			for (int i = aux.Count - 1; i >= 0; i--)
			{
				this.list.RemoveAt(Convert.ToInt32(aux[i]));
			}
			this.table.Remove(range.Key);
		}

		/// <summary>
		/// Every entry must be a MemberRange. Each one's children subtree is cleared before this
		/// list and table are emptied.
		/// </summary>
		public void ClearSubTree()
		{
			MemberRange memberRange = null;
			for (int i = 0; i < this.list.Count; i++)
			{
				memberRange = this.list[i] as MemberRange;
				memberRange.Children.ClearSubTree();
			}
			this.list.Clear();
			this.table.Clear();
		}

		/// <summary>
		/// New instances replace the old ones, so an ArrayList obtained earlier from List or
		/// InternalList keeps its contents.
		/// </summary>
		public void Clear()
		{
			this.contentChanged = true;
			this.list = new ArrayList();
			this.table = new Dictionary<string, IMatrixRange>();
		}

		/// <summary>
		/// Built lazily from the member ranges. It is rebuilt when null or empty, or after the
		/// list has changed.
		/// </summary>
		public DimensionRangeCollection DimensionRanges
		{
			get
			{
				if (this.contentChanged || this.dRanges == null || this.dRanges.Count == 0)
				{
					this.UpdateDimensionAndLevelCollections();
				}
				return dRanges;
			}
		}

		/// <summary>
		/// Shares the rebuild with DimensionRanges: whichever getter runs first after a change
		/// rebuilds both collections and clears contentChanged, so the other then returns its fresh
		/// result without rebuilding.
		/// </summary>
		public LevelRangeCollection LevelRanges
		{
			get
			{
				if (this.contentChanged || this.lRanges == null || this.lRanges.Count == 0)
				{
					this.UpdateDimensionAndLevelCollections();
				}
				return lRanges;
			}
		}

		/// <summary>
		/// Keys are concatenated with no separator.
		/// </summary>
		public override string ToString()
		{
			System.Text.StringBuilder rows = new System.Text.StringBuilder(this.list.Count);
			if (this.list.Count == 0)
			{
				return string.Empty;
			}
			for (int j = 0; j < this.list.Count; j++)
			{
				rows.Append((this.list[j] as IMatrixRange).Key);
			}
			return rows.ToString();
		}
		#endregion


		#region Utility Methods

		/// <summary>
		/// Rebuilds both collections from the member ranges, adding each member's dimension range
		/// and level range once, keyed by Key.
		/// </summary>
		protected void UpdateDimensionAndLevelCollections()
		{
			this.contentChanged = false;
			this.dRanges = new DimensionRangeCollection();
			this.lRanges = new LevelRangeCollection();

			for (int i = 0; i < this.list.Count; i++)
			{
				// Field and value ranges contribute nothing. Dimension and level ranges are added
				// in order of first appearance.
				if (this.list[i] is MemberRange)
				{
					MemberRange mRange = this.list[i] as MemberRange;
					if (!this.dRanges.ContainsKey(mRange.LevelRange.DimensionRange.Key))
					{
						this.dRanges.Add(mRange.LevelRange.DimensionRange);
					}
					if (!this.lRanges.ContainsKey(mRange.LevelRange.Key))
					{
						this.lRanges.Add(mRange.LevelRange);
					}
				}
			}
		}

		/// <summary>
		/// Shallow copy in list order; overridden by MemberRangeCollection so the copy keeps that
		/// type.
		/// </summary>
		public virtual object Clone()
		{
			MatrixRangeCollection clone = new MatrixRangeCollection(this.list.Count);
			for (int i = 0; i < this.list.Count; i++)
			{
				clone.Add(this.list[i] as IMatrixRange);
			}
			return clone;
		}

		#endregion



		#region ICollection

		public bool IsSynchronized
		{
			get { return false; }
		}

		public void CopyTo(Array array, int index)
		{
			this.list.CopyTo(array, index);
		}

		public object SyncRoot
		{
			get { return null; }
		}

		#endregion

		#region IEnumerable Members
		/// <summary>
		/// OfType drops entries that do not implement the requested interface, while the
		/// non-generic enumerator below returns every entry.
		/// </summary>
		IEnumerator<IMemberExpression> IEnumerable<IMemberExpression>.GetEnumerator()
		{
			
			return this.list.OfType<IMemberExpression>().GetEnumerator();
		}

		public IEnumerator<IMatrixRange> GetEnumerator()
		{
			return this.list.OfType<IMatrixRange>().GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return this.list.GetEnumerator();
		}

		#endregion

		#region IAssignableEnumerator Members

		/// <summary>
		/// Every entry must be a MemberRange, whereas the generic IAssignable enumerator simply
		/// skips other entries.
		/// </summary>
		IAssignable[] IAssignableEnumerator.ToArray()
		{
			 IAssignable[] array = new IAssignable[this.list.Count];
			for (int i = 0; i < this.list.Count; i++)
			{
				array[i] = (this.list[i] as MemberRange).Member;
			}
			return array;
		}

		AssignableCollection IAssignableEnumerator.ToCollection()
		{
			AssignableCollection collection = new AssignableCollection(this.Count);
			collection.InsertRange(0, this);
			return collection;
		}

		IEnumerator<IAssignable> IEnumerable<IAssignable>.GetEnumerator()
		{
			return this.list.OfType<MemberRange>().Select(range => (IAssignable)range.Member).GetEnumerator();
		}

		/// <summary>
		/// Returns null for entries that are not member ranges; the IMemberEnumerator indexer below
		/// has no such check.
		/// </summary>
		IAssignable IAssignableEnumerator.this[int index]
		{
			get
			{
				if (this.list[index] is MemberRange)
				{
					return (this.list[index] as MemberRange).Member;
				}
				return null;
			}
		}

		#endregion

		#region IMemberEnumerator Members


		IMember IMemberEnumerator.this[int index]
		{
			get
			{
				return (this.list[index] as MemberRange).Member;
			}
		} 
		#endregion


	}
}
