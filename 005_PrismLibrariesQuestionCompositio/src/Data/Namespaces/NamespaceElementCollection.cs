/*
 * Ordered, keyed collection of namespace elements that also caches the Namespace values among
 * them. GetNamespaces builds the cache lazily, and every mutating method clears and drops it, so
 * the next call rebuilds it from the current elements. Callers only ever receive clones of the
 * cache.
 */
using System.Collections;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.Data.Namespaces
{
    public class NamespaceElementCollection : DictionaryBase
    {
	    private NamespaceCollection namespaces;

	    public NamespaceElementCollection() {
			list		= new System.Collections.ArrayList();
			hashtable = new System.Collections.Hashtable();
			namespaces = null;
	    }

	    /// <summary>
	    /// For elements a holding a Namespace, b holding a number and c holding a Namespace, the
	    /// cache holds the two namespaces in element order, and a clone of it is returned.
	    /// </summary>
	    public NamespaceCollection GetNamespaces() {
			if (namespaces == null) {
				namespaces = new NamespaceCollection();
				for (int i = 0; i < Count; ++i) {
					if (this[i].Value is Namespace) {
						namespaces.Add(this[i].Value as Namespace);
					}
				}
			}

			return namespaces.Clone();
	    }

		public void Add(NamespaceElement ne) {
			BAdd(ne);
			// Clearing the old cache before dropping it affects no caller, because callers only
			// ever hold clones of it.
			if (namespaces != null) {
				namespaces.Clear();
			}
			namespaces = null;
		}

		public void Insert(int index, NamespaceElement ne) {
			BInsert(index, ne);
			if (namespaces != null) {
				namespaces.Clear();
			}
			namespaces = null;
		}

		public void Remove(NamespaceElement ne) {
			BRemove(ne);
			if (namespaces != null) {
				namespaces.Clear();
			}
			namespaces = null;
		}

		public void Remove(string neName) {
			BRemoveKey(neName);
			if (namespaces != null) {
				namespaces.Clear();
			}
			namespaces = null;
		}

		public void Clear() {
			BClear();
			if (namespaces != null) {
				namespaces.Clear();
			}
			namespaces = null;
		}

		public int IndexOf(NamespaceElement ne)
		{
			return BIndexOf(ne);
		}

		public int IndexOf(string neName)
		{
			return BIndexOfKey(neName);
		}

		public bool Contains(NamespaceElement ne)
		{
			return BContains(ne);
		}

		public bool Contains(string neName)
		{
			return BContainsKey(neName);
		}

		public NamespaceElement this[int index]
		{
			get
			{
				return (BGetElementAt(index) as NamespaceElement);
			}
		}

		public NamespaceElement this[string name]
		{
			get
			{
				return (BGetElementByKey(name) as NamespaceElement);
			}
		}
    }
}
