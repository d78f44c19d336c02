/*
 * Tracks a set of queries that must be answered, each wrapped with a unique key and, once it
 * arrives, its result. An ordered list and a key lookup table hold the same entries, and Add,
 * Remove and Clear update them together so positional and keyed access agree. Results come in
 * through SetResult, which matches on the query object. IsCompleted, HasError and Error then sum
 * up the collected results in list order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.UalClient;
using Prism.Runtime.Base.Exceptions;


namespace LanveRel.IntelliAppServices.Query
{
    /// <summary>
    /// Pairs a query with its lookup key; Result stays null until a result is assigned.
    /// </summary>
    public class iQuery
    {
        public iQuery(IQuery query, string key)
        {
            Query = query;
            Key = key;
        }

        public IQuery Query { get; set; }
        public string Key { get; set; }
        public QueryResult Result { get; set; }
    }

    public class IntelliQueryPrerequisites
    {
        Dictionary<string, iQuery> _table;
        List<iQuery> _list;
        IIntelliQuery _host;

        /// <summary>
        /// The copy shares the source's iQuery instances rather than cloning them, so a result set
        /// through either collection is seen by both.
        /// </summary>
        public IntelliQueryPrerequisites(IIntelliQuery host, IntelliQueryPrerequisites source)
            : this(host)
        {
            if (source != null)
            {
                source._list.ForEach(query => Add(query));
            }
        }

        public IntelliQueryPrerequisites(IIntelliQuery host)
        {
            PrismNullArgumentException.VerifyNotNull(host, "host");
            _host = host;
            _table = new Dictionary<string, iQuery>();
            _list = new List<iQuery>();
        }

        public int Count
        {
            get { return _table.Count; }
        }

        public bool IsEmpty
        {
            get { return _table.Count == 0; }
        }

        public bool HasError
        {
            // True when at least one entry's result object is a QueryError; entries that have no
            // result yet are skipped.
            get { return _list.Count(query => query.Result != null && query.Result.ResultObj is QueryError) > 0; }
        }

        public QueryError Error
        {
            get 
            { 
                // Returns the first error in insertion order, or null when there is none.
                var query = _list.Find(query1 => query1.Result != null && query1.Result.ResultObj is QueryError);
                if (query == null)
                    return null;
                return (query.Result.ResultObj as QueryError); 
            }
        }


        public bool IsCompleted
        {
            // Every entry must have a result. An empty collection counts as completed, since 0
            // equals 0.
            get { return _list.Count == _list.Count(query => query.Result != null); }
        }

        public IEnumerable<IQuery> GetQueries()
        {
            return _list.Select(iquery => iquery.Query);
        }

        public void SetResult(QueryResult result)
        {
            if (result == null)
                return;
            // Matches by reference equality on the query. If no entry holds that query, Find
            // returns null and the assignment throws NullReferenceException.
            _list.Find(query => query.Query == result.Query).Result = result;
        }
        public bool ContainsQuery(IQuery query)
        {
            return _list.Count(q => q.Query == query) > 0;
        }


        public void Clear()
        {
            _list.Clear();
            _table.Clear();
        }

        public void Add(List<iQuery> queries)
        {
            if (queries == null)
            {
                return;
            }
            queries.ForEach(query => Add(query));
        }

        public void Add(iQuery query)
        {
            if (query == null)
            {
                return;
            }
            _list.Add(query);
            // Keys must be unique and non-null, because Dictionary.Add throws on a duplicate or
            // null key.
            _table.Add(query.Key, query);
        }

        public bool Remove(iQuery query)
        {
            if (query == null)
            {
                return false;
            }
            return Remove(query.Key);
        }
        public bool RemoveAt(int index)
        {
            // An out-of-range index returns false instead of throwing; a valid index removes the
            // entry through its key.
            if (index < 0 || index >= _list.Count)
            {
                return false;
            }
            return Remove(this[index]);
        }

        public bool Remove(string key)
        {
            iQuery query;
            if (!_table.TryGetValue(key, out query))
            {
                return false;
            }
            _list.Remove(query);
            _table.Remove(key);
            return true;
        }

        public iQuery this[string key]
        {
            get
            {
                // A missing key throws KeyNotFoundException; call Contains first to test for it.
                return _table[key];
            }
        }

        public iQuery this[int index]
        {
            get { return _list[index]; }
        }

        public bool Contains(iQuery query)
        {
            if (query == null)
                return false;
            return _table.ContainsKey(query.Key);
        }

        public bool Contains(string key)
        {
            return _table.ContainsKey(key);
        }
    }

}
