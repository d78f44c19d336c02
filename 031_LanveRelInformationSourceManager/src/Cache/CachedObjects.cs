/*
 * A keyed collection of cached object wrappers that pairs a dictionary, for lookup by Key, with a
 * list, for position, order and enumeration. Add and Remove always update both together, so they
 * hold the same wrappers. The sort methods reorder only the list, which also sets the order of the
 * index, the enumerator and GetFiles. Null arguments, duplicate keys and missing keys raise
 * exceptions instead of being ignored.
 */
using System;
using System.Collections.Generic;

using Prism.Runtime.Base.Exceptions;
using LanveRel.Repository.Interfaces;
using KeyNotFoundException = Prism.Runtime.Base.Exceptions.KeyNotFoundException;

namespace LanveRel.InformationSourceManager.Cache
{
	public class CachedObjects : IEnumerable<CachedObjectWrap>
	{
		private Dictionary<string, CachedObjectWrap> _table;
		private List<CachedObjectWrap> _list;

		public CachedObjects()
		{
			_table = new Dictionary<string, CachedObjectWrap>();
			_list = new List<CachedObjectWrap>();
		}

		public CachedObjects(int capacity)
		{
			_table = new Dictionary<string, CachedObjectWrap>(capacity);
			_list = new List<CachedObjectWrap>(capacity);
		}

		/// <summary>
		/// The array follows the current list order, so it reflects the last sort.
		/// </summary>
		public IFile[] GetFiles()
		{
			IFile[] _files = new IFile[_list.Count];
			for (int i = 0; i < _files.Length; i++)
			{
				_files[i] = this[i].File;
			}
			return _files;
		}

		public int Count
		{
			get
			{
				return _table.Count;
			}
		}

		public bool IsEmpty
		{
			get
			{
				return _table.Count == 0;
			}
		}

		public void Clear()
		{
			_list.Clear();
			_table.Clear();
		}

		public void Add(CachedObjectWrap o)
		{
			if (o == null)
			{
				throw Exceptions.NullReference("o");
			}
			// A duplicate throws before either structure changes, which keeps the list and the
			// dictionary the same size.
			if (_table.ContainsKey(o.Key))
			{
				throw KeyAlreadyExistsException.Generate(o.Key);
			}

			_list.Add(o);
			_table.Add(o.Key, o);
		}

		/// <summary>
		/// Adds one at a time, so a duplicate partway through leaves the earlier items added.
		/// </summary>
		public void Add(CachedObjects objects)
		{
			if (objects == null)
				throw Exceptions.NullReference("objects");

			for (int i = 0; i < objects.Count; i++)
			{
				Add(objects[i]);
			}
		}

		public void Remove(CachedObjectWrap o)
		{
			if (o == null)
			{
				throw Exceptions.NullReference("o");
			}
			if (!_table.ContainsKey(o.Key))
			{
				throw KeyNotFoundException.Generate(o.Key);
			}
			// Uses the stored instance, because the list removes by the wrapper's equality, which
			// may not match a different wrapper that has the same key.
			o = this[o.Key];
			_list.Remove(o);
			_table.Remove(o.Key);
		}

		public void Remove(string key)
		{
			if (key == null)
			{
				throw Exceptions.NullReference("key");
			}
			if (!_table.ContainsKey(key))
			{
				throw KeyNotFoundException.Generate(key);
			}
			CachedObjectWrap o = this[key];
			_list.Remove(o);
			_table.Remove(key);
		}

		public CachedObjectWrap this[string key]
		{
			get
			{
				if (key == null)
				{
					throw Exceptions.NullReference("key");
				}
				if (!_table.ContainsKey(key))
				{
					throw KeyNotFoundException.Generate(key);
				}
				return _table[key];
			}
		}

		/// <summary>
		/// Position in list order: insertion order until a sort method rearranges it.
		/// </summary>
		public CachedObjectWrap this[int index]
		{
			get
			{
				if (index < 0 || index >= Count)
				{
					throw Exceptions.IndexOutOfRange("index", index, Count);
				}
				return _list[index];
			}
		}

		public bool Contains(CachedObjectWrap o)
		{
			if (o == null)
			{
				throw Exceptions.NullReference("o");
			}
			return _table.ContainsKey(o.Key);
		}

		public bool Contains(string key)
		{
			if (key == null)
			{
				throw Exceptions.NullReference("key");
			}
			return _table.ContainsKey(key);
		}

		/// <summary>
		/// Uses culture-sensitive string comparison of captions; the dictionary is unaffected.
		/// </summary>
		public void SortByCaptionAccending()
		{
			_list.Sort(delegate(CachedObjectWrap x, CachedObjectWrap y)
			{
				return x.Caption.CompareTo(y.Caption);
			});
		}

		public void SortByCaptionDescending()
		{
			_list.Sort(delegate(CachedObjectWrap x, CachedObjectWrap y)
			{
				return y.Caption.CompareTo(x.Caption);
			});
		}

		#region IEnumerable<CachedObjectWrap> Members
		/// <summary>
		/// Both enumerators walk the list, so enumeration order matches the index and the last
		/// sort.
		/// </summary>
		System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}

		public IEnumerator<CachedObjectWrap> GetEnumerator()
		{
			return _list.GetEnumerator();
		}
		#endregion
	}
}
