/*
 * Reorders the rows of a shared matrix in place. MatrixSortingInformation holds parallel Records
 * (member tuples) and Values. Each sort splits Records into segments of consecutive rows whose
 * outer members match, and groups consecutive rows by the sorted dimension's member. It then gives
 * each group one key, sorts the keys with a tuple quick sorter and writes the groups back over the
 * same segment. SortAll drives everything: declared caption or natural sorts, automatic natural
 * sorts after a dated time dimension, a numeric sort of the last vertical dimension by a values
 * tuple, and finally removal of requests that could not apply. TextSort and VerticalNumericSort
 * both read Records[0] first, so Records must not be empty.
 */
namespace LanveRel.GridServices.Sorting
{
	/// <summary>
	/// Sorting of ranges
	/// </summary>
	public class GenericRangeSorter
	{
		/// <summary>
		/// Contains a simple string that is smaller than all other strings
		/// </summary>
		public const string SmallestStringValue = "AC57053E-CBB2-48d3-BD5F-03CD083D2EA9";

		/// <summary>
		/// Contains a simple string that is bigger than all other strings
		/// </summary>
		public const string BiggestStringValue = "6518AC7C-D4DD-4e14-A512-3783D4A0FFD2";

		/// <summary>
		/// Matrix sorting information
		/// </summary>
		MatrixSortingInformation matrixSortInfo;
		readonly Prism.Runtime.Common.Sorting.FastQuickSorter fastQuickSorter;

		/// <summary>
		/// Auto sort inner measures
		/// </summary>
		bool autoSortInnerMeasures;

		/// <summary>
		/// Auto sort time
		/// </summary>
		bool autoSortTime;

		/// <summary>
		/// Initializes a new instance of the <see cref="GenericRangeSorter"/> class.
		/// </summary>
		/// <param name="matrixSortInfo">The matrix sort info.</param>
		/// <param name="autoSortInnerMeasures">if set to <c>true</c> [auto sort inner measures].</param>
		/// <param name="autoSortTime">if set to <c>true</c> [auto sort time].</param>
		public GenericRangeSorter(LanveRel.GridServices.Sorting.MatrixSortingInformation matrixSortInfo,
			bool autoSortInnerMeasures, bool autoSortTime)
			: this(matrixSortInfo)
		{
			this.autoSortInnerMeasures = autoSortInnerMeasures;
			// SortAll reads autoSortTime when it decides whether an undeclared time dimension with
			// date members gets an automatic natural sort.
			this.autoSortTime = autoSortTime;
		}

		/// <summary>
		/// Initializes a new instance of the <see cref="GenericRangeSorter"/> class.
		/// </summary>
		/// <param name="matrixSortInfo">The matrix sort info.</param>
		public GenericRangeSorter(LanveRel.GridServices.Sorting.MatrixSortingInformation matrixSortInfo)
		{
			// The sorter keeps this reference and changes its Records, Values and
			// SortInfoCollection in place, so callers see the results through the same object.
			this.matrixSortInfo = matrixSortInfo;
			this.fastQuickSorter = new Prism.Runtime.Common.Sorting.FastQuickSorter();
		}

		#region Sorting

		/// <summary>
		/// Writes the sorted groups back into a segment. keysList holds one list per group, and
		/// each entry is a two-element array of tuple and value; after the sort, the list order is
		/// the new row order. Rows are written consecutively from indexOfCurrentSegment, so the
		/// group sizes must add up to the segment size. Example: a segment at 4 with groups [[r4,
		/// r5], [r6]] sorted to [[r6], [r4, r5]] puts r6 at 4, r4 at 5 and r5 at 6.
		/// </summary>
		private void ApplySortOnMatrix(System.Collections.ArrayList keysList, int indexOfCurrentSegment, int currentSegmentItemsCount)
		{
			System.Collections.ArrayList delayedArrayList = new System.Collections.ArrayList();
			System.Collections.IList singleList = null;
			object[] tempTupleKeyValue = new object[2];
			int recordCounter = 0;
			for (int j = 0; j < keysList.Count; j++)
			{
				singleList = keysList[j] as System.Collections.IList;
				for (int si = 0; si < singleList.Count; si++)
				{
					tempTupleKeyValue = singleList[si] as object[];
					// The value slot must hold a boxed double; unboxing any other boxed type
					// throws InvalidCastException.
					this.matrixSortInfo.Values[indexOfCurrentSegment + recordCounter] = (double)tempTupleKeyValue[1];
					this.matrixSortInfo.Records[indexOfCurrentSegment + recordCounter] = (Prism.Libraries.QuestionComposition.Data.IMember[])tempTupleKeyValue[0];
					recordCounter++;
				}
			}
		}

		/// <summary>
		/// Sorts a segment's groups by the rank numbers taken from the rank tables, using the
		/// numeric tuple comparer built with NumericSortingType.Nosort. The sorter orders
		/// valuesList and is built over keysList. ApplySortOnMatrix then reads keysList, so the
		/// result relies on the swap moving each group together with its key.
		/// </summary>
		internal void NaturalOrderSortSegment(System.Collections.ArrayList keysList, System.Collections.Generic.List<object> valuesList, int indexOfCurrentSegment, int currentSegmentItemsCount, int numberOfTotalsToIgnore)
		{
			LanveRel.GridServices.Sorting.TupleNumericComparableComparer tupleComparer = new LanveRel.GridServices.Sorting.TupleNumericComparableComparer(Prism.Runtime.Common.Sorting.NumericSortingType.Nosort);
			Prism.Runtime.Common.Sorting.TupleSwap tupleSwap = new Prism.Runtime.Common.Sorting.TupleSwap(keysList);
			Prism.Runtime.Common.Sorting.TupleFastQuickSorter tupleQSorter = new Prism.Runtime.Common.Sorting.TupleFastQuickSorter(tupleComparer, tupleSwap, keysList);
			tupleQSorter.IgnoreNumberOfLastRecords = 0;
			tupleQSorter.Sort(valuesList);
			this.ApplySortOnMatrix(keysList, indexOfCurrentSegment, currentSegmentItemsCount);
		}

