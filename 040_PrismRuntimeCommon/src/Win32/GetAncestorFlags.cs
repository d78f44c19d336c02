/*
 * GetAncestor flags 1 to 3, with GetRootOwner as another name for GA_ROOTOWNER.
 */
namespace Prism.Runtime.Common.Win32
{
	public enum GetAncestorFlags
	{
		GA_PARENT = 1,
		GA_ROOT,
		GA_ROOTOWNER,
		GetRootOwner = GA_ROOTOWNER
	}
}
