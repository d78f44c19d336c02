/*
 * Restyles a Dundas chart to one of several area, financial (stock and candlestick) or pie and
 * doughnut templates, chosen by an index, and returns the template's display name. All three
 * methods run in the same order. First they strip custom attributes and reset border, marker and
 * dash settings on every series. Next they clear the Default area's border colour, reset axis
 * margin and reversal on every chart area, and copy the 3D checkbox into Enable3D. Only then do
 * they branch on that checkbox and switch on the index. Only series whose ChartArea names the
 * Default area get a new chart type; series in other areas still receive the resets.
 */
using System;
using Dundas.Charting.WinControl;
using System.Windows.Forms;
using System.Drawing;

namespace LanveRel.InformationSharing.Dialogs.Chart
{
    public partial class TemplatesEditor : ChartTabBase
    {
        /// <summary>
        /// Restyles the chart as an area template picked by templateIndex, honouring the 3D checkbox, and
        /// returns the template's display name. With 3D on, valid templates are 0 to 5; with it
        /// off, 0 to 4. Any other value returns an empty string, but the reset steps below have
        /// already been applied by then.
        /// </summary>
        private string SetAreaChartProperties(Dundas.Charting.WinControl.Chart chart, int templateIndex)
        {
            // Each call starts from a neutral series style, so settings left by a previously
            // applied template do not carry over. Examples are point widths, drawing styles,
            // open/close markers and marker lines; DeleteAttribute removes that custom attribute
            // from the series.
            foreach (Series series in chart.Series)
            {
                series.DeleteAttribute("PointWidth");
                series.DeleteAttribute("DrawingStyle");
                series.DeleteAttribute("OpenCloseStyle");
                series.DeleteAttribute("ShowMarkerLines");
                series.DeleteAttribute("ShowOpenClose");
                // Only the area path clears the series gradient type; the financial and pie paths
                // leave BackGradientType as it was.
                series.BackGradientType = GradientType.None;
                series.BorderWidth = 1;
                series.MarkerStyle = MarkerStyle.None;
                series.BorderStyle = ChartDashStyle.Solid;
                series.MarkerSize = 5;

            }
            // Only the area named Default has its border colour cleared; any other chart area
            // keeps its own border colour.
            chart.ChartAreas["Default"].BorderColor = Color.Empty;
            // AxisX.Margin is reset to false here so area fills reach the axis edges. Cases that
            // want a margin turn it back on after this loop, so they must stay after it.
            // Perspective, the angles and RightAngleAxes are not reset here; ResetCharAppearance
            // resets them before another template is applied.
            for (int i = 0; i < chart.ChartAreas.Count; i++)
            {
                chart.ChartAreas[i].AxisX.Margin = false;
                // Both the primary and secondary Y axes are un-reversed on every area, so a
                // reversal left by an earlier template never survives into an area template.
                chart.ChartAreas[i].AxisY.Reverse = false;
                chart.ChartAreas[i].AxisY2.Reverse = false;
                // Enable3D follows the checkbox on all areas before the branch below, so the 3D
                // and 2D switches always work on areas already in the matching mode.
                chart.ChartAreas[i].Area3DStyle.Enable3D = ThreeDCheckBox.Checked;
            }
            if (ThreeDCheckBox.Checked)
            {
                // Realistic lighting is set only on the Default area and only in 3D; the 2D branch
                // never touches Light.
                chart.ChartAreas["Default"].Area3DStyle.Light = LightStyle.Realistic;

                // Six templates exist in 3D. Indexes 0 to 3 use the same chart types as the 2D
                // list, while 4 and 5 are 3D-only variants that change the view or axes of every
                // area.
                switch (templateIndex)
                {
                    case 0:
                        // With no series in the chart, these loops do nothing and the case still
                        // returns its name.
                        foreach (Series series in chart.Series)
                        {
                            // series.ChartArea holds an area name, so it is compared with the
                            // Default area's Name string. A series bound to another area keeps its
                            // current chart type.
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Area";
                                // The 3D border is dark grey (64, 64, 64) with alpha 0x78, which
                                // is 120 of 255 or about 47% opaque. The 2D cases use the same
                                // grey fully opaque.
                                series.BorderColor = Color.FromArgb(0x78, 0x40, 0x40, 0x40);
                            }
                        }
                        return "Area";

                    case 1:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "SplineArea";
                                series.BorderColor = Color.FromArgb(0x78, 0x40, 0x40, 0x40);
                            }
                        }
                        // The returned string is a display name, not the ChartType value: this
                        // case sets SplineArea but returns Spline Area.
                        return "Spline Area";

