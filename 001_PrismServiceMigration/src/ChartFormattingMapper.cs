/*
 * Builds a dynamic formatting object for a web chart from a desktop chart document and its view.
 * GetServiceFormatting picks a default series type and derives the widget type from it. It then
 * fills in the chart area, legend, axes and tooltip flag. When the document has a data source, it
 * merges visible and hidden series through OrderSeries and converts each one. The private helpers
 * turn stacking modes, marker styles, fonts and label format strings into the string codes and
 * number styles the output uses.
 */
namespace Prism.Service.Migration {
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Drawing;
    using System.Dynamic;
    using System.Linq;
    using LanveRel.InformationSharing.CanvasViews.Sheet;
    using LanveRel.InformationSourceManager.DataFormatting;
    using Dundas.Charting.WinControl;
    
    public static partial class ChartFormattingMapper {
                
        /// <summary>
        /// Visible series come first, then hidden ones, and only the first series with a given name
        /// is kept. For example, visible A,B plus hidden B,C gives A,B,C, so a hidden series that
        /// shares a visible series' name is dropped. OfType skips any items that are not Series.
        /// </summary>
        private static IEnumerable<Series> OrderSeries(IEnumerable series, IEnumerable hiddenseries) {
            List<Series> combined = new List<Series>();
            combined.AddRange(series.OfType<Series>());
            combined.AddRange(hiddenseries.OfType<Series>());
            Dictionary<string, bool> hasname = new Dictionary<string, bool>(combined.Count);
            for (int i = 0; i < combined.Count; i++) {
                string name = combined[i].Name;
                if (hasname.ContainsKey(name)) {
                    // RemoveAt shifts the later items left, so i is stepped back and the same
                    // index is checked again; without this the item after a duplicate would be
                    // skipped.
                    combined.RemoveAt(i);
                    i--;
                    continue;
                }
                hasname[name] = true;
            }
            return combined;
        }

        public static dobject GetServiceFormatting(LanveRel.InformationSharing.Documents.ChartDocument desktopDoc, ChartView desktopView,
                                                 WidgetDocumentX serviceChart, out IEnumerable<Series> orderedSeries,
                                                 out bool keepFirstSeriesOnly, out string widgettype) {
            // Every out parameter must be set before the method returns. orderedSeries stays null
            // when there is no data source, and keepFirstSeriesOnly is never changed from false
            // here.
            keepFirstSeriesOnly = false;
            orderedSeries = null;
            widgettype = null;
            dynamic formatting = newd.Activate().formatting();

            // The default series type drives both the widget type string and the chart-area
            // conversion, so it is computed once and passed to both.
            SeriesChartType defaultSeriesType = GetDefaultSeriesType(desktopView);
            widgettype = ConvertToPrismSeriesType(defaultSeriesType);

            formatting.chart = ConvertChartArea(desktopView, defaultSeriesType);
            formatting.legend = ConvertChartLegend(desktopView);
            formatting.BIStudioChart = true;
            // SetChartAxes writes its results into formatting directly rather than returning a
            // value.
            SetChartAxes(desktopView, formatting);

            formatting.showTooltip = desktopDoc.IsShowingTooltip;
            // Series formatting is produced only when a data source document exists; otherwise the
            // result has no series entry.
            if(desktopDoc.DataSourceDocument != null) {
                IEnumerable<Series> seriesCollection = OrderSeries(desktopView.Series, desktopDoc.InvisibleSeries);
                orderedSeries = seriesCollection;
                // One map is shared by every ConvertChartSeries call, so state recorded while
                // converting one series is visible when converting the ones after it.
                Dictionary<string, bool> seriesNameMap = new Dictionary<string, bool>();
                // Output order follows OrderSeries. Series for which ConvertChartSeries returns
                // null are left out of formatting.series but still appear in orderedSeries.
                formatting.series = newd.Array(from s in seriesCollection
                                                      select new {
                                                          name = s,
                                                          convertedSeries = ConvertChartSeries(desktopDoc, serviceChart, s, seriesNameMap, defaultSeriesType)
                                                      }
                                    into a
                                    where a.convertedSeries != null
                                    select a.convertedSeries);
            }
            return (dobject)formatting;
        }

        private static string ConvertChartSeriesStacking(SeriesChartType t) {
            // Normal stacking is tested before percent stacking; a type that is neither gives
            // null.
            if (t.IsNormalStacking()) {
                return "normal";
            } else if (t.IsPercentStacking()) {
                return "percent";
            } else {
                return null;
            }
        }

        private static string ConvertMarkerStyle(MarkerStyle mstyle) {
            // The star and cross markers have no direct counterpart and fall back to "circle". Any
            // style not listed, such as None, returns null.
            switch (mstyle) {
                case MarkerStyle.Circle:
                case MarkerStyle.Star4:
                case MarkerStyle.Star5:
                case MarkerStyle.Star6:
                case MarkerStyle.Star10:
                case MarkerStyle.Cross:
                    return "circle";

                case MarkerStyle.Diamond:
                    return "diamond";

                case MarkerStyle.Square:
                    return "square";

                case MarkerStyle.Triangle:
                    return "triangle";
            }
            return null;
        }

        private static object ConvertLabel(Font f, Color color) {
            // The size is written in points from the font's Size, so a 12pt font gives "12pt".
            dynamic label = newd.Activate().itemStyle(new {
                color = color.ToWebColorString(),
                fontSize = f.Size.ToString() + "pt",
                fontFamily = f.FontFamily.Name
            });

            // fontWeight is set only for bold fonts; otherwise the property is left off the label.
            if (f.Bold) {
                label.fontWeight = "bold";
            }

            return label;
        }

