// Stand-in for Dundas Chart for Windows Forms (Dundas.Charting.WinControl): the enumerations of
// the chart object model that the callers use.
using System;

namespace Dundas.Charting.WinControl
{
	public enum SeriesChartType
	{
		Point, FastPoint, Bubble, Line, Spline, StepLine, FastLine, Bar, StackedBar, StackedBar100, Column,
		StackedColumn, StackedColumn100, Area, SplineArea, StackedArea, StackedArea100, Pie, Doughnut, Stock,
		CandleStick, Range, SplineRange, Gantt, RangeColumn, Radar, RadarLine, Polar, ErrorBar, BoxPlot,
		Renko, ThreeLineBreak, Kagi, PointAndFigure, Funnel, Pyramid
	}

	public enum MarkerStyle { None, Square, Circle, Diamond, Triangle, Cross, Star4, Star5, Star6, Star10 }

	public enum ChartDashStyle { NotSet, Dash, DashDot, DashDotDot, Dot, Solid }

	public enum ChartHatchStyle
	{
		None, BackwardDiagonal, Cross, DarkDownwardDiagonal, DarkHorizontal, DarkUpwardDiagonal, DarkVertical,
		DashedDownwardDiagonal, DashedHorizontal, DashedUpwardDiagonal, DashedVertical, DiagonalBrick, DiagonalCross,
		Divot, DottedDiamond, DottedGrid, ForwardDiagonal, Horizontal, HorizontalBrick, LargeCheckerBoard,
		LargeConfetti, LargeGrid, LightDownwardDiagonal, LightHorizontal, LightUpwardDiagonal, LightVertical,
		NarrowHorizontal, NarrowVertical, OutlinedDiamond, Percent05, Percent10, Percent20, Percent25, Percent30,
		Percent40, Percent50, Percent60, Percent70, Percent75, Percent80, Percent90, Plaid, Shingle,
		SmallCheckerBoard, SmallConfetti, SmallGrid, SolidDiamond, Sphere, Trellis, Vertical, Wave, Weave,
		WideDownwardDiagonal, WideUpwardDiagonal, ZigZag
	}

	public enum GradientType { None, LeftRight, TopBottom, Center, DiagonalLeft, DiagonalRight, HorizontalCenter, VerticalCenter }

	[Flags]
	public enum AntiAliasing { None = 0, Text = 1, Graphics = 2, All = Text | Graphics }

	public enum LightStyle { None, Simplistic, Realistic }

	[Flags]
	public enum LabelsAutoFitStyle
	{
		None = 0, IncreaseFont = 1, DecreaseFont = 2, OffsetLabels = 4, LabelsAngleStep30 = 8,
		LabelsAngleStep45 = 16, LabelsAngleStep90 = 32, WordWrap = 64
	}

	public enum AxisEnabled { Auto, True, False }

	public enum AxisType { Primary, Secondary }

	public enum AxisName { X, Y, X2, Y2 }

	public enum ArrowsType { None, Triangle, SharpTriangle, Lines }

	public enum TickMarkStyle { None, Outside, Inside, Cross }

	public enum IntervalAutoMode { FixedCount, VariableCount }

	public enum LegendDocking { Top, Right, Bottom, Left }

	public enum LegendStyle { Column, Row, Table }

	public enum AreaAlignOrientation { Vertical = 1, Horizontal = 2, All = 3 }

	[Flags]
	public enum AreaAlignType { None = 0, Position = 1, PlotPosition = 2, Cursor = 4, AxesView = 8, All = 15 }

	public enum ChartColorPalette
	{
		None, Dundas, Kindergarten, Pastel, SemiTransparent, Light, Chocolate, Grayscale, Fire, EarthTones,
		Excel, Berry, Bright, DundasDark, DundasLight, DundasPastel, Emerald, SeaGreen
	}

	public enum ChartImageFormat { Jpeg, Png, Bmp, Tiff, Gif, Emf }

	public enum ChartElementType
	{
		Nothing, Title, PlottingArea, Axis, TickMarks, Gridlines, StripLines, AxisLabelImage, AxisLabels, AxisTitle,
		ScrollBarThumbTracker, ScrollBarSmallDecrement, ScrollBarSmallIncrement, ScrollBarLargeDecrement,
		ScrollBarLargeIncrement, DataPoint, DataPointLabel, LegendArea, LegendTitle, LegendHeader, LegendItem,
		Annotation, ChartTitle, BorderSkin, ChartArea, Legend, DataLabel, DataLabelSymbol
	}

	[Flags]
	public enum SerializationContent { Default = 1, Data = 2, Appearance = 4, All = Default | Data | Appearance }

	public enum TextAntiAliasingQuality { Normal, High, SystemDefault }

	public enum SerializationFormat { Xml, Binary }
}
