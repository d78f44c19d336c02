namespace Prism.Runtime.Common.Drawing
{
	/// <summary>
	/// Backed by short; Default is 0, so a fresh value reads as Default.
	/// </summary>
	public enum AreaStatus : short
	{
		Default,
		MouseOver,
		MouseDown,
		Selected,
		// Other names callers use.
		Normal = Default,
		MouseHighlight = MouseOver

	}
}
