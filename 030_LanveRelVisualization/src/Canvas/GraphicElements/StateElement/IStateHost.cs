/*
 * Declares an interface for objects that hold a settable StateElement.
 */
namespace LanveRel.Visualization.Canvas.GraphicElements.StateElement
{
	public interface IStateHost
	{
		StateElement StateElement { get; set; }
	}
}
