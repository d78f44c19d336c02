/*
 * Holds settings passed along while data columns are translated into SQL. BaseColumnCastInfo pairs
 * a cast kind with precision and scale. TranslationInfo bundles that cast with the table being
 * translated, reaches that table's source table and carries an optional map from data columns to
 * values.
 */
using System;
using System.Collections.Generic;


namespace Prism.Libraries.QuestionComposition.Databases.Translation
{    
    public class BaseColumnCastInfo
    {
        BaseColumnCast baseElementCast;
        /// <summary>
        /// Precision and scale default to 0 through the shorter constructors; nothing here checks
        /// their range or that scale fits within precision.
        /// </summary>
        int precision;
        int scale;

        public BaseColumnCastInfo(BaseColumnCast baseElementCast, int precision, int scale)
        {
            this.baseElementCast = baseElementCast;
            this.precision = precision;
            this.scale = scale;
        }

        public BaseColumnCastInfo(BaseColumnCast baseElementCast, int precision)
            : this(baseElementCast, precision, 0)
        {
            //do nothing...
        }

        public BaseColumnCastInfo(BaseColumnCast baseElementCast)
            : this(baseElementCast, 0, 0)
        {
            //do nothing...
        }
		
        /// <summary>
        /// No cast: BaseColumnCast.None with precision and scale both 0.
        /// </summary>
        public BaseColumnCastInfo()
            : this(BaseColumnCast.None, 0, 0)
        {
            // do nothing...
        }

        public BaseColumnCast BaseElementCast
        {
            get { return baseElementCast; }
            set { baseElementCast = value; }
        }

        public int Precision
        {
            get { return precision; }
            set { precision = value; }
        }

        public int Scale
        {
            get { return scale; }
            set { scale = value; }
        }
    }


    public class TranslationInfo
    {
        BaseColumnCastInfo baseElementCast;
        ISqlTable table;
        /// <summary>
        /// Starts null in every constructor, so callers that need values must assign a dictionary.
        /// </summary>
        Dictionary<IDataColumn, Object> dataColumnsToValues;

        public TranslationInfo(BaseColumnCastInfo baseElementCastInfo, ISqlTable table)
        {
            this.baseElementCast = baseElementCastInfo;
            this.table = table;
            this.dataColumnsToValues = null;
        }

        /// <summary>
        /// Default cast with no table, so FromtTable is null and IsBaseTable returns false.
        /// </summary>
        public TranslationInfo() : this(new BaseColumnCastInfo())
        {
            //do nothing...
        }

        public TranslationInfo(BaseColumnCastInfo baseElementCastInfo) : this(baseElementCastInfo, null)
        {
            //do nothing...
        }

        public TranslationInfo(ISqlTable table) : this(new BaseColumnCastInfo(), table)
        {
            //do nothing...
        }

        public BaseColumnCastInfo BaseElementCastInfo
        {
            get { return baseElementCast; }
            set { baseElementCast = value; }
        }

        public ISqlTable FromtTable
        {
            // Returns the source table of Table, or null when Table is null.
            get
            {
                if (table != null)
                {
                    return table.FromTable;
                }

                return null;
            }
        }

        public ISqlTable Table
        {
            get { return table; }
            set { table = value; }
        }

        public Dictionary<IDataColumn, Object> DataColumnsToValues
        {
            get { return this.dataColumnsToValues; }
            set { this.dataColumnsToValues = value; }
        }

        /// <summary>
        /// True only when the table's source exists, has no source of its own and lists no columns.
        /// Example: Table's FromTable is S, with S.FromTable null and S.Columns empty, gives true;
        /// if S has any column, the result is false.
        /// </summary>
        public bool IsBaseTable()
        {
            return (FromtTable != null && FromtTable.FromTable == null && FromtTable.Columns.Count == 0);
        }
    }
}
