/*
 * Converts one desktop chart axis into a dynamic axis object whose properties are set by name, for
 * the migrated chart. The method reads direction, side, enablement, scale type, title, line,
 * labels, range, strip line, grids and tick marks from the Axis, in that order. Title, labels and
 * dash styles are delegated to the ConvertAxisTitle, ConvertAxisLabels and ConvertLineStyle
 * helpers of the same partial class. Later blocks can overwrite interval properties set by earlier
 * ones, so the order of the grid and tick sections decides the result.
 */
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.GridServices;
using System.Windows.Forms;
using Prism.Runtime.Common;
using Prism.Libraries.QuestionComposition;
using System.Drawing.Imaging;
using Prism.Dravovex;
using System.Dynamic;
using LanveRel.Visualization;
using Dundas.Charting.WinControl;

namespace Prism.Service.Migration
{
    // the desktop chart (Prism.Service.ChartDocument of the enclosing namespace is the service one)
    using ChartDocument = LanveRel.InformationSharing.Documents.ChartDocument;

    public static partial class ChartFormattingMapper
    {
        #region ChartStyling

        /// <summary>
        /// forceReverse and forceOpposite let the caller override the axis's own direction and
        /// side; the dynamic axis object is returned even when the axis is disabled.
        /// </summary>
        private static object ConvertChartAxis(ChartDocument desktopDoc, Axis axis, bool isPrimary, bool forceReverse, bool forceOpposite)
        {
            dynamic a = newd.Activate().axis();

            a.reversed = axis.Reverse;

            if (forceReverse)
            {
                a.reversed = true;
            }

            var isSecondaryAxis = false;
            if (!isPrimary)
            {
                isSecondaryAxis = true;
            }

            // invert the check for non-secondary
            if (forceOpposite)
            {
                // forceOpposite flips the side chosen from isPrimary: a primary axis with
                // forceOpposite gets opposite = true, while a secondary axis with forceOpposite
                // leaves opposite unset.
                isSecondaryAxis = !isSecondaryAxis;
            }

            if (isSecondaryAxis)
            {
                a.opposite = true;
            }

            // A disabled axis returns early with hidden labels and an empty title, so its scale,
            // colors, grids and ticks are never mapped.
            if (axis.Enabled == AxisEnabled.False)
            {
                a.enabled = false;
                a.title = "";
                a.labels = newd.Activate().labels(new
                {
                    visible = false
                });
                return a;
            }
            if (axis.Logarithmic)
            {
                a.type = "logarithmic";
            }
            dynamic t = ConvertAxisTitle(axis);

            if (t != null)
            {
                a.title = t;
            }

            a.lineColor = axis.LineColor.ToWebColorString();
            a.lineWidth = axis.LineWidth;

            dynamic labeling = ConvertAxisLabels(desktopDoc, axis);

            if (labeling != null)
            {
                a.labels = labeling;
            }
            // Range limits are copied only for non-X axes and only when set; a NaN bound leaves
            // min or max unassigned.
            if (!double.IsNaN(axis.Minimum) && !axis.IsX())
            {
                a.min = axis.Minimum;
            }
            if (!double.IsNaN(axis.Maximum) && !axis.IsX())
            {
                a.max = axis.Maximum;
            }

            if (axis.StripLines.Count > 0)
            {
                // Only the first strip line's back color becomes the alternate grid color; any
                // further strip lines are ignored.
                a.alternateGridColor = axis.StripLines[0].BackColor.ToWebColorString(WebColorTransparentMode.HexAARRGGBB);
            }

            if (axis.MajorGrid.Enabled)
            {
                a.gridLineColor = axis.MajorGrid.LineColor.ToWebColorString(WebColorTransparentMode.HexAARRGGBB);
                a.gridLineWidth = axis.MajorGrid.LineWidth;

                a.gridLineDashStyle = ConvertLineStyle(axis.MajorGrid.LineStyle);

                // A major tick interval below 1, NaN or infinite clears tickInterval. Otherwise
                // the label interval wins over the major grid interval, and the int cast truncates
                // fractions.
                if (axis.MajorTickMark.Interval < 1d || double.IsNaN(axis.MajorTickMark.Interval) || double.IsInfinity(axis.MajorTickMark.Interval))
                {
                    a.tickInterval = null;
                }
                else
                {
                    if (axis.LabelStyle.Interval > 0)
                    {
                        a.tickInterval = (int)axis.LabelStyle.Interval;
                    }
                    else
                    {
                        if (axis.MajorGrid.Interval > 0)
                        {
                            a.tickInterval = (int)axis.MajorGrid.Interval;
                        }
                    }
                }
            }
            else
            {
                a.gridLineWidth = 0;
            }


            // This block runs after the grid block, so when tick marks are enabled their interval
            // replaces any tickInterval chosen there; for example, a grid interval of 5 and a tick
            // mark interval of 2.7 give a tickInterval of 2.
            if (axis.MajorTickMark.Enabled)
            {
                a.tickmarkPlacement = "on";
                a.tickColor = axis.MajorTickMark.LineColor.ToWebColorString(WebColorTransparentMode.HexAARRGGBB);
                a.tickWidth = axis.MajorTickMark.LineWidth;

                if (axis.MajorTickMark.Interval < 1d || double.IsNaN(axis.MajorTickMark.Interval) || double.IsInfinity(axis.MajorTickMark.Interval))
                {
                    a.tickInterval = null;
                }
                else
                {
                    a.tickInterval = (int)axis.MajorTickMark.Interval;

                }
            }
            else
            {
                a.tickWidth = 0;
            }

            if (axis.MinorGrid.Enabled)
            {
                a.minorGridLineColor = axis.MinorGrid.LineColor.ToWebColorString(WebColorTransparentMode.HexAARRGGBB);
                a.minorGridLineWidth = axis.MinorGrid.LineWidth;

                a.minorGridLineDashStyle = ConvertLineStyle(axis.MinorGrid.LineStyle);

                // A minor grid interval under 1, or one that is not finite, becomes "auto" instead
                // of a number.
                if (axis.MinorGrid.Interval < 1d || double.IsNaN(axis.MinorGrid.Interval) || double.IsInfinity(axis.MinorGrid.Interval))
                {
                    a.minorTickInterval = "auto";
                }
                else
                {
                    a.minorTickInterval = (int)axis.MinorGrid.Interval;
                }
            }
            else
            {
                a.minorGridLineWidth = 0;
            }

            // As with the major pair, an enabled minor tick mark overwrites the minorTickInterval
            // set by the minor grid block.
            if (axis.MinorTickMark.Enabled)
            {
                a.minorTickColor = axis.MinorTickMark.LineColor.ToWebColorString(WebColorTransparentMode.HexAARRGGBB);
                a.minorTickWidth = axis.MinorTickMark.LineWidth;

                if (axis.MinorTickMark.Interval < 1d || double.IsNaN(axis.MinorTickMark.Interval) || double.IsInfinity(axis.MinorTickMark.Interval))
                {
                    a.minorTickInterval = "auto";
                }
                else
                {
                    a.minorTickInterval = (int)axis.MinorTickMark.Interval;

                }
            }
            else
            {
                a.minorTickWidth = 0;
            }

            return a;
        }

        #endregion
    }
}
