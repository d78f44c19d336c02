namespace LanveRel.Visualization.Canvas.Timeline.Functions
{
	/// <summary>
	/// An easing function of an animation: maps the elapsed part of the animation (0..1) to the
	/// part of the change applied.
	/// </summary>
	public interface IFunc
	{
		double GetValue(double input);
	}
}
