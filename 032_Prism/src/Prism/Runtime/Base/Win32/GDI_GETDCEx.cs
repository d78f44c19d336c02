/*
 * GetDCEx option bits stored as a uint. They are combined with OR; for example, DCX_WINDOW |
 * DCX_CACHE is 3.
 */
namespace Prism.Runtime.Base.Win32
{
	public enum GDI_GETDCEx : uint
	{
		DCX_WINDOW = 0x00000001u,
		DCX_CACHE = 0x00000002u,
		DCX_NORESETATTRS = 0x00000004u,
		DCX_CLIPCHILDREN = 0x00000008u,
		DCX_CLIPSIBLINGS = 0x00000010u,
		DCX_PARENTCLIP = 0x00000020u,
		DCX_EXCLUDERGN = 0x00000040u,
		DCX_INTERSECTRGN = 0x00000080u,
		DCX_EXCLUDEUPDATE = 0x00000100u,
		DCX_INTERSECTUPDATE = 0x00000200u,
		DCX_LOCKWINDOWUPDATE = 0x00000400u,
		/// <summary>
		/// DCX_VALIDATE sits far above the other bits, at 0x00200000.
		/// </summary>
		DCX_VALIDATE = 0x00200000u
	}
}
