namespace LanveRel.Visualization.Widgets
{
	/// <summary>Direction in which a bar grows.</summary>
	public enum BarAlignment { Horizontal, Vertical }

	/// <summary>Where a bar starts inside its cell.</summary>
	public enum BarPosition { Left, Center, Right }

	/// <summary>How a bar is painted.</summary>
	public enum BarStyle { Normal, Cylinder, DoubleCylinder, FrameBorder, SemiTransparent, Solid, TopLeftLight }

	/// <summary>Shape of a bar.</summary>
	public enum BarType { Normal, Circle, Gant, ProgressBar, Square, Star }
}
