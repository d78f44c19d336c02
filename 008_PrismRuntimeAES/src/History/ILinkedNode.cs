/*
 * Declares a doubly linked node with settable next and previous links and an emptiness flag.
 */
namespace Prism.Runtime.AES.History
{
	public interface ILinkedNode
	{
		ILinkedNode Next { get; set; }
		ILinkedNode Prev { get; set; }
		bool IsEmpty { get; }
	}
}
