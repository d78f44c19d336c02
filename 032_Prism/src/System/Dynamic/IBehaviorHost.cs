/*
 * Exposes the IBehavior attached to an object through a read-only property.
 */
namespace System.Dynamic
{
	public interface IBehaviorHost
	{
		IBehavior Behavior
		{
			get;
		}
	}
}
