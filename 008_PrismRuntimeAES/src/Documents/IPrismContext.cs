/*
 * Declares a context type, plus flags for updating the status bar and the task pane.
 */
namespace Prism.Runtime.AES.Documents
{
	public interface IPrismContext
	{
		PrismContextType ContextType { get; }
		bool UpdateStatusBar { get; }
		bool UpdateTaskPane { get; }
	}
}
