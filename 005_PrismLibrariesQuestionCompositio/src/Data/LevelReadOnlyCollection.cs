using System;
using System.Collections;

using Prism;

using Prism.Runtime; 
using Prism.Runtime.Common;
using Prism.Runtime.Common.Sorting;
using Prism.Runtime.Common.Collections;

using Prism.Libraries.QuestionComposition.Tools;
using Prism.Libraries.QuestionComposition.Serialization;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.Data
{
	/// <summary>
	/// Represents a collection that contains levels.
	/// </summary>
	/// <remarks>
	/// This is a typed wrapper for the DictionaryBase class.
	/// </remarks>
	public class LevelReadOnlyCollection : DictionaryBase, ILevelEnumerator, ISerializableEnumerator
	{				
		/// <summary>
		/// Cleared by Add, Clear and RemoveAt.
		/// </summary>
		LevelReadOnlyCollection sortedCollection;

		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="LevelReadOnlyCollection"/> class.
		/// </summary>
		internal LevelReadOnlyCollection()			
		{
			this.list = new ArrayList();
			this.hashtable = new Hashtable();
			// Unique-name lookups are case sensitive.
			this.caseSensitive = true;
			this.sortedCollection = null;
		}

		#endregion

		#region Sorting		

		/// <summary>
		/// Consumes both inputs, removing each element as it is taken, so callers must pass copies.
		/// Using &lt;= takes the left element on equal ordinals, which keeps the merge stable. For
		/// example, left 1,4 and right 2,4 gives 1,2,4(left),4(right).
		/// </summary>
		static LevelReadOnlyCollection Merge(LevelReadOnlyCollection left, LevelReadOnlyCollection right)
		{
			LevelReadOnlyCollection result = new LevelReadOnlyCollection();

			while (left.Count > 0 || right.Count > 0)
			{
				if (left.Count > 0)
				{
					if (right.Count == 0 || left[0].Ordinal <= right[0].Ordinal)
					{
						result.Add(left[0]);
						left.RemoveAt(0);
						continue;
					}
				}

				result.Add(right[0]);
				right.RemoveAt(0);
			}

			return result;
		}

		/// <summary>
		/// Splits at Count / 2 and sorts each half. For example, ordinals 3,1,2 split into [3] and
		/// [1,2], and merge to 1,2,3. Collections of zero or one element are returned as given.
		/// </summary>
		static LevelReadOnlyCollection MergeSortByOrdinal(LevelReadOnlyCollection levelCollection)
		{
			if(levelCollection.Count <= 1)		
				return levelCollection;
		
			int middle = levelCollection.Count / 2;

            // GetRange builds new collections, so the destructive merge never touches the caller's
            // collection.
            LevelReadOnlyCollection left = levelCollection.GetRange(0, middle);
            LevelReadOnlyCollection right = levelCollection.GetRange(middle, levelCollection.Count - middle);

			left = MergeSortByOrdinal(left);
			right = MergeSortByOrdinal(right);

            return Merge(left, right);
		}
		#endregion

		#region Public Methods

		/// <summary>
		/// Adds a new element to the end of the collection.
		/// </summary>
		/// <param name="level"></param>
		internal void Add(ILevel level)
		{
			this.BAdd(level);
			this.sortedCollection = null;
		}

		/// <summary>
		/// Inserts a new element at a specified position.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="level"></param>
		internal void Insert(int index, ILevel level)
		{
			this.BInsert(index, level);
		}

		/// <summary>
		/// Removes all elements from the collection.
		/// </summary>
		internal void Clear()
		{
			this.BClear();
			this.sortedCollection = null;
		}

		/// <summary>
		/// Removes a element from the collection.
		/// </summary>
		/// <param name="uniqueName"></param>
		internal void Remove(string uniqueName)
		{
			this.BRemoveKey(uniqueName);
		}			

		/// <summary>
		/// Removes an element from a specified position.
		/// </summary>
		/// <param name="index"></param>
		internal void RemoveAt(int index)
		{
			this.BRemoveAt(index);
			this.sortedCollection = null;
		}		

		/// <summary>
		/// Adds the elements of another <see cref="LevelReadOnlyCollection"/> to the end of the collection.
		/// </summary>
		/// <param name="levels"></param>
		public void AddRange(LevelReadOnlyCollection levels)
		{
			for(int i = 0; i < levels.Count; i++)
				this.BAdd(levels[i]);
		}

		/// <summary>
		/// Searches for a specified element.
		/// </summary>
		/// <param name="level"></param>
		/// <returns></returns>
		public int IndexOf(ILevel level)
		{
			return this.BIndexOf(level);
		}

		/// <summary>
		/// Searches for a specified element.
		/// </summary>
		/// <param name="levelUniqueName"></param>
		/// <returns></returns>
		public int IndexOf(string levelUniqueName)
		{
			return this.BIndexOfKey(levelUniqueName);
		}

		/// <summary>
		/// Gets the value of the specified key.
		/// </summary>
		/// <param name="id"></param>		
		/// <param name="level"></param>		
		/// <returns></returns>
		public bool TryGet(string id, out ILevel level)
		{
			// Relies on the string indexer returning null for an unknown unique name instead of
			// throwing.
			level = this[id];
			return (level != null);
		}

		/// <summary>
		/// Determines whether the <see cref="LevelReadOnlyCollection"/> contains a specified object.
		/// </summary>
		/// <param name="level"></param>
		/// <returns></returns>
		public bool Contains(ILevel level)
		{
			return this.BContains(level);
		}

		/// <summary>
		/// Determines whether the <see cref="LevelReadOnlyCollection"/> contains a specified key.
		/// </summary>
		/// <param name="levelUniqueName"></param>
		/// <returns></returns>
		public bool Contains(string levelUniqueName)
		{
			return this.BContainsKey(levelUniqueName);
		}

		/// <summary>
		/// Returns a <see cref="LevelReadOnlyCollection"/> which represents a subset of the elements in the source <see cref="LevelReadOnlyCollection"/>.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="count"></param>
		/// <returns></returns>
		public LevelReadOnlyCollection GetRange(int index, int count)
		{
			LevelReadOnlyCollection levelCollection = new LevelReadOnlyCollection();

			this.BGetRange(index, count, levelCollection);

			return levelCollection;
		}

		/// <summary>
		/// Returns a new sorted collection and leaves this one in its original order. An empty
		/// source yields a new empty collection.
		/// </summary>
		public LevelReadOnlyCollection SortByOrdinal()
		{
			if(this.Count == 0)
				return new LevelReadOnlyCollection();

			return MergeSortByOrdinal(GetRange(0, this.Count));
		}

		/// <summary>
		/// Returns a <see cref="LevelDictionary"/> which holds all elements of the source <see cref="LevelReadOnlyCollection"/>.
		/// </summary>
		/// <returns></returns>
		public LevelDictionary LevelDictionary()
		{
			LevelDictionary clone = new LevelDictionary();

			for(int i = 0; i < this.Count ; i++)
				clone.Add(this[i]);

			return clone;
		}
		#endregion

		#region Public Properties
		
		/// <summary>
		/// Gets the value with the specified numerical index.
		/// </summary>
		public ILevel this[long index]
		{
			get
			{
				// The long index goes through Convert.ToInt32, so a value outside the int range
				// throws OverflowException.
				return this.BGetElementAt(Convert.ToInt32(index)) as ILevel;
			}
		}

		/// <summary>
		/// Gets the value with the specified string key.
		/// </summary>
		public ILevel this[string uniqueName]
		{
			// The key is checked first so a missing unique name gives null rather than a lookup
			// failure.
			get
			{
				if(this.Contains(uniqueName))				
					return this.BGetElementByKey(uniqueName) as ILevel;
				return null;
			}
		}		

		#endregion

		#region ISerializableEnumerator Members

		ISerializable ISerializableEnumerator.this[int index]
		{
			get
			{
				return this[index];
			}
		}

		int ISerializableEnumerator.Count
		{
			get
			{
				return this.Count;
			}
		}

		#endregion

		#region ILevelEnumerator Members

		int ILevelEnumerator.Count
		{
			get { return this.Count; }
		}

		#endregion
	}
}
