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
		MouseDrag
	}
}
