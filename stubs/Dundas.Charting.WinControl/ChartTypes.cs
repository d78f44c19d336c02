// Stand-in for Dundas Chart for Windows Forms (Dundas.Charting.WinControl.ChartTypes): how the
// chart draws each series chart type (the stand-in's painter asks it).
namespace Dundas.Charting.WinControl.ChartTypes
{
	public static class ChartTypeInfo
	{
		/// <summary>Pie and doughnut: one circle, a slice per point, no axes.</summary>
		public static bool IsCircular(SeriesChartType type)
		{
			return type == SeriesChartType.Pie || type == SeriesChartType.Doughnut;
		}

		/// <summary>Bar types: values run along the horizontal axis.</summary>
		public static bool IsHorizontal(SeriesChartType type)
		{
			return type == SeriesChartType.Bar || type == SeriesChartType.StackedBar || type == SeriesChartType.StackedBar100;
		}

		/// <summary>Line and point types: points joined by lines instead of filled columns.</summary>
		public static bool IsLine(SeriesChartType type)
		{
			return type == SeriesChartType.Line || type == SeriesChartType.Spline || type == SeriesChartType.StepLine
				|| type == SeriesChartType.FastLine || type == SeriesChartType.Point || type == SeriesChartType.FastPoint;
		}
	}
}
