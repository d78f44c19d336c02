/*
 * DWM window attributes numbered from 1; DWMWA_LAST is 5 and marks the end.
 */
namespace Prism.Runtime.Base.Win32
{
	public enum DWMWINDOWATTRIBUTE
	{
		DWMWA_NCRENDERING_ENABLED = 1,
		DWMWA_NCRENDERING_POLICY,
		DWMWA_TRANSITIONS_FORCEDISABLED,
		DWMWA_ALLOW_NCPAINT,
		DWMWA_LAST
	}
}
