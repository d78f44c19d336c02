namespace Prism.Runtime.Common.Sorting
{
	/// <summary>
	/// None is 0 and means no numeric sort.
	/// </summary>
	public enum NumericSortingType
	{
		None,
		HighToLow,
		LowToHigh,
		// Other names of the orders above.
		Nosort = None,
		Descending = HighToLow,
		Ascending = LowToHigh,
		/// <summary>The items' own (natural) order.</summary>
		Natural
	}
}
