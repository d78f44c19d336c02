/*
 * Turns a chart series' data-label settings into a dynamic label description, and works out the
 * display name of a pie chart point. ConvertChartSeriesDataLabel returns null when a non-pie
 * series shows no labels, and an object with dataLabels false when no pie point shows a label.
 * Otherwise it returns an ExpandoObject filled with style, color, formatter and placement offsets.
 * GetPiePointName resolves a point's member through the x set and formats it with the mask when
 * there is one. If that gives no name, it uses the next measure caption through the caller's ref
 * counter.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Drawing;
using System.Dynamic;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.InformationSourceManager.DataFormatting;
using Dundas.Charting.WinControl;
using Prism.Libraries.QuestionComposition.Data;
using SysCS = System.Collections.Generic;
using LanveRel.GridServices;
using LanveRel.Visualization;

namespace Prism.Service.Migration
{
    /// <summary>
    /// Static class to converts chart and chart series formatting properties.
    /// </summary>
    public static partial class ChartFormattingMapper
    {
        /// <summary>
        /// Pie series take their own path throughout: they always get a formatter, read font and
        /// placement from their first point, and skip the LabelStyle alignment mapping.
        /// </summary>
        private static object ConvertChartSeriesDataLabel(
            Series s, List<MeasureItem> serviceMeasures)
        {
            // A non-pie series needs either value labels or a label text to produce anything,
            // while pie series always go on.
            if (!s.Type.IsPie() && !s.ShowLabelAsValue && string.IsNullOrEmpty(s.Label))
                return null;

            if (s.Type.IsPie())
            {
                // All is true over an empty point collection, so a pie series with no points also
                // returns dataLabels false here.
                if (s.Points.OfType<DataPoint>().All(
                    p => p.GetAttribute("PieLabelStyle") == "Disabled"))
                {
                    return new { dataLabels = false };
                }
            }

            dynamic dataLabel = ConvertDataLabelFormat(s, serviceMeasures);
            if (dataLabel == null)
            {
                // When no format can be derived, pies fall back to a plain format object, while
                // other series drop their labels entirely.
                if (s.Type.IsPie())
                {
                    dataLabel = new { format = "x" };
                }
                else
                {
                    return null;
                }
            }

            Color fontColor = s.FontColor;
            Font font = s.Font;
            // Pie labels take their font and color from the first point rather than from the
            // series.
            if (s.Type.IsPie() && s.Points.Count > 0)
            {
                font = s.Points[0].Font;
                fontColor = s.Points[0].FontColor;
            }

            dynamic labelStyle = new ExpandoObject();
            labelStyle.dataLabels = true;
            labelStyle.style = ConvertLabel(font, fontColor);
            labelStyle.color = fontColor;
            labelStyle.formatter = dataLabel;

            // Rotation is set only for a nonzero angle, so an unrotated label leaves the property
            // absent.
            if (s.FontAngle != 0)
            {
                labelStyle.rotation = s.FontAngle;
            }

            if (s.Type.IsPie())
            {
                string labelStyleValue = null;
                // The assignment inside the condition reads the first point's PieLabelStyle, and a
                // missing attribute makes the style default to Inside. Only Inside changes the
                // result, pulling the label inward through a negative distance of 38; any other
                // value keeps the default distance.
                if (s.Points.Count == 0 || (
                    labelStyleValue = s.Points[0].GetAttribute(
                        "PieLabelStyle")) == null)
                {
                    labelStyleValue = "Inside";
                }
                switch (labelStyleValue)
                {
                    case "Inside":
                        labelStyle.distance = -38;
                        break;
                }
                return labelStyle;
            }
            // LabelStyle maps to an alignment and a vertical offset: top, center and side
            // positions move the label up by 10 and bottom positions move it down by 10. An
            // unknown or empty value leaves both unset.
            string chartLabelStyle = s.GetAttribute("LabelStyle");
            if (!string.IsNullOrEmpty(chartLabelStyle))
            {
                switch (chartLabelStyle)
                {
                    case "Left":
                    case "TopLeft":
                        labelStyle.align = "left";
                        labelStyle.y = -10;
                        break;

                    case "Right":
                    case "TopRight":
                        labelStyle.align = "right";
                        labelStyle.y = -10;
                        break;

                    case "Center":
                    case "Top":
                        labelStyle.y = -10;
                        break;

                    case "BottomLeft":
                        labelStyle.align = "left";
                        labelStyle.y = 10;
                        break;

                    case "BottomRight":
                        labelStyle.align = "right";
                        labelStyle.y = 10;
                        break;

                    case "Bottom":
                        labelStyle.y = 10;
                        break;
                }
            }
            return labelStyle;
        }

        /// <summary>
        /// Calculates the point name to be set in <see cref="Series.Points"/> collection
        /// for pie charts.
        /// </summary>
        /// <param name="desktopDoc">The desktopDoc element to be checked.</param>
        /// <param name="gridDocument">The source GridDocument object.</param>
        /// <param name="serviceChart">The source PropertyXService object to read properties from.
        /// </param>
        /// <param name="s">The chart series to be checked.</param>
        /// <param name="source">The <see cref="DataPoint"/> to be checked.</param>
        /// <param name="measures">Checking measures.</param>
        /// <param name="xset">The xset of the chart to calculate the point name from.</param>
        /// <param name="mask">Mask format for chart point name</param>
        /// <param name="measureIndex">Index of measure.</param>
        /// <returns>Calculated point name.</returns>
        private static string GetPiePointName(
            LanveRel.InformationSharing.Documents.ChartDocument desktopDoc,
            LanveRel.InformationSharing.Documents.GridDocument gridDocument,
            WidgetDocumentX serviceChart,
            Series s,
            DataPoint source,
            MeasureItem[] measures,
            DataPanelItem xset,
            MaskFormat mask,
            ref int measureIndex)
        {
            // Stays null when the x set yields no member and no measure caption can be used.
            string name = null;

            if (xset != null)
            {
                System.IFormatProvider culture = null;
                string maskText = null;
                // Culture and mask string are passed to GetMember only when the mask carries a
                // Mask; otherwise both stay null.
                if(mask != null && mask.Mask != null)
                {
                    culture = mask.Mask.Culture;
                    maskText = mask.Mask.MaskString;
                }

                IMember orderMember = source.GetMember(true, gridDocument, xset.Dimensionality, 
                    culture, maskText);
                if (orderMember != null)
                {
                    if(mask != null && mask.Mask != null)
                    {
                        name = mask.Mask.ApplyOn(orderMember);
                    }
                    else
                    {
                        name = orderMember.Caption;
                    }
                }
            }

            // The measure fallback applies only with more than one measure, and the index advances
            // after each use. For example, with three measures and measureIndex 0, three nameless
            // points get captions 0, 1 and 2 in turn, and a fourth gets null.
            if (name == null && 
                measures.Length > 1 && 
                measureIndex < measures.Length)
            {
                name = measures[measureIndex++].Caption;
            }

            return name;
        }
    }
}
