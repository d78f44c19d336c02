/*
 * Enumerates every combination of one range per dimension, like an odometer: the last dimension
 * changes fastest and the first changes slowest. Each dimension gets a queue of the member ranges
 * under its top slicer range, followed by its footer ranges. For dimension i, bucketCount[i] is
 * how many consecutive records keep the same range, and currentBucketCount counts down to the next
 * advance. MoveNext builds a fresh record array each call and increments currentIndex, which also
 * indexes matrix.Values. Reset rewinds every enumerator. Close releases the queues and the matrix,
 * so the iterator cannot be used afterwards.
 */
using System;
using System.Collections.Generic;
using System.Collections;

namespace LanveRel.GridServices
{
	public class MatrixIterator :IMatrixIterator
	{
		#region MatrixIterator
		protected DimensionRangeCollection availableDimensionRanges;
		protected bool isClosed;
		protected ReportMatrix matrix;
		protected MemberRange[] currentRecord;
		protected IEnumerator[] dimensionEnumList;
		protected Queue[] dimensionQueues;
		/// <summary>
		/// Maps a dimension unique name to its position; assigned through the indexer, so a
		/// repeated name keeps the last position.
		/// </summary>
		protected Hashtable dimensionsIndex;
		protected int[] bucketCount;
		protected int[] originalBucketCount;
		protected int[] currentBucketCount;
		protected int currentIndex = -1;

		protected bool finished;
		protected bool currentRecordHasHiddenRowMembers;
		protected bool currentRecordHasHiddenColMembers;

		public MatrixIterator(DimensionRangeCollection dimensionRanges)
		{
		}

		public MatrixIterator(ReportMatrix matrix)
		{
			this.matrix = matrix;
			this.availableDimensionRanges = new DimensionRangeCollection(matrix.DimensionRanges.Count);
			this.dimensionsIndex = new System.Collections.Hashtable(matrix.DimensionRanges.Count);
			this.dimensionEnumList = new System.Collections.IEnumerator[matrix.DimensionRanges.Count];
			this.dimensionQueues = new Queue[matrix.DimensionRanges.Count];
			this.bucketCount = new int[matrix.DimensionRanges.Count];
			this.originalBucketCount = new int[matrix.DimensionRanges.Count];
			this.currentBucketCount = new int[matrix.DimensionRanges.Count];

			int len = matrix.DimensionRanges.Count-1;
			for (int i = 0; i < matrix.DimensionRanges.Count; i++)
			{
				this.availableDimensionRanges.Add(matrix.DimensionRanges[i] as DimensionRange);
				this.dimensionQueues[i] = this.CreateIterationQueue(matrix.DimensionRanges[i] as DimensionRange, i);
				this.dimensionEnumList[i] = this.dimensionQueues[i].GetEnumerator();
				this.dimensionsIndex[(matrix.DimensionRanges[i] as DimensionRange).Dimensionality.UniqueName] = i;
			}
			// This must run after the first loop, because it reads originalBucketCount, which
			// CreateIterationQueue fills. Example with queue lengths 2 and 3: bucketCount becomes
			// [3, 1].
			for (int i = matrix.DimensionRanges.Count - 1; i >= 0; i--)
			{
				if (i == len)
				{
					this.bucketCount[i] = 1;
				}
				else
				{
					this.bucketCount[i] = this.bucketCount[i + 1] * this.originalBucketCount[i + 1];
				}
				this.currentBucketCount[i] = this.bucketCount[i];
			}
		}

		/// <summary>
		/// When the first slicer range belongs to a CustomSlicerRange, or is one itself, iteration
		/// uses that custom range's TopSlicerRange instead. A null slicer range gives an empty
		/// queue and an original count of 0.
		/// </summary>
		protected Queue CreateIterationQueue(DimensionRange dRange, int dIndex)
		{

			Queue queue = new Queue();
			SlicerRange sRange = dRange.SlicerRanges[0] as SlicerRange;
			if (sRange != null)
			{
				if (sRange.ParentSlicerRange is CustomSlicerRange)
				{
					sRange = (sRange.ParentSlicerRange as CustomSlicerRange).TopSlicerRange;
				}
				else
				{
					if (sRange is CustomSlicerRange)
					{
						sRange = (sRange as CustomSlicerRange).TopSlicerRange;
					}
				}
				for (int i = 0; i < sRange.Children.Count; i++)
				{
					DFS(sRange.Children[i] as MemberRange, queue);
				}
				for (int i = 0; i < sRange.FooterRanges.Count; i++)
				{
					queue.Enqueue(sRange.FooterRanges[i]);
				}
			}
			this.originalBucketCount[dIndex] = queue.Count;
			queue.TrimToSize();
			return queue;
		}

		/// <summary>
		/// Enqueues only the given range; its children are not walked.
		/// </summary>
		protected void DFS(MemberRange mRange, Queue queue)
		{
			queue.Enqueue(mRange);
		}

