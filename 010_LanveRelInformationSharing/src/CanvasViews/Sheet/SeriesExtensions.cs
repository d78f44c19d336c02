/*
 * Extension methods that map a chart series back to the grid report and classify series chart
 * types. GetRange resolves a series name to a member range in the report matrix and, where it can,
 * the row and column of its cell. GetMeasure finds the measure item keyed by the series name. The
 * remaining predicates sort chart types into scatter, stacked, pie, column/bar and area families.
 */
using System;
using System.Linq;
using Dundas.Charting.WinControl;
using LanveRel.InformationSharing.Widgets.Settings;
using LanveRel.GridServices;
using LanveRel.IntelliAppServices.Data;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.InformationSharing.Documents;
using LanveRel.GridServices.Matrix;
using LanveRel.Visualization.SIGrid;
using PositionGrid = LanveRel.Visualization.SIGrid.Position;
using Prism.Libraries.QuestionComposition.Data.Calculations;
using Prism.Libraries.QuestionComposition.Data.Parameterization;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    public static class SeriesExtensions
    {
        /// <summary>
        /// Looks for a range in the report matrix with a key equal to the series name
        /// or if not found tries to find a range with a key equal to the name of one
        /// of the dimension members in the series name (assuming the export puts the
        /// dimension members in different columns seperated by '\' .
        /// </summary>
        public static MemberRange GetRange(this Series s, ChartView view, out Position position)
        {
            LanveRel.InformationSharing.Documents.GridDocument griddoc = view.oChartDoc.LinkedGridDocument;

            // The number of items in the columns panel decides how the series name is read.
            int columns = griddoc.GetWidgetData().Panels.Get<ColumnsPanel>().Count;
            position = Position.Empty;
            MemberRange result = null;
            if (columns == 1)
            {
                // With one column item the series name is the range key itself; the position takes
                // the first cell's Y as the row and X as the column.
                result = griddoc.Report.Matrix.GetRanges().OfType<MemberRange>().FirstOrDefault(r => r.Key.Equals(s.Name));

                if (result != null && result.Cells.FirstCell != null)
                {
                    position = new Position(result.Cells.FirstCell.GetRectangle().Y, result.Cells.FirstCell.GetRectangle().X);
                }
            }
            else
            {
                // With several column items the name is expected to hold one part per item
                // separated by backslashes, such as "Sales\North" for two items; any other part
                // count leaves the result null and the position empty.
                var names = s.Name.Split('\\');
                if (names.Length == columns)
                { 
                    // Distinct keeps ToDictionary from throwing when two parts repeat the same
                    // name.
                    var rangesMap = names.Distinct().ToDictionary(x => x);
                    var validRanges = griddoc.Report.Matrix.GetRanges().OfType<MemberRange>().Where(r => rangesMap.ContainsKey(r.Key)).Distinct().ToArray();

                    // The measure range among the matches becomes the result; without one, no
                    // position is computed.
                    result = validRanges.FirstOrDefault(r => r.IsMeasure);

                    if (result != null && result.Cells.FirstCell != null)
                    {
                        validRanges = validRanges.Where(r => r != result).ToArray();
                        // A position is set only when exactly one other range is left. It takes
                        // its row from the measure cell and its column from that range, so a
                        // measure at Y=3 and another range at X=5 give Position(3, 5).
                        if (validRanges.Length == 1 && validRanges[0].Cells.FirstCell != null)
                        {
                            var rect = validRanges[0].Cells.FirstCell.GetRectangle();
                            var col = rect.X;
                            var row = result.Cells.FirstCell.GetRectangle().Y;

                            position = new Position(row, col);

                        }
                    }
                }
            }

            // The range can be returned while the position is still empty.
            return result;
        }

        public static MeasureItem GetMeasure(this Series s, ChartDocument doc)
        {
            MeasuresPanel measures = doc.LinkedGridDocument.Data.Panels.Get<MeasuresPanel>();
            // The measure key must equal the series name exactly; null when none does.
            MeasureItem measure = measures.Items.OfType<MeasureItem>().FirstOrDefault(item => item.Key == s.Name);
            return measure;
        }

        public static bool IsScatter(this SeriesChartType type)
        {
            return type == SeriesChartType.Bubble || type == SeriesChartType.Point;
        }

        /// <summary>
        /// True for both plain and 100% stacked area, column and bar types.
        /// </summary>
        public static bool IsStack(this SeriesChartType type)
        {
            switch (type)
            {
                case SeriesChartType.StackedArea100:
                case SeriesChartType.StackedArea:

                case SeriesChartType.StackedColumn:
                case SeriesChartType.StackedColumn100:
                case SeriesChartType.StackedBar:
                case SeriesChartType.StackedBar100:
                    return true;
            }
            return false;
        }

        /// <summary>
        /// Only the 100% stacked variants, which scale each stack to the full axis.
        /// </summary>
        public static bool IsPercentStacking(this SeriesChartType type)
        {
            switch (type)
            {
                case SeriesChartType.StackedArea100:
                case SeriesChartType.StackedColumn100:
                case SeriesChartType.StackedBar100:
                    return true;
            }
            return false;
        }

        public static bool IsPie(this SeriesChartType type)
        {
            return type == SeriesChartType.Pie || type == SeriesChartType.Doughnut;
        }

        /// <summary>
        /// Stacked and 100% stacked column and bar types count as well.
        /// </summary>
        public static bool IsColumnOrBar(this SeriesChartType type)
        {
            return
                type == SeriesChartType.Bar
                    || type == SeriesChartType.StackedBar
                    || type == SeriesChartType.StackedBar100
                    || type == SeriesChartType.Column
                    || type == SeriesChartType.StackedColumn
                    || type == SeriesChartType.StackedColumn100;
        }

        public static bool IsArea(this SeriesChartType type)
        {
            return type == SeriesChartType.Area
                    || type == SeriesChartType.SplineArea
                    || type == SeriesChartType.StackedArea
                    || type == SeriesChartType.StackedArea100;
        }

        /// <summary>
        /// Stacked types that are not 100% scaled; together with IsPercentStacking this covers
        /// every type IsStack accepts.
        /// </summary>
        public static bool IsNormalStacking(this SeriesChartType type)
        {
            switch (type)
            {
                case SeriesChartType.StackedColumn:
                case SeriesChartType.StackedBar:
                case SeriesChartType.StackedArea:
                    return true;
            }
            return false;
        }
    }
}
