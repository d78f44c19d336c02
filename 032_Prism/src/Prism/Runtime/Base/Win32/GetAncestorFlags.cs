/*
 * GetAncestor modes 1 to 3: parent, root and root owner.
 */
namespace Prism.Runtime.Base.Win32
{
	public enum GetAncestorFlags
	{
		GA_PARENT = 1,
		GA_ROOT,
		GA_ROOTOWNER
	}
}
