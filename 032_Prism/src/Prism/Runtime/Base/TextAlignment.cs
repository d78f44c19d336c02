/*
 * Text alignment values numbered 0 to 6, starting with None.
 */
namespace Prism.Runtime.Base
{
	public enum TextAlignment
	{
		None,
		Left,
		Center,
		Right,
		Top,
		Middle,
		Bottom,
		// Other names callers use.
		StringAlignmentNotSet = None,
		/// <summary>
		/// TopCenter, MiddleCenter and BottomCenter share the values 4, 5 and 6 with Top, Middle
		/// and Bottom.
		/// </summary>
		TopCenter = Top,
		MiddleCenter = Middle,
		BottomCenter = Bottom
	}
}
