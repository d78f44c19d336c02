/*
 * Builds a marker settings object from a charting series for the migrated chart format, or returns
 * null when the series gets no marker.
 */
using System;
using System.Drawing;
using System.Dynamic;
using System.Linq;
using Prism.Runtime.Common.Drawing;
using Dundas.Charting.WinControl;

namespace Prism.Service.Migration
{
   public static partial class ChartFormattingMapper
   {
      private static dynamic ConvertChartSeriesMarker(Series s)
      {
         // Line and Point series get a marker even when their marker style is None; other types
         // need an explicit style.
         if (s.Type != SeriesChartType.Line && s.Type != SeriesChartType.Point && s.MarkerStyle == MarkerStyle.None) return null;

         // A type outside this list, even with a marker style set, yields null.
         if (!new int[] {
            (int)SeriesChartType.Area,
            (int)SeriesChartType.SplineArea,
            (int)SeriesChartType.StackedArea,
            (int)SeriesChartType.StackedArea100,
            (int)SeriesChartType.Spline,
            (int)SeriesChartType.FastLine,
            (int)SeriesChartType.StepLine,
            (int)SeriesChartType.Line,
            (int)SeriesChartType.Point,
         }.Contains((int)s.Type)) return null;

         dynamic m = ((dynamic)newd.Activate()).marker();
         
         // Marker size 5 gives 5/1.7 ≈ 2.94, rounded to 3; the floor of 1 keeps small sizes
         // visible.
         var inner_size = (int)Math.Max(1, Math.Round(s.MarkerSize/1.7));
         Color fillColor = s.MarkerColor;
         Color lineColor = s.MarkerBorderColor;
         // For Line series the radius is doubled, so 3 becomes 6.
         if(s.Type ==SeriesChartType.Line) inner_size *= 2;
         // A fully transparent marker color falls back to the series color, and a transparent
         // border falls back to a color derived from the fill.
         if(fillColor.A == 0) fillColor = s.Color;
         if(lineColor.A == 0) lineColor = CColors.Dark(fillColor, 0.1f);
         
         m.fillColor = fillColor.ToWebColorString();
         m.lineColor = lineColor.ToWebColorString();
         m.lineWidth = s.MarkerBorderWidth;
         m.radius = inner_size;
         m.symbol = ConvertMarkerStyle(s.MarkerStyle);
         m.enabled = true;

         return m;
      }
   }
}
