/*
 * DWM non-client rendering policies 0 to 3; DWMNCRP_LAST marks the end of the range.
 */
namespace Prism.Runtime.Base.Win32
{
	public enum DWMNCRENDERINGPOLICY
	{
		DWMNCRP_USEWINDOWSTYLE,
		DWMNCRP_DISABLED,
		DWMNCRP_ENABLED,
		DWMNCRP_LAST
	}
}
