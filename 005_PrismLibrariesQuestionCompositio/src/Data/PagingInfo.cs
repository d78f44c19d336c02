using System;

namespace Prism.Libraries.QuestionComposition.Data
{
    /// <summary>
    /// Holds the row count and row offset of a result page.
    /// </summary>
    public class PagingInfo
    {
        /// <summary>
        /// -1 marks "not set". The constructor rejects negatives, so -1 is reachable only through
        /// the setters.
        /// </summary>
        private long rowCount = -1;
        private long rowOffset = -1;

        /// <summary>
        /// Initializes a new instance of the PagingInfo class.
        /// </summary>
        public PagingInfo(long rowCount, long rowOffset)
        {
            // Both values must be zero or more at construction. For example, (10, 0) asks for the
            // first 10 rows.
            if (rowCount < 0)
            {
                throw new ArgumentOutOfRangeException("Must be >= 0");
            }
            if (rowOffset < 0)
            {
                throw new ArgumentOutOfRangeException("Must be >= 0");
            }

            this.rowCount = rowCount;
            this.rowOffset = rowOffset;
        }


        /// <summary>
        /// True if both the rowCount and rowOffset properties are -1.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                // This is true only when both values are -1. A page with only one of them unset is
                // not empty.
                return (rowCount == -1 && rowOffset == -1);
            }
        }

        public long RowCount
        {
            get { return rowCount; }
            // Unlike the constructor, the setters accept any value, including negatives.
            set { rowCount = value; }
        }

        public long RowOffset
        {
            get { return rowOffset; }
            set { rowOffset = value; }
        }
    }
}
