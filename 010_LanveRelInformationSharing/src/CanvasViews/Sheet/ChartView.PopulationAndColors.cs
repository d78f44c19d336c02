/*
 * Finishes setting up the chart once its grid data has been bound, and chooses the colours for its
 * series or pie slices. GridPopulationDone runs the setup in a fixed order. It applies the drawing
 * style and colours, restores types and appearance from cloned template series, and puts series
 * back in their saved positions. It then leaves only one pie or doughnut series enabled, sets
 * antialiasing, and either falls back to a dummy chart or applies formatting and restores the
 * selection. The colour members share SeriesCount, which counts points for a pie and series
 * otherwise. GetSeriesColors picks a palette from the document's ColorScheme, and SetSeriesColors
 * applies it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Drawing;            //for Color
using System.Linq;
using System.Windows.Forms;
using System.Xml.Linq;
using Dundas.Charting.WinControl;
using LanveRel.InformationSharing.CanvasViews.Sheet.Chart;
using LanveRel.InformationSharing.Documents;
using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Chart;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common;
using Prism.Dravovex;
using RenneTia.Shared;

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    /// <summary>
    /// Chart GraphicElement.
    /// Uses the Dundanas's Chart ActiveX control and wits it into the GraphicElement. (extends CanvasChart)
    /// Should use the OnPaint to paint the chart's transparent image
    /// </summary>
    public partial class ChartView : CanvasChart, ITitledElement, IElementVisual, IThemedVisual
    {
        /// <summary>
        /// Stops counting at the second enabled series. For example, flags [true, false, true]
        /// return false on index 2, [false, false] return false, and exactly one enabled series
        /// returns true.
        /// </summary>
        private bool OneSeriesEnabled(SeriesCollection sc)
        {
            int enabledSeriesCount = 0;
            for (int i = 0; i < sc.Count; ++i)
            {
                if (sc[i].Enabled)
                {
                    enabledSeriesCount += 1;
                    if (enabledSeriesCount > 1)
                        return false;
                }
            }
            if (enabledSeriesCount == 1) return true;
            return false;
        }

        /// <summary>
        /// Turns each point into a pie slice. The old axis label becomes the legend text, and the
        /// axis label is rewritten as value plus a name in brackets. Colours are taken by point
        /// index, so the palette must have at least as many entries as the series has points.
        /// </summary>
        private void SetPiePropertiesAndColors(Series s)
        {
            if (s.Points.Count > 0)
            {
                Color[] seriesColors = GetSeriesColors();
                for (int i = 0; i < s.Points.Count; ++i)
                {
                    // This must run before the axis label is overwritten below, because the legend
                    // keeps the original category label.
                    s.Points[i].LegendText = s.Points[i].AxisLabel;
                    // A point of 12 labelled "East" becomes "12 (East)" on a single-series chart.
                    // When there are several series, the bracket holds the series legend text
                    // instead.
                    if (this.Series.Count > 1)
                        s.Points[i].AxisLabel = s.Points[i].YValues[0].ToString() + " (" + s.LegendText + ")";
                    else
                        s.Points[i].AxisLabel = s.Points[i].YValues[0].ToString() + " (" + s.Points[i].AxisLabel + ")";
                    s.Points[i].Color = seriesColors[i];
                    s.Points[i].ShowLabelAsValue = false;
                }
            }

        }

        /// <summary>
        /// Called right after the chartwasbinded after loading.
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void GridPopulationDone(object sender, EventArgs e)
        {
            // Any exception in the setup falls back to the dummy chart and is reported, so a
            // half-configured chart is not left on screen.
            try
            {
                bool pieSeriesHidden = false;

                if (IsDisposed)
                {
                    ErrorReporting.Assert(false, "ChartView", "GridPopulationDone", "Disposed");
                    return;
                }
                if (oChartDoc == null)
                {
                    ErrorReporting.Assert(false, "ChartView", "GridPopulationDone", "Null ChartDocument");
                    return;
                }
                // Nothing is set up while the adapter still reports that it is loading.
                if (oChartDataAdapter.oOnLoad)
                    return;

                // Tracks whether the pie warning has already been shown, so the later check for
                // saved pies does not show it a second time.
                bool messageShown = false; ; //check if a proper message should be shown, which is not to be obscured by a message box showing that some series cannot be shown.
                bool isDummyChart = false;

                // With several fields on one dimension, group creation is switched off for this
                // document.
                if (oChartDoc.LinkedGridDocument.Report.ContainsMultipleFieldsPerDimension)
                    oChartDoc.ShouldCreateGroups = false; //if there are multi items for any axis, bardcharts will have to stay as is (showing a context menu places groups in the values area) that's why we are going to have to resort to g/l computations and this flag should be ignored and false to indicate the need for a reagg L process.

                // With no series there is nothing to style, so the chart area is only recalculated
                // and the owner is given MakeDirty(false).
                if (this.Series.Count == 0)
                {
                    this.ChartAreas[0].ReCalc();
                    this.oOwner.MakeDirty(false);
                    return;
                }
                // The dummy flag is cleared here, but the local copy drives the dummy-specific
                // steps further down. Titles are cleared and both axis labels are turned back on.
                if (oChartDoc.IsDummyData)
                {
                    oChartDoc.IsDummyData = false;
                    isDummyChart = true;
                    this.Titles.Clear();

                    //remove the unwanted formatting on the labelstyle
                    this.ChartAreas[0].AxisX.LabelStyle.Enabled = true;
                    this.ChartAreas[0].AxisY.LabelStyle.Enabled = true;
                }
                //if interval isn't set we limit it to 20 marks
                if (ChartAreas[0].AxisX.Interval == double.NaN || ChartAreas[0].AxisX.Interval == 0)
                {
                    // At 20 or more points the X axis switches to a variable interval count; fewer
                    // points use a fixed count.
                    if (Series[0].Points.Count >= 20)
                        ChartAreas["Default"].AxisX.IntervalAutoMode = IntervalAutoMode.VariableCount;
                    else
                        ChartAreas["Default"].AxisX.IntervalAutoMode = IntervalAutoMode.FixedCount;
                }

                this.ChartAreas[0].ReCalc();
                // Resets the selection memory so that no series starts out with a remembered
                // border colour.
                oIsEditDataVisible = false;

                //select the first series to be by default the selected series. if there are more than 1 series this will case it so the
                //first series, will always have the same border color
                if (Series.Count > 0)
                {
                    oLastSelectedBorderColor = System.Drawing.Color.Empty;
                    oLastSelectedSeriesName = "";
                }

                //show all datapoints even ones with no values in them
                for (int i = 0; i < this.Series.Count; ++i)
                {
                    // Pie charts take the pie drawing style and every other type takes the general
                    // drawing style, both from the chart document.
                    if (((SeriesChartType)oChartDoc.ChartElementType).IsPie())
                        this.Series[i]["PieDrawingStyle"] = oChartDoc.SeriesPieDrawingStyle;
                    else
                        this.Series[i]["DrawingStyle"] = oChartDoc.SeriesDrawingStyle;
                    // Every series is enabled here before the pie passes below disable some of
                    // them, so earlier hidden states do not carry over.
                    this.Series[i].Enabled = true;
                }
                SetSeriesColors();

                //set default type based on the outline
                bool clonedSeries = false;
                for (int i = 0; i < Series.Count; ++i)
                {
                    // The document's chart type is imposed only when there are no cloned
                    // templates; otherwise the templates decide the type.
                    if (oChartDoc.ClonedSeries.Count == 0)
                        Series[i].Type = (SeriesChartType)oChartDoc.ChartElementType;

                    // Series listed for the secondary area move to the secondary Y axis and take
                    // their legend text from that map's value.
                    if (oSeriesOnSecondaryArea.ContainsKey(Series[i].Name))
                    {
                        Series[i].YAxisType = AxisType.Secondary;
                        Series[i].LegendText = oSeriesOnSecondaryArea[Series[i].Name].ToString();
                    }
                    if (oChartDoc.ClonedSeries.ContainsKey(Series[i].Name))
                    {
                        clonedSeries = true;
                        Series clonedSeriesTemplate = oChartDoc.ClonedSeries[Series[i].Name] as Series;
                        if (clonedSeriesTemplate.Type == SeriesChartType.Pie || clonedSeriesTemplate.Type == SeriesChartType.Doughnut)
                        {
                            // A pie or doughnut template leads to hiding the extra series only
                            // when no set item in the linked grid's panels is drilled or expanded.
                            bool drilledOrExpanded = ChartDoc.LinkedGridDocument.Data.Panels.EnumerateNonBackgroundItems().OfType<SetItem>().FirstOrDefault(item => item.IsDrilled || item.IsExpanded) != null;
                            if (!drilledOrExpanded)
                            {
                                pieSeriesHidden = true;
                            }
                        }
                        ChartDataAdapter.CloneSeriesApppearance(this, clonedSeriesTemplate, Series[i], true, true);
                    }
                    else
                    {
                        // Without a template matching this name, a template is still looked for.
                        // If none is applied, the document type is used, with special empty-point
                        // handling for line types.
                        var done = TrySetClonedAppearance(Series[i]);
                        if (!done)
                        {
                            Series[i].Type = (SeriesChartType)oChartDoc.ChartElementType;
                            if (IsLineType(Series[i]))
                            {
                                // Empty points on line series are treated as zero and drawn with
                                // no border and no marker.
                                Series[i].EmptyPointStyle.BorderWidth = 0;
                                Series[i].EmptyPointStyle.CustomAttributes = "EmptyPointValue = Zero";
                                Series[i].EmptyPointStyle.MarkerStyle = MarkerStyle.None;
                            }
                            HandleSeriesColorChanged(Series[i]);
                            HandleSeriesTypeChanged(Series[i], Series[i].Type);
                        }
                        else
                        {
                            HandleSeriesColorChanged(Series[i]);
                            HandleSeriesTypeChanged(Series[i], Series[i].Type);
                        }
                    }
                }

                // Names are captured first because the loop below removes and reinserts series,
                // which shifts indexes during the pass.
                var seriesNamesState = new string[Series.Count];
                for (int i = 0; i < Series.Count; i++)
                    seriesNamesState[i] = Series[i].Name;

                // Saved positions are restored for existing charts, or for new template charts
                // whose ordering was changed.
                if (!oChartDoc.IsNewTemplateChart || oChartDoc.IsOrderingChanged)
                {
                    for (int i = 0; i < seriesNamesState.Length; i++)
                    {
                        if (oChartDoc.ClonedSeriesPositions.ContainsKey(seriesNamesState[i]))
                        {
                            int prevIndex = (int)oChartDoc.ClonedSeriesPositions[seriesNamesState[i]];

                            if (prevIndex != i)
                            {
                                var ser = Series[seriesNamesState[i]];
                                Series.Remove(ser);
                                // The target index is clamped to the collection's bounds. For
                                // example, a saved index of 7 with 3 series left after removal
                                // inserts at 3 (the end), and a negative index inserts at 0.
                                Series.Insert(Math.Min(Math.Max(0, prevIndex), Series.Count), ser);
                            }
                        }

                    }
                }

                //seems to be pie, so we only leave one series enabled
                if (pieSeriesHidden)
                {
                    // Worked out before the loop, so the warning reflects how many series were
                    // enabled before the non-pie ones are switched off.
                    bool showMessageMaybe = this.Series.Count > 1 && !OneSeriesEnabled(this.Series);
                    for (int i = 0; i < this.Series.Count; ++i)
                    {
                        if (Series[i].Type != SeriesChartType.Pie && Series[i].Type != SeriesChartType.Doughnut)
                            this.Series[i].Enabled = false;
                    }
                    if (showMessageMaybe)
                    {
                        messageShown = true;
                        MessageBox.Show("Charts of type 'Pie' or 'Doughnut' may not contain more than one series.  Only the first series will be visible and the rest will be hidden.", "Hiding series", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                }

                bool savedasPie = (HasPieOrDuognut(this.Series));
                var lastLoadedWereSomePie = this.HasPieOrDuognut(oChartDoc.ClonedSeries);
                // A non-null result for the cloned series, when the current series are not pie,
                // gives every series the document type. Only the first series is set up as slices,
                // and the rest are disabled.
                if (!savedasPie && lastLoadedWereSomePie != null && Series.Count > 0)
                {
                    for (int i = 0; i < Series.Count; ++i)
                    {
                        Series[i].Type = (SeriesChartType)oChartDoc.ChartElementType;
                        if (i == 0)
                        {
                            if (Series[i].Points.Count > 0)
                                SetPiePropertiesAndColors(Series[i]);
                        }
                        else
                        {
                            Series[i].Enabled = false;
                        }
                    }
                }

                // Charts with no template and no pie history simply take the document type.
                if (!clonedSeries && !savedasPie && lastLoadedWereSomePie == null)
                {
                    for (int i = 0; i < this.Series.Count; ++i)
                    {
                        Series[i].Type = (SeriesChartType)oChartDoc.ChartElementType;

                        // On a dummy chart, line series without a PixelPointWidth attribute get a
                        // border width of 2.
                        if ((IsLineType(Series[i]) && string.IsNullOrEmpty(Series[i]["PixelPointWidth"])) && isDummyChart)
                            Series[i].BorderWidth = 2;
                    }
                }

                if (savedasPie)
                {
                    // The warning is shown only once, and only when the rows panel has content and
                    // more than one series is enabled.
                    if (this.Series.Count > 1 && !oChartDoc.LinkedGridDocument.Data.Panels.Get<LanveRel.IntelliAppServices.Data.Panels.RowsPanel>().IsEmpty && !OneSeriesEnabled(this.Series) && !messageShown)
                    {
                        MessageBox.Show("Charts of type 'Pie' or 'Doughnut' may not contain more than one series.  Only the first series will be visible and the rest will be hidden.", "Hiding series", MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    }
                    bool seriesEnabled = false;
                    if (!pieSeriesHidden)
                    {

                        // The first pie or doughnut series stays enabled if the document type is a
                        // pie. Later series are disabled, and any of them still typed as pie or
                        // doughnut become columns. If the document type is not a pie, every pie
                        // series keeps its current state.
                        for (int i = 0; i < this.Series.Count; ++i)
                        {
                            if (!seriesEnabled && (Series[i].Type == SeriesChartType.Pie || Series[i].Type == SeriesChartType.Doughnut))
                            {
                                if (((SeriesChartType)oChartDoc.ChartElementType).IsPie())
                                {
                                    seriesEnabled = true;
                                    Series[i].Enabled = true;
                                }
                            }
                            else
                            {
                                Series[i].Enabled = false;
                                if (Series[i].Type == SeriesChartType.Pie || Series[i].Type == SeriesChartType.Doughnut)
                                {
                                    Series[i].Type = SeriesChartType.Column;
                                }
                            }
                        }
                    }
                }

                //set the proper theme as the dundas antialising
                if (Series.Count > 0 && !savedasPie)
                {
                    // Above oMaxElementsToShow points, antialiasing is turned off when there are
                    // more than 50 points and set to All otherwise. At or below that limit only
                    // graphics are smoothed.
                    if (Series[0].Points.Count > oMaxElementsToShow)
                    {
                        if (Series[0].Points.Count > 50)
                            this.AntiAliasing = Dundas.Charting.WinControl.AntiAliasing.None;
                        else
                        {
                            this.AntiAliasing = Dundas.Charting.WinControl.AntiAliasing.All;
                            // Text antialiasing is removed when the chart background's alpha is 0
                            // (fully transparent) and added when it is not.
                            if (oChartDoc.Theme[ThemeBodyColorDefs.ChartBackground].MainColor.A == 0)
                                this.AntiAliasing &= ~AntiAliasing.Text;
                            else
                                this.AntiAliasing |= AntiAliasing.Text;
                        }
                    }
                    else
                    {
                        this.AntiAliasing = Dundas.Charting.WinControl.AntiAliasing.Graphics;
                        if (oChartDoc.Theme[ThemeBodyColorDefs.ChartBackground].MainColor.A == 0)
                            this.AntiAliasing &= ~AntiAliasing.Text;
                        else
                            this.AntiAliasing |= AntiAliasing.Text;
                    }
                }

                //check for any seriesOnSeconadaryYAxis
                UpdateSeriesOnSecondaryYAxis();

                // With cloned templates, the document's chart type is taken from the first enabled
                // series so that it matches what is displayed.
                if (clonedSeries)
                {
                    for (int i = 0; i < Series.Count; i++)
                    {
                        if (Series[i].Enabled)
                        {
                            oChartDoc.ChartElementType = (int)Series[i].Type;
                            break;
                        }
                    }
                }

                //special case for dummy data
                if (Series.Count > 0 && IsPieType(Series[0]) && ((Series[0].Points.Count == 0) || (Series[0].Points.Count == 1 && Series[0].Points[0].Empty)))
                {
                    // A pie whose first series has no points, or a single empty point, shows the
                    // dummy chart and returns early. Formatting, Y-axis labels and selection
                    // restore are skipped.
                    SetDummyChart();
                    this.ChartAreas[0].ReCalc();
                    this.oOwner.MakeDirty(false);
                    return;
                }

                if (isDummyChart)
                    RefineDummyChart();

                // Formatting runs after all type and colour changes, and the area is recalculated
                // before the Y-axis labels are updated and the selection is restored.
                ChartDBF.TryUpdateFormattingProperties(this);

                this.ChartAreas[0].ReCalc();
                UpdateYaxisLabels();
                this.ChartDoc.DataSelection.RestoreSelection();

                this.oOwner.MakeDirty(false);
            }
            catch (Exception ex)
            {
                // The owner is not given MakeDirty(false) on this path.
                SetDummyChart();
                ErrorReporting.ReportException(new PrismExceptionWrap(ex, true, "ChartView.GridpoPulaitionDone"));
            }
        }

        /// <summary>
        /// Returns true when appearance was taken from a cloned template, and false when there are
        /// no templates or none matches.
        /// </summary>
        private bool TrySetClonedAppearance(Series series)
        {
            if (oChartDoc.ClonedSeries.Count > 0)
            {
                // For a pie or doughnut document only the first entry produced by the enumerator
                // is used. True is returned even if that entry is not pie-typed, in which case
                // nothing is copied.
                if (oChartDoc.ChartElementType == (int)SeriesChartType.Pie || oChartDoc.ChartElementType == (int)SeriesChartType.Doughnut)
                {
                    IDictionaryEnumerator enumerator = oChartDoc.ClonedSeries.GetEnumerator();
                    if (enumerator.MoveNext())
                    {
                        var template = enumerator.Value as Series;
                        if (IsPieType(template))
                            ChartDataAdapter.CloneSeriesApppearance(this, template, series, true, false);
                        return true;
                    }
                    else
                        return false;
                }
                else
                {
                    for (int i = 0; i < this.Series.Count; ++i)
                    {

                        // Matches the template by series name. The last two copy arguments are
                        // true only when the chart has exactly one series.
                        Series template = oChartDoc.ClonedSeries.Values.OfType<Series>().FirstOrDefault(s => s.Name == series.Name);
                        if (template != null)
                        {
                            ChartDataAdapter.CloneSeriesApppearance(this, template, series, this.Series.Count == 1, this.Series.Count == 1);
                            return true;
                        }
                    }
                }

            }
            return false;
        }


        /// <summary>
        /// Four base tuples, each holding three colours parsed from hex strings and converted to
        /// GDI colours. The array is rebuilt and stored in _paletteBaseColors on every read. Entry
        /// 0 feeds the pie remainder palette, and the first colour of entry 3 marks the dominant
        /// slice.
        /// </summary>
        internal static Tuple<System.Drawing.Color, System.Drawing.Color, System.Drawing.Color>[] PaletteBaseColors
        {
            get
            {
                _paletteBaseColors = new Tuple<System.Drawing.Color, System.Drawing.Color, System.Drawing.Color>[]{
                    new Tuple<System.Drawing.Color, System.Drawing.Color,System.Drawing.Color>(
                        ((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#3BC1E0")).ConvertToGdi(),
                        ((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#19849D")).ConvertToGdi(),
                        ((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#0E4D5B")).ConvertToGdi()
                    ),
                    new Tuple<System.Drawing.Color, System.Drawing.Color,System.Drawing.Color>(
                        ((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#E93DA7")).ConvertToGdi(),
                        ((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#C21681")).ConvertToGdi(),
                        ((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#660B45")).ConvertToGdi()
                    ),
                    new Tuple<System.Drawing.Color, System.Drawing.Color,System.Drawing.Color>(
                        ((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#BDBDBD")).ConvertToGdi(),
                        ((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#969696")).ConvertToGdi(),
                        ((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#646464")).ConvertToGdi()
                    ),
                     new Tuple<System.Drawing.Color, System.Drawing.Color,System.Drawing.Color>(
                        ((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#CAF440")).ConvertToGdi(),
                        ((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#98C50B")).ConvertToGdi(),
                        ((System.Windows.Media.Color)System.Windows.Media.ColorConverter.ConvertFromString("#607D08")).ConvertToGdi()
                    ) };
                return _paletteBaseColors;
            }
        }

        internal System.Drawing.Color[] GetSeriesColors()
        {
            return GetSeriesColors(SeriesCount);
        }

        /// <summary>
        /// A non-custom scheme uses the shared palette with 220 as its last argument. A custom
        /// scheme on a new template without set colours generates a palette from the base colours,
        /// and other custom charts extend the colours held in SeriesColors.
        /// </summary>
        internal System.Drawing.Color[] GetSeriesColors(int seriescount)
        {
            if (oChartDoc.ColorScheme != PrismChartColorPalette.Custom)
                return CommonFunctions.GetPallete(oChartDoc.ColorScheme, seriescount, 220);
            else
            {
                if (oChartDoc.IsNewTemplateChart && !oChartDoc.IsSeriesColorSet)
                {
                    if (IsPie && seriescount > 0)
                    {
                        // Starting at int.MinValue means the first point always becomes the
                        // highest. For a pie, seriescount equals the first series' point count, so
                        // each index names a point.
                        double MaxPointY = int.MinValue;
                        double Sum = 0;
                        double percentage = 0;
                        DataPoint highestValuePoint = null;
                        DataPoint dp = null;

                        //calculate the sum of all the points and keep track of the highest, and we are done here.
                        for (int i = 0; i < seriescount; ++i)
                        {
                            dp = Series[0].Points[i];
                            if (dp.YValues[0] > MaxPointY)
                            {
                                highestValuePoint = dp;
                                MaxPointY = dp.YValues[0];
                            }
                            Sum += dp.YValues[0];
                        }

                        // A sum of zero leaves the percentage at 0, so only the count test below
                        // can trigger the highlight.
                        if (Sum != 0)
                            percentage = Math.Abs(MaxPointY / Sum);

                        // For example, values 10, 30, 5 and 5 sum to 50, and 30/50 = 0.6 is above
                        // 0.5. Three colours are generated from base entry 0, and the highlight
                        // colour is inserted at index 1, the position of the 30 point.
                        if (seriescount > 6 || percentage > 0.50) //there is a good chance that many colors/pieces are going to break the pie or there is one piece taking more than half of the pie's magnitude.
                        {
                            var result = Theme.GeneratePallete(seriescount - 1, new Tuple<System.Drawing.Color, System.Drawing.Color, System.Drawing.Color>[] { PaletteBaseColors[0] }, forcemongo: true).ToList();
                            result.Insert(Series[0].Points.IndexOf(highestValuePoint), PaletteBaseColors[3].Item1);
                            return result.ToArray();
                        }
                    }

                    return Theme.GeneratePallete(seriescount, PaletteBaseColors, forcemongo: false);
                }
                else
                {
                    if (oChartDoc.IsSeriesColorSet)
                        return Theme.GeneratePallete(SeriesColors, seriescount);
                    else
                        return Theme.GeneratePallete(SeriesColors, seriescount);
                }
            }
        }

        //When a report file has multiple charts (especially some without explicitly stored theme plugin info stored in the file)
        //we need to take the potential state of some series (because they have no own N of points in the data)
        //where they could have used the (now shrinked) whole color palette.
        //But no need to do this for pie chart types, as their series have no own points actually, so this would simply break them
        //as those colors would be also shinked then. (SeriesForColorDef:Points vs SeriesForColorDef:Series)
        System.Drawing.Color[] SeriesColors
        {
            get
            {
                // Without cloned templates, the shared palette is repeated in order: index i takes
                // entry i modulo the palette length. Zero series give an empty array.
                if (this.oChartDoc.ClonedSeries == null || this.oChartDoc.ClonedSeries.Count == 0)
                {
                    if (SeriesCount == 0)
                        return new System.Drawing.Color[0];

                    if (SeriesCount > Theme.pallete6.Length)
                    {
                        var acumulatedpallete = new List<System.Drawing.Color>(SeriesCount);

                        for (int i = 0; i < this.SeriesCount; i++)
                            acumulatedpallete.Add(Theme.pallete6[i % Theme.pallete6.Length]);

                        return acumulatedpallete.ToArray();
                    }
                    else
                        return Theme.pallete6.Take(this.SeriesCount).ToArray();
                }
                else if (IsPie)
                {
                    // A pie reuses the point colours of the first cloned series, because its
                    // slices are points, not series.
                    return (from DataPoint p in this.oChartDoc.ClonedSeries.Values.OfType<Series>().First().Points
                            select p.Color).ToArray();
                }
                else return this.oChartDoc.ClonedSeries.Values.OfType<Series>().OrderBy(s => Series.IndexOf(Series.OfType<Series>().First(ss => ss.Name == s.Name))).Select(s => s.Color).ToArray();
            }
        }

        /// <summary>
        /// Retrieves the seriescount depending wether the chart is a pie chart or not.
        /// </summary>
        internal int SeriesCount
        {
            // Reading this when IsPie is true and the chart has no series would fail on Series[0].
            get
            {
                if (this.IsPie)
                    return this.Series[0].Points.Count;
                else
                    return this.Series.Count;
            }
        }

        /// <summary>
        /// Indicates whether its a new template chart or color scheme is not standard.
        /// Some series could be missing/disabled, this way the the others will use a smaller color palette.
        /// </summary>
        internal bool VolatileColors
        {
            // True when the chart is a new template or uses a non-custom scheme, and its series
            // colours have not been set explicitly. For example, a custom scheme on an existing
            // chart gives false.
            get { return (oChartDoc.IsNewTemplateChart || oChartDoc.ColorScheme != PrismChartColorPalette.Custom) && !oChartDoc.IsSeriesColorSet; }
        }

        internal void SetSeriesColors()
        {
            if (VolatileColors)
            {
                // Pie slices take palette colours by point index, while other series get alpha 240
                // of 255 over the palette colour.
                if (IsPie)
                {
                    var clrs = GetSeriesColors();
                    for (int i = 0; i < Series[0].Points.Count; ++i)
                        Series[0].Points[i].Color = clrs[i];
                }
                else
                {
                    var clrs = GetSeriesColors();
                    for (int i = 0; i < Series.Count; ++i)
                        Series[i].Color = Color.FromArgb(240, clrs[i]);
                }
            }
            else
            {
                var allColors = GetSeriesColors();

                // Without volatile colours, each index is handed to SetSeriesColorsV1 together
                // with the full palette.
                for (int i = 0; i < SeriesCount; i++)
                {
                    SetSeriesColorsV1(allColors, i);
                }
            }
        }
    }
}
