/*
 * Base message and notification codes for the common controls, which offset each control's own
 * codes.
 */
namespace Prism.Runtime.Base.Win32
{
	public enum BaseCodes
	{
		LVM_FIRST = 4096,
		TV_FIRST = 4352,
		HDM_FIRST = 4608,
		TCM_FIRST = 4864,
		PGM_FIRST = 5120,
		ECM_FIRST = 5376,
		BCM_FIRST = 5632,
		CBM_FIRST = 5888,
		CCM_FIRST = 8192,
		NM_FIRST = 0,
		/// <summary>
		/// Notification bases are negative values that count downward from NM_FIRST, which is 0.
		/// </summary>
		LVN_FIRST = -100,
		HDN_FIRST = -300
	}
}
