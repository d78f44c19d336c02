/*
 * Holds the string constants and small builders used to configure charts. It groups named data
 * point format codes, builders of JavaScript expression text for data labels, default series and
 * margin settings, and the allowed option values for markers, lines, series types, legends, axis
 * titles, stacking and tick placement. The builders only join their arguments into source text and
 * evaluate nothing, so each member name passed in must be a valid expression wherever the output
 * is used.
 */
namespace Prism.Service
{
    public static class ChartFormatting
    {
		public const string MeasuresSeriesName = "measures";

		#region DataPointFormatting

		public static class DataPointFormatting
		{
			#region Formats

			/// <summary>
			/// Each code is a string of the letters x, y and p in a set order, and c stands alone;
			/// letter order matters, so XY and YX are different codes.
			/// </summary>
			public const string X = "x";
			public const string Y = "y";
			public const string XY = "xy";
			public const string YX = "yx";
			public const string P = "p";
			public const string C = "c";
			public const string PX = "px";
			public const string XP = "xp";
			public const string PY = "py";
			public const string YP = "yp";
			public const string PYX = "pyx";
			public const string YPX = "ypx";
			public const string XPY = "xpy";
			public const string XYP = "xyp";

			#endregion

			#region Methods

			/// <summary>
			/// Example: Currency("this.y", 2) yields "!this.y ? null : '$'+this.y.toFixed(2)".
			/// Because 0 is falsy in JavaScript, a zero value gives null, just as a missing one
			/// does.
			/// </summary>
			public static string Currency(string valueMember, int decimals)
			{
				return "!" + valueMember + " ? null : " + "'$'+" + valueMember + ".toFixed(" + decimals + ")";
			}

			/// <summary>
			/// The decimals count is written straight into the toFixed call, so it must be a count
			/// that toFixed accepts.
			/// </summary>
			public static string Value(string valueMember, int decimals)
			{
				return "!" + valueMember + " ? null : " + valueMember + ".toFixed(" + decimals + ")";
			}

			/// <summary>
			/// The guard tests only the value member, so a point with a value but no label still
			/// renders the bold tag around an undefined label.
			/// </summary>
			public static string ValueAndAxisLabel(string valueMember, string axisLabelMember, int decimals)
			{
				return "!" + valueMember + " ? null : " + "'<b>'+" + axisLabelMember + "+'</b><br/>'+" + valueMember + ".toFixed(" + decimals + ")";
			}

			public static string Percent(string percentageMember, int decimals)
			{
				return "!" + percentageMember + " ? null : " + percentageMember + ".toFixed(" + decimals + ")";
			}
			
			/// <summary>
			/// Returns the member text unchanged, with no null guard, unlike the other builders.
			/// </summary>
			public static string AxisLabel(string axisLabelMember)
			{
				return axisLabelMember;
			}

			/// <summary>
			/// Example: PercentAndAxisLabel("p", "n", 1) yields "!p ? null :
			/// '&lt;b&gt;'+n+'&lt;/b&gt;&lt;br/&gt;'+p.toFixed(1)+' %'", which gives the label in
			/// bold, a line break, then the percentage with a trailing percent sign.
			/// </summary>
			public static string PercentAndAxisLabel(string percentageMember, string axisLabelMember, int decimals)
			{
				return "!" + percentageMember + " ? null : " + "'<b>'+" + axisLabelMember + "+'</b><br/>'+" + percentageMember + ".toFixed(" + decimals + ")"+ "+' %'";
			}

			#endregion
		}

		#endregion

		#region Defaults

		public static class Defaults
		{
			/// <summary>
			/// A value of 0 gives series square corners.
			/// </summary>
			public const int Series_borderRadius = 0;
			/// <summary>
			/// The four margin numbers form one comma-separated string, not an array, so users must
			/// pass or parse it as a whole.
			/// </summary>
			public const string Margin = "50, 200, 60, 170";
		} 

		#endregion

		#region PropertyValues

		public static class PropertyValues
		{
			#region Marker Style

			public const string MarkerStyle_circle = "circle";
			public const string MarkerStyle_square = "square";
			public const string MarkerStyle_diamond = "diamond";
			public const string MarkerStyle_triangle = "triangle";
			public const string MarkerStyle_triangledown = "triangle-down"; 

			#endregion

			#region Line Styles

			public const string LineStyle_dot = "dot";
			public const string LineStyle_dash = "dash";
			public const string LineStyle_longdash = "longdash";
			public const string LineStyle_dashdot = "dashdot";
			public const string LineStyle_longdashdot = "longdashdot";
			public const string LineStyle_longdashdotdot = "longdashdot";
			public const string LineStyle_shortdashdot = "shortdashdot";
			public const string LineStyle_shortdot = "shortdot";
			public const string LineStyle_solid = "solid";
			public const string LineStyle_shortdash = "shortdash";

			#endregion

			#region Series Types

			public const string SeriesType_line = "line";
			public const string SeriesType_spline = "spline";
			public const string SeriesType_area = "area";
			public const string SeriesType_areaspline = "areaspline";
			public const string SeriesType_column = "column";
			public const string SeriesType_bar = "bar";
			public const string SeriesType_pie = "pie";
			public const string SeriesType_scatter = "scatter"; 

			#endregion

			#region Legend Layouts

			public const string LegendLayout_horizontal = "horizontal";
			public const string LegendLayout_vertical = "vertical";

			#endregion

			#region Legend Alignments

			public const string LegendAlignment_top = "top";
			public const string LegendAlignment_bottom = "bottom";
			public const string LegendAlignment_middle = "middle";
			public const string LegendAlignment_left = "left";
			public const string LegendAlignment_center = "center";
			public const string LegendAlignment_right = "right"; 

			#endregion

			#region Axis Title Alignments

			public const string AxisTitleAlignment_low = "low";
			public const string AxisTitleAlignment_center = "center";
			public const string AxisTitleAlignment_high = "right";

			#endregion

			#region Series Stacking

			public const string SeriesStacking_normal = "normal";
			public const string SeriesStacking_percent = "percent";

		#endregion

			#region Axis Tick Placements

			public const string AxisTickPlacement_between = "between";
			public const string AxisTickPlacement_on = "on"; 
	#endregion
		} 

		#endregion
	}
}
