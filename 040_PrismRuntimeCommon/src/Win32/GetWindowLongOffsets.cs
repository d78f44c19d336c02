/*
 * Dialog window data offsets 0, 4 and 8, spaced four bytes apart.
 */
namespace Prism.Runtime.Common.Win32
{
	public enum GetWindowLongOffsets
	{
		DWL_MSGRESULT,
		DWL_DLGPROC = 4,
		DWL_USER = 8
	}
}
