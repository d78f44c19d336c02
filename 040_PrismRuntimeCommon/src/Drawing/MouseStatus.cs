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
		// The hit-test reasons and arrow states callers pass: a click or a pushed arrow is MouseDown,
		// a move is MouseOver, a passive test or a released arrow is Default.
		Click = MouseDown,
		MouseMove = MouseOver,
		MouseOut = Default,
		MouseDownOut = MouseDown,
		Passive = Default,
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
