/*
 * Describes a table's shape and origin. It covers columns, indexes, properties and child
 * relations; table, schema, database and provider names; an optional SQL expression; creation and
 * modification times; and culture.
 */
using System;
using System.Data;
using System.Globalization;
using Prism.Libraries.QuestionComposition.Databases.Translation;

namespace Prism.Libraries.QuestionComposition.Databases {
    public interface ITableSchema {
        /// <summary>
        /// AddCalculatedColumn defines a column through an ISqlColumn expression together with a
        /// declared type and size.
        /// </summary>
        IDataColumn AddCalculatedColumn(string name, System.Data.SqlDbType dataType, int dataSize, ISqlColumn expression);
        ITableSchema Clone();
        IDataColumnDictionary DataColumns { get; }
        ITableIndexDictionary Indexes { get; }
        ITablePropertyDictionary Properties { get; }
        ITableRelationDictionary ChildRelations { get; }
        string AccumulatingFieldName { get; set; }
        bool CrossClient { get; set; }
        string SqlExpression { get; set; }
        string ProviderName { get; }
        string DatabaseName { get; }
        string TableName { get; set; }
        string Description { get; }
        string SchemaName { get; set; }
        DateTime LastModified { get; }
        DateTime CreatedOn { get; }
        CultureInfo Culture { get; set; }
        /// <summary>
        /// Compare returns the differences from the given new schema, and matchType selects the
        /// matching rule used.
        /// </summary>
        TableSchemaDifferences Compare(ITableSchema newTableSchema, TableSchemaDifferencesHandler.MatchTypes matchType);        
    }
}
