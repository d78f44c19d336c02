/*
 * Tree visit order: the current node first, or its nested nodes first.
 */
namespace Prism.Runtime.Base.ObjectModel
{
	public enum TraversalMode
	{
		CurrentFirst,
		NestedNodesFirst
	}
}
