/*
 * Copies data-bound formatting from the linked grid document onto individual chart data points.
 * The entry point walks the chart's series. For each one it looks up the grid data item named like
 * the series, maps each point to its grid value range, and hands that range's style to the
 * per-point method. The per-point method reads background, border and marker colors and marker
 * size from the style. It writes them through private extension helpers that also derive lighter
 * or darker companion colors. On non-pie charts it then clears any default colors the style did
 * not supply.
 */
using System;
using System.Drawing;
using System.Linq;
using LanveRel.Visualization.SIGrid;
using LanveRel.GridServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.InformationSharing.Widgets.Settings;
using Prism.Runtime.Common.Drawing;
using Prism.Dravovex;
using Dundas.Charting.WinControl;
using ControlPaint = System.Windows.Forms.ControlPaint;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public static class ChartDBF
    {
        internal static void TryUpdateFormattingProperties(ChartView chart)
        {
            // OfType keeps only Series instances, so other entries in the collection are skipped.
            foreach (var s in chart.Series.OfType<Dundas.Charting.WinControl.Series>())
            {
                TryUpdateFormattingProperties(chart, s);
            }
        }

        internal static void TryUpdateFormattingProperties(ChartView chart, Series s)
        {
            var griddoc = chart.ChartDoc.LinkedGridDocument;

            var item = griddoc.GetDataItem(s.Name);
            
            // Nothing is formatted when the series name matches no data item or the item carries
            // no formats.
            if (item == null || !item.HasFormats)
                return;

            // Each point is paired with the grid cell its x/y attributes point at, so that points
            // whose cell is not a ValueRange can be dropped below.
            var selections = from dp in s.Points.OfType<DataPoint>()
                             select new
                             {
                                 dp,
                                 vrange = dp.GetValueRange(griddoc)
                             };

            var dpoints = from a in selections
                where a.vrange != null
                select new { DataPoint = a.dp, ValueRange = a.vrange };

            //apply formatting
            foreach (var p in dpoints)
            {
                TryUpdateFormattingProperties(chart, s, p.DataPoint, p.ValueRange.DataBoundStyle);
            }
        }

        private static void TryUpdateFormattingProperties(ChartView chart, Series s, DataPoint dpoint, LanveRel.InformationSourceManager.DataFormatting.DataBoundStyle style)
        {
            // A null or empty style leaves the point untouched.
            if (style == null || style.Count == 0)
                return;

            // The checks further down treat a color still at its default value as one the style
            // did not provide.
            System.Windows.Media.Color background;
            if (style.TryGetValue(LanveRel.InformationSourceManager.DataFormatting.StyleProperties.BackgroundColorProperty, out background))
            {
                // The gradient is switched off so the solid color set next is what shows.
                dpoint.BackGradientType = GradientType.None;
                // With both flags true, this also derives the point's border and marker colors
                // from the background.
                dpoint.SetBackgroundColor(s, background.ConvertToGdi(), true, true);
            }

            System.Windows.Media.Color border;
            Color gborder;
            if (style.TryGetValue(LanveRel.InformationSourceManager.DataFormatting.StyleProperties.BorderColorProperty, out border))
            {
                // One border color is used for both the point border and its marker border.
                gborder = border.ConvertToGdi();
                dpoint.SetBorderColor(gborder);
                dpoint.SetMarkerBorderColor(gborder);
            }
            
            System.Windows.Media.Color markerBackground;
            // The marker-border flag is true here, so a darker marker border is derived from this
            // color; an explicit marker border read next overrides it.
            if (style.TryGetValue(DataboundChartProperties.MarkerBackgroundColorProperty, out markerBackground))
            {
                dpoint.SetMarkerBackgroundColor(s, markerBackground.ConvertToGdi(), true);
            }
            System.Windows.Media.Color markerBorder;
            if (style.TryGetValue(DataboundChartProperties.MarkerBorderColorProperty, out markerBorder))
            {
                dpoint.SetMarkerBorderColor(markerBorder.ConvertToGdi());
            }

            // Pie charts are left alone. On other charts, a point with no background has the
            // marker and border colors the style did not set cleared back to empty.
            if (background == default(System.Windows.Media.Color) && !chart.IsPie)
            {
                if (background == default(System.Windows.Media.Color))
                {
                    if (markerBackground == default(System.Windows.Media.Color))
                    {
                        // Passing an empty color with the flag false clears the marker fill
                        // without forcing markers on or deriving a border.
                        dpoint.SetMarkerBackgroundColor(s, Color.Empty, false);

                        if (border == default(System.Windows.Media.Color))
                        {
                            dpoint.SetMarkerBorderColor(Color.Empty);
                        }
                    }
                }

                if (background == default(System.Windows.Media.Color))
                {
                    if (border == default(System.Windows.Media.Color))
                    {
                        dpoint.SetBorderColor(Color.Empty);
                    }
                }

                // Clearing the border above also clears the marker border, so an explicit
                // marker border is set again.
                if (markerBorder != default(System.Windows.Media.Color))
                    dpoint.SetMarkerBorderColor(markerBorder.ConvertToGdi());
            }

            // A marker size only shows if the series draws markers, so a series with none is
            // switched to circles; this affects the whole series, not just this point.
            double markerSize;
            if (style.TryGetValue(DataboundChartProperties.MarkerSizeProperty, out markerSize))
            {
                if (s.MarkerStyle == MarkerStyle.None)
                    s.MarkerStyle = MarkerStyle.Circle;

                // The cast truncates, so a size of 7.9 becomes 7.
                dpoint.MarkerSize = (int)markerSize;
            }
        }

        #region Property helpers

        /// <summary>
        /// Applies a fill color at the series' opacity and, on request, a darker border and a
        /// lighter marker. A fully transparent series color (alpha 0) falls back to the default
        /// series opacity from the chart settings.
        /// </summary>
        private static void SetBackgroundColor(this DataPoint dp, Series parentSeries, Color c, bool updateBorder, bool updateMarker)
        {
            //brighter borders and markers
            var origColor = parentSeries.Color;
            int alpha = origColor.A;
            if (alpha == 0)
                alpha = Settings__Widgets__Chart.Instance.DefaultSeriesOpacity;

            // Line-like and area series get no per-point fill; only their border and marker colors
            // change.
            if (parentSeries.Type != SeriesChartType.Line
                && parentSeries.Type != SeriesChartType.StepLine
                && parentSeries.Type != SeriesChartType.Area
                && parentSeries.Type != SeriesChartType.Spline
                && parentSeries.Type != SeriesChartType.SplineArea
                )
            {
                // For example, a series alpha of 128 with c red gives a half-transparent red fill.
                dp.Color = Color.FromArgb(alpha, c);
                dp.BackGradientEndColor = Color.Empty;
            }

            if (updateBorder)
            {
                // The border uses a brightness-adjusted copy of c at the same alpha as the fill.
                var borderColor = c.SetBrightness(0.62d);
                dp.SetBorderColor(Color.FromArgb(alpha, borderColor));
            }

            if (updateMarker)
            {
                var markerColor = ControlPaint.Light(c, 0.1f);
                // When a border was just set it already covers the marker border, so the marker
                // helper is told not to derive its own.
                dp.SetMarkerBackgroundColor(parentSeries, Color.FromArgb(alpha, markerColor), !updateBorder);
            }
        }

        /// <summary>
        /// Sets the point border and the marker border together, which is why callers that want a
        /// separate marker border set it afterwards.
        /// </summary>
        private static void SetBorderColor(this DataPoint dp, Color c)
        {
            dp.BorderColor = c;
            dp.MarkerBorderColor = c;
        }

        private static void SetMarkerBackgroundColor(this DataPoint dp, Series parentSeries, Color c, bool updateBorder)
        {
            dp.MarkerColor = c;
            // Only a non-empty color can force markers on.
            if (!CColors.Equals(c, Color.Empty))
                if (parentSeries.MarkerStyle == MarkerStyle.None)
                {
                    // Line-like series with no markers get size-8 circles with a 1-pixel border.
                    // The series is tagged "forcedMarker" so it can be recognised as having
                    // markers switched on by this method.
                    if (parentSeries.Type == SeriesChartType.Line
                        || parentSeries.Type == SeriesChartType.StepLine
                        || parentSeries.Type == SeriesChartType.Area
                        || parentSeries.Type == SeriesChartType.Spline
                        || parentSeries.Type == SeriesChartType.SplineArea
                        )
                    {
                        parentSeries.MarkerSize = 8;
                        parentSeries.MarkerBorderWidth = 1;

                        parentSeries.MarkerStyle = MarkerStyle.Circle;
                        parentSeries.SetAttribute("forcedMarker", "1");
                    }
                }

            if (updateBorder)
            {
                // The derived marker border is a darker shade of c that keeps c's alpha.
                var borderColor = ControlPaint.Dark(c, 0.45f);
                dp.MarkerBorderColor = Color.FromArgb(c.A, borderColor);
            }
        }

        private static void SetMarkerBorderColor(this DataPoint dp, Color c)
        {
            dp.MarkerBorderColor = c;
        }
        #endregion
    }
}
