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
		Alpha,
		AlphaNumerical,
		DimensionTextual,
		Numeric,
		InnerCrossing,
		/// <summary>Descending by value, without numbering.</summary>
		DescendingNo,
		// Orders of a dimension sort: by value (numeric), by name (textual), by caption, natural.
		AscendingByValue = LowToHigh,
		DescendingByValue = HighToLow,
		AscendingByValues = LowToHigh,
		DescendingByValues = HighToLow,
		AscendingName = Ascending,
		DescendingName = Descending,
		AscendingByCaption,
		DescendingByCaption,
		Natural,
		SortNaturaly = Natural,
		// Upper-case names of the orders above.
		NONE = None,
		ASCENDING = Ascending,
		DESCENDING = Descending
	}
}
