/*
 * Restyles a Dundas chart in place to one of several fixed color schemes, each a private method of
 * TemplatesEditor that takes the chart and keeps no state of its own. Every method works in the
 * same order: it hands a palette to SetSeriesColors, sets the chart's background gradient and
 * border skin, walks the chart areas, then the legends, and last the series. The series pass sorts
 * each series by its ChartType string into bar, line, area or pie groups and adjusts shadows,
 * gradients and widths per group. Because the series pass runs last, a pie or doughnut series can
 * override the area colors set by the earlier area loop.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Dundas.Charting.WinControl;

using Prism.Runtime.Base;

namespace LanveRel.InformationSharing.Dialogs.Chart
{
    public partial class TemplatesEditor : ChartTabBase
    {
        /// <summary>
        /// Earth-tone look: khaki-to-olive frame, goldenrod tint on 3D areas, dashed gray grids,
        /// and a khaki gradient on every series whose direction depends on the chart type.
        /// </summary>
        private void SetEarthTonesAppearance(Dundas.Charting.WinControl.Chart chart)
        {
            SetSeriesColors(PrismChartColorPalette.EarthTones, chart);
            ((System.Windows.Forms.Control)chart).BackColor = Color.Transparent;
            // The chart background gradient is switched off and its end color cleared, so a
            // gradient left by an earlier look does not carry over.
            chart.BackGradientType = GradientType.None;
            chart.BackGradientEndColor = Color.Transparent;
            chart.BorderLineColor = Color.Gray;
            // The border skin frame gets a start and an end color, here khaki fading to olive.
            chart.BorderSkin.FrameBackColor = Color.Khaki;
            chart.BorderSkin.FrameBackGradientEndColor = Color.Olive;
            // Each area is styled by whether 3D is on: a 3D area gets a tinted panel with a solid
            // border, a 2D area stays transparent with a dark gray border color and an unset
            // border style.
            foreach (ChartArea chartArea in chart.ChartAreas)
            {
                // Alpha 120 out of 255 leaves the goldenrod about 47 percent opaque, so whatever
                // lies behind the area shows through.
                chartArea.BackColor = chartArea.Area3DStyle.Enable3D ? Color.FromArgb(120, Color.Goldenrod) : Color.Transparent;
                chartArea.BorderColor = chartArea.Area3DStyle.Enable3D ? Color.FromArgb(120, Color.DarkGoldenrod) : Color.FromArgb(64, 64, 64);
                chartArea.BorderStyle = chartArea.Area3DStyle.Enable3D ? ChartDashStyle.Solid : ChartDashStyle.NotSet;
                chartArea.ShadowOffset = 0;
                // The axis lines copy BorderColor, so this must follow the BorderColor assignment
                // above: in 3D they become the translucent dark goldenrod, in 2D the RGB(64, 64,
                // 64) gray.
                chartArea.AxisX.LineColor = chartArea.BorderColor;
                chartArea.AxisY.LineColor = chartArea.BorderColor;
                chartArea.AxisX2.LineColor = chartArea.BorderColor;
                chartArea.AxisY2.LineColor = chartArea.BorderColor;
                // Only the primary X and Y axes get dashed gray grid lines; the secondary axes
                // keep their grid settings.
                chartArea.AxisX.MajorGrid.LineColor = Color.Gray;
                chartArea.AxisX.MajorGrid.LineStyle = ChartDashStyle.Dash;
                chartArea.AxisY.MajorGrid.LineColor = Color.Gray;
                chartArea.AxisY.MajorGrid.LineStyle = ChartDashStyle.Dash;
            }
            foreach (Legend legend in chart.Legends)
            {
                legend.BackColor = Color.Transparent;
                legend.BorderColor = Color.Transparent;
            }
            // Each series first gets shadow 2, a dark gray border and a khaki gradient end with a
            // vertical-center gradient, and the ChartType branches below then change only what
            // differs for their group.
            for (int seriesIndex = 0; seriesIndex < chart.Series.Count; seriesIndex++)
            {
                Series series = chart.Series[seriesIndex];
                series.ShadowOffset = 2;
                series.BorderColor = Color.FromArgb(64, 64, 64);
                series.BackGradientEndColor = Color.Khaki;
                series.BackGradientType = GradientType.VerticalCenter;
                // ChartType is matched with string.Compare and ignoreCase false, so the test is
                // case-sensitive and a series takes a branch only when its type string is spelled
                // exactly as one of the literals. Bar-like series get a horizontal-center gradient
                // in place of the vertical one.
                if (string.Compare(series.ChartType, "Bar", false) == 0 || string.Compare(series.ChartType, "stackedbar", false) == 0 ||
                    string.Compare(series.ChartType, "100%stackedbar", false) == 0 || string.Compare(series.ChartType, "Gantt", false) == 0)
                {
                    series.BackGradientType = GradientType.HorizontalCenter;
                }
                else if (string.Compare(series.ChartType, "Area", false) == 0 || string.Compare(series.ChartType, "SplineArea", false) == 0 ||
                    string.Compare(series.ChartType, "StackedArea", false) == 0 || string.Compare(series.ChartType, "100%stackedarea", false) == 0 ||
                    string.Compare(series.ChartType, "Range", false) == 0 || string.Compare(series.ChartType, "SplineRange", false) == 0)
                {
                    // Filled area and range series lose their shadow and take a top-to-bottom
                    // gradient.
                    series.ShadowOffset = 0;
                    series.BackGradientType = GradientType.TopBottom;
                }
                else if (string.Compare(series.ChartType, "Pie", false) == 0 || string.Compare(series.ChartType, "Doughnut", false) == 0)
                {
                    // A pie or doughnut series drops its gradient, and every chart area, not only
                    // the one holding this series, is made transparent, overriding the 3D tint set
                    // in the area loop. With one pie series and one area series on separate areas,
                    // both areas lose their background.
                    series.BackGradientType = GradientType.None;
                    foreach (ChartArea CA in chart.ChartAreas)
                    {
                        CA.BackColor = Color.Transparent;
                        CA.BorderColor = Color.Transparent;
                    }
                }
            }
        }

        /// <summary>
        /// Light-steel-blue look: lavender areas and legends, light steel blue dashed grids, black
        /// or translucent gray axis lines, and series gradients left as they are.
        /// </summary>
        private void SetLightSteelBlueAppearance(Dundas.Charting.WinControl.Chart chart)
        {
            SetSeriesColors(PrismChartColorPalette.LightSteelBlue, chart);
            ((System.Windows.Forms.Control)chart).BackColor = Color.Transparent;
            chart.BackGradientType = GradientType.None;
            chart.BackGradientEndColor = Color.Transparent;
            chart.BorderLineColor = Color.LightSlateGray;
            chart.BorderSkin.FrameBackColor = Color.SteelBlue;
            chart.BorderSkin.FrameBackGradientEndColor = Color.LightBlue;

            // Only the area named "Default" gets its Y major grid switched on here, so the chart
            // is expected to have an area by that name; other areas keep whatever Enabled value
            // they had.
            chart.ChartAreas["Default"].AxisY.MajorGrid.Enabled = true;
            chart.ChartAreas["Default"].AxisY.MajorGrid.LineStyle = ChartDashStyle.Solid;
            foreach (ChartArea chartArea in chart.ChartAreas)
            {
                chartArea.BackColor = Color.Lavender;
                // In 2D the border color is Color.Empty, meaning no color assigned, paired with
                // the NotSet border style; in 3D it is dark gray at alpha 120.
                chartArea.BorderColor = chartArea.Area3DStyle.Enable3D ? Color.FromArgb(120, 64, 64, 64) : Color.Empty;
                chartArea.BorderStyle = chartArea.Area3DStyle.Enable3D ? ChartDashStyle.Solid : ChartDashStyle.NotSet;
                // Unlike the earth-tone look, areas here cast a shadow of offset 2.
                chartArea.ShadowOffset = 2;
                // The AxisX line color is computed once and then copied to the other three axes,
                // so it must be assigned before them.
                chartArea.AxisX.LineColor = chartArea.Area3DStyle.Enable3D ? Color.FromArgb(120, 64, 64, 64) : Color.Black;
                chartArea.AxisY.LineColor = chartArea.AxisX.LineColor;

                chartArea.AxisX2.LineColor = chartArea.AxisX.LineColor;
                chartArea.AxisY2.LineColor = chartArea.AxisX.LineColor;
                chartArea.AxisX.MajorGrid.LineColor = Color.LightSteelBlue;
                chartArea.AxisX.MajorGrid.LineStyle = ChartDashStyle.Dash;
                chartArea.AxisY.MajorGrid.LineColor = Color.LightSteelBlue;
                chartArea.AxisY.MajorGrid.LineStyle = ChartDashStyle.Dash;
            }
            foreach (Legend legend in chart.Legends)
            {
                // Legends get a lavender fill and gray border, matching the area background set
                // above.
                legend.BackColor = Color.Lavender;
                legend.BorderColor = Color.Gray;
            }
            // Each series gets shadow 2 and a dark gray border; bar-like types fall into an empty
            // branch and keep exactly that.
            for (int i = 0; i < chart.Series.Count; i++)
            {
                Series series = chart.Series[i];
                series.ShadowOffset = 2;
                series.BorderColor = Color.FromArgb(64, 64, 64);
                if (string.Compare(series.ChartType, "bar", false) == 0 || string.Compare(series.ChartType, "StackedBar", false) == 0 ||
                    string.Compare(series.ChartType, "100%StackedBar", false) == 0 || string.Compare(series.ChartType, "Gantt", false) == 0)
                {

                }
                else if (string.Compare(series.ChartType, "Area", false) == 0 || string.Compare(series.ChartType, "SplineArea", false) == 0 ||
                    string.Compare(series.ChartType, "StackedArea", false) == 0 || string.Compare(series.ChartType, "100%stackedarea", false) == 0 ||
                    string.Compare(series.ChartType, "Range", false) == 0 || string.Compare(series.ChartType, "SplineRange", false) == 0)
                {
                    // Area and range series drop the shadow set just above.
                    series.ShadowOffset = 0;
                }
                else if (string.Compare(series.ChartType, "Pie", false) == 0 || string.Compare(series.ChartType, "Doughnut", false) == 0)
                {
                    // As in the earth-tone look, a pie or doughnut series clears background,
                    // border and shadow of every area in the chart, not just its own.
                    foreach (ChartArea chartArea in chart.ChartAreas)
                    {
                        chartArea.BackColor = Color.Transparent;
                        chartArea.BorderColor = Color.Transparent;
                        chartArea.ShadowOffset = 0;
                    }
                }
            }
        }

        /// <summary>
        /// Gray-scale look: silver areas and legends, gray dashed grids, series with a dim gray
        /// gradient end and no hatching, and wider lines for line charts in 2D areas.
        /// </summary>
        private void SetGrayScaleAppearance(Dundas.Charting.WinControl.Chart chart)
        {

            SetSeriesColors(PrismChartColorPalette.GrayScale, chart);
            ((System.Windows.Forms.Control)chart).BackColor = Color.Transparent;
            chart.BackGradientType = GradientType.None;
            chart.BackGradientEndColor = Color.Transparent;
            chart.BorderLineColor = Color.DarkGray;
            chart.BorderSkin.FrameBackColor = Color.Gray;
            chart.BorderSkin.FrameBackGradientEndColor = Color.Silver;

            // As in the steel blue look, the Y major grid is enabled only on the area named
            // "Default".
            chart.ChartAreas["Default"].AxisY.MajorGrid.Enabled = true;
            chart.ChartAreas["Default"].AxisY.MajorGrid.LineStyle = ChartDashStyle.Solid;
            foreach (ChartArea chartArea in chart.ChartAreas)
            {
                chartArea.BackColor = Color.Silver;
                // Same 3D rule as the steel blue look: translucent dark gray solid border in 3D,
                // no border color or style in 2D.
                chartArea.BorderColor = chartArea.Area3DStyle.Enable3D ? Color.FromArgb(120, 64, 64, 64) : Color.Empty;
                chartArea.BorderStyle = chartArea.Area3DStyle.Enable3D ? ChartDashStyle.Solid : ChartDashStyle.NotSet;
                chartArea.ShadowOffset = 2;
                chartArea.AxisX.LineColor = chartArea.Area3DStyle.Enable3D ? Color.FromArgb(120, 64, 64, 64) : Color.Black;
                chartArea.AxisY.LineColor = chartArea.AxisX.LineColor;

                chartArea.AxisX2.LineColor = chartArea.AxisX.LineColor;
                chartArea.AxisY2.LineColor = chartArea.AxisX.LineColor;
                chartArea.AxisX.MajorGrid.LineColor = Color.Gray;
                chartArea.AxisX.MajorGrid.LineStyle = ChartDashStyle.Dash;
                chartArea.AxisY.MajorGrid.LineColor = Color.Gray;
                chartArea.AxisY.MajorGrid.LineStyle = ChartDashStyle.Dash;
            }
            foreach (Legend legend in chart.Legends)
            {
                // Legends share the silver fill of the areas, with a gray border.
                legend.BackColor = Color.Silver;
                legend.BorderColor = Color.Gray;
            }

            int paintIndex = 1;
            for (int i = 0; i < chart.Series.Count; i++)
            {
                Series series = chart.Series[i];
                // Series with an empty ChartArea name are skipped entirely; the branches below
                // index chart.ChartAreas by that name, which needs a non-empty one.
                if (series.ChartArea != "")
                {
                    series.ShadowOffset = 2;
                    series.BorderColor = Color.FromArgb(64, 64, 64);
                    // Width is reset to 1 for every series so a width of 2 from an earlier pass
                    // does not remain; the line branch raises it again where it applies.
                    series.BorderWidth = 1;
                    series.BackGradientEndColor = Color.DimGray;
                    if (paintIndex > 20)
                    {
                        paintIndex = 1;
                    }
                    // Hatching is cleared so the flat gray fill and gradient show.
                    series.BackHatchStyle = ChartHatchStyle.None;
                    if (string.Compare(series.ChartType, "bar", false) == 0 || string.Compare(series.ChartType, "StackedBar", false) == 0 ||
                        string.Compare(series.ChartType, "100%StackedBar", false) == 0 || string.Compare(series.ChartType, "Gantt", false) == 0)
                    {


                    }
                    else if (string.Compare(series.ChartType, "Line", false) == 0 || string.Compare(series.ChartType, "Spline", false) == 0 ||
                        string.Compare(series.ChartType, "StepLine", false) == 0)
                    {
                        // Line, spline and step-line series in a 2D area get width 2; in a 3D area
                        // they keep the width of 1 set above.
                        if (!chart.ChartAreas[series.ChartArea].Area3DStyle.Enable3D)
                        {
                            series.BorderWidth = 2;
                        }
                    }
                    else if (string.Compare(series.ChartType, "Area", false) == 0 || string.Compare(series.ChartType, "SplineArea", false) == 0 ||
                        string.Compare(series.ChartType, "StackedArea", false) == 0 || string.Compare(series.ChartType, "100%StackedArea", false) == 0 ||
                        string.Compare(series.ChartType, "Range", false) == 0 || string.Compare(series.ChartType, "SplineRange", false) == 0)
                    {
                        // Area and range series drop the shadow of 2 set at the top of the loop.
                        series.ShadowOffset = 0;
                    }
                    else if (string.Compare(series.ChartType, "Pie", false) == 0 || string.Compare(series.ChartType, "Doughnut", false) == 0)
                    {
                        series.BackHatchStyle = ChartHatchStyle.None;
                        // Only the area this pie or doughnut series is assigned to turns
                        // transparent and loses its shadow, unlike the first two looks, which
                        // clear every area.
                        chart.ChartAreas[series.ChartArea].BackColor = Color.Transparent;
                        chart.ChartAreas[series.ChartArea].BorderColor = Color.Transparent;
                        chart.ChartAreas[series.ChartArea].ShadowOffset = 0;
                    }


                }
            }
        }

        /// <summary>
        /// Semi-transparent look: transparent legends and 2D areas, light blue translucent 3D
        /// areas, dim gray axes with dotted grids, black axis labels and translucent series
        /// borders.
        /// </summary>
        private void SetSemiTransparentAppearance(Dundas.Charting.WinControl.Chart chart)
        {
            SetSeriesColors(PrismChartColorPalette.SemiTransparent, chart);
            ((System.Windows.Forms.Control)chart).BackColor = Color.Transparent;
            chart.BackGradientType = GradientType.None;
            chart.BackGradientEndColor = Color.Transparent;
            chart.BorderLineColor = Color.LightGray;
            chart.BorderSkin.FrameBackColor = Color.LightSkyBlue;
            chart.BorderSkin.FrameBackGradientEndColor = Color.DodgerBlue;
            foreach (ChartArea chartArea in chart.ChartAreas)
            {
                chartArea.BackColor = chartArea.Area3DStyle.Enable3D ? Color.FromArgb(120, Color.LightBlue) : Color.Transparent;
                // Both branches yield DimGray, so only BorderStyle depends on whether the area is
                // 3D.
                chartArea.BorderColor = chartArea.Area3DStyle.Enable3D ? Color.DimGray : Color.DimGray;
                chartArea.BorderStyle = chartArea.Area3DStyle.Enable3D ? ChartDashStyle.Solid : ChartDashStyle.NotSet;
                chartArea.ShadowOffset = 0;
                // Label font color is set to black on all four axes, primary and secondary.
                chartArea.AxisX.LabelStyle.FontColor = Color.Black;
                chartArea.AxisX2.LabelStyle.FontColor = Color.Black;
                chartArea.AxisY.LabelStyle.FontColor = Color.Black;
                chartArea.AxisY2.LabelStyle.FontColor = Color.Black;
                chartArea.AxisX.LineColor = Color.DimGray;
                chartArea.AxisY.LineColor = Color.DimGray;
                chartArea.AxisX2.LineColor = Color.DimGray;
                chartArea.AxisY2.LineColor = Color.DimGray;
                // Major tick marks on the primary axes match the dim gray axis lines, and the
                // grids on those axes are dotted.
                chartArea.AxisX.MajorTickMark.LineColor = Color.DimGray;
                chartArea.AxisX.MajorGrid.LineColor = Color.DimGray;
                chartArea.AxisX.MajorGrid.LineStyle = ChartDashStyle.Dot;
                chartArea.AxisY.MajorTickMark.LineColor = Color.DimGray;
                chartArea.AxisY.MajorGrid.LineColor = Color.DimGray;
                chartArea.AxisY.MajorGrid.LineStyle = ChartDashStyle.Dot;
            }
            foreach (Legend legend in chart.Legends)
            {
                legend.BackColor = Color.Transparent;
                legend.BorderColor = Color.Transparent;
            }
            for (int i = 0; i < chart.Series.Count; i++)
            {
                Series series = chart.Series[i];
                // Series with an empty ChartArea name are left untouched, since the branches below
                // look up their area by that name.
                if (series.ChartArea != "")
                {
                    // A border at alpha 120 over dark gray lets the fill beneath show through the
                    // edge of each data point.
                    series.BorderColor = Color.FromArgb(120, 50, 50, 50);
                    series.BorderWidth = 1;
                    if (string.Compare(series.ChartType, "Bar", false) == 0 || string.Compare(series.ChartType, "StackedBar", false) == 0 ||
                        string.Compare(series.ChartType, "100%StackedBar", false) == 0 || string.Compare(series.ChartType, "Gantt", false) == 0)
                    {
                    }
                    else if (string.Compare(series.ChartType, "Line", false) == 0 || string.Compare(series.ChartType, "Spline", false) == 0 ||
                        string.Compare(series.ChartType, "StepLine", false) == 0)
                    {
                        // Line-type series are widened to 2 only when their area is 2D.
                        if (!chart.ChartAreas[series.ChartArea].Area3DStyle.Enable3D)
                        {
                            series.BorderWidth = 2;
                        }
                    }
                    else if (string.Compare(series.ChartType, "Area", false) == 0 || string.Compare(series.ChartType, "SplineArea", false) == 0 ||
                        string.Compare(series.ChartType, "StackedArea", false) == 0 || string.Compare(series.ChartType, "100%StackedArea", false) == 0 ||
                        string.Compare(series.ChartType, "Range", false) == 0 || string.Compare(series.ChartType, "SplineRange", false) == 0)
                    {
                        series.ShadowOffset = 0;
                    }
                    else if (string.Compare(series.ChartType, "Pie", false) == 0 || string.Compare(series.ChartType, "Doughnut", false) == 0)
                    {
                        // The pie or doughnut area alone is cleared of background, border and
                        // shadow.
                        chart.ChartAreas[series.ChartArea].BackColor = Color.Transparent;
                        chart.ChartAreas[series.ChartArea].BorderColor = Color.Transparent;
                        chart.ChartAreas[series.ChartArea].ShadowOffset = 0;
                    }
                }
            }

        }

        /// <summary>
        /// Excel-like look: silver areas with solid black borders, black axes, tick marks and Y
        /// grid lines, white legends with black text and black series borders.
        /// </summary>
        private void SetExcelLikeAppearance(Dundas.Charting.WinControl.Chart chart)
        {
            SetSeriesColors(PrismChartColorPalette.Excel, chart);
            ((System.Windows.Forms.Control)chart).BackColor = Color.Transparent;
            chart.BackGradientType = GradientType.None;
            chart.BackGradientEndColor = Color.Transparent;
            chart.BorderLineColor = Color.Black;
            chart.BorderSkin.FrameBackColor = Color.Gray;
            chart.BorderSkin.FrameBackGradientEndColor = Color.White;

            // Unlike the other looks, this one ignores the 3D setting; every area gets the same
            // silver fill and solid black border.
            foreach (ChartArea chartArea in chart.ChartAreas)
            {
                chartArea.BackColor = Color.Silver;
                chartArea.BorderColor = Color.Black;
                chartArea.BorderStyle = ChartDashStyle.Solid;
                chartArea.ShadowOffset = 0;
                // The Y major grid is enabled on every area here, not only on the one named
                // "Default".
                chartArea.AxisY.MajorGrid.Enabled = true;
                chartArea.AxisY.MajorGrid.LineStyle = ChartDashStyle.Solid;
                chartArea.AxisY.MajorGrid.LineColor = Color.Black;
                // The Axes collection holds all axes of the area, so primary and secondary axis
                // lines and their major tick marks turn black in one loop.
                foreach (Dundas.Charting.WinControl.Axis axis in chartArea.Axes)
                {
                    axis.LineColor = Color.Black;
                    axis.MajorTickMark.LineColor = Color.Black;
                }
            }
            foreach (Legend legend in chart.Legends)
            {
                // Legends get a white fill, black border and black text.
                legend.BackColor = Color.White;
                legend.BorderColor = Color.Black;
                legend.FontColor = Color.Black;
            }
            for (int i = 0; i < chart.Series.Count; i++)
            {
                Series series = chart.Series[i];
                // Series without an area name are skipped, because the pie branch indexes
                // ChartAreas by that name.
                if (series.ChartArea != "")
                {
                    // Every series with an area gets a black border of width 1 before the type
                    // branches run.
                    series.BorderColor = Color.Black;
                    series.BorderWidth = 1;
                    if (string.Compare(series.ChartType, "Bar", false) == 0 || string.Compare(series.ChartType, "StackedBar", false) == 0 ||
                        string.Compare(series.ChartType, "100%StackedBar", false) == 0 || string.Compare(series.ChartType, "Gantt", false) == 0)
                    {

                    }
                    else if (string.Compare(series.ChartType, "Line", false) == 0 || string.Compare(series.ChartType, "Spline", false) == 0 ||
                        string.Compare(series.ChartType, "StepLine", false) == 0)
                    {
                        // Line-type series in a 2D area are widened to 2; in 3D they stay at 1.
                        if (!chart.ChartAreas[series.ChartArea].Area3DStyle.Enable3D)
                        {
                            series.BorderWidth = 2;
                        }
                    }
                    else if (string.Compare(series.ChartType, "Area", false) == 0 || string.Compare(series.ChartType, "SplineArea", false) == 0 ||
                        string.Compare(series.ChartType, "StackedArea", false) == 0 || string.Compare(series.ChartType, "100%StackedArea", false) == 0 ||
                        string.Compare(series.ChartType, "Range", false) == 0 || string.Compare(series.ChartType, "SplineRange", false) == 0)
                    {
                        series.ShadowOffset = 0;
                    }
                    else if (string.Compare(series.ChartType, "Pie", false) == 0 || string.Compare(series.ChartType, "Doughnut", false) == 0)
                    {
                        // A pie or doughnut series makes only its own area transparent, overriding
                        // the silver fill from the area loop.
                        chart.ChartAreas[series.ChartArea].BackColor = Color.Transparent;
                        chart.ChartAreas[series.ChartArea].BorderColor = Color.Transparent;
                        chart.ChartAreas[series.ChartArea].ShadowOffset = 0;
                    }
                }
            }

        }

        /// <summary>
        /// Light-beige look: translucent beige 3D areas, dark khaki borders and transparent
        /// legends; unlike the others it leaves axis line and grid colors untouched.
        /// </summary>
        private void SetLightBeigeAppearance(Dundas.Charting.WinControl.Chart chart)
        {
            SetSeriesColors(PrismChartColorPalette.LightBeige, chart);
            ((System.Windows.Forms.Control)chart).BackColor = Color.Transparent;
            chart.BackGradientType = GradientType.None;
            chart.BackGradientEndColor = Color.Transparent;
            chart.BorderLineColor = Color.DarkKhaki;
            chart.BorderSkin.FrameBackColor = Color.Khaki;
            chart.BorderSkin.FrameBackGradientEndColor = Color.DarkGoldenrod;

            // As in the steel blue and gray-scale looks, only the area named "Default" has its Y
            // major grid switched on.
            chart.ChartAreas["Default"].AxisY.MajorGrid.Enabled = true;
            chart.ChartAreas["Default"].AxisY.MajorGrid.LineStyle = ChartDashStyle.Solid;
            foreach (ChartArea chartArea in chart.ChartAreas)
            {
                // Alpha 120 beige fills 3D areas; 2D areas stay transparent.
                chartArea.BackColor = chartArea.Area3DStyle.Enable3D ? Color.FromArgb(120, Color.Beige) : Color.Transparent;
                // Both branches yield DarkKhaki, so only BorderStyle depends on 3D.
                chartArea.BorderColor = chartArea.Area3DStyle.Enable3D ? Color.DarkKhaki : Color.DarkKhaki;
                chartArea.BorderStyle = chartArea.Area3DStyle.Enable3D ? ChartDashStyle.Solid : ChartDashStyle.NotSet;
                chartArea.ShadowOffset = 0;
            }
            foreach (Legend legend in chart.Legends)
            {
                legend.BackColor = Color.Transparent;
                legend.BorderColor = Color.Transparent;
            }
            for (int i = 0; i < chart.Series.Count; i++)
            {
                Series series = chart.Series[i];
                if (series.ChartArea != "")
                {
                    // Each series with an area gets a dark gray border, width 1 and shadow 2
                    // before branching; the branches below only widen lines or remove the shadow.
                    series.BorderColor = Color.FromArgb(64, 64, 64);
                    series.BorderWidth = 1;
                    series.ShadowOffset = 2;
                    if (string.Compare(series.ChartType, "Bar", false) == 0 || string.Compare(series.ChartType, "StackedBar", false) == 0 ||
                        string.Compare(series.ChartType, "100%StackedBar", false) == 0 || string.Compare(series.ChartType, "Gantt", false) == 0)
                    {
                    }
                    else if (string.Compare(series.ChartType, "Line", false) == 0 || string.Compare(series.ChartType, "Spline", false) == 0 ||
                        string.Compare(series.ChartType, "StepLine", false) == 0)
                    {
                        // Line, spline and step-line series in a 2D area are drawn at width 2.
                        if (!chart.ChartAreas[series.ChartArea].Area3DStyle.Enable3D)
                        {
                            series.BorderWidth = 2;
                        }
                    }
                    else if (string.Compare(series.ChartType, "Area", false) == 0 || string.Compare(series.ChartType, "SplineArea", false) == 0 ||
                        string.Compare(series.ChartType, "StackedArea", false) == 0 || string.Compare(series.ChartType, "100%StackedArea", false) == 0 ||
                        string.Compare(series.ChartType, "Range", false) == 0 || string.Compare(series.ChartType, "SplineRange", false) == 0)
                    {
                        // Area and range series lose the shadow of 2 set above.
                        series.ShadowOffset = 0;
                    }
                    else if (string.Compare(series.ChartType, "Pie", false) == 0 || string.Compare(series.ChartType, "Doughnut", false) == 0)
                    {
                        // The pie or doughnut series' own area is made transparent and shadowless,
                        // overriding the area loop's beige tint.
                        chart.ChartAreas[series.ChartArea].BackColor = Color.Transparent;
                        chart.ChartAreas[series.ChartArea].BorderColor = Color.Transparent;
                        chart.ChartAreas[series.ChartArea].ShadowOffset = 0;
                    }
                }
            }
        }
    }
}
