/*
 * Connects a chart control to its ChartDocument. It loads chart state from a stream, writes the
 * whole chart back into the document as text, fills in grey placeholder series when there is no
 * real data, and copies title, legend and axis styling from the document. It binds to the linked
 * grid report through a GridData attached under CHART_GRID_DATA and listens for PopulationDone.
 * Dispose undoes that binding and every document, paint and size subscription. Context events
 * enable the font and number-format commands that fit the selected chart object, and the
 * element-visual members expose the owning element, the document and the Freezed flag that guards
 * the context handlers against re-entry.
 */
#region Using directives
using System;
using System.IO;
using System.Text;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using Cursor=System.Windows.Forms.Cursor;
using Environment=Prism.Runtime.AES.Host.Environment;
using System.Drawing;
using System.Xml.Linq;

using LanveRel.Visualization;
using LanveRel.Visualization.Chart;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;

using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.Documents;

using LanveRel.GridServices;

using Prism.Runtime.AES;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.AES.IntelliTheme;

using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Runtime.Common;
using Prism.Runtime.AES.Host;

using LanveRel;
using Prism.Runtime.Base;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.AES.Documents;
using Dundas.Charting.WinControl.Design;
#endregion

namespace LanveRel.InformationSharing.CanvasViews.Sheet
{
    /// <summary>
    /// This class holds the chart that is presented inside a sheet.
    /// </summary>
    public partial class ChartView : CanvasChart, ITitledElement, IElementVisual, IThemedVisual
    {
        #region Own methods
        /// <summary>
        /// Restores the chart from a stream that the caller owns. The stream is neither rewound nor
        /// closed here, so the caller must position it at the start of the saved data.
        /// </summary>
        private void UpdateViewFromDocDataSerialization(MemoryStream stream, Boolean isTamplate)
        {
            // With isTamplate true the data goes through the base class's LoadTemplate; otherwise
            // the base Serializer loads the full saved chart.
            if (isTamplate)
                base.LoadTemplate(stream);
            else
                base.Serializer.Load(stream);
        }

        /// <summary>
        /// refresh serialization data on the chart document.  The only problem is that the altered chart
        /// does not draw in document view when the document is saved while the chart is in minimum size.
        /// This problem is related to an error in the chart control.  When the chart is saved the chart is
        /// serializated over itself, and not over another control create just for that reason.
        /// </summary>
        internal void RefreshDocSerialization()
        {
            // Declared outside the try so the finally block can close the writer; it stays null if
            // building the StringBuilder throws, and the null check covers that case.
            StringWriter stringWriter = null;
            try
            {
                StringBuilder stringBuilder = new StringBuilder();
                stringWriter = new StringWriter(stringBuilder);

                HasPieOrDuognut(this.Series);
                // SerializationContent.All saves the whole chart, not just its appearance, so
                // reloading it through Serializer.Load rebuilds series and data as well.
                base.Serializer.Content = SerializationContent.All;
                // The wildcard patterns keep every object's Freezed and Host properties out of the
                // output, so this view's own freeze flag and host element are not written into the
                // document.
                base.Serializer.NonSerializableContent = "*.Freezed,*.Host";
                base.Serializer.Save(stringWriter);
                // The document receives the StringBuilder itself; Save has already written the
                // full text into it through stringWriter.
                oChartDoc.SerializationContent = stringBuilder;
            }
            finally
            {
                // Closing the StringWriter leaves the StringBuilder's text intact, so the document
                // keeps its content after this cleanup.
                if (stringWriter != null)
                {
                    stringWriter.Flush();
                    stringWriter.Close();
                }
            }
        }

