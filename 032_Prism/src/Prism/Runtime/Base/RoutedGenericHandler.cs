/*
 * Routed event handler whose arguments carry a typed payload.
 */
namespace Prism.Runtime.Base
{
	public delegate void RoutedGenericHandler<T>(object sender, RoutedGenericArgs<T> args);
}
