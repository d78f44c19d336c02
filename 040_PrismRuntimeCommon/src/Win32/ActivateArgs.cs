/*
 * WM_ACTIVATE states: inactive (0), active (1) and activated by click (2).
 */
namespace Prism.Runtime.Common.Win32
{
	public enum ActivateArgs
	{
		WA_INACTIVE,
		WA_ACTIVE,
		WA_CLICKACTIVE
	}
}
