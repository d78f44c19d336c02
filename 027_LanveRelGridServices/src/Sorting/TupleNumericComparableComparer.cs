using System;
using System.Collections;
using Prism.Runtime.Common.Sorting;

namespace LanveRel.GridServices.Sorting
{
    /// <summary>
    /// Compares the numeric keys of a value sort or the ranks of a natural-order sort
    /// (RangeSorter/GenericRangeSorter NumericSortSegment, NaturalOrderSortSegment). Descending
    /// orders high to low; every other type orders low to high. A null key counts as the lowest.
    /// </summary>
    public class TupleNumericComparableComparer : IComparer
    {
        private readonly int sortOrder;

        public TupleNumericComparableComparer(NumericSortingType sortingType)
        {
            sortOrder = sortingType == NumericSortingType.Descending ? -1 : 1;
        }

        public int Compare(object x, object y)
        {
            if (x == null || y == null)
                return sortOrder * ((x == null ? 0 : 1) - (y == null ? 0 : 1));
            return sortOrder * Convert.ToDouble(x).CompareTo(Convert.ToDouble(y));
        }
    }
}