		/// <summary>
		/// Same steps as NaturalOrderSortSegment, but the keys are captions or the two constant
		/// strings, compared by the text comparer for the given caption order.
		/// </summary>
		internal void TextSortSegment(System.Collections.ArrayList keysList, System.Collections.Generic.List<object> valuesList, int indexOfCurrentSegment, int currentSegmentItemsCount, Prism.Runtime.Common.Sorting.TextualSortingType sortingType, int numberOfTotalsToIgnore)
		{
			LanveRel.GridServices.Sorting.TupleTextComparableComparer tupleComparer = new LanveRel.GridServices.Sorting.TupleTextComparableComparer(sortingType);
			Prism.Runtime.Common.Sorting.TupleSwap tupleSwap = new Prism.Runtime.Common.Sorting.TupleSwap(keysList);
			Prism.Runtime.Common.Sorting.TupleFastQuickSorter tupleQSorter = new Prism.Runtime.Common.Sorting.TupleFastQuickSorter(tupleComparer, tupleSwap, keysList);
			tupleQSorter.IgnoreNumberOfLastRecords = 0;
			tupleQSorter.Sort(valuesList);
			this.ApplySortOnMatrix(keysList, indexOfCurrentSegment, currentSegmentItemsCount);
		}

		/// <summary>
		/// Sorts a segment's groups by numeric key in the given direction. Only this variant hands
		/// numberOfTotalsToIgnore to IgnoreNumberOfLastRecords; the text and natural variants set
		/// it to 0.
		/// </summary>
		internal void NumericSortSegment(System.Collections.ArrayList keysList, System.Collections.Generic.List<object> valuesList, int indexOfCurrentSegment, int currentSegmentItemsCount, Prism.Runtime.Common.Sorting.NumericSortingType sortingType, int numberOfTotalsToIgnore)
		{
			LanveRel.GridServices.Sorting.TupleNumericComparableComparer tupleComparer = new LanveRel.GridServices.Sorting.TupleNumericComparableComparer(sortingType);
			Prism.Runtime.Common.Sorting.TupleSwap tupleSwap = new Prism.Runtime.Common.Sorting.TupleSwap(keysList);
			Prism.Runtime.Common.Sorting.TupleFastQuickSorter tupleQSorter = new Prism.Runtime.Common.Sorting.TupleFastQuickSorter(tupleComparer, tupleSwap, keysList);
			tupleQSorter.IgnoreNumberOfLastRecords = numberOfTotalsToIgnore;
			tupleQSorter.Sort(valuesList);
			this.ApplySortOnMatrix(keysList, indexOfCurrentSegment, currentSegmentItemsCount);
		}

		/// <summary>
		/// Builds natural-order ranks for a dimension's slicer members, keyed by UniqueName. Empty
		/// members get -1, and aggregating calculated members are moved after all the rest. Every
		/// other member keeps its list position minus the aggregations seen before it. Example: [A,
		/// Total(aggregating), B, Empty, C] gives A=0, B=1, Empty=-1, C=3, then Total=4 because
		/// four entries precede it. A duplicate UniqueName makes Dictionary.Add throw.
		/// </summary>
		internal System.Collections.Generic.Dictionary<string, object> GenerateRankTableForText(Prism.Libraries.QuestionComposition.Data.IDimension d)
		{
			System.Collections.Generic.Dictionary<string, object> rankTable = new System.Collections.Generic.Dictionary<string, object>();
			System.Collections.Generic.List<Prism.Libraries.QuestionComposition.Data.IMember> dimensionMembers = this.matrixSortInfo.SlicerMembers[d.UniqueName];
			Prism.Libraries.QuestionComposition.Data.Parameterization.AssignableCollection calculatedMembers = new Prism.Libraries.QuestionComposition.Data.Parameterization.AssignableCollection();
			int calculatedMemberCount = 0;
			int cMemberIndex = 0;
			for (cMemberIndex = 0; cMemberIndex < dimensionMembers.Count; cMemberIndex++)
			{
				if (dimensionMembers[cMemberIndex]	is Prism.Libraries.QuestionComposition.Data.EmptyMember)
				{
					// Empty members still count as a position, so the member after one skips a
					// rank; only aggregations are subtracted.
					rankTable.Add(dimensionMembers[cMemberIndex].UniqueName, -1);
				}
				else if (dimensionMembers[cMemberIndex] is Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember)
				{
					if ((dimensionMembers[cMemberIndex] as Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember).IsAggregation)
					{
						calculatedMembers.Add(dimensionMembers[cMemberIndex]);
						calculatedMemberCount++;
					}
					else
					{
						rankTable.Add(dimensionMembers[cMemberIndex].UniqueName, cMemberIndex - calculatedMemberCount);
					}
				}
				else
				{
					rankTable.Add(dimensionMembers[cMemberIndex].UniqueName, cMemberIndex - calculatedMemberCount);
				}
			}

			// Aggregations are numbered from the table size, and that size is larger than any rank
			// given above, so they rank after every other member.
			int calculatedMembersStartValue = rankTable.Count;
			for (int cMemberIndex2 = 0; cMemberIndex2 < calculatedMembers.Count; cMemberIndex2++)
			{
				rankTable.Add(((calculatedMembers[cMemberIndex2] as Prism.Libraries.QuestionComposition.Data.IMember)).UniqueName, cMemberIndex2 + calculatedMembersStartValue);
			}
			return rankTable;
		}

