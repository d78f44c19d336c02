/*
 * Holds FormulaStringRegions in ascending offset order and finds them by binary search. It can
 * search by their current offsets, which follow each region's collapsed or expanded Text, or by
 * their expanded offsets, which collapsing does not change. The private recursive searches treat
 * the upper bound as exclusive and halve the range at its median until a region covers the offset
 * or the range can shrink no further. Mutation is internal, and callers must keep the regions
 * sorted and non-overlapping for the searches to work. Text can be rebuilt from the regions, and
 * CollapseAll gathers the edits made by collapsing every collapsible region.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Collections;
using Prism.Runtime.Common.Collections;
using CollectionBase = Prism.Runtime.Common.Collections.CollectionBase;

namespace Prism.Libraries.QuestionComposition.Parsing.Calculations
{
    /// <summary>
    /// Represents a sorted collection of FormulaStringRegions.
    /// </summary>
    public class FormulaStringRegionCollection : CollectionBase
    {
        #region Constructors

        /// <summary>
        /// Internal, so only code in this assembly creates collections; the base list field starts
        /// as an empty ArrayList that the base methods operate on.
        /// </summary>
        internal FormulaStringRegionCollection()
        {
            this.list = new ArrayList();
        }

        #endregion

        #region Internal Methods

        /// <summary>
        /// Binary search over [lowerBound, upperBound) by current offsets, where a region covers
        /// StartOffset through EndOffset inclusive. Example with regions 0-2, 3-5, 6-8, 9-11 and
        /// offset 10: bounds 0,4 give median 2, which ends at 8, so the search moves to 2,4, whose
        /// median 3 covers 10 and is returned. For offset 12 the search ends at bounds 3,4 with
        /// median 3 equal to lowerBound, so null is returned.
        /// </summary>
        private FormulaStringRegion FindRegionByOffset(int offset, int lowerBound, int upperBound)
        {
            int medianIndex = (lowerBound + upperBound) / 2;

            // Only true when the collection is empty, since every later range keeps its lower
            // bound below Count.
            if (medianIndex >= Count)
                return null;
            else if ((this[medianIndex].StartOffset <= offset) && (this[medianIndex].EndOffset >= offset))
                return this[medianIndex];
            else if (this[medianIndex].StartOffset > offset)
            {
                // A median equal to the exclusive upper bound means the range is empty, which ends
                // the search for an offset before the first region.
                if (medianIndex == upperBound)
                    return null;
                else
                    return FindRegionByOffset(offset, lowerBound, medianIndex);
            }
            else
            {
                // A median equal to lowerBound means only that region was left and it does not
                // cover the offset, as for an offset past the last region.
                if (medianIndex == lowerBound)
                    return null;
                else
                    return FindRegionByOffset(offset, medianIndex, upperBound);
            }
        }

        /// <summary>
        /// Same search as the region lookup above, but it returns the index, or -1 where that one
        /// returns null.
        /// </summary>
        private int FindIndexByOffset(int offset, int lowerBound, int upperBound)
        {
            int medianIndex = (lowerBound + upperBound) / 2;

            if (medianIndex >= Count)
                return -1;
            else if ((this[medianIndex].StartOffset <= offset) && (this[medianIndex].EndOffset >= offset))
                return medianIndex;
            else if (this[medianIndex].StartOffset > offset)
            {
                if (medianIndex == upperBound)
                    return -1;
                else
                    return FindIndexByOffset(offset, lowerBound, medianIndex);
            }
            else
            {
                if (medianIndex == lowerBound)
                    return -1;
                else
                    return FindIndexByOffset(offset, medianIndex, upperBound);
            }
        }

        /// <summary>
        /// Same search keyed on ExpandedStartOffset and ExpandedEndOffset, both inclusive, so it
        /// finds a region by its position in the fully expanded text whatever the collapse state.
        /// </summary>
        private FormulaStringRegion FindRegionByExpandedOffset(int offset, int lowerBound, int upperBound)
        {
            int medianIndex = (lowerBound + upperBound) / 2;

            if (medianIndex >= Count)
                return null;
            else if ((this[medianIndex].ExpandedStartOffset <= offset) &&
                (this[medianIndex].ExpandedEndOffset >= offset))
                return this[medianIndex];
            else if (this[medianIndex].ExpandedStartOffset > offset)
            {
                if (medianIndex == upperBound)
                    return null;
                else
                    return FindRegionByExpandedOffset(offset, lowerBound, medianIndex);
            }
            else
            {
                if (medianIndex == lowerBound)
                    return null;
                else
                    return FindRegionByExpandedOffset(offset, medianIndex, upperBound);
            }
        }

        private int FindIndexByExpandedOffset(int offset, int lowerBound, int upperBound)
        {
            int medianIndex = (lowerBound + upperBound) / 2;

            if (medianIndex >= Count)
                return -1;
            else if ((this[medianIndex].ExpandedStartOffset <= offset) &&
                (this[medianIndex].ExpandedEndOffset >= offset))
                return medianIndex;
            else if (this[medianIndex].ExpandedStartOffset > offset)
            {
                if (medianIndex == upperBound)
                    return -1;
                else
                    return FindIndexByExpandedOffset(offset, lowerBound, medianIndex);
            }
            else
            {
                if (medianIndex == lowerBound)
                    return -1;
                else
                    return FindIndexByExpandedOffset(offset, medianIndex, upperBound);
            }
        }

        /// <summary>
        /// Appends without sorting, so callers must add regions in ascending offset order or the
        /// binary searches can miss them.
        /// </summary>
        internal void Add(FormulaStringRegion region)
        {
            this.BAdd(region);
        }

        internal void Clear()
        {
            this.BClear();
        }

        internal void RemoveAt(int index)
        {
            this.BRemoveAt(index);
        }

        internal void Remove(FormulaStringRegion region)
        {
            this.BRemove(region);
        }

        internal void RemoveRange(int index, int count)
        {
            this.BRemoveRange(index, count);
        }

        /// <summary>
        /// Inserts at the given index without checking order; the caller must pick an index that
        /// keeps offsets ascending.
        /// </summary>
        internal void Insert(int index, FormulaStringRegion region)
        {
            this.BInsert(index, region);
        }

        /// <summary>
        /// Inserts the other collection's underlying list, so its regions keep their own order at
        /// this index.
        /// </summary>
        internal void InsertRange(int index, FormulaStringRegionCollection regions)
        {
            this.BInsertRange(index, regions.list);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Collapse throws for a region that is not collapsible, hence the check, and an already
        /// collapsed region gives no edits. Each region that does collapse adds a removal of its
        /// expanded length and an insertion of its collapsed text, both at its StartOffset,
        /// appended in index order.
        /// </summary>
        public FormulaStringModificationCollection CollapseAll()
        {
            FormulaStringModificationCollection result = new FormulaStringModificationCollection();

            for (int i = 0; i < this.Count; i++)
            {
                if (this[i].IsCollapsible)
                    result.InsertRange(result.Count, this[i].Collapse());
            }

            return result;
        }

        /// <summary>
        /// Uses the base membership test rather than the offset search that IndexOf relies on.
        /// </summary>
        public bool Contains(FormulaStringRegion region)
        {
            return this.BContains(region);
        }

        public int IndexOf(FormulaStringRegion region)
        {
            // Searches by the region's StartOffset, and the element found must be the same object.
            // A different region covering that offset gives -1, and so does a region with empty
            // Text, whose EndOffset falls below its StartOffset.
            int index = this.FindIndexByOffset(region.StartOffset, 0, this.Count);

            if (index == -1)
                return -1;
            else
            {
                if (object.ReferenceEquals(this[index], region))
                    return index;
                else
                    return -1;
            }
        }

        public FormulaStringRegion FindRegionByOffset(int offset)
        {
            return this.FindRegionByOffset(offset, 0, Count);
        }

        public int FindIndexByOffset(int offset)
        {
            return this.FindIndexByOffset(offset, 0, Count);
        }

        public FormulaStringRegion FindRegionByExpandedOffset(int offset)
        {
            return this.FindRegionByExpandedOffset(offset, 0, Count);
        }

        public int FindIndexByExpandedOffset(int offset)
        {
            return this.FindIndexByExpandedOffset(offset, 0, Count);
        }

        public FormulaStringRegionCollection GetRange(int index, int count)
        {
            FormulaStringRegionCollection regions = new FormulaStringRegionCollection();
            this.BGetRange(index, count, regions);
            return regions;
        }

        /// <summary>
        /// Both offsets must fall inside regions, and the result runs from the start region through
        /// the end region inclusive. Example: with regions 0-2, 3-5 and 6-8, offsets 4 and 7 find
        /// indexes 1 and 2 and return GetRange(1, 2). A missing offset, or an end region before the
        /// start region, throws ArgumentException.
        /// </summary>
        public FormulaStringRegionCollection GetRangeByOffsets(int startOffset, int endOffset)
        {
            int startIndex = FindIndexByOffset(startOffset);
            int endIndex = FindIndexByOffset(endOffset);

            if (startIndex == -1)
                throw new ArgumentException("Cannot find FormulaStringRegion at specified offset '" +
                    startOffset.ToString() + "'.");

            if (endIndex == -1)
                throw new ArgumentException("Cannot find FormulaStringRegion at specified offset '" +
                    endOffset.ToString() + "'.");

            if (endIndex < startIndex)
                throw new ArgumentException("Start offset must be less than or equal to the end offset.");

            return GetRange(startIndex, (endIndex - startIndex) + 1);
        }

        /// <summary>
        /// Same as GetRangeByOffsets, but on expanded offsets.
        /// </summary>
        public FormulaStringRegionCollection GetRangeByExpandedOffsets(int expandedStartOffset, int expandedEndOffset)
        {
            int startIndex = FindIndexByExpandedOffset(expandedStartOffset);
            int endIndex = FindIndexByExpandedOffset(expandedEndOffset);

            if (startIndex == -1)
                throw new ArgumentException("Cannot find FormulaStringRegion at specified offset '" +
                    expandedStartOffset.ToString() + "'.");

            if (endIndex == -1)
                throw new ArgumentException("Cannot find FormulaStringRegion at specified offset '" +
                    expandedEndOffset.ToString() + "'.");

            if (endIndex < startIndex)
                throw new ArgumentException("Start offset must be less than or equal to the end offset.");

            return GetRange(startIndex, (endIndex - startIndex) + 1);
        }

        /// <summary>
        /// Joins each region's current Text, so collapsed regions appear in collapsed form.
        /// </summary>
        public string GetText()
        {
            StringBuilder buffer = new StringBuilder();

            for (int i = 0; i < this.Count; i++)
            {
                buffer.Append(this[i].Text);
            }

            return buffer.ToString();
        }

        /// <summary>
        /// Joins every region's ExpandedText, giving the full text whatever the collapse state.
        /// </summary>
        public string GetExpandedText()
        {
            StringBuilder buffer = new StringBuilder();

            for (int i = 0; i < this.Count; i++)
            {
                buffer.Append(this[i].ExpandedText);
            }

            return buffer.ToString();
        }

        #endregion

        #region Properties

        public FormulaStringRegion this[int index]
        {
            get
            {
                // The as cast yields null for an element that is not a FormulaStringRegion.
                return this.BGetElementAt(index) as FormulaStringRegion;
            }
        }

        #endregion
    }
}
