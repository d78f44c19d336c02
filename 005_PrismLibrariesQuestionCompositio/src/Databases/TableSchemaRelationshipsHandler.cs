/*
 * Infers parent-child relations among a set of table schemas by pairing columns that match under a
 * chosen rule, and records them in each parent's ChildRelations. MatchTypes selects the rule. Name
 * compares normalized CLR types and trimmed, case-insensitive names. Custom asks an IComparer for
 * a result of zero. None disables inference. ApplyRelations visits each pair of tables once, in
 * collection order, and either creates a TableRelation or extends the one already stored for that
 * child; the static overload builds a handler and runs it in one call.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.SqlClient;

namespace Prism.Libraries.QuestionComposition.Databases
{   
    public class TableSchemaRelationshipsHandler
    {
        /// <summary>
        /// Match has no case for the value 3, so _e_using_prefix falls to the default branch and
        /// matches nothing.
        /// </summary>
        public enum MatchTypes
        {
            None,
            Name,
            Custom,
            // Other names callers use.
            _e_using_prefix = 3

        }

        private MatchTypes _matchType;
        private ICollection<ITableSchema> _tableSchemas;
        private IComparer<IDataColumn> _customComparer;

        /// <summary>
        /// Leaves _matchType at its default, None, so ApplyRelations does nothing until MatchType
        /// or CustomComparer is set.
        /// </summary>
        public TableSchemaRelationshipsHandler(ICollection<ITableSchema> tableSchemas) 
        {
            this._tableSchemas = tableSchemas;
        }
        public TableSchemaRelationshipsHandler(ICollection<ITableSchema> tableSchemas, MatchTypes matchType) 
        { 
            this._tableSchemas = tableSchemas;
            this._matchType = matchType;
        }
        public TableSchemaRelationshipsHandler(ICollection<ITableSchema> tableSchemas, IComparer<IDataColumn> customComparer) 
        {
            this._tableSchemas = tableSchemas;
            this._matchType = MatchTypes.Custom;
            this._customComparer = customComparer;
        }

        public MatchTypes MatchType
        {
            get { return this._matchType; }
            set { this._matchType = value; }
        }

        public ICollection<ITableSchema> TableSchemas
        {
            get { return this._tableSchemas; }
            set { this._tableSchemas = value; }
        }

        public IComparer<IDataColumn> CustomComparer
        {
            get { return this._customComparer; }
            set
            {
                this._customComparer = value;
                // Setting a comparer switches the rule to Custom; setting null leaves the current
                // rule unchanged.
                if (value != null)
                {
                    this._matchType = MatchTypes.Custom;
                }
            }
        }

        #region Matchers

        private bool MatchNone(IDataColumn col1, IDataColumn col2)
        {
            return false;
        }

        private bool MatchCustom(IDataColumn col1, IDataColumn col2)
        {
            return _customComparer.Compare(col1, col2) == 0;
        }

        private bool MatchName(IDataColumn col1, IDataColumn col2)
        {
            // Both the normalized type and the name must agree: 'CustomerId ' and 'customerid'
            // match when their types normalize to the same CLR type, but not when the normalized
            // types differ.
            return TableSchemaDifferencesHandler.GetNormalizedClrType(col1.DataType).Equals(TableSchemaDifferencesHandler.GetNormalizedClrType(col2.DataType))
                && col1.Name.Trim().Equals(col2.Name.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        private bool Match(IDataColumn col1, IDataColumn col2)
        {
            return Match(col1, col2, this._matchType);
        }

        private bool Match(IDataColumn col1, IDataColumn col2, MatchTypes matchType)
        {
            switch (matchType)
            {
                case MatchTypes.None:
                    return MatchNone(col1, col2);
                case MatchTypes.Name:
                    return MatchName(col1, col2);
                case MatchTypes.Custom:
                    return MatchCustom(col1, col2);
                default:
                    return false;
            }
        }

        #endregion
        
        public void ApplyRelations()
        {
            if (this._matchType == MatchTypes.None) return;
            if (this._tableSchemas == null) return;
            // A single table has no partner, so there is nothing to relate.
            if (this._tableSchemas.Count <= 1) return;

            List<ITableSchema> preProcessed = new List<ITableSchema>();
            bool alreadyMatch;
            Dictionary<string, string> matchingColumns;

            foreach (ITableSchema parent in this._tableSchemas)
            {
                // Adding the parent before the inner loop excludes self-pairs and every table
                // already visited. Each unordered pair is therefore seen once, with the earlier
                // table as parent: for A, B, C the pairs are A→B, A→C and B→C.
                preProcessed.Add(parent);
                foreach (ITableSchema child  in this._tableSchemas)
                {
                    if (!preProcessed.Contains(child))
                    {
                        // Relations are keyed by the child's TableName, so a later run against the
                        // same child extends the existing relation instead of adding a second one.
                        alreadyMatch = parent.ChildRelations.Contains(child.TableName);
                        // Keyed by parent column name, so each parent column adds at most one pair
                        // per child table.
                        matchingColumns = new Dictionary<string,string>();
                        
                        foreach (IDataColumn parentCol in parent.DataColumns)
                        {
                            foreach (IDataColumn childCol in child.DataColumns)
                            {
                                if(this.Match(parentCol, childCol) && !matchingColumns.ContainsKey(parentCol.Name))
                                {
                                    // When one parent column matches two child columns (under
                                    // Custom, or under Name when child names differ only in case
                                    // or spacing), only the first matching child column is kept.
                                    matchingColumns.Add(parentCol.Name, childCol.Name);
                                }
                            }
                        }

                        if (matchingColumns.Count != 0)
                        {
                            if (alreadyMatch)
                            {
                                TableRelation tableRelation = parent.ChildRelations[child.TableName];

                                List<string> parentCols = tableRelation.ParentCols.ToList();
                                List<string> childCols = tableRelation.ChildCols.ToList();
                                
                                // Dictionary<TKey,TValue> enumerates Keys and Values in the same
                                // order, so after appending, the nth parent column still lines up
                                // with the nth child column.
                                parentCols.AddRange(matchingColumns.Keys);
                                childCols.AddRange(matchingColumns.Values);
                                                                
                                tableRelation.ParentCols = parentCols.ToArray();
                                tableRelation.ChildCols = childCols.ToArray();
                            }
                            else
                            {
                                parent.ChildRelations.Add(new TableRelation(parent.TableName, child.TableName, matchingColumns.Keys.ToArray(), matchingColumns.Values.ToArray()));
                            }
                        }
                    }
                }
            }          
        }

        /// <summary>
        /// Same as building a handler with this rule and calling the instance ApplyRelations.
        /// </summary>
        public static void ApplyRelations(ICollection<ITableSchema> tableSchemas, MatchTypes matchType)
        {
            TableSchemaRelationshipsHandler tsrh = new TableSchemaRelationshipsHandler(tableSchemas, matchType);
            tsrh.ApplyRelations();
        }
    }
}
