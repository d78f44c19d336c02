/*
 * Restyles a Dundas chart into one of six column templates or six bar templates and returns the
 * chosen template's display name. The template is picked by templateIndex together with the
 * ThreeDCheckBox state. Both methods work in the same order. First they undo settings that any
 * template may have left on the reused series and chart areas: custom attributes, borders,
 * markers, axis reversal and right-angle axes. Next they apply shared 3D settings when the box is
 * checked, then switch on the index to set the chart type and per-case extras. Only series bound
 * to the chart area named Default receive a new chart type. The methods keep no state of their
 * own, so whatever persists between calls lives on the chart objects, which is why the reset step
 * must come first.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using Dundas.Charting.WinControl;

namespace LanveRel.InformationSharing.Dialogs.Chart
{
    /// The chart settings type selection tab
    public partial class TemplatesEditor : ChartTabBase
    {
        // ThreeDCheckBox (its Checked state decides whether all chart areas get 3D enabled and which
        // group of style numbers applies) is declared with the other controls in TemplatesEditor.cs.

        /// Sets the Column Chart properties. 
        /// chart Object and the chart type.
        /// string.
        private string SetColumnChartProperties(Dundas.Charting.WinControl.Chart chart, int templateIndex)
        {
            // Set properties that may have been changed by other style types
            foreach (Series ColSeries in chart.Series)
            {
                // DeleteAttribute clears the custom attributes that some cases set, such as
                // PointWidth for the thin and no-gap templates and DrawingStyle for cylinders, so
                // the library defaults apply again. Without this, picking Cylinder and then
                // Clustered Column would keep drawing cylinders, because the same series objects
                // are changed on every call.
                ColSeries.DeleteAttribute("PointWidth");
                ColSeries.DeleteAttribute("DrawingStyle");
                ColSeries.DeleteAttribute("ShowOpenClose");
                // Border width, border style and marker settings go back to fixed values here
                // because none of the cases below set them again; each template therefore draws
                // with 1-wide solid borders and no markers.
                ColSeries.BorderWidth = 1;
                ColSeries.MarkerStyle = Dundas.Charting.WinControl.MarkerStyle.None;
                ColSeries.BorderStyle = Dundas.Charting.WinControl.ChartDashStyle.Solid;
                ColSeries.MarkerSize = 5;
            }

            // This area reset runs for every chart area, not only Default, so reversal or 3D flags
            // left by an earlier call are cleared everywhere, even though only series in Default
            // change type below.
            for (int a = 0; a < chart.ChartAreas.Count; a++)
            {
                chart.ChartAreas[a].AxisX.Margin = true;
                chart.ChartAreas[a].AxisY.Reverse = false;
                chart.ChartAreas[a].AxisY2.Reverse = false;
                // Enable3D follows the check box for all areas, so unchecking the box and calling
                // again returns every area to 2D before the 2D switch runs.
                chart.ChartAreas[a].Area3DStyle.Enable3D = ThreeDCheckBox.Checked;
                chart.ChartAreas[a].Area3DStyle.RightAngleAxes = true;
            }

            // The check box decides which group of six templates templateIndex refers to. For
            // example, index 3 means Cylinder when the box is checked and Reversed Column when it
            // is not.
            if (ThreeDCheckBox.Checked)
            {
            	// Lighting is set only on the area named Default, while the angles and depths in
            	// the loop below go to every area; the name lookup relies on the chart having an
            	// area called Default.
            	chart.ChartAreas["Default"].Area3DStyle.Light = Dundas.Charting.WinControl.LightStyle.Realistic;
            	for (int a = 0; a < chart.ChartAreas.Count; a++)
            	{
                	// These shared 3D values are applied on every 3D call before the switch.
                	// Writing Perspective 0 here is what clears case 5's value of 30 when another
                	// 3D template is picked next.
                	chart.ChartAreas[a].Area3DStyle.XAngle = 15;
                	chart.ChartAreas[a].Area3DStyle.YAngle = 15;
                	chart.ChartAreas[a].Area3DStyle.Perspective = 0;
                	chart.ChartAreas[a].Area3DStyle.PointDepth = 50;
                	chart.ChartAreas[a].Area3DStyle.PointGapDepth = 50;
                	chart.ChartAreas[a].Area3DStyle.WallWidth = 5;
            	}
                switch (templateIndex)
                {
                    case 0: // 3D Column with normal clustering
                        // Clustered is set false for template 0 and true for templates 3 to 5;
                        // templates 1 and 2 leave it as the previous call left it.
                        for (int a = 0; a < chart.ChartAreas.Count; a++)
                            chart.ChartAreas[a].Area3DStyle.Clustered = false;
                        foreach (Series ColSeries in chart.Series)
                        {
                            // The test compares the series' ChartArea name string with the name of
                            // the Default area, so a series placed in any other area keeps its
                            // current chart type.
                            if (ColSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                ColSeries.ChartType = "Column";
                            }
                            // In this case the border color sits outside the area test, so every
                            // series gets the dark gray RGB 64,64,64 border whatever its area; the
                            // other cases color only series in Default.
                            ColSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                        }
                        // The returned text is the display name of the template just applied, and
                        // each case returns immediately after styling the series.
                        return "Column";
                    case 1: // 3D Stacked Column
                        foreach (Series ColSeries in chart.Series)
                        {
                            if (ColSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                // The chart type is given as a name string; StackedColumn piles
                                // the values of all Default-area series at each X position on top
                                // of one another.
                                ColSeries.ChartType = "StackedColumn";
                                ColSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Stacked Column";
                        
                    case 2: // 100% Stacked
                        foreach (Series ColSeries in chart.Series)
                        {
                            if (ColSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                // 100%StackedColumn scales each stack to the full height. For
                                // example, values 1 and 3 at one X position are drawn as 25% and
                                // 75%.
                                ColSeries.ChartType = "100%StackedColumn";
                                ColSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "100% Stacked Column";

                    case 3: // 3D Cylinder
                        for (int a = 0; a < chart.ChartAreas.Count; a++)
                            chart.ChartAreas[a].Area3DStyle.Clustered = true;
                        foreach (Series ColSeries in chart.Series)
                        {
                            if (ColSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                ColSeries.ChartType = "Column";
                                // The Cylinder look is a DrawingStyle custom attribute on a plain
                                // Column series. It stays on the series until the DeleteAttribute
                                // call at the top of the next call removes it.
                                ColSeries["DrawingStyle"] = "Cylinder";
                                ColSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Cylinder";

                    case 4: // Clustered Column
                        for (int a = 0; a < chart.ChartAreas.Count; a++)
                            chart.ChartAreas[a].Area3DStyle.Clustered = true;
                        foreach (Series ColSeries in chart.Series)
                        {
                            if (ColSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                ColSeries.ChartType = "Column";
                                ColSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Clustered Column";

                    case 5: // Column With Perspective
                        for (int a = 0; a < chart.ChartAreas.Count; a++)
                        {
                            // This case is the only one that sets RightAngleAxes to false; the
                            // reset at the top of this method sets it back on the next call.
                            // Perspective is reset to 0 on the next 3D call.
                            chart.ChartAreas[a].Area3DStyle.Perspective = 30;
                            chart.ChartAreas[a].Area3DStyle.Clustered = true;
                            chart.ChartAreas[a].Area3DStyle.RightAngleAxes = false;
                        }
                        foreach (Series ColSeries in chart.Series)
                        {
                            if (ColSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                ColSeries.ChartType = "Column";
                                ColSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Column with Perspective";
                    default:
                        break;
                }
            }
            else
            {
                // In this branch Enable3D is already false for every area, so angles and lighting
                // stored by an earlier 3D call stay on the areas but are not drawn.
                switch (templateIndex)
                {
                    case 0:
                        foreach (Series ColSeries in chart.Series)
                        {
                            if (ColSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                ColSeries.ChartType = "Column";
                                ColSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                                // ShadowOffset 1 gives each column a small shadow in 2D. It is set
                                // only in this branch and is not part of the reset at the top, so
                                // it stays on the series when a 3D template is chosen later.
                                ColSeries.ShadowOffset = 1;
                            }
                        }
                        return "Column";
                    case 1:
                        foreach (Series ColSeries in chart.Series)
                        {
                            if (ColSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                ColSeries.ChartType = "StackedColumn";
                                ColSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                                ColSeries.ShadowOffset = 1;
                            }
                        }
                        return "Stacked Column";
                    case 2:
                        foreach (Series ColSeries in chart.Series)
                        {
                            if (ColSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                ColSeries.ChartType = "100%StackedColumn";
                                ColSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                                ColSeries.ShadowOffset = 1;
                            }
                        }
                        return "100% Stacked Column";
                    case 3: // Reversed Column
                        for (int a = 0; a < chart.ChartAreas.Count; a++)
                        {
                            // Reversing both value axes of every area makes columns grow downward
                            // from the top. The reset near the top of the method puts Reverse back
                            // to false on the next call, so no other case needs to undo it.
                            chart.ChartAreas[a].AxisY.Reverse = true;
                            chart.ChartAreas[a].AxisY2.Reverse = true;
                        }
                        foreach (Series ColSeries in chart.Series)
                        {
                            if (ColSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                ColSeries.ChartType = "Column";
                                ColSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                                ColSeries.ShadowOffset = 1;
                            }
                        }
                        return "Reversed Column";
                    case 4: // No Gap Stacked
                        foreach (Series ColSeries in chart.Series)
                        {
                            if (ColSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                ColSeries.ChartType = "StackedColumn";
                                ColSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                                // PointWidth 1.0 makes each column as wide as the spacing between
                                // X positions, so neighbouring stacks touch with no gap.
                                ColSeries["PointWidth"] = "1.0";
                                ColSeries.ShadowOffset = 1;
                            }
                        }
                        return "No Gap Stacked Column";
                    case 5: // Thin Column
                        foreach (Series ColSeries in chart.Series)
                        {
                            if (ColSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                ColSeries.ChartType = "Column";
                                ColSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                                // PointWidth 0.5 gives each column half of the spacing between X
                                // positions. The DeleteAttribute call at the top restores the
                                // default width for every other template.
                                ColSeries["PointWidth"] = "0.5";
                                ColSeries.ShadowOffset = 1;
                            }
                        }
                        return "Thin Column";
                    default:
                        break;
                }
            }
            // Reached only when templateIndex falls outside 0 to 5 in the chosen branch; the reset steps
            // above have still run, so series keep their old chart type while attributes, borders,
            // markers and axis reversal are cleared.
            return "";
        }

        /// Sets the Bar Chart properties.
        /// Chart object and the chart type.
        /// string 
        private string SetBarChartProperties(Dundas.Charting.WinControl.Chart chart, int templateIndex)
        {
            // Set properties that may have been changed by other style types
            foreach (Series BarSeries in chart.Series)
            {
                // This is the same reset as in the column method, plus a horizontal-center back
                // gradient on every series. No case below changes the gradient, so all bar
                // templates share it.
                BarSeries.DeleteAttribute("PointWidth");
                BarSeries.DeleteAttribute("DrawingStyle");
                BarSeries.DeleteAttribute("ShowOpenClose");
                BarSeries.BackGradientType = GradientType.HorizontalCenter;
                BarSeries.BorderWidth = 1;
                BarSeries.MarkerStyle = Dundas.Charting.WinControl.MarkerStyle.None;
                BarSeries.BorderStyle = Dundas.Charting.WinControl.ChartDashStyle.Solid;
                BarSeries.MarkerSize = 5;
            }

            // As in the column method, this clears axis reversal left by Reversed Bar and restores
            // right-angle axes after Bar With Perspective, whichever template ran last.
            for (int a = 0; a < chart.ChartAreas.Count; a++)
            {
                chart.ChartAreas[a].AxisX.Margin = true;
                chart.ChartAreas[a].AxisY.Reverse = false;
                chart.ChartAreas[a].AxisY2.Reverse = false;
                chart.ChartAreas[a].Area3DStyle.Enable3D = ThreeDCheckBox.Checked;
                chart.ChartAreas[a].Area3DStyle.RightAngleAxes = true;
            }

            if (ThreeDCheckBox.Checked)
            {
                chart.ChartAreas["Default"].Area3DStyle.Light = Dundas.Charting.WinControl.LightStyle.Realistic;
                // Unlike the column method, the 3D angles and depths here go only to the area
                // named Default, and YAngle is 20 rather than 15. Other areas receive only the
                // Enable3D and RightAngleAxes values set above.
                chart.ChartAreas["Default"].Area3DStyle.XAngle = 15;
                chart.ChartAreas["Default"].Area3DStyle.YAngle = 20;
                // Perspective 0 on the Default area clears the 30 that Bar With Perspective
                // writes, before the switch applies the new template.
                chart.ChartAreas["Default"].Area3DStyle.Perspective = 0;
                chart.ChartAreas["Default"].Area3DStyle.PointDepth = 50;
                chart.ChartAreas["Default"].Area3DStyle.PointGapDepth = 50;
                chart.ChartAreas["Default"].Area3DStyle.WallWidth = 5;
                switch (templateIndex)
                {
                    case 0: // 3D Bar
                        // Clustered is set false for template 0 and true for templates 3 to 5;
                        // templates 1 and 2 leave it unchanged.
                        for (int a = 0; a < chart.ChartAreas.Count; a++)
                            chart.ChartAreas[a].Area3DStyle.Clustered = false;
                        foreach (Series BarSeries in chart.Series)
                        {
                            // The chart type changes only for series whose ChartArea name matches
                            // the Default area. Unlike column case 0, the border color here also
                            // stays inside that test.
                            if (BarSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                BarSeries.ChartType = "Bar";
                                BarSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Bar";
                    case 1: // 3D Stacked Bar
                        foreach (Series BarSeries in chart.Series)
                        {
                            if (BarSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                BarSeries.ChartType = "StackedBar";
                                BarSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Stacked Bar";
                    case 2: // 3D 100% Stacked Bar
                        foreach (Series BarSeries in chart.Series)
                        {
                            if (BarSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                // 100%StackedBar scales each stack to the full length. For
                                // example, values 2 and 6 in one category are drawn as 25% and
                                // 75%.
                                BarSeries.ChartType = "100%StackedBar";
                                BarSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "100% Stacked Bar";
                    case 3: // 3D Cylinder
                        for (int a = 0; a < chart.ChartAreas.Count; a++)
                            chart.ChartAreas[a].Area3DStyle.Clustered = true;
                        foreach (Series BarSeries in chart.Series)
                        {
                            if (BarSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                BarSeries.ChartType = "Bar";
                                // A Bar series with DrawingStyle Cylinder gives the horizontal
                                // cylinder look, so the returned name differs from the column
                                // method's plain Cylinder.
                                BarSeries["DrawingStyle"] = "Cylinder";
                                BarSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Horizontal Cylinder";
                    case 4: // Clustered Bar
                        for (int a = 0; a < chart.ChartAreas.Count; a++)
                            chart.ChartAreas[a].Area3DStyle.Clustered = true;
                        foreach (Series BarSeries in chart.Series)
                        {
                            if (BarSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                BarSeries.ChartType = "Bar";
                                BarSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Clustered Bar";
                    case 5: // Bar With Perspective
                        for (int a = 0; a < chart.ChartAreas.Count; a++)
                        {
                            // RightAngleAxes is restored by the reset at the top of this method on
                            // the next call.
                            chart.ChartAreas[a].Area3DStyle.Perspective = 30;
                            chart.ChartAreas[a].Area3DStyle.Clustered = true;
                            chart.ChartAreas[a].Area3DStyle.RightAngleAxes = false;
                        }
                        foreach (Series BarSeries in chart.Series)
                        {
                            if (BarSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                BarSeries.ChartType = "Bar";
                                BarSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                            }
                        }
                        return "Bar With Perspective";
                    default:
                        break;
                }
            }
            else
            {
                // Each 2D template adds ShadowOffset 1. As in the column method, index 3 here
                // means Reversed Bar, while in the 3D group it means Cylinder.
                switch (templateIndex)
                {
                    case 0:
                        foreach (Series BarSeries in chart.Series)
                        {
                            if (BarSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                BarSeries.ChartType = "Bar";
                                BarSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                                BarSeries.ShadowOffset = 1;
                            }
                        }
                        return "Bar";
                    case 1:
                        foreach (Series BarSeries in chart.Series)
                        {
                            if (BarSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                BarSeries.ChartType = "StackedBar";
                                BarSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                                BarSeries.ShadowOffset = 1;
                            }
                        }
                        return "Stacked Bar";
                    case 2:
                        foreach (Series BarSeries in chart.Series)
                        {
                            if (BarSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                BarSeries.ChartType = "100%StackedBar";
                                BarSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                                BarSeries.ShadowOffset = 1;
                            }
                        }
                        return "100% StackedBar";
                    case 3: // Reversed Bar
                        for (int a = 0; a < chart.ChartAreas.Count; a++)
                        {
                            // Reversing the value axes makes bars grow from the right edge toward
                            // the left. The reset at the top of the method turns this off on the
                            // next call.
                            chart.ChartAreas[a].AxisY.Reverse = true;
                            chart.ChartAreas[a].AxisY2.Reverse = true;
                        }
                        foreach (Series BarSeries in chart.Series)
                        {
                            if (BarSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                BarSeries.ChartType = "Bar";
                                BarSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                                BarSeries.ShadowOffset = 1;
                            }
                        }
                        return "Reversed Bar";
                    case 4: // No Gap Stacked Bar
                        foreach (Series BarSeries in chart.Series)
                        {
                            if (BarSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                BarSeries.ChartType = "StackedBar";
                                BarSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                                // PointWidth 1.0 makes stacked bars fill the whole spacing between
                                // categories, so adjacent bars touch.
                                BarSeries["PointWidth"] = "1.0";
                                BarSeries.ShadowOffset = 1;
                            }
                        }
                        return "No Gap Stacked Bar";
                    case 5: // Thin Bar
                        foreach (Series BarSeries in chart.Series)
                        {
                            if (BarSeries.ChartArea.Equals(chart.ChartAreas["Default"].Name))
                            {
                                BarSeries.ChartType = "Bar";
                                BarSeries.BorderColor = System.Drawing.Color.FromArgb(64, 64, 64);
                                // PointWidth 0.5 halves bar thickness relative to the category
                                // spacing. The DeleteAttribute call at the top removes it when
                                // another template is chosen.
                                BarSeries["PointWidth"] = "0.5";
                                BarSeries.ShadowOffset = 1;
                            }
                        }
                        return "Thin Bar";
                    default:
                        break;
                }
            }
            // Reached only when templateIndex falls outside 0 to 5; the resets above, including the
            // horizontal-center gradient, have already been applied even though no chart type is
            // set.
            return "";
        }
    }
}
