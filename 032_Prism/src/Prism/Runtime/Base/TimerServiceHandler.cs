/*
 * Timer callback that takes one argument and returns a bool.
 */
namespace Prism.Runtime.Base
{
	public delegate bool TimerServiceHandler(object arg);
}
