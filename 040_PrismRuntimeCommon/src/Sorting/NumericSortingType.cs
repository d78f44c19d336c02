namespace Prism.Runtime.Common.Sorting
{
	/// <summary>
	/// None is 0 and means no numeric sort.
	/// </summary>
	public enum NumericSortingType
	{
		None,
		HighToLow,
		LowToHigh
	}
}
