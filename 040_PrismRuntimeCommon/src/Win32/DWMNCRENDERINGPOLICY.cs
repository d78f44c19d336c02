/*
 * Desktop Window Manager nonclient rendering policies 0 to 3, with the same members as
 * DwmcRenderingPolicy.
 */
namespace Prism.Runtime.Common.Win32
{
	public enum DWMNCRENDERINGPOLICY
	{
		DWMNCRP_USEWINDOWSTYLE,
		DWMNCRP_DISABLED,
		DWMNCRP_ENABLED,
		DWMNCRP_LAST
	}
}
