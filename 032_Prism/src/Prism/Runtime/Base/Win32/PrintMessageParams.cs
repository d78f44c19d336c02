/*
 * WM_PRINT option bits; PRF_NONCLIENT is implicitly 2.
 */
namespace Prism.Runtime.Base.Win32
{
	public enum PrintMessageParams
	{
		PRF_CHECKVISIBLE = 1,
		PRF_NONCLIENT,
		PRF_CLIENT = 4,
		PRF_ERASEBKGND = 8,
		PRF_CHILDREN = 16,
		PRF_OWNED = 32
	}
}
