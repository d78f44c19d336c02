/*
 * SetWindowPos option bits that are combined with a bitwise OR.
 */
namespace Prism.Runtime.Base.Win32
{
	public enum SetWindowPos
	{
		SWP_NOSIZE = 1,
		SWP_NOMOVE = 2,
		SWP_NOACTIVATE = 0x10,
		SWP_SHOWWINDOW = 0x40
	}
}
