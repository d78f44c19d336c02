/*
 * Applies preset looks, called templates, for radar, polar, funnel and pyramid charts to a Dundas
 * chart and returns the chosen preset's display name. Each of the four methods works the same way:
 * it resets series attributes, borders, markers and axis settings, then switches on templateIndex
 * to set the chart type and drawing attributes. An index with no matching case returns an empty
 * name, but the reset has still been applied. Chart type changes only for series bound to the
 * chart area named Default. The pyramid method also reads ThreeDCheckBox to pick its circular base
 * and its returned name.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dundas.Charting.WinControl;

namespace LanveRel.InformationSharing.Dialogs.Chart
{
    #region Class -- TemplatesEditor

    public partial class TemplatesEditor : ChartTabBase
    {
        #region Methods (4)

        #region Private Methods (4)

        /// <summary>
        ///  Sets radar chart properties
        /// </summary>
        /// <param name="chart">Reference to the chart object</param>
        /// <param name="templateIndex">Template type</param>
        /// <returns>Name of the template</returns>
        private String SetRadarChartProperties(Dundas.Charting.WinControl.Chart chart, int templateIndex)
        {
            // Clears the styling that earlier templates left on every series before the new
            // template is applied. Without this step, attributes from a previous choice such as
            // the polygon area style would carry over into the new one. This runs even when templateIndex
            // matches no template, so an unknown value still leaves the series reset and returns
            // an empty name.
            foreach (Series series in chart.Series)
            {
                // DeleteAttribute removes the named custom attribute from the series, so each case
                // below starts from a series without that attribute. An attribute then stays unset
                // unless the chosen case writes it again.
                series.DeleteAttribute("PointWidth");
                series.DeleteAttribute("AreaDrawingStyle");
                series.DeleteAttribute("CircularLabelsStyle");
                series.DeleteAttribute("RadarDrawingStyle");
                // These lines set a common baseline: an empty border colour, width 1, a solid dash
                // style, no marker and marker size 5. Each case then overrides only what it needs,
                // so a line template raises BorderWidth from 1 to 2 while the area templates keep
                // 1.
                series.BorderColor = Color.Empty;
                series.BorderWidth = 1;
                series.MarkerStyle = MarkerStyle.None;
                series.BorderStyle = ChartDashStyle.Solid;
                series.MarkerSize = 5;
            }
            // Only the area named Default has its border colour cleared, while the loop below
            // touches every chart area by index.
            chart.ChartAreas["Default"].BorderColor = Color.Empty;
            // For each chart area, this turns on the x-axis margin and sets both y-axes back to
            // normal direction. A reversed axis left by an earlier setting therefore does not
            // carry into the new template.
            for (int index2 = 0; index2 < chart.ChartAreas.Count; ++index2)
            {
                chart.ChartAreas[index2].AxisX.Margin = true;
                chart.ChartAreas[index2].AxisY.Reverse = false;
                chart.ChartAreas[index2].AxisY2.Reverse = false;
            }
            // An alpha of 120 out of 255 gives a semi-transparent black line for the Default
            // area's y-axis.
            chart.ChartAreas["Default"].AxisY.LineColor = Color.FromArgb(120, Color.Black);
            switch (templateIndex)
            {
                // Case 0 is the plain radar area template. It sets only the chart type and
                // RadarDrawingStyle and keeps every other baseline value from the reset.
                case 0:
                    foreach (Series series in chart.Series)
                    {
                        // Series.ChartArea holds the area's name as a string, so comparing it with
                        // the Default area's Name selects only the series plotted there. Series in
                        // other areas keep their chart type and styling.
                        if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                        {
                            series.ChartType = "Radar";
                            series["RadarDrawingStyle"] = "Area";
                        }
                    }
                    return "Radar Area";
                case 1:
                    foreach (Series series in chart.Series)
                    {
                        if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                        {
                            series.ChartType = "Radar";
                            // The line templates raise BorderWidth from the baseline 1 to 2 and
                            // add a shadow offset of 1, while RadarDrawingStyle "Line" selects the
                            // line form.
                            series.BorderWidth = 2;
                            series.ShadowOffset = 1;
                            series["RadarDrawingStyle"] = "Line";
                        }
                    }
                    return "Radar Line";
                case 2:
                    foreach (Series series in chart.Series)
                    {
                        if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                        {
                            series.ChartType = "Radar";
                            // The marker border uses alpha 200 with RGB 64, 64, 64, a mostly
                            // opaque dark grey. The marker shape itself stays at the baseline
                            // MarkerStyle.None.
                            series.MarkerBorderColor = Color.FromArgb(200, 64, 64, 64);
                            series.ShadowOffset = 1;
                            series["RadarDrawingStyle"] = "Marker";
                        }
                    }
                    return "Radar Marker";
                case 3:
                    foreach (Series series in chart.Series)
                    {
                        if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                        {
                            series.ChartType = "Radar";
                            series["RadarDrawingStyle"] = "Area";
                            // Case 3 equals case 0 plus AreaDrawingStyle "Polygon". Because the
                            // reset deletes AreaDrawingStyle first, choosing case 0 after case 3
                            // drops the polygon shape again.
                            series["AreaDrawingStyle"] = "Polygon";
                        }
                    }
                    return "Radar Area Polygon";
                case 4:
                    foreach (Series series in chart.Series)
                    {
                        if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                        {
                            series.ChartType = "Radar";
                            series.BorderWidth = 2;
                            series.ShadowOffset = 1;
                            series["RadarDrawingStyle"] = "Line";
                            // Case 4 combines case 1's line settings with the polygon area style
                            // from case 3.
                            series["AreaDrawingStyle"] = "Polygon";
                        }
                    }
                    return "Radar Line Polygon";
                case 5:
                    foreach (Series series in chart.Series)
                    {
                        if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                        {
                            series.ChartType = "Radar";
                            series.MarkerBorderColor = Color.FromArgb(200, 64, 64, 64);
                            // Case 5 sets a visible marker, Circle, overriding the baseline
                            // MarkerStyle.None. The marker is drawn at the baseline size of 5 with
                            // the same dark grey border as case 2.
                            series.MarkerStyle = MarkerStyle.Circle;
                            series.BorderWidth = 2;
                            series.ShadowOffset = 1;
                            series["RadarDrawingStyle"] = "Line";
                            series["AreaDrawingStyle"] = "Polygon";
                        }
                    }
                    return "Radar Line Marker Polygon";
                // Any templateIndex outside 0 to 5 returns an empty name, after the reset has already been
                // applied.
                default:
                    return "";
            }
        }

        /// <summary>
        ///  Sets Polar chart properties
        /// </summary>
        /// <param name="chart">Reference to the chart object</param>
        /// <param name="templateIndex">Template type</param>
        /// <returns>Name of the template</returns>
        private String SetPolarChartProperties(Dundas.Charting.WinControl.Chart chart, int templateIndex)
        {

            // This reset repeats the radar method's reset step for step, including the
            // Default-area border and the per-area axis loop.
            foreach (Series series in chart.Series)
            {
                series.DeleteAttribute("PointWidth");
                series.DeleteAttribute("AreaDrawingStyle");
                series.DeleteAttribute("CircularLabelsStyle");
                series.DeleteAttribute("RadarDrawingStyle");
                series.BorderColor = Color.Empty;
                series.BorderWidth = 1;
                series.MarkerStyle = MarkerStyle.None;
                series.BorderStyle = ChartDashStyle.Solid;
                series.MarkerSize = 5;
            }
            chart.ChartAreas["Default"].BorderColor = Color.Empty;
            for (int index2 = 0; index2 < chart.ChartAreas.Count; ++index2)
            {
                chart.ChartAreas[index2].AxisX.Margin = true;
                chart.ChartAreas[index2].AxisY.Reverse = false;
                chart.ChartAreas[index2].AxisY2.Reverse = false;
            }
            chart.ChartAreas["Default"].AxisY.LineColor = Color.FromArgb(120, Color.Black);
            // The polar cases set PolarDrawingStyle to choose between line and marker drawing.
            // Cases 2 and 3 add AreaDrawingStyle "Polygon" to cases 0 and 1.
            switch (templateIndex)
            {
                case 0:
                    foreach (Series series in chart.Series)
                    {
                        if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                        {
                            series.ChartType = "Polar";
                            // As in the radar line templates, line drawing comes with BorderWidth
                            // 2 and a shadow offset of 1.
                            series["PolarDrawingStyle"] = "Line";
                            series.BorderWidth = 2;
                            series.ShadowOffset = 1;
                        }
                    }
                    return "Polar LIne";
                case 1:
                    foreach (Series series in chart.Series)
                    {
                        if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                        {
                            series.ChartType = "Polar";
                            series.MarkerBorderColor = Color.FromArgb(200, 64, 64, 64);
                            series.ShadowOffset = 1;
                            // The marker template keeps the baseline BorderWidth of 1 and gives
                            // the markers a dark grey border with alpha 200.
                            series["PolarDrawingStyle"] = "Marker";
                        }
                    }
                    return "Polar Marker";
                case 2:
                    foreach (Series series in chart.Series)
                    {
                        if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                        {
                            series.ChartType = "Polar";
                            series["PolarDrawingStyle"] = "Line";
                            series.BorderWidth = 2;
                            series.ShadowOffset = 1;
                            // Case 2 is case 0's line style plus the polygon area style. The reset
                            // deleted AreaDrawingStyle, so case 0 on its own does not inherit it.
                            series["AreaDrawingStyle"] = "Polygon";
                        }
                    }
                    return "PolarLinePolygon";
                case 3:
                    foreach (Series series in chart.Series)
                    {
                        if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                        {
                            series.ChartType = "Polar";
                            series.MarkerBorderColor = Color.FromArgb(200, 64, 64, 64);
                            series.ShadowOffset = 1;
                            series["PolarDrawingStyle"] = "Marker";
                            // Case 3 is case 1's marker style plus the polygon area style.
                            series["AreaDrawingStyle"] = "Polygon";
                        }
                    }
                    return "Polar Marker Polygon";
                // Any templateIndex outside 0 to 3 returns an empty name, after the reset has already been
                // applied.
                default:
                    return "";
            }
        }

        /// <summary>
        ///  Sets funnel chart properties
        /// </summary>
        /// <param name="chart">Reference to the chart object</param>
        /// <param name="templateIndex">Template type</param>
        /// <returns>Name of the template</returns>
        private String SetFunnelChartProperties(Dundas.Charting.WinControl.Chart chart, int templateIndex)
        {
            // This reset adds the funnel-specific attributes to the common list, so gap, label
            // placement, label style and funnel style choices from an earlier funnel template are
            // dropped before the new one is applied.
            foreach (Series series in chart.Series)
            {
                series.DeleteAttribute("PointWidth");
                series.DeleteAttribute("AreaDrawingStyle");
                series.DeleteAttribute("CircularLabelStyle");
                series.DeleteAttribute("RadarDrawingStyle");
                series.DeleteAttribute("FunnelPointGap");
                series.DeleteAttribute("FunnelLabelStyle");
                series.DeleteAttribute("FunnelOutsideLabelPlacement");
                series.DeleteAttribute("FunnelDrawingStyle");
                series.DeleteAttribute("FunnelStyle");
                series.BorderColor = Color.Empty;
                series.BorderWidth = 1;
                series.MarkerStyle = MarkerStyle.None;
                series.BorderStyle = ChartDashStyle.Solid;
                series.MarkerSize = 5;
            }
            chart.ChartAreas["Default"].BorderColor = Color.Empty;
            for (int index2 = 0; index2 < chart.ChartAreas.Count; ++index2)
            {
                chart.ChartAreas[index2].AxisX.Margin = true;
                chart.ChartAreas[index2].AxisY.Reverse = false;
                chart.ChartAreas[index2].AxisY2.Reverse = false;
            }
            // Unlike the radar and polar methods, the chart type is set here once for all funnel
            // templates, before the switch runs. Only series in the Default area become funnels,
            // but the font change below applies to every series.
            foreach (Series series in chart.Series)
            {
                if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                {
                    series.ChartType = "Funnel";
                }
                // The new Font takes only the existing family and a size of 6 points, so it is
                // built with the regular style whatever style the series font had before.
                series.Font = new Font(series.Font.FontFamily, 6);
            }
            // Every funnel case writes its attributes to all series, not only to those in the
            // Default area. Series in other areas therefore carry the funnel attributes while
            // keeping their own chart type.
            switch (templateIndex)
            {
                case 0:
                    foreach (Series series in chart.Series)
                    {
                        // Cases 0 and 1 differ only in the value written to FunnelStyle.
                        series["FunnelStyle"] = "YIsHeight ";
                    }
                    return "Funnel Variable Height";
                case 1:
                    foreach (Series series in chart.Series)
                    {
                        series["FunnelStyle"] = "YIsWidth ";
                    }
                    return "Funnel Variable Width";
                case 2:
                    foreach (Series series in chart.Series)
                    {
                        // Custom attributes take string values, so the gap is written as the text
                        // "3".
                        series["FunnelPointGap"] = "3";
                    }
                    return "Funnel with Gaps";
                case 3:
                    foreach (Series series in chart.Series)
                    {
                        // Cases 3 to 5 turn on ShowLabelAsValue so the points show value labels,
                        // then choose where those labels go through FunnelLabelStyle.
                        series.ShowLabelAsValue = true;
                        series["FunnelLabelStyle"] = "Inside";
                    }
                    return "Funnel Inside Labels";
                case 4:
                    foreach (Series series in chart.Series)
                    {
                        series.ShowLabelAsValue = true;
                        // Cases 4 and 5 both place outside labels on the right and differ only in
                        // FunnelLabelStyle, "Outside" against "OutsideInColumn".
                        series["FunnelLabelStyle"] = "Outside";
                        series["FunnelOutsideLabelPlacement"] = "Right";
                    }
                    return "Funnel Outside Labels";
                case 5:
                    foreach (Series series in chart.Series)
                    {
                        series.ShowLabelAsValue = true;
                        series["FunnelLabelStyle"] = "OutsideInColumn";
                        series["FunnelOutsideLabelPlacement"] = "Right";
                    }
                    return "Funnel Outside Column Labels";
                // Any templateIndex outside 0 to 5 returns an empty name, after the reset has already been
                // applied.
                default:
                    return "";
            }
        }

        /// <summary>
        ///  Sets pyramid chart properties
        /// </summary>
        /// <param name="chart">Reference to the chart object</param>
        /// <param name="templateIndex">Template type</param>
        /// <returns>Name of the template</returns>
        private String SetPyramidChartProperties(Dundas.Charting.WinControl.Chart chart, int templateIndex)
        {
            // This reset adds the pyramid-specific attributes to the common list before any
            // pyramid template is applied.
            foreach (Series series in chart.Series)
            {
                series.DeleteAttribute("PointWidth");
                series.DeleteAttribute("AreaDrawingStyle");
                series.DeleteAttribute("Circu;arLabelsStyle");
                series.DeleteAttribute("RadarDrawingStyle");
                series.DeleteAttribute("PyramidPointGap");
                series.DeleteAttribute("PyramidLabelStyle");
                series.DeleteAttribute("PyramidOutSideLabelPlacement");
                series.DeleteAttribute("Pyramid3DDrawingStyle");
                series.BorderColor = Color.Empty;
                series.BorderWidth = 1;
                series.MarkerStyle = MarkerStyle.None;
                series.BorderStyle = ChartDashStyle.Solid;
                series.MarkerSize = 5;
            }
            chart.ChartAreas["Default"].BorderColor = Color.Empty;
            for (int index2 = 0; index2 < chart.ChartAreas.Count; ++index2)
            {
                chart.ChartAreas[index2].AxisX.Margin = true;
                chart.ChartAreas[index2].AxisY.Reverse = false;
                chart.ChartAreas[index2].AxisY2.Reverse = false;
            }
            // As in the funnel method, Default-area series become pyramids before the switch, and
            // every series gets a 6-point regular font.
            foreach (Series series in chart.Series)
            {
                if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                {
                    series.ChartType = "Pyramid";
                }
                series.Font = new Font(series.Font.FontFamily, 6);
            }
            switch (templateIndex)
            {
                // Case 0 sets the pyramid type again and adds nothing else, leaving the plain
                // pyramid with the baseline settings.
                case 0:
                    foreach (Series series in chart.Series)
                    {
                        if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                        {
                            series.ChartType = "Pyramid";
                        }
                    }
                    return "Pyramid";
                case 1:
                    foreach (Series series in chart.Series)
                    {
                        if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                        {
                            series.ChartType = "Pyramid";
                            // The gap is written as the string "4" and applies only to
                            // Default-area series.
                            series["PyramidPointGap"] = "4";
                        }
                    }
                    return "Pyramid with Gaps";
                case 2:
                    foreach (Series series in chart.Series)
                    {
                        if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                        {
                            series.ChartType = "Pyramid";
                            series.ShowLabelAsValue = true;
                            series["PyramidLabelStyle"] = "Inside";
                        }
                        // This check sits outside the area test, so when the box is checked every
                        // series gets the circular base, including series in other areas.
                        if (ThreeDCheckBox.Checked)
                            series["Pyramid3DDrawingStyle"] = "CircularBase";

                    }
                    // The returned name follows the same check box. For example, template 2
                    // returns "Cylinder Inside Labels" when it is checked and "Pyramid Inside
                    // Labels" when it is not. The other cases ignore the box.
                    if (!ThreeDCheckBox.Checked)
                        return "Pyramid Inside Labels";
                    else
                        return "Cylinder Inside Labels";
                case 3:
                    foreach (Series series in chart.Series)
                    {
                        if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                        {
                            series.ChartType = "Pyramid";
                            series.ShowLabelAsValue = true;
                            // Case 3 shows value labels outside the pyramid without setting a
                            // placement attribute.
                            series["PyramidLabelStyle"] = "Outside";
                        }
                    }
                    return "Pyramid Outside Labels";
                case 4:
                    foreach (Series series in chart.Series)
                    {
                        if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                        {
                            series.ChartType = "Pyramid";
                            series.ShowLabelAsValue = true;
                            // Cases 4 and 5 both use the "OutsideInColumn" label style and differ
                            // only in placement, "Right" here and "Left" in case 5.
                            series["PyramidLabelStyle"] = "OutsideInColumn";
                            series["PyramidOutsideLabelPlacement"] = "Right";
                        }
                    }
                    return "Pyramid Outside Column Labels";
                case 5:
                    foreach (Series series in chart.Series)
                    {
                        if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                        {
                            series.ChartType = "Pyramid";
                            series.ShowLabelAsValue = true;
                            series["PyramidLabelStyle"] = "OutsideInColumn";
                            series["PyramidOutsideLabelPlacement"] = "Left";
                        }
                    }
                    return "Pyramid Outside Left Labels";
                // Any templateIndex outside 0 to 5 returns an empty name, after the reset has already been
                // applied.
                default:
                    return "";
            }
        }

        #endregion Private Methods

        #endregion Methods
    }

    #endregion
}
