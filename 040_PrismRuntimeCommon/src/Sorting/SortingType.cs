namespace Prism.Runtime.Common.Sorting
{
	/// <summary>
	/// Combines the numeric (HighToLow, LowToHigh) and textual (Ascending, Descending) orders.
	/// </summary>
	public enum SortingType
	{
		None,
		HighToLow,
		LowToHigh,
		Ascending,
		Descending,
		/// <summary>A dimension in its natural (time or source) order.</summary>
		Natural = 5,
		// Other names callers use: a descending numeric sort, and the textual orders by caption
		// and ignoring case.
		DescendingNo = HighToLow,
		AscendingByCaption = Ascending,
		DescendingByCaption = Descending,
		IgnoreCaseAscending = Ascending,
		IgnoreCaseDescending = Descending
	}
}
