/*
 * Ordered collection of Namespace objects keyed by name, with convenience methods that create a
 * namespace from a name and add or insert it in one step. Clone produces a separate collection of
 * the same size, which NamespaceElementCollection uses so that callers never receive its cached
 * instance.
 */
using System.Collections;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Collections;
using DictionaryBase = Prism.Runtime.Common.Collections.DictionaryBase;

namespace Prism.Libraries.QuestionComposition.Data.Namespaces
{
    public class NamespaceCollection : DictionaryBase
    {
	    public NamespaceCollection() {
			list			= new System.Collections.ArrayList();
			hashtable	= new System.Collections.Hashtable();
	    }

	    public NamespaceCollection(int capacity) {
			list			= new System.Collections.ArrayList(capacity);
			hashtable	= new System.Collections.Hashtable(capacity);
	    }

	    public void Add(Namespace ns) {
			BAdd(ns);
	    }

	    /// <summary>
	    /// Returns the new namespace so the caller can fill its elements. A null name makes the
	    /// Namespace constructor throw ArgumentNullException before anything is added.
	    /// </summary>
	    public Namespace AddNamespace(string namespaceName) {
			Namespace ns = new Namespace(namespaceName);
			Add(ns);

			return ns;
	    }

	    public void Insert(int index, Namespace ns) {
			BInsert(index, ns);
	    }

	    public Namespace InsertNamespace(int index, string namespaceName) {
			Namespace ns = new Namespace(namespaceName);
			BInsert(index, ns);

			return ns;
	    }

	    public void Remove(Namespace ns) {
			BRemove(ns);
	    }

	    public void Remove(string nsName) {
			BRemoveKey(nsName);
	    }

	    public void RemoveAt(int index) {
			BRemoveAt(index);
	    }

	    public void Clear() {
			BClear();
	    }

		public int IndexOf(Namespace ns)
		{
			return BIndexOf(ns);
		}

		public int IndexOf(string nsName)
		{
			return BIndexOfKey(nsName);
		}

		public bool Contains(Namespace ns)
		{
	    	return BContains(ns);
		}

		public bool Contains(string nsName)
    	{
			return BContainsKey(nsName);
		}

		/// <summary>
		/// Presizes the new collection to Count before the base class's BClone fills it.
		/// </summary>
		public NamespaceCollection Clone() {
			NamespaceCollection clonedCollection = new NamespaceCollection(Count);

			this.BClone(clonedCollection);

			return clonedCollection;
		}

		public Namespace this[int index]
		{
			get
			{
				return (BGetElementAt(index) as Namespace);
			}
		}

		/// <summary>
		/// Lookup goes by the namespace's Name, which is its dictionary key.
		/// </summary>
		public Namespace this[string name]
		{
			get
			{
				return (BGetElementByKey(name) as Namespace);
			}
		}
    }
}
