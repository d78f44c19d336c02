/*
 * Each method restyles an existing Dundas chart for one named template by assigning its properties
 * in place. All six first pass a palette value and the chart to SetSeriesColors. They then set
 * chart-level background, border and border-skin frame colors, and walk the chart areas, legends
 * and series as each template needs. Four of them share one series pass that branches on the
 * ChartType string. Line-family series get a 2-pixel border in 2D areas, area-family series lose
 * their shadow, and pie or doughnut series clear their hosting area's background, border and
 * shadow. Berry, Fire, Theme and GreenBlue address the area named "Default" directly and expect it
 * to exist. Later assignments overwrite earlier ones, so the order of the loops inside each method
 * decides the final look.
 */
using System;
using System.Drawing;
using System.Diagnostics.CodeAnalysis;
using System.Windows.Forms;

using Prism.Runtime.Base;

using Dundas.Charting;
using Dundas.Charting.WinControl;

namespace LanveRel.InformationSharing.Dialogs.Chart
{
    public partial class TemplatesEditor : ChartTabBase
    {
        #region Set Appearance

        /// <summary>
        /// Sets the appearance for the chart template -- chocolate.
        /// </summary>
        /// <param name="chart">
        /// The chart
        /// </param>
        private void SetChocolateAppearance(Dundas.Charting.WinControl.Chart chart)
        {
            // The palette call comes first here and in every sibling method. Nothing later in this
            // method assigns series fill colors, so the palette's colors stay in effect.
            SetSeriesColors(PrismChartColorPalette.Chocolate, chart);

            // The background is fully transparent with no gradient, and the gradient end color is
            // cleared too, so no gradient color stays stored on the chart.
            chart.BackColor = Color.Transparent;
            chart.BackGradientType = GradientType.None;
            chart.BackGradientEndColor = Color.Transparent;
            chart.BorderLineColor = Color.RoyalBlue;
            chart.BorderLineWidth = 2;
            chart.AntiAliasing = AntiAliasing.All;
            // The border-skin style itself is not set here, so these frame colors apply to
            // whatever skin the chart already has.
            chart.BorderSkin.FrameBackColor = Color.CornflowerBlue;
            chart.BorderSkin.FrameBackGradientEndColor = Color.DarkBlue;


            // Every area is restyled the same way, whether or not a series is bound to it.
            foreach (ChartArea oArea in chart.ChartAreas)
            {
                if (oArea.Area3DStyle.Enable3D)
                {
                    chart.AntiAliasing = AntiAliasing.All;
                }

                oArea.BorderColor = Color.FromArgb(64, 64, 64);
                // 3D areas get a solid dark-gray border; 2D areas get NotSet, which leaves their
                // border style to the control's default.
                oArea.BorderStyle = oArea.Area3DStyle.Enable3D ? ChartDashStyle.Solid : ChartDashStyle.NotSet;

                oArea.AxisX.MajorTickMark.LineColor = Color.Brown;
                oArea.AxisY.MajorTickMark.LineColor = Color.Brown;

                oArea.AxisX.LabelStyle.FontColor = Color.Black;
                oArea.AxisY.LabelStyle.FontColor = Color.Black;

                // The Y-axis major grid is switched on as a solid dark-gray line; the X-axis grid
                // is not touched.
                oArea.AxisY.MajorGrid.Enabled = true;
                oArea.AxisY.MajorGrid.LineStyle = ChartDashStyle.Solid;
                oArea.AxisY.MajorGrid.LineColor = Color.FromArgb(64, 64, 64);
            }

            foreach (Legend oLegend in chart.Legends)
            {
                // An alpha of 120 out of 255 makes the legend background a semi-transparent
                // near-white, and the legend text over it is drawn white.
                oLegend.BackColor = Color.FromArgb(120, 252, 252, 252);
                oLegend.BorderColor = Color.Black;
                oLegend.FontColor = Color.White;
            }

            for (int i = 0; i < chart.Series.Count; i++)
            {
                Series oSeries = chart.Series[i];
                // Series with an empty chart-area name are skipped entirely. This also keeps the
                // ChartAreas[oSeries.ChartArea] lookups below from being made with an empty name.
                if (oSeries.ChartArea != "")
                {
                    // Every series that passes the area check gets a 1-pixel dark-gray border
                    // here, before any type test, and that includes bar and Gantt series.
                    oSeries.BorderColor = Color.FromArgb(64, 64, 64);
                    oSeries.BorderWidth = 1;

                    // string.Compare with ignoreCase false is case-sensitive, so only exact
                    // spellings such as "Bar" match. Bar-family and Gantt series keep only the
                    // border set just above.
                    if (string.Compare(oSeries.ChartType, "Bar", false) != 0 &&
                        string.Compare(oSeries.ChartType, "StackedBar", false) != 0 &&
                        string.Compare(oSeries.ChartType, "100%StackedBar", false) != 0 &&
                        string.Compare(oSeries.ChartType, "Gantt", false) != 0)
                    {
                        if (string.Compare(oSeries.ChartType, "Line", false) == 0 ||
                            string.Compare(oSeries.ChartType, "Spline", false) == 0 ||
                            string.Compare(oSeries.ChartType, "StepLine", false) == 0)
                        {
                            // The lookup uses the series' own area, not the last area from the
                            // loop above. Example: a "Line" series in a 2D area ends with width 2
                            // (1 from above, then 2 here); the same series in a 3D area keeps
                            // width 1.
                            if (!chart.ChartAreas[oSeries.ChartArea].Area3DStyle.Enable3D)
                            {
                                oSeries.BorderWidth = 2;
                            }
                        }
                        else if (string.Compare(oSeries.ChartType, "Area", false) == 0 ||
                            string.Compare(oSeries.ChartType, "SplineArea", false) == 0 ||
                            string.Compare(oSeries.ChartType, "StackedArea", false) == 0 ||
                            string.Compare(oSeries.ChartType, "100%StackedArea", false) == 0 ||
                            string.Compare(oSeries.ChartType, "Range", false) == 0 ||
                            string.Compare(oSeries.ChartType, "SplineRange", false) == 0)
                        {
                            // Area and range series, with their spline and stacked variants, lose
                            // their shadow; their border stays at the 1-pixel setting above.
                            oSeries.ShadowOffset = 0;
                        }
                        else if (string.Compare(oSeries.ChartType, "Pie", false) == 0 ||
                            string.Compare(oSeries.ChartType, "Doughnut", false) == 0)
                        {
                            // Pie and doughnut series change their hosting area rather than
                            // themselves. This runs after the area loop, so these values replace
                            // the dark-gray border it set. Any other series drawn in the same area
                            // is affected too.
                            chart.ChartAreas[oSeries.ChartArea].BackColor = Color.Transparent;
                            chart.ChartAreas[oSeries.ChartArea].BorderColor = Color.Transparent;
                            chart.ChartAreas[oSeries.ChartArea].ShadowOffset = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the appearance for the chart template -- berry.
        /// </summary>
        /// <param name="chart">
        /// The chart
        /// </param>
        private void SetBerryAppearance(Dundas.Charting.WinControl.Chart chart)
        {
            // Berry has no legend or series pass, so legends and series borders keep whatever
            // values they had before this call.
            SetSeriesColors(PrismChartColorPalette.Berry, chart);

            chart.BackColor = Color.Transparent;
            chart.BackGradientType = GradientType.None;
            chart.BackGradientEndColor = Color.Transparent;
            chart.BorderLineColor = Color.Black;
            chart.BorderLineWidth = 1;
            chart.BorderSkin.FrameBackColor = Color.MediumTurquoise;
            chart.BorderSkin.FrameBackGradientEndColor = Color.Teal;

            // These lines style only the area named "Default"; any other area gets nothing but the
            // background and border from the loop below.
            chart.ChartAreas["Default"].AxisY.MajorGrid.Enabled = true;
            chart.ChartAreas["Default"].AxisY.MajorGrid.LineStyle = ChartDashStyle.Solid;

            // All four axis lines, primary and secondary, are navy.
            chart.ChartAreas["Default"].AxisX.LineColor = Color.Navy;
            chart.ChartAreas["Default"].AxisY.LineColor = Color.Navy;
            chart.ChartAreas["Default"].AxisX2.LineColor = Color.Navy;
            chart.ChartAreas["Default"].AxisY2.LineColor = Color.Navy;

            // Minor grid lines are colored here but not enabled, so they show only if they were
            // already enabled.
            chart.ChartAreas["Default"].AxisX.MajorGrid.LineColor = Color.Navy;
            chart.ChartAreas["Default"].AxisX.MinorGrid.LineColor = Color.Navy;
            chart.ChartAreas["Default"].AxisY.MajorGrid.LineColor = Color.Navy;
            chart.ChartAreas["Default"].AxisY.MinorGrid.LineColor = Color.Navy;

            // The loop covers every area, "Default" included, so that area also gets the
            // light-blue background.
            foreach (ChartArea oArea in chart.ChartAreas)
            {
                oArea.BackColor = Color.LightBlue;
                // 3D areas get a semi-transparent (alpha 120) dark-gray solid border; 2D areas get
                // Peru with the NotSet style.
                oArea.BorderColor = oArea.Area3DStyle.Enable3D ? Color.FromArgb(120, 64, 64, 64) : Color.Peru;
                oArea.BorderStyle = oArea.Area3DStyle.Enable3D ? ChartDashStyle.Solid : ChartDashStyle.NotSet;
            }
        }

        /// <summary>
        /// Sets the appearance for the chart template -- fire.
        /// </summary>
        /// <param name="chart">
        /// The chart
        /// </param>
        private void SetFireAppearance(Dundas.Charting.WinControl.Chart chart)
        {
            SetSeriesColors(PrismChartColorPalette.Fire, chart);

            chart.BackColor = Color.Transparent;
            chart.BackGradientType = GradientType.None;
            chart.BackGradientEndColor = Color.Transparent;
            chart.BorderLineColor = Color.Chocolate;
            chart.BorderLineWidth = 2;
            chart.BorderSkin.FrameBackColor = Color.Chocolate;
            chart.BorderSkin.FrameBackGradientEndColor = Color.Sienna;

            // Only the "Default" area gets the solid Y-axis major grid; any other area keeps its
            // grid setting.
            chart.ChartAreas["Default"].AxisY.MajorGrid.Enabled = true;
            chart.ChartAreas["Default"].AxisY.MajorGrid.LineStyle = ChartDashStyle.Solid;

            foreach (ChartArea oArea in chart.ChartAreas)
            {
                // 3D areas are filled with Chocolate at alpha 120; 2D areas are transparent.
                oArea.BackColor = oArea.Area3DStyle.Enable3D ? Color.FromArgb(120, Color.Chocolate) : Color.Transparent;
                oArea.BorderColor = oArea.Area3DStyle.Enable3D ? Color.Sienna : Color.Sienna;
                oArea.BorderStyle = oArea.Area3DStyle.Enable3D ? ChartDashStyle.Solid : ChartDashStyle.NotSet;
                // Area shadows are removed for every area, 2D or 3D.
                oArea.ShadowOffset = 0;
                // Only 3D areas get Sienna axis lines and grid colors; 2D areas keep their current
                // axis and grid colors.
                if (oArea.Area3DStyle.Enable3D)
                {
                    oArea.AxisX.LineColor = Color.Sienna;
                    // The other three axis lines copy AxisX's color, so changing the color
                    // assigned to AxisX above changes all four.
                    oArea.AxisY.LineColor = oArea.AxisX.LineColor;
                    oArea.AxisX2.LineColor = oArea.AxisX.LineColor;
                    oArea.AxisY2.LineColor = oArea.AxisX.LineColor;

                    oArea.AxisX.MajorGrid.LineColor = Color.Sienna;
                    oArea.AxisY.MajorGrid.LineColor = Color.Sienna;
                }
            }

            // Every legend gets a 2-pixel Chocolate border; its background is left as it was.
            foreach (Legend oLegend in chart.Legends)
            {
                oLegend.BorderColor = Color.Chocolate;
                oLegend.BorderWidth = 2;
            }

            for (int i = 0; i < chart.Series.Count; i++)
            {
                Series oSeries = chart.Series[i];
                // This is the same pass as in Chocolate but without the border reset, so
                // bar-family and Gantt series are not changed at all.
                if (oSeries.ChartArea != "")
                {
                    if (string.Compare(oSeries.ChartType, "Bar", false) != 0 &&
                        string.Compare(oSeries.ChartType, "StackedBar", false) != 0 &&
                        string.Compare(oSeries.ChartType, "100%StackedBar", false) != 0 &&
                        string.Compare(oSeries.ChartType, "Gantt", false) != 0)
                    {
                        if (string.Compare(oSeries.ChartType, "Line", false) == 0 ||
                            string.Compare(oSeries.ChartType, "Spline", false) == 0 ||
                            string.Compare(oSeries.ChartType, "StepLine", false) == 0)
                        {
                            if (!chart.ChartAreas[oSeries.ChartArea].Area3DStyle.Enable3D)
                            {
                                oSeries.BorderWidth = 2;
                            }
                        }
                        else if (string.Compare(oSeries.ChartType, "Area", false) == 0 ||
                            string.Compare(oSeries.ChartType, "SplineArea", false) == 0 ||
                            string.Compare(oSeries.ChartType, "StackedArea", false) == 0 ||
                            string.Compare(oSeries.ChartType, "100%StackedArea", false) == 0 ||
                            string.Compare(oSeries.ChartType, "Range", false) == 0 ||
                            string.Compare(oSeries.ChartType, "SplineRange", false) == 0)
                        {
                            oSeries.ShadowOffset = 0;
                        }
                        else if (string.Compare(oSeries.ChartType, "Pie", false) == 0 ||
                            string.Compare(oSeries.ChartType, "Doughnut", false) == 0)
                        {
                            // For a 2D area this repeats the transparent background already set in
                            // the loop. For a 3D area it replaces the semi-transparent Chocolate
                            // fill and the Sienna border.
                            chart.ChartAreas[oSeries.ChartArea].BackColor = Color.Transparent;
                            chart.ChartAreas[oSeries.ChartArea].BorderColor = Color.Transparent;
                            chart.ChartAreas[oSeries.ChartArea].ShadowOffset = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the appearance for the chart template -- theme.
        /// </summary>
        /// <param name="chart">
        /// The chart
        /// </param>
        private void SetThemeAppearance(Dundas.Charting.WinControl.Chart chart)
        {
            // Theme styles only the chart background and the "Default" area. It sets no border,
            // skin, legend or series properties, so those keep their values from before the call,
            // including any left by another template.
            SetSeriesColors(PrismChartColorPalette.Theme, chart);

            chart.BackColor = Color.Transparent;

            chart.ChartAreas["Default"].AxisY.MajorGrid.Enabled = true;
            chart.ChartAreas["Default"].AxisY.MajorGrid.LineStyle = ChartDashStyle.Solid;

            // Only the Y-axis major grid stays visible on "Default"; the X major grid and both
            // minor grids are turned off.
            chart.ChartAreas["Default"].AxisX.MajorGrid.Enabled = false;
            chart.ChartAreas["Default"].AxisY.MinorGrid.Enabled = false;
            chart.ChartAreas["Default"].AxisX.MinorGrid.Enabled = false;
            chart.ChartAreas["Default"].BackColor = Color.Transparent;
        }

        /// <summary>
        /// Sets the appearance for the chart template -- green-blue.
        /// </summary>
        /// <param name="chart">
        /// The chart
        /// </param>
        private void SetGreenBlueAppearance(Dundas.Charting.WinControl.Chart chart)
        {
            // The green-blue template passes the SeaGreen palette value.
            SetSeriesColors(PrismChartColorPalette.SeaGreen, chart);

            chart.BackColor = Color.Transparent;
            chart.BackGradientType = GradientType.None;
            chart.BackGradientEndColor = Color.Transparent;
            chart.BorderLineColor = Color.Black;
            chart.BorderLineWidth = 1;
            chart.BorderSkin.FrameBackColor = Color.SandyBrown;
            chart.BorderSkin.FrameBackGradientEndColor = Color.Chocolate;

            chart.ChartAreas["Default"].AxisY.MajorGrid.Enabled = true;
            chart.ChartAreas["Default"].AxisY.MajorGrid.LineStyle = ChartDashStyle.Solid;

            foreach (ChartArea oArea in chart.ChartAreas)
            {
                // Each area is filled with a top-to-bottom gradient from light blue to white, and
                // its shadow is removed.
                oArea.BackColor = Color.LightBlue;
                oArea.BorderColor = oArea.Area3DStyle.Enable3D ? Color.FromArgb(120, 64, 64, 64) : Color.Peru;
                oArea.BorderStyle = oArea.Area3DStyle.Enable3D ? ChartDashStyle.Solid : ChartDashStyle.NotSet;
                oArea.BackGradientEndColor = Color.White;
                oArea.BackGradientType = GradientType.TopBottom;
                oArea.ShadowOffset = 0;
                // Both 2D and 3D areas first get WhiteSmoke grid lines. The 3D branch below then
                // replaces them, so these assignments must stay before that branch.
                oArea.AxisX.MajorGrid.LineColor = Color.WhiteSmoke;
                oArea.AxisY.MajorGrid.LineColor = Color.WhiteSmoke;
                if (oArea.Area3DStyle.Enable3D)
                {
                    // In 3D areas the grid lines and all four axis lines share one
                    // semi-transparent gray; the secondary axes and AxisY copy it from AxisX.
                    oArea.AxisX.MajorGrid.LineColor = Color.FromArgb(120, 64, 64, 64);
                    oArea.AxisY.MajorGrid.LineColor = Color.FromArgb(120, 64, 64, 64);
                    oArea.AxisX.LineColor = Color.FromArgb(120, 64, 64, 64);
                    oArea.AxisY.LineColor = oArea.AxisX.LineColor;
                    oArea.AxisX2.LineColor = oArea.AxisX.LineColor;
                    oArea.AxisY2.LineColor = oArea.AxisX.LineColor;
                }
            }

            // Legends get a fully transparent border and background.
            foreach (Legend oLegend in chart.Legends)
            {
                oLegend.BorderColor = Color.Transparent;
                oLegend.BackColor = Color.Transparent;
            }

            for (int i = 0; i < chart.Series.Count; i++)
            {
                Series oSeries = chart.Series[i];
                // Series with an empty area name are skipped, which keeps the area lookups below
                // from using an empty name.
                if (oSeries.ChartArea != "")
                {

                    if (string.Compare(oSeries.ChartType, "Bar", false) != 0 &&
                        string.Compare(oSeries.ChartType, "StackedBar", false) != 0 &&
                        string.Compare(oSeries.ChartType, "100%StackedBar", false) != 0 &&
                        string.Compare(oSeries.ChartType, "Gantt", false) != 0)
                    {
                        if (string.Compare(oSeries.ChartType, "Line", false) == 0 ||
                            string.Compare(oSeries.ChartType, "Spline", false) == 0 ||
                            string.Compare(oSeries.ChartType, "StepLine", false) == 0)
                        {
                            // Line-family series are widened to 2 pixels only when their own area
                            // is 2D.
                            if (!chart.ChartAreas[oSeries.ChartArea].Area3DStyle.Enable3D)
                            {
                                oSeries.BorderWidth = 2;
                            }
                        }
                        else if (string.Compare(oSeries.ChartType, "Area", false) == 0 ||
                            string.Compare(oSeries.ChartType, "SplineArea", false) == 0 ||
                            string.Compare(oSeries.ChartType, "StackedArea", false) == 0 ||
                            string.Compare(oSeries.ChartType, "100%StackedArea", false) == 0 ||
                            string.Compare(oSeries.ChartType, "Range", false) == 0 ||
                            string.Compare(oSeries.ChartType, "SplineRange", false) == 0)
                        {
                            oSeries.ShadowOffset = 0;
                        }
                        else if (string.Compare(oSeries.ChartType, "Pie", false) == 0 ||
                            string.Compare(oSeries.ChartType, "Doughnut", false) == 0)
                        {
                            // This runs after the area loop and replaces the light-blue background
                            // and the border set there. The gradient end color and gradient type
                            // from that loop are not reset here.
                            chart.ChartAreas[oSeries.ChartArea].BackColor = Color.Transparent;
                            chart.ChartAreas[oSeries.ChartArea].BorderColor = Color.Transparent;
                            chart.ChartAreas[oSeries.ChartArea].ShadowOffset = 0;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Sets the appearance for the chart template -- default.
        /// </summary>
        /// <param name="chart">
        /// The chart
        /// </param>
        private void SetDefaultAppearance(Dundas.Charting.WinControl.Chart chart)
        {
            // The default template passes the Prism palette value.
            SetSeriesColors(PrismChartColorPalette.Prism, chart);

            chart.BackColor = Color.Transparent;
            chart.BackGradientType = GradientType.None;
            chart.BackGradientEndColor = Color.Transparent;
            chart.BorderLineColor = Color.Black;
            chart.BorderLineWidth = 1;
            chart.BorderSkin.FrameBackColor = Color.MediumTurquoise;
            chart.BorderSkin.FrameBackGradientEndColor = Color.Teal;

            foreach (ChartArea oArea in chart.ChartAreas)
            {
                // 3D areas are filled with MediumTurquoise at alpha 120; 2D areas are transparent.
                oArea.BackColor = oArea.Area3DStyle.Enable3D ? Color.FromArgb(120, Color.MediumTurquoise) : Color.Transparent;
                oArea.BorderColor = oArea.Area3DStyle.Enable3D ? Color.FromArgb(120, 64, 64, 64) : Color.Peru;
                oArea.BorderStyle = oArea.Area3DStyle.Enable3D ? ChartDashStyle.Solid : ChartDashStyle.NotSet;
            }

            // Legends get a black border over a transparent background.
            foreach (Legend oLegend in chart.Legends)
            {
                oLegend.BorderColor = Color.Black;
                oLegend.BackColor = Color.Transparent;
            }

            for (int i = 0; i < chart.Series.Count; i++)
            {
                Series oSeries = chart.Series[i];
                // The area check and the bar-family and Gantt exclusion are folded into one
                // condition. The effect matches the nested form used by Fire and GreenBlue.
                if (oSeries.ChartArea != "" &&
                    string.Compare(oSeries.ChartType, "Bar", false) != 0 &&
                    string.Compare(oSeries.ChartType, "StackedBar", false) != 0 &&
                    string.Compare(oSeries.ChartType, "100%StackedBar", false) != 0 &&
                    string.Compare(oSeries.ChartType, "Gantt", false) != 0)
                {

                    if (string.Compare(oSeries.ChartType, "Line", false) == 0 ||
                        string.Compare(oSeries.ChartType, "Spline", false) == 0 ||
                        string.Compare(oSeries.ChartType, "StepLine", false) == 0)
                    {
                        // Example: a "StepLine" series in a 2D area gets width 2; in a 3D area its
                        // width is left unchanged.
                        if (!chart.ChartAreas[oSeries.ChartArea].Area3DStyle.Enable3D)
                        {
                            oSeries.BorderWidth = 2;
                        }
                    }
                    else if (string.Compare(oSeries.ChartType, "Area", false) == 0 ||
                        string.Compare(oSeries.ChartType, "SplineArea", false) == 0 ||
                        string.Compare(oSeries.ChartType, "StackedArea", false) == 0 ||
                        string.Compare(oSeries.ChartType, "100%StackedArea", false) == 0 ||
                        string.Compare(oSeries.ChartType, "Range", false) == 0 ||
                        string.Compare(oSeries.ChartType, "SplineRange", false) == 0)
                    {
                        oSeries.ShadowOffset = 0;
                    }
                    else if (string.Compare(oSeries.ChartType, "Pie", false) == 0 ||
                        string.Compare(oSeries.ChartType, "Doughnut", false) == 0)
                    {
                        // This replaces the background and border the area loop set for the
                        // hosting area. For a 3D area that removes the semi-transparent turquoise
                        // fill and the gray border.
                        chart.ChartAreas[oSeries.ChartArea].BackColor = Color.Transparent;
                        chart.ChartAreas[oSeries.ChartArea].BorderColor = Color.Transparent;
                        chart.ChartAreas[oSeries.ChartArea].ShadowOffset = 0;
                    }
                }
            }
        }

        #endregion
    }
}
