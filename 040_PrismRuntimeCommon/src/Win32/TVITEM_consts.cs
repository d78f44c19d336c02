namespace Prism.Runtime.Common.Win32
{
	/// <summary>
	/// Tree view constants; TVM_SETITEM is TV_FIRST (4352) plus 63, giving 4415.
	/// </summary>
	public struct TVITEM_consts
	{
		public const int TVIF_STATE = 8;

		public const int TVIS_STATEIMAGEMASK = 61440;

		public const int TV_FIRST = 4352;

		public const int TVM_SETITEM = 4415;
	}
}
