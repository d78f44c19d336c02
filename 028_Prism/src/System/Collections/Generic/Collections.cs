/*
 * Extension helpers for sequences, and a lazy enumerable that walks several sources in order as
 * one sequence. Conversions such as ToArrayOptimized and IsEqual use CountOptimized to size their
 * buffers, reading a stored Count when the source is a non-generic ICollection. AppendWith builds
 * a StreamedEnumerable over the sources. Each enumeration of it creates a new StreamedEnumerator,
 * which pulls elements straight from the sources without copying them.
 */
using System.Collections;
using System.Linq;
using System.Runtime.CompilerServices;

namespace System.Collections.Generic
{
    public static class CollectionExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IDictionary<TKey, TValue> ToDictionary<T, TKey, TValue>(
            this IEnumerable<T> source,
            Func<T, TKey> keyselector,
            Func<T, TValue> valueselector,
            bool forcedistinct)
        {
            // With forcedistinct set, the LINQ ToDictionary throws on a duplicate key. Otherwise
            // the indexer assignment lets a later element overwrite an earlier one, so keys 'a'→1
            // then 'a'→2 leave 'a'→2.
            if (forcedistinct) return source.ToDictionary(keyselector, valueselector);
            else
            {
                var dict = new Dictionary<TKey, TValue>();

                foreach (var element in source)
                    dict[keyselector(element)] = valueselector(element);

                return dict;
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<T> SelectIndicies<T>(this IList<T> collection, params int[] indicies)
        {
            // Runs lazily, so an index is only looked up when enumeration reaches it. A repeated
            // index yields the same element again.
            foreach (var i in indicies)
                yield return collection[i];
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static List<T> ToPreparedList<T>(this IEnumerable<T> e)
        {
            // Presizes the list only for non-generic ICollection sources, which avoids regrowth
            // while AddRange copies.
            var result = e is ICollection ? new List<T>(((ICollection)e).Count) : new List<T>();
            result.AddRange(e);

            return result;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static T[] ToArrayOptimized<T>(this IEnumerable<T> e)
        {
            // An array input is returned as the same instance, so a change made through the result
            // also changes the source.
            if (e is T[]) return (T[])e;

            var index = 0;
            // For a source with no stored count this enumerates it once to count and once more to
            // fill, so the source must yield the same elements both times.
            var arr = new T[e.CountOptimized()];

            foreach (var element in e)
                arr[index++] = element;

            return arr;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static int CountOptimized<T>(this IEnumerable<T> e)
        {
            return e is ICollection ? ((ICollection)e).Count : e.Count();
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<T> Union<T>(this IEnumerable<T> e, T item)
        {
            return e.Union(new[] { item });
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<T> Union<T>(this IEnumerable<T> e, params T[] items)
        {
            return e.Union((IEnumerable<T>)items);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool IsEqual<T>(this IEnumerable<T> collection, IEnumerable<T> other)
        {
            // Any null input gives false, including two nulls.
            if (collection == null || other == null)
                return false;

            var c = collection.CountOptimized();
            var o = other.CountOptimized();

            // Comparing counts first means a length mismatch returns without walking any elements.
            if (c != o) return false;

            // Buffers the other sequence so it can be read by position while the first is
            // enumerated. The comparison is ordered: [1,2] against [2,1] is false.
            var tmp = new List<T>(c);
            tmp.AddRange(other);

            var index = 0;
            foreach (var element in collection)
            {
                var otherElement = tmp[index++];

                // Two nulls at the same position count as equal. Otherwise Equals on the first
                // sequence's element decides.
                if (element != null && otherElement == null ||
                    element == null && otherElement != null ||
                    element != null && !element.Equals(otherElement))
                    return false;
            }

            return true;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<T> AppendWith<T>(this IEnumerable<T> a, params T[] items)
        {
            // The items array is passed as a single appended sequence, so the two-source path
            // below handles it.
            return a.AppendWith(new IEnumerable<T>[] { items });
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<T> AppendWith<T>(this IEnumerable<T> a, params IEnumerable<T>[] b)
        {
            // check if only one enumerable is appended, just use that without merging
            if (b.Length == 1) return new StreamedEnumerable<T>(a, b[0]);

            // Slot 0 holds the receiver and the appended sequences follow in order. Three appended
            // sequences give four slots, and an empty b leaves just a.
            var enumerables = new IEnumerable<T>[b.Length + 1];
            enumerables[0] = a;
            b.CopyTo(enumerables, 1);

            return new StreamedEnumerable<T>(enumerables);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            if (collection == null || items == null) return;

            foreach (var item in items)
                collection.Add(item);
        }
    }

    /// <summary>
    /// Allows enumerating collections without copying all elements - by streaming them.
    /// Warning: This code is NOT thread-safe
    /// </summary>
    public class StreamedEnumerable<T> : IEnumerable<T>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StreamedEnumerable(params IEnumerable<T>[] enumerables)
        {
            // Only the array reference is kept, so elements are read from the sources at
            // enumeration time.
            this.enumerables = enumerables;
        }

        private IEnumerable<T>[] enumerables;

        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            // Each call gets a fresh enumerator starting before the first source, so separate
            // enumerations don't share position.
            return new StreamedEnumerator<T>(enumerables);
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        IEnumerator IEnumerable.GetEnumerator()
        {
            return new StreamedEnumerator<T>(enumerables);
        }
    }
    /// <summary>
    /// Enumerator for StreamedEnumerable
    /// </summary>
    public class StreamedEnumerator<T> : IEnumerator<T>
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public StreamedEnumerator(params IEnumerable<T>[] enumerables)
        {
            // -1 marks the state before MoveNext has opened any source.
            this.currentenumerable = -1;
            this.enumerables = enumerables;
        }

        private int currentenumerable;
        private IEnumerator currentenumerator;
        private IEnumerable<T>[] enumerables;

        T IEnumerator<T>.Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Before the first MoveNext this yields default(T) rather than throwing.
                if (currentenumerator == null) return default(T);
                else return (T)currentenumerator.Current;
            }
        }
        object IEnumerator.Current
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (this.currentenumerator == null) throw new InvalidOperationException("Unexpected condition");
                else return this.currentenumerator.Current;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        bool IEnumerator.MoveNext()
        {
            // Keeps reading the open source. Only when it is exhausted does control fall through
            // to open the next one.
            if (this.currentenumerator != null && this.currentenumerator.MoveNext())
                return true;

            // Skips empty sources. For sources [1], [], [2,3], the calls give 1, then open and
            // pass the empty one, then give 2 and 3, then false.
            while (++this.currentenumerable < this.enumerables.Length)
            {
                this.currentenumerator = this.enumerables[this.currentenumerable].GetEnumerator();

                if (this.currentenumerator.MoveNext())
                    return true;
            }

            return false;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IEnumerator.Reset()
        {
            // Dropping the current enumerator means the next MoveNext reopens every source from
            // the first one.
            this.currentenumerable = -1;
            this.currentenumerator = null;
        }
        [MethodImpl(MethodImplOptions.NoInlining)]
        void IDisposable.Dispose()
        {
        }
    }
}
