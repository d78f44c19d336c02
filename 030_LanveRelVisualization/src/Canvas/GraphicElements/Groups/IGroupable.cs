/*
 * Declares an interface that reports whether an object is grouped and which Group it belongs to.
 */
namespace LanveRel.Visualization.Canvas.GraphicElements.Groups
{
	public interface IGroupable
	{
		bool IsGrouped { get; }
		Group Group { get; }
	}
}
