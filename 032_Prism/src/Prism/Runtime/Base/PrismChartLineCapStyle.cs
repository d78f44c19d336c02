/*
 * Line end cap styles, with NoAnchor as 0, the default value.
 */
namespace Prism.Runtime.Base
{
	public enum PrismChartLineCapStyle
	{
		NoAnchor,
		ArrowAnchor,
		DiamondAnchor,
		Flat,
		Round,
		RoundAnchor,
		Square,
		SquareAnchor,
		Triangle
	}
}
