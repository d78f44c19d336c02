using System.Drawing;
using LanveRel.Visualization.Canvas.Common;

namespace LanveRel.Visualization.Canvas.Timeline
{
	/// <summary>
	/// Something the timeline animates: it is ticked while its canvas rectangle is in view.
	/// </summary>
	public interface IAnimated
	{
		bool Disposed { get; }
		LanveRel.Visualization.Canvas.Canvas Canvas { get; }
		Rectangle CanvasWorldRect { get; }
		void HandleTimelineTick(TimelineArgs args);
	}

	/// <summary>
	/// An animation that draws itself on top of the canvas (in canvas or screen coordinates).
	/// </summary>
	public interface ISelfAnimated : IAnimated
	{
		bool IsCanvasWorld { get; set; }
		void Draw(ExtendedGraphics eg);
	}
}
