/*
 * Buffered writer contract with start, stop and flush operations.
 */
namespace Prism.Runtime.Base.Logger.DBEntryHandler
{
	public interface IBuffWriter
	{
		void Start();

		void Stop();

		void Flush();
	}
}
