using System.Runtime.InteropServices;

namespace Prism.Runtime.Base.Win32
{
	/// <summary>
	/// Sequential layout: three RECTs, then WINDOWPOS.
	/// </summary>
	[StructLayout(LayoutKind.Sequential)]
	public struct NCCALCSIZE_PARAMS
	{
		public RECT rectProposed;

		public RECT rectBeforeMove;

		public RECT rectClientBeforeMove;

		/// <summary>
		/// Here WINDOWPOS is held by value although its name reads as a pointer.
		/// </summary>
		public WINDOWPOS lpPos;
	}
}
