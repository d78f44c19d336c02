namespace Prism.Runtime.Base
{
	/// <summary>
	/// NotSet is 0, which lets an unset style be told apart from Solid.
	/// </summary>
	public enum PrismChartLineDrawStyle
	{
		NotSet,
		Dash,
		DashDot,
		DashDotDot,
		Dot,
		Solid,
		// Other names callers use.
		NoLine = NotSet

	}
}
