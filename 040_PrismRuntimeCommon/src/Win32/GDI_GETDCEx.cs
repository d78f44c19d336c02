/*
 * GetDCEx flags stored as uint so they combine bitwise. Each flag is one bit, and DCX_VALIDATE
 * (2097152) lies far above the rest.
 */
namespace Prism.Runtime.Common.Win32
{
	public enum GDI_GETDCEx : uint
	{
		DCX_WINDOW = 1u,
		DCX_CACHE = 2u,
		DCX_NORESETATTRS = 4u,
		DCX_CLIPCHILDREN = 8u,
		DCX_CLIPSIBLINGS = 16u,
		DCX_PARENTCLIP = 32u,
		DCX_EXCLUDERGN = 64u,
		DCX_INTERSECTRGN = 128u,
		DCX_EXCLUDEUPDATE = 256u,
		DCX_INTERSECTUPDATE = 512u,
		DCX_LOCKWINDOWUPDATE = 1024u,
		DCX_VALIDATE = 2097152u
	}
}
