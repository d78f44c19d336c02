/*
 * Legend layout with the same member names and values as LegendStyle.
 */
namespace Prism.Runtime.Base
{
	public enum PrismLegendStyle
	{
		Column,
		Row,
		Table
	}
}
