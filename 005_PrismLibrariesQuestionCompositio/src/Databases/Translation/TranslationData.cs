using System;
using System.Text;
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;
using Prism.Runtime.Common;

namespace Prism.Libraries.QuestionComposition.Databases.Translation
{
    /// <summary>
    /// A transaltion data that used for SQL translation.
    /// </summary>
    /// <remarks>
    /// This class is internat because we don't want to risk accidentaly modifying a class that might break other code.
    /// </remarks>
    internal class TranslationData : ITranslationData
    {
        #region members

        /// <summary>The base SQL table (the FROM part).</summary>
        private SqlTable baseTable;

        /// <summary>Represents the active schema of the translated query. Represents the database/schema of the single table or null
        /// for multitable queries. This means that the query might contain JOINs for medidas and lookup tables that reside in other schemas
        /// but all fact JOINs will be on the same schema as the active one.
        ///  </summary>
        private ITableSchema tableSchema;

        private bool simpleMeasureArithmeticInNestedFormulas;
        private bool useRankFunction;
        private bool useRunningSumFunction;
        private bool useConditionalAggergation;
        private bool addNullComparisonToJoins;
        private bool isSingleTable;
        private bool returnTimeLevelCols;
        private ILevel measuresLevel;

        /// <summary>Limits the number of rows to return (if greater than -1).</summary>
        private long rowLimit;

        /// <summary>Stores the time of QueryData. Used by functions such as GIVENDATE.</summary>
        private DateTime now;

        private Dictionary<string, string> prettifier;

        private Dictionary<string, string> stringKeys;

        // provides information of query segmentation
        private SegmentedQuery segmentedQuery;

        #endregion

        #region constructor

        private TranslationData()
        {
            this.useRankFunction = false;
            this.useRunningSumFunction = false;
            this.useConditionalAggergation = false;
            this.addNullComparisonToJoins = false;
            // Time level columns are selected by default; set this to false only to avoid
            // selecting the same level columns twice.
            this.returnTimeLevelCols = true;
            // A new instance assumes a single table query with no active schema until the caller
            // says otherwise.
            this.isSingleTable = true;
            this.tableSchema = null;

            // -1 means no row limit.
            this.rowLimit = -1;
            // MinValue means the query time is not set yet; Now fills it on first read.
            this.now = DateTime.MinValue;
            this.prettifier = new Dictionary<string, string>();
            this.stringKeys = new Dictionary<string, string>();
            this.segmentedQuery = new SegmentedQuery();

        }

        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationData"/> class.
        /// </summary>
        /// <param name="mainTableName">Name of the main table name. This will be the value of the <see cref="SqlTable.TableName"/> property
        /// in the object that is returned by the <see cref="GetBaseTable"/> method.</param>
        /// <param name="mainTableSchema">The main table schema, or an empty string. This will be the value of the <see cref="SqlTable.SchemaName"/> property
        /// in the object that is returned by the <see cref="GetBaseTable"/> method. </param>
        /// <remarks>If <paramref name="mainTableSchema"/> is null an empty string will be assigned to the <see cref="SqlTable.SchemaName"/>
        /// property of the object returned by the <see cref="GetBaseTable"/> method.</remarks>
        public TranslationData(string mainTableName, string mainTableSchema)
            : this(new SqlTable(mainTableName, mainTableSchema))
        {

        }


        /// <summary>
        /// Initializes a new instance of the <see cref="TranslationData"/> class.
        /// </summary>
        /// <param name="baseTable">The main table.</param>
        public TranslationData(SqlTable baseTable)
            : this()
        {
            #region Arguments check
            // A null base table would only fail later in GetBaseTable and SchemaName, so it is
            // rejected here.
            if (baseTable == null)
            {
                throw new ArgumentNullException("baseTable");
            }
            #endregion

            this.baseTable = baseTable;
            this.simpleMeasureArithmeticInNestedFormulas = false;
        }
        #endregion

        #region public methods

        /// <summary>
        /// Returns the base table (the FROM part).
        /// </summary>
        /// <returns>
        /// The base SQL table (the FROM part).
        /// </returns>
        public SqlTable GetBaseTable()
        {
            // A clone is returned so that callers can mark and change it without touching the
            // stored base table; each call gives a new object.
            SqlTable tbl = this.baseTable.Clone();
            tbl.IsBaseTable = true;

            return tbl;
        }

