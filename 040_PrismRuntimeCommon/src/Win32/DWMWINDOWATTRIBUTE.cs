/*
 * Desktop Window Manager window attributes starting at 1, so DWMWA_LAST is 5.
 */
namespace Prism.Runtime.Common.Win32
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
