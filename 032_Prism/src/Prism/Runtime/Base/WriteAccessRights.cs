/*
 * Three access levels with the values 0, 1 and 2.
 */
namespace Prism.Runtime.Base
{
	public enum WriteAccessRights
	{
		r,
		w,
		a
	}
}