		/// <summary>
		/// Builds natural-order ranks for a time dimension with date members. Empty members get -1.
		/// Ordinary members and non-aggregating calculated members are sorted with
		/// DateComparableComparer and ranked 0, 1, 2 in that order. Aggregating calculated members
		/// follow in their original order. Example: [Mar, Total(aggregating), Jan, Empty] gives
		/// Empty=-1, Jan=0 and Mar=1 if the comparer puts Jan before Mar, then Total=2.
		/// </summary>
		internal System.Collections.Generic.Dictionary<string, object> GenerateRankTableForDate(Prism.Libraries.QuestionComposition.Data.IDimension d)
		{
			System.Collections.Generic.Dictionary<string, object> rankTable = new System.Collections.Generic.Dictionary<string, object>();
			System.Collections.Generic.List<Prism.Libraries.QuestionComposition.Data.IMember> dimensionMembers = this.matrixSortInfo.SlicerMembers[d.UniqueName];
			System.Collections.ArrayList dimensionMembersList = new System.Collections.ArrayList(dimensionMembers.Count);
			Prism.Libraries.QuestionComposition.Data.Parameterization.AssignableCollection calculatedMembers = new Prism.Libraries.QuestionComposition.Data.Parameterization.AssignableCollection();
			for(int cMemberIndex = 0; cMemberIndex < dimensionMembers.Count; cMemberIndex++)
			{
				if (dimensionMembers[cMemberIndex]	is Prism.Libraries.QuestionComposition.Data.EmptyMember)
				{
					rankTable.Add(dimensionMembers[cMemberIndex].UniqueName, -1);
				}
				else if (dimensionMembers[cMemberIndex] is Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember)
				{
					if ((dimensionMembers[cMemberIndex] as Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember).IsAggregation)
					{
						calculatedMembers.Add(dimensionMembers[cMemberIndex]);
					}
					else
					{
						dimensionMembersList.Add(dimensionMembers[cMemberIndex]);
					}
				}
				else
				{
					dimensionMembersList.Add(dimensionMembers[cMemberIndex]);
				}
			}

			LanveRel.GridServices.Sorting.DateComparableComparer tupleComparer = new LanveRel.GridServices.Sorting.DateComparableComparer();
			Prism.Runtime.Common.Sorting.DefaultSwap tupleSwap = new Prism.Runtime.Common.Sorting.DefaultSwap();
			Prism.Runtime.Common.Sorting.FastQuickSorter delayedFastQuickSorter = new Prism.Runtime.Common.Sorting.FastQuickSorter(tupleComparer, tupleSwap);
			// The sort runs before the aggregations are appended, so they rank after all the dated
			// members.
			delayedFastQuickSorter.Sort(dimensionMembersList);
			for(int i = 0; i < calculatedMembers.Count; i++)
			{
				dimensionMembersList.Add(calculatedMembers[i]);
			}
			for(int i = 0; i < dimensionMembersList.Count; i++)
			{
				// Ranks are list positions after the sort; empty members already hold -1, and a
				// duplicate UniqueName throws.
				rankTable.Add(((dimensionMembersList[i] as Prism.Libraries.QuestionComposition.Data.IMember)).UniqueName, i);
			}
			return rankTable;
		}

