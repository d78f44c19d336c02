/*
 * Same members and values as DWMNCRENDERINGPOLICY, declared under a second name.
 */
namespace Prism.Runtime.Base.Win32
{
	public enum DwmcRenderingPolicy
	{
		DWMNCRP_USEWINDOWSTYLE,
		DWMNCRP_DISABLED,
		DWMNCRP_ENABLED,
		DWMNCRP_LAST
	}
}
