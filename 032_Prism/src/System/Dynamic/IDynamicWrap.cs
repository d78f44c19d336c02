/*
 * Exposes, read-only, the dynamic model object that an implementer wraps.
 */
namespace System.Dynamic
{
	public interface IDynamicWrap
	{
		object DynamicModel
		{
			get;
		}
	}
}