		#endregion

		#region Properties

		public bool CurrentRecordHasHiddenRowMembers
		{
			get
			{
				return this.currentRecordHasHiddenRowMembers;
			}
		}

		public bool CurrentRecordHasHiddenColMembers
		{
			get
			{
				return currentRecordHasHiddenColMembers; 
			}
		}

		public int CurrentIndex
		{
			get
			{
				return this.currentIndex;
			}
		}

		public MemberRange[] CurrentRecord
		{
			get
			{
				return this.currentRecord;
			}
		}

		public ValueRange CurrentValue
		{
			get
			{
				if (matrix.Values.Length == 0)
					return null;
				else
					return matrix.Values[currentIndex];
			}
		}

		/// <summary>
		/// This is the product of the queue lengths, which is the number of combinations walked.
		/// </summary>
		public int Count
		{
			// Example: queue lengths 2 and 3 give 6. If any queue is empty, the result is 0.
			get
			{
				int aCount = 1;
				foreach (Queue q in this.dimensionQueues)
				{
					aCount *= q.Count;
				}
				return aCount;
			}
		}

		public int CountValues
		{
			get
			{

				return matrix.Values.Length;
			}
		}
		public bool IsClosed
		{
			get
			{
				return this.isClosed;
			}
		}

		public void RemoveCurrentValueOld()
		{
		}

		#endregion

		#region Methods

		/// <summary>
		/// Trace with lengths 2 and 3 and buckets [3, 1]: the first call advances both enumerators
		/// onto a0 and b0. The records then come out as (a0,b0), (a0,b1), (a0,b2), (a1,b0),
		/// (a1,b1), (a1,b2). On the sixth call, dimension 0 runs out, rewinds and sets finished, so
		/// the seventh call returns false.
		/// </summary>
		public bool MoveNext()
		{
			this.currentRecordHasHiddenRowMembers = false;
			// A new array is allocated even when finished, so arrays handed out earlier keep their
			// contents.
			currentRecord = new MemberRange[this.dimensionEnumList.Length];
			if (this.finished)
			{
				return false;
			}
			for (int i = 0; i < this.dimensionEnumList.Length; i++)
			{
				if (this.currentIndex == -1)
				{
					this.dimensionEnumList[i].MoveNext();
				}
				currentRecord[i] = this.dimensionEnumList[i].Current as MemberRange;
				// A hidden range in any dimension, whatever its direction, sets the row flag.
				if (!currentRecord[i].Visible)
					currentRecordHasHiddenRowMembers = true;

				this.currentBucketCount[i]--;
				if (this.currentBucketCount[i] == 0)
				{
					// When a dimension wraps, it rewinds to its first range, and the wrap of
					// dimension 0 marks the end of all combinations.
					if (!this.dimensionEnumList[i].MoveNext())
					{
						this.dimensionEnumList[i].Reset();
						this.dimensionEnumList[i].MoveNext();
						this.originalBucketCount[i]--;
						if (i == 0)
						{
							this.finished = true;
						}
					}
					this.currentBucketCount[i] = this.bucketCount[i];
				}
			}
			this.currentIndex++;
			return true;
		}

		/// <summary>
		/// Returns to the state after construction: with currentIndex back at -1, the next MoveNext
		/// first moves every enumerator onto its first item.
		/// </summary>
		public void Reset()
		{
			for (int i = 0; i < this.dimensionEnumList.Length; i++)
			{
				this.originalBucketCount[i] = this.dimensionQueues[i].Count;
				this.dimensionEnumList[i].Reset();
				this.currentBucketCount[i] = this.bucketCount[i];
			}
			this.currentIndex = -1;
			this.finished = false;
		}

		public void Close()
		{
			this.isClosed = true;
			for (int i = 0; i < this.dimensionQueues.Length; i++)
			{
				this.currentRecord[i] = null;
				this.dimensionEnumList[i] = null;
				this.dimensionQueues[i].Clear();
				this.dimensionQueues[i] = null;
			}
			matrix = null;
		}

		/// <summary>
		/// Unique names are concatenated with no separator.
		/// </summary>
		public string CurrentRecordUniqueNameString()
		{
			System.Text.StringBuilder ids = new System.Text.StringBuilder();
			for (int i = 0; i < this.currentRecord.Length; i++)
			{
				ids.Append(this.currentRecord[i].Member.UniqueName);
			}
			return ids.ToString();
		}

		public string CurrentRecordCaptionString()
		{
			System.Text.StringBuilder caption = new System.Text.StringBuilder();
			for (int i = 0; i < this.currentRecord.Length; i++)
			{
				caption.Append(this.currentRecord[i].Member.Caption);
			}
			return caption.ToString();
		}
		public MemberRange CurrentMemberRangeByDimensionality(string dimensionUniqueName)
		{
			return this.currentRecord[(int)this.dimensionsIndex[dimensionUniqueName]];
		}
		#endregion
	}
}
