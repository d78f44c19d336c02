/*
 * Builds per-point color formatting for a service chart from a desktop pie series, and provides
 * extension methods that pick a chart's data panels by document type. The formatting method first
 * finds a mask format and size items in the service chart's panels. It then names each desktop
 * point through GetPiePointName and maps each name to a color entry. The panel helpers look up
 * panel keys whose spelling and case differ between pie, basic, scatter and other chart documents,
 * and they return null when a key is absent.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Dynamic;
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Dundas.Charting.WinControl;
using Prism.Service.Migration;
using LanveRel.GridServices;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.InformationSharing;
using LanveRel.InformationSharing.CanvasViews;
using LanveRel.IntelliAppServices;
using LanveRel.InformationSourceManager.DataFormatting;
using MaskFormat = LanveRel.InformationSourceManager.DataFormatting.MaskFormat;



namespace Prism.Service.Migration
{
    // the desktop chart (Prism.Service.ChartDocument of the enclosing namespace is the service one)
    using ChartDocument = LanveRel.InformationSharing.Documents.ChartDocument;

    public static partial class ChartFormattingMapper
    {
        /// <summary>
        /// Returns null for non-pie or empty series; otherwise returns an object indexed by pie
        /// point name, each entry holding that point's color.
        /// </summary>
        private static dynamic ConvertChartDataPointFormatting(
            ChartDocument desktopDoc,
            WidgetDocumentX serviceChart,
            Series s)
        {
            if (!s.Type.IsPie() || s.Points.Count == 0)
            {
                return null;
            }

            GridDocument desktopGrid = desktopDoc.LinkedGridDocument;
            var measure = desktopDoc.DataSourceDocument.DataSource.MeasureDimensions[0];

            dynamic dataPointFormatting = ((dynamic)newd.Activate()).dataPointFormatting();

            // The mask format comes from the first leaf of the first item in the X panel, which
            // for a pie is its "color" panel; if the panel, item or formats are missing, it stays
            // null.
            MaskFormat maskFormat = null;
            DataPanel measuresPanel = serviceChart.GetXPanel();
            DataPanelItem panelItem = null;
            if (measuresPanel != null)
            {
                panelItem = measuresPanel.Items.FirstOrDefault();
                if (panelItem != null)
                {
                    panelItem = panelItem.GetFirstLeaf();
                    if (panelItem.HasFormats)
                    {
                        maskFormat = panelItem.Formats.OfType<MaskFormat>().FirstOrDefault();
                    }
                }
            }

            // Passed by ref to every GetPiePointName call, so the numbering carries on from the
            // series points into the bucket points instead of restarting.
            int pointIndex = 0;
            DataPanel sizePanel = serviceChart.GetMeasuresPanel();
            // Starts as an empty array rather than null, so GetPiePointName always receives an
            // array even when no size panel exists.
            MeasureItem[] sizeItems = new MeasureItem[] { };
            if (sizePanel != null)
            {
                sizeItems = sizePanel.Items.OfType<MeasureItem>().ToArray();
            }

            // The list keeps the order in which names are found and is what gets written out; the
            // dictionary only answers whether a name is already present.
            List<Tuple<string, DataPoint>> pointHashCodes = new List<Tuple<string, DataPoint>>();
            Dictionary<string, Tuple<string, DataPoint>> pointHashCodeMap = new Dictionary<string, Tuple<string, DataPoint>>();

            foreach (DataPoint dp in s.Points.OfType<DataPoint>())
            {
                string pieName = GetPiePointName(desktopDoc, desktopGrid, serviceChart, s, dp, sizeItems, panelItem, maskFormat, ref pointIndex);

                // Points whose name comes back null are skipped. Within this loop a repeated name
                // is added to the list again, and the later point's color wins when written. Two
                // points named A, first red then blue, give A blue.
                if (pieName != null)
                {
                    var pieItem = new Tuple<string, DataPoint>(pieName, dp);
                    pointHashCodes.Add(pieItem);
                    pointHashCodeMap[pieName] = pieItem;
                }

            }

            Series bucketSeries;
            // A cloned series with the same name supplies bucket points; only names not already
            // taken by the series' own points are added, so existing colors are kept.
            if (s.Type.IsPie() && desktopDoc.ClonedSeries != null)
            {
                if ((bucketSeries = desktopDoc.ClonedSeries[s.Name] as Series) != null)
                {
                    // Add pies for all buckets.

                    foreach (DataPoint dp in bucketSeries.Points.OfType<DataPoint>())
                    {
                        string pieName = GetPiePointName(desktopDoc, desktopGrid, serviceChart, s, dp, sizeItems, panelItem, maskFormat, ref pointIndex);

                        if (pieName != null && !pointHashCodeMap.ContainsKey(pieName))
                        {
                            var pieItem = new Tuple<string, DataPoint>(pieName, dp);
                            pointHashCodes.Add(pieItem);
                            pointHashCodeMap[pieName] = pieItem;
                        }

                    }
                }
            }

            foreach (var pieItem in pointHashCodes)
            {
                // Each color is written in web RGBA form under its pie name.
                dataPointFormatting[pieItem.Item1] = ((dynamic)newd.Activate()).dpoint(new { color = pieItem.Item2.Color.ToWebColorRGBA() });
            }

            return dataPointFormatting;

        }

        /// <summary>
        /// Pie and basic charts have no Y panel; scatter charts use lowercase "y" and all other
        /// types use "Y".
        /// </summary>
        internal static DataPanel GetYPanel(this WidgetDocumentX chart)
        {
            if (chart is PieChartDocument || chart is BasicChartDocument)
            {
                return null;
            }
            else
            {
                if (chart is ScatterChartDocument)
                {
                    return chart.Data.Panels.TryGetValue("y");
                }
                else
                {
                    return chart.Data.Panels.TryGetValue("Y");
                }
            }
        }

        /// <summary>
        /// For pies the color panel plays the X role; basic and scatter use lowercase "x", others
        /// uppercase "X".
        /// </summary>
        internal static DataPanel GetXPanel(this WidgetDocumentX chart)
        {
            if (chart is PieChartDocument)
            {
                return chart.Data.Panels.TryGetValue("color");
            }
            else
            {
                if (chart is BasicChartDocument || chart is ScatterChartDocument)
                {
                    return chart.Data.Panels.TryGetValue("x");
                }
                else
                {
                    return chart.Data.Panels.TryGetValue("X");
                }
            }
        }

        /// <summary>
        /// Pies return null here because their "color" panel is already returned as the X panel.
        /// </summary>
        internal static DataPanel GetColorPanel(this WidgetDocumentX chart)
        {
            if (chart is PieChartDocument)
            {
                return null;
            }
            else if (chart is BasicChartDocument)
            {
                return chart.Data.Panels.TryGetValue("color");
            }
            else if (chart is ScatterChartDocument)
            {
                return chart.Data.Panels.TryGetValue("color");
            }
            else
            {
                return chart.Data.Panels.TryGetValue("dser");
            }
        }

        /// <summary>
        /// Prefers the "filters" panel and falls back to "BG" only when "filters" is missing.
        /// </summary>
        internal static DataPanel GetBackgroundPanel(this WidgetDocumentX chart)
        {
            DataPanel bgPanel = chart.Data.Panels.TryGetValue("filters");
            if (bgPanel == null)
            {
                bgPanel = chart.Data.Panels.TryGetValue("BG");
            }
            return bgPanel;
        }

        /// <summary>
        /// Pie and scatter read measures from "size", basic from "measures", and any other type
        /// from "MEASURES".
        /// </summary>
        internal static DataPanel GetMeasuresPanel(this WidgetDocumentX chart)
        {
            if (chart is PieChartDocument)
            {
                return chart.Data.Panels.TryGetValue("size");
            }
            else if (chart is BasicChartDocument)
            {
                return chart.Data.Panels.TryGetValue("measures");
            }
            else if (chart is ScatterChartDocument)
            {
                return chart.Data.Panels.TryGetValue("size");
            }

            return chart.Data.Panels.TryGetValue("MEASURES");
        }


    }
}
