/*
 * Routed event handler whose arguments carry a typed, cancelable payload.
 */
namespace Prism.Runtime.Base
{
	public delegate void RoutedCancelableHandler<T>(object sender, RoutedCancelableArgs<T> args);
}
