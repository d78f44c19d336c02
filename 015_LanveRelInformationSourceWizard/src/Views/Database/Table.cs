/*
 * Holds one database table's names, culture, check state, metadata objects and fetched
 * TableSchema, plus an optional TableQuery that the schema can be tied to. When the instance is
 * built through the Init overload that takes a query, assigning TableSchema stores a clone of the
 * current TableQuery as a snapshot. Reading TableSchema then returns null once TableQuery no
 * longer equals that snapshot. A caller that changes TableQuery must assign TableSchema again
 * before the schema is visible. Without that overload, TableSchema is stored and returned
 * unchanged.
 */
using System;
using System.Globalization;
using LanveRel.InformationSourceWizard.Views.ODBC;
using Prism.Libraries.QuestionComposition.Databases;
using Prism.Libraries.QuestionComposition.Metadata;
using LanveRel.InformationSourceManager;
using AbacusModel = LanveRel.InformationSourceManager.Abacus.Model;
using TableQuery = LanveRel.InformationSourceWizard.Views.ODBC.TableQuery;


namespace LanveRel.InformationSourceWizard.Views.Database
{
    public class Table
    {
        private string _tableName = string.Empty;
        private string _schemaName = string.Empty;
        private CultureInfo _culture = CultureInfo.CurrentCulture;
        /// <summary>
        /// Set only by the Init overload that takes a query, and never cleared afterwards; while
        /// true, both the getter and setter of TableSchema go through the snapshot logic.
        /// </summary>
        private bool _isTableQueryEffectsSchema = false;
        /// <summary>
        /// Reached through the TableSchema getter, which can hide it and return null even when this
        /// field is set.
        /// </summary>
        private TableSchema _tableSchema;
        private bool _checked = false;
        private MetaDataDefinition _mdd;
        private InfosourceInfo _isi;
        private AbacusModel.Table _abacusTable;
        private bool _isFetchedWithRelations = false;
        private bool _isNamedRelationsNeeded = false;

        internal Table()
        {
        }
        
        internal Table(TableSchema tableSchema, string tableName, string schemaName, CultureInfo culture, AbacusModel.Table abacusTable)
        {
            Init(tableSchema, tableName, schemaName, culture, abacusTable);
        }
        /// <summary>
        /// Current query for the table; it may be replaced at any time, and replacing it is what
        /// makes the schema snapshot stale.
        /// </summary>
        private TableQuery _tableQuery = null;


        internal Table(TableSchema tableSchema, string tableName, string schemaName, CultureInfo culture, AbacusModel.Table abacusTable, TableQuery tableQuery)
        {
            Init(tableSchema, tableName, schemaName, culture, abacusTable, tableQuery);
        }

        // if the TableQuery is not null, the query could have been changed (by a different tableschema)
        // If this is the case, the current table schema should not be returned
        private bool _isSynchronized
        {
            // True when both the query and the snapshot are null, false when exactly one is null,
            // otherwise the result of TableQuery.Equals. For example, a schema fetched with query
            // Q stores a clone of Q; if TableQuery is later set to a Q2 that is not equal, this
            // returns false.
            get
            {
                if (TableQuery == null && TableQuerySynchronizedWithTableSchema == null)
                    return true;
                if ((TableQuery == null && TableQuerySynchronizedWithTableSchema != null) || (TableQuery != null && TableQuerySynchronizedWithTableSchema == null))
                    return false;
                return TableQuery.Equals(TableQuerySynchronizedWithTableSchema);
            }
        }

        /// <summary>
        /// Backing field for TableQuerySynchronizedWithTableSchema, holding the clone taken when
        /// the schema was last assigned rather than the TableQuery reference itself.
        /// </summary>
        private TableQuery _tableQueryUpdatedWithFetchedSchema = null;

        public string TableName
        {
            get { return _tableName; }
            set { _tableName = value; }
        }

        public string SchemaName
        {
            get { return _schemaName; }
            set { _schemaName = value; }
        }

        public CultureInfo Culture
        {
            get { return _culture; }
            set { _culture = value; }
        }

        /// <summary>
        /// Getting the table schema - If this schema doesn't correspond to the current table query, return null
        /// </summary>
        public TableSchema TableSchema
        {
            get
            {
                // Without the query dependency the stored schema is always returned; with it, the
                // schema is returned only while the current query matches the snapshot.
                if (!_isTableQueryEffectsSchema || (_isTableQueryEffectsSchema && _isSynchronized))
                    return _tableSchema;

                return null;
            }
            set
            {
                // The snapshot follows the current TableQuery, not the value being assigned, so
                // assigning null still records a snapshot. A null TableQuery records a null
                // snapshot, which counts as synchronized for as long as TableQuery stays null.
                if (_isTableQueryEffectsSchema)
                    if (TableQuery == null)
                    {
                        TableQuerySynchronizedWithTableSchema = null;
                    }
                    else
                    {
                        TableQuerySynchronizedWithTableSchema = (TableQuery)TableQuery.Clone();
                    }

                _tableSchema = value;
            }
        }

        public bool Checked
        {
            get { return _checked; }
            set { _checked = value; }
        }

        public MetaDataDefinition MDD
        {
            get { return _mdd; }
            set { _mdd = value; }
        }

        public InfosourceInfo ISI
        {
            get { return _isi; }
            set { _isi = value; }
        }

        public AbacusModel.Table AbacusTable
        {
            get { return _abacusTable; }
            set { _abacusTable = value; }
        }

        public bool IsfetchedWithRelations
        {
            get { return _isFetchedWithRelations; }
            set { _isFetchedWithRelations = value; }
        }

        public bool IsNamedRelationsNeeded
        {
            get { return _isNamedRelationsNeeded; }
            set { _isNamedRelationsNeeded = value; }
        }

        public void Init(TableSchema tableSchema, string tableName, string schemaName, CultureInfo culture, AbacusModel.Table abacusTable)
        {
            // Runs before the query and the dependency flag are set. As a result, no snapshot is
            // recorded here.
            TableSchema = tableSchema;
            TableName = tableName;
            SchemaName = schemaName;
            Culture = culture;
            AbacusTable = abacusTable;
        }

        public void Init(TableSchema tableSchema, string tableName, string schemaName, CultureInfo culture, AbacusModel.Table abacusTable, TableQuery tableQuery)
        {
            // Sets the schema first, then the query, then the flag, then assigns the schema again
            // so that the snapshot matches the query.
            Init(tableSchema, tableName, schemaName, culture, abacusTable);
            TableQuery = tableQuery;
            _isTableQueryEffectsSchema = true;
            TableSchema = tableSchema;
        }

        public TableQuery TableQuery
        {
            get { return _tableQuery; }
            set { _tableQuery = value; }
        }

        /// <summary>
        /// TQ that was used to fetch the schema
        /// </summary>
        public TableQuery TableQuerySynchronizedWithTableSchema
        {
            // The setter is public, so callers can also replace the snapshot directly and change
            // what the TableSchema getter returns.
            get { return _tableQueryUpdatedWithFetchedSchema; }
            set { _tableQueryUpdatedWithFetchedSchema = value; }
        }
    }
}
