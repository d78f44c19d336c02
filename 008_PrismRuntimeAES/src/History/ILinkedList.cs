/*
 * Declares a list of linked nodes with first, last and current items, a count and AddNode.
 */
namespace Prism.Runtime.AES.History
{
	public interface ILinkedList
	{
		ILinkedNode CurrentItem { get; }
		ILinkedNode FirstItem { get; }
		ILinkedNode LastItem { get; }
		int Count { get; }

		void AddNode(ILinkedNode node);
	}
}