                    case 2:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "StackedArea";
                                series.BorderColor = Color.FromArgb(0x78, 0x40, 0x40, 0x40);
                            }
                        }
                        return "Stacked Area";

                    case 3:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                // This template sets no border colour in 3D, so each series keeps
                                // whatever BorderColor it already had.
                                series.ChartType = "100%StackedArea";
                            }
                        }
                        return "100% Stacked Area";

                    case 4:
                        // Perspective 30 with an X angle of 50 and a Y angle of 40 is applied to
                        // every area, not only Default, so secondary areas tilt the same way.
                        foreach (ChartArea area in chart.ChartAreas)
                        {
                            area.Area3DStyle.Perspective = 30;
                            area.Area3DStyle.XAngle = 50;
                            area.Area3DStyle.YAngle = 40;
                        }
                        // The angle loop and this series loop are independent; only the chart type
                        // change depends on the Default area name.
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Area";
                                series.BorderColor = Color.FromArgb(0x78, 0x40, 0x40, 0x40);
                            }
                        }
                        return "Area with Perspecive";

                    case 5:
                        foreach (ChartArea area in chart.ChartAreas)
                        {
                            // RightAngleAxes is turned off on every area; ResetCharAppearance
                            // turns it back on when another template is chosen.
                            area.Area3DStyle.RightAngleAxes = false;
                            area.AxisX.Margin = true;
                        }
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "SplineArea";
                                series.BorderColor = Color.FromArgb(0x78, 0x40, 0x40, 0x40);
                                // ShowMarkerLines is one of the attributes deleted in the reset
                                // loop, so the lines disappear on the next call to this method.
                                series["ShowMarkerLines"] = "True";
                            }
                        }
                        return "Area with Drop Lines";
                }
            }
            else
            {
                // Five templates exist in 2D. Index 5, valid in 3D, falls through to the
                // empty-string return here, with Enable3D already switched off on every area.
                switch (templateIndex)
                {
                    case 0:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Area";
                                // FromArgb with three arguments gives a fully opaque colour (alpha
                                // 255), unlike the translucent border used in 3D.
                                series.BorderColor = Color.FromArgb(0x40, 0x40, 0x40);
                            }
                        }
                        return "Area";

                    case 1:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "SplineArea";
                                series.BorderColor = Color.FromArgb(0x40, 0x40, 0x40);
                            }
                        }
                        return "Spline Area";

                    case 2:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "StackedArea";
                                series.BorderColor = Color.FromArgb(0x40, 0x40, 0x40);
                            }
                        }
                        return "Stacked Area";

                    case 3:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "100%StackedArea";
                                series.BorderColor = Color.FromArgb(0x40, 0x40, 0x40);
                            }
                        }
                        return "100% Stacked Area";

                    case 4:
                        // Margin goes back on for every area after the reset loop turned it off,
                        // so the first and last points sit inside the plot rather than on its
                        // edges.
                        for (int i = 0; i < chart.ChartAreas.Count; i++)
                        {
                            chart.ChartAreas[i].AxisX.Margin = true;
                        }
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Area";
                                series.BorderColor = Color.FromArgb(0x40, 0x40, 0x40);
                            }
                        }
                        return "Area with Margin";
                }
            }
            // Reached only when templateIndex matches no case for the current 3D state. Callers can treat
            // the empty string as "no template applied", although the reset steps have already
            // changed the chart.
            return "";
        }

        /// <summary>
        /// Restyles the chart as a stock or candlestick template for templateIndex 0 to 3 and returns its
        /// display name, or an empty string for any other value. Both 2D and 3D accept the same
        /// range.
        /// </summary>
        private string SetFinancialChartProperties(Dundas.Charting.WinControl.Chart chart, int templateIndex)
        {
            // Unlike the area reset, this one leaves ShowMarkerLines and BackGradientType
            // untouched, so values left by an area template stay on the series.
            foreach (Series series in chart.Series)
            {
                series.DeleteAttribute("PointWidth");
                series.DeleteAttribute("DrawingStyle");
                series.DeleteAttribute("OpenCloseStyle");
                // Deleting ShowOpenClose matters for cases 0 and 1, which never set it. Without
                // this step, an Open or Close value left by case 2 or 3 would persist into plain
                // Stock or Candlestick.
                series.DeleteAttribute("ShowOpenClose");
                series.BorderWidth = 1;
                series.MarkerStyle = MarkerStyle.None;
                series.BorderStyle = ChartDashStyle.Solid;
                series.MarkerSize = 5;
            }
            chart.ChartAreas["Default"].BorderColor = Color.Empty;
            for (int i = 0; i < chart.ChartAreas.Count; i++)
            {
                // The financial and pie resets turn the X-axis margin on for every area, the
                // opposite of the area reset.
                chart.ChartAreas[i].AxisX.Margin = true;
                chart.ChartAreas[i].AxisY.Reverse = false;
                chart.ChartAreas[i].AxisY2.Reverse = false;
                chart.ChartAreas[i].Area3DStyle.Enable3D = this.ThreeDCheckBox.Checked;
            }
            if (this.ThreeDCheckBox.Checked)
            {
                // As in the area method, realistic lighting applies to the Default area only.
                chart.ChartAreas["Default"].Area3DStyle.Light = LightStyle.Realistic;

                // Both branches of this method build the same four templates with identical series
                // settings. The checkbox changes only Enable3D and the lighting set above.
                switch (templateIndex)
                {
                    case 0:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Stock";
                                // BorderWidth 2 overrides the width of 1 set in the reset loop.
                                // ShadowOffset is not part of any reset in these methods, so the 1
                                // set here stays when a later area template is applied.
                                series.BorderWidth = 2;
                                series.ShadowOffset = 1;
                            }
                        }
                        return "Stock";

                    case 1:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                // Candlestick gets the same width and shadow as Stock; only the
                                // chart type differs.
                                series.ChartType = "Candlestick";
                                series.ShadowOffset = 1;
                                series.BorderWidth = 2;
                            }
                        }
                        return "Candlestick";

                    case 2:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Stock";
                                series.BorderWidth = 2;
                                series.ShadowOffset = 1;
                                // With ShowOpenClose set to Open, the stock series shows only open
                                // markers; the next call's reset deletes the attribute again.
                                series["ShowOpenClose"] = "Open";
                            }
                        }
                        return "Stock Open Markers Only";

                    case 3:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Stock";
                                series.BorderWidth = 2;
                                series.ShadowOffset = 1;
                                // Close is the counterpart of case 2 and likewise relies on the
                                // reset loop to be removed.
                                series["ShowOpenClose"] = "Close";
                            }
                        }
                        return "Stock Close Markers Only";
                }
            }
            else
            {
                switch (templateIndex)
                {
                    case 0:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Stock";
                                series.BorderWidth = 2;
                                series.ShadowOffset = 1;
                            }
                        }
                        return "Stock";

                    case 1:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Candlestick";
                                series.ShadowOffset = 1;
                                series.BorderWidth = 2;
                            }
                        }
                        return "Candlestick";

                    case 2:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Stock";
                                series.BorderWidth = 2;
                                series.ShadowOffset = 1;
                                // These 2D cases set exactly the same chart type, width, shadow
                                // and open/close value as their 3D counterparts above.
                                series["ShowOpenClose"] = "Open";
                            }
                        }
                        return "Stock Open Markets Only";

                    case 3:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Stock";
                                series.BorderWidth = 2;
                                series.ShadowOffset = 1;
                                series["ShowOpenClose"] = "Close";
                            }
                        }
                        return "Stock Close Markets Only";
                }
            }
            // Any index outside 0 to 3 lands here, with the resets and the 3D flag already applied
            // to every area.
            return "";
        }


        /// <summary>
        /// Restyles the chart as a pie or doughnut template and returns its display name. With 3D
        /// on, templateIndex may be 0 to 3; with it off, 0 to 2. Any other value returns an empty string
        /// after the reset steps.
        /// </summary>
        private string SetPieChartProperties(Dundas.Charting.WinControl.Chart chart, int templateIndex)
        {
            // This reset deletes only three attributes; OpenCloseStyle and ShowMarkerLines are
            // left on the series.
            foreach (Series series in chart.Series)
            {
                series.DeleteAttribute("PointWidth");
                series.DeleteAttribute("DrawingStyle");
                series.DeleteAttribute("ShowOpenClose");
                series.BorderWidth = 1;
                series.MarkerStyle = MarkerStyle.None;
                series.BorderStyle = ChartDashStyle.Solid;
                series.MarkerSize = 5;
            }
            chart.ChartAreas["Default"].BorderColor = Color.Empty;
            for (int i = 0; i < chart.ChartAreas.Count; i++)
            {
                // Margin and Y-axis reversal are reset on every area, as in the financial method,
                // even though pie and doughnut templates are the target.
                chart.ChartAreas[i].AxisX.Margin = true;
                chart.ChartAreas[i].AxisY.Reverse = false;
                chart.ChartAreas[i].AxisY2.Reverse = false;
                chart.ChartAreas[i].Area3DStyle.Enable3D = this.ThreeDCheckBox.Checked;
            }
            if (this.ThreeDCheckBox.Checked)
            {
                chart.ChartAreas["Default"].Area3DStyle.Light = LightStyle.Realistic;
                // Before any template is chosen, every area gets a 30-degree tilt in both
                // directions with no perspective. Point depth and gap depth are set to 50 and wall
                // width to 5, so all four 3D templates start from the same view.
                for (int i = 0; i < chart.ChartAreas.Count; i++)
                {
                    chart.ChartAreas[i].Area3DStyle.XAngle = 30;
                    chart.ChartAreas[i].Area3DStyle.YAngle = 30;
                    chart.ChartAreas[i].Area3DStyle.Perspective = 0;
                    chart.ChartAreas[i].Area3DStyle.PointDepth = 50;
                    chart.ChartAreas[i].Area3DStyle.PointGapDepth = 50;
                    chart.ChartAreas[i].Area3DStyle.WallWidth = 5;
                }

                // The 3D list adds a fourth template, Thick Doughnut, which the 2D list does not
                // have.
                switch (templateIndex)
                {
                    case 0:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Pie";
                                series.BorderColor = Color.FromArgb(0x40, 0x40, 0x40);
                                series.ShadowOffset = 1;
                            }
                        }
                        return "Pie";

                    case 1:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Doughnut";
                                series.BorderColor = Color.FromArgb(0x40, 0x40, 0x40);
                                series.ShadowOffset = 1;
                            }
                        }
                        return "Doughnut";
                    case 2:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Doughnut";
                                series.BorderColor = Color.FromArgb(0x40, 0x40, 0x40);
                                series.ShadowOffset = 1;
                                // DoughnutRadius is a custom attribute given as a string. The Ring
                                // template uses 20 in 3D but 10 in 2D.
                                series["DoughnutRadius"] = "20";
                            }
                        }
                        return "Ring";
                    case 3:
                        // Only the Default area gets PointDepth 400, replacing the 50 set in the
                        // loop above, so this line must stay after that loop. Other areas keep a
                        // depth of 50.
                        chart.ChartAreas["Default"].Area3DStyle.PointDepth = 400;
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Doughnut";
                                series.BorderColor = Color.FromArgb(0x40, 0x40, 0x40);
                                // Thick Doughnut uses DoughnutRadius 10, the same value the 2D
                                // Ring uses, together with the greater point depth set above.
                                series["DoughnutRadius"] = "10";
                                series.ShadowOffset = 1;
                            }
                        }
                        return "Thick Doughnut";
                }
            }
            else
            {
                // Three templates exist in 2D. Index 3, valid in 3D, falls through to the
                // empty-string return with Enable3D already off.
                switch (templateIndex)
                {
                    case 0:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Pie";
                                series.BorderColor = Color.FromArgb(0x40, 0x40, 0x40);
                                series.ShadowOffset = 1;
                            }
                        }
                        return "Pie";

                    case 1:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Doughnut";
                                series.BorderColor = Color.FromArgb(0x40, 0x40, 0x40);
                                series.ShadowOffset = 1;
                            }
                        }
                        return "Doughnut";
                    case 2:
                        foreach (Series series in chart.Series)
                        {
                            if (series.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                series.ChartType = "Doughnut";
                                series.BorderColor = Color.FromArgb(0x40, 0x40, 0x40);
                                series.ShadowOffset = 1;
                                // Here the Ring is the plain doughnut plus a DoughnutRadius of 10,
                                // with no depth settings, since the 2D branch sets none.
                                series["DoughnutRadius"] = "10";
                            }
                        }
                        return "Ring";
                }
            }
            // An unmatched index ends here after Enable3D, and in 3D the lighting, angles and
            // depths above, have already been changed on the areas.
            return "";
        }


    }
}
