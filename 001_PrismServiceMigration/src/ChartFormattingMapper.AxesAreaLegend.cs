/*
 * Maps a desktop Dundas chart's axes, plot area and legend into dynamic Highcharts-style option
 * objects. SetChartAxes checks which axes the series actually use, derives reverse and opposite
 * flags from that, and writes xAxis and yAxis onto a caller-supplied object through
 * ConvertChartAxes. ConvertChartArea and ConvertChartLegend each build a standalone object from
 * the view's colours, theme and first legend.
 */
using System;
using System.Dynamic;
using System.Linq;
using System.Drawing;
using Dundas.Charting.WinControl;
using LanveRel.InformationSharing;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using Prism.Runtime.AES;
using Prism.Dravovex;

namespace Prism.Service.Migration
{
    // the desktop chart (Prism.Service.ChartDocument of the enclosing namespace is the service one)
    using ChartDocument = LanveRel.InformationSharing.Documents.ChartDocument;

    public static partial class ChartFormattingMapper
    {
        /// <summary>
        /// Returns a two-element array of primary then secondary axis when the secondary axis is
        /// enabled or some series uses it, otherwise the primary axis object alone; the bool
        /// argument is true for the first axis and false for the second.
        /// </summary>
        static object ConvertChartAxes(
            ChartDocument desktopDoc,
            Axis axisa, Axis axisb, bool hasa, bool hasb,
            bool forceReverse, bool forceOpposite)
        {
            if (axisb.Enabled == AxisEnabled.True || hasb)
                return newd.Array(
                    ConvertChartAxis(desktopDoc, axisa, true, forceReverse, forceOpposite),
                    ConvertChartAxis(desktopDoc, axisb, false, forceReverse, forceOpposite));
            else
                return ConvertChartAxis(desktopDoc, axisa, true, forceReverse, forceOpposite);
        }

        static void SetChartAxes(
            ChartView desktopView,
            object output)
        {
            // With no series all four flags are false, so only an enabled secondary axis can still
            // produce an array.
            bool hasPrimaryXAxis = desktopView.Series.OfType<Series>().Any(s => s.XAxisType == AxisType.Primary);
            bool hasSecondaryXAxis = desktopView.Series.OfType<Series>().Any(s => s.XAxisType == AxisType.Secondary);

            bool hasPrimaryYAxis = desktopView.Series.OfType<Series>().Any(s => s.YAxisType == AxisType.Primary);
            bool hasSecondaryYAxis = desktopView.Series.OfType<Series>().Any(s => s.YAxisType == AxisType.Secondary);

            // The flags cross over: X reversal becomes forceOpposite for the y axes and Y reversal
            // becomes forceOpposite for the x axes, while forceReverse is always false. For
            // example, a primary-X series with AxisX.Reverse set makes yAxis opposite.
            bool reverseForUnitChange = hasPrimaryXAxis && desktopView.ChartArea.AxisX.Reverse;

            bool reverseForOrientationChange =
                    (hasPrimaryYAxis && desktopView.ChartArea.AxisY.Reverse)
                    || (hasSecondaryYAxis && desktopView.ChartArea.AxisY2.Reverse);

            dobject.Set(output, "xAxis", ConvertChartAxes(desktopView.ChartDoc, desktopView.ChartArea.AxisX, desktopView.ChartArea.AxisX2, hasPrimaryXAxis, hasSecondaryXAxis, false, reverseForOrientationChange));
            dobject.Set(output, "yAxis", ConvertChartAxes(desktopView.ChartDoc, desktopView.ChartArea.AxisY, desktopView.ChartArea.AxisY2, hasPrimaryYAxis, hasSecondaryYAxis, false, reverseForUnitChange));
        }

        static object ConvertChartArea(ChartView desktopView, SeriesChartType defaultSeriesType)
        {
            // The plot background comes from the theme's ChartBackground entry, and the outer
            // background comes from the chart area's BackColor.
            var data = newd.Activate().chart(
                new
                {
                    type = ConvertToHighchartsSeriesType(defaultSeriesType),
                    plotBackgroundColor = desktopView.Theme[Prism.Runtime.AES.IntelliTheme.ThemeBodyColorDefs.ChartBackground].MainColor.ToWebColorString(),
                    backgroundColor = desktopView.ChartArea.BackColor.ToWebColorString()
                });

            return data;
        }

        static object ConvertChartLegend(ChartView desktopView)
        {
            // Only the first legend is mapped; if there is none, the output is a disabled legend.
            var desktopLegend = desktopView.Legends.OfType<Legend>().FirstOrDefault();
            if (desktopLegend == null)
                return newd.Activate().legend(new { enabled = false });

            var verticalAlignment = ConvertLegendVerticalAlignment(desktopLegend);
            var horizontalAlignment = ConvertLegendHorizontalAlignment(desktopLegend);

            // Floating is always false, and the shadow follows whether the legend docks inside the
            // chart area.
            var output = newd.Activate().legend(
                new
                {
                    backgroundColor = desktopLegend.BackColor.ToWebColorString(),
                    enabled = desktopLegend.Enabled,
                    floating = false,
                    layout = ConvertLegendStyle(desktopLegend.LegendStyle, verticalAlignment, horizontalAlignment),
                    verticalAlign = verticalAlignment,
                    align = horizontalAlignment,
                    shadow = desktopLegend.DockInsideChartArea,
                    itemStyle = ConvertLabel(desktopLegend.Font, desktopLegend.FontColor)
                });

            // A border is written only for a colour that is not fully transparent (alpha above 0)
            // with a set dash style; otherwise the width is forced to 0.
            if (desktopLegend.BorderColor.A > 0 && desktopLegend.BorderStyle != ChartDashStyle.NotSet)
            {
                output.borderColor = desktopLegend.BorderColor.ToWebColorString();
                output.borderRadius = 1;
                output.borderWidth = desktopLegend.BorderWidth;
            }
            else
            {
                output.borderWidth = 0;
            }

            // Docked legends are nudged inward: y is 8 for top and -8 for bottom, and x is 60 for
            // left and -60 for right. Other alignments leave x or y unset.
            if (desktopLegend.DockInsideChartArea)
            {
                if (verticalAlignment == "top")
                    output.y = 8;
                else if (verticalAlignment == "bottom")
                    output.y = -8;

                if (horizontalAlignment == "left")
                    output.x = 60;
                else if (horizontalAlignment == "right")
                    output.x = -60;
            }
            else
            {
                // Gives space between chart and legend
                output.margin = 8;
            }

            // The returned object wraps the options under legend, built by newd.Activate().
            return output;
        }
    }
}
