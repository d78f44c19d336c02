/*
 * Steps through the matrix's IndexedRecords, where each record is an IMember array holding one
 * member per dimension in DimensionRanges order. On each MoveNext call, every member is resolved
 * to the MemberRange with that unique name under its dimension's first slicer range, and the
 * results are written into one shared CurrentRecord array. Hidden ranges set a row flag or a
 * column flag depending on their layout direction. CurrentValue reads matrix.Values at the same
 * index as the record. Call Reset before iterating, because a new iterator starts at index 0 and
 * its first MoveNext would skip record 0.
 */
using System;
using System.Collections;

using Prism.Libraries.QuestionComposition.Data;

namespace LanveRel.GridServices
{
	public class IndexedMatrixIterator : IMatrixIterator
	{
		#region Members
		protected int tupleSize;
		protected int currentIndex;
		protected MemberRange[] currentRecord;
		/// <summary>
		/// Maps a dimension's unique name to its position in each record; filled with Add, so two
		/// dimensions sharing a unique name throw in the constructor.
		/// </summary>
		protected Hashtable listOfDimensionUniqueNames;
		protected ReportMatrix matrix;
		protected ArrayList records;
		protected bool isClosed;
		
		protected bool currentRecordHasHiddenRowMembers;
		protected bool currentRecordHasHiddenColMembers;
		#endregion

		#region Constructor
		public IndexedMatrixIterator(ReportMatrix matrix)
		{
			this.matrix = matrix;
			this.records = matrix.IndexedRecords;
			this.tupleSize = matrix.DimensionRanges.Count;
			// The same array is refilled on every MoveNext, so a caller that keeps CurrentRecord
			// sees it change.
			this.currentRecord = new MemberRange[this.tupleSize];
			this.listOfDimensionUniqueNames = new Hashtable(this.tupleSize);
			for (int i = 0; i < matrix.DimensionRanges.Count; i++)
			{
				this.listOfDimensionUniqueNames.Add((matrix.DimensionRanges[i] as DimensionRange).Dimensionality.UniqueName, i);
			}
		}
		#endregion

		#region Properties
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

		/// <summary>
		/// Values are indexed like the records, so the value for record n is matrix.Values[n]; null
		/// is returned when there are no values.
		/// </summary>
		public ValueRange CurrentValue
		{
			get
			{
				if (this.matrix.Values == null || this.matrix.Values.Length == 0)
				{
					return null;
				}
				else
				{
					return matrix.Values[this.currentIndex];
				}
			}
		}
		public int CountValues
		{
			get { return this.records.Count; }
		}
		public int Count
		{
			get
			{
				return records.Count;
			}
		}

		public bool IsClosed
		{
			get
			{
				return this.isClosed;
			}
		}

		public bool CurrentRecordHasHiddenRowMembers
		{
			get
			{
				return currentRecordHasHiddenRowMembers;
			}
		}

		public bool CurrentRecordHasHiddenColMembers
		{
			get
			{
				return currentRecordHasHiddenColMembers;
			}
		}
		#endregion	

		#region Methods

		public void RemoveCurrentValueOld()
		{

		}

		public void Reset()
		{
			this.currentIndex = -1;
			this.isClosed = false;
			currentRecordHasHiddenRowMembers = false;
			currentRecordHasHiddenColMembers = false;
		}

		public void Close()
		{
			this.currentIndex = -1;
			this.isClosed = true;
			currentRecordHasHiddenRowMembers = false;
			currentRecordHasHiddenColMembers = false;
		}

		/// <summary>
		/// Names are joined with no separator, so the result identifies a record only as far as the
		/// concatenation is unambiguous.
		/// </summary>
		public string CurrentRecordUniqueNameString()
		{
			System.Text.StringBuilder ids = new System.Text.StringBuilder(this.currentRecord.Length);
			for (int i = 0; i < this.currentRecord.Length; i++)
			{
				ids.Append(this.currentRecord[i].Member.UniqueName);
			}
			return ids.ToString();
		}

		public string CurrentRecordCaptionString()
		{
			System.Text.StringBuilder caption = new System.Text.StringBuilder(this.currentRecord.Length);
			for (int i = 0; i < this.currentRecord.Length; i++)
			{
				caption.Append(this.currentRecord[i].Member.Caption);
			}
			return caption.ToString();
		}
		/// <summary>
		/// An unknown name gives null from the Hashtable, and unboxing that to int throws.
		/// </summary>
		public MemberRange CurrentMemberRangeByDimensionality(string dimensionUniqueName)
		{
			return this.currentRecord[(int)listOfDimensionUniqueNames[dimensionUniqueName]];
		}

		/// <summary>
		/// Example after Reset with 3 records: calls one to three move the index to 0, 1 and 2 and
		/// return true; the fourth reaches 3, equal to Count, closes and returns false. Any later
		/// call fails the guard and closes again. With no records, the first call closes the
		/// iterator.
		/// </summary>
		public bool MoveNext()
		{
			currentRecordHasHiddenRowMembers = false;
			currentRecordHasHiddenColMembers = false;
			if (this.records.Count > 0 && this.currentIndex < this.records.Count)
			{
				this.currentIndex++;
				if (this.currentIndex == this.records.Count)
				{
					this.isClosed = true;
					return false;
				}
				IMember[] recordMembers = (IMember[])this.records[this.currentIndex];
				SlicerRange dSlicerRange = null;
				for (int i = 0; i < recordMembers.Length; i++)
				{
					// Position i in the record belongs to dimension i, and only that dimension's
					// first slicer range is searched.
					dSlicerRange = (matrix.DimensionRanges[i] as DimensionRange).SlicerRanges[0] as SlicerRange;
					currentRecord[i] = dSlicerRange.Children[recordMembers[i].UniqueName] as MemberRange;
					// Both flags were cleared at the top of this call, so they describe only the
					// current record. A vertical range counts as a row and a horizontal range as a
					// column.
					if (!currentRecord[i].Visible)
					{
						if (currentRecord[i].Direction == LayoutDirection.vertical)
						{
							currentRecordHasHiddenRowMembers = true;
						}
						else if (currentRecord[i].Direction == LayoutDirection.horizontal)
						{
							currentRecordHasHiddenColMembers = true;
						}
					}
				}
				return true;
			}
			this.isClosed = true;
			return false;
		}
		#endregion
	}
}
