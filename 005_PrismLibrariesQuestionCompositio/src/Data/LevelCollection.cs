using System;
using System.Collections;

using Prism;

using Prism.Runtime; 
using Prism.Runtime.Common;
using Prism.Runtime.Common.Sorting;
using Prism.Runtime.Common.Collections;

using Prism.Libraries.QuestionComposition.Tools;
using Prism.Libraries.QuestionComposition.Tools.Collections;
using CollectionBase = Prism.Runtime.Common.Collections.CollectionBase;

namespace Prism.Libraries.QuestionComposition.Data
{
	/// <summary>
	/// Represents a collection that contains levels.
	/// </summary>
	/// <remarks>
	/// This is a typed wrapper for the CollectionBase class.
	/// </remarks>
	public class LevelCollection : CollectionBase, ILevelEnumerator
	{
		#region Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="LevelCollection"/> class.
		/// </summary>
		public LevelCollection()
		{
			// Elements are kept in insertion order with no key lookup; the same level can be added
			// twice.
			this.list = new ArrayList();			
		}

		#endregion

		#region Public Methods

		/// <summary>
		/// Adds a new element to the end of the collection.
		/// </summary>
		/// <param name="level"></param>
		public void Add(ILevel level)
		{
			this.BAdd(level);
		}

		/// <summary>
		/// Inserts a new element at a specified position.
		/// </summary>
		/// <param name="index"></param>
		/// <param name="level"></param>
		public void Insert(int index, ILevel level)
		{
			this.BInsert(index, level);
		}		
		
		/// <summary>
		/// Removes an element from a specified position.
		/// </summary>
		/// <param name="index"></param>
		public void RemoveAt(int index)
		{
			this.BRemoveAt(index);
		}				

		/// <summary>
		/// Removes a element from the collection.
		/// </summary>
		/// <param name="level"></param>
		public void Remove(ILevel level)
		{
			this.BRemove(level);
		}

		/// <summary>
		/// Removes all elements from the collection.
		/// </summary>
		public void Clear()
		{
			this.BClear();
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
		/// Determines whether the <see cref="LevelCollection"/> contains a specified object.
		/// </summary>
		/// <param name="level"></param>
		/// <returns></returns>
		public bool Contains(ILevel level)
		{

			return this.BContains(level);
		}

		#endregion

		#region Public Properties

		/// <summary>
		/// The long index goes through Convert.ToInt32, so a value outside the int range throws
		/// OverflowException rather than wrapping.
		/// </summary>
		public ILevel this[long index]
		{
			get
			{
				return this.BGetElementAt(Convert.ToInt32(index)) as ILevel;
			}
		}		

		#endregion

		#region ILevelEnumerator Members

		/// <summary>
		/// Explicit implementation so ILevelEnumerator users see the same count as the collection.
		/// </summary>
		int ILevelEnumerator.Count
		{
			get
			{
				return this.Count;
			}
		}

		#endregion
	}
}
