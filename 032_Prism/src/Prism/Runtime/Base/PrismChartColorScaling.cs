namespace Prism.Runtime.Base
{
	/// <summary>
	/// None is 0, so scaling is off by default.
	/// </summary>
	public enum PrismChartColorScaling
	{
		None,
		Increasing,
		Decreasing,
		Oscillating,
		Random,
		// Other names callers use.
		NoColorScale = None

	}
}
