/*
 * Defines canvas-wide enums for drag kinds, page orientation and page sizing. PreDefined and Auto
 * are aliases of existing PageSizeType values.
 */
namespace LanveRel.Visualization.Canvas
{
	public enum DragTypes : int
	{
		Control = 0,
		Movables = 1,
		Data = 2,
		UnknownData = 3,
		Edge = 4,
		Files = 5,
		None = 6,
	}

	public enum PageOrientation : byte
	{
		Portrait = 0,
		Landscape = 1,
	}

	public enum PageSizeType : int
	{
		Predefined = 0,
		Custom = 1,
		AutoSize = 2,
		// Other names callers use.
		PreDefined = Predefined,
		Auto = AutoSize

	}
}
