/*
 * Three template appliers for a chart-editing tab each take a Chart and a template index and
 * follow the same path. First they reset every series and every chart area, undoing attributes and
 * settings that earlier templates may have left. Then, for a recognised index, they set the chart
 * type and border styling of only those series bound to the area named "Default". Each returns the
 * template's display name, or an empty string when the index is unmatched. The range and Gantt
 * appliers read ThreeDCheckBox twice: once to switch 3D on or off for every area, and once to pick
 * which index table applies, so the checkbox state at call time decides both.
 */
namespace LanveRel.InformationSharing.Dialogs.Chart
{
    #region Using directives.

    using System;
    using System.Windows.Forms;

    using Dundas.Charting.WinControl;

    using LanveRel.Visualization;
    
    #endregion

    public partial class TemplatesEditor : ChartTabBase
    {
        #region SetHighPerformanceChartProperties.

        /// <summary>
        /// Applies a fast-line template to the chart and returns its display name. Only templateIndex == 0
        /// is recognised; any other value still runs the reset steps below but changes no chart
        /// type and returns an empty string.
        /// </summary>
        private string SetHighPerformanceChartProperties(Chart chart, int templateIndex)
        {
            // The reset pass covers every series, including those bound to other chart areas, so
            // styling left by a previously applied template does not carry into this one.
            foreach (Series series in chart.Series)
            {
                // This removes custom attributes that other templates can set; for example, the
                // flat Gantt thin-bar templates set PointWidth to "0.5", and deleting it returns
                // bars to the library default width.
                series.DeleteAttribute("PointWidth");
                series.DeleteAttribute("AreaDrawingStyle");
                series.DeleteAttribute("CircularLabelsStyle");
                series.DeleteAttribute("RadarDrawingStyle");

                // An empty border colour with width 1 and a solid dash gives plain lines. The
                // range and Gantt appliers instead set an explicit gray on each matched series.
                series.BorderColor = System.Drawing.Color.Empty;
                series.BorderWidth = 1;

                // Markers are hidden, yet MarkerSize is still put back to 5 so it does not keep a
                // size from earlier styling.
                series.MarkerStyle = MarkerStyle.None;
                series.BorderStyle = ChartDashStyle.Solid;
                series.MarkerSize = 5;
            }

            // Only the area named "Default" has its border colour cleared; any other areas keep
            // theirs.
            chart.ChartAreas["Default"].BorderColor = System.Drawing.Color.Empty;

            // Every area gets its X-axis margin turned on and both Y axes set back to normal
            // direction, undoing any reversal.
            for (int n = 0; n < chart.ChartAreas.Count; n++)
            {
                chart.ChartAreas[n].AxisX.Margin = true;

                chart.ChartAreas[n].AxisY.Reverse = false;
                chart.ChartAreas[n].AxisY2.Reverse = false;
            }

            switch (templateIndex)
            {
                case 0:
                    foreach (Series series in chart.Series)
                    {
                        // A series qualifies only when its ChartArea name equals the Default
                        // area's name, so series in other areas keep their chart type even though
                        // the reset above restyled them.
                        if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                        {
                            series.ChartType = "FastLine";
                        }
                    }
                    // For this template the returned display name matches the ChartType value that
                    // was set.
                    return "FastLine";                
                default:
                    // An unmatched index reaches here with the reset already applied to the chart.
                    return "";
            }
        }

        #endregion

        #region SetRangeChartProperties.

