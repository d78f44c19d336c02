/*
 * Chooses and applies the look of chart series when the chart type changes: it assigns colors that
 * avoid those already used on the chart or on the document's cloned series, and adjusts the
 * legend, markers, border widths, pie labels and empty-point style for each type. It also handles
 * data refresh, default font changes, the row/column flip, printing and removal of the document.
 * ChartTypeChanged is the main path: it swaps the pie and non-pie drawing-style attributes, sets
 * every series to the new type and records that type on oChartDoc. It then runs
 * HandleSeriesTypeChanged and HandleSeriesColorChanged on each matching series, and finally either
 * refreshes the document state or marks the owner dirty and repaints. HandleSeriesTypeChanged tags
 * what it forces with series attributes such as "forcedMarker", "forcedBorder" and
 * "forcedLegendHide", so a later type change can tell its own changes from the user's. It repeats
 * the same handling on the cloned series that has the same name.
 */
namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
	using System.Collections;
	using System.Collections.Generic;
	using System.Drawing;
	using System.Drawing.Printing;
	using System.Linq;
	using System;

	using Dundas.Charting.WinControl;
using LegendStyle = Dundas.Charting.WinControl.LegendStyle;

	using LanveRel.InformationSharing.CanvasViews.Sheet.Chart;
	using LanveRel.InformationSharing.Documents;
	using LanveRel.InformationSharing.Documents.Slicers;
	using LanveRel.IntelliAppServices;
	using LanveRel.Visualization.Chart;
	using Prism.Runtime.AES.Host;
	using Prism.Runtime.AES.IntelliTheme;
	using Prism.Runtime.Base;
	using Prism.Runtime.Common.Drawing;
	using Prism.Runtime.AES.Documents;

	public partial class ChartView : CanvasChart, ITitledElement
	{
		///<summary>
		///Assigns colors to the points of a pie or to the series at index i,
		///avoiding colors already used by the chart or its cloned series.
		///</summary>
		/// <param name="seriesColors"></param>
		internal void SetPointColor(Color[] seriesColors, int i)
		{
			// The theme border shared by axis tick marks and grid lines supplies the color used
			// for pie slice borders.
			ThemeBorderDef
				AxisTickMarkColor = Theme
				[new ThemeBorderDefs[] { ThemeBorderDefs.AxisTickMark, ThemeBorderDefs.GridLines }];
			SeriesChartType
				chartType = (SeriesChartType)oChartDoc.ChartElementType;

			// Pie and doughnut charts are colored per point on series 0, and the method returns
			// after that; other types color only the series at index i.
			if ((chartType == SeriesChartType.Pie)
				|| (chartType == SeriesChartType.Doughnut))
			{
				Color
					pieBorderColor =
						AxisTickMarkColor.Color;
				// A fully transparent tick color would leave slices without a visible border, so
				// it falls back to white.
				if (pieBorderColor.A == 0)
				{
					pieBorderColor = Color.White;
				}

				base.Series[0].BorderColor = pieBorderColor;
				List<DataPoint>
                   existingDataPoints = new List<DataPoint>();

				// The conflict list holds references to the live points, so a color assigned to
				// point k is already seen when later points are checked.
				existingDataPoints.AddRange(base.Series[0].Points.OfType<DataPoint>());
				existingDataPoints.AddRange(oChartDoc.ClonedSeries
					.Values.OfType<Series>().SelectMany(s => s.Points.OfType<DataPoint>()));

				for (int k = 0; k < base.Series
					[0].Points.Count; k++)
				{
					DataPoint
						dp = base.Series[0].Points[k];

					// seriesColors needs at least one entry per pie point, since point k starts
					// its search at entry k.
					Color
						cc = seriesColors[k];
					int
						fi = 0;
					int
						fj = k;
					bool
						retval = true;
					// On a clash the next palette entry is tried and the scan restarts from the
					// first existing point, so an accepted color differs from every other label's
					// color. For example, if entry 2 matches point "A", fj becomes 3 and fi resets
					// to 0.
					while (fi < existingDataPoints.Count)
					{
						DataPoint
							dps = existingDataPoints[fi];
						// Points with the same AxisLabel never count as clashes, so a point does
						// not conflict with itself or with its counterpart in a cloned series. A
						// CColors.Diff result below 0.001 counts as the same color.
						if (
							(dps.AxisLabel != dp.AxisLabel)
							&& (CColors.Diff(dps.Color, cc)
							< 0.001))
						{
							fj++;
							if (fj == seriesColors.Length)
							{
								retval = false;
								break;
							}

							fi = 0;
							cc = seriesColors[fj];
						}
						else
						{
							fi++;
						}
					}

					// When seriesColors runs out, a generated palette four times as long is
					// searched from its first entry with the same rules.
					if (!retval)
					{
						retval = true;
						Color
							[]
							pallete = Theme
							.GeneratePallete(
							seriesColors.Length
							* 4, ChartView.PaletteBaseColors,
							false);
						fj = 0;
						fi = 0;
						cc = pallete[fj];
						while (fi < existingDataPoints.Count)
						{
							DataPoint
								dps = existingDataPoints[fi];
							if (
								(dps.AxisLabel != dp.AxisLabel)
								&& (CColors.Diff(dps.Color, cc)
								< 0.001))
							{
								fj++;
								if (fj == pallete.Length)
								{
									retval = false;
									break;
								}

								fi = 0;
								cc = pallete[fj];
							}
							else
							{
								fi++;
							}
						}
					}

					// If both palettes are exhausted, a random RGB color is used; Random.Next(255)
					// yields 0 to 254 per channel.
					if (!retval)
					{
						Random
							random = new Random();
						cc = Color.FromArgb(
							random.Next(255),
							random.Next(255),
							random.Next(255));
					}

					// Math.Floor of 245 is just 245, so every slice gets alpha 245 on top of the
					// chosen RGB.
					base.Series[0].Points[k].Color =
						Color.FromArgb(
						(int)Math.Floor((double)
						245),
						cc);
					base.Series[0].Points[k]
						.BackGradientType =
							GradientType.None;
					base.Series[0].Points[k].BorderColor =
						pieBorderColor;
				}
				return;
			}

			// Box plot and bubble series keep whatever colors they already have.
			if ((chartType == SeriesChartType.BoxPlot)
				|| (chartType == SeriesChartType.Bubble))
			{
				return;
			}

			// i serves as both the series index and the starting palette entry. It is incremented
			// on each clash, but currentSeries was fixed before the loop, so only the color choice
			// moves.
			Color
				seriesColor =
					seriesColors[i];
			int
				fj1 = 0;
			bool
				retval1 = true;

			List<Series>
				existingSeries =
					new List<Series>();
			existingSeries.AddRange(base.Series.OfType<Series>());
			existingSeries.AddRange(oChartDoc.ClonedSeries.Values.OfType<Series>());

			Series
				currentSeries = base.Series[i];

			while (fj1 < existingSeries.Count)
			{
				Series
					cs = existingSeries[fj1];
				// Series are compared by Name, so a series and its clone with the same name never
				// block each other's color.
				if ((currentSeries.Name != cs.Name)
					&& (CColors.Diff(cs.Color,
					seriesColor) < 0.001))
				{
					i++;
					if (i == seriesColors.Length)
					{
						retval1 = false;
						break;
					}

					fj1 = 0;
					seriesColor = seriesColors[i];
				}
				else
				{
					fj1++;
				}
			}

			if (!retval1)
			{
				retval1 = true;
				Color
					[]
					pallete = Theme
					.GeneratePallete(
					seriesColors.Length
					* 4, ChartView.PaletteBaseColors,
					false);
				// i is reused here as the index into the generated palette.
				i = 0;
				fj1 = 0;
				seriesColor = pallete[i];
				while (fj1 < existingSeries.Count)
				{
					Series
						cs = existingSeries[fj1];
					if ((currentSeries.Name != cs.Name)
						&& (CColors.Diff(cs.Color,
						seriesColor) < 0.001))
					{
						i++;
						if (i == pallete.Length)
						{
							retval1 = false;
							break;
						}

						fj1 = 0;
						seriesColor = pallete[i];
					}
					else
					{
						fj1++;
					}
				}
			}

			if (!retval1)
			{
				Random
					random = new Random();
				seriesColor = Color.FromArgb(
					random.Next(255),
					random.Next(255),
					random.Next(255));
			}

			// Series colors get alpha 240, slightly more transparent than pie slices.
			currentSeries.Color =
				Color.FromArgb(
				(int)Math.Floor((double)
				240),
				seriesColor);
			currentSeries.BackGradientType = GradientType.None;
			return;
		}

		/// <summary>
		/// Set the colors of the pie points or of the series at index i,
		/// skipping colors whose RGB values are already in use.
		/// </summary>
		/// <param name="seriesColors"></param>
		private void SetSeriesColorsV1(Color[] seriesColors, int i)
		{
			// Unlike SetPointColor, this variant checks exact RGB equality (ignoring alpha),
			// excludes the item itself by reference, and falls straight back to a random color
			// with no larger palette.
			ThemeBorderDef axisTickMarkColor = Theme[new ThemeBorderDefs[] { ThemeBorderDefs.AxisTickMark, ThemeBorderDefs.GridLines }];

			if (((SeriesChartType)oChartDoc.ChartElementType).IsPie())
			{
				//
				// Will be the pie border color.
				//
				Color
					 pieBorderColor = axisTickMarkColor.Color;
				if (pieBorderColor.A == 0)
				{
					pieBorderColor = Color.White;
				}

				base.Series[0].BorderColor = pieBorderColor;
				List<DataPoint>
					existingDataPoints = new List<DataPoint>();

				existingDataPoints.AddRange(base.Series[0].Points.OfType<DataPoint>());
				existingDataPoints.AddRange(oChartDoc.ClonedSeries
					.Values.OfType<Series>().SelectMany(s => s.Points.OfType<DataPoint>()));

				for (int k = 0; k < base.Series[0].Points.Count; k++)
				{
					DataPoint
						dp = base.Series
						[0].Points[k];

					Color
						cc = seriesColors[k];
					int
						fi = 0;
					int
						fj = k;
					bool
						retval = true;

					while (fi < existingDataPoints.Count)
					{
						DataPoint
							dps = existingDataPoints[fi];
						// A clash needs a different object, a different label and identical R, G
						// and B values.
						if ((!ReferenceEquals(dps, dp))
							&& (dps.AxisLabel != dp.AxisLabel)
							&& (dps.Color.R == cc.R)
							&& (dps.Color.G == cc.G)
							&& (dps.Color.B == cc.B))
						{
							fj++;
							if (fj == seriesColors.Length)
							{
								retval = false;
								break;
							}

							fi = 0;
							cc = seriesColors[fj];
						}
						else
						{
							fi++;
						}
					}

					if (!retval)
					{
						Random
							random = new Random();
						cc = Color.FromArgb(
							random.Next(255),
							random.Next(255),
							random.Next(255));
					}

					base.Series[0].Points[k].Color = Color.FromArgb(245, cc);
					base.Series[0].Points[k].BackGradientType = GradientType.None;
					base.Series[0].Points[k].BorderColor = pieBorderColor;
				}
			}
			else
			{

				Color
					seriesColor = seriesColors[i];
				int
					fj = 0;
				bool retval = true;

				List<Series>
					existingSeries = new List<Series>();

				existingSeries.AddRange(base.Series.OfType<Series>());
				existingSeries.AddRange(oChartDoc.ClonedSeries
					.Values.OfType<Series>());

				Series
					currentSeries = base.Series[i];

				while (fj < existingSeries.Count)
				{
					Series
						ss = existingSeries[fj];
					if ((!ReferenceEquals(ss, currentSeries))
						&& (currentSeries.Name != ss.Name)
						&& (ss.Color.R == seriesColor.R)
						&& (ss.Color.G == seriesColor.G)
						&& (ss.Color.B == seriesColor.B))
					{
						i++;
						if (i == seriesColors.Length)
						{
							retval = false;
							break;
						}
						else
						{
							fj = 0;
							seriesColor = seriesColors[i];
							// continue skips the fj++ below, so the scan restarts at the first
							// series with the new color.
							continue;
						}
					}

					fj++;
				}

				if (!retval)
				{
					Random
						random = new Random();
					seriesColor = Color.FromArgb(
						random.Next(255),
						random.Next(255),
						random.Next(255));
				}

				// Series colors here get alpha 235; pie points got 245.
				currentSeries.Color = Color.FromArgb(235, seriesColor);
				currentSeries.BackGradientType = GradientType.None;
			}
		}

		/// <summary>
		/// Reapply the type and color handling to every series.
		/// </summary>
		private void RefineDummyChart()
		{
			// The current type is passed as the previous type, so a non-pie series never goes
			// through the pie-to-other color reset.
			foreach (Series
				s in base.Series)
			{
				HandleSeriesTypeChanged(
					s, s.Type);
				HandleSeriesColorChanged(
					s);
			}
		}

		/// <summary>
		/// Handle colors assuming ones are all defined.
		/// </summary>
		/// <param name="s">The series to update</param>
		internal void HandleSeriesColorChanged(Series s)
		{
			// Pies are colored per point, so the series-level marker and border colors are only
			// derived for other types; border and marker border are opaque copies of the series
			// color.
			if (!s.Type.IsPie())
			{
				s.MarkerColor = s.Color;
				s.BorderColor = Color.FromArgb(255, s.Color);
				s.MarkerBorderColor = Color.FromArgb(255, s.Color);
			}

			if ((s.Type.IsArea())
				|| (s.Type.IsColumnOrBar()))
			{
				// Area, column and bar series get a white outline instead of the opaque series
				// color.
				s.BorderColor = Color.White;
			}
			else if ((!IsLineType(s))
				&& (s.Type != SeriesChartType.Point)
				&& (s.Type != SeriesChartType.FastPoint)
				&& (!IsColumnBarType(s)))
			{
				IsAreaType(s);
			}

			// Whatever border color the series ends up with is copied to every point, so point
			// borders follow the series.
			Color
				seriesColors = s.BorderColor;
			foreach (DataPoint
				p in s.Points)
			{
				p.BorderColor = seriesColors;
			}
		}

		/// <summary>
		/// Hide the legend and mark the series as having hidden it.
		/// </summary>
		/// <param name="s">The series to update</param>
		private void HandleSeriesTypeChanged_HideLegend(Series s)
		{
			// The legend is disabled only if it exists and is showing, so the marker attribute is
			// set only on a series that actually hid it.
			if (
				(base.Legends.Count > 0)
				&&
				(base.Legends[0].Enabled == true))
			{
				base.Legends[0].Enabled = false;
				s.SetAttribute("forcedLegendHide", "1");
			}
		}

		/// <summary>
		/// If the legend was hidden for the series, show it again.
		/// </summary>
		/// <param name="s">The series to update</param>
		private void HandleSeriesTypeChanged_ShowLegend(Series s)
		{
			// Only a series that hid the legend can turn it back on; other series leave the legend
			// as it is.
			if (!s.IsAttributeSet("forcedLegendHide"))
			{
				return;
			}

			base.Legends[0].Enabled = true;
		}

		///<summary>
		/// When a series are changed from one chart to the other
		///</summary>
		///<param name="s">The series to update</param>
		///<param name="width"></param>
		private void HandleSeriesTypeChanged_SetBorderWidth(Series s, int width)
		{
			// A width is applied only when the series has none or an earlier call forced it.
			// User-set widths are kept, and the kept "forcedBorder" tag lets later type changes
			// keep adjusting the width.
			if (
				(s.BorderWidth == 0)
				|| (s.IsAttributeSet("forcedBorder")))
			{
				s.SetAttribute("forcedBorder", "1");
				s.BorderWidth = width;
				// Pie borders are drawn per slice, so each point also receives the width.
				if (s.Type.IsPie())
				{
					foreach (DataPoint
						p in s.Points)
					{
						p.BorderWidth = width;
					}
				}
			}
		}

		///<summary>
		/// When the series are changed to some type which
		/// should have markers, enable them...
		///</summary>
		///<param name="s">The series to update</param>
		private void HandleSeriesTypeChanged_ShowMarker(Series s)
		{
			// An existing marker is left untouched. Only a marker added here is tagged, so
			// HideMarker removes nothing the user chose.
			if (s.MarkerStyle != MarkerStyle.None)
			{
				return;
			}

			s.MarkerStyle = MarkerStyle.Circle;
			s.MarkerSize = 8;
			s.MarkerBorderWidth = 1;
			s.SetAttribute("forcedMarker", "1");
		}

		///<summary>
		/// Get back the marker from previous assignments
		///</summary>
		///<param name="s">The series to update</param>
		private void HandleSeriesTypeChanged_HideMarker(Series s)
		{
			if (!s.IsAttributeSet("forcedMarker"))
			{
				return;
			}

			s.DeleteAttribute("forcedMarker");
			s.MarkerStyle = MarkerStyle.None;
		}

		///<summary>
		/// When pies are eliminated...
		///</summary>
		///<param name="s">The series to update</param>
		private void HandleSeriesTypeChanged_HidePieDataLabels(Series s)
		{
			// Labels are cleared only when "forcedDataLabel" is set, on the series and on each
			// point.
			if (!s.IsAttributeSet("forcedDataLabel"))
			{
				return;
			}

			s.DeleteAttribute("PieLabelStyle");
			s.DeleteAttribute("forcedDataLabel");
			s.LabelFormat = null;
			s.Label = null;
			foreach (DataPoint
				p in s.Points)
			{
				p.DeleteAttribute("PieLabelStyle");
				p.LabelFormat = null;
				p.Label = null;
			}
		}

		///<summary>
		/// When pies are present
		///</summary>
		///<param name="s">The series to update</param>
		private void HandleSeriesTypeChanged_ShowPieDataLabels(Series s)
		{
		}

		///<summary>
		///s has been changed to a new previousType.
		///</summary>
		///<param name="s">The series to update</param>
		///<param name="previoustype">Type of series</param>
		internal bool HandleSeriesTypeChanged(Series s, SeriesChartType previoustype)
		{
			bool
				rebuild = false;
			// For pies the legend moves outside the chart area, docked right in a single centered
			// column, built-in pie labels are disabled, and both axes are hidden.
			if (s.Type.IsPie())
			{
				base.Legends[0].DockInsideChartArea = false;
				base.Legends[0].Alignment = StringAlignment.Center;
				base.Legends[0].Docking = LegendDocking.Right;
				base.Legends[0].LegendStyle = LegendStyle.Column;

				s.SetAttribute("PieLabelStyle", "Disabled");
				s.DeleteAttribute("forcedDataLabel");
				s.LabelFormat = null;
				s.Label = null;

				foreach (DataPoint
					p in s.Points)
				{
					p.SetAttribute("PieLabelStyle", "Disabled");
					p.LabelFormat = null;
					p.Label = null;
				}

				// An existing PieDrawingStyle is kept; only a missing one is set to "Default".
				if (!s.IsAttributeSet("PieDrawingStyle"))
				{
					s["PieDrawingStyle"] = "Default";
				}

				base.ChartAreas[0].AxisX.Enabled = AxisEnabled.False;
				base.ChartAreas[0].AxisY.Enabled = AxisEnabled.False;
			}
			else
			{
				// For other types, a legend this code hid is shown again and forced pie labels are
				// undone.
				HandleSeriesTypeChanged_ShowLegend(s);
				HandleSeriesTypeChanged_HidePieDataLabels(s);

				// Coming from a pie, point colors are emptied so points take the series color
				// again, and point border widths return to 1.
				if (previoustype.IsPie())
				{
					//reset all the colors, since
					//they might explicit Pie Colors.
					foreach (DataPoint
						p in s.Points)
					{
						p.Color = Color.Empty;
						p.BorderWidth = 1;
					}

					rebuild = true;
				}
			}

			if (
				(s.Type == SeriesChartType.Point)
				|| (s.Type == SeriesChartType.FastPoint))
			{
				HandleSeriesTypeChanged_ShowMarker(s);
			}
			else
			{
				HandleSeriesTypeChanged_HideMarker(s);
			}

			// Line, area, point and pie series get width 2; the rest, such as column, get 1.
			int
				width = 1;
			if ((IsLineType(s))
				|| (IsAreaType(s))
				|| (s.Type == SeriesChartType.Point)
				|| (s.Type == SeriesChartType.FastPoint)
				|| (s.Type.IsPie()))
			{
				width = 2;
			}

			HandleSeriesTypeChanged_SetBorderWidth(s, width);

			// For line and point series, empty points are drawn invisibly with zero width and a
			// transparent color.
			if (
				(IsLineType(s))
				|| (s.Type == SeriesChartType.Point)
				|| (s.Type == SeriesChartType.FastPoint))
			{
				//turn it off
				s.EmptyPointStyle["PixelPointWidth"] = "0";
				s.DeleteAttribute("PixelPointWidth");
				s.EmptyPointStyle.BorderWidth = 0;
				s.EmptyPointStyle
					.Color = Color.Transparent;
			}
			else
			{
				if (
					(IsColumnBarType(s))
					|| (IsAreaType(s)))
				{
					// Column, bar and area series return their empty-point style to defaults.
					s.EmptyPointStyle.SetDefault(true);
				}
			}

			rebuild = true;

			ChartDBF.TryUpdateFormattingProperties(this);

			Series series = null;

			// A clone with the same name that is a different object is temporarily given s's type
			// and handled the same way, then its own type is restored. Inside that call the name
			// maps to the clone itself, so the recursion stops after one level.
			if (ChartDoc.ClonedSeries.ContainsKey(s.Name))
				if (
					(series = ChartDoc.ClonedSeries[s.Name] as Series)
					!= s)
				{
					SeriesChartType
						cloneType = series.Type;
					series.Type = s.Type;
					HandleSeriesTypeChanged(
						(Series)ChartDoc
							.ClonedSeries[s.Name],
						previoustype);
					series.Type = cloneType;
				}

			return rebuild;
		}

		///<summary>
		///Refines the given series.
		/// </summary>
		/// <param name="s">The series to update</param>
		/// <param name="colorsOnly"></param>
		internal void RefineSeries(Series s,
			bool colorsOnly)
		{
		}

		///<summary>
		///Check for the Pie in the charting.
		///</summary>
		internal static bool HasPieOrDuognut(SeriesCollection sc)
		{
			int
				index = 0;
			// Linear scan that returns true at the first pie or doughnut series; an empty
			// collection gives false.
			while (index < sc.Count)
			{
				if (
					(sc[index].Type
						== SeriesChartType.Pie)
					|| (sc[index].Type
						== SeriesChartType.Doughnut))
				{
					return true;
				}
				index++;
			}
			return false;
		}

		///<summary>
		///Check for the Pie in the charting.
		///<para>Also return the series that has the
		///pie chart. At most one because is unique.</para>
		///</summary>
		internal Series HasPieOrDuognut(Hashtable sc)
		{
			// Returns the first pie or doughnut series in Hashtable enumeration order, or null
			// when none is found.
			IDictionaryEnumerator
				ide = sc.GetEnumerator();
			while (ide.MoveNext())
			{
				Series s = ide.Value as Series;
				if ((s.Type == SeriesChartType.Pie)
					|| (s.Type == SeriesChartType.Doughnut))
				{
					return s;
				}
			}
			return null;
		}

		/// <summary>
		/// Prints a text line at y 10, the chart at its control size starting at y 30, and a second
		/// line at y 20 plus the chart height.
		/// </summary>
		private void pd_PrintPage(object sender, PrintPageEventArgs ev)
		{
			Font
				printFont =
					new Font("Arial", 10);
			Rectangle
				rect =
					new Rectangle(10, 30,
					base.Width, base.Height);

			ev.Graphics.DrawString("Line before chart",
				printFont, Brushes.Black,
				10f,
				10f);
			base.Printing.PrintPaint(
				ev.Graphics,
				rect);
			ev.Graphics
				.DrawString(
				"Line after chart",
				printFont,
				Brushes.Black,
				10f,
				(float)
				(20 + base.Height));
		}

		/// <summary>
		/// Every series is set to the given type, whatever its current type.
		/// </summary>
		private void UpdateAllSeries(SeriesChartType cType)
		{
			foreach (Series
				s in base.Series)
			{
				s.Type = cType;
			}
		}

		private void ChartTypeChanged(SeriesChartType type, SeriesChartType oldtype)
		{
			int
				i = 0;
			// oChartDoc.ChartElementType still holds the old type here, since it is updated only
			// later. Entering a pie copies the document's pie drawing style to each series and
			// clears DrawingStyle; leaving a pie does the reverse.
			if (
				(type == SeriesChartType.Pie)
				|| (type == SeriesChartType.Doughnut))
			{
				if (
					(oChartDoc.ChartElementType
						!= (int)SeriesChartType.Pie)
					&& (oChartDoc.ChartElementType
						!= (int)SeriesChartType.Doughnut))
				{
					for (i = 0; i < base.Series.Count; i++)
					{
						base.Series[i]["PieDrawingStyle"] =
							oChartDoc.SeriesPieDrawingStyle;
						base.Series[i]["DrawingStyle"] = "";
					}
				}
			}
			else
				if (
					(oChartDoc.ChartElementType
						== (int)SeriesChartType.Pie)
					|| (oChartDoc.ChartElementType
						== (int)SeriesChartType.Doughnut))
				{
					if (
						(type != SeriesChartType.Pie)
						&& (type != SeriesChartType.Doughnut))
					{
						for (i = 0;
							i < base.Series.Count;
							i++)
						{
							base.Series[i]
								["PieDrawingStyle"] = "";
							base.Series[i]
								["DrawingStyle"] =
									oChartDoc.SeriesDrawingStyle;
						}
					}
				}

			// Runs with the first series and the new pie flag before the series types are changed.
			UpdatePieSeriesData(
				base.Series[0],
				type.IsPie());
			UpdateAllSeries(type);
			oChartDoc.ChartElementType =
				(int)type;
			// Stacked types also update the Y axis labels.
			if (type.IsStack())
			{
				UpdateYaxisLabels();
			}

			bool
				rebuild = false;
			// After UpdateAllSeries every series matches type. Each call overwrites rebuild, so
			// the result from the last series decides between a state refresh and a plain repaint.
			for (i = 0; i < base.Series.Count; i++)
			{
				if (base.Series[i].Type == type)
				{
					rebuild =
						HandleSeriesTypeChanged(
						base.Series[i], oldtype);
					HandleSeriesColorChanged(
						base.Series[i]);
				}
			}

			if (rebuild)
			{
				RefreshCommand
					.ExecuteUpdateStateOnly(
						oChartDoc);
			}
			else
			{
				oOwner.MakeDirty(false);
				Owner.Invalidate();
			}
		}

		private void OnDataRefreshed()
		{
			// When the document's type no longer matches the first series' type, the remembered
			// selected series name is cleared.
			if (oChartDoc.ChartElementType
				!= ((int)base.Series[0].Type))
			{
				oLastSelectedSeriesName = null;
			}

			Owner.Invalidate();
		}

		private void OnDataAttached()
		{
			base.OnShowEditButton(false);
		}

		private void OnSlicerGainedContext(SlicerDocument doc)
		{
		}
		private void OnChangeChartDefaultFont(Font font)
		{
			// The font goes to the legend and to the label style of all four axes in the first
			// series' chart area.
			base.Legend.Font = font;
			base.ChartAreas[base.Series[0].ChartArea].AxisX.LabelStyle.Font = font;
			base.ChartAreas[base.Series[0].ChartArea].AxisX2.LabelStyle.Font = font;
			base.ChartAreas[base.Series[0].ChartArea].AxisY.LabelStyle.Font = font;
			base.ChartAreas[base.Series[0].ChartArea].AxisY2.LabelStyle.Font = font;
		}
		private void oChartListener_OnChangeChartMaxAxisValue(double maxValue)
		{
		}
		private void oChartListener_OnChangeChartMinAxisValue(double minValue)
		{
		}
		private void oChartListener_OnFlipChartRowsCols()
		{
			// The adapter is cleared and its swap flag toggled, and the flag is mirrored into
			// FlipState before the linked grid data under CHART_GRID_DATA is refreshed.
			oChartDataAdapter.Clear();
			oChartDataAdapter.SwapRowsAndColumns = !oChartDataAdapter.SwapRowsAndColumns;

			oChartDoc.FlipState = oChartDataAdapter.SwapRowsAndColumns;

			oChartDoc.LinkedGridDocument.Report.RefreshAttachedGridDataOnly(CHART_GRID_DATA);
		}
		private Color GetColorFromBugedColor(Color color)
		{
			// Rebuilds the color from its ARGB components, giving an unnamed Color with the same
			// channel values.
			return Color.FromArgb(
				(int)color.A,
				(int)color.R,
				(int)color.G,
				(int)color.B);
		}
		public PrismChartTypes GetChartType()
		{
			// Maps the first series' type to PrismChartTypes by enum member name; Enum.Parse
			// throws ArgumentException when no member has that name.
			return (PrismChartTypes)Enum.Parse(typeof(PrismChartTypes), base.Series[0].Type.ToString());
		}
		private void doc_DocumentRemoved(object sender, EventArgs e)
		{
			// The adapter's series are always cleared. Grid data is removed only when the linked
			// grid report exists and the document is still registered in oEnv.RDT.
			oChartDataAdapter.oSeriesCollection.Clear();
			if ((oChartDoc != null) && (oChartDoc.LinkedGridDocument != null)
				&& (oChartDoc.LinkedGridDocument.Report != null) && oEnv.RDT.ContainsDocument(oChartDoc.LinkedGridDocument.DID))
			{
				oChartDoc.LinkedGridDocument.Report.RemoveGridData(CHART_GRID_DATA);
			}
		}

		private void prismDoc_BeforeSave()
		{

		}

		private void prismDoc_AfterSave()
		{
		}
	}
}