        public bool UseRankFunction
        {
            get
            {
                return this.useRankFunction;
            }
            set
            {
                this.useRankFunction = value;
            }
        }

        public bool UseRunningSumFunction
        {
            get
            {
                return this.useRunningSumFunction;
            }
            set
            {
                this.useRunningSumFunction = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to select time level columns when a dimensional hierarchy is included in a the query.
        /// </summary>
        /// <remarks>
        /// Set to false when ICompoundDimension is defined by time (date) columns and the column holding the compound has 
        /// the same role to prevent dulpicating such level columns in the select.
        /// </remarks>
        public bool ReturnTimeLevelCols
        {
            get
            {
                return this.returnTimeLevelCols;
            }
            set
            {
                this.returnTimeLevelCols = value;
            }
        }
        public bool UseConditionalAggergation
        {
            get
            {
                return this.useConditionalAggergation;
            }
            set
            {
                this.useConditionalAggergation = value;
            }
        }

        public bool AddNullComparisonToJoins
        {
            get
            {
                return this.addNullComparisonToJoins;
            }
            set
            {
                this.addNullComparisonToJoins = value;
            }
        }

        /// <summary>
        /// Gets or sets whether to simple arithmetic is allowed in nested measure ILevels.
        /// </summary>
        public bool SimpleMeasureArithmeticInNestedFormulas
        {
            get
            {
                return this.simpleMeasureArithmeticInNestedFormulas;
            }
            set
            {
                this.simpleMeasureArithmeticInNestedFormulas = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the query is a single table query that includes just tables in the main schema, or a general one. 
        /// True means it's single table and false means multi.
        /// </summary>
        public bool IsSingleTable
        {
            get
            {
                return this.isSingleTable;
            }
            set
            {
                this.isSingleTable = value;
            }
        }

        /// <summary>
        /// Gets or sets the active table schema.
        /// </summary>
        public ITableSchema TableSchema
        {
            get
            {
                return this.tableSchema;
            }
            set
            {
                this.tableSchema = value;
            }
        }

        public SegmentedQuery SegmentedQuery
        {
            get
            {
                return this.segmentedQuery;
            }
        }
        /// <summary>
        /// Gets or sets the measures level of pivot.  Represents the logical level of the object calculation, INCLUDING its formulas. 
        /// The inner level uses the RAWMEASURE and measure name containers, while the outer level uses the MEASURE ones.
        /// </summary>
        public ILevel MeasuresLevel
        {
            get
            {
                return this.measuresLevel;
            }
            set
            {
                this.measuresLevel = value;
            }
        }

        /// <summary>
        /// Limits the number of rows to return. Set to -1 for no limit.
        /// </summary>
        public long RowLimit
        {
            get
            {
                return this.rowLimit;
            }
            set
            {
                this.rowLimit = value;
            }
        }

        /// <summary>
        /// The time of the query
        /// </summary>
        /// <value>Current <see cref="DateTime"/>.</value>
        public DateTime Now
        {
            get
            {
                // The time is taken once and then kept, so every function that reads Now during
                // one translation sees the same moment.
                if (this.now.Equals(DateTime.MinValue))
                {
                    this.now = DateTime.Now;
                }

                return this.now;
            }
        }


        /// <summary>
        /// Gets the name of the base table schema.
        /// </summary>
        /// <value>The name of the base table schema.</value>
        public string SchemaName
        {
            get
            {
                return this.baseTable.SchemaName;
            }
        }


        /// <summary>
        /// Retrieves a string in Pretty format.
        /// </summary>
        /// <param name="str">The string to be formatted.</param>
        /// <returns>The stored pretty string, or an empty string if none is stored.</returns>
        public string GetPrettyString(string str)
        {
            #region arguments check

            // Null gives null, not the empty string that an unknown non-null string gives.
            if (str == null)
            {
                return null;
            }

            #endregion

            string prettyStr;

            // Only strings found in prettifier get a pretty form; nothing in this class adds
            // entries to it.
            if (this.prettifier.TryGetValue(str, out prettyStr))
            {
                return prettyStr;
            }

            // An unknown string gives an empty string and not the input.
            StringBuilder buffer = new StringBuilder();

            return buffer.ToString();
        }



        #endregion

    }

}
