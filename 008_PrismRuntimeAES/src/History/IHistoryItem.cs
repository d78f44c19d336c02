/*
 * Declares a linked history node that holds a value and an ID and can undo or redo itself.
 */
namespace Prism.Runtime.AES.History
{
	public interface IHistoryItem : ILinkedNode
	{
		object Value { get; }
		string ID { get; }

		void Undo();
		void Redo();
	}
}
