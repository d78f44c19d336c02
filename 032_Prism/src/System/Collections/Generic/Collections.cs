using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace System.Collections.Generic
{
  /// <summary>
  /// Extension methods for the C# collections
  /// </summary>
  public static class CollectionExtensions
  {
    /// <summary>
    /// Converts the IEnumerable to a dictionary by using the key selector and value selector.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <typeparam name="TKey"></typeparam>
    /// <typeparam name="TValue"></typeparam>
    /// <param name="source"></param>
    /// <param name="keyselector"></param>
    /// <param name="valueselector"></param>
    /// <param name="forcedistinct"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IDictionary<TKey, TValue> ToDictionary<T, TKey, TValue>(this IEnumerable<T> source, Func<T, TKey> keyselector, Func<T, TValue> valueselector, bool forcedistinct)
    {
      // With forcedistinct set, duplicate keys make the LINQ ToDictionary throw ArgumentException;
      // otherwise the loop below lets the last item with a given key win.
      if (forcedistinct) return source.ToDictionary(keyselector, valueselector);

      Dictionary<TKey, TValue> dict = new Dictionary<TKey, TValue>();
      foreach (T itm in source)
      {
        // The indexer overwrites, so items with keys k, k, j give two entries and the value of the
        // second k.
        dict[keyselector(itm)] = valueselector(itm);
      }
      return dict;
    }

    /// <summary>
    /// Return items of the multiple indicies.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="collection"></param>
    /// <param name="indicies"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<T> SelectIndicies<T>(this IList<T> collection, params int[] indicies)
    {
      // Lazy: indexes are read only as the result is enumerated, so an out-of-range index throws
      // at that point, not at the call.
      foreach (int i in indicies) yield return collection[i];
    }

    /// <summary>
    /// Converts the IEnumerable to a list that is prepared with the correct capacity.
    /// This avoids having to resize the list multiple times and avoids collection modified exceptions.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="e"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static List<T> ToPreparedList<T>(this IEnumerable<T> e)
    {
      List<T> list;
      // Only the non-generic ICollection is checked; a type that implements just ICollection<T>
      // falls to the default capacity but still ends up with the same items.
      if (e is System.Collections.ICollection)
      {
        list = new List<T>(((System.Collections.ICollection)e).Count);
      }
      else
      {
        list = new List<T>();
      }
      list.AddRange(e);
      return list;
    }

    /// <summary>
    /// Converts the IEnumerable to an array instance by first checking if a conversation is possible. Afterwards it will prepare an array with the correct size instead of resizing it multiple times.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="e"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static T[] ToArrayOptimized<T>(this IEnumerable<T> e)
    {
      // An array input is returned as the same instance, so writes to the result change the
      // caller's array.
      if (e is T[]) return (T[])e;
      int i = 0;
      // Sized from a first pass over e; a lazy sequence is walked twice, and if the second pass
      // yields more items than the first, the index overflows the array.
      T[] ret = new T[e.CountOptimized()];

      foreach (T v in e)
      {
        ret[i++] = v;
      }
      return ret;
    }

    /// <summary>
    /// Checks whether the IEnumerable is actually a collection and uses the count property. Otherwise it will use a optimized counting.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="e"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static Int32 CountOptimized<T>(this IEnumerable<T> e)
    {
      if (e is System.Collections.ICollection)
      {
        return ((System.Collections.ICollection)e).Count;
      }
      else
      {
        // Enumerable.Count walks the whole sequence when no collection count is available.
        return e.Count();
      }
    }

    /// <summary>
    /// Appends the item to the end of the give IEnumerable. This overload yield returns the input enumerable and when not found returns the item.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="e"></param>
    /// <param name="item"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<T> Union<T>(this IEnumerable<T> e, T item)
    {
      // Set semantics: item is skipped if already present, and duplicates already in e are dropped
      // as well.
      return e.Union(new T[] { item });
    }

    /// <summary> 
    /// Appends the items given at the end of the input IEnumerable. 
    /// This overload is the same as linq Union.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="e"></param>
    /// <param name="items"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<T> Union<T>(this IEnumerable<T> e, params T[] items)
    {
      return Enumerable.Union(e, items);
    }

    /// <summary>
    /// Checks if two collections are equal. They are equal if they are not null, have the same length and every items is equal when checked sequentally.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="collection"></param>
    /// <param name="other"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static bool IsEqual<T>(this IEnumerable<T> collection, IEnumerable<T> other)
    {
      if (collection != null && other != null)
      {
        // Each side may be counted by a full enumeration, so lazy inputs are walked once for the
        // count and again below.
        int count = collection.CountOptimized();
        int otherCount = other.CountOptimized();
        if (count != otherCount) return false;

        List<T> arrayOther = new List<T>(count);
        arrayOther.AddRange(other);

        int i = 0;
        foreach (T a in collection)
        {
          T b = arrayOther[i++];
          // Null against non-null is unequal; two nulls fall through and count as equal.
          if ((a != null && b == null) ||
              (a == null && b != null)) return false;

          // Element Equals is used, so reference types without an override compare by identity.
          if (a != null && !a.Equals(b)) return false;

        }
        return true;
      }
      // A null on either side, including both null, is reported as unequal.
      return false;
    }

    /// <summary>
    /// A more simple API to AppendWith - it adds an additional item to the chain
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="a"></param>
    /// <param name="items"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<T> AppendWith<T>(this IEnumerable<T> a, params T[] items)
    {
      // The array is wrapped so this resolves to the params IEnumerable<T>[] overload rather than
      // calling itself.
      return AppendWith(a, new IEnumerable<T>[] { items });
    }

    /// <summary>
    /// Appends IEnumerables together with the change of awaiting
    /// the application of work after all items of the first
    /// enumerable have been exhausted. This uses a smarter enumerator
    /// in order to not draw extra memory and enumerator in simple cases
    /// resulting in a performance boost
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="a"></param>
    /// <param name="b"></param>
    /// <returns></returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static IEnumerable<T> AppendWith<T>(this IEnumerable<T> a, params IEnumerable<T>[] b)
    {
      if (b.Length == 1)
      {
        // One extra sequence is passed as two arguments directly, saving the copy into a combined
        // array.
        return new StreamedEnumerable<T>(a, b[0]);
      }
      else
      {
        // Example: a plus three sequences gives an array of 4 with a at index 0 and b copied from
        // index 1.
        IEnumerable<T>[] f = new IEnumerable<T>[b.Length + 1];
        f[0] = a;
        b.CopyTo(f, 1);
        return new StreamedEnumerable<T>(f);
      }
    }

    /// <summary>
    /// Simple extension to add a range of IEnumerables to a new created or existing collection in order to make VS Intellisense happy.
    /// </summary>
    /// <typeparam name="T"></typeparam>
    /// <param name="collection"></param>
    /// <param name="items"></param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
    {
      // Null collection or items are ignored without an error.
      if (collection == null) return;
      if (items == null) return;

      foreach (T item in items)
      {
        collection.Add(item);
      }
    }
  }

  /// <summary>
  /// Method to aggregate IEnumerable together
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public class StreamedEnumerable<T> : IEnumerable<T>
  {
    private IEnumerable<T>[] _enumerables;

    /// <summary>
    /// Initializes a new instance of the <see cref="StreamedEnumerable&lt;T&gt;"/> class.
    /// </summary>
    /// <param name="enumerables">The enumerables.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public StreamedEnumerable(params IEnumerable<T>[] enumerables)
    {
      _enumerables = enumerables;
    }

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.Generic.StreamedEnumerator`1"/> object that can be used to iterate through the collection.
    /// </returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    IEnumerator<T> IEnumerable<T>.GetEnumerator()
    {
      // Each enumeration gets a fresh enumerator, so the chained sequence can be iterated more
      // than once; the source sequences are read only when reached.
      return new StreamedEnumerator<T>(_enumerables);
    }

    /// <summary>
    /// Returns an enumerator that iterates through a collection.
    /// </summary>
    /// <returns>
    /// An <see cref="T:System.Collections.IEnumerator"/> object that can be used to iterate through the collection.
    /// </returns>
    [MethodImpl(MethodImplOptions.NoInlining)]
    System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator()
    {
      return new StreamedEnumerator<T>(_enumerables);
    }
  }

  /// <summary>
  /// Class to aggregate IEnumerators together.
  /// </summary>
  /// <typeparam name="T"></typeparam>
  public class StreamedEnumerator<T> : IEnumerator<T>
  {
    private Int32 _currentIndex;
    private System.Collections.IEnumerator _currentEnumerator;
    private IEnumerable<T>[] _enumerables;

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="StreamedEnumerator&lt;T&gt;"/> class.
    /// </summary>
    /// <param name="enumerables">The enumerables.</param>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public StreamedEnumerator(params IEnumerable<T>[] enumerables)
    {
      // -1 means before the first sequence; MoveNext increments before indexing.
      _currentIndex = -1;
      _enumerables = enumerables;
    }

    #endregion Constructors

    #region IEnumerator<T> Members

    /// <summary>
    /// Gets the element in the collection at the current position of the enumerator.
    /// </summary>
    /// <returns>
    /// The element in the collection at the current position of the enumerator.
    /// </returns>
    T IEnumerator<T>.Current
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        // Before the first MoveNext this returns default(T) rather than throwing as the
        // non-generic Current does.
        if (_currentEnumerator == null) return default(T);

        return (T)_currentEnumerator.Current;
      }
    }

    #endregion IEnumerator<T> Members

    #region IEnumerator Members

    object System.Collections.IEnumerator.Current
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get
      {
        if (_currentEnumerator == null)
          throw new InvalidOperationException(
            "The enumerator is positioned before the first element of the collection or after the last element.");

        return _currentEnumerator.Current;
      }
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    bool System.Collections.IEnumerator.MoveNext()
    {
      // Keep reading the current sequence; only once it is exhausted move on to the next one.
      if (_currentEnumerator != null && _currentEnumerator.MoveNext())
        return true;

      // Empty sequences are skipped, so later sequences are still read.
      while (++_currentIndex < _enumerables.Length)
      {
        _currentEnumerator = _enumerables[_currentIndex].GetEnumerator();

        if (_currentEnumerator.MoveNext()) return true;
      }

      return false;
    }

    [MethodImpl(MethodImplOptions.NoInlining)]
    void System.Collections.IEnumerator.Reset()
    {
      // Source enumerators are not reset; the next MoveNext asks each sequence for a new one.
      _currentIndex = -1;
      _currentEnumerator = null;
    }

    #endregion IEnumerator Members

    #region IDisposable Members

    [MethodImpl(MethodImplOptions.NoInlining)]
    void IDisposable.Dispose()
    {

    }

    #endregion
  }
}