        /// <summary>
        /// Marks the document as holding placeholder data and replaces every series with sample
        /// values shaped for the chart type: one series of three single-value points for Pie and
        /// Doughnut, otherwise two grey series of five points with four Y values each.
        /// </summary>
        internal void SetDummyChart()
        {
            oChartDoc.IsDummyData = true;
            this.Series.Clear();
            this.Series.Add("series1");
            // The two enums are compared by their numeric values, so the document's
            // ChartElementType numbering must line up with SeriesChartType; the casts at the Type
            // assignments below rely on the same rule.
            if (((int)oChartDoc.ChartElementType != (int)SeriesChartType.Pie) && ((int)oChartDoc.ChartElementType != (int)SeriesChartType.Doughnut))
            {
                // YValuesPerPoint is set before any point is added, so each four-element AddY
                // array fills all Y values of one point; for example, the first point gets 3, 1,
                // 1.2 and 2.5.
                this.Series["series1"].YValuesPerPoint = 4;
                // Series["series1"] and Series[0] are the same series because the collection was
                // just cleared. A chart area named "Default" is assumed to exist.
                this.Series[0].ChartArea = "Default";
                this.Series[0].Points.AddY(new object[] { 3, 1, 1.2, 2.5 });
                this.Series[0].Points.AddY(new object[] { 7, 3, 5.5, 4 });
                this.Series[0].Points.AddY(new object[] { 3, 1, 1.5, 2.1 });
                this.Series[0].Points.AddY(new object[] { 5, 2, 4, 3.2 });
                this.Series[0].Points.AddY(new object[] { 8, 1, 4, 7 });
                // Hidden from the legend so the sample series do not show up as legend entries.
                this.Series[0].ShowInLegend = false;
                this.Series[0].Type = (SeriesChartType)oChartDoc.ChartElementType;
                this.Series[0].Color = Color.DarkGray;
                
                this.Series.Add("series2");
                this.Series["series2"].YValuesPerPoint = 4;
                this.Series[1].ChartArea = "Default";
                this.Series[1].Points.AddY(new object[] { 9, 3, 8, 4 });
                this.Series[1].Points.AddY(new object[] { 4, 2, 2.5, 2.8 });
                this.Series[1].Points.AddY(new object[] { 6, 1, 2, 3 });
                this.Series[1].Points.AddY(new object[] { 2, 0.1, 0.5, 1.9 });
                this.Series[1].Points.AddY(new object[] { 7, 4, 6, 5.5 });
                this.Series[1].Type = (SeriesChartType)oChartDoc.ChartElementType;
                this.Series[1].Color = Color.LightGray;
                this.Series[1].ShowInLegend = false;

                // The axis colours go to the document, not to the chart area, so they travel with
                // the document's stored settings.
                oChartDoc.XAxisColor = System.Drawing.Color.LightGray;
                oChartDoc.YAxisColor = System.Drawing.Color.LightGray;

                // Axis labels on the first chart area are hidden so the sample numbers are not
                // shown; this needs at least one chart area to exist.
                this.ChartAreas[0].AxisX.LabelStyle.Enabled = false;
                this.ChartAreas[0].AxisY.LabelStyle.Enabled = false;
            }
            else
            {
                // Pie and doughnut sample data uses one Y value per point, with each slice styled
                // on its own point rather than by a series colour.
                this.Series["series1"].YValuesPerPoint = 1;
                this.Series[0].ChartArea = "Default";

                // AddY returns the new point's index, which is then used to colour and label that
                // slice; the three calls yield indices 0, 1 and 2.
                int idx = this.Series[0].Points.AddY(new object[] { 3 });
                this.Series[0].Points[idx].Color = Color.WhiteSmoke;
                this.Series[0].Points[idx].LegendText = "Series1";

                idx = this.Series[0].Points.AddY(new object[] { 7 });
                this.Series[0].Points[idx].Color = Color.LightGray;
                this.Series[0].Points[idx].LegendText = "Series2";

                idx = this.Series[0].Points.AddY(new object[] { 3 });
                this.Series[0].Points[idx].Color = Color.Gray;
                this.Series[0].Points[idx].LegendText = "Series3";

                this.Series[0].ShowInLegend = false;
                this.Series[0].Type = (SeriesChartType)oChartDoc.ChartElementType;
            }
        }

