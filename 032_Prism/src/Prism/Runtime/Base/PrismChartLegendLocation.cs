/*
 * Legend placement, numbered 0 to 3: top, right, bottom, left.
 */
namespace Prism.Runtime.Base
{
	public enum PrismChartLegendLocation
	{
		Top,
		Right,
		Bottom,
		Left
	}
}
