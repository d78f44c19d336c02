/*
 * WM_MOUSEACTIVATE return codes, numbered 1 to 4.
 */
namespace Prism.Runtime.Base.Win32
{
	public enum ResultMessages
	{
		MA_ACTIVATE = 1,
		MA_ACTIVATEANDEAT,
		MA_NOACTIVATE,
		MA_NOACTIVATEANDEAT
	}
}
