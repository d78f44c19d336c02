/*
 * Subclass of MatrixRangeCollection that adds a separate AvailableDimensionRanges collection and a
 * Clone that returns this subtype.
 */
using System;

namespace LanveRel.GridServices
{
	public class MemberRangeCollection : MatrixRangeCollection
	{

		#region Constructors
		/// <summary>
		/// Created empty per instance and never filled by this class; Clone gives the copy a new
		/// empty one rather than sharing this one.
		/// </summary>
		protected MatrixRangeCollection availableDimensionRanges = new MatrixRangeCollection();

		public MemberRangeCollection()
		{
		}

		public MemberRangeCollection(int size)
			: base(size)
		{
		}

		public MemberRangeCollection(MatrixRangeCollection collection)
		{
		}
		#endregion

		#region Properties

		public MatrixRangeCollection AvailableDimensionRanges
		{
			get
			{
				return availableDimensionRanges;
			}
		}

		#endregion

		#region Methods

		/// <summary>
		/// Every entry must be a MemberRange, because any other entry reaches Add as null and its
		/// Key is then read.
		/// </summary>
		public override object Clone()
		{
			MemberRangeCollection clone = new MemberRangeCollection(this.list.Count);
			for (int i = 0; i < this.list.Count; i++)
			{
				clone.Add((list[i] as MemberRange) as IMatrixRange);
			}
			return clone;
		}

		#endregion
	}
}
