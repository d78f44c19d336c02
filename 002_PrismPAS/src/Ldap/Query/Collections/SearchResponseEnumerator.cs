/*
 * Turns the entries of an LDAP search response into a sequence of T, converting each entry through
 * an IResultTransformer only when it is read. One object serves as both the enumerable and the
 * enumerator, and _position tracks the current entry.
 */
using System.Collections;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using Prism.PAS.Ldap.Transformers;

// ReSharper disable CheckNamespace
namespace Prism.PAS.Ldap.Query.Collections
// ReSharper restore CheckNamespace
{
    /// <summary>
    /// GetEnumerator returns a new instance over the same entries, so every foreach has its own
    /// position.
    /// </summary>
    internal sealed class SearchResponseEnumerator<T> : IEnumerable<T>, IEnumerator<T>
    {
        private SearchResultEntryCollection _entries;
        /// <summary>
        /// A value of -1 places the enumerator before the first entry, so the first MoveNext moves
        /// to index 0.
        /// </summary>
        private int _position = -1;
        private IResultTransformer _resultTransformer;

        public SearchResponseEnumerator(SearchResultEntryCollection entries, IResultTransformer resultTransformer)
        {
            _resultTransformer = resultTransformer;
            _entries = entries;
        }

        public bool MoveNext()
        {
            _position++;
            // With three entries, the calls that reach positions 0, 1 and 2 return true and the
            // fourth call returns false; an empty collection returns false on the first call.
            return (_position < _entries.Count);
        }

        public void Reset()
        {
            _position = -1;
        }

        T IEnumerator<T>.Current
        {
            get { return (T) Current; }
        }

        public object Current
        {
            get
            {
                var searchResult = _entries[_position];
                // Transform is called again on every read, so reading Current twice transforms the
                // entry twice.
                return _resultTransformer.Transform(searchResult);
            }
        }

        IEnumerator<T> IEnumerable<T>.GetEnumerator()
        {
            return new SearchResponseEnumerator<T>(_entries, _resultTransformer);
        }

        public IEnumerator GetEnumerator()
        {
            return new SearchResponseEnumerator<T>(_entries, _resultTransformer);
        }

        public void Dispose()
        {
            // Only drops references; the entries themselves are not changed.
            _entries = null;
            _resultTransformer = null;
        }


        
    }
}