        /// <summary>
        /// Applies a range or spline-range template to the chart, in 3D or flat form depending on
        /// ThreeDCheckBox, and returns its display name. The 3D form accepts templateIndex 0 to 5 and the
        /// flat form only 0 to 2; any other value leaves the reset applied and returns an empty
        /// string.
        /// </summary>
        private string SetRangeChartProperties(Chart chart, int templateIndex)
        {
            // Deleting DrawingStyle means a "Cylinder" style set by a Gantt template does not
            // follow the series into a range chart.
            foreach (Series series in chart.Series)
            {
                series.DeleteAttribute("PointWidth");
                series.DeleteAttribute("DrawingStyle");
                series.DeleteAttribute("OpenCloseStyle");
                series.DeleteAttribute("ShowMarkerLines");
                series.DeleteAttribute("ShowOpenClose");

                // Unlike the fast-line reset, this does not clear the series BorderColor. Each
                // matched case sets its own gray, and an unmatched index leaves the previous
                // colour in place.
                series.BorderWidth = 1;

                series.MarkerStyle = MarkerStyle.None;
                series.BorderStyle = ChartDashStyle.Solid;
                series.MarkerSize = 5;
            }

            chart.ChartAreas["Default"].BorderColor = System.Drawing.Color.Empty;

            for (int n = 0; n < chart.ChartAreas.Count; n++)
            {
                // The margin is reset to false on every area, so only the cases that set it back
                // to true (index 2 and above) leave a gap before the first point.
                chart.ChartAreas[n].AxisX.Margin = false;
                chart.ChartAreas[n].AxisY.Reverse = false;
                chart.ChartAreas[n].AxisY2.Reverse = false;
                // 3D is switched on or off for every area to match the checkbox before the index
                // is examined, so even an unmatched index changes the 3D state.
                chart.ChartAreas[n].Area3DStyle.Enable3D = this.ThreeDCheckBox.Checked;
            }

            if (this.ThreeDCheckBox.Checked)
            {
                // Realistic lighting is applied only to the Default area and only in the 3D form.
                chart.ChartAreas["Default"].Area3DStyle.Light = LightStyle.Realistic;

                switch (templateIndex)
                {
                    case 0:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Range";
                                // FromArgb with three arguments gives an opaque dark gray (alpha
                                // 255).
                                series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Range";
                    case 1:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "SplineRange";
                                series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Spline Range";
                    case 2:
                        // In 3D, index 2 turns the margin on for the Default area only, whereas
                        // the flat index 2 below turns it on for every area.
                        chart.ChartAreas["Default"].AxisX.Margin = true;
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Range";
                                series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Range with Margin"; 
                    case 3:
                        for (int n = 0; n < chart.ChartAreas.Count; n++)
                        {
                            // RightAngleAxes and the margin are set on every area, not just
                            // Default, even though only Default's series change type.
                            chart.ChartAreas[n].Area3DStyle.RightAngleAxes = false;
                            chart.ChartAreas[n].AxisX.Margin = true;
                        }
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "SplineRange";
                                // With four arguments FromArgb takes alpha first: 120 out of 255
                                // makes the same gray about 47% opaque, so borders are fainter
                                // than in cases 0 to 2.
                                series.BorderColor = System.Drawing.Color.FromArgb(120, 64, 64, 64);
                                // ShowMarkers is written through the series' custom-attribute
                                // indexer, the same store that the DeleteAttribute calls above
                                // remove entries from.
                                series["ShowMarkers"] = "True";
                            }
                        }
                        return "Range with Drop Lines";
                    case 4:
                        for (int n = 0; n < chart.ChartAreas.Count; n++)
                        {
                            // Perspective is set on every area, together with the margin, before
                            // the Default area's series are switched to Range.
                            chart.ChartAreas[n].Area3DStyle.Perspective = 30;
                            chart.ChartAreas[n].AxisX.Margin = true;
                        }
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Range";
                                series.BorderColor = System.Drawing.Color.FromArgb(120, 64, 64, 64);
                            }
                        }
                        return "Range with Perspective";
                    case 5:
                        for (int n = 0; n < chart.ChartAreas.Count; n++)
                        {
                            // This case combines a perspective of 20 with a YAngle of 40 and an
                            // XAngle of 60 on every area, then uses SplineRange with translucent
                            // borders.
                            chart.ChartAreas[n].Area3DStyle.Perspective = 20;
                            chart.ChartAreas[n].Area3DStyle.YAngle = 40;
                            chart.ChartAreas[n].Area3DStyle.XAngle = 60;
                            chart.ChartAreas[n].AxisX.Margin = true;
                        }
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "SplineRange";
                                series.BorderColor = System.Drawing.Color.FromArgb(120, 64, 64, 64);
                            }
                        }
                        return "SplineRange with Perspective";
                    // Break rather than return, so control leaves the if/else and reaches the
                    // shared empty-string return at the end.
                    default:
                        break;
                }
            }
            else
            {
                // Flat indices 0 to 2 use the same chart types and names as the 3D ones, so
                // toggling the checkbox with index 0, 1 or 2 keeps the same named template.
                switch (templateIndex)
                {                     
                    case 0:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Range";
                                series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Range";
                    case 1:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "SplineRange";
                                series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Spline Range";
                    case 2:
                        // Here the margin is turned on for every area, which differs from the 3D
                        // index 2.
                        for (int n = 0; n < chart.ChartAreas.Count; n++)
                        {
                            chart.ChartAreas[n].AxisX.Margin = true;
                        }
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Range";
                                series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Range with Margin"; 
                    default:
                        break;
                }
            }

            // Reached by the default branch of either switch, after the reset and the 3D setting
            // are already on the chart.
            return "";
        }

        #endregion

        #region SetGanttRangeColumnChartProperties.

        /// <summary>
        /// Applies a Gantt or range-column template and returns its display name. Both the 3D and
        /// flat forms accept templateIndex 0 to 5, but the same index gives a different template in each;
        /// for example 1 is "Clustered Gantt" in 3D and "Gantt Side By Side" when flat.
        /// </summary>
        private string SetGanttRangeColumnChartProperties(Chart chart, int templateIndex)
        {
            // The reset list matches the range applier's plus DrawSideBySide, which the flat cases
            // set, so a template that does not set it falls back to the chart's default.
            foreach (Series series in chart.Series)
            {
                series.DeleteAttribute("PointWidth");
                series.DeleteAttribute("DrawingStyle");
                series.DeleteAttribute("OpenCloseStyle");
                series.DeleteAttribute("ShowMarkerLines");
                series.DeleteAttribute("ShowOpenClose");
                // For example, moving from flat index 3 (DrawSideBySide "False") to flat index 4
                // removes "False" here. Case 4 sets nothing, so the default side-by-side drawing
                // applies.
                series.DeleteAttribute("DrawSideBySide");

                series.BorderWidth = 1;

                series.MarkerStyle = MarkerStyle.None;
                series.BorderStyle = ChartDashStyle.Solid;
                series.MarkerSize = 5;
            }

            chart.ChartAreas["Default"].BorderColor = System.Drawing.Color.Empty;

            for (int n = 0; n < chart.ChartAreas.Count; n++)
            {
                // Unlike the range reset, the margin is turned on for every area, so bars at the
                // ends of the X axis are not clipped against it.
                chart.ChartAreas[n].AxisX.Margin = true;
                chart.ChartAreas[n].AxisY.Reverse = false;
                chart.ChartAreas[n].AxisY2.Reverse = false;
                chart.ChartAreas[n].Area3DStyle.Enable3D = this.ThreeDCheckBox.Checked;
            }

            if (this.ThreeDCheckBox.Checked)
            {
                // As in the range applier, realistic lighting is applied only to the Default area
                // when 3D is on.
                chart.ChartAreas["Default"].Area3DStyle.Light = LightStyle.Realistic;

                switch (templateIndex)
                {
                    case 0:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Gantt";
                                series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Gantt";
                    case 1:
                        for (int n = 0; n < chart.ChartAreas.Count; n++)
                        {
                            // Clustered is set on every area in cases 1, 2, 4 and 5; cases 0 and 3
                            // leave it as it already was.
                            chart.ChartAreas[n].Area3DStyle.Clustered = true;
                        }
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Gantt";
                                series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Clustered Gantt";
                    case 2:
                        for (int n = 0; n < chart.ChartAreas.Count; n++)
                        {
                            chart.ChartAreas[n].Area3DStyle.Clustered = true;
                            // RightAngleAxes and Perspective are not restored in this file;
                            // ResetCharAppearance restores them when another template is chosen.
                            chart.ChartAreas[n].Area3DStyle.RightAngleAxes = false;
                        }
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Gantt";
                                series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                                // The cylinder look comes from the DrawingStyle custom attribute,
                                // which the resets at the top of this method and of the range
                                // applier delete again.
                                series["DrawingStyle"] = "Cylinder";
                            }
                        }
                        return "Cylinder Gantt";
                    case 3:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "RangeColumn";
                                series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Range Column";
                    case 4:
                        for (int n = 0; n < chart.ChartAreas.Count; n++)
                        {
                            chart.ChartAreas[n].Area3DStyle.Clustered = true;
                        }
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "RangeColumn";
                                series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Clustered Range Column";
                    case 5:
                        for (int n = 0; n < chart.ChartAreas.Count; n++)
                        {
                            chart.ChartAreas[n].Area3DStyle.Clustered = true;
                            chart.ChartAreas[n].Area3DStyle.RightAngleAxes = false;
                        }
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "RangeColumn";
                                series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                                // Same recipe as case 2 (clustered, RightAngleAxes off, Cylinder
                                // drawing style) but applied to RangeColumn instead of Gantt.
                                series["DrawingStyle"] = "Cylinder";
                            }
                        }
                        return "Cylinder Range Column";
                    default:
                        break;
                }
            }
            else
            {
                // In the flat form the indices map to a different set of templates, because
                // side-by-side and thin bars are expressed through series attributes instead of
                // Area3DStyle settings.
                switch (templateIndex)
                {
                    case 0:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Gantt";
                                series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Gantt";
                    case 1:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Gantt";
                                series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                                // Side-by-side drawing is requested per series through the
                                // attribute, which the reset deletes on the next call.
                                series["DrawSideBySide"] = "True";
                            }
                        }
                        return "Gantt Side By Side";
                    case 2:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Gantt";
                                series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                                // PointWidth is stored as the string "0.5"; because the reset
                                // deletes it, the narrow bars last only while this template is
                                // applied.
                                series["PointWidth"] = "0.5";
                            }
                        }
                        return "Gantt Thin Bars";   
                    case 3:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "RangeColumn";
                                series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                                // "False" is set explicitly here, whereas index 4 leaves the
                                // attribute deleted; that single attribute is the only difference
                                // between the two templates.
                                series["DrawSideBySide"] = "False";
                            }
                        }
                        return "Range Column";
                    case 4:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "RangeColumn";
                                series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Range Column Side by Side";
                    case 5:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "RangeColumn";
                                series.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                                // This pairs the narrow "0.5" width with DrawSideBySide "False",
                                // so thin range columns for different series are not placed side
                                // by side.
                                series["PointWidth"] = "0.5";
                                series["DrawSideBySide"] = "False";
                            }
                        }
                        return "Range Column Thin Bars";
                    default:
                        break;
                }
            }

            // Returned for any unmatched templateIndex; the reset, the margin and the 3D setting have
            // already been applied to the chart at this point.
            return "";
        }

        #endregion
    }
}
