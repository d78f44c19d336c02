/*
 * Keeps an ordered list of queries in an ArrayList owned by the Prism CollectionBase base class,
 * and exposes IQuery-typed wrappers over the base's B-prefixed operations. Every constructor must
 * assign the inherited list field before any other member is used, because each wrapper works on
 * that field. Reads go through the indexer, which casts each stored element back to IQuery.
 */
using System.Collections;

using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Common.Collections;

namespace Prism.Libraries.QuestionComposition.Data
{
    public class QueryCollection : Prism.Runtime.Common.Collections.CollectionBase
    {
        public QueryCollection(int count)
            : base()
        {
            // The argument sets only the initial capacity of the ArrayList, so the new collection
            // starts with zero elements.
            list = new ArrayList(count);
        }

        public QueryCollection()
            : base()
        {
            list = new ArrayList();
        }

        public QueryCollection(IQuery query)
            : base()
        {
            list = new ArrayList();
            Add(query);
        }

        public QueryCollection(IQuery[] queries)
            : base()
        {
            list = new ArrayList();

            // A null array gives an empty collection rather than an exception; elements are added
            // in array order.
            if (queries != null)
            {
                for (int i = 0; i < queries.Length; i++)
                {
                    Add(queries[i]);
                }
            }
        }

        public void Add(IQuery query)
        {
            BAdd(query);
        }

        public void RemoveAt(int index)
        {
            BRemoveAt(index);
        }

        public void Remove(IQuery query)
        {
            BRemove(query);
        }

        public void Insert(int index, IQuery query)
        {
            BInsert(index, query);
        }

        /// <summary>
        /// The other collection's internal list is handed to the base directly, so passing a null
        /// collection throws at that field access.
        /// </summary>
        public void InsertRange(int index, QueryCollection queries)
        {
            BInsertRange(index, queries.list);
        }

        public void Clear()
        {
            BClear();
        }

        public int IndexOf(IQuery query)
        {
            return BIndexOf(query);
        }

        public bool Contains(IQuery query)
        {
            return BContains(query);
        }

        public IQuery this[int index]
        {
            // An element that is not an IQuery reads back as null here, because the cast uses as.
            get { return BGetElementAt(index) as IQuery; }
        }

        /// <summary>
        /// Builds a new array of length Count, filled in index order through the indexer. Later
        /// changes to the collection do not resize or refill the returned array.
        /// </summary>
        public IQuery[] ToArray()
        {
            IQuery[] queries = new IQuery[Count];
            for (int i = 0; i < queries.Length; i++)
            {
                queries[i] = this[i];
            }
            return queries;
        }
    }
}
