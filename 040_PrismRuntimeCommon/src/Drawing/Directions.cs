using System;
namespace Prism.Runtime.Common.Drawing
{
	/// <summary>
	/// Each direction is one bit, so Up | Left is 5; None is 0.
	/// </summary>
	[Flags]
	public enum Directions : short
	{
		None = 0,
		Up = 1,
		Down = 2,
		Left = 4,
		Right = 8,
		// Other names of the directions above.
		Top = Up,
		Bottom = Down,
		North = Up,
		South = Down,
		West = Left,
		East = Right
	}
}
