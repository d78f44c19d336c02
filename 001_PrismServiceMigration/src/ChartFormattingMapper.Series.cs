/*
 * Converts one desktop chart series into a dynamic series object for the service chart, or returns
 * null so the caller can skip it. It first settles the series name and the matching measure items.
 * There are three ways to do that: a measure bound directly to the series, a colour-panel split
 * worked out from the linked grid's panels and the session cache, or a measures-only split.
 * seriesNameMap is shared across calls, and a name already in it makes the call return null, so
 * the first series with a given name wins. It then copies legend, axis, stacking, label, marker,
 * data-point and per-type styling settings. Along the way it may reset the border of the passed-in
 * series itself.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Dynamic;
using System.Linq;
using Dundas.Charting.WinControl;
using LanveRel.InformationSourceManager.DataFormatting;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using Prism.Libraries.QuestionComposition.Data;
using Prism.Runtime.Base;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using Prism.Service.Widgets;
using Prism.Service.Widgets.Data;
using System.Collections;

using WidgetDocument = LanveRel.InformationSharing.Documents.ChartDocument;

namespace Prism.Service.Migration
{
    public static partial class ChartFormattingMapper
    {
        /// <summary>
        /// A null return means no series object is emitted, which happens whenever no name, measure
        /// or member can be resolved, or when the name is a duplicate. seriesNameMap must be the
        /// same dictionary for every series of one chart so that duplicates are detected.
        /// </summary>
        static object ConvertChartSeries(WidgetDocument desktopDoc, WidgetDocumentX serviceChart, Series s, Dictionary<string, bool> seriesNameMap,
            SeriesChartType defaultSeriesType)
        {
            var measureItem = s.GetMeasure(desktopDoc);
            List<MeasureItem> chartQueryMeasures = null;

            // Every converted series starts with a disabled, non-floating legend block; the other
            // properties are added as dynamic members further down.
            dynamic seriesChart = newd.Activate().legend(new
            {
                enabled = false,
                floating = false
            });

            {
                var colorPanel = GetColorPanel(serviceChart);
                var xPanel = GetXPanel(serviceChart);
                var measuresPanel = GetMeasuresPanel(serviceChart);

                // chart type:
                if (s.Type != defaultSeriesType)
                    dobject.Set(seriesChart, "type", ConvertToHighchartsSeriesType(s.Type));

                if (measureItem != null)
                {
                    // single measure, no colors or x-axis split
                    seriesChart.name = measureItem.Caption;
                    var desktopMeasure = measureItem.Measure;
                    // Service measure items are matched to the desktop measure by comparing their
                    // Key with its UniqueID, and the resulting list is passed on to the data-label
                    // conversion.
                    chartQueryMeasures = serviceChart.Data.Panels.EnumerateAll()
                        .OfType<MeasureItem>().Where(m => m.Key == desktopMeasure.UniqueID).ToList();
                }
                else if (colorPanel != null && !colorPanel.IsEmpty)
                {
                    // static/dynamic color split
                    IMember desktopMeasure = null;
                    var dataSource = serviceChart.Data.Datasource.DataSource;

                    IEnumerable<IMember> desktopBackgroundMeasures = null;
                    // With an empty measures panel, the candidate measures come from the
                    // background panel's measure set, taken from its "Members Of The Same
                    // Dimension" parameter; if neither source yields anything, the series is
                    // dropped.
                    if (measuresPanel.IsEmpty)
                    {
                        var desktopMeasuresItem = GetBackgroundPanel(serviceChart)
                            .Items.OfType<SetItem>().Where(i => i.IsMeasures).FirstOrDefault();
                        if (desktopMeasuresItem != null)
                        {
                            desktopBackgroundMeasures = desktopMeasuresItem.Set.Members
                                .Parameters["Members Of The Same Dimension"].Value
                                .OfType<IMember>();
                        }
                    }
                    else
                    {
                        desktopBackgroundMeasures = measuresPanel.Select(mitem => (IMember)(object)mitem.Assignable);
                    }
                    if (desktopBackgroundMeasures == null)
                        return null;

                    string desktopMeasureName = null;

                    var desktopRows = desktopDoc.LinkedGridDocument.Data.Panels.Get<RowsPanel>();
                    var desktopRowsMeasuresItem = desktopRows.Items.OfType<SetItem>().FirstOrDefault(dpi => dpi.IsMeasures);
                    var desktopRow = desktopDoc.LinkedGridDocument.Data.Panels.OfType<SetsPanel>()
                        .Where(p => p.Items.OfType<SetItem>().FirstOrDefault(dpi => dpi.IsMeasures) != null).FirstOrDefault();
                    var desktopRowMeasuresItem = desktopRow != null
                        ? desktopRow.Items.OfType<SetItem>().FirstOrDefault(dpi => dpi.IsMeasures)
                        : null;

                    // The simplest layout is a Rows panel holding exactly one item, a measure set
                    // with at least one member: its first member is used and the series name is
                    // kept as the member name to look up.
                    if (desktopRowsMeasuresItem != null && desktopRows.Count == 1 &&
                        desktopRowsMeasuresItem.Set.Members.Members.Count > 0)
                    {
                        desktopMeasure = desktopRowsMeasuresItem.Set.Members.Members[0];
                        desktopMeasureName = s.Name;
                    }
                    else if (desktopRow != null)
                    {
                        // Background or filter panels, and panels with a single item, hold no
                        // per-series measure in the name, so the first background measure is
                        // taken.
                        if (desktopRow.ID == "BG" || desktopRow.ID == "filters")
                        {
                            desktopMeasureName = s.Name;
                            desktopMeasure = desktopBackgroundMeasures.FirstOrDefault();
                        }
                        else if (desktopRow.Count == 1)
                        {
                            desktopMeasureName = s.Name;
                            desktopMeasure = desktopBackgroundMeasures.FirstOrDefault();
                        }
                        else if (desktopRow[0] == desktopRowMeasuresItem)
                        {
                            desktopMeasureName = s.Name;
                            var ind = s.Name.IndexOf('\\');
                            if (ind > -1)
                            {
                                var measurename = s.Name.Substring(0, ind);
                                desktopMeasure = desktopBackgroundMeasures.FirstOrDefault(m => m.UniqueID.Equals(measurename));
                            }
                            else
                            {
                                desktopMeasure = desktopBackgroundMeasures.FirstOrDefault();
                            }
                        }
                        else if (desktopRow[desktopRow.Count - 1] == desktopRowMeasuresItem)
                        {
                            desktopMeasureName = s.Name;
                            var ind = s.Name.IndexOf('\\');
                            if (ind > -1)
                            {
                                var measurename = s.Name.Substring(s.Name.IndexOf('\\') + 1);
                                desktopMeasure = desktopBackgroundMeasures.FirstOrDefault(m => m.UniqueID.Equals(measurename));
                            }
                            else
                            {
                                desktopMeasure = desktopBackgroundMeasures.FirstOrDefault();
                            }
                        }
                    }

                    if (desktopMeasure == null)
                        return null;

                    // The member is first looked up by the whole series name. If that fails and
                    // the name contains a backslash, the part after it is tried, then the part
                    // before it. A result belonging to the measure dimension is rejected because a
                    // colour member is needed.
                    var member = dataSource.ParentConnection.Session.Cache.GetMember(dataSource, desktopMeasureName);
                    if (member == null)
                    {
                        var ind = desktopMeasureName.IndexOf("\\");
                        if (ind > -1)
                        {
                            member = dataSource.ParentConnection.Session.Cache.GetMember(dataSource, desktopMeasureName.Substring(ind + 1));
                            if (member == null || member.ParentDimension.DimensionType == DimensionTypes.Measure)
                                member = dataSource.ParentConnection.Session.Cache.GetMember(dataSource, desktopMeasureName.Substring(0, ind));
                            if (member == null || member.ParentDimension.DimensionType == DimensionTypes.Measure)
                            {
                                // As a last resort, the first non-measure set on the grid's
                                // Columns panel is used. Its unique name, the measure caption and
                                // backslashes are removed from the series name, and surrounding
                                // brackets are trimmed. A member is then created from the
                                // remaining text, unless that dimension is a date/time one.
                                var dim = desktopDoc.LinkedGridDocument.Data.Panels.Get<ColumnsPanel>().Items.OfType<SetItem>()
                                    .Where(x => x.Dimensionality.DimensionType != DimensionTypes.Measure).FirstOrDefault();
                                if (dim != null)
                                {
                                    var member_text = desktopMeasureName.RemoveAll(new[] { dim.Dimensionality.UniqueName, desktopMeasure.Caption, "\\" });
                                    var rng = member_text.Trim('[', ']');
                                    if (!dim.IsDateTime)
                                        member = TEXT2UAL.CreateMembers(dim.Dimensionality, new[] { rng }, null, null).FirstOrDefault();
                                }
                            }
                        }
                    }
                    if (member == null)
                        return null;

                    // The service chart must contain a set item on the member's own dimension; its
                    // formats decide the displayed name, and without it the series is dropped.
                    var serviceColorMeasure = serviceChart.Data.Panels.EnumerateAll()
                        .OfType<SetItem>().Where(dpi => dpi.Dimensionality == member.ParentDimension).FirstOrDefault();
                    if (serviceColorMeasure == null)
                        return null;

                    var name = member.Name;
                    MaskFormat mf = null;
                    // An empty member is shown as N\A, but a mask format on the colour set item,
                    // when present, replaces the name, including that placeholder.
                    if (member.IsEmpty())
                        name = "N\\A";
                    if (serviceColorMeasure.HasFormats)
                    {
                        var maskFormat = serviceColorMeasure.Formats.OfType<MaskFormat>().FirstOrDefault();
                        mf = maskFormat;
                        if (maskFormat != null)
                        {
                            if (maskFormat.Mask != null)
                            {
                                string maskname = maskFormat.Mask.ApplyOn(member);
                                name = maskname;
                            }
                        }
                    }

                    // Without an x-axis split the member name is the whole title; with one, the
                    // title is built from both the member name and the measure caption.
                    if (xPanel == null || xPanel.IsEmpty)
                    {
                        seriesChart.name = name;
                    }
                    else
                    {
                        seriesChart.name = ChartQueryBuilder.GetDynamicSeriesTitle(name, desktopMeasure.Caption);
                    }

                    chartQueryMeasures = serviceChart.Data.Panels.EnumerateAll()
                        .OfType<MeasureItem>().Where(m => m.Key == desktopMeasure.UniqueID).ToList();
                }
                else if (xPanel != null && xPanel.IsEmpty && measuresPanel != null && !measuresPanel.IsEmpty)
                {
                    // dynamic x-axis split
                    seriesChart.name = "measures";
                    chartQueryMeasures = measuresPanel.Items.OfType<MeasureItem>().ToList();
                }
                else if (xPanel == null || xPanel.Count <= 1)
                {
                    // the following transforms work only when the X panel is not only one element
                    // so we just return here
                    return null;
                }

                // A series that reaches this point with no name, for example with more than one x
                // item and no measure or colour split, is dropped.
                if (string.IsNullOrEmpty(dobject.GetString(seriesChart, "name")))
                {
                    // if we don't have a series name, it's useless
                    return null;
                }

                var serviceMeasure = (string)seriesChart.name;
                // The name is recorded only after all checks pass, so a series that was dropped
                // earlier does not block a later one with the same name.
                if (seriesNameMap.ContainsKey(serviceMeasure))
                {
                    return null;
                }

                seriesNameMap.Add(serviceMeasure, true);
            }

            // showInLegend is written only when the series is hidden from the legend or is a pie,
            // leaving the default in place for other visible series.
            if (!s.ShowInLegend || s.Type.IsPie())
                seriesChart.showInLegend = s.ShowInLegend;

            // Secondary-axis series point at y axis index 1, the second axis of the converted
            // chart.
            if (s.YAxisType == AxisType.Secondary)
                seriesChart.yAxis = 1;

            // Each helper returns null when it has nothing to add, and in that case the property
            // is left unset.
            var stack = ConvertChartSeriesStacking(s.Type);
            if (stack != null)
                seriesChart.stacking = stack;

            var dataLabels = ConvertChartSeriesDataLabel(s, chartQueryMeasures);
            if (dataLabels != null)
                seriesChart.dataLabels = dataLabels;

            var marker = ConvertChartSeriesMarker(s);
            if (marker != null)
                seriesChart.marker = marker;

            var dataPointFormatting = ConvertChartDataPointFormatting(desktopDoc, serviceChart, s);
            if (dataPointFormatting != null)
                seriesChart.dataPointFormatting = dataPointFormatting;

            #region series styling

            if (s.BorderStyle != ChartDashStyle.Solid)
                seriesChart.dashStyle = ConvertLineStyle(s.BorderStyle);

            // For non-line types whose border style is NotSet, the border width and colour of the
            // passed-in series are cleared. The switch below reads them, so the bar branch and the
            // pie/radar branch then see a zero, transparent border.
            if (s.BorderStyle == ChartDashStyle.NotSet && s.Type != SeriesChartType.Spline && s.Type != SeriesChartType.SplineRange &&
                s.Type != SeriesChartType.RadarLine && s.Type != SeriesChartType.Line)
            {
                s.BorderWidth = 0;
                s.BorderColor = Color.Transparent;
            }

            switch (s.Type)
            {
                // Step lines use the line settings plus step, so the line is drawn as horizontal
                // and vertical segments.
                case SeriesChartType.StepLine:
                    seriesChart.lineWidth = s.BorderWidth;
                    seriesChart.color = s.Color.ToWebColorRGBA();
                    seriesChart.step = true;
                    break;

                case SeriesChartType.Line:
                case SeriesChartType.Spline:
                case SeriesChartType.RadarLine:
                case SeriesChartType.SplineRange:
                    seriesChart.lineWidth = s.BorderWidth;
                    seriesChart.color = s.Color.ToWebColorRGBA();
                    break;

                case SeriesChartType.Area:
                case SeriesChartType.StackedArea:
                    // Area series get an explicit null line width; only their fill colour is
                    // carried over.
                    seriesChart.lineWidth = null;
                    seriesChart.color = s.Color.ToWebColorRGBA();
                    break;

                case SeriesChartType.Radar:
                case SeriesChartType.Pie:
                    {
                        // Borders default to zero width and transparent. With points, a border is
                        // kept only if the first point's border is visible. Without points, it is
                        // kept only if the series border is visible, and only then is the series
                        // fill colour written.
                        var borderWidth = 0;
                        var borderColor = Color.Transparent;
                        if (s.Points.Count > 0)
                        {
                            if (s.Points[0].BorderColor.A > 0)
                            {
                                borderColor = s.BorderColor;
                                borderWidth = s.BorderWidth;
                            }
                        }
                        else
                        {
                            if (s.BorderColor.A > 0)
                            {
                                borderColor = s.BorderColor;
                                borderWidth = s.BorderWidth;
                            }
                            seriesChart.color = s.Color.ToWebColorRGBA();
                        }

                        seriesChart.borderWidth = borderWidth;
                        // The colour written is the first point's border colour with the chosen
                        // alpha, or the series border colour when there are no points.
                        if (borderColor.A > 0 && borderWidth > 0)
                            seriesChart.borderColor = (s.Points.Count > 0 ? s.Points[0].BorderColor : s.BorderColor).ToWebColorRGBA(borderColor.A);
                        else
                            seriesChart.borderColor = "transparent";

                        // Pies get a 45% inner size, so they render as a ring.
                        if (s.Type == SeriesChartType.Pie)
                            seriesChart.innerSize = "45%";

                        break;
                    }

                case SeriesChartType.StackedBar:
                case SeriesChartType.StackedBar100:
                case SeriesChartType.StackedColumn:
                case SeriesChartType.StackedColumn100:
                    // A gradient fill is replaced by the average of its start and end colours,
                    // keeping the series alpha; for example, pure red and pure blue average to a
                    // purple.
                    if (s.BackGradientType != GradientType.None)
                        seriesChart.color = CColors.Avg(s.Color, s.BackGradientEndColor).ToWebColorRGBA(s.Color.A);
                    else
                        seriesChart.color = s.Color.ToWebColorRGBA();

                    // Stacked types write their border as lineColor and lineWidth, with the colour
                    // taking the series' fill alpha.
                    seriesChart.lineColor = s.BorderColor.ToWebColorRGBA(s.Color.A);
                    seriesChart.lineWidth = s.BorderWidth;
                    break;

                case SeriesChartType.Bar:
                case SeriesChartType.Column:
                case SeriesChartType.Funnel:
                case SeriesChartType.Doughnut:
                case SeriesChartType.Pyramid:
                case SeriesChartType.Range:
                    if (s.BackGradientType != GradientType.None)
                        seriesChart.color = CColors.Avg(s.Color, s.BackGradientEndColor).ToWebColorRGBA(s.Color.A);
                    else
                        seriesChart.color = s.Color.ToWebColorRGBA();

                    // A fully transparent border of width 1 is turned into a white border; any
                    // other border colour is written with the series fill alpha.
                    if (s.BorderColor.A == 0 && s.BorderWidth == 1)
                        seriesChart.borderColor = Color.White;
                    else
                        seriesChart.borderColor = s.BorderColor.ToWebColorRGBA(s.Color.A);

                    // The PixelPointWidth custom attribute is parsed with the invariant culture
                    // and truncated to an int, so "12.7" gives a point width of 12; a missing or
                    // unparsable value leaves pointWidth unset.
                    var pixelWidth = s.GetAttribute("PixelPointWidth");
                    var pixelPointWidth = 0d;
                    if (!string.IsNullOrEmpty(pixelWidth) && double.TryParse(pixelWidth,
                        System.Globalization.NumberStyles.Any, System.Culture.Invariant, out pixelPointWidth))
                    {
                        seriesChart.pointWidth = (int)pixelPointWidth;
                    }

                    // A NotSet border style always gives a zero bar border width, whatever
                    // BorderWidth holds.
                    var barBorderWidth = s.BorderWidth;
                    if (s.BorderStyle == ChartDashStyle.NotSet)
                        barBorderWidth = 0;

                    seriesChart.borderWidth = barBorderWidth;

                    // Group and point padding and border radius are fixed values for every
                    // bar-like series, not taken from the desktop series.
                    seriesChart.groupPadding = (0.06f);
                    seriesChart.pointPadding = (0.02);

                    seriesChart.borderRadius = (0);

                    break;
            }

            #endregion

            // Types with no case in the switch keep only the settings made above it.
            return seriesChart;
        }
    }
}
