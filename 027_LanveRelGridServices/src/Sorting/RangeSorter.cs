/*
 * Reorders the report matrix's indexed records, and the value cells that run parallel to them,
 * according to the sort settings stored on the matrix. SortAll runs the full pass: it drops
 * settings that no longer fit the layout, applies natural order to some dimensions that have no
 * explicit textual setting, then runs each explicit textual or numeric setting in collection
 * order. TextSort and VerticalNumericSort walk the records, cut them into segments that share the
 * same outer members, group consecutive records by the member of the dimension being sorted and
 * attach one key per group. Each segment is sorted by those keys through a tuple sorter and
 * written back in place by ApplySortOnMatrix, which keeps Matrix.Values aligned with the records.
 * The rank-table builders supply the keys for natural order.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Text;
using Prism.Runtime.Common.Collections;
using Prism.Runtime.Common.Sorting;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;
using Prism.Libraries.QuestionComposition.Data.Time;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;

using LanveRel.GridServices.Appearance;
namespace LanveRel.GridServices.Sorting
{
    /// <summary>
    /// Holds one report and works on its Matrix: IndexedRecords, Values, the panels and
    /// SortingInfoCollection are read and changed in place, so a sorter instance shares all of its
    /// state with that report.
    /// </summary>
    public class RangeSorter
    {
        /// <summary>
        /// TextSort puts this string in the key list for a group whose member is an EmptyMember, in
        /// place of a caption, when the order is neither natural nor on a time dimension.
        /// </summary>
        public const string SmallestStringValue = "AC57053E-CBB2-48d3-BD5F-03CD083D2EA9"; // Guid for empty member
        /// <summary>
        /// TextSort uses this string as the key of a group whose member is an aggregating
        /// calculated member, and only for Ascending or Descending order on a non-time dimension.
        /// </summary>
        public const string BiggestStringValue = "6518AC7C-D4DD-4e14-A512-3783D4A0FFD2"; // Guid for overall

        /// <summary>
        /// Source of the matrix that every method reads and reorders; set once by the constructors.
        /// </summary>
        private Report report;

        private FastQuickSorter fastQuickSorter;

        /// <summary>
        /// Both flags keep their default false when the single-argument constructor is used.
        /// SortAll copies them into locals, so changes made while it runs never reach these fields.
        /// </summary>
        private Boolean autoSortInnerMeasures;
        private Boolean autoSortTime;

        //AutoSortTime governs if the autosort is applied to time series.
        public RangeSorter(Report report, Boolean autoSortInnerMeasures, Boolean autoSortTime)
            : this(report)
        {
            this.autoSortInnerMeasures = autoSortInnerMeasures;
            this.autoSortTime = autoSortTime;
        }

        public RangeSorter(Report report)
        {
            this.report = report;
            this.fastQuickSorter = new FastQuickSorter();
        }

        #region Methods
        /// <summary>
        /// GenerateValuesList
        /// </summary>
        /// <param name="tupleIndex"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        internal IList GenerateValuesList(int tupleIndex, LayoutDirection direction)
        {
            // Builds one array with a slot per cell of the values rectangle spanning the chosen
            // row or column, filled with that tuple's cell values converted to the measure's
            // numeric type. The array stays null until a measure of a known type is seen.
            IList l = null;

            PanelRange firstDimPanel = this.report.Matrix.FindPanelRangeByDirection(direction);
            // Offset of the first dimension panel: its Y for a horizontal tuple, its X for a
            // vertical one, -1 for any other direction. Adding tupleIndex turns the tuple's
            // position inside the panel into an absolute matrix row or column, so a panel at Y = 3
            // and tupleIndex 2 give row 5.
            int i = direction == LayoutDirection.horizontal ? firstDimPanel.Panel.Location.Y : (direction == LayoutDirection.vertical ? firstDimPanel.Panel.Location.X : -1);
            Rectangle valuesRect = this.report.Matrix.GetSpanningValuesRectangle(direction, i + tupleIndex);
            MatrixRangeCollection rangeMembers = null;
            // A vertical tuple reads its member ranges by column, a horizontal one by row.
            if (direction == LayoutDirection.vertical)
            {
                rangeMembers = this.report.Matrix.GetRangeTupleByColumn(tupleIndex + i, RangeTypes.Members);
            }
            else if (direction == LayoutDirection.horizontal)
            {
                rangeMembers = this.report.Matrix.GetRangeTupleByRow(tupleIndex + i, RangeTypes.Members);
            }

            Measure measure = null;
            // Every measure in the tuple sets the element type, so with several measures the last
            // one wins: Integer gives long[], Double gives double[], and any other data type
            // leaves the earlier choice in place. The length is the rectangle's height in both
            // cases.
            for (int i3 = 0; i3 < rangeMembers.Count; i3++)
            {
                if (rangeMembers[i3] is MemberRange && (rangeMembers[i3] as MemberRange).Member is Measure)
                {
                    measure = (rangeMembers[i3] as MemberRange).Member as Measure;
                    if (measure.DataType.Equals(DataTypes.Integer))
                    {
                        l = new long[valuesRect.Height];
                    }
                    else if (measure.DataType.Equals(DataTypes.Double))
                    {
                        l = new double[valuesRect.Height];
                    }
                }
            }

            // No measure, or no measure of Integer or Double type, means the values are held as
            // doubles.
            if (l == null)
            {
                l = new double[valuesRect.Height];
            }

            IMatrixRange iMatrixRange = null;

              Header valueHeader = null;
            int rowIndex = 0;
            // For a column, each row of the rectangle is read at that column; a position with no
            // range takes the column header's MinimumValue instead of a parsed value. rowIndex
            // advances per cell, so the array fills from index 0 in rectangle order.
            if (direction == LayoutDirection.vertical)
            {
                valueHeader = this.report.Matrix.ColumnHeaders[tupleIndex];
                for (int y = valuesRect.Top; y < valuesRect.Bottom; y++)
                {
                    iMatrixRange = this.report.Matrix.FindRangeFromPosition(y, tupleIndex + i);
                    if (iMatrixRange == null)
                    {
                        l[rowIndex++] = valueHeader.MinimumValue;
                    }
                    else
                    {
            	        // The parsed float is converted to the element type of the long[] or
            	        // double[] before it is stored through IList.
            	        l[rowIndex++] = Convert.ChangeType(float.Parse((iMatrixRange as ValueRange).Value, CommonConstants.Serialization_Culture), l.GetType().GetElementType(), CommonConstants.Serialization_Culture);
                    }
                }
            }
            else if (direction == LayoutDirection.horizontal)
            {
                 // For a row, the rectangle's columns are read left to right along that row, and
                 // the row header's MinimumValue fills positions that have no range.
                 Header rowHeader = this.report.Matrix.RowHeaders[tupleIndex];
                for (int i2 = valuesRect.Left; i2 < valuesRect.Right; i2++)
                {
                    iMatrixRange = this.report.Matrix.FindRangeFromPosition(tupleIndex + i, i2);
                    if (iMatrixRange == null)
                    {
                        l[rowIndex++] = rowHeader.MinimumValue;
                    }
                    else
                    {
            	        // Same conversion as the vertical branch: the text is parsed as float with
            	        // the serialization culture, then Convert.ChangeType casts it to long or
            	        // double, so a text of 2.7 stored into a long[] becomes 3 because the
            	        // float-to-integer conversion rounds.
            	        l[rowIndex++] = Convert.ChangeType(float.Parse((iMatrixRange as ValueRange).Value, CommonConstants.Serialization_Culture), l.GetType().GetElementType(), CommonConstants.Serialization_Culture);
                    }
                }
            }
            return l;
        }

        /// <summary>
        /// ApplySortOnMatrix
        /// </summary>
        /// <param name="records"></param>
        /// <param name="keysList"></param>
        /// <param name="indexOfCurrentSegment"></param>
        /// <param name="currentSegmentItemsCount"></param>
        private void ApplySortOnMatrix(ArrayList records, ArrayList keysList, int indexOfCurrentSegment, int currentSegmentItemsCount)
        {
            // Writes the grouped records back into the matrix in the order keysList now has. Each
            // group is an ArrayList of two-slot arrays holding a record in slot 0 and its
            // ValueRange in slot 1; both go to the same position, so Matrix.Values keeps following
            // the records.
            ArrayList arrayList2 = new ArrayList();

            ArrayList list3 = null;
            object[] dataRecord = new object[2];

            // i2 counts written records across all groups, so positions run upward from
            // indexOfCurrentSegment. Example: a segment starting at 4 whose sorted groups are [a,
            // b] and [c] writes a to 4, b to 5 and c to 6.
            int i2 = 0;
            for (int i4 = 0; i4 < keysList.Count; i4++)
            {
                list3 = keysList[i4] as ArrayList;
                int n = list3.Count;
                for (int j = 0; j < list3.Count; j++)
                {
                    // Filling stops once the running count reaches the record count; the outer
                    // loop keeps going, but each further group breaks out at once.
                    if (i2 >= records.Count)
                    {
                        break;
                    }
                    dataRecord = list3[j] as object[];
                    this.report.Matrix.Values[indexOfCurrentSegment + i2] = dataRecord[1] as ValueRange;
                    records[indexOfCurrentSegment + i2] = dataRecord[0];
                    i2++;
                }
            }
        }

        /// <summary>
        /// NaturalOrderSortSegment
        /// </summary>
        /// <param name="records"></param>
        /// <param name="keysList"></param>
        /// <param name="valuesList"></param>
        /// <param name="indexOfCurrentSegment"></param>
        /// <param name="currentSegmentItemsCount"></param>
        /// <param name="numberOfTotalsToIgnore"></param>
        internal void NaturalOrderSortSegment(ArrayList records, ArrayList keysList, ArrayList valuesList, int indexOfCurrentSegment, int currentSegmentItemsCount, int numberOfTotalsToIgnore)
        {
            // Natural keys are ranks from the rank tables, so they are compared as numbers with
            // the Natural numeric comparer. No trailing records are set aside here, whatever
            // numberOfTotalsToIgnore holds.
            TupleNumericComparableComparer comparer = new TupleNumericComparableComparer(NumericSortingType.Natural);

            TupleSwap swap = new TupleSwap(keysList);
            // The sort orders valuesList, while ApplySortOnMatrix reads keysList; the swap is
            // built over keysList, so the row order written back is the order keysList has after
            // Sort.
            TupleFastQuickSorter sorter2 = new TupleFastQuickSorter(comparer, swap, keysList);

            sorter2.IgnoreNumberOfLastRecords = 0;
            sorter2.Sort(valuesList);
            this.ApplySortOnMatrix(records, keysList, indexOfCurrentSegment, currentSegmentItemsCount);
        }
        /// <summary>
        /// TextSortSegment
        /// </summary>
        /// <param name="records"></param>
        /// <param name="keysList"></param>
        /// <param name="valuesList"></param>
        /// <param name="indexOfCurrentSegment"></param>
        /// <param name="currentSegmentItemsCount"></param>
        /// <param name="sortingType"></param>
        /// <param name="numberOfTotalsToIgnore"></param>
        internal void TextSortSegment(ArrayList records, ArrayList keysList, ArrayList valuesList, int indexOfCurrentSegment, int currentSegmentItemsCount, TextualSortingType sortingType, int numberOfTotalsToIgnore)
        {
            // Compares caption keys, or the two marker strings, as text in the given order; like
            // the natural variant it hands the sorter no trailing records to ignore.
            TupleTextComparableComparer comparer = new TupleTextComparableComparer(sortingType);
            TupleSwap swap = new TupleSwap(keysList);
            TupleFastQuickSorter sorter2 = new TupleFastQuickSorter(comparer, swap, keysList);
            sorter2.IgnoreNumberOfLastRecords = 0;
            sorter2.Sort(valuesList);
            this.ApplySortOnMatrix(records, keysList, indexOfCurrentSegment, currentSegmentItemsCount);
        }

        /// <summary>
        /// DateSortSegment
        /// </summary>
        /// <param name="records"></param>
        /// <param name="keysList"></param>
        /// <param name="valuesList"></param>
        /// <param name="indexOfCurrentSegment"></param>
        /// <param name="currentSegmentItemsCount"></param>
        /// <param name="sortingType"></param>
        /// <param name="numberOfTotalsToIgnore"></param>
        internal void DateSortSegment(ArrayList records, ArrayList keysList, ArrayList valuesList, int indexOfCurrentSegment, int currentSegmentItemsCount, TextualSortingType sortingType, int numberOfTotalsToIgnore)
        {
            // Keys here are the members themselves, compared as dates. Unlike the text and natural
            // variants, the totals count from the caller is passed to the sorter's
            // IgnoreNumberOfLastRecords.
            DateComparableComparer comparer = new DateComparableComparer(sortingType);

            TupleSwap swap = new TupleSwap(keysList);
            TupleFastQuickSorter sorter2 = new TupleFastQuickSorter(comparer, swap, keysList);

            sorter2.IgnoreNumberOfLastRecords = numberOfTotalsToIgnore;
            sorter2.Sort(valuesList);
            this.ApplySortOnMatrix(records, keysList, indexOfCurrentSegment, currentSegmentItemsCount);
        }


        /// <summary>
        /// NumericSortSegment
        /// </summary>
        /// <param name="records"></param>
        /// <param name="keysList"></param>
        /// <param name="valuesList"></param>
        /// <param name="indexOfCurrentSegment"></param>
        /// <param name="currentSegmentItemsCount"></param>
        /// <param name="sortingType"></param>
        /// <param name="numberOfTotalsToIgnore"></param>
        internal void NumericSortSegment(ArrayList records, ArrayList keysList, ArrayList valuesList, int indexOfCurrentSegment, int currentSegmentItemsCount, NumericSortingType sortingType, int numberOfTotalsToIgnore)
        {
            // Without an inner vertical dimension the method asserts and returns before sorting,
            // so that segment keeps its order and nothing is written back.
            IDimension dimension = this.report.Matrix.FindInnerVerticalDimension();
            if (dimension == null)
            {
                ErrorReporting.Assert(false, "RangeSorter", "NumericSortSegment", "FindInnerVerticalDimension() == null");
                return;
            }

            DimensionRange range3 = this.report.Matrix.DimensionRanges[dimension.Key as string] as DimensionRange;

            // Keys are the floats built by the vertical numeric sorts; the totals count from the
            // caller goes to the sorter and is zero when called from the by-row variant.
            TupleNumericComparableComparer comparer = new TupleNumericComparableComparer(sortingType);

            TupleSwap swap = new TupleSwap(keysList);
            TupleFastQuickSorter sorter2 = new TupleFastQuickSorter(comparer, swap, keysList);

            sorter2.IgnoreNumberOfLastRecords = numberOfTotalsToIgnore;
            sorter2.Sort(valuesList);
            this.ApplySortOnMatrix(records, keysList, indexOfCurrentSegment, currentSegmentItemsCount);
        }
        /// <summary>
        /// GenerateRankTableForText
        /// </summary>
        /// <param name="dRange"></param>
        /// <returns></returns>
        internal Hashtable GenerateRankTableForText(DimensionRange dRange)
        {
            // Maps each member's UniqueName in the first slicer range to a rank that follows the
            // range's own child order. Empty members rank -1, aggregating calculated members are
            // moved after all others, and every other member keeps its position minus the number
            // of aggregations seen before it. A duplicate UniqueName makes Hashtable.Add throw.
            Hashtable hashtable = new Hashtable();
            SlicerRange range = dRange.SlicerRanges[0];



            //Calcs and total need to be rank with so high values
            AssignableCollection calculations = new AssignableCollection();
            // k counts aggregations skipped so far. Example: children [A, Total, B, Empty] give A
            // 0, B 2 - 1 = 1, Empty -1, then Total gets 3 + 0 = 3. Empty members do not raise k,
            // so a member after an empty one keeps a gap: [Empty, A] gives A rank 1.
            int k = 0;
            int i = 0;
            for (i = 0; i < range.Children.Count; i++)
            {
                if ((range.Children[i] as MemberRange).Member is EmptyMember)
                {
                    hashtable.Add(((IMetadataElement)(range.Children[i] as MemberRange).Member).UniqueName, -1);
                }
                else if ((range.Children[i] as MemberRange).Member is CalculatedMember)
                {
                     if (((range.Children[i] as MemberRange).Member as CalculatedMember).IsAggregation)
                    {                        
                        calculations.Add((IAssignable)(range.Children[i] as MemberRange).Member) ;
                        k++;
                    }
                     else
                     {
                         hashtable.Add(((IMetadataElement)(range.Children[i] as MemberRange).Member).UniqueName, i -k);
                     }
                }
                else
                {
                    hashtable.Add(((IMetadataElement)(range.Children[i] as MemberRange).Member).UniqueName, i - k);
                }
            }
            // count includes the empty members' entries, so aggregations are ranked after every
            // entry already added, in the order they appeared.
            int count = hashtable.Count;
            for (int h = 0; h < calculations.Count; h++)
            {
                hashtable.Add((calculations[h] as IMember).UniqueName, h + count);
            }
            return hashtable;
        }

        /// <summary>
        /// GenerateRankTableForDate
        /// </summary>
        /// <param name="dRange"></param>
        /// <returns></returns>
        internal Hashtable GenerateRankTableForDate(DimensionRange dRange)
        {
            // Like the text rank table, but the non-aggregating members are ranked by the date
            // comparer's ascending order instead of their position. Empty members still rank -1,
            // and aggregating calculated members follow the sorted ones.
            Hashtable hashtable = new Hashtable();
            ArrayList list = new ArrayList(dRange.SlicerRanges[0].Children.Count);
            SlicerRange range = dRange.SlicerRanges[0];
            AssignableCollection calculations = new AssignableCollection();
            for (int i = 0; i < range.Children.Count; i++)
            {
                if ((range.Children[i] as MemberRange).Member is EmptyMember)
                {
                    hashtable.Add(((IMetadataElement)(range.Children[i] as MemberRange).Member).UniqueName, -1);
                }
                else if ((range.Children[i] as MemberRange).Member is CalculatedMember)
                {
                    if (((range.Children[i] as MemberRange).Member as CalculatedMember).IsAggregation)
                    {
                        calculations.Add((IAssignable)(range.Children[i] as MemberRange).Member);
                    }
                    else
                    {
                        list.Add((dRange.SlicerRanges[0].Children[i] as MemberRange).Member);
                    }
                }
                else
                {
                    list.Add((dRange.SlicerRanges[0].Children[i] as MemberRange).Member);
                }
            }
            // Sorts a plain member list with a default swap; no parallel list is needed because
            // ranks are read from the list order afterwards.
            DateComparableComparer comparer = new DateComparableComparer(TextualSortingType.Ascending);
            ISwap swap = new DefaultSwap();
            FastQuickSorter sorter = new FastQuickSorter(comparer, swap);
            sorter.Sort(list);

            for (int i = 0; i < calculations.Count; i++)
            {
                list.Add(calculations[i]);
            }

            // Ranks are list positions, so three sorted members and one aggregation get 0 to 2 and
            // 3. Empty members never enter the list, so their -1 stays.
            for (int i = 0; i < list.Count; i++)
            {
                hashtable.Add((list[i] as IMember).UniqueName, i);
            }
            return hashtable;
        }

        /// <summary>
        /// TextSort
        /// </summary>
        /// <param name="dRange"></param>
        /// <param name="order"></param>
        internal void TextSort(DimensionRange dRange, TextualSortingType order)
        {
            // The whole sort runs inside the handler; when RunSafe reports failure, the block
            // after it adds the range's time flag and the order to the logged exception.
            ExceptionHandler handler = new ExceptionHandler("RangeSorter.TextSort()", true, false);

            if (!handler.RunSafe(() =>
            {
                Hashtable rankTable = new Hashtable();

                // A dimension counts as time when it is an ITimeDimension with date-time members
                // or its type is DateTime; such dimensions get the members themselves as keys
                // instead of captions.
                bool dimTime = (dRange.Dimensionality as ITimeDimension) != null && (dRange.Dimensionality as ITimeDimension).HasDateTimeMembers || dRange.Dimensionality.DimensionType == DimensionTypes.DateTime;

                // Ranks are only needed for natural order; other orders leave the table empty and
                // never read it.
                if (order.Equals(TextualSortingType.Natural))
                {
                    if ((dRange.Dimensionality as ITimeDimension) != null && (dRange.Dimensionality as ITimeDimension).HasDateTimeMembers || dRange.Dimensionality.DimensionType == DimensionTypes.DateTime)
                    {
                        rankTable = GenerateRankTableForDate(dRange);
                    }
                    else
                    {
                        rankTable = GenerateRankTableForText(dRange);
                    }
                }

                PanelRange firstDimPanel = this.report.Matrix.FindPanelRangeByDirection(dRange.Direction);
                // Each indexed record is an array of members, one per dimension; the offsets below
                // place the vertical dimensions first, then the horizontal ones. Record 0 seeds
                // previousValue, checkedValue and compareValue before the loop reads it again as
                // its first item.
                ArrayList values = this.report.Matrix.IndexedRecords;
                IMember[] currentValue = (IMember[])values[0];
                String key = String.Empty;
                int currentIndex = 0;
                int previousCheckingIndex = 0;
                // currentIndex is the sorted dimension's slot in a record; for a horizontal range
                // it is its place in the horizontal panel plus the number of vertical dimensions.
                // previousCheckingIndex is the slot before it, or 0 when currentIndex is 0.
                // Example: two vertical dimensions and the range second in the horizontal panel
                // give 3 and 2.
                if (dRange.Direction == LayoutDirection.horizontal)
                {
                    PanelRange verticalPanel = this.report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
                    currentIndex = firstDimPanel.DimensionRanges.IndexOf(dRange) + verticalPanel.DimensionRanges.Count;
                    previousCheckingIndex = currentIndex > 0 ? currentIndex - 1 : currentIndex;
                }
                else if (dRange.Direction == LayoutDirection.vertical)
                {
                    currentIndex = firstDimPanel.DimensionRanges.IndexOf(dRange);
                    previousCheckingIndex = currentIndex > 0 ? currentIndex - 1 : currentIndex;
                }

                IMember previousValue = currentValue[currentIndex];
                IMember checkedValue = currentValue[previousCheckingIndex];

                //Peek first seen value
                IMember[] compareValue = new IMember[previousCheckingIndex + 1];
                for (int i = 0; i <= previousCheckingIndex; i++)
                {
                    compareValue[i] = currentValue[i];
                }

                // compareValue holds the parent slots 0 through previousCheckingIndex of the
                // segment being built; nonEquals receives the same slots of each new record. A
                // change between them ends a segment, so records are only reordered among siblings
                // under the same outer members.
                IMember[] nonEquals = new IMember[previousCheckingIndex + 1];
                ValueRange valueRange = null;
                ArrayList tempValuesList = new ArrayList();
                ArrayList sortedValuesTempList = new ArrayList();
                ArrayList keysList = new ArrayList();
                ArrayList tempTuple = new ArrayList();
                int indexOfCurrentSegment = 0;
                int currentSegmentItemsCount = 0;
                bool condition = true;
                int i2 = 0;
                bool isFirstRange = true;

                // Calculations below and above on the first slicer are counted as totals; of the
                // three segment sorts only the date sort passes this count on to its sorter.
                int numberOfTotalsToIgnore = dRange.SlicerRanges[0].Slicer.CalculationsBelow.Count + dRange.SlicerRanges[0].Slicer.CalculationsAbove.Count;
                while (condition)
                {
                    // Past the last record the open segment is sorted and written back, then the
                    // lambda returns; this is the loop's only way out.
                    if (values.Count == i2)
                    {
                        if (order.Equals(TextualSortingType.Natural))
                        {
                            this.NaturalOrderSortSegment(values, tempTuple, tempValuesList, indexOfCurrentSegment, currentSegmentItemsCount, numberOfTotalsToIgnore);
                        }
                        else
                        {
                            if (dimTime)
                            {
                                this.DateSortSegment(values, tempTuple, tempValuesList, indexOfCurrentSegment, currentSegmentItemsCount, order, numberOfTotalsToIgnore);
                            }
                            else
                            {
                                this.TextSortSegment(values, tempTuple, tempValuesList, indexOfCurrentSegment, currentSegmentItemsCount, order, numberOfTotalsToIgnore);
                            }
                        }

                        return;
                    }
                    else
                    {
                        currentValue = (IMember[])values[i2];
                        checkedValue = currentValue[currentIndex];
                        for (int i = 0; i <= previousCheckingIndex; i++)
                        {
                            nonEquals[i] = currentValue[i];
                        }

                        // When currentIndex is 0 there are no parent slots: compareValue takes the
                        // record's own slot 0, so the comparison matches whenever that member is
                        // not null and the records stay in one segment.
                        if (currentIndex == 0)
                        {
                            if (currentIndex == previousCheckingIndex || firstDimPanel.DimensionRanges.Count == 1)
                            {
                                compareValue[0] = nonEquals[0];
                            }
                        }

                        bool isEqual = false;
                        // With numeric row sorting on, a vertical range never splits: every record
                        // joins the open segment.
                        bool flag4 = this.report.Matrix.ApplyNumericRowSorting && dRange.Direction == LayoutDirection.vertical;
                        if (flag4 || IsEqual(compareValue, nonEquals))
                        {
                            currentSegmentItemsCount++;
                        }
                        else
                        {

                            // The closed segment runs from indexOfCurrentSegment for
                            // currentSegmentItemsCount records; after it is sorted, the current
                            // record opens the next segment with a count of 1 and fresh group and
                            // key lists.
                            if (order.Equals(TextualSortingType.Natural))
                            {
                                this.NaturalOrderSortSegment(values, tempTuple, tempValuesList, indexOfCurrentSegment, currentSegmentItemsCount, numberOfTotalsToIgnore);
                            }
                            else if (dimTime)
                            {
                                this.DateSortSegment(values, tempTuple, tempValuesList, indexOfCurrentSegment, currentSegmentItemsCount, order, numberOfTotalsToIgnore);
                            }
                            else
                            {
                                this.TextSortSegment(values, tempTuple, tempValuesList, indexOfCurrentSegment, currentSegmentItemsCount, order, numberOfTotalsToIgnore);
                            }
                            indexOfCurrentSegment = i2;
                            currentSegmentItemsCount = 1;
                            tempTuple = new ArrayList();
                            tempValuesList = new ArrayList();

                            for (int i = 0; i <= previousCheckingIndex; i++)
                            {
                                compareValue[i] = nonEquals[i];
                            }

                            previousValue = checkedValue;
                            isFirstRange = true;
                            // The cleared list is reused for the new segment; the closed segment
                            // was already written back, so emptying it loses nothing.
                            sortedValuesTempList.Clear();

                        }
                        isEqual = false;

                        // The first record of every segment forces a new group, so each segment
                        // starts with its own key.
                        if (isFirstRange)
                        {
                            isFirstRange = false;
                            isEqual = true;
                        }
                        // Groups follow consecutive records whose member in the sorted slot is the
                        // same object. A member that shows up again after another one starts a
                        // second group with its own key.
                        if (checkedValue == previousValue)
                        {
                            object[] keyAndValue = new object[2];
                            keyAndValue[0] = currentValue;
                            valueRange = this.report.Matrix.Values[i2] as ValueRange;
                            keyAndValue[1] = valueRange;
                            sortedValuesTempList.Add(keyAndValue);
                        }

                        else
                        {
                            isEqual = true;
                            if (currentValue != null)
                            {
                                object[] keyAndValue = new object[2];
                                keyAndValue[0] = currentValue;
                                valueRange = this.report.Matrix.Values[i2] as ValueRange;
                                keyAndValue[1] = valueRange;
                                previousValue = checkedValue;
                                sortedValuesTempList = new ArrayList();
                                sortedValuesTempList.Add(keyAndValue);
                            }
                        }
                        // A new group is added together with its key, so positions in tempTuple
                        // and tempValuesList match: a rank for natural order, the member itself
                        // for time dimensions, a marker string for empty members and for
                        // aggregations under Ascending or Descending, otherwise the caption.
                        if (isEqual)
                        {
                            isEqual = false;
                            tempTuple.Add(sortedValuesTempList);
                            if (order.Equals(TextualSortingType.Natural))
                            {
                                // A member missing from the rank table yields a null key, since
                                // the Hashtable indexer returns null for an absent key.
                                tempValuesList.Add(rankTable[((IMetadataElement)previousValue).UniqueName]);
                            }
                            else if (dimTime)
                            {
                                tempValuesList.Add(previousValue);
                            }
                            else if (previousValue is EmptyMember)
                            {
                                tempValuesList.Add(SmallestStringValue);
                            }
                            else if (previousValue is CalculatedMember && (previousValue as CalculatedMember).IsAggregation)
                            {
                                if (order.Equals(TextualSortingType.Ascending) || order.Equals(TextualSortingType.Descending))
                                {
                                    tempValuesList.Add(BiggestStringValue);
                                }
                            }

                            else
                            {
                                tempValuesList.Add(previousValue.Caption);
                            }
                        }
                    }
                    i2++;
                }
                return;
            }))
            {
                // Runs only when RunSafe returns false; the extra text names the time flag and the
                // order, or notes that the range was null, before the handler reports.
                StringBuilder additionalInfo = new StringBuilder();

                if (dRange == null)
                    additionalInfo.Append("dRange == null");
                else
                {
                    bool dimTime = (dRange.Dimensionality as ITimeDimension) != null && (dRange.Dimensionality as ITimeDimension).HasDateTimeMembers || dRange.Dimensionality.DimensionType == DimensionTypes.DateTime;
                    additionalInfo.Append("IsTimeDimension = " + dimTime);
                    additionalInfo.Append("Sorting order : " + order);
                }

                handler.LastExceptionWrap.AdditionalInfo = additionalInfo.ToString();
                handler.Report();
            }
        }

        /// <summary>
        /// VerticalNumericSort
        /// </summary>
        /// <param name="dRange"></param>
        /// <param name="sortingTuple"></param>
        /// <param name="order"></param>
        internal void VerticalNumericSort(DimensionRange dRange, MatrixRangeCollection sortingTuple, NumericSortingType order)
        {
            // With numeric row sorting enabled, the by-row variant replaces this path entirely.
            if (this.report.Matrix.ApplyNumericRowSorting)
            {
                VerticalNumericSortByRow(dRange, sortingTuple, order);
                return;
            }
            ArrayList values = this.report.Matrix.IndexedRecords;
            // Only a vertical range is sorted here; any other direction returns without changes.
            if (dRange.Direction == LayoutDirection.vertical)
            {
                PanelRange horizontalPanel = this.report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
                PanelRange verticalPanel = this.report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);

                int panelX = horizontalPanel.Panel.Location.X;

                IMember[] currentValue = (IMember[])values[0];
                float val = 0;
                string tuple = sortingTuple.ToString();

                // currentIndex is the range's slot in each record. lastVal is the slot after it,
                // clamped to the last slot, and marks where the members that must match
                // sortingTuple begin. SortAll passes the last vertical dimension and a tuple as
                // long as the horizontal panel, so with two vertical and two horizontal dimensions
                // lastVal is 2 and slots 2 and 3 are checked.
                int currentIndex = verticalPanel.DimensionRanges.IndexOf(dRange);
                int previousCheckingIndex = 0;

                previousCheckingIndex = currentIndex > 0 ? currentIndex - 1 : currentIndex;

                int lastVal = currentIndex < currentValue.Length - 1 ? currentIndex + 1 : currentValue.Length - 1;

                IMember previousValue = currentValue[currentIndex];
                IMember checkedValue = currentValue[previousCheckingIndex];

                //Peek first seen value
                IMember[] compareValue = new IMember[previousCheckingIndex + 1];
                for (int i = 0; i <= previousCheckingIndex; i++)
                {
                    compareValue[i] = currentValue[i];

                }

                IMember[] nonEquals = new IMember[previousCheckingIndex + 1];
                ValueRange valueRange = null;
                ArrayList tempValuesList = new ArrayList();
                ArrayList sortedValuesTempList = new ArrayList();
                ArrayList keysList = new ArrayList();

                int indexOfCurrentSegment = 0;
                int currentSegmentItemsCount = 0;
                bool condition = true;
                int i2 = 0;
                int currentPosition = 0;

                // accessedValues records which group members already have a key in the current
                // segment, so a group is added to keysList at most once per UniqueName; it is
                // renewed with each segment.
                Hashtable accessedValues = new Hashtable();
                // Counted from the first slicer's calculations above and below and handed to
                // NumericSortSegment.
                int numberOfTotalsToIgnore = dRange.SlicerRanges[0].Slicer.CalculationsBelow.Count + dRange.SlicerRanges[0].Slicer.CalculationsAbove.Count;
                while (condition)
                {
                    // for the last segment do below:
                    if (values.Count == i2)
                    {
                        // At the end the last group gets a default key only if its member has none
                        // yet; each branch picks the same value, -int.MaxValue (-2147483647) for
                        // Ascending, int.MaxValue for Descending, else 0.
                        if (!accessedValues.ContainsKey(previousValue.UniqueName))
                        {
                            accessedValues.Add(previousValue.UniqueName, previousValue);
                            keysList.Add(sortedValuesTempList);
                            float max = 0;
                            if ((previousValue as CalculatedMember) != null && (previousValue as CalculatedMember).IsAggregation)
                            {
                                if (order.Equals(NumericSortingType.Ascending))
                                {
                                    max = -int.MaxValue;
                                }
                                else if (order.Equals(NumericSortingType.Descending))
                                {
                                    max = int.MaxValue;
                                }
                            }
                            else if (previousValue is EmptyMember)
                            {
                                if (order.Equals(NumericSortingType.Ascending))
                                {
                                    max = -int.MaxValue;
                                }
                                else if (order.Equals(NumericSortingType.Descending))
                                {
                                    max = int.MaxValue;
                                }
                            }
                            else
                            {
                                if (order.Equals(NumericSortingType.Ascending))
                                {
                                    max = -int.MaxValue;
                                }
                                else if (order.Equals(NumericSortingType.Descending))
                                {
                                    max = int.MaxValue;
                                }
                            }
                            tempValuesList.Add(max);
                        }
                        this.NumericSortSegment(values, keysList, tempValuesList, indexOfCurrentSegment, currentSegmentItemsCount, order, numberOfTotalsToIgnore);
                        return;

                    }
                    else
                    {
                        if (i2 > values.Count)
                        {
                            return;
                        }
                        currentValue = (IMember[])values[i2];
                        checkedValue = currentValue[currentIndex];

                        for (int i = 0; i <= previousCheckingIndex; i++)
                        {
                            nonEquals[i] = currentValue[i];
                        }
                        if (verticalPanel.DimensionRanges.Count == 1)
                        {
                            for (int i = 0; i <= previousCheckingIndex; i++)
                            {
                                nonEquals[i] = currentValue[i];
                            }
                        }

                        // With a single vertical dimension in slot 0, compareValue is set to the
                        // record's own member, so the records stay in one segment whenever that
                        // member is not null.
                        if (verticalPanel.DimensionRanges.Count == 1 && currentIndex == 0)
                        {
                            compareValue[0] = nonEquals[0];
                        }

                        // Unchanged parent slots keep the record in the open segment. Otherwise
                        // the open segment is sorted and written back, and a new one starts at i2
                        // with fresh key, group and seen-member lists.
                        if (IsEqual(compareValue, nonEquals))
                        {
                            currentSegmentItemsCount++;
                        }
                        else
                        {
                            this.NumericSortSegment(values, keysList, tempValuesList, indexOfCurrentSegment, currentSegmentItemsCount, order, numberOfTotalsToIgnore);

                            indexOfCurrentSegment = i2;
                            currentSegmentItemsCount = 1;
                            keysList = new ArrayList();
                            tempValuesList = new ArrayList();
                            accessedValues = new Hashtable();

                            for (int i = 0; i <= previousCheckingIndex; i++)
                            {
                                compareValue[i] = nonEquals[i];
                            }

                            previousValue = checkedValue;
                            sortedValuesTempList.Clear();
                        }

                        bool isEqual = false;
                        // One pass marks any EmptyMember in the record and, from lastVal on,
                        // counts how many members match sortingTuple by UniqueName in order,
                        // stopping at the first mismatch. Only a record whose tuple members all
                        // matched is the cell in the sort column.
                        for (int i = 0; i < currentValue.Length; i++)
                        {
                            if (currentValue[i] is EmptyMember)
                            {
                                isEqual = true;
                            }
                            if (i >= lastVal)
                            {
                                if (!(currentValue[i] as IMetadataElement).UniqueName.Equals(((sortingTuple[currentPosition] as MemberRange).Member as IMetadataElement).UniqueName))
                                {
                                    break;
                                }
                                currentPosition++;
                            }
                        }

                        bool isFlag = false;
                        // The matching cell gives the group's key: 0 with no ValueRange,
                        // -int.MaxValue for Ascending or int.MaxValue for Descending when the
                        // record holds an empty member or the Value text is empty, otherwise
                        // UnMaskedValue parsed as float with the serialization culture, so an
                        // unmasked text of 12.5 gives 12.5.
                        if (currentPosition == sortingTuple.Count)
                        {
                            isFlag = true;
                            valueRange = this.report.Matrix.Values[i2] as ValueRange;
                            if (valueRange == null)
                            {
                                val = 0;
                            }
                            else if (isEqual)
                            {
                                if (order.Equals(NumericSortingType.Ascending))
                                {
                                    val = -int.MaxValue;
                                }
                                else if (order.Equals(NumericSortingType.Descending))
                                {
                                    val = int.MaxValue;
                                }
                            }
                            else if (String.IsNullOrEmpty(valueRange.Value))
                            {
                                if (order.Equals(NumericSortingType.Ascending))
                                {
                                    val = -int.MaxValue;
                                }
                                else if (order.Equals(NumericSortingType.Descending))
                                {
                                    val = int.MaxValue;
                                }
                            }
                            else
                            {
                                val = float.Parse(valueRange.UnMaskedValue, CommonConstants.Serialization_Culture);

                            }
                        }
                        // Reset so the next record's match count starts again at the tuple's first
                        // member.
                        currentPosition = 0;

                        object[] keyAndValue = new object[2];
                        keyAndValue[0] = currentValue;
                        valueRange = this.report.Matrix.Values[i2] as ValueRange;

                        keyAndValue[1] = valueRange;
                        if (sortedValuesTempList == null)
                        {
                            sortedValuesTempList = new ArrayList();
                        }

                        // A different member in the sorted slot starts a new group list; records
                        // with the same member keep being appended to the open one.
                        if (previousValue != checkedValue)
                        {
                            previousValue = checkedValue;
                            sortedValuesTempList = new ArrayList();
                        }
                        sortedValuesTempList.Add(keyAndValue);

                        // A group whose member is first seen in this segment is added with the
                        // default key; if the current record is the matching cell, the value
                        // written just below replaces that default.
                        if (!accessedValues.ContainsKey(previousValue.UniqueName))
                        {
                            keysList.Add(sortedValuesTempList);
                            accessedValues.Add(previousValue.UniqueName, previousValue);

                            float max = 0;
                            if ((previousValue as CalculatedMember) != null && (previousValue as CalculatedMember).IsAggregation)
                            {
                                if (order.Equals(NumericSortingType.Ascending))
                                {
                                    max = -int.MaxValue;
                                }
                                else if (order.Equals(NumericSortingType.Descending))
                                {
                                    max = int.MaxValue;
                                }
                            }
                            else if (previousValue is EmptyMember)
                            {
                                if (order.Equals(NumericSortingType.Ascending))
                                {
                                    max = -int.MaxValue;
                                }
                                else if (order.Equals(NumericSortingType.Descending))
                                {
                                    max = int.MaxValue;
                                }
                            }
                            else
                            {
                                if (order.Equals(NumericSortingType.Ascending))
                                {
                                    max = -int.MaxValue;
                                }
                                else if (order.Equals(NumericSortingType.Descending))
                                {
                                    max = int.MaxValue;
                                }
                            }
                            tempValuesList.Add(max);
                        }
                        // The value replaces the last key added, which belongs to the group
                        // registered most recently.
                        if (isFlag)
                        {
                            tempValuesList[tempValuesList.Count - 1] = val;
                        }

                    }
                    i2++;
                }
            }
        }

        /// <summary>
        /// VerticalTextSortByRow
        /// </summary>
        /// <param name="dRange"></param>
        /// <param name="sortingType"></param>
        internal void VerticalTextSortByRow(DimensionRange dRange, TextualSortingType sortingType)
        {
        }
        /// <summary>
        /// VerticalNumericSortByRow
        /// </summary>
        /// <param name="dRange"></param>
        /// <param name="sortingTuple"></param>
        /// <param name="order"></param>
        internal void VerticalNumericSortByRow(DimensionRange dRange, MatrixRangeCollection sortingTuple, NumericSortingType order)
        {
            // Row variant: all records form one segment starting at 0 with no totals set aside,
            // and groups are cut on slots 0 through currentIndex rather than on the sorted slot
            // alone.
            ArrayList values = this.report.Matrix.IndexedRecords;
            if (dRange.Direction == LayoutDirection.vertical)
            {
                PanelRange horizontalPanel = this.report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
                PanelRange verticalPanel = this.report.Matrix.FindPanelRangeByDirection(LayoutDirection.vertical);

                int panelX = horizontalPanel.Panel.Location.X;

                IMember[] currentValue = (IMember[])values[0];
                IMember[] previousValue = null;
                float val = 0;
                string tuple = sortingTuple.ToString();

                int currentIndex = verticalPanel.DimensionRanges.IndexOf(dRange);
                int previousCheckingIndex = 0;

                // previousCheckingIndex equals currentIndex here, so checkedValue is simply the
                // member in the sorted slot.
                previousCheckingIndex = currentIndex;

                int lastVal = currentIndex < currentValue.Length - 1 ? currentIndex + 1 : currentValue.Length - 1;

                IMember previousValueMember = currentValue[currentIndex];
                IMember checkedValue = currentValue[previousCheckingIndex];

                ValueRange valueRange = null;
                ArrayList tempValuesList = new ArrayList();
                ArrayList sortedValuesTempList = new ArrayList();
                ArrayList keysList = new ArrayList();

                int indexOfCurrentSegment = 0;
                int currentSegmentItemsCount = 0;
                bool condition = true;
                int i2 = 0;
                int currentPosition = 0;

                Hashtable accessedValues = new Hashtable();
                int numberOfTotalsToIgnore = 0;
                while (condition)
                {
                    // for the last segment do below:
                    if (values.Count == i2)
                    {
                        this.NumericSortSegment(values, keysList, tempValuesList, indexOfCurrentSegment, currentSegmentItemsCount, order, numberOfTotalsToIgnore);
                        return;

                    }
                    else
                    {
                        if (i2 > values.Count)
                        {
                            return;
                        }
                        currentValue = (IMember[])values[i2];
                        checkedValue = currentValue[currentIndex];

                        // Every record counts toward the single segment; indexOfCurrentSegment
                        // never moves from 0.
                        currentSegmentItemsCount++;

                        // A new group begins when any member from slot 0 through currentIndex
                        // differs by Key from the previous record's. Example: with currentIndex 1,
                        // records (A, X, ...) then (A, Y, ...) start a new group.
                        if (previousValue != null && !IsEqual(previousValue, currentValue, 0, currentIndex))
                        {
                            sortedValuesTempList = new ArrayList();
                        }

                        bool isEqual = false;
                        // Same matching pass as the column variant: empty members and the tuple
                        // members from lastVal on decide whether this record supplies the group's
                        // key.
                        for (int i = 0; i < currentValue.Length; i++)
                        {
                            if (currentValue[i] is EmptyMember)
                            {
                                isEqual = true;
                            }
                            if (i >= lastVal)
                            {
                                if (!(currentValue[i] as IMetadataElement).UniqueName.Equals(((sortingTuple[currentPosition] as MemberRange).Member as IMetadataElement).UniqueName))
                                {
                                    break;
                                }
                                currentPosition++;
                            }
                        }

                        bool isFlag = false;
                        if (currentPosition == sortingTuple.Count)
                        {
                            isFlag = true;
                            valueRange = this.report.Matrix.Values[i2] as ValueRange;
                            if (valueRange == null)
                            {
                                val = 0;
                            }
                            else if (isEqual)
                            {
                                if (order.Equals(NumericSortingType.Ascending))
                                {
                                    val = -int.MaxValue;
                                }
                                else if (order.Equals(NumericSortingType.Descending))
                                {
                                    val = int.MaxValue;
                                }
                            }
                            else if (String.IsNullOrEmpty(valueRange.Value))
                            {
                                if (order.Equals(NumericSortingType.Ascending))
                                {
                                    val = -int.MaxValue;
                                }
                                else if (order.Equals(NumericSortingType.Descending))
                                {
                                    val = int.MaxValue;
                                }
                            }
                            else
                            {
                                val = float.Parse(valueRange.UnMaskedValue, CommonConstants.Serialization_Culture);

                            }
                        }
                        currentPosition = 0;

                        object[] keyAndValue = new object[2];
                        keyAndValue[0] = currentValue;
                        valueRange = this.report.Matrix.Values[i2] as ValueRange;

                        keyAndValue[1] = valueRange;
                        if (sortedValuesTempList == null)
                        {
                            sortedValuesTempList = new ArrayList();
                        }

                        // Records are appended to the open group list before it is registered, so
                        // a list already in keysList keeps receiving the rest of its group.
                        sortedValuesTempList.Add(keyAndValue);

                        // Each group is added once with a default key; a matching cell's value
                        // replaces that key, so every group is written back.
                        if (keysList.Count == 0 || keysList[keysList.Count - 1] != sortedValuesTempList)
                        {
                            keysList.Add(sortedValuesTempList);

                            // The default is -int.MaxValue for Ascending, int.MaxValue for
                            // Descending and 0 for any other order.
                            float max = 0;
                            if (order.Equals(NumericSortingType.Ascending))
                            {
                                max = -int.MaxValue;
                            }
                            else if (order.Equals(NumericSortingType.Descending))
                            {
                                max = int.MaxValue;
                            }
                            tempValuesList.Add(max);
                        }
                        if (isFlag)
                        {
                            tempValuesList[tempValuesList.Count - 1] = val;
                        }

                    }
                    i2++;
                    // Kept for the next record's group test; it is null only while the first
                    // record is handled.
                    previousValue = currentValue;
                }
            }
        }

        /// <summary>
        /// RemoveInvalidSortItems
        /// </summary>
        public void RemoveInvalidSortItems()
        {
            // Collects the indexes of settings that no longer fit the layout, then removes them.
            // Numeric settings are checked against the horizontal panel, textual ones against all
            // dimension ranges of the matrix.
            SortingInformation info = null;
            PanelRange firstDimPanel = this.report.Matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
            ArrayList outOfBoundSortingItems = new ArrayList(this.report.Matrix.DimensionRanges.Count);
            for (int i = 0; i < this.report.Matrix.SortingInfoCollection.Count; i++)
            {
                info = this.report.Matrix.SortingInfoCollection[i] as SortingInformation;
                if (info.IsNumericSort)
                {
                    MemberRange rangeMember = null;
                    ArrayList temp = new ArrayList(info.ValuesTuple.Count);
                    bool isInvalidToAdd = false;
                    // Every member in the values tuple must belong to a dimension of the
                    // horizontal panel; the first one that does not marks the setting and ends the
                    // check, so an index is added at most once.
                    for (int j = 0; j < info.ValuesTuple.Count; j++)
                    {
                        if (info.ValuesTuple[j] is MemberRange)
                        {
                            rangeMember = info.ValuesTuple[j] as MemberRange;
                            if (!firstDimPanel.DimensionRanges.ContainsKey((rangeMember.Member as IMemberExpression).ParentDimension.UniqueName))
                            {
                                outOfBoundSortingItems.Add(i);
                                isInvalidToAdd = true;
                                break;
                            }
                            temp.Add((rangeMember.Member as IMemberExpression).ParentDimension);
                        }
                    }
                    if (!isInvalidToAdd)
                    {
                        // The tuple's dimensions must appear as one unbroken run in panel order,
                        // starting where the first one sits. Example: panel [Region, Product,
                        // Measures] accepts tuple dimensions [Product, Measures] with counter 2
                        // but rejects [Region, Measures], because Product breaks the run at
                        // counter 1.
                        IDimension dimension = temp[0] as IDimension;
                        DimensionRange range = null;
                        bool isStartedToCheck = false;
                        int counter = 0;
                        for (int z = 0; z < firstDimPanel.DimensionRanges.Count; z++)
                        {
                            range = firstDimPanel.DimensionRanges[z] as DimensionRange;
                            if (range.Dimensionality == dimension)
                            {
                                isStartedToCheck = true;
                            }
                            if (isStartedToCheck)
                            {
                                // Panel dimensions after the run are allowed: once counter reaches
                                // the tuple length the loop just stops.
                                if (counter >= temp.Count || range.Dimensionality != temp[counter])
                                {
                                    break;
                                }
                                counter++;
                            }
                        }
                        if (counter != temp.Count)
                        {
                            outOfBoundSortingItems.Add(i);
                        }
                    }
                }
                else if (info.IsTextualSort)
                {
                    if (!this.report.Matrix.DimensionRanges.ContainsKey(info.DimensionForTextualSort.UniqueName))
                    {
                        outOfBoundSortingItems.Add(i);
                    }
                }
            }
            // Removing from the highest index down keeps the remaining collected indexes pointing
            // at the same settings.
            for (int i = outOfBoundSortingItems.Count - 1; i >= 0; i--)
            {
                this.report.Matrix.SortingInfoCollection.RemoveAt((int)outOfBoundSortingItems[i]);
            }
        }
        #endregion Methods

        /// <summary>
        /// SortAll
        /// </summary>
        public void SortAll()
        {
            // Runs the layout check first, then gathers textual settings, applies automatic
            // natural order, runs the explicit settings in collection order and finally drops the
            // settings marked along the way.
            RemoveInvalidSortItems();
            ReportMatrix matrix = this.report.Matrix;
            SortingInformation currSortInfo = null;
            PanelRange verticalPanel = matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
            PanelRange horizontalPanel = matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);
            ArrayList outOfSortingItems = new ArrayList();

            // Local copies: the explicit pass may switch them off without touching the fields.
            bool autoSortInnerMeasures = this.autoSortInnerMeasures;
            bool autoSortTime = this.autoSortTime;

            // Dimensions with an explicit textual setting, keyed by UniqueName, are skipped by the
            // automatic pass. Two textual settings for the same dimension make Dictionary.Add
            // throw ArgumentException.
            Dictionary<string, IDimension> sortingDimensions = new Dictionary<string, IDimension>(matrix.SortingInfoCollection.Count);
            Dictionary<string, SortingInformation> hashDimensionToSortingInfo = new Dictionary<string, SortingInformation>();

            for (int i = 0; i < matrix.SortingInfoCollection.Count; i++)
            {
                currSortInfo = matrix.SortingInfoCollection[i];
                if (currSortInfo.IsTextualSort)
                {
                    if (!matrix.DimensionRanges.ContainsKey(currSortInfo.DimensionForTextualSort.UniqueName))
                    {
                        outOfSortingItems.Add(i);
                    }
                    else
                    {
                        sortingDimensions.Add(currSortInfo.DimensionForTextualSort.UniqueName, currSortInfo.DimensionForTextualSort);
                        hashDimensionToSortingInfo.Add(currSortInfo.DimensionForTextualSort.UniqueName, currSortInfo);
                    }
                }
            }

            for (int i = outOfSortingItems.Count - 1; i >= 0; i--)
            {
                matrix.SortingInfoCollection.RemoveAt((int)outOfSortingItems[i]);
            }

            DimensionRange dimRange = null;
            bool isTime = false;
            bool isVerticalDimAutoSort = false;

            // Automatic ordering is skipped entirely under numeric row sorting.
            if (!this.report.Matrix.ApplyNumericRowSorting)
            {
                #region Auto Dimension Sorting
                for (int i = 0; i < matrix.DimensionRanges.Count; i++)
                {
                    dimRange = matrix.DimensionRanges[i] as DimensionRange;

                    if (!sortingDimensions.ContainsKey(dimRange.Dimensionality.UniqueName))
                    {
                        isTime = false;

                        // A dimension without an explicit textual setting gets natural order when
                        // it is a time dimension with date members and autoSortTime is on, or when
                        // it is horizontal and has slicer ranges. A vertical time dimension is
                        // therefore auto-sorted only with autoSortTime set, while any horizontal
                        // dimension with a slicer is.
                        if (autoSortTime && dimRange.Dimensionality as ITimeDimension != null && (dimRange.Dimensionality as ITimeDimension).HasDateTimeMembers)
                        {
                            isTime = true;
                        }
                        else if (isVerticalDimAutoSort == false &&
                                 dimRange.SlicerRanges.Count > 0 &&
                                 dimRange.Direction == LayoutDirection.horizontal)
                        {
                            isTime = true;
                        }

                        if (isTime)
                        {
                            TextSort(dimRange, TextualSortingType.Natural);
                        }
                    }
                }

                #endregion Auto Dimension Sorting
            }

            #region Explicit Sorting

            #region HorizontalSorting
            for (int i = 0; i < matrix.SortingInfoCollection.Count; i++)
            {
                currSortInfo = matrix.SortingInfoCollection[i];
                // Indexed by sort-setting position, not by dimension. Null when there are more
                // settings than dimension ranges.
                dimRange = i < matrix.DimensionRanges.Count ? matrix.DimensionRanges[i] as DimensionRange : null;

                // A numeric setting with no textual dimension turns the local
                // autoSortInnerMeasures off for the rest of the loop.
                if (currSortInfo.DimensionForTextualSort == null && currSortInfo.IsNumericSort)
                {
                    autoSortInnerMeasures = false;
                }

                if (!autoSortInnerMeasures && verticalPanel != null)
                {
                    // conditon is used to check last dim in vertical panel and disable time auto sorting if exists
                    if (verticalPanel.DimensionRanges.Count > 0 &&
                        (verticalPanel.DimensionRanges[verticalPanel.DimensionRanges.Count - 1] as DimensionRange).Dimensionality is ITimeDimension)
                    {
                        autoSortTime = false;
                    }
                }
                if (currSortInfo.DimensionForTextualSort == null && currSortInfo.DimensionForTextualSort is ITimeDimension)
                {
                    autoSortTime = false;
                }

                bool isValid = false;
                // A numeric setting sorts the last vertical dimension by the cells matching its
                // values tuple. It is marked for removal when there is no vertical dimension or
                // when the tuple length differs from the horizontal panel's dimension count; with
                // no horizontal panel it is neither sorted nor removed.
                if (currSortInfo.IsNumericSort)
                {
                    DimensionRange vLastDimRange = null;
                    // With no vertical panel, vLastDimRange stays null.
                    if (verticalPanel != null && verticalPanel.DimensionRanges.Count > 0)
                    {
                        vLastDimRange = verticalPanel.DimensionRanges[verticalPanel.DimensionRanges.Count - 1] as DimensionRange;
                    }
                    if (vLastDimRange == null)
                    {
                        isValid = true;
                    }
                    else
                    {
                        if (horizontalPanel != null)
                        {
                            if (currSortInfo.ValuesTuple != null &&
                                currSortInfo.ValuesTuple.Count == horizontalPanel.DimensionRanges.Count)
                            {
                                // If the tuple's first member belongs to a vertical dimension the
                                // setting is kept but not applied. LowToHigh maps to ascending and
                                // HighToLow to descending; other types do nothing.
                                bool didVerticalSort = verticalPanel.DimensionRanges.ContainsKey(((currSortInfo.ValuesTuple[0] as MemberRange).Member as IMemberExpression).ParentDimension.UniqueName);
                                if (!didVerticalSort)
                                {
                                    if (currSortInfo.Type.Equals(SortingType.LowToHigh))
                                    {
                                        this.NumericSort(vLastDimRange, currSortInfo.ValuesTuple, NumericSortingType.Ascending);
                                    }
                                    else if (currSortInfo.Type.Equals(SortingType.HighToLow))
                                    {
                                        this.NumericSort(vLastDimRange, currSortInfo.ValuesTuple, NumericSortingType.Descending);
                                    }
                                }
                            }
                            else
                            {
                                isValid = true;
                            }
                        }
                    }
                    if (isValid)
                    {
                        outOfSortingItems.Add(i);
                    }
                }
                else if (currSortInfo.IsTextualSort)
                {
                    // A textual setting whose dimension has no range is marked for removal.
                    // Ascending and Descending are applied on any direction; Natural is applied
                    // here only to a non-horizontal range.
                    DimensionRange range2 = matrix.DimensionRanges[currSortInfo.DimensionForTextualSort.UniqueName] as DimensionRange;
                    if (range2 == null)
                    {
                        outOfSortingItems.Add(i);
                    }
                    else if (currSortInfo.Type.Equals(SortingType.Ascending))
                    {
                        this.TextSort(range2, TextualSortingType.Ascending);
                    }
                    else if (currSortInfo.Type.Equals(SortingType.Descending))
                    {
                        this.TextSort(range2, TextualSortingType.Descending);
                    }
                    else if (currSortInfo.Type.Equals(SortingType.Natural) && range2.Direction != LayoutDirection.horizontal)
                    {
                        this.TextSort(range2, TextualSortingType.Natural);
                    }
                }
            }
            #endregion HorizontalSorting

            #endregion Explicit Sorting

            // Marked settings are removed from the highest index down so the earlier indexes stay
            // valid.
            for (int i = outOfSortingItems.Count - 1; i >= 0; i--)
            {
                matrix.SortingInfoCollection.RemoveAt((int)outOfSortingItems[i]);
            }
        }

        /// <summary>
        /// NumericSort
        /// </summary>
        /// <param name="dRange"></param>
        /// <param name="tuple"></param>
        /// <param name="order"></param>
        public void NumericSort(DimensionRange dRange, MatrixRangeCollection tuple, NumericSortingType order)
        {
            // Public entry for a numeric sort; all work happens in VerticalNumericSort, which may
            // hand off to the row variant.
            this.VerticalNumericSort(dRange, tuple, order);
        }

        /// <summary>
        /// Compares slots lowerBound through upperBound, both inclusive, of two member arrays by
        /// Key with !=. Null arrays, arrays of different length or a null member in the range give
        /// false, and bounds past the end throw. Example: bounds 0 and 1 check two slots.
        /// </summary>
        public static bool IsEqual(IMember[] array1, IMember[] array2, int lowerBound, int upperBound)
        {
            if (array1 == null || array2 == null)
            {
                return false;
            }
            if (array1.Length != array2.Length)
            {
                return false;
            }
            for (int i = lowerBound; i <= upperBound; i++)
            {
                if (array1[i] == null || array2[i] == null)
                {
                    return false;
                }
                if (array1[i].Key != array2[i].Key)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Whole-array form with the same rules over every slot, so two empty arrays compare equal
        /// and any null member makes the result false.
        /// </summary>
        public static bool IsEqual(IMember[] array1, IMember[] array2)
        {
            if (array1 == null || array2 == null)
            {
                return false;
            }
            if (array1.Length != array2.Length)
            {
                return false;
            }
            for (int i = 0; i < array1.Length; i++)
            {
                if (array1[i] == null || array2[i] == null)
                {
                    return false;
                }
                if (array1[i].Key != array2[i].Key)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
