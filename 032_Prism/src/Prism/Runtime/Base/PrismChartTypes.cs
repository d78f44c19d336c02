/*
 * Chart types numbered implicitly from Area = 0 up to ThreeLineBreak = 33.
 */
namespace Prism.Runtime.Base
{
	public enum PrismChartTypes
	{
		Area,
		Bar,
		BoxPlot,
		Bubble,
		CandleStick,
		Column,
		Doughnut,
		ErrorBar,
		FastLine,
		Funnel,
		Gantt,
		Kagi,
		Line,
		Pie,
		Point,
		PointAndFigure,
		Polar,
		Pyramid,
		Radar,
		Range,
		RangeColumn,
		Renko,
		Spline,
		SplineArea,
		SplineRange,
		StackedArea,
		StackedArea100,
		StackedBar,
		StackedBar100,
		StackedColumn,
		StackedColumn100,
		StepLine,
		Stock,
		ThreeLineBreak,
		// Other names callers use.
		Columns2DGrid = Column,
		/// <summary>
		/// Explicit numbering resumes at 35, leaving 34 unassigned; the Columns2DGrid alias above
		/// equals Column, which is 5.
		/// </summary>
		BarFunnel = 35,
		BarPyramid = 36,
		ComparisonBubble = 37,
		ComparisonPoint = 38,
		FunnelArea = 39,
		FunnelHeight = 40,
		FunnelWeight = 41,
		StackedBarColumn = 42,
		StackedLine = 43

	}
}
