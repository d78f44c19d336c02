namespace Prism.Runtime.Common.Sorting
{
	/// <summary>
	/// None is 0 and means no textual sort.
	/// </summary>
	public enum TextualSortingType
	{
		None,
		Ascending,
		Descending
	}
}
