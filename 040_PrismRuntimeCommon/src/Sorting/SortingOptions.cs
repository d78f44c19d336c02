/*
 * Sorting options with one member, KeepGrouping, whose value is 0.
 */
namespace Prism.Runtime.Common.Sorting
{
	public enum SortingOptions
	{
		KeepGrouping
	}
}
