namespace LanveRel.GridServices
{
	/// <summary>
	/// Iterator to provide ordering when dealing with query result ranges</summary>
	public class DimensionRangesIterator
	{
		/// <summary>
		/// Stores all available dimension ranges (filled only in the case that this class is being used for all dimension ranges not just query result ranges).		/// </summary>
		protected LanveRel.GridServices.DimensionRangeCollection availableDimensionRanges;
		/// <summary>
		/// Boolean value indicating whether this iterator has been closed</summary>
		protected bool isClosed;
		/// <summary>
		/// Stores the member ranges of the current record</summary>
		protected MemberRange[] currentRecord;
		/// <summary>
		/// Stores current index over all records</summary>
		protected int currentIndex = -1;
		protected System.Collections.IEnumerator[] dimensionEnumList;
		protected System.Collections.Queue[] dimensionQueues;
		protected System.Collections.Hashtable dimensionsIndex;
		protected int[] bucketCount;
		protected int[] originalBucketCount;
		protected int[] currentBucketCount;
		protected bool finished;
		/// <summary>
		/// Used to determine which cell ranges are real and which ones need to be blank. 		/// </summary>
		protected System.Collections.Hashtable values;
		protected string currentRecordString = "";
		/// <summary>
		/// Constructs query result range iterator</summary>
		/// <param name="collection">A list of dimension ranges</param>
		public DimensionRangesIterator(LanveRel.GridServices.MatrixRangeCollection collection)
		{
			LanveRel.GridServices.DimensionRangeCollection dimRanges = new LanveRel.GridServices.DimensionRangeCollection(collection.Count);
			for (int i = 0; i < collection.Count; i++)
			{
				dimRanges.Add(collection[i] as LanveRel.GridServices.DimensionRange);
			}
			this.dimensionsIndex = new System.Collections.Hashtable(dimRanges.Count);
			this.dimensionEnumList = new System.Collections.IEnumerator[dimRanges.Count];
			this.dimensionQueues = new System.Collections.Queue[dimRanges.Count];
			this.bucketCount = new int[dimRanges.Count];
			this.originalBucketCount = new int[dimRanges.Count];
			this.currentBucketCount = new int[dimRanges.Count];
			for (int i = 0; i < dimRanges.Count; i++)
			{
				this.dimensionQueues[i] = CreateIterationQueue(dimRanges[i], i);
				this.dimensionEnumList[i] = this.dimensionQueues[i].GetEnumerator();
				this.dimensionsIndex[dimRanges[i].Dimensionality.UniqueName] = i;
			}
			// bucketCount[i] is how many records pass before dimension i advances: the product of
			// the entry counts of all later dimensions. Example: counts 2, 3, 4 give buckets 12,
			// 4, 1.
			for (int i = this.dimensionEnumList.Length - 1; i >= 0; i--)
			{
				if (i == this.dimensionEnumList.Length - 1)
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
		/// Constructs query result range iterator</summary>
		/// <param name="dimensionRanges">A list of dimension ranges</param>
		public DimensionRangesIterator(LanveRel.GridServices.DimensionRangeCollection dimensionRanges)
		{
			this.availableDimensionRanges = dimensionRanges;
			this.dimensionsIndex = new System.Collections.Hashtable(dimensionRanges.Count);
			this.dimensionEnumList = new System.Collections.IEnumerator[dimensionRanges.Count];
			this.dimensionQueues = new System.Collections.Queue[dimensionRanges.Count];
			this.bucketCount = new int[dimensionRanges.Count];
			this.originalBucketCount = new int[dimensionRanges.Count];
			this.currentBucketCount = new int[dimensionRanges.Count];
			for (int i = 0; i < dimensionRanges.Count; i++)
			{
				this.dimensionQueues[i] = CreateIterationQueue(dimensionRanges[i], i);
				this.dimensionEnumList[i] = this.dimensionQueues[i].GetEnumerator();
				this.dimensionsIndex[dimensionRanges[i].Dimensionality.UniqueName] = i;
			}
			for (int i = this.dimensionEnumList.Length - 1; i >= 0; i--)
			{
				if (i == this.dimensionEnumList.Length - 1)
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
		/// Constructs a query result range iterator and intializes hashtable values</summary>
		/// <param name="dimensionRanges">Represents value of DimensionRangeCollection.</param>
		/// <param name="values">Represents value of Hashtable.</param>
		public DimensionRangesIterator(LanveRel.GridServices.DimensionRangeCollection dimensionRanges, System.Collections.Hashtable values) : this(dimensionRanges)
		{
			this.values = values;
		}
		/// <summary>
		/// Creates an iteration distance queue</summary>
		/// <param name="dRange">The dimension range to iterate over</param>
		/// <param name="dIndex">The index that the dimension range is located in</param>
		/// <returns>a Queue with the iterated dimension range</returns>
		protected System.Collections.Queue CreateIterationQueue(LanveRel.GridServices.DimensionRange dRange, int dIndex)
		{
			// Only the first slicer range of each dimension is walked; for a custom range its top
			// range supplies the members. A dimension with no slicer range gets an empty queue.
			LanveRel.GridServices.SlicerRange slRange = dRange.SlicerRanges[0];
			System.Collections.Queue que = new System.Collections.Queue();
			if (slRange != null)
			{
				//Used to determine whether we have a custom slicer range or not.
				if (slRange.ParentSlicerRange is CustomSlicerRange)
				{
					slRange = (slRange.ParentSlicerRange as CustomSlicerRange).TopSlicerRange;
				}
				else if (slRange is CustomSlicerRange)
				{
					slRange = (slRange as CustomSlicerRange).TopSlicerRange;
				}

				for (int i = 0; i < slRange.Children.Count; i++)
				{
					this.DFS(slRange.Children[i] as MemberRange, que);
				}
				// Footer ranges follow the members, so totals come last along each dimension.
				for (int i = 0; i < slRange.FooterRanges.Count; i++)
				{
					que.Enqueue(slRange.FooterRanges[i]);
				}
			}
			this.originalBucketCount[dIndex] = que.Count;
			que.TrimToSize();
			return que;
		}
		/// <summary>
		/// Adds the member range to the query result ordering.		/// </summary>
		/// <param name="mRange">The member range to add</param>
		/// <param name="queue">The queue holding the ordering</param>
		protected void DFS(LanveRel.GridServices.MemberRange mRange, System.Collections.Queue queue)
		{
			queue.Enqueue(mRange);
		}
		/// <summary>
		/// Returns the current index of this iterator</summary>
		/// <returns>An integer representing the current index</returns>
		public int CurrentIndex
		{
			get
			{
				return this.currentIndex;
			}
		}
		/// <summary>
		/// Returns the current record stored in this iterator</summary>
		/// <returns>An array of MemberRanges that represent the current record</returns>
		public LanveRel.GridServices.MemberRange[] CurrentRecord
		{
			get
			{
				return this.currentRecord;
			}
		}
		/// <summary>
		/// This method returns the string value of the current record stored in the iterator</summary>
		/// <returns>The unique names of the current record's members joined together</returns>
		public string CurrentRecordString
		{
			get
			{
				System.Text.StringBuilder sbMembers = new System.Text.StringBuilder();
				// Built once per record and cached; MoveNext clears the cache.
				if (currentRecordString == "")
				{
					for (int i = 0; i < currentRecord.Length; i++)
					{
	 					sbMembers.Append(this.currentRecord[i].Member.UniqueName);
					}
					return (currentRecordString = sbMembers.ToString());
				}
				return currentRecordString;
			}
		}
		/// <summary>
		/// This method returns the value that is currently contained in the iterator for the CellRange with index i</summary>
		/// <returns>The value range to correspond to the CellRange</returns>
		public LanveRel.GridServices.ValueRange CurrentValue
		{
			get
			{
				// Requires the constructor that takes values; otherwise values is null and this
				// throws.
				if (this.values.Count == 0)
				{
					return null;
				}
				return this.values[currentIndex] as LanveRel.GridServices.ValueRange;
			}
		}
		/// <summary>
		/// This method calculates the total number of cells that this iterator can hold. 
		/// </summary>
		/// <returns>An integer representing the total number of cells</returns>
		public int Count
		{
			get
			{
				int cnt = 1;
				for (int i = 0; i < this.bucketCount.Length; i++)
				{
					cnt *= this.dimensionQueues[i].Count;
				}
				return cnt;
			}
		}
		public bool IsClosed
		{
			get
			{
				return this.isClosed;
			}
		}
		/// <summary>
		/// This method increments the current index of the iterator to the next record.
		/// </summary>
		/// <returns>false when all records have been iterated, otherwise true</returns>
		public bool MoveNext()
		{
			this.currentRecord = new LanveRel.GridServices.MemberRange[this.dimensionEnumList.Length];
			currentRecordString = "";
			if (this.finished)
			{
				return false;
			}
			for (int i = 0; i < this.dimensionEnumList.Length; i++)
			{
				// On the first call every enumerator must be moved onto its first entry before
				// Current can be read.
				if (this.currentIndex == -1)
				{
					this.dimensionEnumList[i].MoveNext();
				}
				currentRecord[i] = this.dimensionEnumList[i].Current as LanveRel.GridServices.MemberRange;
				this.currentBucketCount[i]--;
				// When a dimension's bucket runs out it advances; when it wraps back to the start
				// and it is the first dimension, the walk is finished after this record.
				if (this.currentBucketCount[i] == 0)
				{
					if (!this.dimensionEnumList[i].MoveNext())
					{
						this.dimensionEnumList[i].Reset();
						this.dimensionEnumList[i].MoveNext();
						this.originalBucketCount[i] --;
						if (i == 0)
						{
							this.finished = true;
						}
					}
					this.currentBucketCount[i] = this.bucketCount[i];
				}
			}
			this.currentIndex ++;
			return true;
		}
		/// <summary>
		/// This method resets this iterator</summary>
		public void Reset()
		{
			currentRecordString = "";
			for (int i = 0; i < this.dimensionEnumList.Length; i++)
			{
				originalBucketCount[i] = this.dimensionQueues[i].Count;
				this.dimensionEnumList[i].Reset();
				this.currentBucketCount[i] = this.bucketCount[i];
			}
			this.currentIndex = -1;
			this.finished = false;
		}
		public void Close()
		{
			isClosed = true;
			for (int i = 0; i < this.dimensionQueues.Length; i ++)
			{
				// Requires MoveNext to have run at least once, since currentRecord is null before
				// that.
				currentRecord[i] = null;
				this.dimensionEnumList[i] = null;
				this.dimensionQueues[i].Clear();
				this.dimensionQueues[i] = null;
			}
		}
		public MemberRange CurrentMemberRangeByDimensionality(string dimensionUniqueName)
		{
			// Throws if the dimension name was not among the ranges given to the constructor.
			return this.currentRecord[(int)dimensionsIndex[dimensionUniqueName]];
		}
	}
}
