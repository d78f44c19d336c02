/*
 * Declares a linked history node with an ID and a counter that Increase and Decrease change.
 */
namespace Prism.Runtime.AES.History
{
	public interface IHistoryEntry : ILinkedNode
	{
		string ID { get; }
		int Counter { get; }

		void Increase();
		void Decrease();
	}
}
