/*
 * Keeps an ordered collection of LMNT elements in two stores: a list that keeps index order and a
 * dictionary keyed by each element's EID for fast lookup. Add, Insert, Remove, RemoveAt and Clear
 * update both stores together, and Add and Insert reject a duplicate EID, so the two stay in step.
 * Lookups by model or by tag scan the list and return the first match. Geometry helpers read X, Y,
 * Right and Bottom to find extremes, and MoveBy shifts every element.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using System.Windows;

using Prism.Runtime.Base.Exceptions;
using Prism.Dravovex.Managers.Selection;
using Prism.Dravovex.ViewModels;

namespace Prism.Dravovex.Controls
{
	public class LMNTS : IEnumerable<LMNT>
	{
		private Dictionary<string, LMNT> _map;
		private List<LMNT> _list;

		public LMNTS()
		{
			_list = new List<LMNT>();
			_map = new Dictionary<string, LMNT>();
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="LMNTS"/> class.
		/// </summary>
		/// <param name="cpacity">The cpacity.</param>
		public LMNTS(int cpacity)
		{
			_list = new List<LMNT>(cpacity);
			_map = new Dictionary<string, LMNT>(cpacity);
		}

		public Rect Bounds
		{
			get
			{
				if (_list.Count == 0)
					return new Rect(0,0,0,0);

				double b;
				double top = double.MaxValue;
				double left = double.MaxValue;
				double right = double.MinValue;
				double bottom = double.MinValue;

				// NaN coordinates are skipped side by side, so an element with no position still
				// counts through any edges it does define; for elements at (0, 0) with Right 10
				// and Bottom 10, and at (20, 5) with Right 30 and Bottom 25, the result is Rect(0,
				// 0, 30, 25).
				for (int i = 0; i < _list.Count; i++)
				{
					if (double.IsNaN(_list[i].Y) == false)
						top = Math.Min(top, _list[i].Y);

					if (double.IsNaN(_list[i].X) == false)
						left = Math.Min(left, _list[i].X);

					b = _list[i].Right;
					if (double.IsNaN(b) == false)
						right = Math.Max(right, b);

					b = _list[i].Bottom;
					if (double.IsNaN(b) == false)
						bottom = Math.Max(bottom, b);
				}

				// Clamping at zero keeps Rect from receiving a negative size, which it rejects.
				double width = Math.Max(0, right - left);
				double height = Math.Max(0, bottom - top);

				return new Rect(left, top, width, height);
			}
		}

		public Point BottomRightMost()
		{
			double rightMost = double.MinValue;
			double bottomMost = double.MinValue;

			foreach (LMNT item in _list)
			{
				bottomMost = Math.Max(bottomMost, item.Bottom);
				rightMost = Math.Max(rightMost, item.Right);
			}

			return new Point(rightMost, bottomMost);
		}

		public Point TopLeftMost()
		{
			double top = double.MaxValue;
			double left = double.MaxValue;

			foreach (LMNT item in _list)
			{
				top = Math.Min(top, item.Y);
				left = Math.Min(left, item.X);
			}

			return new Point(left, top);
		}

		public double BottomMost()
		{
			if (IsEmpty)
				return double.MaxValue;

			return _list.Max(lmnt => lmnt.Bottom);
		}
		public double TopMost()
		{
			if (IsEmpty)
				return double.MinValue;

			return _list.Min(lmnt => lmnt.Y);
		}
		public double LeftMost()
		{
			if (IsEmpty)
				return double.MaxValue;

			return _list.Min(lmnt => lmnt.X);
		}
		public double RightMost()
		{
			if (IsEmpty)
				return double.MinValue;

			return _list.Max(lmnt => lmnt.Right);
		}

		public LMNT this[vmLmnt model]
		{
			get
			{
				// A linear scan that returns the first element whose Model matches, or null when
				// none does.
				return _list.FirstOrDefault(lmnt => lmnt.Model == model);
			}
		}
		public LMNT this[object tag]
		{
			get
			{
				// The tag is typed object, so == compares references; an equal but distinct boxed
				// value does not match.
				return _list.FirstOrDefault(lmnt => lmnt.Tag == tag);
			}
		}

		public LMNT LastElement
		{
			get
			{
				// This goes through the int indexer, so it is the last element in list order.
				if (IsEmpty == false)
					return this[Count - 1];

				return null;
			}
		}

		public LMNT FirstElement
		{
			get
			{
				if (IsEmpty == false)
					return this[0];

				return null;
			}
		}

		public bool IsEmpty
		{
			get
			{
				return (_list.Count == 0);
			}
		}
		public int Count
		{
			get
			{
				return _list.Count;
			}
		}

		public virtual LMNT this[string eid]
		{
			get
			{
				LMNT test = null;
				if (this.TryGetValue(eid, out test) == false)
					Prism.Runtime.Base.Exceptions.KeyNotFoundException.Generate(eid);

				return test;
			}
		}
		public virtual LMNT this[int index]
		{
			get
			{
				return _list[index];
			}
		}

		public virtual int IndexOf(LMNT LMNT)
		{
			return _list.IndexOf(LMNT);
		}
		public virtual bool Contains(vmLmnt model)
		{
			return (this[model] != null);
		}
		public virtual bool Contains(object tag)
		{
			return (this[tag] != null);
		}
		public virtual bool Contains(LMNT LMNT)
		{
			if (LMNT == null)
				return false;

			// Membership of an element is decided by its EID alone, so a different instance with
			// the same EID also counts as contained.
			return this.Contains(LMNT.EID);
		}
		public virtual bool Contains(string eid)
		{
			return _map.ContainsKey(eid);
		}

		public List<ISelectable> ToSelectables()
		{
			// Elements that do not implement ISelectable become null entries, so the result keeps
			// the collection's length and order.
			return _list.ConvertAll(delegate(LMNT target) { return target as ISelectable; });
		}

		public virtual bool TryGetValue(string eid, out LMNT result)
		{
			return _map.TryGetValue(eid, out result);
		}
		public virtual bool TryGetValue(object tag, out LMNT result)
		{
			result = this[tag];
			return (result != null);
		}
		public virtual bool TryGetValue<T>(vmLmnt model, out T resultlmnt) where T : LMNT
		{
			resultlmnt = null;
			LMNT value = this[model];
			if (value != null)
			{
				// False comes back both when nothing matches and when the match is not of type T.
				if (value is T)
					resultlmnt = (T)value;
			}

			return (resultlmnt != null);
		}
		public virtual bool TryGetValue<T>(object tag, out T resultlmnt) where T : LMNT
		{
			resultlmnt = null;
			LMNT value = this[tag];
			if (value != null)
			{
				if (value is T)
					resultlmnt = (T)value;
			}

			return (resultlmnt != null);
		}
		public virtual bool TryGetValue<T>(string eid, out T resultlmnt) where T : LMNT
		{
			resultlmnt = null;
			LMNT value = null;
			_map.TryGetValue(eid, out value);

			if (value != null)
			{
				if (value is T)
					resultlmnt = (T)value;
			}

			return (resultlmnt != null);
		}

		public IEnumerator<LMNT> GetEnumerator()
		{
			return _list.GetEnumerator();
		}
		System.Collections.IEnumerator IEnumerable.GetEnumerator()
		{
			return _list.GetEnumerator();
		}
		

		public void MoveBy(Point delta)
		{
			// Each element gets a new Location built from its current X and Y plus the delta; for
			// example, (10, 20) moved by (5, -5) becomes (15, 15).
			for (int i = 0; i < _list.Count; i++)
				_list[i].Location = new Point(_list[i].X + delta.X, _list[i].Y + delta.Y);
		}

		public virtual void Add(LMNT LMNT)
		{
			PrismNullArgumentException.VerifyNotNull(LMNT, "LMNT");
			// Checking the map before touching either store means a rejected duplicate leaves the
			// collection unchanged.
			if (_map.ContainsKey(LMNT.EID))
				throw new KeyAlreadyExistsException("LMNT Element Already Exists in Collection (" + LMNT.GetType() + ")");

			_list.Add(LMNT);
			_map.Add(LMNT.EID, LMNT);
		}

		public virtual void Remove(string eid)
		{
			if (_map.ContainsKey(eid) == false)
				return;

			// The element to drop from the list is taken from the map, so removal by EID works
			// without holding the instance.
			_list.Remove(_map[eid]);
			_map.Remove(eid);
		}
		public virtual void Remove(object tag)
		{
			// A tag with no match resolves to null, which Remove(LMNT) ignores.
			this.Remove(this[tag]);
		}
		public virtual void Remove(LMNT LMNT)
		{
			if (LMNT == null || (_map.ContainsKey(LMNT.EID) == false))
				return;

			_list.Remove(LMNT);
			_map.Remove(LMNT.EID);
		}
		public virtual void RemoveAt(int index)
		{
			if (index < 0 || index >= this.Count)
				throw Prism.Runtime.Base.Exceptions.Exceptions.IndexOutOfRange("index", index, this.Count);

			LMNT test = _list[index];
			_map.Remove(test.EID);
			_list.RemoveAt(index);
		}

		public virtual void Insert(int index, LMNT LMNT)
		{
			// An index equal to Count is allowed and appends at the end; the range is checked
			// before the null and duplicate checks.
			if (index < 0 || index > this.Count)
				throw Prism.Runtime.Base.Exceptions.Exceptions.IndexOutOfRange("index", index, this.Count);

			PrismNullArgumentException.VerifyNotNull(LMNT, "LMNT");
			if (_map.ContainsKey(LMNT.EID))
				throw new KeyAlreadyExistsException("LMNT Element Already Exists in Collection (" + LMNT.GetType() + ")");

			_map.Add(LMNT.EID, LMNT);
			_list.Insert(index, LMNT);
		}

		public virtual void Clear()
		{
			_list.Clear();
			_map.Clear();
		}
	}
}
