/*
 * Applies numbered visual presets for line, spline, step-line, point and bubble charts to a
 * charting control and returns each preset's display name. Each method first resets series and
 * chart-area properties to a shared baseline and copies the ThreeDCheckBox state into every chart
 * area. It then branches on that check box and on the preset number to set chart types, borders,
 * markers and 3D angles. The two methods share no fields: they read only the passed chart and
 * ThreeDCheckBox. Most presets touch only series assigned to the area named "Default". The reset
 * must run before the preset branch, or it would overwrite the preset's values.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
namespace LanveRel.InformationSharing.Dialogs.Chart
{
	public partial class TemplatesEditor : ChartTabBase
	{
		/// <summary>
		/// Applies line-family preset templateIndex to every series and chart area and returns the preset's
		/// display name. It resets shared properties first, so each preset only sets what differs
		/// from that baseline. In 3D the valid presets are 0 to 5, and in 2D they are also 0 to 5.
		/// For any other value the baseline reset and the 3D flag are still applied, and an empty
		/// string is returned.
		/// </summary>
		private string SetLineChartProperties(Dundas.Charting.WinControl.Chart chart, int templateIndex)
		{
			// All integer arithmetic in this method is overflow-checked. The only arithmetic is
			// the marker and dash-style counters, which would throw OverflowException instead of
			// wrapping.
			checked
			{
				// Walks every series through the nongeneric enumerator, the same way a foreach
				// loop does. The finally block below disposes the enumerator even if a property
				// setter throws partway through the list.
				IEnumerator enumerator = chart.Series.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						Dundas.Charting.WinControl.Series series = (Dundas.Charting.WinControl.Series)enumerator.Current;
						// Removing these three custom attributes means none of them stays set on
						// any series, whatever preset ran before. ShadowOffset is not part of this
						// reset, so a value set by an earlier call carries over into presets that
						// don't set it.
						series.DeleteAttribute("PointWidth");
						series.DeleteAttribute("DrawingStyle");
						series.DeleteAttribute("ShowOpenClose");
						series.BorderWidth = 1;
						series.MarkerStyle = MarkerStyle.None;
						series.BorderStyle = ChartDashStyle.Solid;
						series.MarkerSize = 5;
						// Baseline for missing values: the EmptyPointValue = Zero attribute plots
						// them at zero, but with no border or marker and transparent colors, so
						// nothing visible is drawn for them.
						series.EmptyPointStyle.BorderWidth = 0;
						series.EmptyPointStyle.CustomAttributes = "EmptyPointValue = Zero";
						series.EmptyPointStyle.MarkerStyle = MarkerStyle.None;
						series.EmptyPointStyle.Color = Color.Transparent;
						series.EmptyPointStyle.BorderColor = Color.Transparent;
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				// This loop runs for every area before any preset check. Even an unmatched
				// templateIndex therefore leaves the X margin on, both Y axes unreversed, and each
				// area's 3D flag equal to the check box.
				for (int i = 0; i < chart.ChartAreas.Count; i++)
				{
					chart.ChartAreas[i].AxisX.Margin = true;
					chart.ChartAreas[i].AxisY.Reverse = false;
					chart.ChartAreas[i].AxisY2.Reverse = false;
					chart.ChartAreas[i].Area3DStyle.Enable3D = ThreeDCheckBox.Checked;
				}
				if (ThreeDCheckBox.Checked)
				{
					// Only the area named "Default" gets realistic lighting. Other areas keep
					// whatever lighting they had.
					chart.ChartAreas["Default"].Area3DStyle.Light = LightStyle.Realistic;
					switch (templateIndex)
					{
					// The filter compares each series' ChartArea string with the Default area's
					// name, so series placed in other areas keep the baseline and their previous
					// chart type. The border is dark gray at alpha 120 of 255, which makes it
					// partly transparent.
					case 0:
						{
							IEnumerator enumerator2 = chart.Series.GetEnumerator();
							try
							{
								while (enumerator2.MoveNext())
								{
									Dundas.Charting.WinControl.Series series2 = (Dundas.Charting.WinControl.Series)enumerator2.Current;
									if (series2.ChartArea.Equals(chart.ChartAreas["Default"].Name))
									{
										series2.ChartType = "Line";
										series2.BorderStyle = ChartDashStyle.Solid;
										series2.BorderColor = Color.FromArgb(120, 64, 64, 64);
										series2.BorderWidth = 1;
										series2.EmptyPointStyle.BorderWidth = 0;
										series2.EmptyPointStyle.CustomAttributes = "EmptyPointValue = Zero";
										series2.EmptyPointStyle.MarkerStyle = MarkerStyle.None;
										series2.EmptyPointStyle.Color = Color.Transparent;
										series2.EmptyPointStyle.BorderColor = Color.Transparent;
									}
								}
							}
							finally
							{
								IDisposable disposable3 = enumerator2 as IDisposable;
								if (disposable3 != null)
								{
									disposable3.Dispose();
								}
							}
							return "Line";
						}
					case 1:
						{
							// Unlike the other 3D cases, this loop has no area filter, so every
							// series in the chart becomes a spline, including series in
							// non-Default areas.
							IEnumerator enumerator3 = chart.Series.GetEnumerator();
							try
							{
								while (enumerator3.MoveNext())
								{
									Dundas.Charting.WinControl.Series series3 = (Dundas.Charting.WinControl.Series)enumerator3.Current;
									series3.ChartType = "Spline";
									series3.BorderStyle = ChartDashStyle.Solid;
									series3.BorderColor = Color.FromArgb(120, 64, 64, 64);
									series3.BorderWidth = 1;
									series3.EmptyPointStyle.BorderWidth = 0;
									series3.EmptyPointStyle.CustomAttributes = "EmptyPointValue = Zero";
									series3.EmptyPointStyle.MarkerStyle = MarkerStyle.None;
									series3.EmptyPointStyle.Color = Color.Transparent;
									series3.EmptyPointStyle.BorderColor = Color.Transparent;
								}
							}
							finally
							{
								IDisposable disposable5 = enumerator3 as IDisposable;
								if (disposable5 != null)
								{
									disposable5.Dispose();
								}
							}
							return "Spline";
						}
					case 2:
						{
							IEnumerator enumerator4 = chart.Series.GetEnumerator();
							try
							{
								while (enumerator4.MoveNext())
								{
									Dundas.Charting.WinControl.Series series4 = (Dundas.Charting.WinControl.Series)enumerator4.Current;
									if (series4.ChartArea.Equals(chart.ChartAreas["Default"].Name))
									{
										series4.ChartType = "StepLine";
										series4.BorderStyle = ChartDashStyle.Solid;
										series4.BorderColor = Color.FromArgb(120, 64, 64, 64);
										series4.BorderWidth = 1;
										series4.EmptyPointStyle.BorderWidth = 0;
										series4.EmptyPointStyle.CustomAttributes = "EmptyPointValue = Zero";
										series4.EmptyPointStyle.MarkerStyle = MarkerStyle.None;
										series4.EmptyPointStyle.Color = Color.Transparent;
										series4.EmptyPointStyle.BorderColor = Color.Transparent;
									}
								}
							}
							finally
							{
								IDisposable disposable7 = enumerator4 as IDisposable;
								if (disposable7 != null)
								{
									disposable7.Dispose();
								}
							}
							// This 3D name is "Step Line" with a space, while 2D preset 2 returns
							// "StepLine". Code that compares returned names sees different strings
							// for the same preset number.
							return "Step Line";
						}
					case 3:
						{
							// Turns off the X axis margin that the baseline just enabled, for
							// every area, so the data is not padded away from the axis ends.
							for (int j = 0; j < chart.ChartAreas.Count; j++)
							{
								chart.ChartAreas[j].AxisX.Margin = false;
							}
							IEnumerator enumerator5 = chart.Series.GetEnumerator();
							try
							{
								while (enumerator5.MoveNext())
								{
									Dundas.Charting.WinControl.Series series5 = (Dundas.Charting.WinControl.Series)enumerator5.Current;
									if (series5.ChartArea.Equals(chart.ChartAreas["Default"].Name))
									{
										series5.ChartType = "Line";
										series5.BorderStyle = ChartDashStyle.Solid;
										series5.BorderColor = Color.FromArgb(120, 64, 64, 64);
										series5.BorderWidth = 1;
										series5.EmptyPointStyle.BorderWidth = 0;
										series5.EmptyPointStyle.CustomAttributes = "EmptyPointValue = Zero";
										series5.EmptyPointStyle.MarkerStyle = MarkerStyle.None;
										series5.EmptyPointStyle.Color = Color.Transparent;
										series5.EmptyPointStyle.BorderColor = Color.Transparent;
									}
								}
							}
							finally
							{
								IDisposable disposable9 = enumerator5 as IDisposable;
								if (disposable9 != null)
								{
									disposable9.Dispose();
								}
							}
							return "Line with No Margins";
						}
					case 4:
						{
							// For every area this clears the margin, turns off right-angle axes,
							// and sets a Y angle of 50 and a point depth of 250. These override
							// the area's existing 3D values, which the baseline does not reset.
							for (int k = 0; k < chart.ChartAreas.Count; k++)
							{
								chart.ChartAreas[k].AxisX.Margin = false;
								chart.ChartAreas[k].Area3DStyle.RightAngleAxes = false;
								chart.ChartAreas[k].Area3DStyle.YAngle = 50;
								chart.ChartAreas[k].Area3DStyle.PointDepth = 250;
							}
							IEnumerator enumerator6 = chart.Series.GetEnumerator();
							try
							{
								while (enumerator6.MoveNext())
								{
									Dundas.Charting.WinControl.Series series6 = (Dundas.Charting.WinControl.Series)enumerator6.Current;
									if (series6.ChartArea.Equals(chart.ChartAreas["Default"].Name))
									{
										series6.ChartType = "Spline";
										series6.BorderStyle = ChartDashStyle.Solid;
										series6.BorderColor = Color.FromArgb(120, 64, 64, 64);
										series6.BorderWidth = 1;
										series6.EmptyPointStyle.BorderWidth = 0;
										series6.EmptyPointStyle.CustomAttributes = "EmptyPointValue = Zero";
										series6.EmptyPointStyle.MarkerStyle = MarkerStyle.None;
										series6.EmptyPointStyle.Color = Color.Transparent;
										series6.EmptyPointStyle.BorderColor = Color.Transparent;
									}
								}
							}
							finally
							{
								IDisposable disposable11 = enumerator6 as IDisposable;
								if (disposable11 != null)
								{
									disposable11.Dispose();
								}
							}
							return "Wider Spline";
						}
					case 5:
						{
							// Same idea as preset 4, but with a perspective of 30 instead of the
							// angle and depth changes. YAngle and PointDepth values left by an
							// earlier preset 4 stay in place.
							for (int l = 0; l < chart.ChartAreas.Count; l++)
							{
								chart.ChartAreas[l].AxisX.Margin = false;
								chart.ChartAreas[l].Area3DStyle.RightAngleAxes = false;
								chart.ChartAreas[l].Area3DStyle.Perspective = 30;
							}
							IEnumerator enumerator7 = chart.Series.GetEnumerator();
							try
							{
								while (enumerator7.MoveNext())
								{
									Dundas.Charting.WinControl.Series series7 = (Dundas.Charting.WinControl.Series)enumerator7.Current;
									if (series7.ChartArea.Equals(chart.ChartAreas["Default"].Name))
									{
										series7.ChartType = "Line";
										series7.BorderStyle = ChartDashStyle.Solid;
										series7.BorderColor = Color.FromArgb(120, 64, 64, 64);
										series7.BorderWidth = 1;
										series7.EmptyPointStyle.BorderWidth = 0;
										series7.EmptyPointStyle.CustomAttributes = "EmptyPointValue = Zero";
										series7.EmptyPointStyle.MarkerStyle = MarkerStyle.None;
										series7.EmptyPointStyle.Color = Color.Transparent;
										series7.EmptyPointStyle.BorderColor = Color.Transparent;
									}
								}
							}
							finally
							{
								IDisposable disposable13 = enumerator7 as IDisposable;
								if (disposable13 != null)
								{
									disposable13.Dispose();
								}
							}
							return "Line with Perspective";
						}
					}
				}
				else
				{
					// The 2D presets use border width 2 and a shadow offset of 1. They set no
					// BorderColor, so each series keeps the border color it already had.
					switch (templateIndex)
					{
					case 0:
						{
							IEnumerator enumerator8 = chart.Series.GetEnumerator();
							try
							{
								while (enumerator8.MoveNext())
								{
									Dundas.Charting.WinControl.Series series8 = (Dundas.Charting.WinControl.Series)enumerator8.Current;
									if (series8.ChartArea.Equals(chart.ChartAreas["Default"].Name))
									{
										series8.ChartType = "Line";
										series8.BorderWidth = 2;
										series8.ShadowOffset = 1;
										series8.EmptyPointStyle.BorderWidth = 0;
										series8.EmptyPointStyle.CustomAttributes = "EmptyPointValue = Zero";
										series8.EmptyPointStyle.MarkerStyle = MarkerStyle.None;
										series8.EmptyPointStyle.Color = Color.Transparent;
										series8.EmptyPointStyle.BorderColor = Color.Transparent;
									}
								}
							}
							finally
							{
								IDisposable disposable15 = enumerator8 as IDisposable;
								if (disposable15 != null)
								{
									disposable15.Dispose();
								}
							}
							return "Line";
						}
					case 1:
						{
							IEnumerator enumerator9 = chart.Series.GetEnumerator();
							try
							{
								while (enumerator9.MoveNext())
								{
									Dundas.Charting.WinControl.Series series9 = (Dundas.Charting.WinControl.Series)enumerator9.Current;
									if (series9.ChartArea.Equals(chart.ChartAreas["Default"].Name))
									{
										series9.ChartType = "Spline";
										series9.BorderWidth = 2;
										series9.ShadowOffset = 1;
										series9.EmptyPointStyle.BorderWidth = 0;
										series9.EmptyPointStyle.CustomAttributes = "EmptyPointValue = Zero";
										series9.EmptyPointStyle.MarkerStyle = MarkerStyle.None;
										series9.EmptyPointStyle.Color = Color.Transparent;
										series9.EmptyPointStyle.BorderColor = Color.Transparent;
									}
								}
							}
							finally
							{
								IDisposable disposable17 = enumerator9 as IDisposable;
								if (disposable17 != null)
								{
									disposable17.Dispose();
								}
							}
							return "Spline";
						}
					case 2:
						{
							IEnumerator enumerator10 = chart.Series.GetEnumerator();
							try
							{
								while (enumerator10.MoveNext())
								{
									Dundas.Charting.WinControl.Series series10 = (Dundas.Charting.WinControl.Series)enumerator10.Current;
									if (series10.ChartArea.Equals(chart.ChartAreas["Default"].Name))
									{
										series10.ChartType = "StepLine";
										series10.BorderWidth = 2;
										series10.ShadowOffset = 1;
										series10.EmptyPointStyle.BorderWidth = 0;
										series10.EmptyPointStyle.CustomAttributes = "EmptyPointValue = Zero";
										series10.EmptyPointStyle.MarkerStyle = MarkerStyle.None;
										series10.EmptyPointStyle.Color = Color.Transparent;
										series10.EmptyPointStyle.BorderColor = Color.Transparent;
									}
								}
							}
							finally
							{
								IDisposable disposable19 = enumerator10 as IDisposable;
								if (disposable19 != null)
								{
									disposable19.Dispose();
								}
							}
							return "StepLine";
						}
					case 3:
						{
							// i counts only Default-area series, and the post-increment tests the
							// old value. For example, with three Default series the markers come
							// out Circle, Triangle, Triangle. Series in other areas don't advance
							// i and keep the baseline MarkerStyle.None.
							int i = 0;
							IEnumerator enumerator11 = chart.Series.GetEnumerator();
							try
							{
								while (enumerator11.MoveNext())
								{
									Dundas.Charting.WinControl.Series series11 = (Dundas.Charting.WinControl.Series)enumerator11.Current;
									if (series11.ChartArea.Equals(chart.ChartAreas["Default"].Name))
									{
										// The marker border is opaque dark gray: the
										// three-argument FromArgb gives full alpha, unlike the 120
										// alpha in the 3D borders.
										series11.MarkerStyle = ((i++ == 0) ? MarkerStyle.Circle : MarkerStyle.Triangle);
										series11.MarkerBorderColor = Color.FromArgb(64, 64, 64);
										series11.ChartType = "Spline";
										series11.BorderWidth = 2;
										series11.ShadowOffset = 1;
										series11.EmptyPointStyle.BorderWidth = 0;
										series11.EmptyPointStyle.CustomAttributes = "EmptyPointValue = Zero";
										series11.EmptyPointStyle.MarkerStyle = MarkerStyle.None;
										series11.EmptyPointStyle.Color = Color.Transparent;
										series11.EmptyPointStyle.BorderColor = Color.Transparent;
									}
								}
							}
							finally
							{
								IDisposable disposable21 = enumerator11 as IDisposable;
								if (disposable21 != null)
								{
									disposable21.Dispose();
								}
							}
							return "Spline with Markers";
						}
					case 4:
						{
							// Only the margin differs from preset 0. The markers are already off
							// because the baseline set MarkerStyle.None for every series.
							for (int j = 0; j < chart.ChartAreas.Count; j++)
							{
								chart.ChartAreas[j].AxisX.Margin = false;
							}
							IEnumerator enumerator12 = chart.Series.GetEnumerator();
							try
							{
								while (enumerator12.MoveNext())
								{
									Dundas.Charting.WinControl.Series series12 = (Dundas.Charting.WinControl.Series)enumerator12.Current;
									if (series12.ChartArea.Equals(chart.ChartAreas["Default"].Name))
									{
										series12.ChartType = "Line";
										series12.BorderWidth = 2;
										series12.ShadowOffset = 1;
										series12.EmptyPointStyle.BorderWidth = 0;
										series12.EmptyPointStyle.CustomAttributes = "EmptyPointValue = Zero";
										series12.EmptyPointStyle.MarkerStyle = MarkerStyle.None;
										series12.EmptyPointStyle.Color = Color.Transparent;
										series12.EmptyPointStyle.BorderColor = Color.Transparent;
									}
								}
							}
							finally
							{
								IDisposable disposable23 = enumerator12 as IDisposable;
								if (disposable23 != null)
								{
									disposable23.Dispose();
								}
							}
							return "Line with No Markers";
						}
					case 5:
						{
							// Dash styles handed out to series in turn, cycling through four
							// entries.
							ChartDashStyle[] array = new ChartDashStyle[]
							{
								ChartDashStyle.Dash,
								ChartDashStyle.DashDot,
								ChartDashStyle.DashDotDot,
								ChartDashStyle.Dot
							};
							ChartDashStyle[] array2 = array;
							// num3 advances for every series, not only Default ones, because the
							// increment sits outside the area check. The wrap test runs before
							// indexing, keeping the index in 0 to 3. For example, six series get
							// Dash, DashDot, DashDotDot, Dot, Dash, DashDot.
							int num3 = 0;
							IEnumerator enumerator13 = chart.Series.GetEnumerator();
							try
							{
								while (enumerator13.MoveNext())
								{
									Dundas.Charting.WinControl.Series series13 = (Dundas.Charting.WinControl.Series)enumerator13.Current;
									// Only the chart type is limited to Default-area series. The
									// dash style, width, shadow and empty-point settings below
									// apply to every series.
									if (series13.ChartArea.Equals(chart.ChartAreas["Default"].Name))
									{
										series13.ChartType = "Spline";
									}
									if (num3 >= array2.Length)
									{
										num3 = 0;
									}
									series13.BorderStyle = array2[num3];
									series13.BorderWidth = 2;
									series13.ShadowOffset = 1;
									series13.EmptyPointStyle.BorderWidth = 0;
									series13.EmptyPointStyle.CustomAttributes = "EmptyPointValue = Zero";
									series13.EmptyPointStyle.MarkerStyle = MarkerStyle.None;
									series13.EmptyPointStyle.Color = Color.Transparent;
									series13.EmptyPointStyle.BorderColor = Color.Transparent;
									num3++;
								}
							}
							finally
							{
								IDisposable disposable25 = enumerator13 as IDisposable;
								if (disposable25 != null)
								{
									disposable25.Dispose();
								}
							}
							return "Different Line Style";
						}
					}
				}
				// This is reached only when templateIndex matches no preset case. Callers get an empty
				// name.
				return "";
			}
		}
		/// <summary>
		/// Applies point or bubble preset templateIndex and returns its display name. The baseline reset
		/// matches the line presets but leaves empty-point styling untouched. Valid presets are 0
		/// to 2 in both 3D and 2D; any other value returns an empty string after the reset and 3D
		/// flag are applied.
		/// </summary>
		private string SetPointBubbleChartProperties(Dundas.Charting.WinControl.Chart chart, int templateIndex)
		{
			// Same overflow-checked context as the line method. Nothing inside this method does
			// counter arithmetic.
			checked
			{
				// This baseline matches the line method's, except that it leaves EmptyPointStyle
				// as it is. Empty-point settings from an earlier line preset therefore stay in
				// effect for point and bubble charts.
				IEnumerator enumerator = chart.Series.GetEnumerator();
				try
				{
					while (enumerator.MoveNext())
					{
						Dundas.Charting.WinControl.Series series = (Dundas.Charting.WinControl.Series)enumerator.Current;
						series.DeleteAttribute("PointWidth");
						series.DeleteAttribute("DrawingStyle");
						series.DeleteAttribute("ShowOpenClose");
						series.BorderWidth = 1;
						series.MarkerStyle = MarkerStyle.None;
						series.BorderStyle = ChartDashStyle.Solid;
						series.MarkerSize = 5;
					}
				}
				finally
				{
					IDisposable disposable = enumerator as IDisposable;
					if (disposable != null)
					{
						disposable.Dispose();
					}
				}
				for (int i = 0; i < chart.ChartAreas.Count; i++)
				{
					chart.ChartAreas[i].AxisX.Margin = true;
					chart.ChartAreas[i].AxisY.Reverse = false;
					chart.ChartAreas[i].AxisY2.Reverse = false;
					chart.ChartAreas[i].Area3DStyle.Enable3D = ThreeDCheckBox.Checked;
				}
				if (ThreeDCheckBox.Checked)
				{
					// As in the line method, only the area named "Default" gets realistic
					// lighting.
					chart.ChartAreas["Default"].Area3DStyle.Light = LightStyle.Realistic;
					switch (templateIndex)
					{
					case 0:
						{
							IEnumerator enumerator2 = chart.Series.GetEnumerator();
							try
							{
								while (enumerator2.MoveNext())
								{
									Dundas.Charting.WinControl.Series series2 = (Dundas.Charting.WinControl.Series)enumerator2.Current;
									// Series outside the Default area keep their previous chart
									// type. The marker border is opaque dark gray, and the shadow
									// offset is 1.
									if (series2.ChartArea.Equals(chart.ChartAreas["Default"].Name))
									{
										series2.ChartType = "Point";
										series2.MarkerBorderColor = Color.FromArgb(64, 64, 64);
										series2.ShadowOffset = 1;
									}
								}
							}
							finally
							{
								IDisposable disposable3 = enumerator2 as IDisposable;
								if (disposable3 != null)
								{
									disposable3.Dispose();
								}
							}
							return "Point";
						}
					case 1:
						{
							IEnumerator enumerator3 = chart.Series.GetEnumerator();
							try
							{
								while (enumerator3.MoveNext())
								{
									Dundas.Charting.WinControl.Series series3 = (Dundas.Charting.WinControl.Series)enumerator3.Current;
									if (series3.ChartArea.Equals(chart.ChartAreas["Default"].Name))
									{
										series3.ChartType = "Bubble";
										series3.MarkerBorderColor = Color.FromArgb(64, 64, 64);
										series3.ShadowOffset = 1;
									}
								}
							}
							finally
							{
								IDisposable disposable5 = enumerator3 as IDisposable;
								if (disposable5 != null)
								{
									disposable5.Dispose();
								}
							}
							return "Bubble";
						}
					case 2:
						{
							// The loop runs once per area, but each pass writes to the area named
							// "Default". The net result is that only that area gets right-angle
							// axes off and perspective 30; other areas keep their 3D settings.
							for (int j = 0; j < chart.ChartAreas.Count; j++)
							{
								chart.ChartAreas["Default"].Area3DStyle.RightAngleAxes = false;
								chart.ChartAreas["Default"].Area3DStyle.Perspective = 30;
							}
							IEnumerator enumerator4 = chart.Series.GetEnumerator();
							try
							{
								while (enumerator4.MoveNext())
								{
									Dundas.Charting.WinControl.Series series4 = (Dundas.Charting.WinControl.Series)enumerator4.Current;
									// This preset sets no ShadowOffset, so each series keeps
									// whatever offset an earlier call left. Border width 1 just
									// repeats the baseline value.
									if (series4.ChartArea.Equals(chart.ChartAreas["Default"].Name))
									{
										series4.ChartType = "Bubble";
										series4.MarkerBorderColor = Color.FromArgb(64, 64, 64);
										series4.BorderWidth = 1;
									}
								}
							}
							finally
							{
								IDisposable disposable7 = enumerator4 as IDisposable;
								if (disposable7 != null)
								{
									disposable7.Dispose();
								}
							}
							return "Bubble with Perspective";
						}
					}
				}
				else
				{
					switch (templateIndex)
					{
					case 0:
						{
							IEnumerator enumerator5 = chart.Series.GetEnumerator();
							try
							{
								while (enumerator5.MoveNext())
								{
									Dundas.Charting.WinControl.Series series5 = (Dundas.Charting.WinControl.Series)enumerator5.Current;
									if (series5.ChartArea.Equals(chart.ChartAreas["Default"].Name))
									{
										series5.ChartType = "Point";
										series5.MarkerBorderColor = Color.FromArgb(64, 64, 64);
										series5.ShadowOffset = 1;
									}
								}
							}
							finally
							{
								IDisposable disposable9 = enumerator5 as IDisposable;
								if (disposable9 != null)
								{
									disposable9.Dispose();
								}
							}
							return "Point";
						}
					case 1:
						{
							IEnumerator enumerator6 = chart.Series.GetEnumerator();
							try
							{
								while (enumerator6.MoveNext())
								{
									Dundas.Charting.WinControl.Series series6 = (Dundas.Charting.WinControl.Series)enumerator6.Current;
									if (series6.ChartArea.Equals(chart.ChartAreas["Default"].Name))
									{
										// Doubles the baseline marker size of 5 to 10 for
										// Default-area series only.
										series6.ChartType = "Point";
										series6.MarkerBorderColor = Color.FromArgb(64, 64, 64);
										series6.MarkerSize = 10;
										series6.ShadowOffset = 1;
									}
								}
							}
							finally
							{
								IDisposable disposable11 = enumerator6 as IDisposable;
								if (disposable11 != null)
								{
									disposable11.Dispose();
								}
							}
							return "Point with Large Markers";
						}
					case 2:
						{
							IEnumerator enumerator7 = chart.Series.GetEnumerator();
							try
							{
								while (enumerator7.MoveNext())
								{
									Dundas.Charting.WinControl.Series series7 = (Dundas.Charting.WinControl.Series)enumerator7.Current;
									// No area filter here: every series in every area becomes a
									// bubble. The returned name, "Bubble", is the same as 3D
									// preset 1's.
									series7.ChartType = "Bubble";
									series7.MarkerBorderColor = Color.FromArgb(64, 64, 64);
									series7.ShadowOffset = 1;
								}
							}
							finally
							{
								IDisposable disposable13 = enumerator7 as IDisposable;
								if (disposable13 != null)
								{
									disposable13.Dispose();
								}
							}
							return "Bubble";
						}
					}
				}
				// Reached when no case matches. The baseline reset and the 3D flag have already
				// been applied to the chart by then.
				return "";
			}
		}
	}
}
