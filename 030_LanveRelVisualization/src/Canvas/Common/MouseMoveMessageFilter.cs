/*
 * Declares an empty class with a parameterless constructor and no behaviour.
 */
namespace LanveRel.Visualization.Canvas.Common
{
	public class MouseMoveMessageFilter
	{
		public MouseMoveMessageFilter()
		{
		}
	}
}
