namespace Prism.Runtime.Common.Drawing
{
	/// <summary>
	/// Backed by short; members take 0 to 4 in declared order.
	/// </summary>
	public enum MouseStatus : short
	{
		Default,
		MouseOver,
		MouseDown,
		MouseUp,
		MouseDrag,
		// Further states.
		Click = 5,
		MouseMove = 6,
		MouseOut = 7,
		MouseDownOut = 8,
		Passive = 9,
		// Other names of the states above.
		Normal = Default,
		Neutral = Default,
		Over = MouseOver,
		Hover = MouseOver,
		Down = MouseDown,
		Pushed = MouseDown,
		// Other names callers use.
		Clicked = Click,
		None = Default,
		OVER_RECT = MouseOver,
		NOT_OVER_RECT = Default


	}
}
