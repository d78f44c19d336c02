/*
 * A Dundas chart control that shows a ChartDocument on a canvas inside a ChartContainer with a
 * title box and header buttons. The constructor wires the view to its document, builds the
 * container, and then takes one of two paths. If the document names a grid, it restores the saved
 * chart state and reloads the grid data. If not, it builds a default chart with dummy data from
 * the document. The rest of the file does several jobs. It draws Y-axis labels through the
 * document's value masks and sets menu command state from whether real data is shown. It also
 * sorts series by chart type, saves and restores appearance to a stream, keeps the secondary chart
 * area aligned, and maps label formats both ways.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Linq;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.IO;
using System.Collections.Specialized;

using Prism.Runtime.Base;
using LanveRel.Visualization.Chart;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;

using LanveRel.InformationSharing.Documents;
using LanveRel.InformationSharing.CanvasViews.Sheet.Chart;


using Dundas.Charting.WinControl;
using LanveRel.InformationSharing.CanvasViews.HeaderButtons;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.InformationSharing.Commands;
using Element=Dundas.Charting.WinControl.ChartElement;
using LanveRel.InformationSharing.Widgets;
using Prism.Runtime.AES;
using LanveRel.InformationSharing.CanvasViews;
using LanveRel.InformationSharing.CanvasViews.TopLayers;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base.Online;
using Prism.Runtime.Common.Resources;
using LanveRel.RepositoryServices;

using LanveRel.IntelliAppServices.Data.Panels.Items;
using LanveRel.IntelliAppServices.Data;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.AES.Documents;

using GChart = Dundas.Charting.WinControl.Chart;
using Axis = Dundas.Charting.WinControl.Axis;
using GGraphics = System.Drawing.Graphics;
using Prism.Runtime.AES.Commands;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.ValueMasks;
using Prism.Runtime.Common;

using Prism.Libraries.QuestionComposition.Data;


namespace LanveRel.InformationSharing.CanvasViews.Sheet {
    public partial class ChartView : CanvasChart, ITitledElement, IElementVisual, IThemedVisual {
        #region variables

        private const string SEPERATE_CHARS = "~_~";
        internal const string CHART_GRID_DATA = "ChartGridData";
        internal const string _DataPointXValueAtt = "xv";

        private int oMemberRowsCount = -1;
        private int oMemberColsCount = -1;

        Color oSelectedSeriesBorder = Color.Black;
        internal string oLastSelectedSeriesName = "";
        int oLastSelectedDataPointIndex = -1;
        Color oLastSelectedBorderColor = Color.Empty;
        Color oLastSelectedColor = Color.Empty;

        bool oIsChartDialogOpen = false;
        Dundas.Charting.WinControl.ChartArea oChartArea;
        Dundas.Charting.WinControl.ChartElementType oSelectedChartElementType = ChartElementType.Nothing;
        internal object oSelectedChartObject = null;

        bool oIsEditDataVisible = true;
        int oMaxElementsToShow = 2000000;

        ChartDataAdapter oChartDataAdapter;
        internal ChartDocument oChartDoc;
        bool _freezed = false;
        ChartMenu oMenu;
        Prism.Runtime.AES.Host.Environment oEnv = null;
        internal HybridDictionary oGroupsSelection;
        /// <summary>
        /// Maps series name to legend text for every series on the secondary Y axis. It is rebuilt
        /// from scratch by UpdateSeriesOnSecondaryYAxis.
        /// </summary>
        Hashtable oSeriesOnSecondaryArea = new Hashtable();
        Size oLastSize = Size.Empty;
        int oMiniSize = 100;
        PrismChartColorPalette oPalette;
        WidgetHeaderPropagator oHeaderPropagator;

        bool oOnLoadFromSerialization = false;
        SeriesAligner oSeriesAligner;
        LanveRel.GridServices.GridData gridData = null;

        /// <summary>
        /// Static, so one palette base-colour table is shared by every ChartView instance.
        /// </summary>
        internal static Tuple<Color, Color, Color>[] _paletteBaseColors;

        string oTmpSeriesName = string.Empty;

        private ChartPaintEventArgs oChartPaintEventArgs = null;
        internal bool oIsInLegend = false;
        bool oLegendMouseDown = false;
        HitTestResult oSelectedHitTestChartObject;
        private float _currTooltippedIndex = Single.MinValue;
        private object _currTooltipped = null;

        #endregion variables

        #region delegates+events
        public delegate void ChartDimensionsModifiedHandler(bool ChangedTo3D);

        /// <summary>
        /// Raised through OnChartDimensionsModified; the argument is true when the chart became 3D.
        /// </summary>
        public event ChartDimensionsModifiedHandler ChartDimensionsModified;

        public delegate void ChartTypeModifiedHandler(SeriesChartType oldType, SeriesChartType newChartType);

        /// <summary>
        /// Raised through OnChartTypeModified with the series type before and after the change.
        /// </summary>
        public event ChartTypeModifiedHandler ChartTypeModified;
        #endregion delegates+events

        #region constructors
        /// <summary>
        /// Runs none of the public constructor's steps, so the document, container, data adapter,
        /// menu and event subscriptions all stay unset here.
        /// </summary>
        protected ChartView() {
            // for clone...

        }

        /// <summary>
        /// Step order matters: document events and the adapter are set up before the container
        /// exists, the container before the header propagator, and the chart content before
        /// oChartArea is cached and commands are synced.
        /// </summary>
        public ChartView(ChartDocument doc, LanveRel.Visualization.Canvas.Canvas c) {
            BackColor = Color.Transparent;
            oEnv = doc.GetEnvironment();
            BackColor = Color.Empty;
            Visible = false;

            // doc is already a ChartDocument, so this stores the same reference; the document then
            // gets a back-reference to this view as its ChartElement.
            oChartDoc = doc as ChartDocument;
            oMenu = new ChartMenu(doc);
            oSeriesAligner = new SeriesAligner();

            doc.DocumentRemoved += new EventHandler(doc_DocumentRemoved);
            oChartDoc.ChartElement = this;
            oChartDataAdapter = new ChartDataAdapter(this, oEnv, doc);
            oChartDataAdapter.SwapRowsAndColumns = false;

            doc.DataFlipped += doc_DataFlipped;
            doc.ContextGained += doc_ContextGained;
            doc.ContextLost += doc_ContextLost;

            this.PostPaint += new Dundas.Charting.WinControl.ChartPaintEventHandler(ChartView_PostPaint);

            this.SizeChanged += new EventHandler(ChartView_SizeChanged);

            // Layout is suspended while title, location, size and hosted control are set, then
            // resumed once so they take effect together.
            oOwner = new ChartContainer(c, oChartDoc.DID);
            oOwner.MinSize = DrawingConstants.WidgetMinSize;
            oOwner.SuspendLayout();
            oOwner.TitleBox.Updating = true;
            oOwner.Title = doc.Title;
            oOwner.TitleBox.Updating = false;

            oOwner.ShowTitleBox = doc.ShowTitle;

            oOwner.Location = doc.Location;
            oOwner.Size = doc.Size;
            oOwner.Control = this;
            oOwner.ResumeLayout();

            oHeaderPropagator = new WidgetHeaderPropagator(oOwner, oOwner.TitleBox, doc.Header);

            // Registers ten header button keys by name; three of them use the button class's type
            // name rather than a literal string.
            oOwner.HeaderButtonsKeys.Add("HeaderButton_Tooltip");
            oOwner.HeaderButtonsKeys.Add("HeaderButton_RefreshWidget");
            oOwner.HeaderButtonsKeys.Add(typeof(PreviousPageButton).Name);
            oOwner.HeaderButtonsKeys.Add(typeof(NextPageButton).Name);
            oOwner.HeaderButtonsKeys.Add(typeof(DrillUpButton).Name);
            oOwner.HeaderButtonsKeys.Add("HeaderButton_SelectionOrientation");
            oOwner.HeaderButtonsKeys.Add("HeaderButton_ClearSelection");
            oOwner.HeaderButtonsKeys.Add("HeaderButton_ScopeInput");
            oOwner.HeaderButtonsKeys.Add("HeaderButton_ManageDataFormatting");
            oOwner.HeaderButtonsKeys.Add("HeaderButton_Menu");

            // The theme border is looked up by chart border and widget definitions; the casts to
            // int truncate, so a diameter of 4.7 becomes 4.
            ThemeBorderDef blfDef = doc.Theme[ThemeBorderDefs.ChartBorder, ThemeBorderDefs.Widget];
            oOwner.CornerDiameter = (int)blfDef.Diameter;
            oOwner.BorderWidth = (int)blfDef.Width;
            oOwner.RoundedCorners = blfDef.RoundedCorners;

            oGroupsSelection = new HybridDictionary();

            // A grid ID that the environment's RDT does not hold is asserted and cleared to null,
            // so the checks below take the no-grid branch.
            if (!string.IsNullOrEmpty(doc.GridID) && !oEnv.RDT.ContainsDocument(doc.GridID)) {
                ErrorReporting.Assert(false, "ChartView", "ctor", "could not locate grid in environment. (is stand alone:" + doc.IsStandAlone + ")");
                doc.GridID = null;
            }

            // Same test as !string.IsNullOrEmpty, so an empty ID also counts as no grid.
            if (doc.GridID != null && doc.GridID.Length > 0) {
                // deserialize from xml, replace data...
                OnDataAttached();

                // The linked grid is fetched from the RDT only for non-standalone documents; if it
                // is still null, the else branch below just refreshes serialization.
                if (doc.LinkedGridDocument == null && !doc.IsStandAlone) {
                    doc.LinkedGridDocument = oEnv.RDT.GetDocument(doc.GridID) as GridDocument;
                }

                if (doc.LinkedGridDocument != null) {
                    // All saved content is loaded except properties matching the Palette, Freezed
                    // and Host wildcards, so those keep this instance's values.
                    Serializer.Content = SerializationContent.All;
                    Serializer.NonSerializableContent = "*.Palette, *.Freezed, *.Host";

                    // The serializer resets the chart before Load, so nothing set earlier in this
                    // constructor survives unless it is in the saved content.
                    Serializer.Reset();

                    StringReader stringReader = null;
                    try {
                        stringReader = new StringReader(doc.SerializationContent.ToString());
                        Serializer.Load(stringReader);

                        // The legend's AutoFitText comes from the document and overrides whatever
                        // the serialized content held.
                        if(Legends.Count > 0) {
                            Legends[0].AutoFitText = oChartDoc.AutoFitText;
                        }

                    } finally {
                        // Runs even if Load throws: the reader is closed and the edit-data flag is
                        // cleared either way.
                        if (stringReader != null) stringReader.Close();
                        oIsEditDataVisible = false;
                    }
                    // The secondary-axis map is rebuilt from the just-loaded series before data is
                    // reapplied.
                    UpdateSeriesOnSecondaryYAxis();
                    // oOnLoad is raised only for the duration of the grid refresh, so the adapter
                    // can tell this load-time refresh from later ones.
                    oChartDataAdapter.oOnLoad = true;
                    ChartGridSourceModified(doc.LinkedGridDocument);
                    oChartDataAdapter.oOnLoad = false;
                    // The document size is applied again after the data refresh, so the saved size
                    // wins over any resize done during loading.
                    oOwner.Size = doc.Size;
                } else {
                    RefreshDocSerialization();
                    oOwner.Size = doc.Size;
                }
            } else {
                // No grid: a "Default" area is created first, because the converter, dummy chart
                // and the lookup below all rely on it.
                ChartAreas.Add("Default");
                this.AntiAliasing = AntiAliasing.All;
                this.TextAntiAliasingQuality = TextAntiAliasingQuality.High;
                DundasChartConvertor.ConvertDocToChart(doc, this, true);
                SetDummyChart();
                OnShowEditButton(false);
            }

            // Cached only when an area exists; in the grid branch the "Default" area comes from
            // the serialized content.
            if (this.ChartAreas.Count > 0) {
                oChartArea = this.ChartAreas["Default"];
            }

            // The ShowLegend command's state is synced to whether the first legend is enabled.
            oChartDoc.DataSelection.Chart = this;
            if (oChartDoc.ContextCommands.ContainsKey("ShowLegend")) {
                (oChartDoc.ContextCommands["ShowLegend"] as Prism.Runtime.AES.Commands.IStateCommand).State
                    = this.Legends[0].Enabled;
            }

            // Formatting commands start disabled; EnableAllFormatingCommands does nothing for
            // read-only documents or outside the UserFront environment.
            EnableAllFormatingCommands(false);
            // A no-results layer covers the widget when a data source is set but no series were
            // produced.
            if (Series.Count == 0 && !string.IsNullOrEmpty(oChartDoc.DataSourceDID)) {
                oOwner.TopLayerElement = new NoResultsLayer(oOwner.Canvas, oChartDoc);
            }

            Init_Drawing();
            Init_MouseHandling();

            // A pending null-view update flagged on the document is completed once here, and the
            // flag is then cleared.
            if (oChartDoc.IsNullViewUpdated) {
                CMD_EndUpdate(null);
                oChartDoc.IsNullViewUpdated = false;
            }

            // Chart exceptions are suppressed except in debug builds.
            this.SuppressExceptions = !CommonConstants.IsDebug;
        }

        #endregion constructors

        #region AxisY
        /// <summary>
        /// Each enabled Y axis gets labels from its own document mask. The mask is passed by ref,
        /// so a mask created on first use is stored back on the document field.
        /// </summary>
        internal void UpdateYaxisLabels() {
            if (ChartAreas[0].AxisY.Enabled != AxisEnabled.False) {
                UpdateYAxisLabels(ChartAreas[0].AxisY, ref oChartDoc.oValueMask);
            }
            if (ChartAreas[0].AxisY2.Enabled != AxisEnabled.False) {
                UpdateYAxisLabels(ChartAreas[0].AxisY2, ref oChartDoc.oValueMaskY2);
            }
        }

        void UpdateYAxisLabels(Axis yAxis, ref IValueMask valueMask) {
            // Custom labels are cleared before any early return, so a logarithmic axis or a zero
            // interval falls back to the chart's default labels.
            yAxis.CustomLabels.Clear();

            if (yAxis.Logarithmic) return;

            double min = yAxis.Minimum;
            double max = yAxis.Maximum;

            // A zero Interval falls back to LabelStyle.Interval. For example, Interval 0 and
            // LabelStyle.Interval 25 give delta 25.
            double delta = (yAxis.Interval == 0) ? yAxis.LabelStyle.Interval : yAxis.Interval;
            if (delta <= 0) return;
            
            // With no mask yet, a number mask is created and written back to the caller's field
            // through ref.
            if(valueMask == null) valueMask = ValueMaskFactory.CreateMask(MaskCategory.Number);
            (valueMask as ValueMask).UseTextRepresantation = true;

            // DecimalPlaces is saved before the loop and restored after it, so the mask's setting
            // is unchanged whatever formatting does in between.
            int decimalPlaces = (valueMask as NumberMask).DecimalPlaces;

            // Steps from the axis minimum to its maximum by one interval, giving one label per
            // tick. Each label spans half an interval on either side of its tick, so with min 0,
            // max 100 and delta 20 the label for 40 covers 30 to 50. If both Interval and
            // LabelStyle.Interval are zero, the method returns above and the chart's own labels are kept.
            for (double l = min; l <= max; l += delta) {
                double from = l - delta / 2;
                double to = l + delta / 2;

                // The tick value is turned into a string in the serialization culture, and the
                // mask then formats that string for display.
                String text = valueMask.GetValue(l.ToString(CommonConstants.Serialization_Culture));

                yAxis.CustomLabels.Add(from, to, text, 0, LabelMark.SideMark);               
            }
              (valueMask as NumberMask).DecimalPlaces = decimalPlaces;
        }

        #endregion AxisY

        #region menu
        /// <summary>
        /// The event is raised only when it has subscribers; otherwise the call does nothing.
        /// </summary>
        internal void OnChartDimensionsModified(bool ChangedTo3D) {
            if (ChartDimensionsModified != null)
                ChartDimensionsModified(ChangedTo3D);
        }

        internal void OnChartTypeModified(SeriesChartType oldType, SeriesChartType newChartType) {
            if (ChartTypeModified != null) {
                ChartTypeModified(oldType, newChartType);
            }
        }

        /// <summary>
        /// Command availability hinges on nullOrNoData, which is true for dummy data or no series.
        /// Flipping and axis customization also need the chart to be non-single-axis.
        /// EditChartWidgetData depends only on the document being standalone and writable.
        /// </summary>
        private void UpdateChartMenu() {
            oMenu.UpdateRefreshItem();
            oMenu.UpdateItems();
            oMenu.UpdateScopeItem();

            bool nullOrNoData = oChartDoc.IsDummyData || Series.Count == 0;
            bool singleAxis = IsSingleAxis;

            oChartDoc.UpdateCommandState("FlipRowsAndColumns", !nullOrNoData && !singleAxis);
            oChartDoc.UpdateCommandState("OpenChartCustomizeAxisWindow", !nullOrNoData && !singleAxis);
            oChartDoc.UpdateCommandState("OpenChartCustomizeWindow", !nullOrNoData);
            oChartDoc.UpdateCommandState("ChangeSeriesOrdering", !nullOrNoData);
            oChartDoc.UpdateCommandState("ShowLegend", !nullOrNoData);
            oChartDoc.UpdateCommandState(SetTypeCommand.Key, !nullOrNoData);
            oChartDoc.UpdateCommandState("EditWidgetData", !nullOrNoData);
            oChartDoc.UpdateCommandState("CustomizeChart", !nullOrNoData);
            oChartDoc.UpdateCommandState("IntelliApp_RefreshElement", !nullOrNoData);
            oChartDoc.UpdateCommandState("EditChartWidgetData", oChartDoc.IsStandAlone && !oChartDoc.ReadOnly);

            // The context-menu ShowLegend command is enabled like the others, and its state
            // mirrors the first legend's Enabled flag.
            if (oChartDoc.ContextCommands.ContainsKey("ShowLegend")) {
                oChartDoc.ContextCommands["ShowLegend"].Enabled = !nullOrNoData;

                (oChartDoc.ContextCommands["ShowLegend"] as Prism.Runtime.AES.Commands.StateCommand).State
                    = this.Legends[0].Enabled;
            }
        }

        #endregion menu

        #region series
        /// <summary>
        /// Doughnut counts as pie here, so pie-specific handling also applies to doughnut series.
        /// </summary>
        internal static bool IsPieType(Series s) {
            return (s.Type == Dundas.Charting.WinControl.SeriesChartType.Pie || s.Type == Dundas.Charting.WinControl.SeriesChartType.Doughnut);
        }

        /// <summary>
        /// Covers Line, Spline, StepLine and FastLine; area types with spline shapes are classified
        /// by IsAreaType instead.
        /// </summary>
        internal static bool IsLineType(Series s) {
            return (s.Type == Dundas.Charting.WinControl.SeriesChartType.Line ||
                    s.Type == Dundas.Charting.WinControl.SeriesChartType.Spline ||
                    s.Type == Dundas.Charting.WinControl.SeriesChartType.StepLine ||
                    s.Type == Dundas.Charting.WinControl.SeriesChartType.FastLine);
        }

        internal static bool IsBubbleType(Series s) {
            return (s.Type == Dundas.Charting.WinControl.SeriesChartType.Bubble);
        }

        internal static bool IsPointType(Series s) {
            return (s.Type == Dundas.Charting.WinControl.SeriesChartType.Point);
        }

        /// <summary>
        /// Includes the stacked and 100%-stacked bar and column variants as well as plain Bar and
        /// Column.
        /// </summary>
        internal static bool IsColumnBarType(Series s) {
            return (s.Type == Dundas.Charting.WinControl.SeriesChartType.Bar ||
                    s.Type == Dundas.Charting.WinControl.SeriesChartType.Column ||
                    s.Type == Dundas.Charting.WinControl.SeriesChartType.StackedBar ||
                    s.Type == Dundas.Charting.WinControl.SeriesChartType.StackedColumn ||
                    s.Type == Dundas.Charting.WinControl.SeriesChartType.StackedBar100 ||
                    s.Type == Dundas.Charting.WinControl.SeriesChartType.StackedColumn100);
        }

        /// <summary>
        /// Includes SplineArea and the stacked and 100%-stacked area variants.
        /// </summary>
        internal static bool IsAreaType(Series s) {
            return (s.Type == Dundas.Charting.WinControl.SeriesChartType.Area ||
                    s.Type == Dundas.Charting.WinControl.SeriesChartType.SplineArea ||
                    s.Type == Dundas.Charting.WinControl.SeriesChartType.StackedArea ||
                    s.Type == Dundas.Charting.WinControl.SeriesChartType.StackedArea100);
        }

        #endregion series

        #region appearance
        /// <summary>
        /// Writes all chart content except the Palette property to the stream at its current
        /// position.
        /// </summary>
        internal void AddAppearanceSerialization(Stream ms, bool isPie) {
            Serializer.Content = SerializationContent.All;
            Serializer.NonSerializableContent = "ChartView.Palette";
            Serializer.Save(ms);
        }

        /// <summary>
        /// Selection is cleared before loading. The stream is rewound to position 0, so a stream
        /// just written by AddAppearanceSerialization loads as is; a non-seekable stream makes Seek
        /// throw.
        /// </summary>
        internal void LoadAppearanceSerialization(Stream ms, bool isPie) {
            DeselectDataPoint();
            DeselectSeries();
            oSelectedChartObject = null;

            Serializer.Content = SerializationContent.All;
            Serializer.NonSerializableContent = "ChartView.Palette";

            ms.Seek(0, SeekOrigin.Begin);
            Serializer.Load(ms);
        }

        #endregion appearance

        /// <summary>
        /// With a second area present, it is given the Default area's outer and inner plot
        /// rectangles so both areas overlay exactly.
        /// </summary>
        internal void UpdateSecondaryArea() {
            if (ChartAreas.Count > 1) {
                ChartAreas[1].Position.FromRectangleF(ChartAreas["Default"].Position.ToRectangleF());
                ChartAreas[1].InnerPlotPosition.FromRectangleF(ChartAreas["Default"].InnerPlotPosition.ToRectangleF());
            }
        }

        /// <summary>
        /// For pie, the label shows the percentage with two decimals and the axis label on a second
        /// line. Each point from index 1 copies PieLabelStyle from the point before it, so if point
        /// 0 holds value V, every point ends with V. For non-pie, point colours, value labels and
        /// the PieLabelStyle attribute are removed.
        /// </summary>
        internal void UpdatePieSeriesData(Series series, bool ToPie) {
            if (ToPie) {
                series.Label = "#PERCENT{P2}\n#AXISLABEL";
            } else {
                series.Label = "";
            }

            for (int index = 0; index < series.Points.Count; index++) {
                DataPoint point = series.Points[index];
                if (ToPie) {
                    if (index > 0) {
                        point["PieLabelStyle"] = series.Points[index - 1]["PieLabelStyle"];
                    }
                } else {
                    point.Color = Color.Empty;
                    point.BackGradientEndColor = Color.Empty;
                    point.ShowLabelAsValue = false;
                    point.DeleteAttribute("PieLabelStyle");
                }
            }
        }

        /// <summary>
        /// Any format value without a case, including None, maps to ChartConstants.NoFormat.
        /// </summary>
        internal static string GetLabelFormat(LabelsFormat format) {
            switch (format) {
                case LabelsFormat.Currency:
                    return ChartConstants.CurrencyLabelFormat;
                case LabelsFormat.CurrencyRounded:
                    return ChartConstants.CurrencyLabelFormatRounded;
                case LabelsFormat.Scientific:
                    return ChartConstants.ScientificNotationLabelFormat;
                case LabelsFormat.ScientificRounded:
                    return ChartConstants.ScientificNotationLabelFormatRounded;
                case LabelsFormat.Precent:
                    return ChartConstants.PercentLabelFormat;
                case LabelsFormat.PrecentRounded:
                    return ChartConstants.PercentLabelFormatRounded;
                default:
                    return ChartConstants.NoFormat;
            }
        }

        /// <summary>
        /// Reverse of the overload above; null or any unmatched string yields LabelsFormat.None.
        /// </summary>
        internal static LabelsFormat GetLabelFormat(string format) {
            switch (format) {
                case ChartConstants.CurrencyLabelFormat:
                    return LabelsFormat.Currency;
                case ChartConstants.CurrencyLabelFormatRounded:
                    return LabelsFormat.CurrencyRounded;
                case ChartConstants.ScientificNotationLabelFormat:
                    return LabelsFormat.Scientific;
                case ChartConstants.ScientificNotationLabelFormatRounded:
                    return LabelsFormat.ScientificRounded;
                case ChartConstants.PercentLabelFormat:
                    return LabelsFormat.Precent;
                case ChartConstants.PercentLabelFormatRounded:
                    return LabelsFormat.PrecentRounded;
                default:
                    return LabelsFormat.None;
            }
        }

        /// <summary>
        /// The table is replaced rather than cleared, so series moved off the secondary axis
        /// disappear from it. Hashtable.Add throws if two secondary series share a name.
        /// </summary>
        private void UpdateSeriesOnSecondaryYAxis() {
            oSeriesOnSecondaryArea = new Hashtable();
            for (int i = 0; i < Series.Count; i++) {
                if (Series[i].YAxisType == AxisType.Secondary) {
                    oSeriesOnSecondaryArea.Add(Series[i].Name, Series[i].LegendText);
                }
            }
        }

        /// <summary>
        /// Sets the same enabled state on all eight font and colour commands, unless the document
        /// is read-only or the environment type is not UserFront.
        /// </summary>
        private void EnableAllFormatingCommands(bool enable) {
            if (oChartDoc.ReadOnly || Environment.Type != PrismEnvironmentType.UserFront)
                return;

            oChartDoc.ContextCommands["ChangeFont"].Enabled = enable;
            oChartDoc.ContextCommands["ChangeFontName"].Enabled = enable;
            oChartDoc.ContextCommands["ChangeFontSize"].Enabled = enable;
            oChartDoc.ContextCommands["ChangeFontToBold"].Enabled = enable;
            oChartDoc.ContextCommands["ChangeFontToItalic"].Enabled = enable;
            oChartDoc.ContextCommands["ChangeFontToUnderline"].Enabled = enable;
            oChartDoc.ContextCommands["ChangeFontColor"].Enabled = enable;
            oChartDoc.ContextCommands["ChangeBackColor"].Enabled = enable;            
        }
    }
}
