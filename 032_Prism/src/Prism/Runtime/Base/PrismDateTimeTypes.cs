namespace Prism.Runtime.Base
{
	/// <summary>
	/// MonthView is 0 and is the default.
	/// </summary>
	public enum PrismDateTimeTypes
	{
		MonthView,
		YearView,
		// Other names callers use.
		EMonth = MonthView,
		EYear = YearView

	}
}
