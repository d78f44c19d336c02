/*
 * Tree view constants; TVM_SETITEM equals TV_FIRST + 63, and the state image mask is 0xF000.
 */
namespace Prism.Runtime.Base.Win32
{
	public struct TVITEM_consts
	{
		public const int TVIF_STATE = 8;

		public const int TVIS_STATEIMAGEMASK = 61440;

		public const int TV_FIRST = 4352;

		public const int TVM_SETITEM = 4415;
	}
}
