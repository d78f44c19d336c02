/*
 * WM_MOUSEACTIVATE results 1 to 4; the later three are implicit.
 */
namespace Prism.Runtime.Common.Win32
{
	public enum ResultMessages
	{
		MA_ACTIVATE = 1,
		MA_ACTIVATEANDEAT,
		MA_NOACTIVATE,
		MA_NOACTIVATEANDEAT
	}
}
