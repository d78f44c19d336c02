namespace LanveRel.Visualization.Canvas.GraphicElements
{
	public enum ButtonStyles : int
	{
		Arrow = 0,
		ThreeDots = 1,
	}

	/// <summary>
	/// None = 0 is the default value of an uninitialised FocusTypes field.
	/// </summary>
	public enum FocusTypes : short
	{
		None = 0,
		DoubleClick = 1,
		SingleClick = 2,
		Disabled = 3,
	}

	public enum TextBoxType : int
	{
		String = 0,
		Integer = 1,
		Natural = 2,
		Double = 3,
	}
}
