using Prism.Runtime.Common.Sorting;
using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.GridServices.Sorting
{
    /// <summary>
    /// One sort applied to the report matrix: its sorting type, the member-range tuple it sorts by
    /// (numeric sorts) or the dimension it sorts by (textual sorts). Kept in ReportMatrix.SortingInfoCollection.
    /// </summary>
    public class SortingInformation
    {
        protected SortingType type;
        protected MatrixRangeCollection valuesTuple;
        protected IDimension dimensionForTextualSort;

        public SortingInformation()
        {
        }

        public SortingType Type
        {
            get { return type; }
            set { type = value; }
        }

        public bool IsTextualSort
        {
            get { return dimensionForTextualSort != null; }
        }

        public bool IsNumericSort
        {
            get { return valuesTuple != null; }
        }

        public MatrixRangeCollection ValuesTuple
        {
            get { return valuesTuple; }
            set { valuesTuple = value; }
        }

        public IDimension DimensionForTextualSort
        {
            get { return dimensionForTextualSort; }
            set { dimensionForTextualSort = value; }
        }

        /// <summary>
        /// Shallow copy: the clone shares the tuple collection and the dimension.
        /// </summary>
        public object Clone()
        {
            SortingInformation info = new SortingInformation();
            info.type = type;
            info.valuesTuple = valuesTuple;
            info.dimensionForTextualSort = dimensionForTextualSort;
            return info;
        }
    }
}
