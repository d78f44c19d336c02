/*
 * Declares a void callback type that takes a single ButtonExeArgs argument.
 */
namespace LanveRel.Visualization.Canvas.CanvasHeader
{
	public delegate void ButtonExecutionDelegate(ButtonExeArgs args);
}