		/// <summary>
		/// Reorders Records by the members of dimension d within segments of rows that share all
		/// members at positions up to dimOrdinal2, the dimensions before d. Consecutive rows with
		/// the same member of d form one group, keyed by its rank-table entry for Nosort or by its
		/// caption otherwise. A segment is sorted when the next one starts and after the last row.
		/// Example: rows (X,a),(X,b),(Y,a) sorted on the second dimension form segments
		/// [(X,a),(X,b)] and [(Y,a)].
		/// </summary>
		internal void TextSort(Prism.Libraries.QuestionComposition.Data.IDimension d, Prism.Runtime.Common.Sorting.TextualSortingType order)
		{
			System.Collections.Generic.Dictionary<string, object> rankTable = new System.Collections.Generic.Dictionary<string, object>();
			// A rank table is needed only for natural order; caption sorts read captions directly.
			// Time dimensions with date members are ranked by date, others by slicer position.
			if (order.Equals(Prism.Runtime.Common.Sorting.TextualSortingType.Nosort))
			{
				if (d is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension &&(d as Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension).HasDateTimeMembers)
				{
					rankTable = this.GenerateRankTableForDate(d);
				}
				else
				{
					rankTable = this.GenerateRankTableForText(d);
				}
			}

			Prism.Libraries.QuestionComposition.Data.IMember[] firstTuple = this.matrixSortInfo.Records[0];
			int dimOrdinal = 0;
			int dimOrdinal2 = 0;

			// The code takes tuple positions as vertical dimensions first and horizontal ones
			// after them, so a horizontal position is offset by the vertical count. Example: with
			// two vertical and three horizontal dimensions, the second horizontal one sits at 1 +
			// 2 = 3 and dimOrdinal2 is 2. A dimension in neither list stays at 0.
			if (this.matrixSortInfo.HorizontalDimensions.Contains(d))
			{
				dimOrdinal = this.matrixSortInfo.HorizontalDimensions.IndexOf(d) + this.matrixSortInfo.VerticalDimensions.Count;
				dimOrdinal2 = (dimOrdinal > 0 ? dimOrdinal - 1 : dimOrdinal);
			}
			else if (this.matrixSortInfo.VerticalDimensions.Contains(d))
			{
				dimOrdinal = this.matrixSortInfo.VerticalDimensions.IndexOf(d);
				dimOrdinal2 = (dimOrdinal > 0 ? dimOrdinal - 1 : dimOrdinal);
			}

			Prism.Libraries.QuestionComposition.Data.IMember firstMemberOfId	= firstTuple[dimOrdinal];
			Prism.Libraries.QuestionComposition.Data.IMember currentMemberOfId	= null;
			Prism.Libraries.QuestionComposition.Data.IMember currentMemberOfId2 = null;

			// firstTupleCopy holds the prefix of the segment's first row. Each row's prefix is
			// copied into currentTupleCopy and compared with it through IsEqual.
			Prism.Libraries.QuestionComposition.Data.IMember[] firstTupleCopy	= new Prism.Libraries.QuestionComposition.Data.IMember[dimOrdinal2 + 1];

			for (int index = 0; index <= dimOrdinal2; index++)
			{
				firstTupleCopy[index] = firstTuple[index];
			}

			Prism.Libraries.QuestionComposition.Data.IMember[] currentTupleCopy = new Prism.Libraries.QuestionComposition.Data.IMember[dimOrdinal2 + 1];

			System.Collections.Generic.List<object> idList = new System.Collections.Generic.List<object>();
			System.Collections.ArrayList keysList = new System.Collections.ArrayList();
			System.Collections.ArrayList	singleListOfTuples = new System.Collections.ArrayList();
			int currentSegmentIndex	= 0;
			int currentSegmentItemsCount = 0;
			bool go = true;
			int recordCounter = 0;
			bool isNeedForSorting = false;

			// sortAgregation marks the first row of a segment, whose group must be added to
			// keysList even though its member matches firstMemberOfId.
			bool sortAgregation = true;

			Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer currentId = this.matrixSortInfo.Slicers[d.UniqueName];
			// verOrHor is the number of dimensions on d's side of the layout; a count of 1 means d
			// is alone there.
			int verOrHor = 0;
			if(this.matrixSortInfo.VerticalDimensions.Contains(d))
				verOrHor = this.matrixSortInfo.VerticalDimensions.Count;
			else if(this.matrixSortInfo.HorizontalDimensions.Contains(d))
				verOrHor = this.matrixSortInfo.HorizontalDimensions.Count;

			int numberOfTotals	= currentId.CalculationsBelow.Count + currentId.CalculationsAbove.Count;

			while (go)
			{
				// After the last row, the still-open segment is sorted and written back; these
				// returns are the loop's only exits.
				if (this.matrixSortInfo.Records.Count == recordCounter)
				{
					if (order.Equals(Prism.Runtime.Common.Sorting.TextualSortingType.Nosort))
					{
						this.NaturalOrderSortSegment(keysList, idList,currentSegmentIndex, currentSegmentItemsCount, numberOfTotals);
						return;
					}
					this.TextSortSegment(keysList, idList,currentSegmentIndex, currentSegmentItemsCount, order, numberOfTotals);
					return;
				}

				firstTuple = this.matrixSortInfo.Records[recordCounter];
				currentMemberOfId	= firstTuple[dimOrdinal];
				currentMemberOfId2  = firstTuple[dimOrdinal2];

				for (int index = 0; index <= dimOrdinal2; index++)
				{
					currentTupleCopy[index] = firstTuple[index];
				}

				// With d at position 0 there is no outer dimension, and dimOrdinal2 is also 0, so
				// the prefix would be d's own member. Overwriting the stored prefix with the
				// current one makes IsEqual succeed for each row with a non-null member, so the
				// whole matrix becomes one segment.
				if (dimOrdinal == 0)
				{
					if(dimOrdinal == dimOrdinal2 || verOrHor == 1)
						firstTupleCopy[0] = currentTupleCopy[0];
				}

				if (IsEqual(firstTupleCopy, currentTupleCopy))
				{
					currentSegmentItemsCount++;
				}
				else
				{
					// A changed prefix closes the segment: it is sorted and written back, then
					// fresh key lists start at this row, which is the first row of the new
					// segment.
					if (order.Equals(Prism.Runtime.Common.Sorting.TextualSortingType.Nosort))
					{
						this.NaturalOrderSortSegment(keysList, idList,currentSegmentIndex, currentSegmentItemsCount, numberOfTotals);
					}
					else
					{
						this.TextSortSegment(keysList, idList, currentSegmentIndex, currentSegmentItemsCount, order, numberOfTotals);
					}
					currentSegmentIndex = recordCounter;
					currentSegmentItemsCount = 1;
					keysList = new System.Collections.ArrayList();
					idList = new System.Collections.Generic.List<object>();
					for (int index = 0; index <= dimOrdinal2; index++)
					{
						firstTupleCopy[index] = currentTupleCopy[index];
					}
					firstMemberOfId = currentMemberOfId;
					sortAgregation = true;
					singleListOfTuples = new System.Collections.ArrayList();
				}

				isNeedForSorting = false;
				if (sortAgregation == true)
				{
					sortAgregation = false;
					isNeedForSorting = true;
				}

				// Rows are grouped by reference equality of d's member. A row with the same member
				// as the previous row joins the current group list, which keysList already holds
				// by reference, so no new key is needed.
				if (firstMemberOfId == currentMemberOfId)
				{
					object[] singleRowTupleKeyValue = new object[2];
					singleRowTupleKeyValue[0] = firstTuple;
					singleRowTupleKeyValue[1] = this.matrixSortInfo.Values[recordCounter];
					singleListOfTuples.Add(singleRowTupleKeyValue);
				}
				else
				{
					// A new member starts a new group list, which is registered with its own key
					// below.
					isNeedForSorting = true;
					if (firstTuple != null)
					{
						object[] singleRowTupleKeyValue = new object[2];
						singleRowTupleKeyValue[0] = firstTuple;
						singleRowTupleKeyValue[1] = this.matrixSortInfo.Values[recordCounter];
						firstMemberOfId = currentMemberOfId;
						singleListOfTuples = new System.Collections.ArrayList();
						singleListOfTuples.Add(singleRowTupleKeyValue);
					}
				}

				// New groups are added to keysList here along with the key they are sorted by,
				// keeping the two lists in step for the sort.
				if (isNeedForSorting)
				{
					isNeedForSorting = false;
					keysList.Add(singleListOfTuples);

					if (order.Equals(Prism.Runtime.Common.Sorting.TextualSortingType.Nosort))
					{
						// The lookup uses UniqueName; a member missing from the slicer members
						// makes the Dictionary indexer throw KeyNotFoundException.
						idList.Add(rankTable[currentMemberOfId.UniqueName]);
					}
					else
					{
						if (currentMemberOfId is Prism.Libraries.QuestionComposition.Data.EmptyMember)
						{
							// Empty members are keyed with SmallestStringValue, and aggregating
							// calculated members with BiggestStringValue, instead of their
							// captions, so their place comes from how the comparer orders these
							// constants.
							idList.Add(GenericRangeSorter.SmallestStringValue);
						}
						else if (currentMemberOfId is Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember 
								 && (currentMemberOfId as Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember).IsAggregation)
						{
							if (order.Equals(Prism.Runtime.Common.Sorting.TextualSortingType.CaptionAscending) || order.Equals(Prism.Runtime.Common.Sorting.TextualSortingType.CaptionDescending))
							{
								idList.Add(GenericRangeSorter.BiggestStringValue);
							}
						}
						else
						{
							idList.Add(currentMemberOfId.Caption);
						}
					}
				}
				recordCounter++;
			}
		}

