namespace LanveRel.Visualization.DateTimeControls.MonthView
{
	/// <summary>
	/// Tag put on the margin shapes of a DayBox, so a hit test in MonthDaysPanel can tell the
	/// day's left margin from its other shapes.
	/// </summary>
	public enum DayMargins
	{
		Left
	}
}
