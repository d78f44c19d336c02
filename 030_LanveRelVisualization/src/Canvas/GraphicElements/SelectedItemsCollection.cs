/*
 * Keeps selected TextualListItem objects in ascending order of their Index, so the first entry is
 * the lowest selected index and the last is treated as the focused item. Every insertion goes
 * through Add, which finds the position by a linear scan; duplicates are not rejected. Clear
 * deselects each item through SetSelection before emptying the list, whereas Remove and Dispose
 * only drop references.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace LanveRel.Visualization.Canvas.GraphicElements
{
	/// <summary>
	/// Classe per gestire una collezione di elementi selezionati tenendo provvisoriamente in memoria gli elementi svelti
	/// </summary>
	public class SelectedItemsCollection: IDisposable, IEnumerable<TextualListItem>, IEnumerable
	{
		private List<TextualListItem> oItems;
		
		internal SelectedItemsCollection()
		{
			oItems = new List<TextualListItem>();
		}

		internal SelectedItemsCollection(IEnumerable<TextualListItem> arr)
			: this()
		{
			// Items go through Add one by one, so the input order does not matter.
			foreach(TextualListItem it in arr)
			{
				Add(it);	
			}
		}

		internal void Add(TextualListItem item)
		{
			if(oItems.Count == 0)
			{
				oItems.Add(item);				
			}
			else
			{
				int i = 0;
				// Stops at the first item whose Index is not smaller: with indices [2, 5, 9],
				// adding 7 stops at 9 and gives [2, 5, 7, 9]; an item with an equal Index goes in
				// front of the existing one.
				for( ; i < oItems.Count && item.Index > oItems[i].Index; i++)
				{
				}
				oItems.Insert(i, item);
			}
		}

		internal void AddRange(SelectedItemsCollection items)
		{
			for(int i = 0 ; i < items.Count ; i ++)
			{
				Add(items[i]);
			}
		}

		internal void AddRange(TextualListItem[] items)
		{
			for(int i = 0 ; i < items.Length; i ++)
			{
				Add(items[i]);
			}
		}

		public void Remove(TextualListItem item)
		{
			// Removes the first occurrence only; the item's selection state is untouched.
			oItems.Remove(item);
		}

		public void Clear()
		{
			// Unselects each item before the list is emptied.
			for(int i = 0; i < oItems.Count; i++)
			{
				oItems[i].SetSelection(false);
			}
			oItems.Clear();
		}

		#region IsEmpty
		public bool IsEmpty
		{
			get
			{
				return oItems.Count == 0;
			}
		}
		#endregion

		#region FirstItem
		public TextualListItem FirstItem
		{
			get
			{
				if(oItems.Count > 0)
					return oItems[0];
				else
					return null;
			}
		}
		#endregion

		#region LastItem
		public TextualListItem LastItem
		{
			get
			{
				if(oItems.Count > 0)
					return oItems[oItems.Count - 1];
				else
					return null;
			}
		}
		#endregion

		#region FocusedItem
		public TextualListItem FocusedItem
		{
			get
			{
				// Same as LastItem: the item with the highest Index, or null when the selection is
				// empty.
				TextualListItem t = null;
				if(this.Count > 0)
					t = this[this.Count - 1];
				return t;
			}
		}
		#endregion

		public TextualListItem this[int index]
		{
			get
			{
				return(oItems[index]);
			}
		}

		public bool Contains(TextualListItem item)
		{
			// Null is rejected with an exception instead of being searched for.
			if(item == null)
				throw new NullReferenceException();
			return oItems.Contains(item);
		}

		public int IndexOf(TextualListItem item)
		{
			if(item == null)
				throw new NullReferenceException();
			return(oItems.IndexOf(item));
		}

		#region IDisposable Members
		public void Dispose()
		{
			// Items keep their selection state, and the collection cannot be used afterwards
			// because the list is dropped.
			for(int i = 0; i < oItems.Count; i++)
			{
				oItems[i] = null;
			}
			oItems.Clear();
			oItems = null;
		}
		#endregion

		#region Collection members
		public int Count
		{
			get
			{
				return(oItems.Count);
			}
		}

		public void CopyTo(TextualListItem[] arr, int index)
		{
			for(int i = 0, max = Math.Min(arr.Length, this.Count); i < max; i++)
			{
				arr[i + index] = this[i];
			}
		}

		public System.Collections.Generic.IEnumerator<TextualListItem> GetEnumerator()
		{
			return oItems.GetEnumerator();
		}

		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return oItems.GetEnumerator();
		}
		#endregion
	}
}