        /// <summary>
        /// The order matters: the grid data is detached from the report and its handler removed
        /// first, then the document events, then the adapter's series and the paint and size
        /// handlers. Finally the references are nulled, so a second call skips the guarded blocks.
        /// base.Dispose runs whether disposing is true or false.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (gridData != null)
                {
                    if (oChartDoc != null && oChartDoc.LinkedGridDocument != null)
                    {
                        // The attached grid entry is removed only when this view created or picked
                        // up a GridData, found through the same CHART_GRID_DATA key used when
                        // binding.
                        oChartDoc.LinkedGridDocument.Report.AttachedDataGrids.Remove(CHART_GRID_DATA);
                    }
                    // Removing a newly built delegate works because delegates compare equal by
                    // target and method.
                    gridData.PopulationDone -= new GridPopulationDoneHandler(GridPopulationDone);
                }
                if (oChartDoc !=null)
                {
                    oChartDoc.DocumentRemoved -= new EventHandler(doc_DocumentRemoved);
                    oChartDoc.DataFlipped -= new ChartDocument.FlipDataEventHandler(doc_DataFlipped);
                    oChartDoc.ContextGained -= new ChartDocument.ContextGainedEventHandler(doc_ContextGained);
                    oChartDoc.ContextLost -= new ChartDocument.ContextLostEventHandler(doc_ContextLost);
                    // The grid data is removed from the report only while the linked document is
                    // still registered in oEnv.RDT under its DID.
                    if (oChartDoc.LinkedGridDocument != null && oChartDoc.LinkedGridDocument.Report != null
                        && oEnv.RDT.ContainsDocument(oChartDoc.LinkedGridDocument.DID))
                    {
                        oChartDoc.LinkedGridDocument.Report.RemoveGridData(CHART_GRID_DATA);
                    }
                }
                if (oChartDataAdapter != null)
                {
                    // Clears the series collection held by the data adapter that was handed to the
                    // grid attach command.
                    oChartDataAdapter.oSeriesCollection.Clear();
                }

                PostPaint -= new Dundas.Charting.WinControl.ChartPaintEventHandler(ChartView_PostPaint);
                SizeChanged -= new EventHandler(ChartView_SizeChanged);

