namespace LanveRel.Visualization.DateTimeControls.MonthView
{
	/// <summary>Where the day text is drawn inside a day box (nine anchor points), or the selected value.</summary>
	public enum TextPosition
	{
		TopLeft, TopCenter, TopRight,
		CenterLeft, Center, CenterRight,
		ButtomLeft, ButtomCenter, ButtomRight,
		SelectedValue
	}
}
