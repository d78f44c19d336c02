/*
 * Translates settings from a desktop Dundas chart into values for a web chart definition. It
 * covers axis label and data label number formats, dash styles, series types, legend layout and
 * axis title alignment. Most methods are independent, stateless lookups that return lowercase
 * strings or ExpandoObject bags whose properties become the output's format fields.
 * ConvertDataLabelFormat also changes the measure items it is given, replacing their numeric mask
 * formats. Series type conversions throw NotImplementedException for chart types they do not list.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Dynamic;
using System.Linq;

using Dundas.Charting.WinControl;

using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSourceManager;
using LanveRel.IntelliAppServices.Data.Panels.Items;

namespace Prism.Service.Migration
{
    // the desktop chart (Prism.Service.ChartDocument of the enclosing namespace is the service one)
    using ChartDocument = LanveRel.InformationSharing.Documents.ChartDocument;

    public static partial class ChartFormattingMapper
    {

      /// <summary>
      /// Builds a numeric format object for an axis, or returns null when the axis has no label
      /// format or the format is not a C, N or P code. On a Y or Y2 axis that has custom labels,
      /// the document's value mask for that axis wins over the format string, and ConvertMask
      /// supplies the culture and symbol as well. Otherwise the culture and symbol stay null. For
      /// example, "P1" on an X axis yields isNumeric true, decimalPlaces 1, numberStyle "p" and
      /// culture null.
      /// </summary>
      private static object ConvertAxisFormat(ChartDocument desktopDoc, Axis axis)
      {
        // An empty format returns null even when a value mask exists, because the mask branches
        // below are only reached after this check.
        if (String.IsNullOrEmpty(axis.LabelStyle.Format))
        {
          return null;
        }
        string format = axis.LabelStyle.Format;
        int decimalPlaces = 0;
        NumberStyle numberStyle = NumberStyle.N;
        string symbol = null;
        string culture = null;

        // Custom labels on a masked axis carry text produced by the mask, so the mask, not
        // LabelStyle.Format, describes the numbers shown.
        if (axis.Type == AxisName.Y && desktopDoc.oValueMask != null && axis.CustomLabels.Count > 0)
        {
          ConvertMask(desktopDoc.oValueMask, out numberStyle, out decimalPlaces, out culture, out symbol);
        }
        else if (axis.Type == AxisName.Y2 && desktopDoc.oValueMaskY2 != null && axis.CustomLabels.Count > 0)
        {
          ConvertMask(desktopDoc.oValueMaskY2, out numberStyle, out decimalPlaces, out culture, out symbol);
        }
        else if (format.StartsWith("C"))
        {
          int len = 1;
          numberStyle = NumberStyle.C;
          // The digits after the one-letter code are the decimal places, e.g. "C2" gives currency
          // with 2 places. A bare "C" has no digits and takes the culture's default places, as
          // .NET formatting does.
          decimalPlaces = format.Length > len ? int.Parse(format.Substring(len, format.Length - len)) : Culture.Current.NumberFormat.CurrencyDecimalDigits;
        }
        else if (format.StartsWith("N"))
        {
          int len = 1;
          numberStyle = NumberStyle.N;
          // Same parsing as the currency branch. "N" alone takes the culture's number decimal
          // digits and "N3" gives 3.
          decimalPlaces = format.Length > len ? int.Parse(format.Substring(len, format.Length - len)) : Culture.Current.NumberFormat.NumberDecimalDigits;
        }
        else if (format.StartsWith("P"))
        {
          int len = 1;
          numberStyle = NumberStyle.P;
          decimalPlaces = format.Length > len ? int.Parse(format.Substring(len, format.Length - len)) : Culture.Current.NumberFormat.PercentDecimalDigits;
        }
        else
        {
          return null;
        }

        dynamic result = new ExpandoObject();
        result.isNumeric = true;
        result.decimalPlaces = decimalPlaces;
        // The enum name is lowercased for the output, so NumberStyle.C becomes "c".
        result.numberStyle = numberStyle.ToString().ToLower();
        result.culture = culture;
        // The symbol property is added only when present, so consumers must treat it as optional
        // on the expando.
        if (!String.IsNullOrEmpty(symbol))
        {
          result.symbol = symbol;
        }
        return result;
      }

      /// <summary>
      /// Works out the data label format for a series from LabelFormat, or from Label when
      /// LabelFormat is empty. ConvertFormatter turns it into a symbol, decimal places and a number
      /// style. The result always has a format property; numberStyle and decimalPlaces appear only
      /// when known.
      /// </summary>
      private static object ConvertDataLabelFormat(Series s, List<MeasureItem> serviceMeasures)
      {
        string formatter = null;
        if (!String.IsNullOrEmpty(s.LabelFormat))
        {
          formatter = s.LabelFormat;
        }
        else if (!String.IsNullOrEmpty(s.Label))
        {
          formatter = s.Label;
        }

        if (String.IsNullOrEmpty(formatter))
        {
          return null;
        }

        int? decimalPlaces = null;
        NumberStyle? numberStyle = null;
        string symbol = null;
        ConvertFormatter(formatter, s, out symbol, out decimalPlaces, out numberStyle);

        // When ConvertFormatter finds no symbol, the label falls back to a plain numeric "y" with
        // 2 decimal places. Because this sets numberStyle, the measures below are then always
        // rewritten.
        if (symbol == null)
        {
          numberStyle = NumberStyle.Numeric;
          decimalPlaces = 2;
          symbol = "y";
        }

        // Each measure keeps at most one numeric mask: any existing NumericMaskFormat is removed
        // before the new one is added, using the current culture's LCID. Every measure in the list
        // gets the same mask, whichever one the series came from.
        if (numberStyle.HasValue && serviceMeasures != null)
        {
          foreach (MeasureItem m in serviceMeasures)
          {
            m.Formats.RemoveAll(f => f is NumericMaskFormat);
            var maskFormat = new NumericMask(numberStyle.Value, decimalPlaces);
            maskFormat.LCID = Culture.Current.LCID;
            m.Formats.Add(new NumericMaskFormat(maskFormat));
          }
        }

        dynamic result = new ExpandoObject();
        result.format = symbol;
        if (numberStyle.HasValue)
        {
          result.numberStyle = numberStyle.Value.ToString().ToLower();
        }
        if (decimalPlaces.HasValue)
        {
          result.decimalPlaces = decimalPlaces.Value;
        }
        return result;
      }

      /// <summary>
      /// Maps dash styles to lowercase web dash names. DashDotDot has no direct counterpart and
      /// becomes "longdashdot". Solid and any unlisted style become "solid".
      /// </summary>
      private static string ConvertLineStyle(ChartDashStyle lineStyle)
      {
        switch (lineStyle)
        {
          case ChartDashStyle.Dash:
            return "dash";
          case ChartDashStyle.DashDot:
            return "dashdot";
          case ChartDashStyle.DashDotDot:
            return "longdashdot";
          case ChartDashStyle.Dot:
            return "dot";
          default:
            return "solid";
        }
      }

      /// <summary>
      /// Picks the most common series type to serve as the chart's default. It counts each type in
      /// a histogram, so 3 column series and 1 line series give Column. With no series at all it
      /// returns Line. On a tie, the winner is whichever tied type the dictionary enumerates first.
      /// </summary>
      private static SeriesChartType GetDefaultSeriesType(ChartView chart)
      {
        var histogram = new Dictionary<SeriesChartType, int>();
        IEnumerable<Series> series = chart.Series.OfType<Series>();
        //If we are extracting information from the InvisibleSeries collection,
        //we need to explicitly cast the series objects to iterate
        //through the series in the same way.
        if (chart.Series.Count == 0) {
          series = chart.ChartDoc.InvisibleSeries;
        }
        foreach(var s in series)
        {
          int count;
          if(!histogram.TryGetValue(s.Type, out count))
          {
            count = 0;
          }
          histogram[s.Type] = ++count;
        }
        if (histogram.Count == 0)
        {
          return SeriesChartType.Line;
        }
        int max = histogram.Max(t => t.Value);
        return histogram.Where(k => k.Value == max).Select(k => k.Key).FirstOrDefault();
      }

      /// <summary>
      /// Collapses Dundas types into web series type names. Stacked and 100% variants map to their
      /// base type, Stock and CandleStick draw as "line", and Bubble draws as "scatter". Any other
      /// type throws, so callers must only pass the listed types.
      /// </summary>
      private static string ConvertToHighchartsSeriesType(SeriesChartType stype)
      {
        switch (stype)
        {
          case SeriesChartType.Point:
          case SeriesChartType.Bubble:
            return "scatter";
          case SeriesChartType.SplineArea:
            return "areaspline";
          case SeriesChartType.Area:
          case SeriesChartType.StackedArea:
          case SeriesChartType.StackedArea100:
            return "area";
          case SeriesChartType.Line:
          case SeriesChartType.StepLine:
          case SeriesChartType.Stock:
          case SeriesChartType.CandleStick:
            return "line";
          case SeriesChartType.Spline:
            return "spline";
          case SeriesChartType.Bar:
          case SeriesChartType.StackedBar:
          case SeriesChartType.StackedBar100:
            return "bar";
          case SeriesChartType.Column:
          case SeriesChartType.StackedColumn:
          case SeriesChartType.StackedColumn100:
            return "column";
          case SeriesChartType.Pie:
          case SeriesChartType.Doughnut:
            return "pie";
          default:
            throw new NotImplementedException();
        }
      }

      /// <summary>
      /// Like ConvertToHighchartsSeriesType, but stacked and 100% stacked variants keep their own
      /// "chart/..." identifiers. Doughnut maps to "chart/donut". Unlisted types throw
      /// NotImplementedException.
      /// </summary>
      private static string ConvertToPrismSeriesType(SeriesChartType stype)
      {
        switch (stype)
        {
          case SeriesChartType.Point:
          case SeriesChartType.Bubble:
            return "chart/point";
          case SeriesChartType.SplineArea:
            return "chart/areaspline";
          case SeriesChartType.Area:
            return "chart/area";
          case SeriesChartType.StackedArea:
            return "chart/stackedarea";
          case SeriesChartType.StackedArea100:
            return "chart/stackedarea100";
          case SeriesChartType.Line:
          case SeriesChartType.StepLine:
          case SeriesChartType.Stock:
          case SeriesChartType.CandleStick:
            return "chart/line";
          case SeriesChartType.Spline:
            return "chart/spline";
          case SeriesChartType.Bar:
            return "chart/bar";
          case SeriesChartType.StackedBar:
            return "chart/stackedbar";
          case SeriesChartType.StackedBar100:
            return "chart/stackedbar100";
          case SeriesChartType.Column:
            return "chart/column";
          case SeriesChartType.StackedColumn:
            return "chart/stackedcolumn";
          case SeriesChartType.StackedColumn100:
            return "chart/stackedcolumn100";
          case SeriesChartType.Pie:
            return "chart/pie";
          case SeriesChartType.Doughnut:
            return "chart/donut";
          default:
            throw new NotImplementedException();
        }

      }

      /// <summary>
      /// valign and halign are compared with the lowercase strings that
      /// ConvertLegendVerticalAlignment and ConvertLegendHorizontalAlignment return. A Row legend
      /// is always horizontal. A Table legend is horizontal only when it is docked top or bottom
      /// and centered. Everything else is vertical.
      /// </summary>
      private static string ConvertLegendStyle(LegendStyle legendStyle, string valign, string halign)
      {
        if (legendStyle == LegendStyle.Row)
        {
          return "horizontal";
        }
        else if (legendStyle == LegendStyle.Table)
        {
          if (valign == "top" || valign == "bottom")
          {
            if (halign == "center")
            {
              return "horizontal";
            }
          }
          return "vertical";
        }
        else
        {
          return "vertical";
        }
      }

      /// <summary>
      /// For a legend docked left or right, Alignment positions it along that edge: Near gives
      /// "top", Center gives "middle", and Far or any other value gives "bottom". Docking not
      /// handled here falls back to "middle".
      /// </summary>
      private static string ConvertLegendVerticalAlignment(Legend legend)
      {
        if (legend.Docking == LegendDocking.Top)
        {
          return "top";
        }
        else if (legend.Docking == LegendDocking.Bottom)
        {
          return "bottom";
        }
        else if (legend.Docking == LegendDocking.Right || legend.Docking == LegendDocking.Left)
        {
          if (legend.Alignment == StringAlignment.Near)
          {
            return "top";
          }
          else if (legend.Alignment == StringAlignment.Center)
          {
            return "middle";
          }
          else
          {
            return "bottom";
          }
        }
        else
        {
          return "middle";
        }
      }

      /// <summary>
      /// The mirror of ConvertLegendVerticalAlignment. Top or bottom docking uses Alignment across
      /// the edge, giving "left", "center" or "right". Docking not handled here gives "center".
      /// </summary>
      private static string ConvertLegendHorizontalAlignment(Legend legend)
      {
        if (legend.Docking == LegendDocking.Left)
        {
          return "left";
        }
        else if (legend.Docking == LegendDocking.Right)
        {
          return "right";
        }
        else if (legend.Docking == LegendDocking.Top || legend.Docking == LegendDocking.Bottom)
        {
          if (legend.Alignment == StringAlignment.Near)
          {
            return "left";
          }
          else if (legend.Alignment == StringAlignment.Center)
          {
            return "center";
          }
          else
          {
            return "right";
          }
        }
        else
        {
          return "center";
        }
      }

      /// <summary>
      /// Center gives "center" and Near gives "low". Far and any other alignment return "right".
      /// </summary>
      private static string ConvertAxisTitleAlignment(Axis axis)
      {
        if (axis.TitleAlignment == StringAlignment.Center)
        {
          return "center";
        }

        if (axis.TitleAlignment == StringAlignment.Near)
        {
          return "low";
        }

        return "right";
      }
    }
}
