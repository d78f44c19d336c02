/*
 * Turns the value matrix of a linked grid report into Dundas chart series and points.
 * PopulateFromMatrix is the entry point. It checks the data size, copies the current series
 * styling into the chart document's cloned-series maps, and clears the series. It may ask the user
 * to switch to fast 2D lines, then hands off to one of three builders: measures only, columns as
 * series, or rows as series (flipped). Each builder calls CreateChartData first so a "Default"
 * chart area exists, creates series from header tuples, and adds one point per value cell through
 * CreateDatePoint. The static clone helpers copy styling between series and points, matching
 * points by axis label.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using System.Globalization;

using LanveRel.GridServices;
using LanveRel.GridServices.Appearance;
using LanveRel.IntelliAppServices;
using LanveRel.IntelliAppServices.Data.Panels;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.Widgets.Settings;
using LanveRel.InformationSharing.Dialogs.Chart;
using Prism.Libraries.QuestionComposition.Data;

using Prism.Runtime.Base;
using Prism.Runtime.Common.Resources;

using Dundas.Charting.WinControl;
using Axis = Dundas.Charting.WinControl.Axis;

using SpreadsheetGear;
using LanveRel.InformationSharing.CanvasViews;

namespace LanveRel.InformationSharing.CanvasViews.Sheet.Chart
{
    /// <summary>
    /// Grid data adapter that feeds a chart rather than a grid. The grid side pushes columns
    /// through OnNewColumn and records through OnNewRecord, and PopulateFromMatrix rebuilds the
    /// whole chart from the report matrix.
    /// </summary>
    public class ChartDataAdapter : IGridDataAdapter
    {
        #region Constants

        private const int MaxXAxisMembers = 5000;
        private const string ROW_COL_SPERATOR = ",";

        #endregion Constants

        #region Declarations

        /// <summary>
        /// Column tuples in the order OnNewColumn received them. On the first record,
        /// CreateRowsChartData and CreateColumnsChartData size oArray from this list. Items are
        /// only ever added to it.
        /// </summary>
        private ArrayList oColumnTuples;
        /// <summary>
        /// The chart's own Series collection, captured in the constructor, so adding or removing
        /// here changes the chart directly.
        /// </summary>
        internal Dundas.Charting.WinControl.SeriesCollection oSeriesCollection;

        /// <summary>
        /// Set to true once the first record has built oArray and the per-column setup. Only the
        /// constructor sets it back to false.
        /// </summary>
        private bool oIsAfterFirstRow;
        /// <summary>
        /// Picks the flipped builder in PopulateFromMatrix when true. It is read only there.
        /// </summary>
        private bool oSwapRowsAndColumns;
        /// <summary>
        /// Starts true and changes only through the IsEmpty setter.
        /// </summary>
        private bool oIsEmpty;
        /// <summary>
        /// While true, PopulateFromMatrix returns at once and leaves the chart untouched.
        /// </summary>
        internal bool oOnLoad;

        /// <summary>
        /// Several paths cast this chart to ChartView: the large-data switch, the measures-only
        /// builder and the appearance cloning.
        /// </summary>
        private Dundas.Charting.WinControl.Chart oChart;

        /// <summary>
        /// Custom labels already created, keyed by the cell rectangle's ToString, so a header cell
        /// spanning several positions yields one label only. CreateChartData replaces the table.
        /// </summary>
        private Hashtable oAllCustomLabels;

        private Prism.Runtime.AES.Host.Environment oEnv;
        private ChartDocument oCdoc;

        /// <summary>
        /// Running position fed to CreateGroupFromTuple. It is reset to 0 whenever labels are
        /// rebuilt and increases by one per tuple processed.
        /// </summary>
        private int oTupleIndex;

        /// <summary>
        /// One axis text per column tuple: the tuple Value in rows mode and the tuple Key in
        /// columns mode. It is built once on the first record.
        /// </summary>
        private string[] oArray;
        /// <summary>
        /// Becomes true only when the user accepts the fast-line prompt. The prompt is shown only
        /// while this is false, so once set it stays set for this adapter, and every later build
        /// forces FastLine series and the lighter axis settings.
        /// </summary>
        private bool oLargeAmountOfDataState;
        /// <summary>
        /// Lower-cased names of series created by CreateChartFromMatrix, used for a
        /// case-insensitive duplicate check. CloneBeforeClearing empties it before each rebuild.
        /// </summary>
        private List<String> oSeriesNames;
        /// <summary>
        /// Marker searched for in lower-cased series names. For chart types that need two Y values,
        /// a series whose name contains it supplies the second value of another series and is then
        /// removed.
        /// </summary>
        private string oSecondaryValName = "@size";  

        #endregion Declarations

        #region Constructors

        /// <summary>
        /// Only stores references and empty state; no series or points are built until
        /// PopulateFromMatrix or OnNewRecord runs.
        /// </summary>
        public ChartDataAdapter(Dundas.Charting.WinControl.Chart chart, Prism.Runtime.AES.Host.Environment env, ChartDocument doc)
        {
            this.oChart = chart;
            this.oCdoc = doc;
            this.oEnv = env;

            // Kept as a field so every builder works directly on the chart's live collection.
            oSeriesCollection = chart.Series;
            oSeriesNames = new List<string>();
            oColumnTuples = new ArrayList();
            oIsAfterFirstRow = false;
            oSwapRowsAndColumns = false;

            oIsEmpty = true;

            oAllCustomLabels = new Hashtable();
        }

        /// <summary>
        /// Linear, case-insensitive name scan over the current series, so "Sales" matches "sales".
        /// The flipped builder uses it to avoid adding a series twice.
        /// </summary>
        private bool ContainsSeries(string name)
        {
            foreach (Series series in oSeriesCollection)
            {
                if (series.Name.ToLower().Equals(name.ToLower()))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Rows-as-series builder. Each row of the row-header panel becomes a series, and each
        /// column of the column-header panel becomes an X position with one point per series.
        /// </summary>
        private void CreateChartFromMatrixFlipped()
        {
            var matrix = oCdoc.LinkedGridDocument.Report.Matrix;
            var rowRange = matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
            var colRange = matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);

            var rectRow = rowRange.GetRectangle();
            var rectCol = colRange.GetRectangle();

            // Must run before any access to ChartAreas["Default"], because it creates that area
            // when the chart has none.
            CreateChartData();

            // Walks row indexes from one past the panel's top Y up to the panel height, inclusive.
            // For example, with Y = 0 and Height = 4 it visits rows 1 to 4.
            for (int i = rectRow.Location.Y + 1; i <= rectRow.Height; i++)
            {
                var tuples = matrix.GetRangeTupleByRow(i, RangeTypes.Values);
                // The series name joins the row tuple keys with a backslash. For example, keys A
                // and B give "A\B".
                var seriesName = string.Empty;
                var legendText = string.Empty;
                for (var j = 0; j < tuples.Count; j++)
                {
                    if (j != 0)
                    {
                        seriesName += "\\";
                    }

                    // EmptyMember entries add the word Empty, so the name keeps one segment per
                    // member. A null entry adds "Series " plus the row index instead.
                    if (tuples.Count > 0 && tuples[j] != null && ((MemberRange)tuples[j]).Member is EmptyMember)
                    {
                        seriesName += "Empty";
                    }
                    else
                    {
                        seriesName += (tuples.Count > 0 && tuples[j] != null) ? tuples[j].Key : ("Series " + i.ToString());
                    }
                }

                // The legend text uses the member values in reverse order joined by ", ". For
                // example, values X then Y give "Y, X".
                for (var j = tuples.Count - 1; j > -1; j--)
                {
                    legendText += tuples[j].Value;
                    if (j != 0)
                    {
                        legendText += ", ";
                    }
                }

                // Rows whose name already exists, in any letter case, add no new series.
                if (!ContainsSeries(seriesName))
                {
                    // New series draw without borders or markers, both for real points and for
                    // empty points.
                    var series = oSeriesCollection.Add(seriesName);
                    series.BorderWidth = 0;
                    series.MarkerStyle = MarkerStyle.None;

                    series.EmptyPointStyle.BorderWidth = 0;
                    series.EmptyPointStyle.MarkerStyle = MarkerStyle.None;

                    // For PieChart set the Legend to be the Axislabel since it was not exsiting in matrix
                    if (series.Type.IsPie())
                    {
                        for (int p = 0; p < series.Points.Count; p++)
                        {
                            series.Points[p].LegendText = series.Points[p].AxisLabel;
                        }
                    }

                    // The legend shows the readable values, while the tooltip keeps the key-based
                    // name.
                    series.LegendText = legendText;
                    series.LabelToolTip = seriesName;

                    // Binds the series to the area that CreateChartData guaranteed.
                    oSeriesCollection[seriesName].ChartArea = "Default";

                    #region LargeAmountOfData

                    // In large-data mode the series becomes FastLine, and the same type is written
                    // back to the chart document's ChartElementType.
                    if (oLargeAmountOfDataState)
                    {
                        oSeriesCollection[seriesName].Type = SeriesChartType.FastLine;
                        (oChart as ChartView).oChartDoc.ChartElementType = (int)SeriesChartType.FastLine;
                    }

                    #endregion LargeAmountOfData
                }
            }

            int index = 0;
            int startVal = rectCol.Location.X;
            /* Chart Initialize */
            for (index = startVal; index <= (rectCol.Width + rectCol.X - 1); index++)
            {
                int curIndex = index - startVal + 1;
                var tuples = matrix.GetRangeTupleByColumn(index, RangeTypes.Values);
                // The axis label joins the column tuple values with a backslash. If the result is
                // empty, the label "NA" is used.
                var axisLabel = string.Empty;
                for (int i = 0; i < tuples.Count; i++)
                {
                    if (i != 0)
                    {
                        axisLabel += "\\";
                    }

                    axisLabel += tuples[i].Value;
                }

                if (axisLabel.Equals(string.Empty))
                {
                    axisLabel = "NA";
                }
                DataPoint point = null;

                // Series i reads matrix row rectCol.Height + i, so the value rows are taken to
                // start right after the column header rows, in the same order in which the series
                // were added.
                for (int i = 0; i < oSeriesCollection.Count; i++)
                {
                    // For two-value chart types, every series except the last takes its Y pair
                    // from its own row and the next row. For example, cells 10 and 3 give YValues
                    // {10, 3}. The last series uses the single-value branch. If either cell is not
                    // a ValueRange, no point is added for that series at this column.
                    if (oCdoc.TypeRequiresTwoValues && i < oSeriesCollection.Count - 1)
                    {
                        var range = matrix[rectCol.Height + i, index];
                        var range2 = matrix[rectCol.Height + i + 1, index];
                        #region NonDate

                        if (range is ValueRange && range2 is ValueRange)
                        {
                            var valueRange = range as ValueRange;

                            // If either cell is null or empty text, an empty point without Y
                            // values is added in its place.
                            if (range.Value != null && !range.Value.Equals(string.Empty) && range2.Value != null && !range2.Value.Equals(string.Empty))
                            {
                                double firstValue;
                                double secondValue;

                                // The TryParse results are not checked, so text that fails to
                                // parse leaves the value at 0. Numbers are read from the unmasked
                                // text using the serialization culture's number format, with
                                // exponent notation allowed.
                                double.TryParse(valueRange.UnMaskedValue, NumberStyles.Number | NumberStyles.AllowExponent,
                                    CommonConstants.Serialization_Culture.NumberFormat, out firstValue);
                                double.TryParse((range2 as ValueRange).UnMaskedValue, NumberStyles.Number | NumberStyles.AllowExponent,
                                    CommonConstants.Serialization_Culture.NumberFormat, out secondValue);
                                // The point records the grid column and row and the 1-based axis
                                // position as custom attributes, so it can be traced back to its
                                // cell.
                                point = CreateDatePoint(axisLabel, false, index.ToString(), (rectCol.Height + i).ToString(),
                                    curIndex.ToString(), valueRange);
                                point.YValues = new[] { firstValue, secondValue };
                                oSeriesCollection[i].Points.Add(point);
                            }
                            else
                            {
                                point = CreateDatePoint(axisLabel, true, index.ToString(), (rectCol.Height + i).ToString(),
                                    curIndex.ToString(), valueRange);
                                oSeriesCollection[i].Points.Add(point);
                            }
                        }

                        #endregion NonDate
                    }
                    else
                    {
                        var range = matrix[rectCol.Height + i, index];

                        #region NonDate

                        // Single-value path: a ValueRange with text gives a real point, blank text
                        // gives an empty point, and any other range type also gives an empty point
                        // with no range.
                        if (range is ValueRange)
                        {
                            var valueRange = range as ValueRange;
                            
                            if (range.Value != null && !range.Value.Equals(string.Empty))
                            {
                                double value;
                                double.TryParse(valueRange.UnMaskedValue, NumberStyles.Number | NumberStyles.AllowExponent,
                                    CommonConstants.Serialization_Culture.NumberFormat, out value);
                                point = CreateDatePoint(axisLabel, false, index.ToString(), (rectCol.Height + i).ToString(),
                                    curIndex.ToString(), valueRange);
                                // Replaces the Y values of the fresh point with the single parsed
                                // number.
                                point.YValues = new[] {value};
                                oSeriesCollection[i].Points.Add(point);
                            }
                            else
                            {
                                point = CreateDatePoint(axisLabel, true, index.ToString(), (rectCol.Height + i).ToString(),
                                    curIndex.ToString(), valueRange);
                                oSeriesCollection[i].Points.Add(point);
                            }
                        }
                        else
                        {
                            point = CreateDatePoint(axisLabel, true, index.ToString(), (rectCol.Height + i).ToString(),
                                curIndex.ToString(), null);
                            oSeriesCollection[i].Points.Add(point);
                        }
                        #endregion NonDate
                    }

                    oSeriesCollection[i].EmptyPointStyle.SetDefault(true);
                }
            }
            /* Chart Initialize */

            // Large Amount of data processing

            if (oLargeAmountOfDataState)
            {
                // In large-data mode the 3D view and anti-aliasing are turned off. Label and tick
                // intervals become one hundredth of the matrix cell count. For example, 300 rows ×
                // 20 columns = 6000 gives an interval of 60. Integer division makes the interval 0
                // below 100 cells.
                oChart.ChartAreas["Default"].Area3DStyle.Enable3D = false;
                int totalCount = matrix.RowCount * matrix.ColCount;
                oChart.ChartAreas["Default"].AxisX.LabelStyle.Interval = totalCount / 100;
                oChart.ChartAreas["Default"].AxisX.MajorTickMark.Interval = totalCount / 100;
                oChart.AntiAliasing = AntiAliasing.None;
            }
        }

		/// <summary>
		/// Builds a single series named "measures" with one point per measure. Each point pairs
		/// measures[index] with values[index] by position, which relies on the caller's check that
		/// both arrays have the same length.
		/// </summary>
		private void CreateChartFromMeausresOnly(MeasureItem[] measures, ValueRange[] values){
            var matrix = oCdoc.LinkedGridDocument.Report.Matrix;
            var rowRange = matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
            var colRange = matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);

            var rectRow = rowRange.GetRectangle();
            var rectCol = colRange.GetRectangle();

            CreateChartData();
            ChartArea area = oChart.ChartAreas["Default"];
            ChartView view = (ChartView)oChart;
            
            var type = oCdoc.ChartElementType;
            
            /* Chart Initialize */
            Series series = oSeriesCollection.Add("measures");
			int index = 0;
            for (; index < measures.Length; index++)
            {
                ValueRange value = values[index];
                // The point's X attribute is the row panel width plus the measure index, its Y
                // attribute is the fixed "3", and xv is the 1-based measure position.
                DataPoint point = CreateDatePoint(measures[index].Caption, false, (rectRow.Width + index).ToString(), "3", (index + 1).ToString(), value);
                // The point name is the measure key; the axis label and legend both use the
                // caption.
                point.Name = measures[index].Key;
                point.AxisLabel = measures[index].Caption;
                point.LegendText = measures[index].Caption;
                if(value != null){
                    double firstValue;
                    // Y values are set only when parsing succeeds; otherwise the point keeps the
                    // values the new DataPoint started with.
                    if (double.TryParse(value.UnMaskedValue, NumberStyles.Number | NumberStyles.AllowExponent, CommonConstants.Serialization_Culture.NumberFormat, out firstValue))
                    {
                        point.YValues = new double[]{firstValue};
                    }
                }
                else {
                    // A missing value clears the Y values and then calls SetValueY with no
                    // arguments.
                    point.YValues = null;
					point.SetValueY();
				}
                series.Points.Add(point);
            }
        }

        
        private void CreateChartFromMatrix()
        {
            var matrix = oCdoc.LinkedGridDocument.Report.Matrix;
            var rowRange = matrix.FindPanelRangeByDirection(LayoutDirection.vertical);
            var colRange = matrix.FindPanelRangeByDirection(LayoutDirection.horizontal);

            var rectRow = rowRange.GetRectangle();
            var rectCol = colRange.GetRectangle();

            CreateChartData();

            // measuresDictionary gathers the "@size" series by name. seriesDictionary caches the
            // partner series found for each base name.
            Dictionary<string, Series> measuresDictionary = new Dictionary<string, Series>();
            Dictionary<string, Series> seriesDictionary = new Dictionary<string, Series>();
            
            /* Chart Initialize */
            for (int i = rectCol.Location.X; i <= rectCol.Width - 1 + rectCol.X; i++)
            {
                var tuple = matrix.ColumnHeaders[i].RangeTuple;
                string seriesName = string.Empty;
                string legendText = string.Empty;

                // A column without a tuple keeps an empty name and is skipped by the length check
                // below.
                if (tuple != null)
                {
                    for (int j = 0; j < tuple.Length; j++)
                    {
                        if (j != 0)
                        {
                            seriesName += "\\";
                        }

                        // EmptyMember entries add the literal text N\A. That text itself contains
                        // a backslash, so a later split on backslashes sees two segments for it.
                        if (tuple.Length > 0 && tuple[j] != null && tuple[j].Member is EmptyMember)
                        {
                            seriesName += "N\\A";
                        }
                        else
                        {
                            // A null member adds "Series " plus the column index instead of a key.
                            seriesName += tuple.Length > 0 && tuple[j] != null ? tuple[j].Key : ("Series " + i.ToString());
                        }
                    }

                    for (var j = tuple.Length - 1; j > -1; j--)
                    {
                        legendText += tuple[j].Value;
                        if (j != 0)
                        {
                            legendText += ", ";
                        }
                    }
                }

                // Duplicate names, compared in lower case through oSeriesNames, create no second
                // series, and empty names create none at all.
                if (!oSeriesNames.Contains(seriesName.ToLower()) && seriesName.Length > 0)
                {
                    var series = oSeriesCollection.Add(seriesName);
                    series.BorderWidth = 0;
                    series.MarkerStyle = MarkerStyle.None;

                    series.EmptyPointStyle.BorderWidth = 0;
                    series.EmptyPointStyle.MarkerStyle = MarkerStyle.None;
                    oSeriesNames.Add(seriesName.ToLower());

                    series.LegendText = legendText;
                    series.LabelToolTip = seriesName;

                    oSeriesCollection[seriesName].ChartArea = "Default";

                    #region LargeAmountOfData

                    // Large-data mode forces FastLine on the series and in the chart document, as
                    // in the flipped builder.
                    if (oLargeAmountOfDataState)
                    {
                        oSeriesCollection[seriesName].Type = SeriesChartType.FastLine;
                        (oChart as ChartView).oChartDoc.ChartElementType = (int)SeriesChartType.FastLine;
                    }
                    #endregion LargeAmountOfData
                }
            }

            /* Chart Initialize */
            int zeroIndex = rectRow.Y + 1;
            for (int index = zeroIndex; index <= rectRow.Height + rectRow.Y - 1; index++)
            {
                int curIndex = index - zeroIndex + 1;
                // The axis label joins the row tuple values with a backslash. Unlike the flipped
                // builder, an empty result is kept as it is.
                var tuples = matrix.GetRangeTupleByRow(index, RangeTypes.Values);
                string axisLabel = string.Empty;
                for (int i = 0; i < tuples.Count; i++)
                {
                    if (i != 0)
                    {
                        axisLabel += "\\";
                    }
                    axisLabel += tuples[i].Value;
                }

                DataPoint point = null;

                // Series i reads matrix column rectRow.Width + i, so the value columns are taken
                // to start right after the row header columns, in series order.
                for (int i = 0; i < oSeriesCollection.Count; i++)
                {
                    #region Secondary Values 

                    // A "@size" series is recorded for the merge step. Its points are always
                    // flagged empty, even when they carry a parsed value, because that value only
                    // feeds the partner series.
                    if (oCdoc.TypeRequiresTwoValues && oSeriesCollection[i].Name.ToLower().Contains(oSecondaryValName))
                    {
                        if (!measuresDictionary.ContainsKey(oSeriesCollection[i].Name))
                        {
                            measuresDictionary.Add(oSeriesCollection[i].Name, oSeriesCollection[i]);
                        }

                        // The cell for this series lies in the same data row, offset past the row
                        // header columns.
                        var range = matrix[index, rectRow.Width + i];

                        #region NonDate

                        if (range is ValueRange)
                        {
                            var valueRange = range as ValueRange;

                            if (range.Value != null && !range.Value.Equals(string.Empty))
                            {
                                double firstValue = 0;

                                double.TryParse((range as ValueRange).UnMaskedValue, NumberStyles.Number | NumberStyles.AllowExponent,
                                    CommonConstants.Serialization_Culture.NumberFormat, out firstValue);
                                point = CreateDatePoint(axisLabel, true, (rectRow.Width + i).ToString(), index.ToString(),
                                    curIndex.ToString(), valueRange);
                                point.YValues = new[] {firstValue};
                                oSeriesCollection[i].Points.Add(point);
                            }
                            else
                            {
                                point = CreateDatePoint(axisLabel, true, (rectRow.Width + i).ToString(), index.ToString(),
                                    curIndex.ToString(), valueRange);
                                oSeriesCollection[i].Points.Add(point);
                            }
                        }
                        else
                        {
                            point = CreateDatePoint(axisLabel, true, (rectRow.Width + i).ToString(), index.ToString(),
                                curIndex.ToString(), null);
                            oSeriesCollection[i].Points.Add(point);
                        }

                        #endregion NonDate
                    }
                        #endregion

                    else
                    {
                        // Ordinary series: a ValueRange with text gives a real point with one
                        // parsed Y value. Blank text, or a cell that is not a ValueRange, gives an
                        // empty point.
                        var range = matrix[index, rectRow.Width + i];

                        #region NonDate

                        if (range is ValueRange)
                        {
                            var valueRange = (ValueRange) range;

                            if (range.Value != null && !range.Value.Equals(string.Empty))
                            {
                                double firstValue = 0;

                                double.TryParse((range as ValueRange).UnMaskedValue, NumberStyles.Number | NumberStyles.AllowExponent,
                                    CommonConstants.Serialization_Culture.NumberFormat, out firstValue);
                                point = CreateDatePoint(axisLabel, false, (rectRow.Width + i).ToString(),
                                    index.ToString(),
                                    curIndex.ToString(), valueRange);
                                point.YValues = new[] {firstValue};
                                oSeriesCollection[i].Points.Add(point);
                            }
                            else
                            {
                                point = CreateDatePoint(axisLabel, true, (rectRow.Width + i).ToString(),
                                    index.ToString(),
                                    curIndex.ToString(), valueRange);
                                oSeriesCollection[i].Points.Add(point);
                            }
                        }
                        else
                        {
                            point = CreateDatePoint(axisLabel, true, (rectRow.Width + i).ToString(), index.ToString(),
                                curIndex.ToString(), null);
                            oSeriesCollection[i].Points.Add(point);
                        }

                        #endregion NonDate
                    }

                    // Applied once for each series at every data row.
                    oSeriesCollection[i].EmptyPointStyle.SetDefault(true);
                }
            }
            /* Chart Initialize */
            if (oCdoc.TypeRequiresTwoValues)
            {
                foreach (var item in measuresDictionary.Values)
                {
                    // The base name is the first backslash-separated segment without the marker.
                    // For example, "Sales\@Size" gives "Sales". A name without a backslash leaves
                    // the base name empty.
                    var splits = item.Name.Split('\\');
                    var seriesName = string.Empty;
                    if (splits.Length > 1)
                    {
                        foreach (var split in splits)
                        {
                            if (!split.ToLower().Contains(oSecondaryValName))
                            {
                                seriesName = split;
                                break;
                            }
                        }
                    }

                    Series series = null;
                    if (!string.IsNullOrEmpty(seriesName))
                    {
                        if (seriesDictionary.ContainsKey(seriesName))
                        {
                            series = seriesDictionary[seriesName];
                        }
                        else
                        {
                            // The partner is searched for among series whose name contains the
                            // base name and does not contain the marker, and the result is stored
                            // in seriesDictionary.
                            foreach (Series temp in oSeriesCollection)
                            {

                                if (temp.Name.Contains(seriesName) && !temp.Name.ToLower().Contains(oSecondaryValName))
                                {
                                    series = temp;
                                    seriesDictionary.Add(seriesName, temp);
                                }
                            }
                        }
                    }

                    if (series != null)
                    {
                        // Each size point finds the first partner point with the same axis label.
                        // That point becomes {its own first Y, the size's first Y}. For example,
                        // 120 and 8 give {120, 8}.
                        foreach (DataPoint p in item.Points)
                        {
                            foreach (DataPoint point in series.Points)
                            {
                                if (point.AxisLabel.Equals(p.AxisLabel))
                                {
                                    point.YValues = new double[]{point.YValues[0], p.YValues[0]};
                                    break;
                                }
                            }
                        }
                    }
                    else
                    {
                        foreach (Series timeSeries in oSeriesCollection)
                        {
                            if (!timeSeries.Name.Equals(item.Name))
                            {
                                foreach (DataPoint timePoint in item.Points)
                                {
                                    foreach (DataPoint point in timeSeries.Points)
                                    {
                                        if (point.AxisLabel.Equals(timePoint.AxisLabel))
                                        {
                                            point.YValues = new double[]{point.YValues[0], timePoint.YValues[0]};
                                            break;
                                        }
                                    }
                                }
                            }
                        }
                    }
                    // The size series is hidden and disabled before removal, so only its merged
                    // values remain on the chart.
                    item.ShowInLegend = false;
                    item.Enabled = false;
                    oSeriesCollection.Remove(item);
                }
            }
            /* Chart Initialize */

            // Large Amount of data processing
            if (oLargeAmountOfDataState)
            {
                oChart.ChartAreas["Default"].Area3DStyle.Enable3D = false;
                int totalCount = matrix.RowCount * matrix.ColCount;
                oChart.ChartAreas["Default"].AxisX.LabelStyle.Interval = totalCount / 100;
                oChart.ChartAreas["Default"].AxisX.MajorTickMark.Interval = totalCount / 100;
                oChart.AntiAliasing = AntiAliasing.None;
            }
        }

        /// <summary>
        /// Creates a point whose axis label and legend text are the same. The x and y attributes
        /// hold the grid column and row indexes, and xv holds the 1-based position along the axis.
        /// All three are strings passed in by the builders.
        /// </summary>
        private DataPoint CreateDatePoint(string axisLabel, bool isEmpty, string xAttribute, string yAttribute, string attributeValue, ValueRange valueRange)
        {
            var point = new DataPoint();
            point.LegendText = point.AxisLabel = axisLabel;

            point.Empty = isEmpty;
            point.SetAttribute("x", xAttribute);
            point.SetAttribute("y", yAttribute);

            point.SetAttribute("xv", attributeValue);

            return point;
        }

        /// <summary>
        /// Common reset for every builder. It restarts the tuple index and the label table, creates
        /// the "Default" area when the chart has none, and clears that area's X-axis custom labels.
        /// </summary>
        private void CreateChartData()
        {
            oTupleIndex = 0;
            oAllCustomLabels = new Hashtable();
            if (oChart.ChartAreas.Count == 0)
            {
                oChart.ChartAreas.Add("Default");
            }
            oChart.ChartAreas["Default"].AxisX.CustomLabels.Clear();
        }

        /// <summary>
        /// Record handler for the row layout. The first call builds oArray from the column tuple
        /// values and, when groups are enabled, the column group labels. Each call then adds a
        /// series keyed by tuple.Key with one point per column.
        /// </summary>
        private void CreateRowsChartData(GridTuple tuple, ArrayList values)
        {
            if (!oIsAfterFirstRow)
            {
                oTupleIndex = 0;

                oAllCustomLabels = new Hashtable();
                // Reads the panel rectangle through the first member, so the tuple must contain at
                // least one member.
                Rectangle rect = tuple[0].SlicerRange.DimensionRange.PanelRange.GetRectangle(false);
                oChart.ChartAreas["Default"].AxisX.CustomLabels.Clear();
                oArray = new string[oColumnTuples.Count];
                for (int i = 0; i < oArray.Length; i++)
                {
                    GridTuple memberTuple = oColumnTuples[i] as GridTuple;
                    oArray[i] = memberTuple.Value;
                    if (oCdoc.ShouldCreateGroups)
                        this.CreateGroupFromTuple(memberTuple, true, rect.X + (oTupleIndex++), rect);
                }
                oIsAfterFirstRow = true;
            }

            var series = oSeriesCollection.Add(tuple.Key);
            series.BorderWidth = 0;
            series.MarkerStyle = MarkerStyle.None;

            series.EmptyPointStyle.BorderWidth = 0;
            series.EmptyPointStyle.MarkerStyle = MarkerStyle.None;

            // The legend shows the tuple Value, while the series is looked up by tuple.Key.
            oSeriesCollection[tuple.Key].LegendText = tuple.Value;
            oSeriesCollection[tuple.Key].ChartArea = "Default";

            

            oSeriesCollection[tuple.Key].EmptyPointStyle.BorderWidth = 0;
            oSeriesCollection[tuple.Key].EmptyPointStyle.MarkerStyle = MarkerStyle.None;

            // values must hold at least as many entries as oArray. Each entry is parsed from its
            // displayed Value rather than the unmasked text, and a failed parse gives 0.
            for (int i = 0; i < oArray.Length; i++)
            {
                double firstValue;
                DataPoint point;
                double.TryParse((values[i] as ValueRange).Value, NumberStyles.Number | NumberStyles.AllowExponent,
                    CommonConstants.Serialization_Culture.NumberFormat, out firstValue);
                // The X value is always 0; the position along the axis comes from the point order
                // and the axis label.
                point = new DataPoint(0, firstValue);
                point.AxisLabel = oArray[i];
                oSeriesCollection[tuple.Key].Points.Add(point);
            }
        }

        /// <summary>
        /// Record handler for the column layout. The first call creates one series per column
        /// tuple. Each record then adds one point per series at X = tuple.Value and, when groups
        /// are enabled, adds the row group labels.
        /// </summary>
        private void CreateColumnsChartData(GridTuple tuple, ArrayList values)
        {
            if (!oIsAfterFirstRow)
            {
                oTupleIndex = 0;

                oAllCustomLabels = new Hashtable();
                if (oChart.ChartAreas.Count == 0)
                {
                    oChart.ChartAreas.Add("Default");
                }
                oChart.ChartAreas["Default"].AxisX.CustomLabels.Clear();
                oArray = new string[oColumnTuples.Count];
                for (int i = 0; i < oArray.Length; i++)
                {
                    oArray[i] = (oColumnTuples[i] as GridTuple).Key;
                    string name = oArray[i] != null && oArray[i].Length > 0 ? oArray[i] : ("Series " + i.ToString());
                    Series series = oSeriesCollection.Add(name);
                    series.BorderWidth = 0;
                    series.MarkerStyle = MarkerStyle.None;

                    series.EmptyPointStyle.BorderWidth = 0;
                    series.EmptyPointStyle.MarkerStyle = MarkerStyle.None;
                    series.LegendText = (oColumnTuples[i] as GridTuple).Value.ToString();
                    series.LabelToolTip = name;
                    oSeriesCollection[name].ChartArea = "Default";
                }
                oIsAfterFirstRow = true;
            }

            for (int i = 0; i < oArray.Length; i++)
            {
                string name = oArray[i] != null && oArray[i].Length > 0 ? oArray[i] : ("Series " + i.ToString());

                double firstValue = 0;

                // When values is shorter than the columns, the remaining series get 0 for this
                // record.
                if (i < values.Count)
                {
                    double.TryParse((values[i] as ValueRange).Value, NumberStyles.Number | NumberStyles.AllowExponent,
                        CommonConstants.Serialization_Culture.NumberFormat, out firstValue);
                }
                else
                {
                    firstValue = 0;
                }

                oSeriesCollection[name].Points.AddXY(tuple.Value, firstValue);
            }

            // Group labels are made only for tuples with members, using each record's next
            // position counted from the panel's top Y.
            if (tuple.Count > 0)
            {
                Rectangle rect = tuple[0].SlicerRange.DimensionRange.PanelRange.GetRectangle(false);

                if (oCdoc.ShouldCreateGroups)
                    this.CreateGroupFromTuple(tuple, false, rect.Y + (oTupleIndex++), rect);
            }
        }

        /// <summary>
        /// Returns the Value of the last member. It fails on a tuple with no members.
        /// </summary>
        private string GetLastMemberValue(GridTuple tuple)
        {
            return tuple[tuple.Count - 1].Value;
        }

        /// <summary>
        /// Largest starting X (horizontal) or Y (vertical) among the members, starting from 0. For
        /// example, starts (2,0) and (5,1) give 5 for horizontal. An empty tuple gives 0.
        /// </summary>
        private int GetLastMemberPosition(GridTuple tuple, bool isHorizontal)
        {
            int maxPos = 0;
            int curPos = 0;
            for (int i = 0; i < tuple.Count; i++)
            {
                MemberRange member = tuple[i] as MemberRange;
                if (isHorizontal)
                {
                    curPos = member.StartingPoint.X;
                }
                else
                {
                    curPos = member.StartingPoint.Y;
                }
                if (maxPos < curPos)
                {
                    maxPos = curPos;
                }
            }
            return maxPos;
        }

        /// <summary>
        /// Adds one custom label for each member that has a cell at tupleIndex, skipping cell
        /// rectangles already labelled. The label row counts back from the panel depth: height when
        /// horizontal, width otherwise. For example, height 3 and area.Y 1 give row 2. Any
        /// exception ends the loop and is discarded.
        /// </summary>
        private void CreateGroupFromTuple(GridTuple tuple, bool isHorizontal, int tupleIndex, Rectangle panelRect)
        {
            try
            {
                int memberCount = tuple.Count;
                int maxLevel = 0;

                if (isHorizontal)
                {
                    maxLevel = panelRect.Height;
                }
                else
                {
                    maxLevel = panelRect.Width;
                }

                for (int i = 0; i < memberCount; i++)
                {
                    // Cells are treated as a Hashtable keyed by position, so a member with no cell
                    // at this position is skipped.
                    if (((Hashtable)tuple[i].Cells).ContainsKey(tupleIndex))
                    {
                        Rectangle area = tuple[i].Cells[tupleIndex].GetRectangle();
                        // The rectangle text serves as the key, so merged header cells that span
                        // several positions produce a single label.
                        if (!oAllCustomLabels.Contains(area.ToString()))
                        {
                            oAllCustomLabels.Add(area.ToString(), tuple[i]);
                            if (isHorizontal)
                            {
                                CreateCustomLabel(tuple[i], area, isHorizontal, panelRect.X, maxLevel - area.Y);
                            }
                            else
                            {
                                CreateCustomLabel(tuple[i], area, isHorizontal, panelRect.Y, maxLevel - area.X);
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Looks the grid document up by the chart's GridID in the environment and returns the
        /// position and size of its first values section. The report must have at least one values
        /// section.
        /// </summary>
        private Rectangle GetValuesPanelLocation()
        {
            Report report = (oEnv.RDT.GetDocument(oCdoc.GridID) as GridDocument).Report;
            ReportValuesSection valuesSection = (ReportValuesSection)report.Layout.Body.ValuesSections[0];
            Rectangle rect = new Rectangle(valuesSection.GetLocation(), new Size(valuesSection.Width, valuesSection.Height));
            return rect;
        }

        /* Create Group */
        private void CreateCustomLabel(MemberRange member, Rectangle rect, bool isHorizontal, int startPos, int row)
        {
            // Custom label span for a header cell: from rect.X + 0.5 - startPos to that plus its
            // width. For example, X = 4, Width = 2 and startPos = 3 give 1.5 to 3.5, covering axis
            // positions 2 and 3. Any exception is discarded.
            try
            {
                Axis axis = oChart.ChartAreas["Default"].AxisX;
                CustomLabel label;
                if (isHorizontal)
                {
                    label = new CustomLabel((double)rect.X + 0.5 - startPos, (double)rect.X - startPos + (double)rect.Width + 0.5, member.Value, LabelRow.Second, LabelMark.LineSideMark);
                }
                else
                {
                    label = new CustomLabel((double)rect.Y + 0.5 - startPos, (double)rect.Y - startPos + (double)rect.Height + 0.5, member.Value, LabelRow.Second, LabelMark.LineSideMark);
                }
                // The member tag is replaced later by a LabelRangeElement that holds the cell
                // location and the label's index in the collection.
                label.Tag = member;
                // The row argument is 1-based, while RowIndex is 0-based.
                label.RowIndex = row - 1;
                int index = axis.CustomLabels.Add(label);
                LabelRangeElement element = new LabelRangeElement();
                element.rangePostion = rect.Location;
                element.IndexInCollection = index;
                axis.CustomLabels[index].Tag = element;

            }
            catch (Exception ex)
            {
            }
        }
        /* Create Group */

        public Object GetValueRangeFromPosition(int row, int column)
        {
            // Returns null for every row and column.
            return null;
        }

        public Point GetPositionFromValueRange(Object valueRange)
        {
            // Returns (-1, -1) for every input.
            return new Point(-1, -1);
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Takes effect on the next PopulateFromMatrix call, which picks the flipped builder when
        /// this is true.
        /// </summary>
        public bool SwapRowsAndColumns
        {
            get { return oSwapRowsAndColumns; }
            set { oSwapRowsAndColumns = value; }
        }

        #endregion

        #region Methods

        /// <summary>
        /// Full rebuild from the report matrix: size check, styling snapshot, clear, optional
        /// fast-line prompt, builder selection, and zoom reset. Any failure switches the chart to
        /// its dummy display and is rethrown.
        /// </summary>
        public void PopulateFromMatrix()
        {
            try
            {
                if (oOnLoad)
                {
                    return;
                }

                // The estimated number of value cells is rows × (columns − ROWS panel field
                // count). For example, 1000 rows, 8 columns and 2 row fields give 6000.
                var count = oCdoc.LinkedGridDocument.Report.Matrix.RowCount *
                            (oCdoc.LinkedGridDocument.Report.Matrix.ColCount  -
                             oCdoc.LinkedGridDocument.GetWidgetData().Panels["ROWS"].Count);

                // Too many cells raises ChartOverflowException unless the AttachGridData command
                // is running. This happens before any series is cleared.
                if (!oCdoc.LinkedGridDocument.ContextCommands["AttachGridData"].Running &&
                    count > Settings__Widgets__Chart.Instance.MaxXAxisMembersCount)
                {
                    throw new ChartOverflowException();
                }

                // The snapshot has to be taken before Clear, because it reads the live series that
                // Clear removes.
                CloneBeforeClearing();
                oSeriesCollection.Clear();
                const bool allowSwitchToFastLine = true;
                // Asks the user only when the chart is editable, has more than 2000 cells and is
                // not yet in large-data mode. Because && binds tighter than ||, the type test
                // reads as (neither FastLine nor FastPoint) or 3D enabled.
                if (!oEnv.ReadOnly && count > 2000 && !oLargeAmountOfDataState)
                {
                    if (
                        ((oCdoc.ChartElementType) != (int) SeriesChartType.FastLine &&
                         (oCdoc.ChartElementType) != (int) SeriesChartType.FastPoint ||
                         (oCdoc.ChartElement as Dundas.Charting.WinControl.Chart).ChartAreas[0].Area3DStyle.Enable3D) &&
                        allowSwitchToFastLine)
                    {
                        // Modal prompt. Answering No leaves the flag false, so the question comes
                        // back on the next rebuild.
                        if (DialogResult.Yes ==
                            MessageBox.Show("Do you want to convert this chart to 2D line type which has better preformance?","Chart has Large Amount of data", MessageBoxButtons.YesNo, MessageBoxIcon.Question))
                        {
                            oLargeAmountOfDataState = true;
                        }
                        else
                        {
                            oLargeAmountOfDataState = false;
                        }
                    }
                }

                var mp = oCdoc.LinkedGridDocument.Data.Panels.Get<MeasuresPanel>();
                var rmt = oCdoc.LinkedGridDocument.Report.Matrix;
                // The measures-only layout needs an empty rows panel, at least one measure, and
                // exactly one matrix value per measure.
                if(oCdoc.LinkedGridDocument.Data.Panels.Get<RowsPanel>().IsEmpty && mp.Count > 0 && mp.Count == rmt.Values.Length){
                    CreateChartFromMeausresOnly(mp.Items.OfType<MeasureItem>().ToArray(), rmt.Values);
                }
                else if (!oSwapRowsAndColumns)
                {
                    CreateChartFromMatrix();
                }
                else
                {
                    CreateChartFromMatrixFlipped();
                }

                // Sets the view size to NaN on all four axes of the first chart area, so no fixed
                // view size from earlier data remains.
                oChart.ChartAreas[0].AxisX.View.Size = double.NaN;
                oChart.ChartAreas[0].AxisY.View.Size = double.NaN;
                oChart.ChartAreas[0].AxisX2.View.Size = double.NaN;
                oChart.ChartAreas[0].AxisY2.View.Size = double.NaN;

                
            }
            catch (Exception)
            {
                // Whatever failed, including the overflow check, the chart shows its dummy content
                // and the caller still receives the exception.
                oCdoc.ChartElement.SetDummyChart();
                throw;
            }
        }

        /// <summary>
        /// Does nothing; series are cleared only inside PopulateFromMatrix.
        /// </summary>
        public void Clear()
        {
        }

        /* Method to clone the current chart */

        internal static void CloneSeriesApppearance(ChartView chart, Dundas.Charting.WinControl.Series original, Dundas.Charting.WinControl.Series newSeries, bool clonePoints, bool cloneColors)
        {
            // Copies the styling of original onto newSeries. The type is copied first, so the
            // later type equality checks pass and the fuller copy depends only on the two series
            // having the same name.
            newSeries.Type = original.Type;
            if (original.Type == newSeries.Type)
            {
                newSeries.CustomAttributes = original.CustomAttributes;
            }
            // Series colours are copied only when the chart does not use volatile colours,
            // cloneColors is set, and the source colour is not empty.
            if (!chart.VolatileColors)
            {
                if (cloneColors)
                {
                    if (!original.Color.IsEmpty)
                    {
                        newSeries.Color = original.Color;
                    }
                    if (!original.BorderColor.IsEmpty)
                    {
                        newSeries.BorderColor = original.BorderColor;
                    }

                }
            }

            // Same-name copies also take the border, marker, label and drawing attributes. The
            // custom attributes are copied only when the source has them.
            if (original.Type == newSeries.Type && newSeries.Name == original.Name)
            {
                newSeries.BorderStyle = original.BorderStyle;
                newSeries.BorderWidth = original.BorderWidth;
                newSeries.MarkerSize = original.MarkerSize;
                if (original["DrawingStyle"] != null)
                {
                    newSeries["DrawingStyle"] = original["DrawingStyle"];
                }
                if (original["PieDrawingStyle"] != null)
                {
                    newSeries["PieDrawingStyle"] = original["PieDrawingStyle"];
                }
                if (original["PieLabelStyle"] != null)
                {
                    newSeries["PieLabelStyle"] = original["PieLabelStyle"];
                }
                if (original["DoughnutRadius"] != null)
                {
                    newSeries["DoughnutRadius"] = original["DoughnutRadius"];
                }
                newSeries.BackHatchStyle = original.BackHatchStyle;
                newSeries.BackGradientType = original.BackGradientType;
                if (original["PixelPointWidth"] != null)
                {
                    newSeries["PixelPointWidth"] = original["PixelPointWidth"];
                }

                newSeries.MarkerStyle = original.MarkerStyle;
                newSeries.MarkerSize = original.MarkerSize;
                newSeries.MarkerBorderWidth = original.MarkerBorderWidth;
                newSeries.MarkerStep = original.MarkerStep;

                newSeries.ShowLabelAsValue = original.ShowLabelAsValue;

                newSeries.LabelFormat = original.LabelFormat;
                newSeries.Label = original.Label;
                int decimals = 0;

                // Labels starting with "#JUSTPERCENT" become the first Y value formatted as a
                // percentage. The decimals are read from the first point's label and reused for
                // the later points. For example, 0.256 with 1 decimal uses the format "p1".
                for (int i = 0; i < newSeries.Points.Count; i++)
                {
                    if (newSeries.Points[i].Label.StartsWith("#JUSTPERCENT"))
                    {
                        if (i == 0)
                        {
                            decimals = DataLabelsEditor.GetDecimals(newSeries.Points[i].Label);
                        }
                        newSeries.Points[i].Label = newSeries.Points[i].YValues[0].ToString("p" + decimals);
                    }
                }
            }
            // Legend visibility, fonts, axis type and label border are copied for any pair.
            // Colour-related members are still gated by cloneColors.
            newSeries.ShowInLegend = original.ShowInLegend;

            if (cloneColors)
            {
                newSeries.BackGradientEndColor = original.BackGradientEndColor;
            }
            if (cloneColors)
            {
                newSeries.MarkerColor = original.MarkerColor;
                newSeries.MarkerBorderColor = original.MarkerBorderColor;
            }

            if (cloneColors)
            {
                newSeries.FontColor = original.FontColor;
            }
            newSeries.FontAngle = original.FontAngle;
            newSeries.Font = original.Font;

            if (cloneColors)
            {
                newSeries.LabelBackColor = original.LabelBackColor;
            }
            newSeries.YAxisType = original.YAxisType;
            if (cloneColors)
            {
                newSeries.LabelBorderColor = original.LabelBorderColor;
            }
            newSeries.LabelBorderStyle = original.LabelBorderStyle;
            newSeries.LabelBorderWidth = original.LabelBorderWidth;

            if (original["LabelStyle"] != null)
            {
                newSeries["LabelStyle"] = original["LabelStyle"];
            }


            // Points are styled for every index present in both series. ClonePoint matches them by
            // axis label, and point colours are copied only for pie types when cloneColors is set.
            if (clonePoints)
            {
                for (int i = 0; i < original.Points.Count; i++)
                {
                    if (newSeries.Points.Count > i)
                    {
                        ClonePoint(chart, original, newSeries, i, i, ((newSeries.Type.IsPie())
                            ? cloneColors
                            : false));
                    }
                }

                // For Bubble and Point series, points beyond the original's count are also styled,
                // again matched by axis label.
                if (newSeries.Type == SeriesChartType.Bubble || newSeries.Type == SeriesChartType.Point)
                {
                    for (int i = original.Points.Count; i < newSeries.Points.Count; i++)
                    {
                        ClonePoint(chart, original, newSeries, 0, i, false);
                    }
                }
            }

            // Empty-point settings and the Enabled flag are copied in every case.
            newSeries.EmptyPointStyle["EmptyPointValue"] = original.EmptyPointStyle["EmptyPointValue"];
            newSeries.EmptyPointStyle.MarkerStyle = original.EmptyPointStyle.MarkerStyle;
            newSeries.EmptyPointStyle.BorderWidth = original.EmptyPointStyle.BorderWidth;

            newSeries.Enabled = original.Enabled;
        }

        /// <summary>
        /// Finds the first original point whose axis label equals that of newSeries.Points[pNew]
        /// and copies its styling. If no label matches, nothing changes. pNew must be a valid index
        /// into newSeries.
        /// </summary>
        private static void ClonePoint(ChartView chart, Dundas.Charting.WinControl.Series original, Dundas.Charting.WinControl.Series newSeries, int pOriginal, int pNew, bool changeColor)
        {
            bool isSameSeries = (original.Name == newSeries.Name);

            for (int i = 0; i < original.Points.Count; i++)
            {
                if (original.Points[i].AxisLabel.Equals(newSeries.Points[pNew].AxisLabel))
                {
                    // Colours are copied only when changeColor is set and the source colour is not
                    // empty. The fill colour also requires a chart without volatile colours.
                    if (changeColor)
                    {
                        if (!chart.VolatileColors)
                        {
                            if (!original.Points[i].Color.IsEmpty)
                            {
                                newSeries.Points[pNew].Color = original.Points[i].Color;
                            }
                        }
                        if (!original.Points[i].BorderColor.IsEmpty)
                        {
                            newSeries.Points[pNew].BorderColor = original.Points[i].BorderColor;
                        }
                        if (!original.Points[i].BackGradientEndColor.IsEmpty)
                        {
                            newSeries.Points[pNew].BackGradientEndColor = original.Points[i].BackGradientEndColor;
                        }
                        if (!original.Points[i].LabelBackColor.IsEmpty)
                        {
                            newSeries.Points[pNew].LabelBackColor = original.Points[i].LabelBackColor;
                        }
                    }

                    newSeries.Points[pNew].Font = original.Points[i].Font;
                    if (!original.Points[i].FontColor.IsEmpty)
                    {
                        newSeries.Points[pNew].FontColor = original.Points[i].FontColor;
                    }
                    newSeries.Points[pNew].FontAngle = original.Points[i].FontAngle;
                    // Full per-point styling, including the legend text, is copied only between
                    // series of the same type and name.
                    if (original.Type == newSeries.Type && isSameSeries)
                    {
                        newSeries.Points[pNew].BorderWidth = original.Points[i].BorderWidth;
                        newSeries.Points[pNew].ShowInLegend = original.Points[i].ShowInLegend;
                        newSeries.Points[pNew].ShowLabelAsValue = original.Points[i].ShowLabelAsValue;
                        newSeries.Points[pNew].BackGradientType = original.Points[i].BackGradientType;
                        newSeries.Points[pNew].BackHatchStyle = original.Points[i].BackHatchStyle;
                        newSeries.Points[pNew].LabelFormat = original.Points[i].LabelFormat;
                        newSeries.Points[pNew].LabelBorderColor = original.Points[i].LabelBorderColor;
                        newSeries.Points[pNew].LabelBorderStyle = original.Points[i].LabelBorderStyle;
                        newSeries.Points[pNew].LabelBorderWidth = original.Points[i].LabelBorderWidth;
                        newSeries.Points[pNew].MarkerBorderColor = original.Points[i].MarkerBorderColor;
                        newSeries.Points[pNew].MarkerColor = original.Points[i].MarkerColor;
                        newSeries.Points[pNew].MarkerSize = original.Points[i].MarkerSize;
                        newSeries.Points[pNew].MarkerStyle = original.Points[i].MarkerStyle;
                        newSeries.Points[pNew].LegendText = original.Points[i].LegendText;
                        if (original.Points[i]["PieLabelStyle"] != null)
                        {
                            newSeries.Points[pNew]["PieLabelStyle"] = original.Points[i]["PieLabelStyle"];
                        }
                    }
                    break;
                }
            }
        }

        /// <summary>
        /// Stores a styling copy of every current series in the chart document before the series
        /// are cleared, so the rebuilt chart can pick the styling up again. For dummy data it only
        /// resets the series name list.
        /// </summary>
        private void CloneBeforeClearing()
        {
            if (oCdoc.IsDummyData)
            {
                oSeriesNames.Clear();
                return;
            }

            for (int i = 0; i < oSeriesCollection.Count; i++)
            {
                Dundas.Charting.WinControl.Series original = oSeriesCollection[i];

                // The type of the first series becomes the document's chart element type.
                if (i == 0)
                {
                    oCdoc.ChartElementType = (int)original.Type;
                }

                Dundas.Charting.WinControl.Series clone = new Dundas.Charting.WinControl.Series(original.Name);
                clone.CustomAttributes = original.CustomAttributes;
                // Only Bubble and Point series carry copies of their points into the clone.
                if (original.Type == SeriesChartType.Bubble || original.Type == SeriesChartType.Point)
                {
                    for (int j = 0; j < original.Points.Count; j++)
                    {
                        clone.Points.Add(original.Points[j].Clone());
                    }
                }

                CloneSeriesApppearance(this.oChart as ChartView, original, clone, true, true);
                Dundas.Charting.WinControl.Series temp = null;
                // An older clone under the same name is replaced. Its Bubble or Point points whose
                // labels are missing from the new clone are appended, so such points build up
                // across rebuilds.
                if (oCdoc.ClonedSeries.ContainsKey(original.Name))
                {
                    temp = oCdoc.ClonedSeries[original.Name] as Dundas.Charting.WinControl.Series;

                    oCdoc.ClonedSeries.Remove(original.Name);
                }

                if (oCdoc.ClonedSeriesPositions.ContainsKey(original.Name))
                {
                    oCdoc.ClonedSeriesPositions.Remove(original.Name);
                }

                oCdoc.ClonedSeries.Add(original.Name, clone);
                if (temp != null)
                {
                    if (temp.Type == SeriesChartType.Bubble || temp.Type == SeriesChartType.Point)
                    {
                        for (int j = 0; j < temp.Points.Count; j++)
                        {
                            bool isExist = false;
                            for (int k = 0; k < clone.Points.Count; k++)
                            {
                                if (temp.Points[j].AxisLabel.Equals(clone.Points[k].AxisLabel))
                                {
                                    isExist = true;
                                    break;
                                }
                            }
                            if (!isExist)
                            {
                                clone.Points.Add(temp.Points[j].Clone());
                            }
                        }
                    }
                }
                // Keeps one name per position: any other name already mapped to index i is removed
                // before this series' name is mapped to i.
                if (oCdoc.ClonedSeriesPositions.ContainsValue(i))
                {
                    foreach (string key in oCdoc.ClonedSeriesPositions.Keys)
                    {
                        if ((int)oCdoc.ClonedSeriesPositions[key] == i)
                        {
                            oCdoc.ClonedSeriesPositions.Remove(key);
                            break;
                        }
                    }
                }

                oCdoc.ClonedSeriesPositions.Add(original.Name, i);
            }
            // Emptied so the next CreateChartFromMatrix recreates every series without tripping
            // the duplicate check.
            oSeriesNames.Clear();
        }

        /// <summary>
        /// Appends the tuple for the first-record setup of the row and column data handlers.
        /// </summary>
        public void OnNewColumn(GridTuple tuple)
        {
            oColumnTuples.Add(tuple);
        }

        /// <summary>
        /// Ignores its arguments and rebuilds from the matrix. Series are not cleared here:
        /// existing names are skipped through oSeriesNames, and points are added to the series
        /// present.
        /// </summary>
        public void OnNewRecord(GridTuple tuple, ArrayList values)
        {
            CreateChartFromMatrix();
        }

        /// <summary>
        /// Returns null. Without the override keyword this method hides Object.ToString, so calls
        /// made through an object reference still use the base method.
        /// </summary>
        public String ToString()
        {
            return null;
        }

        #endregion Methods

        /// <summary>
        /// Plain access to oIsEmpty. It starts true, and nothing in this class changes it except
        /// this setter.
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return oIsEmpty;
            }
            set
            {
                oIsEmpty = value;
            }
        }
    }
}