                // Nulling these fields makes the null checks above fail on any later call.
                gridData = null;
                oChartDoc = null;
                oChartDataAdapter = null;
            }
            base.Dispose(disposing);
        }
        /// <summary>
        /// This methods handles the grid binding on the chart as well as the databinding.
        /// </summary>
        /// <param name="gDoc"></param>
        private void ChartGridSourceModified(GridDocument gDoc)
        {
            // The handler is removed from the previous GridData first; otherwise reusing the same
            // instance from the report would subscribe GridPopulationDone twice.
            if (gridData != null)
            {
                gridData.PopulationDone -= new GridPopulationDoneHandler(GridPopulationDone);
            }
            // The attach command is obtained from the grid document by name, and it receives the
            // chart's data adapter before it runs.
            AttachGridDataCommand cmd = (AttachGridDataCommand)gDoc.CreateContextCommand("AttachGridData");
            cmd.DataAdapter = oChartDataAdapter;
            // An existing GridData under CHART_GRID_DATA is reused, so a report holds one chart
            // binding under that key; a new one is created only when none is attached.
            if (!gDoc.Report.AttachedDataGrids.Contains(CHART_GRID_DATA))
            {
                gridData = new GridData(CHART_GRID_DATA);
            }
            else
            {
                gridData = gDoc.Report.AttachedDataGrids[CHART_GRID_DATA] as GridData;
            }
            // Subscribing before cmd.Execute means a PopulationDone raised during execution still
            // reaches GridPopulationDone.
            gridData.PopulationDone += new GridPopulationDoneHandler(GridPopulationDone);
            cmd.Execute(gridData);
        }

        /// <summary>
        /// This method allows to preserve the last clicked data point in the chart
        /// </summary>
        /// <param name="seriesName"></param>
        /// <param name="pointIndex"></param>
        private void SelectDataPoint(string seriesName, int pointIndex)
        {
            // The series name and point index together identify the selected point; neither is
            // checked against the chart here.
            oLastSelectedSeriesName = seriesName;
            oLastSelectedDataPointIndex = pointIndex;
        }
        /// <summary>
        /// This method resets the DataPoint selection
        /// </summary>
        private void DeselectDataPoint()
        {
            // -1 and an empty name form the cleared state. The reset happens only when both are
            // set, so a series chosen through SelectSeries, with no point index, keeps its name
            // until DeselectSeries runs.
            if (oLastSelectedDataPointIndex >= 0
                && oLastSelectedSeriesName != null && oLastSelectedSeriesName.Length > 0)
            {
                oLastSelectedDataPointIndex = -1;
                oLastSelectedSeriesName = String.Empty;
            }
        }
        /// <summary>
        /// This method allows to preserve the last clicked Series
        /// </summary>
        /// <param name="seriesName"></param>
        private void SelectSeries(string seriesName)
        {
            // The stored name is read back from the looked-up series rather than taken straight
            // from the argument.
            Series series = Series[seriesName];
            oLastSelectedSeriesName = series.Name;
        }
        /// <summary>
        /// This method resets the Series selection
        /// </summary>
        private void DeselectSeries()
        {
            // Clears only the series name; any stored point index is left as it is.
            if (oLastSelectedSeriesName != null
                && oLastSelectedSeriesName.Length > 0)
            {
                oLastSelectedSeriesName = String.Empty;
            }
        }

        #region Code copied from MyView
        /// <summary>
        /// Selects a value range in the associated report at the specified position. 
        /// (Corrects the position returned by hittest with the member rows and cols count).
        /// </summary>
        /// <param name="row">Row where the range should be selected.</param>
        /// <param name="col">Collumn where the range should be selected.</param>
        /// <param name="accumulate">true if the range should be added to the existing selection, false if we want to clear the current selection.</param>
        private void SelectReportData(int row, int col, bool accumulate)
        {
            // Hit-test positions count only value cells, so the member header rows and columns are
            // added back; for example, row 0 and col 2 with 3 member rows and 1 member column
            // select Matrix[3, 3].
            oChartDoc.LinkedGridDocument.Report.Matrix.SelectRange(oChartDoc.LinkedGridDocument.Report.Matrix[row + oMemberRowsCount, col + oMemberColsCount] as ValueRange, accumulate);
        }
        #endregion Code copied from MyView
        /// <summary>
        /// This method sets chart properties.
        /// </summary>
        /// <param name="doc"></param>
        private void SetChartProperties(ChartDocument doc)
        {
            // The new Series is used only for its Legend property, which names the legend indexed
            // below. The new ChartArea receives the axis styling.
            Series series = new Series();
            ChartArea chartArea = new ChartArea();

            //============Setting Chart Default Values ========================
            // CHART DEFAULT
            // Set titles properties
            this.Titles.Add(doc.TopTitle, Docking.Top, (Font)doc.TopTitleFont, Color.Black);
            // Each call appends one more title, so the four titles go in Top, Bottom, Left, Right
            // order with black text and the document's fonts; calling this again adds further
            // titles.
            this.Titles.Add(doc.BottomTitle, Docking.Bottom, (Font)doc.BottomTitleFont, Color.Black);
            this.Titles.Add(doc.LeftTitle, Docking.Left, (Font)doc.LeftTitleFont, Color.Black);
            this.Titles.Add(doc.RightTitle, Docking.Right, (Font)doc.RightTitleFont, Color.Black);
            //Set legends properties
            this.Legend.Font = (Font)doc.LegendFont;

            // CHART AREA 1
            chartArea.AxisX.LabelStyle.Font = (Font)doc.XAxisFont;
            chartArea.AxisX2.LabelStyle.Font = (Font)doc.X2AxisFont;
            chartArea.AxisY.LabelStyle.Font = (Font)doc.YAxisFont;
            chartArea.AxisY2.LabelStyle.Font = (Font)doc.Y2AxisFont;
            //==================================================================

            //=========================== Applying what is in Database ============================
            this.Legend.BackColor = doc.LegendBackColor;

            // Axis line, grid colour and thickness values are copied one-for-one for X, X2, Y and
            // Y2 from the document's stored settings.
            chartArea.AxisX.LineColor = doc.XAxisColor;
            chartArea.AxisX2.LineColor = doc.X2AxisColor;
            chartArea.AxisY.LineColor = doc.YAxisColor;
            chartArea.AxisY2.LineColor = doc.Y2AxisColor;

            chartArea.AxisX.MajorGrid.LineColor = doc.XAxisMajorGridLinesColor;
            chartArea.AxisX2.MajorGrid.LineColor = doc.X2AxisMajorGridLinesColor;
            chartArea.AxisY.MajorGrid.LineColor = doc.YAxisMajorGridLinesColor;
            chartArea.AxisY2.MajorGrid.LineColor = doc.Y2AxisMajorGridLinesColor;

            chartArea.AxisX.MinorGrid.LineColor = doc.XAxisMinorGridLinesColor;
            chartArea.AxisX2.MinorGrid.LineColor = doc.X2AxisMinorGridLinesColor;
            chartArea.AxisY.MinorGrid.LineColor = doc.YAxisMinorGridLinesColors;
            chartArea.AxisY2.MinorGrid.LineColor = doc.Y2AxisMinorGridLinesColor;

            chartArea.AxisX.MajorGrid.LineWidth = doc.XAxisMajorGridLinesThickness;
            chartArea.AxisX2.MajorGrid.LineWidth = doc.X2AxisMajorGridLinesThickness;
            chartArea.AxisY.MajorGrid.LineWidth = doc.YAxisMajorGridLinesThickness;
            chartArea.AxisY2.MajorGrid.LineWidth = doc.Y2AxisMajorGridLinesThickness;

            chartArea.AxisX.MinorGrid.LineWidth = doc.XAxisMinorGridLinesThickness;
            chartArea.AxisX2.MinorGrid.LineWidth = doc.X2AxisMinorGridLinesThickness;
            chartArea.AxisY.MinorGrid.LineWidth = doc.YAxisMinorGridLinesThicknesss;
            chartArea.AxisY2.MinorGrid.LineWidth = doc.Y2AxisMinorGridLinesThickness;

            chartArea.AxisX.LineWidth = doc.XAxisThickness;
            chartArea.AxisX2.LineWidth = doc.X2AxisThickness;
            chartArea.AxisY.LineWidth = doc.YAxisThickness;
            chartArea.AxisY2.LineWidth = doc.Y2AxisThickness;

            // The document's draw styles are cast by numeric value, so they must use
            // ChartDashStyle's numbering; the legend docking and border style casts below follow
            // the same rule.
            chartArea.AxisX.LineStyle = (ChartDashStyle)doc.XAxisLineDrawStyle;
            chartArea.AxisX2.LineStyle = (ChartDashStyle)doc.X2AxisLineDrawStyle;
            chartArea.AxisY.LineStyle = (ChartDashStyle)doc.YAxisLineDrawStyle;
            chartArea.AxisY2.LineStyle = (ChartDashStyle)doc.Y2AxisLineDrawStyle;

            Legends[series.Legend].Enabled = doc.LegendVisible;
            // Axis visibility is converted by member name, not by number: the document value's
            // text must name an AxisEnabled member, or Enum.Parse throws ArgumentException.
            chartArea.AxisX.Enabled = (Dundas.Charting.WinControl.AxisEnabled)Enum.Parse(typeof(Dundas.Charting.WinControl.AxisEnabled), doc.XAxisVisible.ToString());
            chartArea.AxisX2.Enabled = (Dundas.Charting.WinControl.AxisEnabled)Enum.Parse(typeof(Dundas.Charting.WinControl.AxisEnabled), doc.X2AxisVisible.ToString());
            chartArea.AxisY.Enabled = (Dundas.Charting.WinControl.AxisEnabled)Enum.Parse(typeof(Dundas.Charting.WinControl.AxisEnabled), doc.YAxisVisible.ToString());
            chartArea.AxisY2.Enabled = (Dundas.Charting.WinControl.AxisEnabled)Enum.Parse(typeof(Dundas.Charting.WinControl.AxisEnabled), doc.Y2AxisVisible.ToString());

            chartArea.AxisX.LabelStyle.Enabled = doc.XAxisLabelsVisible;
            chartArea.AxisX2.LabelStyle.Enabled = doc.X2AxisLabelsVisible;
            chartArea.AxisY.LabelStyle.Enabled = doc.YAxisLabelsVisible;
            chartArea.AxisY2.LabelStyle.Enabled = doc.Y2AxisLabelsVisible;

            // Only the primary X and Y grid visibility comes from the document; X2 and Y2 grids
            // keep their defaults.
            chartArea.AxisX.MajorGrid.Enabled = doc.XAxisMajorGridLinesVisible;
            chartArea.AxisY.MajorGrid.Enabled = doc.YAxisMajorGridLinesVisible;
            chartArea.AxisX.MinorGrid.Enabled = doc.XAxisMinorGridLinesVisible;
            chartArea.AxisY.MinorGrid.Enabled = doc.YAxisMinorGridLinesVisible;

            Legends[series.Legend].Docking = (Dundas.Charting.WinControl.LegendDocking)doc.LegendLocation;

            Legends[series.Legend].BorderStyle = (Dundas.Charting.WinControl.ChartDashStyle)doc.LegendBorderLineDrawStyle;
            Legends[series.Legend].BorderColor = doc.LegendBorderColor;
            Legends[series.Legend].BorderWidth = doc.LegendBorderThickness;
            //============================================================================
        }
        #endregion Own methods



        #region ChartDocument Context Event Handlers

        /// <summary>
        /// This event is triggered when the document gains context.
        /// Enable the document commands here.
        /// </summary>
        private void doc_ContextGained()
        {
            // For editable documents every formatting command starts disabled, so only those
            // re-enabled below for the current selection remain available.
            if (!oChartDoc.ReadOnly)
            {
                oChartDoc.ContextCommands["ChangeFont"].Enabled = false;
                oChartDoc.ContextCommands["ChangeFontToBold"].Enabled = false;
                oChartDoc.ContextCommands["ChangeFontToItalic"].Enabled = false;
                oChartDoc.ContextCommands["ChangeFontToUnderline"].Enabled = false;
                oChartDoc.ContextCommands["ChangeFontName"].Enabled = false;
                oChartDoc.ContextCommands["ChangeFontSize"].Enabled = false;
                oChartDoc.ContextCommands["SetCommaStyle"].Enabled = false;
                oChartDoc.ContextCommands["SetCurrencyStyle"].Enabled = false;
                oChartDoc.ContextCommands["SetPercentageStyle"].Enabled = false;
                oChartDoc.ContextCommands["IncreaseDecimal"].Enabled = false;
                oChartDoc.ContextCommands["DecreaseDecimal"].Enabled = false;
                oChartDoc.ContextCommands["ChangeFontColor"].Enabled = false;
                oChartDoc.ContextCommands["ChangeBackColor"].Enabled = false;
            }

            // A font found on the selected object decides whether the font commands are enabled
            // and what they start from.
            Font font = null;
            if (oSelectedChartObject != null)
            {
                if (oSelectedChartObject is Axis)
                {
                    Axis axis = oSelectedChartObject as Axis;
                    font = axis.LabelStyle.Font;

                    // An axis counts as a value axis when it is the Y or Y2 axis of any chart
                    // area. Those axes get the currency, percentage and decimal commands but not
                    // comma style, while X axes get only the font commands.
                    bool isAxes = false;
                    for (int i = 0; i < ChartAreas.Count; i++)
                    {
                        if (axis == ChartAreas[i].AxisY || axis == ChartAreas[i].AxisY2)
                        {
                            isAxes = true;
                            break;
                        }
                    }

                    if (isAxes)
                    {
                        oChartDoc.ContextCommands["SetCommaStyle"].Enabled = false;
                        oChartDoc.ContextCommands["SetCurrencyStyle"].Enabled = true;
                        oChartDoc.ContextCommands["SetPercentageStyle"].Enabled = true;
                        oChartDoc.ContextCommands["IncreaseDecimal"].Enabled = true;
                        oChartDoc.ContextCommands["DecreaseDecimal"].Enabled = true;
                    }
                }
                else if (oSelectedChartObject is LegendItem)
                {
                    LegendItem legendItem = oSelectedChartObject as LegendItem;
                    // A legend item takes its font from the legend that owns it.
                    font = legendItem.Legend.Font;
                }
                else if (oSelectedChartObject is DataPoint)
                {
                    // A data point enables every number-format command but no font command, since
                    // font stays null.
                    oChartDoc.ContextCommands["SetCommaStyle"].Enabled = true;
                    oChartDoc.ContextCommands["SetCurrencyStyle"].Enabled = true;
                    oChartDoc.ContextCommands["SetPercentageStyle"].Enabled = true;
                    oChartDoc.ContextCommands["IncreaseDecimal"].Enabled = true;
                    oChartDoc.ContextCommands["DecreaseDecimal"].Enabled = true;
                }
                else if (oSelectedChartObject is CustomLabel)
                {
                    CustomLabel customLabel = oSelectedChartObject as CustomLabel;
                    // GetAxis can return null, in which case the label has no font and the font
                    // commands stay disabled.
                    if (customLabel.GetAxis() != null)
                        font = customLabel.GetAxis().LabelStyle.Font;
                }
                else if (oSelectedChartObject is ChartArea)
                {
                    oChartDoc.ContextCommands["ChangeBackColor"].Enabled = true;
                }
                // Every font command is enabled and given the current font through SetFont; each
                // typed command is cast to its ChangeFontCommand base to make that call.
                if (font != null)
                {
                    oChartDoc.ContextCommands["ChangeFont"].Enabled = true;
                    oChartDoc.ContextCommands["ChangeFontToBold"].Enabled = true;
                    oChartDoc.ContextCommands["ChangeFontToItalic"].Enabled = true;
                    oChartDoc.ContextCommands["ChangeFontToUnderline"].Enabled = true;
                    oChartDoc.ContextCommands["ChangeFontColor"].Enabled = true;
                    oChartDoc.ContextCommands["ChangeFontSize"].Enabled = true;
                    oChartDoc.ContextCommands["ChangeFontName"].Enabled = true;
                    (oChartDoc.ContextCommands["ChangeFont"] as ChangeFontCommand).SetFont(font);
                    ((ChangeFontCommand)(oChartDoc.ContextCommands["ChangeFontToBold"] as ChangeFontToBoldCommand)).SetFont(font);
                    ((ChangeFontCommand)(oChartDoc.ContextCommands["ChangeFontToItalic"] as ChangeFontToItalicCommand)).SetFont(font);
                    ((ChangeFontCommand)(oChartDoc.ContextCommands["ChangeFontToUnderline"] as ChangeFontToUnderlineCommand)).SetFont(font);
                    ((ChangeFontCommand)(oChartDoc.ContextCommands["ChangeFontName"] as ChangeFontNameCommand)).SetFont(font);
                    ((ChangeFontCommand)(oChartDoc.ContextCommands["ChangeFontSize"] as ChangeFontSizeCommand)).SetFont(font);
                }
            }
            else
            {
                // With nothing selected, background colour is the only command enabled here.
                oChartDoc.ContextCommands["ChangeBackColor"].Enabled = true;
            }
        }

        /// <summary>
        /// This event is triggered when the document lost its focus.
        /// </summary>
        private void doc_ContextLost()
        {
            // unselect selected object
            oSelectedChartObject = null;

            // Repaints the owning element so the chart is redrawn after the selection is cleared.
            Owner.Invalidate();
        }
        #endregion ChartDocument Context Event Handlers

        #region OnSizeChanged

        protected override void OnSizeChanged(EventArgs e) 
        {
            // Records the owner's size, not this control's, before base.OnSizeChanged raises
            // SizeChanged, so handlers such as ChartView_SizeChanged already see the new value.
            oLastSize = Owner.Size;     //Set the lastSize
                        
            base.OnSizeChanged(e);
        }
        #endregion OnSizeChanged

        #region BaseContainer IElementVisual Members

        /// <summary>
        /// The explicit interface member returns the same ChartDocument as the public Document
        /// property.
        /// </summary>
        IContext IElementVisual.Document
        {
            get { return this.oChartDoc; }
        }

        public Environment Environment
        {
            get { return oEnv; }
        }

        /// <summary>
        /// This method is called after the visual has been placed in a canvas and "OnAttachedToCanvas" has been 
        /// called.
        /// </summary>
        public void HandlePostCreation()
        {
        }

        /// <summary>
        /// This method is called after the visual is placed in a canvas.
        /// </summary>
        public void HandleAfterAttachedToCanvas()
        {
        }

        /// <summary>
        /// At this point the Host shouln't check the canvas states (again) because at this method
        /// the canvas is already in ElementDestroyChildContent state.
        /// </summary>
        public void HandleBeforeDettachedFromCanvas()
        {
        }

        /// <summary>
        /// Backed by _freezed and excluded from chart serialization by the "*.Freezed" pattern; the
        /// context handlers use it to ignore nested calls.
        /// </summary>
        public bool Freezed
        {
            get
            {
                return this._freezed;
            }
            set
            {
                this._freezed = value;
            }
        }

        /// <summary>
        /// Host always returns oOwner, the same element Owner returns; assigning to it has no
        /// effect.
        /// </summary>
        public IElementHostVisual Host
        {
            get
            {
                return oOwner;
            }
            set
            {
            }
        }

        /// <summary>
        /// A call made while the flag is set returns at once. Otherwise the flag is set and cleared
        /// straight away, so it ends false for the next call.
        /// </summary>
        public void HandleGainContext()
        {
            // this is here to prevent the GainContext method from being called
            // twice due to the transition from the ChartDataDialog
            if (this.Freezed)
                return;
            this.Freezed = true;
            this.Freezed = false;
        }

        public void HandleLostContext()
        {
            // this is here to prevent the LostContext method from being called
            // twice due to the transition from the ChartDataDialog
            if (this.Freezed)
                return;

            // The flag stays set while DeselectSeries runs, so any gain or loss call nested inside
            // it returns early. It is cleared afterwards.
            this.Freezed = true;
            DeselectSeries();
            this.Freezed = false;
        }

        /// <summary>
        /// At this point the Host shouln't check the canvas states (again) because at this method
        /// the canvas is already in ElementPreExecute state.
        /// </summary>
        public virtual void HandleCommandBeforeExecution(ICommand command, CommandBeforeExecutionArgs e)
        { 
        }

        #endregion BaseContainer IElementVisual Members

        #region
        /// <summary>
        /// A plain field wrapper: setting a palette does not repaint or re-apply colours here.
        /// </summary>
        public PrismChartColorPalette Palette
        {
            get
            {
                return oPalette;
            }
            set
            {
                oPalette = value;
            }
        }
        #endregion

        #region Own properties

        /// <summary>
        /// Returns the base element. This makes the element navigation much simpler.
        /// </summary>
        public MovableGraphicElement Owner
        {
            get
            {
                return oOwner;
            }
        }

        /// <summary>
        /// Returns the current document in an AES format.
        /// </summary>
        public IContext Document
        {
            get
            {
                return oChartDoc;
            }
        }

        /// <summary>
        /// Returns the current document in a typed chart format.
        /// </summary>
        public ChartDocument ChartDoc
        {
            get
            {
                return oChartDoc;
            }
        }

        public string ContainerEID
        {
            get
            {
                // The container id is read from the owning element each time it is asked for.
                return oOwner.EID;
            }
        }

        /// <summary>
        /// Context Menu of the chart
        /// </summary>
        public override PopupMenuArgs ChartContextMenu
        {
            get
            {
                // The menu is rebuilt through UpdateChartMenu on every read, and each read wraps
                // the same oMenu in a new PopupMenuArgs.
                UpdateChartMenu();
                return new PopupMenuArgs(oMenu);
            }
        }

        /// <summary>
        /// Gets or sets whether the chart dialog is open.
        /// </summary>
        /// <value></value>
        internal bool IsChartDialogOpen
        { 
            // A plain flag with no side effects; the code that opens and closes the chart dialog
            // is responsible for keeping it accurate.
            get { return oIsChartDialogOpen; }
            set { oIsChartDialogOpen = value; }
        }

        #endregion Own properties
    }
}
