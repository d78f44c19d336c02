/*
 * Rounded corner choices, one bit each: All (15) is 1 + 2 + 4 + 8.
 */
namespace Prism.Runtime.Common.Drawing
{
	public enum Corners : short
	{
		None,
		TopLeft,
		TopRight = 2,
		BottomLeft = 4,
		BottomRight = 8,
		All = 15
	}
}
