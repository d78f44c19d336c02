/*
 * Declares a single accessor that exposes a command history as a HistoryList.
 */
namespace Prism.Runtime.AES.Documents
{
	public interface IHistory 
	{
		History.HistoryList CommandsHistory { get; }
	}
}
