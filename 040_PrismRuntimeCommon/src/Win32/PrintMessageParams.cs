/*
 * WM_PRINT flags, one bit each; PRF_NONCLIENT gets 2 implicitly.
 */
namespace Prism.Runtime.Common.Win32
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