		/// <summary>
		/// Reorders rows by a numeric value only when d is a vertical dimension; a dimension also
		/// found among the horizontal ones is treated as horizontal and nothing changes. Segments
		/// are runs of rows sharing the members before d, and rows inside a segment are grouped by
		/// d's member. A group's key is the value of its row whose members from verticalDimOrdinal
		/// onward match sortingTuple in order. Example: with sortingTuple (Q1), rows (a,Q1)=5,
		/// (a,Q2)=9, (b,Q1)=3 give keys a=5 and b=3, so ascending puts b's rows first.
		/// </summary>
		internal void VerticalNumericSort(Prism.Libraries.QuestionComposition.Data.IDimension d, Prism.Libraries.QuestionComposition.Data.IMember[] sortingTuple, Prism.Runtime.Common.Sorting.NumericSortingType order)
		{
			LayoutDirection dim = LayoutDirection.none;
			if(this.matrixSortInfo.HorizontalDimensions.Contains(d))
				dim = LayoutDirection.horizontal;
			else if(this.matrixSortInfo.VerticalDimensions.Contains(d))
				dim = LayoutDirection.vertical;

			if(dim == LayoutDirection.vertical)
			{
				Prism.Libraries.QuestionComposition.Data.IMember[] firstTuple = this.matrixSortInfo.Records[0];
				double actualValue = 0.0;
				// Positions here come from Dimensions, while TextSort derives them from the
				// vertical and horizontal lists. verticalDimOrdinal is the first position after d,
				// clamped to the last tuple position; the matching scan starts there.
				int masterDimOrdinal = this.matrixSortInfo.Dimensions.IndexOf(d);
				int dimOrdinal2 = (masterDimOrdinal > 0 ?  masterDimOrdinal - 1 : masterDimOrdinal);
				int verticalDimOrdinal = masterDimOrdinal < (firstTuple.Length-1) ? (masterDimOrdinal + 1) : (firstTuple.Length - 1);

				Prism.Libraries.QuestionComposition.Data.IMember firstMemberOfId	= firstTuple[masterDimOrdinal];
				Prism.Libraries.QuestionComposition.Data.IMember currentMemberOfId	= null;
				Prism.Libraries.QuestionComposition.Data.IMember currentMemberOfId2	= null;
				ValueRange sortingValueRange = null;
				Prism.Libraries.QuestionComposition.Data.IMember[] firstTupleCopy	= new Prism.Libraries.QuestionComposition.Data.IMember[dimOrdinal2 + 1];

				for (int index = 0; index <= dimOrdinal2; index++)
				{
					firstTupleCopy[index] = firstTuple[index];
				}

				Prism.Libraries.QuestionComposition.Data.IMember[] currentTupleCopy = new Prism.Libraries.QuestionComposition.Data.IMember[dimOrdinal2 + 1];

				System.Collections.Generic.List<object> valueList = new System.Collections.Generic.List<object>();
				System.Collections.ArrayList keysList = new System.Collections.ArrayList();

				System.Collections.Generic.List<object[]>	singleListOfTuples	= new System.Collections.Generic.List<object[]>();
				// uniqueCheckList lets a member, by UniqueName, add a group and a key only once
				// per segment; it is replaced when a segment ends.
				System.Collections.Generic.Dictionary<string, Prism.Libraries.QuestionComposition.Data.IMember> uniqueCheckList
											= new System.Collections.Generic.Dictionary<string, Prism.Libraries.QuestionComposition.Data.IMember>();
				int tupleSortIndex			= 0;
				int currentSegmentIndex		= 0;
				int currentSegmentItemsCount = 0;
				bool go = true;
				int recordCounter = 0;
				bool isSortingValueFound = false;

				Prism.Libraries.QuestionComposition.Data.Slicers.ISlicer currentId = this.matrixSortInfo.Slicers[d.UniqueName];
				int numberOfTotals = currentId.CalculationsBelow.Count + currentId.CalculationsAbove.Count;

				while ( go )
				{
					// At the end of the rows the open segment is sorted. The last member's group
					// is registered here only if the loop has not already done so, with the same
					// default keys as below.
					if (this.matrixSortInfo.Records.Count == recordCounter)
					{
						if (!uniqueCheckList.ContainsKey(((Prism.Libraries.QuestionComposition.Data.IMetadataElement)(firstMemberOfId)).UniqueName))
						{
							uniqueCheckList.Add(((Prism.Libraries.QuestionComposition.Data.IMetadataElement)(firstMemberOfId)).UniqueName, firstMemberOfId);
							keysList.Add(singleListOfTuples);
							float tempNumberToSortWith = 0.0f;
							if (firstMemberOfId is Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember 
									&& (firstMemberOfId as Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember).IsAggregation)
							{
								if (order.Equals(Prism.Runtime.Common.Sorting.NumericSortingType.Ascending))
									tempNumberToSortWith = int.MinValue;
								else if (order.Equals(Prism.Runtime.Common.Sorting.NumericSortingType.Descending))
									tempNumberToSortWith = int.MaxValue;

							}
							else if (firstMemberOfId is Prism.Libraries.QuestionComposition.Data.EmptyMember)
							{
								if (order.Equals(Prism.Runtime.Common.Sorting.NumericSortingType.Ascending))
									tempNumberToSortWith = int.MaxValue;
								else if (order.Equals(Prism.Runtime.Common.Sorting.NumericSortingType.Descending))
									tempNumberToSortWith = int.MinValue;
							}
							else
							{
								if (order.Equals(Prism.Runtime.Common.Sorting.NumericSortingType.Ascending))
									tempNumberToSortWith = int.MinValue;
								else if (order.Equals(Prism.Runtime.Common.Sorting.NumericSortingType.Descending))
									tempNumberToSortWith = int.MaxValue;
							}

							valueList.Add(tempNumberToSortWith);
						}

						this.NumericSortSegment(keysList, valueList,currentSegmentIndex, currentSegmentItemsCount, order, numberOfTotals);
						return;
					}
					else if(recordCounter > this.matrixSortInfo.Records.Count)
					{
						return;
					}

					firstTuple = this.matrixSortInfo.Records[recordCounter];

					currentMemberOfId	= firstTuple[masterDimOrdinal];
					currentMemberOfId2	= firstTuple[dimOrdinal2];

					for (int index = 0; index <= dimOrdinal2; index++)
					{
						currentTupleCopy[index] = firstTuple[index];
					}

					if (this.matrixSortInfo.VerticalDimensions.Count == 1)
					{
						for (int index2 = 0; index2 <= dimOrdinal2; index2++)
						{
							currentTupleCopy[index2] = firstTuple[index2];
						}
					}

					// With a single vertical dimension at position 0 there is no outer member, so
					// the stored prefix is overwritten and every row with a non-null member falls
					// in one segment.
					if (this.matrixSortInfo.VerticalDimensions.Count == 1 && masterDimOrdinal == 0)
					{
						firstTupleCopy[0] = currentTupleCopy[0];
					}

					if (IsEqual(firstTupleCopy, currentTupleCopy))
					{
						currentSegmentItemsCount++;
					}
					else
					{
						// The finished segment is sorted and written back, and new lists start at
						// this row. singleListOfTuples is cleared rather than replaced, and
						// because firstMemberOfId becomes this row's member, the cleared list
						// receives this row.
						this.NumericSortSegment(keysList, valueList,currentSegmentIndex, currentSegmentItemsCount, order, numberOfTotals);
						currentSegmentIndex	= recordCounter;
						currentSegmentItemsCount	= 1;
						keysList = new System.Collections.ArrayList();
						valueList = new System.Collections.Generic.List<object>();
						uniqueCheckList = new System.Collections.Generic.Dictionary<string, Prism.Libraries.QuestionComposition.Data.IMember>();
						for (int index3 = 0; index3 <= dimOrdinal2; index3++)
						{
							firstTupleCopy[index3] = currentTupleCopy[index3];
						}
						firstMemberOfId = currentMemberOfId;
						singleListOfTuples.Clear();
					}

					// Scans the row. An empty member at any position reached before the scan stops
					// sets isEmptyFound. From verticalDimOrdinal on, each member must match the
					// next sortingTuple entry, read as MemberRange, by UniqueName, and the first
					// mismatch stops the scan. tupleSortIndex reaches sortingTuple.Length only
					// when all entries matched.
					bool isEmptyFound = false;
					for (int childMemberIndex = 0; childMemberIndex < firstTuple.Length; childMemberIndex++)
					{
						if (firstTuple[childMemberIndex] is Prism.Libraries.QuestionComposition.Data.EmptyMember)
						{
							isEmptyFound = true;
						}
						if (childMemberIndex >= verticalDimOrdinal)
						{
							if(firstTuple[childMemberIndex].UniqueName.Equals(((Prism.Libraries.QuestionComposition.Data.IMetadataElement)((sortingTuple[tupleSortIndex] as MemberRange).Member)).UniqueName))
							{
								tupleSortIndex++;
							}
							else
							{
								break;
							}
						}
					}

					isSortingValueFound = false;
					// Picks the value this row gives its group's key. A stored 0 stays 0. A row
					// holding an empty member is pushed to an extreme: int.MaxValue for ascending,
					// int.MinValue for descending. Other rows use their recorded value; for
					// example, 7.5 with no empty member gives key 7.5.
					if (tupleSortIndex == sortingTuple.Length)
					{
						isSortingValueFound = true;
						double recordValue = this.matrixSortInfo.Values[recordCounter];
						if (recordValue == 0d)
						{
							actualValue = 0.0;
						}
						else if (isEmptyFound)
						{
							if (order.Equals(Prism.Runtime.Common.Sorting.NumericSortingType.Ascending))
							{
								actualValue = int.MaxValue;
							}
							else if (order.Equals(Prism.Runtime.Common.Sorting.NumericSortingType.Descending))
							{
								actualValue = int.MinValue;
							}
						}
						else if (sortingValueRange != null && string.IsNullOrEmpty(sortingValueRange.Value))
						{
							if (order.Equals(Prism.Runtime.Common.Sorting.NumericSortingType.Ascending))
							{
								actualValue = int.MaxValue;
							}
							else if (order.Equals(Prism.Runtime.Common.Sorting.NumericSortingType.Descending))
							{
								actualValue = int.MinValue;
							}
						}
						else
						{
							actualValue = recordValue;
						}
					}

					// Reset so the next row's scan starts from the first sortingTuple entry.
					tupleSortIndex = 0;

					// Every row is stored with its value. When d's member changes by reference, a
					// new group list starts.
					object[] singleRowTupleKeyValue = new object[2];
					singleRowTupleKeyValue[0] = firstTuple;
					singleRowTupleKeyValue[1] = this.matrixSortInfo.Values[recordCounter];
					if (singleListOfTuples == null)
					{
						singleListOfTuples = new System.Collections.Generic.List<object[]>();
					}
					if (firstMemberOfId != currentMemberOfId)
					{
						firstMemberOfId = currentMemberOfId;
						singleListOfTuples = new System.Collections.Generic.List<object[]>();
					}
					singleListOfTuples.Add(singleRowTupleKeyValue);

					if (!uniqueCheckList.ContainsKey(((Prism.Libraries.QuestionComposition.Data.IMetadataElement)(firstMemberOfId)).UniqueName))
					{
						keysList.Add(singleListOfTuples);
						uniqueCheckList.Add(((Prism.Libraries.QuestionComposition.Data.IMetadataElement)(firstMemberOfId)).UniqueName, firstMemberOfId);
						// Default keys until a matching row is found: ascending gives int.MinValue
						// and descending int.MaxValue for ordinary members and aggregations. Empty
						// members get the opposite extreme in both directions. Any other order
						// value leaves 0.
						double tempNumberToSortWith = 0.0;
						if (firstMemberOfId is Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember 
								&& (firstMemberOfId as Prism.Libraries.QuestionComposition.Data.Calculations.CalculatedMember).IsAggregation)
						{
							if (order.Equals(Prism.Runtime.Common.Sorting.NumericSortingType.Ascending))
								tempNumberToSortWith = int.MinValue;
							else if (order.Equals(Prism.Runtime.Common.Sorting.NumericSortingType.Descending))
								tempNumberToSortWith = int.MaxValue;
						}
						else if (firstMemberOfId is Prism.Libraries.QuestionComposition.Data.EmptyMember)
						{
							if (order.Equals(Prism.Runtime.Common.Sorting.NumericSortingType.Ascending))
								tempNumberToSortWith = int.MaxValue;
							else if (order.Equals(Prism.Runtime.Common.Sorting.NumericSortingType.Descending))
								tempNumberToSortWith = int.MinValue;
						}
						else
						{
							if (order.Equals(Prism.Runtime.Common.Sorting.NumericSortingType.Ascending))
								tempNumberToSortWith = int.MinValue;
							else if (order.Equals(Prism.Runtime.Common.Sorting.NumericSortingType.Descending))
								tempNumberToSortWith = int.MaxValue;
						}

						valueList.Add(tempNumberToSortWith);
					}

					// The matching row's value replaces the most recently added key in valueList.
					if (isSortingValueFound)
					{
						valueList[valueList.Count-1] = actualValue;
					}

					recordCounter++;
				}
			}
		}

