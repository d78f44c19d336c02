/*
 * Generic event handler taking a sender and typed event arguments.
 */
namespace Prism.Runtime.Base.ObjectModel
{
	public interface IEventHandler<TEventArgs>
	{
		void HandleEvent(object sender, TEventArgs e);
	}
}
