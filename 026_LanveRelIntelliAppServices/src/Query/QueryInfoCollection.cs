/*
 * Keeps QueryInfo objects in a list for order and index access and in a dictionary for lookup by
 * ID, and Update and Remove keep the two in step. Load fills the collection from an XML element
 * that carries a Count attribute and that many QueryInfo children. Serialize writes back only the
 * entries whose ID still resolves to a queriable document in the environment's RDT.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.AES.Tools;
using Prism.Runtime.AES.Host;
using Environment = Prism.Runtime.AES.Host.Environment;

namespace LanveRel.IntelliAppServices.Query
{
    /// <summary>
    /// Contains the query informations of several intelli queries, accessible by their id.
    /// </summary>
    public class QueryInfoCollection
    {
        public const string _Root = "QueryInfoCollection";
        public const string _CountAtt = "Count";

        List<QueryInfo> _list;
        Dictionary<string, QueryInfo> _map;

        public QueryInfoCollection()
        {
            _list = new List<QueryInfo>();
            _map = new Dictionary<string, QueryInfo>();
        }

        public QueryInfoCollection(XmlTextReader reader)
            : this()
        {
            Load(reader);
        }

        public bool IsEmpty
        {
            get
            {
                return _list.Count == 0;
            }
        }

        public int Count
        {
            get
            {
                return _list.Count;
            }
        }

        /// <summary>
        /// Returns null for an unknown ID instead of throwing.
        /// </summary>
        public QueryInfo this[string id]
        {
            get
            {
                QueryInfo res = null;
                _map.TryGetValue(id, out res);
                return res;
            }
        }
        /// <summary>
        /// The index follows insertion order, and an ID that has been updated moves to the end.
        /// </summary>
        public QueryInfo this[int index]
        {
            get
            {
                if (index < 0 || index >= _list.Count)
                {
                    throw Exceptions.IndexOutOfRange("index", index, _list.Count);
                }
                return _list[index];
            }
        }

        public bool Contains(string id)
        {
            return _map.ContainsKey(id);
        }

        /// <summary>
        /// Removes the given instance from the list and its ID from the map.
        /// </summary>
        public void Remove(QueryInfo queryInfo)
        {
            PrismNullArgumentException.VerifyNotNull(queryInfo, "queryInfo");

            _list.Remove(queryInfo);
            _map.Remove(queryInfo.ID);
        }

        /// <summary>
        /// Replaces any entry with the same ID: the old instance leaves the list and the new one is
        /// appended. For example, with entries A, B and C, updating B gives the order A, C, B, and
        /// the map points at the new B.
        /// </summary>
        public void Update(QueryInfo queryInfo)
        {
            PrismNullArgumentException.VerifyNotNull(queryInfo, "queryInfo");

            if(_map.ContainsKey(queryInfo.ID))
            {
                _list.Remove(_map[queryInfo.ID]);
            }
            _map[queryInfo.ID] = queryInfo;
            _list.Add(queryInfo);
        }

        public void Load(XmlTextReader reader)
        {
            PrismNullArgumentException.VerifyNotNull(reader, "reader");
            DeserializationException.VerifyNode(reader, _Root);

            // The Count attribute is required. With zero, no child is read and the single Read
            // below moves past the element. With children, the first Read enters the element, and
            // each QueryInfo constructor consumes one child and moves on to the next.
            int count = int.Parse(reader.GetAttribute(_CountAtt));
            if (count > 0)
            {
                reader.Read();
                for (int i = 0; i < count; i++)
                {
                    Update(new QueryInfo(reader));
                }
            }
            reader.Read();
        }

        public void Serialize(XmlTextWriter writer, Environment env)
        {
            PrismNullArgumentException.VerifyNotNull(env, "env");
            PrismNullArgumentException.VerifyNotNull(writer, "writer");

            // Remove any queryinfo in the collection, which does no longer exist in rdt
            List<QueryInfo> _listToSave = new List<QueryInfo>(_list.Count);
            for (int i = 0; i < _list.Count; i++)
            {
                IQueriable q = env.RDT.FindDocument(_list[i].ID) as IQueriable;
                if (q != null)
                {
                    _listToSave.Add(_list[i]);
                }
            }

            // The Count written is the filtered count, so Load reads exactly the children that
            // follow; the in-memory list still keeps the entries that were dropped.
            writer.WriteStartElement(_Root);
            writer.WriteAttributeString(_CountAtt, _listToSave.Count.ToString());
            for (int i = 0; i < _listToSave.Count; i++)
            {
                _listToSave[i].Serialize(writer);
            }
            writer.WriteEndElement();
        }
    }
}
