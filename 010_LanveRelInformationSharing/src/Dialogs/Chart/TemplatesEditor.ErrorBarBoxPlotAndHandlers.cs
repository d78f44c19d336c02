/*
 * Styles the chart preview for the error-bar and box-plot templates, and turns the editor's
 * control events into chart updates. Clicking a template button reads the chart type from the
 * combo box and the template index from the button's Tag. It then resets the appearance, calls the
 * matching Set...ChartProperties method, reapplies the colour palette and asks the parent
 * ChartPreferences form to refresh. The selection handler clears the wo field while it works, and
 * the combo and checkbox handlers do nothing while wo is false. Pie and doughnut show one series,
 * so entering pie hides the others once the user confirms, and leaving pie re-enables them and
 * reruns the pie data update with false.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using System.Drawing.Drawing2D;


using Prism;
using Prism.Dravovex;


using LanveRel.Repository;

using Prism.Runtime.Base;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.InformationSharing.Dialogs.Chart
{
    public partial class TemplatesEditor : ChartTabBase
    {
        /// <summary>
        /// Applies error-bar preset templateIndex (0 to 5) to the series in the Default area and
        /// returns the preset's display name. The shared reset, sample data and axis settings run
        /// whatever the index is.
        /// </summary>
        private string SetErrorbBarChartProperties(Dundas.Charting.WinControl.Chart chart, int templateIndex)
        {
            foreach (Dundas.Charting.WinControl.Series oSeries in chart.Series)
            {
                // Three Y values per point are needed because the sample points below carry three
                // values each.
                oSeries.YValuesPerPoint = 3;
                // Removes style attributes that other chart types or an earlier error-bar preset
                // may have left. Presets 1 to 3 can then set only the center marker and bar style
                // they need, and preset 0 keeps the chart's default error bar.
                oSeries.DeleteAttribute("PointWidth");
                oSeries.DeleteAttribute("AreaDrawingStyle");
                oSeries.DeleteAttribute("CircularLabelsStyle");
                oSeries.DeleteAttribute("ErrorBarStyle");
                oSeries.DeleteAttribute("ErrorBarCenterMarkerStyle");

                // This is the baseline every preset starts from: no border colour, solid one-pixel
                // borders and no markers at size 5. Presets 4 and 5 are the only ones that turn
                // markers on.
                oSeries.BorderColor = Color.Empty;
                oSeries.BorderWidth = 1;
                oSeries.MarkerStyle = Dundas.Charting.WinControl.MarkerStyle.None;
                oSeries.BorderStyle = Dundas.Charting.WinControl.ChartDashStyle.Solid;
                oSeries.MarkerSize = 5;

                // This runs once per series, but each pass clears Series[0] before adding to it.
                // Series[0] therefore always ends with exactly five sample points, and the other
                // series get no sample points here. With no series at all, the body never runs and
                // no points are touched.
                chart.Series[0].Points.Clear();

                // Each triple is center, lower, upper for the ErrorBar type, and the first value
                // always lies between the other two. For example, the first point has center 5
                // with its bar running from 2 to 7.
                object[] oDummyValue = new object[3] { 5, 2, 7 };
                chart.Series[0].Points.AddY(oDummyValue);
                oDummyValue = new object[3] { 8, 4, 12 };
                chart.Series[0].Points.AddY(oDummyValue);
                oDummyValue = new object[3] { 3, 2, 4 };
                chart.Series[0].Points.AddY(oDummyValue);
                oDummyValue = new object[3] { 6, 3, 9 };
                chart.Series[0].Points.AddY(oDummyValue);
                oDummyValue = new object[3] { 7, 6, 8 };
                chart.Series[0].Points.AddY(oDummyValue);
            }

            // This assumes a chart area named Default exists. The lookups inside the switch depend
            // on the same name.
            chart.ChartAreas["Default"].BorderColor = Color.Empty;

            // Every area gets its X margin back and unreversed Y axes, so settings left by earlier
            // presets do not carry over.
            for (int iCounter = 0; iCounter < chart.ChartAreas.Count; iCounter++)
            {
                chart.ChartAreas[iCounter].AxisX.Margin = true;
                chart.ChartAreas[iCounter].AxisY.Reverse = false;
                chart.ChartAreas[iCounter].AxisY2.Reverse = false;
            }

            // Alpha 120 of 255 on black draws the Default area's Y axis line as a semi-transparent
            // dark line.
            chart.ChartAreas["Default"].AxisY.LineColor = Color.FromArgb(120, Color.Black);

            // Each case restyles only series bound to the Default area, by comparing area names as
            // strings. Series in other areas keep the baseline and their current chart type.
            switch (templateIndex)
            {
                case 0:
                    {
                        foreach (Dundas.Charting.WinControl.Series oSeries in chart.Series)
                        {
                            if (oSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                oSeries.ChartType = "ErrorBar";
                                oSeries.BorderWidth = 1;
                                oSeries.ShadowOffset = 1;
                            }
                        }
                        return "ErrorBar";
                    }

                case 1:
                    {
                        foreach (Dundas.Charting.WinControl.Series oSeries in chart.Series)
                        {
                            if (oSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                oSeries.ChartType = "ErrorBar";
                                oSeries.BorderWidth = 1;
                                oSeries.ShadowOffset = 1;
                                // The center marker is a circle, and UpperError below draws only
                                // the part of the bar above the center. Case 2 uses LowerError for
                                // the opposite half.
                                oSeries["ErrorBarCenterMarkerStyle"] = "Circle";
                                oSeries["ErrorBarStyle"] = "UpperError";
                            }
                        }
                        return "Upper Error Bar";
                    }

                case 2:
                    {
                        foreach (Dundas.Charting.WinControl.Series oSeries in chart.Series)
                        {
                            if (oSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                oSeries.ChartType = "ErrorBar";
                                oSeries.BorderWidth = 1;
                                oSeries.ShadowOffset = 1;
                                oSeries["ErrorBarCenterMarkerStyle"] = "Circle";
                                oSeries["ErrorBarStyle"] = "LowerError";
                            }
                        }

                        return "Lower Error Bar";
                    }

                case 3:
                    {
                        foreach (Dundas.Charting.WinControl.Series oSeries in chart.Series)
                        {
                            if (oSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                oSeries.ChartType = "ErrorBar";
                                oSeries.BorderWidth = 1;
                                oSeries.ShadowOffset = 1;
                                oSeries["ErrorBarCenterMarkerStyle"] = "Circle";
                            }
                        }
                        return "ErrorBar with Center Marker";
                    }

                case 4:
                    {
                        foreach (Dundas.Charting.WinControl.Series oSeries in chart.Series)
                        {
                            if (oSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                oSeries.ChartType = "ErrorBar";
                                oSeries.BorderWidth = 1;
                                oSeries.ShadowOffset = 1;
                                // Presets 4 and 5 use the series' own marker instead of the
                                // error-bar center marker attribute. The marker size stays at the
                                // baseline 5.
                                oSeries.MarkerSize = 5;
                                oSeries.MarkerStyle = Dundas.Charting.WinControl.MarkerStyle.Circle;
                            }
                        }
                        return "ErrorBar with Circle Marker";
                    }

                case 5:
                    {
                        foreach (Dundas.Charting.WinControl.Series oSeries in chart.Series)
                        {
                            if (oSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                oSeries.ChartType = "ErrorBar";
                                oSeries.BorderWidth = 1;
                                oSeries.ShadowOffset = 1;
                                oSeries.MarkerSize = 5;
                                oSeries.MarkerStyle = Dundas.Charting.WinControl.MarkerStyle.Square;
                            }
                        }
                        return "Erroebar with Square Marker";
                    }
                // With an unknown index the reset and sample data are still applied and an empty
                // name is returned. The selection handler below ignores the returned name.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Applies box-plot preset templateIndex (0 to 4) and returns its display name. Series[0]
        /// is used outside any loop, so this needs at least one series.
        /// </summary>
        private string SetBoxPlotChartProperties(Dundas.Charting.WinControl.Chart chart, int templateIndex)
        {
            foreach (Dundas.Charting.WinControl.Series oSeries in chart.Series)
            {
                // The median and average flags and PointWidth are deleted, so a preset that does
                // not set them goes back to the chart's default.
                oSeries.YValuesPerPoint = 3;
                oSeries.DeleteAttribute("PointWidth");
                oSeries.DeleteAttribute("BoxPlotShowMedian");
                oSeries.DeleteAttribute("BoxPlotShowAverage");

                oSeries.BorderColor = Color.Empty;
                oSeries.BackGradientType = Dundas.Charting.WinControl.GradientType.None;
                oSeries.BorderWidth = 1;
                oSeries.MarkerStyle = Dundas.Charting.WinControl.MarkerStyle.None;
                oSeries.BorderStyle = Dundas.Charting.WinControl.ChartDashStyle.Solid;
                oSeries.MarkerSize = 5;
            }
            // This must come after the loop, which set three values per point for every series.
            // Series[0] needs six slots to hold the six-value sample points added next.
            chart.Series[0].YValuesPerPoint = 6;

            chart.Series[0].Points.Clear();

            // The values are lower whisker, upper whisker, lower box, upper box, average and
            // median. In the first point the whiskers span 2 to 9, the box spans 4 to 7, the
            // average is 5 and the median is 6.5.
            object[] oDummyValue = new object[6] { 2, 9, 4, 7, 5, 6.5 };
            chart.Series[0].Points.AddY(oDummyValue);
            oDummyValue = new object[6] { 0.5, 8, 1, 7, 4, 5.5 };
            chart.Series[0].Points.AddY(oDummyValue);
            oDummyValue = new object[6] { 3, 7, 4, 6, 5, 5 };
            chart.Series[0].Points.AddY(oDummyValue);
            oDummyValue = new object[6] { 0.5, 6, 2, 5.5, 3, 4 };
            chart.Series[0].Points.AddY(oDummyValue);
            oDummyValue = new object[6] { 4, 8, 5, 7, 5.5, 6 };
            chart.Series[0].Points.AddY(oDummyValue);

            chart.ChartAreas["Default"].BorderColor = Color.Empty;

            for (int iCounter = 0; iCounter < chart.ChartAreas.Count; iCounter++)
            {
                chart.ChartAreas[iCounter].AxisX.Margin = true;
                chart.ChartAreas[iCounter].AxisY.Reverse = false;
                chart.ChartAreas[iCounter].AxisY2.Reverse = false;
            }

            chart.ChartAreas["Default"].AxisY.LineColor = Color.FromArgb(120, Color.Black);

            switch (templateIndex)
            {
                case 0:
                    {
                        foreach (Dundas.Charting.WinControl.Series oSeries in chart.Series)
                        {
                            if (oSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                oSeries.ChartType = "BoxPlot";
                                oSeries.BorderWidth = 1;
                                oSeries.ShadowOffset = 1;
                            }
                        }
                        return "BoxPlot";
                    }

                case 1:
                    {
                        foreach (Dundas.Charting.WinControl.Series oSeries in chart.Series)
                        {
                            if (oSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                oSeries.ChartType = "BoxPlot";
                                oSeries.BorderWidth = 1;
                                oSeries.ShadowOffset = 1;
                                // The string "False" hides the median line. Case 2 also hides the
                                // average.
                                oSeries["BoxPlotShowMedian"] = "False";
                            }
                        }
                        return "BoxPlot No Median";
                    }

                case 2:
                    {
                        foreach (Dundas.Charting.WinControl.Series oSeries in chart.Series)
                        {
                            // Unlike the other cases, this one restyles every series whatever area
                            // it is bound to.
                            oSeries.ChartType = "BoxPlot";
                            oSeries.BorderWidth = 1;
                            oSeries.ShadowOffset = 1;
                            oSeries["BoxPlotShowMedian"] = "False";
                            oSeries["BoxPlotShowAverage"] = "False";
                        }

                        return "BoxPlot No Median & Average";
                    }

                case 3:
                    {
                        foreach (Dundas.Charting.WinControl.Series oSeries in chart.Series)
                        {
                            if (oSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                oSeries.ChartType = "BoxPlot";
                                oSeries.BorderWidth = 1;
                                oSeries.ShadowOffset = 1;
                                // Sets the series' marker style to circle; the marker size stays
                                // at the baseline 5.
                                oSeries.MarkerStyle = Dundas.Charting.WinControl.MarkerStyle.Circle;
                            }
                        }
                        return "BoxPlot Circle Markers";
                    }

                case 4:
                    {
                        foreach (Dundas.Charting.WinControl.Series oSeries in chart.Series)
                        {
                            if (oSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                oSeries.ChartType = "BoxPlot";
                                oSeries.BorderWidth = 1;
                                oSeries.ShadowOffset = 1;
                                // A point width of 0.5 draws narrower boxes. The reset above
                                // deletes this attribute, so switching to another preset restores
                                // the default width.
                                oSeries["PointWidth"] = "0.5";
                            }
                        }
                        return "Thin Box Plot";
                    }
                // As with error bars, an unknown index still leaves the reset and sample data
                // applied and returns an empty name.
                default:
                    return "";
            }
        }

        /// <summary>
        /// Returns true as soon as any series is Pie or Doughnut. Both types share the one-series
        /// limit, and an empty collection returns false.
        /// </summary>
        private bool IncludesPieChart(Dundas.Charting.WinControl.SeriesCollection sc)
        {
            for (int i = 0; i < sc.Count; i++)
            {
                if (sc[i].Type == Dundas.Charting.WinControl.SeriesChartType.Pie || sc[i].Type == Dundas.Charting.WinControl.SeriesChartType.Doughnut)
                {
                    return true;
                }
            }

            return false;
        }

        internal bool AutoPreview
        {
            get { return oAutoPreview; }
            set { oAutoPreview = value; }
        }

        /// <summary>
        /// Casts the combo index straight to the palette enum, so the combo items must stay in the
        /// same order as PrismChartColorPalette.
        /// </summary>
        internal PrismChartColorPalette ColorScheme
        {
            get { return (PrismChartColorPalette)ColorSchemeComboBox.SelectedIndex; }
        }

        /// <summary>
        /// Applies the template whose button was clicked. The button's Tag holds the template
        /// index, and ChartTypeComboBox.Text picks which Set...ChartProperties method runs.
        /// </summary>
        private void oChartsPreviewListView_SelectedIndexChanged(object sender, EventArgs e)
        {
            bool isProperty = true;
            bool pieExisting = false;
            // Only a ButtonItem sender does anything. A null sender or any other sender leaves the
            // chart unchanged.
            if (sender != null && sender is DevComponents.DotNetBar.ButtonItem)
            {
                try
                {
                    // wo is cleared so that control events raised while the chart is rebuilt skip
                    // their handlers. The finally block turns it back on.
                    this.wo = false;
                    this.Cursor = Cursors.WaitCursor;

                    // Tag must hold a boxed int. A null or non-int Tag throws here, and the
                    // finally block still restores the cursor and wo.
                    int type = (int)(sender as DevComponents.DotNetBar.ButtonItem).Tag;
                    string chartType = this.ChartTypeComboBox.Text;

                    // Resets the chart appearance before any preset runs, passing whether palette
                    // index 12 is selected.
                    this.ResetCharAppearance(this.oChart, (this.ColorSchemeComboBox.SelectedIndex == 12));

                    // This must be recorded before the preset changes series types, because
                    // afterwards the old pie type can no longer be seen. It is only checked when
                    // the new type is not Pie.
                    if (!chartType.Equals("Pie") && IncludesPieChart(this.oChart.Series))
                    {
                        pieExisting = true;
                    }

                    // Exact text comparison picks the preset method. A type name matching none of
                    // these branches still gets the reset, the palette and the parent refresh.
                    if (chartType == "Column")
                    {
                        SetColumnChartProperties(this.oChart, type);
                    }
                    else if (chartType == "Bar")
                    {
                        SetBarChartProperties(this.oChart, type);
                    }
                    else if (chartType == "Line")
                    {
                        SetLineChartProperties(this.oChart, type);
                    }
                    else if (chartType == "Point/Bubble")
                    {
                        SetPointBubbleChartProperties(this.oChart, type);
                    }
                    else if (chartType == "Area")
                    {
                        SetAreaChartProperties(this.oChart, type);
                    }
                    else if (chartType == "Financial")
                    {
                        SetFinancialChartProperties(this.oChart, type);
                    }
                    else if (chartType == "Pie")
                    {
                        // With a single series no warning is needed. The pie preset is applied and
                        // its data is updated with true, using the View of the ChartPreferences
                        // three parents up.
                        if (this.oChart.Series.Count == 1)
                        {
                            this.SetPieChartProperties(this.oChart, type);
                            DataSeriesEditor.UpdatePieSeriesData(this.oChart.Series[0], true, ((this.Parent.Parent.Parent) as ChartPreferences).View);
                        }
                        else
                        {
                            string message = "Only the first series will be visible, all the rest wil be hidden.";
                            string caption = "Pie/Doughnut can show only one series!";
                            MessageCheckBox mc = new MessageCheckBox("MoreThanOneSeriesInPieMode", message, caption);
                            // The warning dialog is skipped when AlreadyCheckedInRepository is
                            // true for this key. Otherwise pie mode is applied only if the user
                            // clicks OK.
                            if (mc.AlreadyCheckedInRepository() || mc.ShowDialog() == DialogResult.OK)
                            {
                                this.SetPieChartProperties(this.oChart, type);
                                // Series 0 becomes the pie and every later series is disabled.
                                // They stay disabled until a later switch away from Pie re-enables
                                // them.
                                for (int i = 0; i < this.oChart.Series.Count; i++)
                                {
                                    if (i == 0)
                                    {
                                        DataSeriesEditor.UpdatePieSeriesData(this.oChart.Series[i], true, ((this.Parent.Parent.Parent) as ChartPreferences).View);
                                    }
                                    else
                                    {
                                        this.oChart.Series[i].Enabled = false;
                                    }
                                }
                            }
                            else
                            {
                                // Declining leaves isProperty false, so the palette and parent
                                // refresh are skipped. The reset from ResetCharAppearance has
                                // already happened.
                                isProperty = false;
                            }
                            mc.Dispose();
                        }
                    }
                    else if (chartType == "Radar")
                    {
                        SetRadarChartProperties(this.oChart, type);
                    }
                    else if (chartType == "ErrorBar")
                    {
                        SetErrorbBarChartProperties(this.oChart, type);
                    }
                    else if (chartType == "BoxPlot")
                    {
                        SetBoxPlotChartProperties(this.oChart, type);
                    }
                    else if (chartType == "Range")
                    {
                        SetRangeChartProperties(this.oChart, type);
                    }
                    else if (chartType == "Gantt/RangeColumn")
                    {
                        SetGanttRangeColumnChartProperties(this.oChart, type);
                    }
                    else if (chartType == "Polar")
                    {
                        SetPolarChartProperties(this.oChart, type);
                    }
                    else if (chartType == "Funnel")
                    {
                        SetFunnelChartProperties(this.oChart, type);
                    }
                    else if (chartType == "Pyramid")
                    {
                        SetPyramidChartProperties(this.oChart, type);
                    }
                    else if (chartType == "High Performance")
                    {
                        SetHighPerformanceChartProperties(this.oChart, type);
                    }
                    if (isProperty)
                    {
                        this.AddAppearanceToChart(this.oChart, (PrismChartColorPalette)this.ColorSchemeComboBox.SelectedIndex);

                        // This undoes pie-mode hiding when leaving Pie. The palette is applied
                        // first, then each series gets its pie data update with false and is
                        // enabled again.
                        if (pieExisting)
                        {
                            for (int i = 0; i < this.oChart.Series.Count; i++)
                            {
                                DataSeriesEditor.UpdatePieSeriesData(this.oChart.Series[i], false, this.oChart as LanveRel.InformationSharing.CanvasViews.Sheet.ChartView);

                                this.oChart.Series[i].Enabled = true;
                            }
                        }

                        (this.ParentForm as ChartPreferences).UpdateChart();
                        (this.ParentForm as ChartPreferences).UpdateTabs(this.oChart);
                    }
                }
                finally
                {
                    // This runs even after an exception. When the first area is in 3D with a point
                    // depth of 0, zero-valued 3D settings get defaults: depth 40, perspective 26,
                    // X angle 10 and Y angle 30. A nonzero value a preset set, such as perspective
                    // 30, is kept.
                    if ((this.oChart.ChartAreas[0] as Dundas.Charting.WinControl.ChartArea3D).Area3DStyle.Enable3D && (this.oChart.ChartAreas[0] as Dundas.Charting.WinControl.ChartArea3D).Area3DStyle.PointDepth == 0)
                    {
                        (this.oChart.ChartAreas[0] as Dundas.Charting.WinControl.ChartArea3D).Area3DStyle.PointDepth = 40;
                        if ((this.oChart.ChartAreas[0] as Dundas.Charting.WinControl.ChartArea3D).Area3DStyle.Perspective == 0)
                        {
                            (this.oChart.ChartAreas[0] as Dundas.Charting.WinControl.ChartArea3D).Area3DStyle.Perspective = 26;
                        }
                        if ((this.oChart.ChartAreas[0] as Dundas.Charting.WinControl.ChartArea3D).Area3DStyle.XAngle == 0)
                        {
                            (this.oChart.ChartAreas[0] as Dundas.Charting.WinControl.ChartArea3D).Area3DStyle.XAngle = 10;
                        }
                        if ((this.oChart.ChartAreas[0] as Dundas.Charting.WinControl.ChartArea3D).Area3DStyle.YAngle == 0)
                        {
                            (this.oChart.ChartAreas[0] as Dundas.Charting.WinControl.ChartArea3D).Area3DStyle.YAngle = 30;
                        }
                    }
                    // Restoring the cursor and wo in finally keeps a failed preset from leaving
                    // the other handlers switched off.
                    this.Cursor = Cursors.Default;
                    this.wo = true;
                }
            }
        }

        /// <summary>
        /// Changes only the series Type for the chosen chart family, with no preset styling, except
        /// that choosing Pie applies preset 0 to series 0. It then refreshes the parent and calls
        /// SetChart with the chosen name.
        /// </summary>
        private void ChartTypeComboBox_SelectedIndexChanged(object sender, EventArgs e)
        {
            // Does nothing while wo is false, so changes to SelectedIndex made in code during
            // updates are ignored.
            if (this.wo)
            {
                string selectedItem = this.ChartTypeComboBox.SelectedItem.ToString();

                for (int index = 0; index < this.oChart.Series.Count; index++)
                {
                    // When leaving Pie, each series is re-enabled and gets its pie data update
                    // with false before its new type is set.
                    if (selectedItem != "Pie" && this.oSelectedItem == "Pie")
                    {
                        this.oChart.Series[index].Enabled = true;
                        DataSeriesEditor.UpdatePieSeriesData(this.oChart.Series[index], false, this.oChart as LanveRel.InformationSharing.CanvasViews.Sheet.ChartView);
                    }

                    if (selectedItem == "Column")
                    {
                        this.oChart.Series[index].Type = Dundas.Charting.WinControl.SeriesChartType.Column;
                    }
                    else if (selectedItem == "Bar")
                    {
                        this.oChart.Series[index].Type = Dundas.Charting.WinControl.SeriesChartType.Bar;
                    }
                    else if (selectedItem == "Line")
                    {
                        this.oChart.Series[index].Type = Dundas.Charting.WinControl.SeriesChartType.Line;
                        // Line gets the same empty-point treatment as the line presets: missing
                        // values count as zero but are drawn transparent with no marker.
                        this.oChart.Series[index].EmptyPointStyle.BorderWidth = 0;
                        this.oChart.Series[index].EmptyPointStyle.CustomAttributes = "EmptyPointValue = Zero";
                        this.oChart.Series[index].EmptyPointStyle.MarkerStyle = Dundas.Charting.WinControl.MarkerStyle.None;
                        this.oChart.Series[index].EmptyPointStyle.Color = Color.Transparent;
                        this.oChart.Series[index].EmptyPointStyle.BorderColor = Color.Transparent;
                    }
                    else if (selectedItem == "Point/Bubble")
                    {
                        this.oChart.Series[index].Type = Dundas.Charting.WinControl.SeriesChartType.Point;
                    }
                    else if (selectedItem == "Area")
                    {
                        this.oChart.Series[index].Type = Dundas.Charting.WinControl.SeriesChartType.Area;
                    }
                    else if (selectedItem == "Financial")
                    {
                        // The Financial family maps to CandleStick here. Types not listed, such as
                        // Radar, keep each series' current Type and only go to SetChart.
                        this.oChart.Series[index].Type = Dundas.Charting.WinControl.SeriesChartType.CandleStick;
                    }
                    else if (selectedItem == "Pie")
                    {
                        // The one-series check runs once, on the first pass, and only when there
                        // is more than one series.
                        if (index == 0 && (this.oChart.Series.Count > 1))
                        {
                            int enabled = 0;
                            // Counting stops once the answer is known. With three enabled series,
                            // the count reaches 2 at i = 1 and the loop breaks at i = 2.
                            for (int i = 0; i < this.oChart.Series.Count; i++)
                            {
                                if (enabled > 1)
                                {
                                    break;
                                }

                                if (this.oChart.Series[i].Enabled)
                                {
                                    enabled++;
                                }
                            }

                            // A single enabled series raises no warning, even if other series
                            // exist. Disabled series stay disabled.
                            if (enabled > 1)
                            {
                                string message = "Only the first series will be visible, all the rest wil be hidden.";
                                string caption = "Pie/Doughnut can show only one series!";
                                MessageCheckBox mc = new MessageCheckBox("MoreThanOneSeriesInPieMode", message, caption);
                                if (mc.AlreadyCheckedInRepository() || mc.ShowDialog() == DialogResult.OK)
                                {
                                    // Series from index 1 onward are hidden. Series 0 becomes the
                                    // pie below.
                                    for (int i = 1; i < this.oChart.Series.Count; i++)
                                    {
                                        this.oChart.Series[i].Enabled = false;
                                    }
                                }
                                else
                                {
                                    // Declining switches the combo back to index 0. wo is cleared
                                    // first so the re-raised event skips this handler, and the
                                    // early return skips the parent refresh and SetChart.
                                    this.wo = false;
                                    if (this.oChart.Series.Count > 0)
                                    {
                                        this.ChartTypeComboBox.SelectedIndex = 0;
                                    }
                                    this.wo = true;
                                    return;
                                }
                                mc.Dispose();
                            }
                        }
                        // Only series 0 becomes a pie. It gets preset 0, its pie data updated with
                        // true and the current palette, while later series keep their previous
                        // type.
                        if (index == 0)
                        {
                            this.oChart.Series[0].Type = Dundas.Charting.WinControl.SeriesChartType.Pie;
                            SetPieChartProperties(this.oChart, 0);
                            DataSeriesEditor.UpdatePieSeriesData(this.oChart.Series[index], true, this.oChart as LanveRel.InformationSharing.CanvasViews.Sheet.ChartView);
                            AddAppearanceToChart(this.oChart, (PrismChartColorPalette)this.ColorSchemeComboBox.SelectedIndex);
                        }
                    }
                }

                // The palette is reapplied once, after every series has left pie mode.
                if (selectedItem != "Pie" && this.oSelectedItem == "Pie")
                {
                    this.AddAppearanceToChart(this.oChart, (PrismChartColorPalette)this.ColorSchemeComboBox.SelectedIndex);
                }

                (this.ParentForm as ChartPreferences).UpdateChart();

                SetChart(selectedItem);
            }
        }

        /// <summary>
        /// Applies the newly committed palette, refreshes the parent, then passes the current chart
        /// type to SetChart. The index-to-enum cast needs the combo items to follow the enum order.
        /// </summary>
        private void ColorScheameComboBox_SelectionChangeCommitted(object sender, EventArgs e)
        {
            if (this.wo)
            {
                AddAppearanceToChart(this.oChart, (PrismChartColorPalette)this.ColorSchemeComboBox.SelectedIndex);
                (this.ParentForm as ChartPreferences).UpdateChart();
                SetChart(this.ChartTypeComboBox.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// Toggling 3D only calls SetChart with the current type. The chart itself is not restyled
        /// here.
        /// </summary>
        private void ThreeDCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this.wo)
            {
                SetChart(this.ChartTypeComboBox.SelectedItem.ToString());
            }
        }

        /// <summary>
        /// Like the 3D toggle, this only calls SetChart with the current type, and does nothing
        /// while wo is false.
        /// </summary>
        private void ClusteredCheckBox_CheckedChanged(object sender, EventArgs e)
        {
            if (this.wo)
            {
                SetChart(this.ChartTypeComboBox.SelectedItem.ToString());
            }
        }

        private void TamplatesEditor_Paint(object sender, PaintEventArgs e)
        {
            Rectangle rect = new Rectangle(this.Location, this.Size);

            LinearGradientBrush linGrBrush = null;

            // Fills the control's area with a gradient between the two panel colours at an angle
            // of 270 degrees.
            linGrBrush = new LinearGradientBrush(rect, CColors.XPPanelLightColor, CColors.XPPanelDarkColor, 270f);
            linGrBrush.SetSigmaBellShape((float)0);
            e.Graphics.FillRectangle(linGrBrush, rect);

            // The brush is disposed right after the fill because it wraps a GDI+ object and a new
            // brush is made on each paint.
            linGrBrush.Dispose();
        }

        private void label2_Click(object sender, EventArgs e)
        {

        }

        private void explorerBar1_Click(object sender, EventArgs e)
        {

        }

        private void TemplatesEditor_Load(object sender, EventArgs e)
        {

        }

        /// <summary>
        /// Forwards item clicks to the template handler. Only a ButtonItem sender with an int Tag
        /// has any effect there.
        /// </summary>
        private void oChartsPreviewListViewNew_ItemClick(object sender, EventArgs e)
        {
            this.oChartsPreviewListView_SelectedIndexChanged(sender, e);
        }

    }
}
