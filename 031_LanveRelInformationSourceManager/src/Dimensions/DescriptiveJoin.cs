/*
 * Holds the lookup that supplies readable captions for a dimension: its DimensionSettings plus a
 * table name, an ID column and a caption column. The constructor that takes an IDimension copies
 * that dimension's LookupTable, LookupJoinColumn and LookupResultColumn. The three-string
 * constructor rejects nulls, and so do the internal setters. Only the settings-only constructor
 * leaves the table and column names null until something assigns them through the setters.
 */
using LanveRel.InformationSourceManager.Documents;
using Prism.Libraries.QuestionComposition.Data;
using LanveRel.InformationSourceManager.Dimensions;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.InformationSourceManager.Dimensions
{
    public class DescriptiveJoin
    {

        /// <summary>
        /// Every other constructor chains here, so the null check on the settings runs before any
        /// table or column name is stored.
        /// </summary>
        internal DescriptiveJoin(DimensionSettings dim)
        {
            PrismNullArgumentException.VerifyNotNull(dim, "dim");

            _dim = dim;
        }

        /// <summary>
        /// Maps the dimension's LookupTable to Table, LookupJoinColumn to IDColumn and
        /// LookupResultColumn to CaptionColumn, then goes through the three-string constructor's
        /// null checks.
        /// </summary>
        internal DescriptiveJoin(DimensionSettings dims, IDimension dim)
            : this(dims, dim.LookupTable, dim.LookupJoinColumn, dim.LookupResultColumn)
        {

        }
        /// <summary>
        /// After this constructor finishes, all four values are non-null. Empty strings are still
        /// accepted.
        /// </summary>
        internal DescriptiveJoin(DimensionSettings dim, string table, string idcolumn, string captioncolumn)
            : this(dim)
        {
            PrismNullArgumentException.VerifyNotNull(table, "table");
            PrismNullArgumentException.VerifyNotNull(idcolumn, "idcolumn");
            PrismNullArgumentException.VerifyNotNull(captioncolumn, "captioncolumn");

            _table = table;
            _idcolumn = idcolumn;
            _captioncolumn = captioncolumn;
        }

        public DimensionSettings Dimension
        {
            get { return _dim; }
        }

        public string Table
        {
            get { return _table; }
            // Only null is rejected here; an empty table name is stored as given.
            internal set
            {
                PrismNullArgumentException.VerifyNotNull(value, "_table");
                _table = value;
            }
        }

        public string IDColumn
        {
            get { return _idcolumn; }
            internal set
            {
                PrismNullArgumentException.VerifyNotNull(value, "_idcolumn");
                _idcolumn = value;
            }
        }

        public string CaptionColumn
        {
            get { return _captioncolumn; }
            internal set 
            {
                PrismNullArgumentException.VerifyNotNull(value, "_captioncolumn");
                _captioncolumn = value; 
            }
        }

        #region private

        private string _table;
        private string _idcolumn;
        private string _captioncolumn;

        private DimensionSettings _dim;

        #endregion
    }
}
