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
		// Other names of the orders above.
		Numeric_Descending = HighToLow,
		Numeric_Ascending = LowToHigh,
		Textual_Ascending = Ascending,
		Textual_Descending = Descending,
		// Kinds of sort.
		Alpha = 5,
		AlphaNumerical = 6,
		DimensionTextual = 7,
		Numeric = 8,
		InnerCrossing = 9,
		/// <summary>Descending by value, without numbering.</summary>
		DescendingNo = 10,
		// Orders of a dimension sort: by value (numeric), by name (textual), by caption, natural.
		AscendingByValue = LowToHigh,
		DescendingByValue = HighToLow,
		AscendingByValues = LowToHigh,
		DescendingByValues = HighToLow,
		AscendingName = Ascending,
		DescendingName = Descending,
		AscendingByCaption = 11,
		DescendingByCaption = 12,
		Natural = 13,
		SortNaturaly = Natural,
		// Upper-case names of the orders above.
		NONE = None,
		ASCENDING = Ascending,
		DESCENDING = Descending,
		/// <summary>Textual orders that ignore case.</summary>
		IgnoreCaseAscending = 14,
		IgnoreCaseDescending = 15,
		// Other names callers use.
		AscendingByText = Ascending,
		DescendingByText = Descending,
		AscendingNumeric = LowToHigh,
		NoSorting = None

	}
}
