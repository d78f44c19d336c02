namespace Prism.Runtime.Common.Sorting
{
	/// <summary>
	/// None is 0 and means no textual sort.
	/// </summary>
	public enum TextualSortingType
	{
		None,
		Ascending,
		Descending,
		// Other names of the orders above.
		Nosort = None,
		SortAscending = Ascending,
		SortDescending = Descending,
		/// <summary>The items' own (natural) order.</summary>
		Natural,
		NaturalSort = Natural,
		/// <summary>By caption rather than by text.</summary>
		CaptionAscending,
		CaptionDescending
	}
}
