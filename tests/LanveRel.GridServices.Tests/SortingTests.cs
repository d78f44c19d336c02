/*
 * Sorts one segment of values the way RangeSorter does and checks where the keys end up. The keys
 * list follows every swap. The markers for the empty member and the total hold the two ends, even
 * in a descending text sort. Trailing total records can also be kept out of a numeric sort.
 */
using System.Collections;
using LanveRel.GridServices.Sorting;
using Prism.Runtime.Common.Sorting;
using Xunit;

namespace LanveRel.GridServices.Tests
{
    public class SortingTests
    {
        private const string Empty = "AC57053E-CBB2-48d3-BD5F-03CD083D2EA9";  // RangeSorter.SmallestStringValue
        private const string Total = "6518AC7C-D4DD-4e14-A512-3783D4A0FFD2";  // RangeSorter.BiggestStringValue

        /// <summary>
        /// Values are sorted in place while TupleSwap mirrors each swap onto keys, so keys[i] stays
        /// paired with values[i]; the last totalsToIgnore records are left out of the sort.
        /// </summary>
        private static void SortSegment(IComparer comparer, ArrayList keys, ArrayList values, int totalsToIgnore)
        {
            // the way RangeSorter.TextSortSegment / NumericSortSegment sort one segment
            TupleFastQuickSorter sorter = new TupleFastQuickSorter(comparer, new TupleSwap(keys), keys);
            sorter.IgnoreNumberOfLastRecords = totalsToIgnore;
            sorter.Sort(values);
        }

        [Fact]
        public void Text_sort_descending_keeps_empty_member_first_and_total_last()
        {
            ArrayList values = new ArrayList { "Beta", Total, "Alpha", Empty, "Gamma" };
            ArrayList keys = new ArrayList { "kB", "kT", "kA", "kE", "kG" };

            SortSegment(new TupleTextComparableComparer(TextualSortingType.Descending), keys, values, 0);

            // Descending puts Gamma, Beta, Alpha in that order, yet the Empty marker still leads
            // and the Total marker still comes last.
            Assert.Equal(new object[] { Empty, "Gamma", "Beta", "Alpha", Total }, values.ToArray());
            Assert.Equal(new object[] { "kE", "kG", "kB", "kA", "kT" }, keys.ToArray());
        }

        [Fact]
        public void Numeric_sort_orders_values_and_leaves_trailing_totals_in_place()
        {
            // The values mix double, float and int. Descending gives 9, 5.0, 3.0, 1.5f with keys
            // c, a, d, b, and 100.0 stays in place as the ignored last record even though it is
            // the largest.
            ArrayList values = new ArrayList { 5.0, 1.5f, 9, 3.0, 100.0 };
            ArrayList keys = new ArrayList { "a", "b", "c", "d", "total" };

            SortSegment(new TupleNumericComparableComparer(NumericSortingType.Descending), keys, values, 1);
            Assert.Equal(new object[] { "c", "a", "d", "b", "total" }, keys.ToArray());

            // This sort starts from the descending result and reverses it to b, d, a, c, with
            // total again left last.
            SortSegment(new TupleNumericComparableComparer(NumericSortingType.Ascending), keys, values, 1);
            Assert.Equal(new object[] { "b", "d", "a", "c", "total" }, keys.ToArray());
        }
    }
}
