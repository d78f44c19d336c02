/*
 * Declares a keyed history index that adds entries by ID, steps with Undo and Redo, and reports
 * whether more of each remain.
 */
namespace Prism.Runtime.AES.History
{
	public interface IHistoryIndex
	{
		string Key { get; }
		bool HasMoreUndo { get; }
		bool HasMoreRedo { get; }
		int Count { get; }
		IHistoryEntry FirstItem { get; }

		void Clear();
		void AddEntry(string ID);
		void Undo();
		void Redo();
	}
}
