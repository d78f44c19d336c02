using System.Drawing;

namespace LanveRel.Visualization.Canvas.Common
{
	/// <summary>Marshals Canvas.UpdateCanvasSize(bool) to the UI thread.</summary>
	public delegate bool BoolBoolHandler(bool value);
	/// <summary>Marshals an invalidation of a rectangle to the UI thread (Canvas.Invalidate_Safe).</summary>
	public delegate void SafeInvalidationHandler(Rectangle rec);
	/// <summary>Marshals Canvas.Invalidate(Rectangle) from an element to the UI thread.</summary>
	public delegate void RectangleHandler(Rectangle rec);
	/// <summary>Marshals a text and progress update of a progress hint to the UI thread.</summary>
	public delegate void StringIntHandler(string text, int progress);
}
