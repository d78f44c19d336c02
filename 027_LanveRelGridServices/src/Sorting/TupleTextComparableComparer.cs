using System;
using System.Collections;
using Prism.Runtime.Common.Sorting;

namespace LanveRel.GridServices.Sorting
{
    /// <summary>
    /// Compares the caption keys of a text sort (RangeSorter/GenericRangeSorter.TextSortSegment).
    /// SmallestStringValue (empty member) always sorts first and BiggestStringValue (totals) always
    /// last, whatever the direction; other captions compare by the current culture, reversed for
    /// the descending types.
    /// </summary>
    public class TupleTextComparableComparer : IComparer
    {
        // the same keys as RangeSorter/GenericSmallestStringValue and BiggestStringValue
        private const string SmallestStringValue = "AC57053E-CBB2-48d3-BD5F-03CD083D2EA9";
        private const string BiggestStringValue = "6518AC7C-D4DD-4e14-A512-3783D4A0FFD2";
        private readonly int sortOrder;

        public TupleTextComparableComparer(TextualSortingType sortingType)
        {
            sortOrder = (sortingType == TextualSortingType.Descending || sortingType == TextualSortingType.CaptionDescending
                || sortingType == TextualSortingType.SortDescending) ? -1 : 1;
        }

        public int Compare(object x, object y)
        {
            string a = x == null ? string.Empty : x.ToString();
            string b = y == null ? string.Empty : y.ToString();
            if (a == b)
                return 0;
            if (a == SmallestStringValue || b == BiggestStringValue)
                return -1;
            if (b == SmallestStringValue || a == BiggestStringValue)
                return 1;
            return sortOrder * string.Compare(a, b, StringComparison.CurrentCulture);
        }
    }
}