		/// <summary>
		/// Applies every sort request in SortInfoCollection and then removes the requests that
		/// could not apply. Textual requests whose dimension is not in DimensionsTable are marked
		/// for removal. The rest are keyed by dimension, so two textual requests for one dimension
		/// make Dictionary.Add throw. With several numeric requests, the last one is kept for the
		/// first numeric pass.
		/// </summary>
		public void SortAll()
		{
			GenericSortingInformation sortInfo = null;
			System.Collections.ArrayList removableElementIndexes = new System.Collections.ArrayList();
			bool autoSortForInnerMeasures = this.autoSortInnerMeasures;
			bool autoSortForTime = this.autoSortTime;
			System.Collections.Generic.Dictionary<string, Prism.Libraries.QuestionComposition.Data.IDimension> allTextDeclaredSortDimensions
				= new System.Collections.Generic.Dictionary<string, Prism.Libraries.QuestionComposition.Data.IDimension>(this.matrixSortInfo.SortInfoCollection.Count);
			System.Collections.Generic.Dictionary<string, GenericSortingInformation> sortInfoTableKeyedBySortingDimension = new System.Collections.Generic.Dictionary<string, GenericSortingInformation>();
			GenericSortingInformation numericTypedSortingInfo = null;
			GenericSortingInformation tempSortingInfo = null;
			for (int index = 0; index < this.matrixSortInfo.SortInfoCollection.Count; index++)
			{
				tempSortingInfo = this.matrixSortInfo.SortInfoCollection[index];
				if (tempSortingInfo.IsTextualSort)
				{
					if (!this.matrixSortInfo.DimensionsTable.ContainsKey(tempSortingInfo.DimensionForTextualSort.UniqueName))
					{
						removableElementIndexes.Add(index);
					}
					else
					{
						allTextDeclaredSortDimensions.Add(tempSortingInfo.DimensionForTextualSort.UniqueName, tempSortingInfo.DimensionForTextualSort);
						sortInfoTableKeyedBySortingDimension.Add(tempSortingInfo.DimensionForTextualSort.UniqueName, tempSortingInfo);
					}
				}
				else if (tempSortingInfo.IsNumericSort)
				{
					numericTypedSortingInfo = tempSortingInfo;
				}
			}

			DimensionRange dimensionRangeInfo = null;
			GenericSortingInformation textualSortInfo = null;
			bool sortThisDimension = false;
			bool applyTimeSorting = false;
			Prism.Libraries.QuestionComposition.Data.IDimension tempDimension = null;
			// Walks the matrix dimensions in order and applies declared text sorts; Natural ones
			// are applied only to vertical dimensions.
			for (int dimensionRangeIndex = 0; dimensionRangeIndex < this.matrixSortInfo.Dimensions.Count; dimensionRangeIndex++)
			{
				tempDimension = this.matrixSortInfo.Dimensions[dimensionRangeIndex];

				if (allTextDeclaredSortDimensions.ContainsKey(tempDimension.UniqueName))
				{
					textualSortInfo = sortInfoTableKeyedBySortingDimension[tempDimension.UniqueName];
					if (textualSortInfo.IsTextualSort)
					{
						if (textualSortInfo.Type.Equals(Prism.Runtime.Common.Sorting.SortingType.AscendingByCaption))
						{
							this.TextSort(tempDimension, Prism.Runtime.Common.Sorting.TextualSortingType.CaptionAscending);
						}
						else if (textualSortInfo.Type.Equals(Prism.Runtime.Common.Sorting.SortingType.DescendingByCaption))
						{
							this.TextSort(tempDimension, Prism.Runtime.Common.Sorting.TextualSortingType.CaptionDescending);
						}
						else if (textualSortInfo.Type.Equals(Prism.Runtime.Common.Sorting.SortingType.Natural) && this.matrixSortInfo.VerticalDimensions.Contains(tempDimension))
						{
							this.TextSort(tempDimension, Prism.Runtime.Common.Sorting.TextualSortingType.Nosort);
						}
					}
				}
				else
				{
					// Undeclared dimensions get an automatic natural sort when autoSortTime is set
					// and the dimension is a time dimension with date members. applyTimeSorting
					// then stays set, so each later undeclared dimension is also naturally sorted.
					// Example: with Dimensions [Region, Date, Product] and none declared, Region
					// is left alone while Date and Product are sorted.
					sortThisDimension = false;
					if (autoSortForTime && tempDimension is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension && (tempDimension as Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension).HasDateTimeMembers)
					{
						sortThisDimension = true;
						applyTimeSorting = true;
					}
					else if (applyTimeSorting)
					{
						sortThisDimension = true;
					}
					else if (dimensionRangeInfo != null && dimensionRangeInfo.Direction == LayoutDirection.horizontal)
					{
						sortThisDimension = true;
					}

					if (sortThisDimension)
					{
						this.TextSort(tempDimension, Prism.Runtime.Common.Sorting.TextualSortingType.Nosort);
					}
				}
			}

			// The kept numeric request sorts the last vertical dimension. This happens only when
			// horizontal dimensions exist and the values tuple has one entry per horizontal
			// dimension; other sort types change nothing.
			if (numericTypedSortingInfo != null && this.matrixSortInfo.VerticalDimensions.Count > 0)
			{
				Prism.Libraries.QuestionComposition.Data.IDimension numericTypedSortDimension = this.matrixSortInfo.VerticalDimensions[this.matrixSortInfo.VerticalDimensions.Count - 1];
				if (numericTypedSortDimension != null && this.matrixSortInfo.HorizontalDimensions.Count > 0)
				{
					if (numericTypedSortingInfo.ValuesTuple != null && numericTypedSortingInfo.ValuesTuple.Length == this.matrixSortInfo.HorizontalDimensions.Count)
					{
						if (numericTypedSortingInfo.Type.Equals(Prism.Runtime.Common.Sorting.SortingType.LowToHigh))
						{
							this.NumericSort(numericTypedSortDimension, numericTypedSortingInfo.ValuesTuple, Prism.Runtime.Common.Sorting.NumericSortingType.Ascending);
						}
						else if (numericTypedSortingInfo.Type.Equals(Prism.Runtime.Common.Sorting.SortingType.HighToLow))
						{
							this.NumericSort(numericTypedSortDimension, numericTypedSortingInfo.ValuesTuple, Prism.Runtime.Common.Sorting.NumericSortingType.Descending);
						}
					}
				}
			}

			// Second pass over the requests in collection order: numeric and textual requests are
			// applied again, and the ones that cannot apply are marked for removal.
			for (int index2 = 0; index2 < this.matrixSortInfo.SortInfoCollection.Count; index2++)
			{
				sortInfo = this.matrixSortInfo.SortInfoCollection[index2];
				// This indexes Dimensions by the position in SortInfoCollection. Positions past
				// the last dimension give null.
				tempDimension = index2 < this.matrixSortInfo.Dimensions.Count ? this.matrixSortInfo.Dimensions[index2] : null;

				if (sortInfo.DimensionForTextualSort == null && sortInfo.IsNumericSort)
				{
					autoSortForInnerMeasures = false;
				}

				if (!autoSortForInnerMeasures)
				{
					if (this.matrixSortInfo.VerticalDimensions.Count > 0 &&
						this.matrixSortInfo.VerticalDimensions[this.matrixSortInfo.VerticalDimensions.Count - 1] is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension)
					{
						autoSortForTime = false;
					}
				}

				if (sortInfo.DimensionForTextualSort == null && sortInfo.DimensionForTextualSort is Prism.Libraries.QuestionComposition.Data.Time.ITimeDimension)
				{
					autoSortForTime = false;
				}


				bool doneWithSorting = false;
				if (sortInfo.IsNumericSort)
				{
					Prism.Libraries.QuestionComposition.Data.IDimension numericSortDimension = null;
					if (this.matrixSortInfo.VerticalDimensions.Count > 0)
					{
						numericSortDimension = this.matrixSortInfo.VerticalDimensions[this.matrixSortInfo.VerticalDimensions.Count - 1];
					}

					// A numeric request is marked for removal when there is no vertical dimension,
					// or when horizontal dimensions exist but its values tuple is missing or has
					// the wrong length. With no horizontal dimensions it is kept without sorting.
					if (numericSortDimension == null)
					{
						doneWithSorting = true;
					}
					else if (this.matrixSortInfo.HorizontalDimensions.Count > 0)
					{

						if (sortInfo.ValuesTuple != null && sortInfo.ValuesTuple.Length == this.matrixSortInfo.HorizontalDimensions.Count)
						{
							bool valueTupleMatchFound = false;
							// The request is applied only if the parent dimension of the tuple's
							// first entry, read as IMemberExpression, matches a horizontal
							// dimension by UniqueName.
							string methodName = ((sortInfo.ValuesTuple[0] as Prism.Libraries.QuestionComposition.Data.Calculations.IMemberExpression)).ParentDimension.UniqueName;
							for (int v = 0; v < this.matrixSortInfo.HorizontalDimensions.Count; v++)
							{
								object similarDim = this.matrixSortInfo.HorizontalDimensions[v];
								if (methodName == ((Prism.Libraries.QuestionComposition.Data.IMetadataElement)(similarDim)).UniqueName)
								{
									valueTupleMatchFound = true;
								}
							}
							if (valueTupleMatchFound)
							{
								if (sortInfo.Type.Equals(Prism.Runtime.Common.Sorting.SortingType.LowToHigh))
								{
									this.NumericSort(numericSortDimension, sortInfo.ValuesTuple, Prism.Runtime.Common.Sorting.NumericSortingType.Ascending);
								}
								else if (sortInfo.Type.Equals(Prism.Runtime.Common.Sorting.SortingType.HighToLow))
								{
									this.NumericSort(numericSortDimension, sortInfo.ValuesTuple, Prism.Runtime.Common.Sorting.NumericSortingType.Descending);
								}
							}
						}
						else
						{
							doneWithSorting = true;
						}
					}

					if (doneWithSorting)
					{
						removableElementIndexes.Add(index2);
					}
				}
				else if (sortInfo.IsTextualSort)
				{
					// A missing key gives null, like a stored null entry. An entry already marked
					// in the first pass is not marked again.
					Prism.Libraries.QuestionComposition.Data.IDimension textualSortDimension = this.matrixSortInfo.DimensionsTable.ContainsKey(sortInfo.DimensionForTextualSort.UniqueName) ? this.matrixSortInfo.DimensionsTable[sortInfo.DimensionForTextualSort.UniqueName] : null;
					if (textualSortDimension == null)
					{
						if (!removableElementIndexes.Contains(index2))
							removableElementIndexes.Add(index2);
						continue;
					}

					// The request is applied to the dimension found in DimensionsTable; Natural
					// order is applied only when the request's own direction is not horizontal.
					if (sortInfo.Type.Equals(Prism.Runtime.Common.Sorting.SortingType.AscendingByCaption))
					{
						this.TextSort(textualSortDimension, Prism.Runtime.Common.Sorting.TextualSortingType.CaptionAscending);
					}
					else if (sortInfo.Type.Equals(Prism.Runtime.Common.Sorting.SortingType.DescendingByCaption))
					{
						this.TextSort(textualSortDimension, Prism.Runtime.Common.Sorting.TextualSortingType.CaptionDescending);
					}
					else if (sortInfo.Type.Equals(Prism.Runtime.Common.Sorting.SortingType.Natural) && sortInfo.Direction != LayoutDirection.horizontal)
					{
						this.TextSort(textualSortDimension, Prism.Runtime.Common.Sorting.TextualSortingType.Nosort);
					}
				}
			}

			// Removing from the highest index down keeps the earlier indexes valid. Each index is
			// recorded at most once, and the two passes are sorted together first.
			removableElementIndexes.Sort();
			for (int k = removableElementIndexes.Count - 1; k >= 0; k--)
			{
				this.matrixSortInfo.SortInfoCollection.RemoveAt((int)removableElementIndexes[k]);
			}
		}

