// Stand-in for NQuery.Abacus (the product's NQuery extension): result of AbacusContextGenerator.Generate.
using System;
using System.Collections.Generic;

namespace NQuery.Abacus
{
    public partial class AbacusMetadata
    {
        [Flags]
        public enum SqlParts
        {
            None = 0x0,
            SelectClause = 0x1,
            FromClause = 0x2,
            WhereClause = 0x4,
            GroupByClause = 0x8,
            HavingClause = 0x10,
            OrderByClause = 0x20
        }

        public AbacusMetadata(string preProcessedQuery, IEnumerable<KeyValuePair<string, string>> involvedTables)
        {
            PreProcessedQuery = preProcessedQuery;
            InvolvedTables = involvedTables;
        }

        /// <summary>
        /// The query with logical table and column names replaced by quoted physical names.
        /// </summary>
        public string PreProcessedQuery { get; private set; }

        /// <summary>
        /// Each table the query reads, once: logical name -> physical name.
        /// </summary>
        public IEnumerable<KeyValuePair<string, string>> InvolvedTables { get; private set; }
    }
}