        /// <summary>
        /// This function attempts to determine how to change a label in the Prism Web API to resemble something similar to what it is in the DDP2 chart.
        /// </summary>
        private static void ConvertFormatter(string labelStyle, Series contextedSeries, out string format, out int? decimalPlaces, out NumberStyle? numberStyle) {
            // All three outputs start as null, and input that matches no prefix leaves them that
            // way. Branch order matters: the "#VAL{N…}#AXISLABEL" test must come before the plain
            // "#VAL{N" test, which would also match it.
            format = null;
            numberStyle = null;
            decimalPlaces = null;
            // e.g. #VAL{N1}#AXISLABEL => Numeric - Hide Axis labels
            if (labelStyle.StartsWith("#VAL{N") && labelStyle.EndsWith("#AXISLABEL")) {
                // The decimal places are the text between "{N" and the first "}". For
                // "#VAL{N1}#AXISLABEL", startindex is 6 and endindex is 7, giving "1". A
                // non-integer there makes int.Parse throw.
                int startindex = labelStyle.IndexOf("{N") + 2;
                int endindex = labelStyle.IndexOf("}");
                numberStyle = NumberStyle.Numeric;
                decimalPlaces = int.Parse(labelStyle.Substring(startindex, endindex - startindex));
                // The format codes combine "y" for the value, "x" for the axis label and "p" for
                // the percentage.
                format = "yx";
            } // e.g. #VAL{C1} => Currency
            else if (labelStyle.StartsWith("#VAL{C")) {
                // For "#VAL{C2}", "{C" is at 4, so startindex is 6 and the "}" is at 7; the result
                // is 2 decimal places, shown as currency.
                int startindex = labelStyle.IndexOf("{C") + 2;
                int endindex = labelStyle.IndexOf("}");
                numberStyle = NumberStyle.Currency;
                decimalPlaces = int.Parse(labelStyle.Substring(startindex, endindex - startindex));
                format = "y";
            } // e.g. #VAL{E2} => Scientific Notation
            else if (labelStyle.StartsWith("#VAL{E")) {
                // Scientific notation returns early, with format, numberStyle and decimalPlaces
                // all still null.
                return; // Current API does not support this format
            } // e.g. #VAL{N1} => Numeric
            else if (labelStyle.StartsWith("#VAL{N")) {
                int startindex = labelStyle.IndexOf("{N") + 2;
                int endindex = labelStyle.IndexOf("}");
                numberStyle = NumberStyle.Numeric;
                decimalPlaces = int.Parse(labelStyle.Substring(startindex, endindex - startindex));
                format = "y";
            } //e.g. #AXISLABEL
            else if (labelStyle.StartsWith("#AXISLABEL")) {
                format = "x";
            } // e.g. #PERCENT{P1}#AXISLABEL => Percent (0 or 1 dp) - hide axis labels
            else if ((contextedSeries == null || contextedSeries.Type.IsPie() || contextedSeries.Type.IsStack())
                     && labelStyle.StartsWith("#PERCENT{P") && labelStyle.EndsWith("#AXISLABEL")) {
                int startindex = labelStyle.IndexOf("{P") + 2;
                int endindex = labelStyle.IndexOf("}");

                numberStyle = NumberStyle.Percentage;
                decimalPlaces = int.Parse(labelStyle.Substring(startindex, endindex - startindex));
                format = "px";
            } //e.g. #PERCENT{P1}#AXISLABEL => Percent (0 or 1 dp)
            else if ((contextedSeries == null || contextedSeries.Type.IsPie() || contextedSeries.Type.IsStack())
                     && labelStyle.StartsWith("#PERCENT{P")) {
                int startindex = labelStyle.IndexOf("{P") + 2;
                int endindex = labelStyle.IndexOf("}");

                numberStyle = NumberStyle.Percentage;
                decimalPlaces = int.Parse(labelStyle.Substring(startindex, endindex - startindex));
                format = "p";
            } // e.g. #JUSTPERCENT{P0} Percent (0 DP)
            else if (labelStyle.StartsWith("#JUSTPERCENT{P")) {
                int startindex = labelStyle.IndexOf("{P") + 2;
                int endindex = labelStyle.IndexOf("}");
                numberStyle = NumberStyle.Percentage;
                decimalPlaces = int.Parse(labelStyle.Substring(startindex, endindex - startindex));
                format = "y";
            } else if (labelStyle.StartsWith("#PERCENT{P") && labelStyle.EndsWith("#AXISLABEL")) {
                int startindex = labelStyle.IndexOf("{P") + 2;
                int endindex = labelStyle.IndexOf("}");

                numberStyle = NumberStyle.Percentage;
                decimalPlaces = int.Parse(labelStyle.Substring(startindex, endindex - startindex));
                format = "px";
            } else if (labelStyle.StartsWith("#PERCENT{P")) {
                int startindex = labelStyle.IndexOf("{P") + 2;
                int endindex = labelStyle.IndexOf("}");

                numberStyle = NumberStyle.Percentage;
                decimalPlaces = int.Parse(labelStyle.Substring(startindex, endindex - startindex));
                format = "p";
                // e.g. P2 => Percentage decimal places 2
            } else if (labelStyle.StartsWith("P")) {
                int startindex = labelStyle.IndexOf("P") + 1;

                numberStyle = NumberStyle.Percentage;
                // For "P2", startindex is 1 and the result is 2. A lone "P" has no digits, so
                // decimalPlaces stays null.
                decimalPlaces = labelStyle.Length > startindex ? int.Parse(labelStyle.Substring(startindex, labelStyle.Length - startindex)) : decimalPlaces;
                format = "y";
            }
        }
    }
}
