/*
 * Parameters of the nonclient size calculation: three rectangles and a window position.
 */
namespace Prism.Runtime.Common.Win32
{
	public struct NCCALCSIZE_PARAMS
	{
		public RECT rectProposed;

		public RECT rectBeforeMove;

		public RECT rectClientBeforeMove;

		public WINDOWPOS lpPos;
	}
}
