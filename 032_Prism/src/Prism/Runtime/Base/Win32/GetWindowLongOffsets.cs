/*
 * Byte offsets into dialog window data, spaced four bytes apart.
 */
namespace Prism.Runtime.Base.Win32
{
	public enum GetWindowLongOffsets
	{
		DWL_MSGRESULT = 0,
		DWL_DLGPROC = 4,
		DWL_USER = 8
	}
}