		/// <summary>
		/// Public entry for numeric sorting. It forwards to VerticalNumericSort, so only a vertical
		/// dimension d changes the row order.
		/// </summary>
		public void NumericSort(Prism.Libraries.QuestionComposition.Data.IDimension d, Prism.Libraries.QuestionComposition.Data.IMember[] tuple, Prism.Runtime.Common.Sorting.NumericSortingType order)
		{
			this.VerticalNumericSort(d, tuple, order);
		}

		/// <summary>
		/// Compares two member tuples position by position through their IDictionaryElement keys,
		/// which decides whether rows share a segment prefix. Null arrays, different lengths or any
		/// null member give false, so a row with a null prefix member never joins the previous
		/// segment. Every member must implement IDictionaryElement, because the result of the as
		/// cast is dereferenced directly.
		/// </summary>
		public static bool IsEqual(Prism.Libraries.QuestionComposition.Data.IMember[] array1, Prism.Libraries.QuestionComposition.Data.IMember[] array2)
		{
			if (array1 == null || array2 == null)
				return false;

			if (array1.Length != array2.Length)
				return false;

			for (int index = 0; index < array1.Length; index++)
			{
				if (array1[index] == null || array2[index] == null)
					return false;

				if ((array1[index] as Prism.Runtime.Common.Collections.IDictionaryElement).Key != (array2[index] as Prism.Runtime.Common.Collections.IDictionaryElement).Key)
					return false;
			}
			return true;
		}

		#endregion

	}
}
