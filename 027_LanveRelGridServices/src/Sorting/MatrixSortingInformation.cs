/*
 * Holds the data a matrix sort works on. This covers the cell values, the slicers keyed by string,
 * and fields for the dimensions split into vertical and horizontal ones. It also keeps the records
 * and value tuples as member arrays, the dimensions to sort by text, and the list of sort
 * requests. Each property returns its field as it is, with no copy.
 */
using System.Collections.Generic;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Slicers;

namespace LanveRel.GridServices.Sorting
{
    public class MatrixSortingInformation
    {
        IDimension lastInnerVerticalDimension;
        Dictionary<string, List<IMember>> slicerMembers;
        Dictionary<string, ISlicer> slicers;
        Dictionary<string, IDimension> dimensionsTable;
        List<IDimension> dimensions;
        List<IDimension> verticalDimensions;
        List<IDimension> horizontalDimensions;
        List<IDimension> dimensionsToSortTextual;
        List<GenericSortingInformation> sortInfoCollection;
        List<double> values;
        List<IMember[]> records;
        List<IMember[]> valueTuples;
        int countVerticalDimensions;
        int countHorizontalDimensions;

        /// <summary>
        /// Only values and slicers are set here, and every other field keeps its default. Their
        /// properties therefore return null, or 0 for CountHorizontalDimensions, until the class
        /// assigns them.
        /// </summary>
        public MatrixSortingInformation(List<double> values, Dictionary<string, ISlicer> slicers)
        {
            // The caller's list and dictionary are stored, not copied, so later changes made by
            // the caller show through Values and Slicers.
            this.values = values;
            this.slicers = slicers;
        }

        public List<GenericSortingInformation> SortInfoCollection
        {
            get { return sortInfoCollection; }
        }

        public Dictionary<string, IDimension> DimensionsTable
        {
            get { return dimensionsTable; }
        }

        public List<IDimension> Dimensions
        {
            get { return dimensions; }
        }

        public List<IDimension> VerticalDimensions
        {
            get { return verticalDimensions; }
        }

        public List<IDimension> HorizontalDimensions
        {
            get { return horizontalDimensions; }
        }

        public List<double> Values
        {
            get { return values; }
        }

        public List<IMember[]> Records
        {
            get { return records; }
        }

        public Dictionary<string, ISlicer> Slicers
        {
            get { return slicers; }
        }

        public Dictionary<string, List<IMember>> SlicerMembers
        {
            get { return slicerMembers; }
        }

        public int CountHorizontalDimensions
        {
            get { return countHorizontalDimensions; }
        }

        public List<IMember[]> ValueTuples
        {
            get { return valueTuples; }
        }

        public List<IDimension> DimensionsToSortTexual
        {
            get { return dimensionsToSortTextual; }
        }
    }
}
