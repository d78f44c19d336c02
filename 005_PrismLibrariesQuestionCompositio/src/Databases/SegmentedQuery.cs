using System;
using System.Collections.Generic;

using Prism.Libraries.QuestionComposition.Databases.Translation;
using Prism.Libraries.QuestionComposition.Data;

namespace Prism.Libraries.QuestionComposition.Databases
{
    /// <summary>
    /// Represents a SQL statement that has been split to aid processing.
    /// </summary>
    public class SegmentedQuery
    {
        private List<IMember> orderedMeasures;
        private List<QuerySegment> segments;
        /// <summary>
        /// Each entry pairs an integer index with a sort direction. The shown code does not tie the
        /// index to any particular list.
        /// </summary>
        private List<KeyValuePair<int, OrderByDirection>> orderBy;

        /// <summary>
        /// Creates a new SegmentedQuery instance.
        /// </summary>
        public SegmentedQuery()
        {
            this.orderedMeasures = new List<IMember>();
            this.segments = new List<QuerySegment>();
            this.orderBy = new List<KeyValuePair<int, OrderByDirection>>();
        }

        /// <summary>
        /// Gets the orderedMeasures for the SegmentedQuery.
        /// </summary>
        /// <remarks>
        /// Measures are always ordered from first to last.
        /// </remarks>
        public List<IMember> Measures
        {
            get
            {
                return this.orderedMeasures;
            }
        }

        /// <summary>
        /// Gets the segments for the SegmentedQuery.
        /// </summary>
        public List<QuerySegment> Segments
        {
            get
            {
                return this.segments;
            }
        }

        public List<KeyValuePair<int, OrderByDirection>> OrderBy
        {
            get
            {
                return this.orderBy;
            }
        }
    }

    /// <summary>
    /// Represents a query segment, which is a portion of a SegmentedQuery.
    /// </summary>
    public class QuerySegment
    {
        private string sql;
        private MemberReadOnlyCollection measures;
        private int firstMeasureField;

        internal QuerySegment(string sql, int firstMeasureField)
        {
            if (sql == null)
                throw new ArgumentNullException("sql");

            // Zero means the measures start at the first record field, and one means a page id
            // comes first; negative values are rejected.
            if (firstMeasureField < 0)
                throw new ArgumentOutOfRangeException("firstMeasureField");

            this.sql = sql;
            this.firstMeasureField = firstMeasureField;
            this.measures = new MemberReadOnlyCollection();
        }

        /// <summary>
        /// Gets the SQL statement for the query segment.
        /// </summary>
        public string SQL
        {
            get
            {
                return this.sql;
            }
        }

        /// <summary>
        /// Gets the list of measures defined in the query segment and their
        /// position within the record fields.
        /// </summary>
        public List<IMember> Measures
        {
            get
            {
                // Returns a new list each time, so changes to it never reach the segment's own
                // collection.
                List<IMember> returnList = new List<IMember>();

                for (int i = 0; i < measures.Count; i++)
                {
                    returnList.Add(this.measures[i]);
                }

                return returnList;
            }
        }

        /// <summary>
        /// Gets the index of the first measure field.
        /// </summary>
        /// <remarks>
        /// If FirstMeasureField == 0, then the measure fields start at 
        /// record field index 0.
        /// 
        /// If FirstMeasureField == 1, then the measure fields start at
        /// record field index 1.  Page id is expected to be in the first
        /// field.
        /// </remarks>
        public int FirstMeasureField
        {
            get
            {
                return this.firstMeasureField;
            }
        }
    }
}
