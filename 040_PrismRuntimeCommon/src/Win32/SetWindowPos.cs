/*
 * SetWindowPos flags; SWP_NOMOVE follows SWP_NOSIZE = 1, so it is 2.
 */
namespace Prism.Runtime.Common.Win32
{
	public enum SetWindowPos
	{
		SWP_NOSIZE = 1,
		SWP_NOMOVE,
		SWP_NOACTIVATE = 16,
		SWP_SHOWWINDOW = 64
	}
}
