/*
 * Static helpers for lists, sequences and dictionaries of lists, with no shared state. IsEqual
 * compares lists by position, and EqualityComparerImp wraps two delegates into a comparer that
 * Distinct passes to LINQ. The other helpers filter, remove, iterate, wrap one item or group
 * values by key, and most return quietly on null input.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace Prism.Licensing.Tool
{
	/// <summary>
	///  colections support
	/// </summary>
	public static class Collections
	{
	
		/// <summary>
		/// Order matters, so [1, 2] and [2, 1] are unequal; two nulls at the same index count as
		/// equal.
		/// </summary>
		public static bool IsEqual<T>(this IList<T> a, IList<T> b)
		{
			if (a == null && b == null)
				return true;

			if ((a == null && b != null) || (a != null && b == null) || a.Count != b.Count)
				return false;

			for (int i = 0; i < a.Count; i++)
			{
				var aVal = a[i];
				var bVal = b[i];
				if ((aVal == null && bVal != null) || (aVal != null && bVal == null) || (aVal != null && !aVal.Equals(bVal)))
					return false;
			}
			return true;
		}

		public class EqualityComparerImp<T> : EqualityComparer<T>
		{
			private Func<T, T, bool> _equalityComprer;
			private Func<T, int> _hashCodeResolver;

			/// <summary>
			/// Either delegate may be null; Equals and GetHashCode then fall back to the objects'
			/// own methods.
			/// </summary>
			public EqualityComparerImp(Func<T, T, bool> equalityComprer, Func<T, int> hashCodeResolver)
			{
				_equalityComprer = equalityComprer;
				_hashCodeResolver = hashCodeResolver;
			}

			public override bool Equals(T x, T y)
			{
				if (_equalityComprer == null)
					return x.Equals(y);
				return _equalityComprer(x, y);
			}

			public override int GetHashCode(T obj)
			{
				if (_hashCodeResolver == null)
					return obj.GetHashCode();

				return _hashCodeResolver(obj);
			}
		}

		/// <summary>
		/// LINQ compares only items with equal hashes, so items the delegate calls equal must share
		/// a hash, or duplicates survive.
		/// </summary>
		public static IEnumerable<T> Distinct<T>(this IEnumerable<T> e, Func<T, T, bool> equalityComparer, Func<T, int> hashCodeGenerator)
		{
			return e.Distinct(new EqualityComparerImp<T>(equalityComparer, hashCodeGenerator));
		}

		public static IEnumerable<T> NotIn<T>(this IEnumerable<T> source, IEnumerable<T> excluding)
		{
			if (excluding == null)
				return source;

			// A set accepts duplicates and a null in excluding. Lookups use the default equality
			// of T.
			var map = new HashSet<T>(excluding);
			// The set is built at call time, but source is filtered lazily on each enumeration.
			return source.Where(item => !map.Contains(item));
		}

		public static void RemoveRange<T>(IList<T> collection, IEnumerable<T> items)
		{
			if (collection == null)
				return;

			if (items == null)
				return;

			// IList.Remove drops only the first match, so [1, 1, 2] minus [1] leaves [1, 2].
			foreach (var item in items)
				collection.Remove(item);
		}

		public static void ForEach<T>(this IEnumerable<T> collection, Action<T> action)
		{
			if (collection == null)
				return;

			if (action == null)
				return;

			foreach (var item in collection)
				action(item);
		}

		public static IEnumerable<T> Single<T>(T item)
		{
			return new T[] { item };
		}

		public static List<T> CreateList<T>(T item)
		{
			var result = new List<T>();
			// Unlike Single, a null item yields an empty list.
			if (item != null)
				result.Add(item);
			return result;
		}

		public static void AddToInnerList<TValue, TKey>(this Dictionary<TKey, List<TValue>> map, TValue value, TKey key)
		{
			List<TValue> list = null;
			// The inner list is created on a key's first value, and later values for that key are
			// appended to it.
			if (!map.TryGetValue(key, out list))
			{
				list = new List<TValue>();
				map.Add(key, list);
			}

			list.Add(value);
		}
	}
}
