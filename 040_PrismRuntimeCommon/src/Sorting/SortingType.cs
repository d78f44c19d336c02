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
		Descending
	}
}
