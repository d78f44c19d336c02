/*
 * A dynamic-object list that keeps its items in a private List<object> and exposes them through
 * the generic and non-generic list and collection interfaces, each member forwarding to that list.
 * It adds a JSON-like ToString, typed enumeration, and a Clone that copies nested obj items
 * through their own Clone.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Prism.Runtime.Base.Tools;
using System.Collections;

namespace System.Dynamic
{
	public class arr : obj, IList<object>, ICollection, IList
	{
		#region fields

		private IList<object> _items;

		#endregion fields

		#region constructors

		public arr()
		{
			_items = new List<object>();
		}

		public arr(params object[] other)
		{
			_items = new List<object>();
			_items.AddRange(other);
		}

		public arr(IEnumerable<object> other)
		{
			_items = new List<object>();
			_items.AddRange(other);
		}

		#endregion constructors

		#region IList implementation

		bool System.Collections.IList.IsFixedSize { get { return false; } }

		public bool IsReadOnly { get { return false; } }

		public object this[int index] { get { return _items[index]; } set { _items[index] = value; } }

		/// <summary>
		/// Returns the new item's index, as IList.Add requires; after appending, this is the count
		/// minus one.
		/// </summary>
		public int Add(object value)
		{
			_items.Add(value);
			return _items.Count - 1;
		}

		public void Clear()
		{
			_items.Clear();
		}

		public bool Contains(object value)
		{
			return _items.Contains(value);
		}

		public int IndexOf(object value)
		{
			return _items.IndexOf(value);
		}

		public void Insert(int index, object value)
		{
			_items.Insert(index, value);
		}

		public void Remove(object value)
		{
			_items.Remove(value);
		}

		public void RemoveAt(int index)
		{
			_items.RemoveAt(index);
		}

		/// <summary>
		/// The explicit ICollection&lt;object&gt;.Add returns nothing, so it cannot share the
		/// public Add that returns an int.
		/// </summary>
		void ICollection<object>.Add(object item)
		{
			_items.Add(item);
		}

		void ICollection<object>.CopyTo(object[] array, int arrayIndex)
		{
			_items.CopyTo(array, arrayIndex);
		}

		bool ICollection<object>.Remove(object item)
		{
			return _items.Remove(item);
		}

		#endregion IList implementation

		#region ICollection implementation

		public int Count { get { return _items.Count; } }

		public bool IsSynchronized { get { return ((ICollection)_items).IsSynchronized; } }

		object System.Collections.ICollection.SyncRoot { get { return ((ICollection)_items).SyncRoot; } }

		void System.Collections.ICollection.CopyTo(Array array, int index)
		{
			((ICollection)_items).CopyTo(array, index);
		}

		#endregion ICollection implementation

		#region methods

		/// <summary>
		/// Strings and chars are quoted, null items print as null, and other items use their own
		/// ToString. For example, a list holding 1 and a gives [1,"a"].
		/// </summary>
		public override string ToString()
		{
			var txt = new StringBuilder();
			txt.Append('[');
			foreach (var item in _items)
			{
				if (item == null)
				{ txt.Append("null"); }
				if (item is string || item is char)
				{ txt.Append('"'); txt.Append(item); txt.Append('"'); }
				else
				{ txt.Append(item); }
				txt.Append(',');
			}
			// Removes the trailing comma once the text holds more than the opening bracket and one
			// character.
			if (txt.Length > 2)
			{ txt.Remove(txt.Length - 1, 1); }
			txt.Append(']');
			return txt.ToString();
		}

		/// <summary>
		/// Returns an enumerable based on the underlying data
		/// </summary>
		/// <returns>an enumerable of objects</returns>
		public IEnumerable<object> AsEnumerable()
		{
			return _items.AsEnumerable();
		}

		/// <summary>
		/// Returns an enumerable based on the underlying data
		/// </summary>
		/// <typeparam name="T">the expected enumerable item type</typeparam>
		/// <returns>an enumerable of objects of the specified type</returns>
		public IEnumerable<T> AsEnumerable<T>()
		{
			// Cast is lazy, so an item of the wrong type throws only when enumeration reaches it.
			return _items.Cast<T>().AsEnumerable();
		}

		public IEnumerator<object> GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _items.GetEnumerator();
		}

		#region implemented abstract members of obj

		public override void ResolvePropertyValues(obj properties)
		{
			// Property resolution is not supported on lists.
			throw new NotSupportedException();
		}

		#endregion

		#region implemented abstract members of obj

		public override obj Clone()
		{
			// Nested obj items are cloned through their own Clone; other items, including strings,
			// are shared with the new list.
			var result = new arr();
			foreach (var item in _items)
			{
				if (item is obj)
				{ result.Add(((obj)item).Clone()); }
				else
				{ result.Add(item); }
			}
			return result;
		}

		#endregion

		#endregion methods
	}
}
