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
		// Kinds of sort.
		Alpha = 5,
		AlphaNumerical = 6,
		DimensionTextual = 7,
		Numeric = 8,
		InnerCrossing = 9,
		/// <summary>Descending by value, without numbering.</summary>
		DescendingNo = 10,
		// Orders of a dimension sort: by value (numeric), by name (textual), by caption, natural.
		AscendingByCaption = 11,
		DescendingByCaption = 12,
		Natural = 13,
		/// <summary>Textual orders that ignore case.</summary>
		IgnoreCaseAscending = 14,
		IgnoreCaseDescending = 15
	}
}
