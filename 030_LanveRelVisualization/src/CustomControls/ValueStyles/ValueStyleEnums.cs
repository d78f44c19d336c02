namespace LanveRel.Visualization.CustomControls.ValueStyles
{
	/// <summary>Where a value style item is placed in its cell (nine anchor points).</summary>
	public enum ItemPosition
	{
		TopLeft, TopCenter, TopRight,
		CenterLeft, Center, CenterRight,
		ButtomLeft, ButtomCenter, ButtomRight
	}

	/// <summary>Side of the cell that holds the data area.</summary>
	public enum AreaPosition { Top, Left, Right }

	/// <summary>Direction in which value bars grow; stored as its int value.</summary>
	public enum BarAllignment { Horizontal, Vertical }
}
