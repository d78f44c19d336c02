/*
 * Runs one LDAP search built by QueryTranslator and shapes its entries into the result of the LINQ
 * operator that ended the query. The mapping supplies the search base (its naming context), the
 * attributes to request and the type ObjectTransformer builds. Count and Any return numbers or
 * flags, ListAttributes returns attribute dictionaries through DictionaryTransformer, Enumerate
 * returns an enumerator over mapped objects, and the First/Single family returns one mapped object
 * or null under LINQ's rules for empty and duplicate results.
 */
using System;
using System.Collections.Generic;
using System.DirectoryServices.Protocols;
using System.Linq;
using Prism.PAS.Ldap.Exceptions;
using Prism.PAS.Ldap.Mapping;
using Prism.PAS.Ldap.Query.Collections;
using Prism.PAS.Ldap.Transformers;

namespace Prism.PAS.Ldap.QueryCommands
{
    /// <summary>
    /// A translated query: one LDAP search and what to make of its entries.
    /// </summary>
    internal interface IQueryCommand
    {
        object Execute(DirectoryConnection connection, SearchScope scope);
    }

    /// <summary>
    /// Apart from Enumerate and ListAttributes, the member names match Queryable method names,
    /// because QueryTranslator turns a method name into a member with Enum.TryParse.
    /// </summary>
    internal enum QueryCommandType
    {
        Enumerate,
        First,
        FirstOrDefault,
        Single,
        SingleOrDefault,
        Count,
        Any,
        ListAttributes
    }

    internal class QueryCommand : IQueryCommand
    {
        private readonly IObjectMapping _mapping;
        private readonly string _filter;
        private readonly QueryCommandType _type;
        private readonly string[] _attributes;

        public QueryCommand(IObjectMapping mapping, string filter, QueryCommandType type, string[] attributes)
        {
            _mapping = mapping;
            _filter = filter;
            _type = type;
            _attributes = attributes;
        }

        public object Execute(DirectoryConnection connection, SearchScope scope)
        {
            // Mapped queries ask only for the mapped attributes; attribute listings ask for the
            // given ones, or all of them.
            var attributes = _type == QueryCommandType.ListAttributes
                                 ? (_attributes != null && _attributes.Length > 0 ? _attributes : null)
                                 : _mapping.Properties.Keys.ToArray();
            // The naming context is the search base; a null attribute list, which only the listing
            // case can produce, asks for every attribute.
            var request = new SearchRequest(_mapping.NamingContext, _filter, scope, attributes);
            // These operators need at most one entry, so the server stops after one; Single and
            // SingleOrDefault are not limited because they must see a second entry to reject it.
            if (_type == QueryCommandType.First || _type == QueryCommandType.FirstOrDefault || _type == QueryCommandType.Any)
                request.SizeLimit = 1;

            var response = (SearchResponse)connection.SendRequest(request);
            var entries = response.Entries;

            // These four kinds return here; First, FirstOrDefault, Single and SingleOrDefault fall
            // through to the element checks below.
            switch (_type)
            {
                case QueryCommandType.Count:
                    return entries.Count;
                case QueryCommandType.Any:
                    return entries.Count > 0;
                case QueryCommandType.ListAttributes:
                    var transformer = new DictionaryTransformer();
                    return entries.Cast<SearchResultEntry>().Select(e => (KeyValuePair<string, Dictionary<string, object>>)transformer.Transform(e)).ToList();
                case QueryCommandType.Enumerate:
                    // The mapped type is only known at run time, so SearchResponseEnumerator<T> is
                    // closed over it by reflection and given the entries and an ObjectTransformer.
                    return Activator.CreateInstance(typeof(SearchResponseEnumerator<>).MakeGenericType(_mapping.Type), entries, new ObjectTransformer(_mapping));
            }

            // No entries: First and Single throw as LINQ does, while the OrDefault forms return
            // null.
            if (entries.Count == 0)
            {
                if (_type == QueryCommandType.First || _type == QueryCommandType.Single)
                    throw new InvalidOperationException("Sequence contains no elements");
                return null;
            }
            // First and FirstOrDefault never reach this with more than one entry because of the
            // size limit of one set above.
            if (entries.Count > 1 && (_type == QueryCommandType.Single || _type == QueryCommandType.SingleOrDefault))
                throw new InvalidOperationException("Sequence contains more than one element");

            return new ObjectTransformer(_mapping).Transform(entries[0]);
        }

        /// <summary>
        /// The LDAP filter text.
        /// </summary>
        public override string ToString()
        {
            return _filter;
        }
    }
}
