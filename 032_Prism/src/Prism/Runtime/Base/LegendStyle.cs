/*
 * Legend layout choices: column, row or table, numbered 0 to 2.
 */
namespace Prism.Runtime.Base
{
	public enum LegendStyle
	{
		Column,
		Row,
		Table
	}
}
