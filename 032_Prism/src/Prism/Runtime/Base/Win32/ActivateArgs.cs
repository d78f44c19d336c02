/*
 * Activation states 0 to 2, as carried in the low word of WM_ACTIVATE's wParam.
 */
namespace Prism.Runtime.Base.Win32
{
	public enum ActivateArgs
	{
		WA_INACTIVE,
		WA_ACTIVE,
		WA_CLICKACTIVE
	}
}
