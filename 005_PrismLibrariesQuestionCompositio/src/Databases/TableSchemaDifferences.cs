/*
 * Holds the result of comparing two table schemas: a list of difference flags, plus the columns
 * found only in the new schema and those found only in the original. The getters hand out the live
 * lists, so the handler's comparison methods fill a fresh instance by adding to Differences,
 * NewFields and DeletedFields. The Has... properties only test the flag list.
 */
using System;
using System.Collections.Generic;

namespace Prism.Libraries.QuestionComposition.Databases
{
    public class TableSchemaDifferences
    {
        #region fields
        private List<TableSchemaDifferencesHandler.DIFFERENCES> _diffs;
        private List<IDataColumn> _newFields;
        private List<IDataColumn> _deletedFields;
        #endregion

        #region ctor
        public TableSchemaDifferences()        
        {
            // All three lists are created here and never replaced, so the getters never return
            // null and anything added through them stays in this instance.
            _diffs = new List<TableSchemaDifferencesHandler.DIFFERENCES>();
            _newFields = new List<IDataColumn>();
            _deletedFields = new List<IDataColumn>();
        }
        #endregion

        #region properties
        public List<TableSchemaDifferencesHandler.DIFFERENCES> Differences
        {
            get
            {
                return _diffs;
            }
        }
        public List<IDataColumn> DeletedFields
        {
            get
            {
                return _deletedFields;
            }
        }
        public List<IDataColumn> NewFields
        {
            get
            {
                return _newFields;
            }
        }
        public bool HasNewFieldsOnly
        {
            get
            {
                return (_diffs.Contains(TableSchemaDifferencesHandler.DIFFERENCES.NEW_FIELDS_ONLY));
            }
        }
        public bool HasDeletedFieldsOnly
        {
            get
            {
                return (_diffs.Contains(TableSchemaDifferencesHandler.DIFFERENCES.DELETED_FIELDS_ONLY));
            }
        }
        public bool HasMixedFields
        {
            get
            {
                return (_diffs.Contains(TableSchemaDifferencesHandler.DIFFERENCES.MIXED_FIELDS));
            }
        }
        public bool HasIdenticalFields
        {
            get
            {
                // True when none of the three field flags is present, so a result flagged only
                // NULL_SCHEMA or TABLE_NAME still reports identical fields; an empty flag list
                // also gives true.
                return (false == _diffs.Contains(TableSchemaDifferencesHandler.DIFFERENCES.MIXED_FIELDS) &&
                    false == _diffs.Contains(TableSchemaDifferencesHandler.DIFFERENCES.NEW_FIELDS_ONLY) &&
                    false == _diffs.Contains(TableSchemaDifferencesHandler.DIFFERENCES.DELETED_FIELDS_ONLY));
            }
        }
        #endregion
    }
}
