/*
 * Hosts a modal editor for a chart's appearance, in either an axes mode or a chart mode, each
 * showing its own set of editor tabs. On opening, the dialog loads a second, off-screen chart from
 * the document's serialized content. With Automatic Preview on, the tab editors change the live
 * view and the second chart keeps the last applied state; turning preview off swaps the two, so
 * edits go to the hidden chart. Edits enable Apply through UpdateChart, and Apply saves the before
 * and after states to temporary files and hands their ids to an undoable command. Closing while
 * Apply is still enabled serializes the kept state back into the view, which discards the pending
 * edits.
 */
using System;
using System.IO;
using System.Drawing;
using System.Windows.Forms;
using Dundas.Charting.WinControl;
using LanveRel.Visualization.Widgets;
using LanveRel.Visualization.Widgets.CommonElements;
using LanveRel.InformationSharing.Documents;
using LanveRel.Visualization.Canvas;
using LanveRel.InformationSharing.Commands;
using LanveRel.InformationSharing.CanvasViews.Sheet;
using Prism.Runtime.Common;
using Prism.Runtime.AES;
using Prism.Runtime.AES.Managers;

namespace LanveRel.InformationSharing.Dialogs.Chart
{
    /// <summary>
    /// Chart Preferences Window
    /// </summary>
    public class ChartPreferences : System.Windows.Forms.Form
    {
        /// <summary>
        /// Gate for the preview check box handler; while it is false, toggling the box neither
        /// swaps the charts nor retargets the editors.
        /// </summary>
        bool oEnableEvents = true;

        /// <summary>
        /// Name lists exposed to other types in the assembly; this class itself does not read them.
        /// </summary>
        internal string[] NumericFormats = new string[]{"Currency", "Decimal", "Scientific", 
															"Fixed-Point", "General", "Number",
															"Percent"};
        internal string[] LabelStyle = new string[]{"Auto", "Top", "Bottom", "Right", "Left", 
														"TopLeft", "TopRight", "BottomLeft", "BottomRight", "Center"};

        public const string NO_BORDER_TEXT = "No Border";
        public const string SOLID_TEXT = "Solid";

        private System.Windows.Forms.Button oApplyButton;
        private System.Windows.Forms.Button oCancelButton;
        private System.Windows.Forms.Button oOkButton;
        private Prodige.Drawing.Canvas canvas7;
        private System.Windows.Forms.TrackBar trackBar12;
        private System.Windows.Forms.Label label47;
        private GradientControl gradientControl8;
        private GradientControl gradientControl9;
        private GradientControl gradientControl10;
        private TemplatesEditor templates1;
        private LegendEditor legend1;
        private DataSeriesEditor dataSeries1;
        private DataLabelsEditor dataLabels1;
        private AreaEditor area1;
        private System.ComponentModel.Container components;
        private System.Windows.Forms.CheckBox oAutoPreviewCheckBox;
        /// <summary>
        /// The live chart being edited. With preview on, every editor change to it shows at once,
        /// and its Owner is marked dirty after changes.
        /// </summary>
        private ChartView oChartView;
        /// <summary>
        /// Set by OK just before it runs Apply, so UpdateClonedChart skips refreshing the clone for
        /// a dialog that the OK button's DialogResult is about to close.
        /// </summary>
        private bool okButtonClicked = false;
        private LineEditor lineEditor1;
        private LabelsEditor labelsEditor1;
        private TitlesEditor titlesEditor1;
        private System.Windows.Forms.TabPage LineTab;
        private System.Windows.Forms.TabPage LabelsTab;
        private System.Windows.Forms.TabPage TitleTab;
        private System.Windows.Forms.TabPage GridLinesTab;
        private System.Windows.Forms.TabPage TickStripTab;
        private GridLinesEditor gridLinesEditor1;
        private TickMarksStripLinesEditor tickMarksStripLinesEditor1;
        private System.Windows.Forms.TabControl TabControl;
        private System.Windows.Forms.TabPage TemplatesTab;
        private System.Windows.Forms.TabPage AreaTab;
        private System.Windows.Forms.TabPage LegendTab;
        private System.Windows.Forms.TabPage DataSeriesTab;
        private System.Windows.Forms.TabPage DataLabelsTab;
        /// <summary>
        /// Fixed at construction. Chooses which editors are shown, loaded and retargeted (five in
        /// axis mode, six in chart mode) and whether Apply stores the template color scheme.
        /// </summary>
        private bool oIsInAxisState = false;
        private System.Windows.Forms.TabPage SeriesMarkerStyleTab;
        private DataSeriesMarkerEditor dataSeriesMarkerEditor1;
        /// <summary>
        /// Second chart, never shown. With preview on it holds the last applied state, which is
        /// restored on cancel. With preview off it holds the pending edits while the view shows
        /// that applied state.
        /// </summary>
        Dundas.Charting.WinControl.Chart oClonedChart;
        public object oSelectedObject;
        /// <summary>
        /// Static, so it is shared by every instance of the dialog; it is true only while a
        /// constructor is running.
        /// </summary>
        public static bool OnLoad = false;
        private bool oOriginalHadPieType = false;
        /// <summary>
        /// Value of the document's IsSeriesColorSet when the dialog opened. CopyCloneToView writes
        /// it back, so restoring the baseline also restores this flag.
        /// </summary>
        private bool _isSeriesColorSetBackup = false;

        /// <summary>
        /// Requires chart.Document to be a ChartDocument: otherwise the as cast gives null and
        /// reading IsSeriesColorSet throws.
        /// </summary>
        public ChartPreferences(ChartView chart, bool isInAxisState)
        {
            // Set before InitializeComponent and cleared only at the end, so the flag covers
            // designer setup, tab loading and the color scheme load.
            OnLoad = true;

            InitializeComponent();

            _isSeriesColorSetBackup = (chart.Document as ChartDocument).IsSeriesColorSet; 
 
            this.ShowInTaskbar = false;
            this.KeyDown += new KeyEventHandler(ChartPreferences_KeyDown);

            // The box is checked before the handler is attached, so this initial state triggers no
            // swap. Preview on means the editors start out writing to the live view.
            oAutoPreviewCheckBox.Checked = true;
            oAutoPreviewCheckBox.CheckedChanged += new EventHandler(oAutoPreviewCheckBox_CheckedChanged);

            oIsInAxisState = isInAxisState;

            oChartView = chart;

            oClonedChart = new Dundas.Charting.WinControl.Chart();

            oOriginalHadPieType = ChartView.HasPieOrDuognut(oChartView.Series);

            // The clone is built from the document's stored serialization rather than from the
            // view, leaving out the Freezed and Host properties; it becomes the baseline that is
            // restored on cancel.
            oClonedChart.Serializer.Content = SerializationContent.All;
            oClonedChart.Serializer.NonSerializableContent = "*.Freezed,*.Host";

            StringReader oStringReader = null;

            oStringReader = new StringReader((chart.Document as ChartDocument).SerializationContent.ToString());
            oClonedChart.Serializer.Load(oStringReader);
            if (oStringReader != null) oStringReader.Close();

            // Edit controls
            VisualStylesPainter.SetVisualStyleSupport(this.oOkButton, true);
            VisualStylesPainter.SetVisualStyleSupport(this.oCancelButton, true);
            VisualStylesPainter.SetVisualStyleSupport(this.oApplyButton, true);
            VisualStylesPainter.SetVisualStyleSupport(this.oAutoPreviewCheckBox, true);

            // Editor tabs display
            if (oIsInAxisState)
            {
                this.Text = "Axes Preferences";

                // Remove the default tabs
                this.TabControl.TabPages.Remove(this.TemplatesTab);
                this.TabControl.TabPages.Remove(this.DataSeriesTab);
                this.TabControl.TabPages.Remove(this.DataLabelsTab);
                this.TabControl.TabPages.Remove(this.AreaTab);
                this.TabControl.TabPages.Remove(this.LegendTab);
                this.TabControl.TabPages.Remove(this.SeriesMarkerStyleTab);
                this.TabControl.TabPages.Remove(this.LineTab);
                this.TabControl.TabPages.Remove(this.GridLinesTab);
                this.TabControl.TabPages.Remove(this.TickStripTab);
                this.TabControl.TabPages.Remove(this.TitleTab);
                this.TabControl.TabPages.Remove(this.LabelsTab);

                // Add 'Axis Preferences' tabs
                this.TabControl.TabPages.Add(this.LineTab);
                this.TabControl.TabPages.Add(this.GridLinesTab);
                this.TabControl.TabPages.Add(this.TickStripTab);
                this.TabControl.TabPages.Add(this.TitleTab);
                this.TabControl.TabPages.Add(this.LabelsTab);

                // Pick a tab currently appropriate
                if (oChartView.oSelectedChartObject != null)
                {
                    if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.Axis)
                        this.TabControl.SelectedTab = this.LineTab;
                    else if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.CustomLabel)
                        this.TabControl.SelectedTab = this.LabelsTab;
                    else if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.LegendItem)
                        this.TabControl.SelectedTab = this.LineTab;
                    else if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.ChartArea)
                        this.TabControl.SelectedTab = this.GridLinesTab;
                    else if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.Grid)
                        this.TabControl.SelectedTab = this.GridLinesTab;
                    else if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.DataPoint)
                        this.TabControl.SelectedTab = this.LabelsTab;
                    else
                        this.TabControl.SelectedTab = this.LineTab;
                }
                else this.TabControl.SelectedTab = this.LineTab;
            }
            else
            {
                // Chart mode removes all eleven tabs and re-adds six: Templates, Data Series,
                // Area, Data Labels, Legend and Series Marker Style.
                this.Text = "Chart Preferences";

                // Remove the 'Axis Preferences' tabs
                this.TabControl.TabPages.Remove(this.LineTab);
                this.TabControl.TabPages.Remove(this.GridLinesTab);
                this.TabControl.TabPages.Remove(this.TickStripTab);
                this.TabControl.TabPages.Remove(this.TitleTab);
                this.TabControl.TabPages.Remove(this.LabelsTab);

                // Remove the default tabs
                this.TabControl.TabPages.Remove(this.TemplatesTab);
                this.TabControl.TabPages.Remove(this.DataSeriesTab);
                this.TabControl.TabPages.Remove(this.DataLabelsTab);
                this.TabControl.TabPages.Remove(this.AreaTab);
                this.TabControl.TabPages.Remove(this.LegendTab);
                this.TabControl.TabPages.Remove(this.SeriesMarkerStyleTab);

                // Add the default tabs
                this.TabControl.TabPages.Add(this.TemplatesTab);
                this.TabControl.TabPages.Add(this.DataSeriesTab);
                this.TabControl.TabPages.Add(this.AreaTab);
                this.TabControl.TabPages.Add(this.DataLabelsTab);
                this.TabControl.TabPages.Add(this.LegendTab);
                this.TabControl.TabPages.Add(this.SeriesMarkerStyleTab);

                // Pick a tab currently appropriate
                if (oChartView.oSelectedChartObject != null)
                {
                    if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.Axis)
                        this.TabControl.SelectedTab = this.AreaTab;
                    else if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.CustomLabel)
                        this.TabControl.SelectedTab = this.AreaTab;
                    else if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.LegendItem)
                        this.TabControl.SelectedTab = this.LegendTab;
                    else if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.ChartArea)
                        this.TabControl.SelectedTab = this.AreaTab;
                    else if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.Grid)
                        this.TabControl.SelectedTab = this.AreaTab;
                    else if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.DataPoint)
                        this.TabControl.SelectedTab = this.DataSeriesTab;
                    else
                        this.TabControl.SelectedTab = this.LineTab;
                }
                else this.TabControl.SelectedTab = this.TemplatesTab;
            }

            // Load the views
            this.UpdateTabs(oChartView);

            // The editors have just been loaded from the live view, which matches the preview-on
            // default. In axis mode a selected Axis or CustomLabel is then focused in the Axes or
            // Labels editor; a label is first resolved to the axis that owns it.
            if (oIsInAxisState)
            {
                if (oChartView.oSelectedChartObject != null)
                {
                    if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.Axis)
                    {
                        Axis axis = oChartView.oSelectedChartObject as Axis;
                        lineEditor1.UpdateAxis(axis);
                    }
                    else if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.CustomLabel)
                    {
                        CustomLabel customLabel = oChartView.oSelectedChartObject as CustomLabel;
                        labelsEditor1.UpdateAxis(customLabel.GetAxis());
                    }
                }
            }
            else
            {
                // Chart mode seeds the template editor with the document's current color scheme;
                // Apply later writes the editor's scheme back to the document.
                this.templates1.LoadColorScheme(oChartView.ChartDoc.ColorScheme);
            }

            // Apply's Enabled state records whether edits are pending. UpdateChart sets it and
            // Apply clears it, and OnClosed reads it to decide whether to restore the baseline.
            this.oApplyButton.Enabled = false;

            OnLoad = false;
        }

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // Managed components are released only when disposing is true; OnClosed calls Dispose
            // itself after the form closes.
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            this.TabControl = new System.Windows.Forms.TabControl();
            this.TemplatesTab = new System.Windows.Forms.TabPage();
            this.templates1 = new LanveRel.InformationSharing.Dialogs.Chart.TemplatesEditor();
            this.TickStripTab = new System.Windows.Forms.TabPage();
            this.tickMarksStripLinesEditor1 = new LanveRel.InformationSharing.Dialogs.Chart.TickMarksStripLinesEditor();
            this.LabelsTab = new System.Windows.Forms.TabPage();
            this.labelsEditor1 = new LanveRel.InformationSharing.Dialogs.Chart.LabelsEditor();
            this.LegendTab = new System.Windows.Forms.TabPage();
            this.legend1 = new LanveRel.InformationSharing.Dialogs.Chart.LegendEditor();
            this.LineTab = new System.Windows.Forms.TabPage();
            this.lineEditor1 = new LanveRel.InformationSharing.Dialogs.Chart.LineEditor();
            this.DataLabelsTab = new System.Windows.Forms.TabPage();
            this.dataLabels1 = new LanveRel.InformationSharing.Dialogs.Chart.DataLabelsEditor();
            this.TitleTab = new System.Windows.Forms.TabPage();
            this.titlesEditor1 = new LanveRel.InformationSharing.Dialogs.Chart.TitlesEditor();
            this.AreaTab = new System.Windows.Forms.TabPage();
            this.area1 = new LanveRel.InformationSharing.Dialogs.Chart.AreaEditor();
            this.DataSeriesTab = new System.Windows.Forms.TabPage();
            this.dataSeries1 = new LanveRel.InformationSharing.Dialogs.Chart.DataSeriesEditor();
            this.GridLinesTab = new System.Windows.Forms.TabPage();
            this.gridLinesEditor1 = new LanveRel.InformationSharing.Dialogs.Chart.GridLinesEditor();
            this.gradientControl10 = new LanveRel.Visualization.Widgets.CommonElements.GradientControl();
            this.gradientControl8 = new LanveRel.Visualization.Widgets.CommonElements.GradientControl();
            this.gradientControl9 = new LanveRel.Visualization.Widgets.CommonElements.GradientControl();
            this.trackBar12 = new System.Windows.Forms.TrackBar();
            this.label47 = new System.Windows.Forms.Label();
            this.canvas7 = new Prodige.Drawing.Canvas();
            this.oApplyButton = new System.Windows.Forms.Button();
            this.oCancelButton = new System.Windows.Forms.Button();
            this.oOkButton = new System.Windows.Forms.Button();
            this.oAutoPreviewCheckBox = new System.Windows.Forms.CheckBox();
            this.SeriesMarkerStyleTab = new System.Windows.Forms.TabPage();
            this.dataSeriesMarkerEditor1 = new LanveRel.InformationSharing.Dialogs.Chart.DataSeriesMarkerEditor();
            this.TabControl.SuspendLayout();
            this.TemplatesTab.SuspendLayout();
            this.TickStripTab.SuspendLayout();
            this.LabelsTab.SuspendLayout();
            this.LegendTab.SuspendLayout();
            this.LineTab.SuspendLayout();
            this.DataLabelsTab.SuspendLayout();
            this.TitleTab.SuspendLayout();
            this.AreaTab.SuspendLayout();
            this.DataSeriesTab.SuspendLayout();
            this.GridLinesTab.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.gradientControl10)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gradientControl8)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.gradientControl9)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar12)).BeginInit();
            this.SeriesMarkerStyleTab.SuspendLayout();
            this.SuspendLayout();
            // 
            // TabControl
            // 
            this.TabControl.Controls.Add(this.TemplatesTab);
            this.TabControl.Controls.Add(this.LabelsTab);
            this.TabControl.Controls.Add(this.LineTab);
            this.TabControl.Controls.Add(this.TitleTab);
            this.TabControl.Controls.Add(this.DataSeriesTab);
            this.TabControl.Controls.Add(this.SeriesMarkerStyleTab);
            this.TabControl.Controls.Add(this.TickStripTab);
            this.TabControl.Controls.Add(this.LegendTab);
            this.TabControl.Controls.Add(this.DataLabelsTab);
            this.TabControl.Controls.Add(this.AreaTab);
            this.TabControl.Controls.Add(this.GridLinesTab);
            this.TabControl.Location = new System.Drawing.Point(8, 8);
            this.TabControl.Name = "TabControl";
            this.TabControl.SelectedIndex = 0;
            this.TabControl.Size = new System.Drawing.Size(472, 416);
            this.TabControl.TabIndex = 0;
            // 
            // TemplatesTab
            // 
            this.TemplatesTab.Controls.Add(this.templates1);
            this.TemplatesTab.Location = new System.Drawing.Point(4, 22);
            this.TemplatesTab.Name = "TemplatesTab";
            this.TemplatesTab.Size = new System.Drawing.Size(464, 390);
            this.TemplatesTab.TabIndex = 0;
            this.TemplatesTab.Text = "Templates";
            // 
            // templates1
            // 
            this.templates1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.templates1.Location = new System.Drawing.Point(0, 0);
            this.templates1.Name = "templates1";
            this.templates1.Size = new System.Drawing.Size(464, 390);
            this.templates1.TabIndex = 0;
            // 
            // TickStripTab
            // 
            this.TickStripTab.Controls.Add(this.tickMarksStripLinesEditor1);
            this.TickStripTab.Location = new System.Drawing.Point(4, 22);
            this.TickStripTab.Name = "TickStripTab";
            this.TickStripTab.Size = new System.Drawing.Size(464, 390);
            this.TickStripTab.TabIndex = 9;
            this.TickStripTab.Text = "Tick Marks & Strip Lines";
            // 
            // tickMarksStripLinesEditor1
            // 
            this.tickMarksStripLinesEditor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.tickMarksStripLinesEditor1.Location = new System.Drawing.Point(0, 0);
            this.tickMarksStripLinesEditor1.Name = "tickMarksStripLinesEditor1";
            this.tickMarksStripLinesEditor1.Size = new System.Drawing.Size(464, 390);
            this.tickMarksStripLinesEditor1.TabIndex = 0;
            // 
            // LabelsTab
            // 
            this.LabelsTab.Controls.Add(this.labelsEditor1);
            this.LabelsTab.Location = new System.Drawing.Point(4, 22);
            this.LabelsTab.Name = "LabelsTab";
            this.LabelsTab.Size = new System.Drawing.Size(464, 390);
            this.LabelsTab.TabIndex = 6;
            this.LabelsTab.Text = "Labels";
            // 
            // labelsEditor1
            // 
            this.labelsEditor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.labelsEditor1.Location = new System.Drawing.Point(0, 0);
            this.labelsEditor1.Name = "labelsEditor1";
            this.labelsEditor1.Size = new System.Drawing.Size(464, 390);
            this.labelsEditor1.TabIndex = 0;
            // 
            // LegendTab
            // 
            this.LegendTab.Controls.Add(this.legend1);
            this.LegendTab.Location = new System.Drawing.Point(4, 22);
            this.LegendTab.Name = "LegendTab";
            this.LegendTab.Size = new System.Drawing.Size(464, 390);
            this.LegendTab.TabIndex = 4;
            this.LegendTab.Text = "Legend";
            // 
            // legend1
            // 
            this.legend1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.legend1.Location = new System.Drawing.Point(0, 0);
            this.legend1.Name = "legend1";
            this.legend1.Size = new System.Drawing.Size(464, 390);
            this.legend1.TabIndex = 0;
            // 
            // LineTab
            // 
            this.LineTab.Controls.Add(this.lineEditor1);
            this.LineTab.Location = new System.Drawing.Point(4, 22);
            this.LineTab.Name = "LineTab";
            this.LineTab.Size = new System.Drawing.Size(464, 390);
            this.LineTab.TabIndex = 5;
            this.LineTab.Text = "Axes";
            // 
            // lineEditor1
            // 
            this.lineEditor1.Dock = System.Windows.Forms.DockStyle.Top;
            this.lineEditor1.Location = new System.Drawing.Point(0, 0);
            this.lineEditor1.Name = "lineEditor1";
            this.lineEditor1.Size = new System.Drawing.Size(464, 392);
            this.lineEditor1.TabIndex = 0;
            // 
            // DataLabelsTab
            // 
            this.DataLabelsTab.Controls.Add(this.dataLabels1);
            this.DataLabelsTab.Location = new System.Drawing.Point(4, 22);
            this.DataLabelsTab.Name = "DataLabelsTab";
            this.DataLabelsTab.Size = new System.Drawing.Size(464, 390);
            this.DataLabelsTab.TabIndex = 2;
            this.DataLabelsTab.Text = "Data Labels";
            // 
            // dataLabels1
            // 
            this.dataLabels1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataLabels1.Location = new System.Drawing.Point(0, 0);
            this.dataLabels1.Name = "dataLabels1";
            this.dataLabels1.Size = new System.Drawing.Size(464, 390);
            this.dataLabels1.TabIndex = 0;
            // 
            // TitleTab
            // 
            this.TitleTab.Controls.Add(this.titlesEditor1);
            this.TitleTab.Location = new System.Drawing.Point(4, 22);
            this.TitleTab.Name = "TitleTab";
            this.TitleTab.Size = new System.Drawing.Size(464, 390);
            this.TitleTab.TabIndex = 7;
            this.TitleTab.Text = "Title";
            // 
            // titlesEditor1
            // 
            this.titlesEditor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.titlesEditor1.Location = new System.Drawing.Point(0, 0);
            this.titlesEditor1.Name = "titlesEditor1";
            this.titlesEditor1.Size = new System.Drawing.Size(464, 390);
            this.titlesEditor1.TabIndex = 0;
            // 
            // AreaTab
            // 
            this.AreaTab.Controls.Add(this.area1);
            this.AreaTab.Location = new System.Drawing.Point(4, 22);
            this.AreaTab.Name = "AreaTab";
            this.AreaTab.Size = new System.Drawing.Size(464, 390);
            this.AreaTab.TabIndex = 3;
            this.AreaTab.Text = "Area";
            // 
            // area1
            // 
            this.area1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.area1.Location = new System.Drawing.Point(0, 0);
            this.area1.Name = "area1";
            this.area1.Size = new System.Drawing.Size(464, 390);
            this.area1.TabIndex = 0;
            // 
            // DataSeriesTab
            // 
            this.DataSeriesTab.Controls.Add(this.dataSeries1);
            this.DataSeriesTab.Location = new System.Drawing.Point(4, 22);
            this.DataSeriesTab.Name = "DataSeriesTab";
            this.DataSeriesTab.Size = new System.Drawing.Size(464, 390);
            this.DataSeriesTab.TabIndex = 1;
            this.DataSeriesTab.Tag = "`";
            this.DataSeriesTab.Text = "Data Series";
            // 
            // dataSeries1
            // 
            this.dataSeries1.BackColor = System.Drawing.SystemColors.Control;
            this.dataSeries1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataSeries1.Location = new System.Drawing.Point(0, 0);
            this.dataSeries1.Name = "dataSeries1";
            this.dataSeries1.Size = new System.Drawing.Size(464, 390);
            this.dataSeries1.TabIndex = 0;
            // 
            // GridLinesTab
            // 
            this.GridLinesTab.Controls.Add(this.gridLinesEditor1);
            this.GridLinesTab.Location = new System.Drawing.Point(4, 22);
            this.GridLinesTab.Name = "GridLinesTab";
            this.GridLinesTab.Size = new System.Drawing.Size(464, 390);
            this.GridLinesTab.TabIndex = 8;
            this.GridLinesTab.Text = "Grid Lines";
            // 
            // gridLinesEditor1
            // 
            this.gridLinesEditor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.gridLinesEditor1.Location = new System.Drawing.Point(0, 0);
            this.gridLinesEditor1.Name = "gridLinesEditor1";
            this.gridLinesEditor1.Size = new System.Drawing.Size(464, 390);
            this.gridLinesEditor1.TabIndex = 0;
            // 
            // gradientControl10
            // 
            this.gradientControl10.CurrentColor = System.Drawing.Color.Green;
            this.gradientControl10.EndColor = System.Drawing.Color.Green;
            this.gradientControl10.OneColorState = true;
            this.gradientControl10.StartColor = System.Drawing.Color.Green;
            // 
            // gradientControl8
            // 
            this.gradientControl8.CurrentColor = System.Drawing.Color.Green;
            this.gradientControl8.EndColor = System.Drawing.Color.Green;
            this.gradientControl8.OneColorState = true;
            this.gradientControl8.StartColor = System.Drawing.Color.Green;
            // 
            // gradientControl9
            // 
            this.gradientControl9.CurrentColor = System.Drawing.Color.Green;
            this.gradientControl9.EndColor = System.Drawing.Color.Green;
            this.gradientControl9.OneColorState = true;
            this.gradientControl9.StartColor = System.Drawing.Color.Green;
            // 
            // trackBar12
            // 
            this.trackBar12.Location = new System.Drawing.Point(0, 0);
            this.trackBar12.Name = "trackBar12";
            this.trackBar12.TabIndex = 0;
            // 
            // label47
            // 
            this.label47.Location = new System.Drawing.Point(0, 0);
            this.label47.Name = "label47";
            this.label47.TabIndex = 0;
            // 
            // canvas7
            // 
            this.canvas7.BackColor = System.Drawing.SystemColors.Window;
            this.canvas7.Location = new System.Drawing.Point(0, 0);
            this.canvas7.Name = "canvas7";
            this.canvas7.TabIndex = 0;
            // 
            // oApplyButton
            // 
            this.oApplyButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.oApplyButton.Location = new System.Drawing.Point(400, 445);
            this.oApplyButton.Name = "oApplyButton";
            this.oApplyButton.TabIndex = 11;
            this.oApplyButton.Text = "Apply";
            this.oApplyButton.Click += new System.EventHandler(this.oApplyButton_Click);
            // 
            // oCancelButton
            // 
            this.oCancelButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.oCancelButton.DialogResult = System.Windows.Forms.DialogResult.Cancel;
            this.oCancelButton.Location = new System.Drawing.Point(320, 445);
            this.oCancelButton.Name = "oCancelButton";
            this.oCancelButton.TabIndex = 10;
            this.oCancelButton.Text = "Cancel";
            // 
            // oOkButton
            // 
            this.oOkButton.Anchor = ((System.Windows.Forms.AnchorStyles)((System.Windows.Forms.AnchorStyles.Bottom | System.Windows.Forms.AnchorStyles.Right)));
            this.oOkButton.DialogResult = System.Windows.Forms.DialogResult.OK;
            this.oOkButton.Location = new System.Drawing.Point(232, 445);
            this.oOkButton.Name = "oOkButton";
            this.oOkButton.TabIndex = 9;
            this.oOkButton.Text = "Ok";
            this.oOkButton.Click += new System.EventHandler(this.oOkButton_Click);
            // 
            // oAutoPreviewCheckBox
            // 
            this.oAutoPreviewCheckBox.Location = new System.Drawing.Point(8, 444);
            this.oAutoPreviewCheckBox.Name = "oAutoPreviewCheckBox";
            this.oAutoPreviewCheckBox.Size = new System.Drawing.Size(120, 24);
            this.oAutoPreviewCheckBox.TabIndex = 12;
            this.oAutoPreviewCheckBox.Text = "Automatic Preview";
            // 
            // SeriesMarkerStyleTab
            // 
            this.SeriesMarkerStyleTab.Controls.Add(this.dataSeriesMarkerEditor1);
            this.SeriesMarkerStyleTab.Location = new System.Drawing.Point(4, 22);
            this.SeriesMarkerStyleTab.Name = "SeriesMarkerStyleTab";
            this.SeriesMarkerStyleTab.Size = new System.Drawing.Size(464, 390);
            this.SeriesMarkerStyleTab.TabIndex = 10;
            this.SeriesMarkerStyleTab.Text = "Series Marker Style";
            // 
            // dataSeriesMarkerEditor1
            // 
            this.dataSeriesMarkerEditor1.Dock = System.Windows.Forms.DockStyle.Fill;
            this.dataSeriesMarkerEditor1.Location = new System.Drawing.Point(0, 0);
            this.dataSeriesMarkerEditor1.Name = "dataSeriesMarkerEditor1";
            this.dataSeriesMarkerEditor1.Size = new System.Drawing.Size(464, 390);
            this.dataSeriesMarkerEditor1.TabIndex = 0;
            // 
            // ChartPreferences
            // 
            this.AutoScaleBaseSize = new System.Drawing.Size(5, 13);
            this.ClientSize = new System.Drawing.Size(488, 478);
            this.Controls.Add(this.oAutoPreviewCheckBox);
            this.Controls.Add(this.oApplyButton);
            this.Controls.Add(this.oCancelButton);
            this.Controls.Add(this.oOkButton);
            this.Controls.Add(this.TabControl);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.Fixed3D;
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.Name = "ChartPreferences";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "Chart Preferences";
            this.Closing += new System.ComponentModel.CancelEventHandler(this.ChartPreferences_Closing);
            this.TabControl.ResumeLayout(false);
            this.TemplatesTab.ResumeLayout(false);
            this.TickStripTab.ResumeLayout(false);
            this.LabelsTab.ResumeLayout(false);
            this.LegendTab.ResumeLayout(false);
            this.LineTab.ResumeLayout(false);
            this.DataLabelsTab.ResumeLayout(false);
            this.TitleTab.ResumeLayout(false);
            this.AreaTab.ResumeLayout(false);
            this.DataSeriesTab.ResumeLayout(false);
            this.GridLinesTab.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.gradientControl10)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gradientControl8)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.gradientControl9)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.trackBar12)).EndInit();
            this.SeriesMarkerStyleTab.ResumeLayout(false);
            this.ResumeLayout(false);

        }
        #endregion

        /// <summary>
        /// Returns the ChartDashStyle names, ordered by value as Enum.GetNames gives them, with the
        /// first entry renamed None. A new array is built on each call, so the renaming never
        /// affects later calls.
        /// </summary>
        internal static string[] DashStyles()
        {
            string[] styles = Enum.GetNames(typeof(ChartDashStyle));
            styles[0] = "None";
            return styles;
        }

        /// <summary>
        /// Clears the combo and, for Gradient or Hatch, enables it and fills it with the
        /// GradientType or ChartHatchStyle names. Any other fill type leaves the combo empty,
        /// disabled and showing None. No item is selected here.
        /// </summary>
        internal static void FiilComboData(FillStyleList type, ref ComboBox cb)
        {
            cb.Items.Clear();
            string[] fillstyles;
            if (type == FillStyleList.Gradient)
                fillstyles = Enum.GetNames(typeof(GradientType));
            else if (type == FillStyleList.Hatch)
                fillstyles = Enum.GetNames(typeof(ChartHatchStyle));
            else
            {
                cb.Text = "None";
                cb.Enabled = false;
                return;
            }
            cb.Enabled = true;
            cb.Items.AddRange(fillstyles);
        }

        /// <summary>
        /// Returns 1 for Gradient, 2 for Hatch and -1 for every other fill type. -1 is the ComboBox
        /// index for no selection, which fits the empty list FiilComboData builds for those types.
        /// </summary>
        internal static int GetDefaultIndex(FillStyleList type)
        {
            if (type == FillStyleList.Gradient)
                return 1;
            else if (type == FillStyleList.Hatch)
                return 2;
            else
                return -1;
        }


        /// <summary>
        /// Loads only the current mode's editors from the given chart; the editors on hidden tabs
        /// are not touched.
        /// </summary>
        internal void UpdateTabs(Dundas.Charting.WinControl.Chart chart)
        {
            // Editor tabs update
            if (oIsInAxisState)
            {
                this.lineEditor1.LoadView(chart);
                this.labelsEditor1.LoadView(chart);
                this.titlesEditor1.LoadView(chart);
                this.tickMarksStripLinesEditor1.LoadView(chart);
                this.gridLinesEditor1.LoadView(chart);
            }
            else
            {
                this.templates1.LoadView(chart);
                this.legend1.LoadView(chart);
                this.dataSeries1.LoadView(chart);
                this.area1.LoadView(chart);
                this.dataLabels1.LoadView(chart);
                this.dataSeriesMarkerEditor1.LoadView(chart);
            }
        }

        /// <summary>
        /// Makes the target area an overlay of the source: same 3D settings, alignment and
        /// position, but transparent with no border and with its X and Y axes hidden. Only the
        /// secondary Y axis is drawn, using the source Y axis grid interval and offset and the
        /// source X axis line color.
        /// </summary>
        internal static void UpdateSecondaryChartArea(ChartArea source, ChartArea target)
        {
            target.Area3DStyle = source.Area3DStyle;
            target.Area3DStyle.PointDepth = source.Area3DStyle.PointDepth;
            target.Area3DStyle.PointGapDepth = source.Area3DStyle.PointGapDepth;
            target.Area3DStyle.RightAngleAxes = source.Area3DStyle.RightAngleAxes;
            target.Area3DStyle.XAngle = source.Area3DStyle.XAngle;
            target.Area3DStyle.YAngle = source.Area3DStyle.YAngle;
            target.Area3DStyle.Perspective = source.Area3DStyle.Perspective;
            target.Area3DStyle.WallWidth = source.Area3DStyle.WallWidth;
            target.Area3DStyle.Clustered = source.Area3DStyle.Clustered;
            target.AlignOrientation = source.AlignOrientation;
            target.AlignType = source.AlignType;
            target.AlignWithChartArea = source.AlignWithChartArea;
            target.EquallySizedAxesFont = source.EquallySizedAxesFont;
            target.BackGradientEndColor = System.Drawing.Color.Transparent;
            target.BackColor = System.Drawing.Color.Transparent;
            target.BorderColor = System.Drawing.Color.Transparent;
            target.BackHatchStyle = ChartHatchStyle.None;
            target.BorderWidth = 0;
            // The position values pass through RectangleF into the target's own position objects,
            // and InnerPlotPosition is copied the same way, so both plot regions line up with the
            // source.
            target.Position.FromRectangleF(source.Position.ToRectangleF());
            target.InnerPlotPosition.FromRectangleF(source.InnerPlotPosition.ToRectangleF());

            target.AxisX.LabelsAutoFit = false;
            target.AxisY.LabelsAutoFit = false;
            target.AxisY2.LabelsAutoFit = false;
            target.AxisX2.LabelsAutoFit = false;

            target.AxisX.Enabled = AxisEnabled.False;
            target.AxisX.MajorGrid.Enabled = false;
            target.AxisX.MajorTickMark.Enabled = false;
            target.AxisX.LabelStyle.Enabled = false;

            target.AxisY.Enabled = AxisEnabled.False;
            target.AxisY.MajorGrid.Enabled = false;
            target.AxisY.MajorTickMark.Enabled = false;
            target.AxisY.LabelStyle.Enabled = false;
            target.AxisY.StartFromZero = source.AxisY.StartFromZero;

            target.AxisY2.MajorGrid.Interval = source.AxisY.MajorGrid.Interval;
            target.AxisY2.IntervalOffset = source.AxisY.IntervalOffset;
            target.AxisY2.Enabled = AxisEnabled.True;
            target.AxisY2.MajorGrid.Enabled = false;
            target.AxisY2.MajorTickMark.Enabled = true;
            target.AxisY2.LineColor = source.AxisX.LineColor;
            target.AxisY2.LabelStyle.FontAngle = 0;
        }

        /// <summary>
        /// When forceSize and preview are both on, the document serialization is first refreshed
        /// from the view; the rest is the same as UpdateChart().
        /// </summary>
        internal void UpdateChart(bool forceSize)
        {
            if (forceSize && this.oAutoPreviewCheckBox.Checked)
                UpdateChartView();

            this.UpdateChart();
        }

        /// <summary>
        /// Called after an edit. It always enables Apply, but only redraws when preview is on,
        /// since with preview off the editors write to the hidden clone. The redraw recalculates
        /// the first chart area, updates the Y axis labels and marks the owner dirty.
        /// </summary>
        internal void UpdateChart()
        {
            oApplyButton.Enabled = true;

            if (this.oAutoPreviewCheckBox.Checked)
            {
                oChartView.ChartAreas[0].ReCalc();
                oChartView.UpdateYaxisLabels();

                oChartView.Owner.MakeDirty(false);
            }
        }

        internal ChartView View
        {
            get
            {
                return oChartView;
            }
        }

        /// <summary>
        /// Reads the view's selection at each call, so it reflects any remapping done by
        /// SetSelectedElement.
        /// </summary>
        internal object SelectedObject
        {
            get
            {
                return this.oChartView.oSelectedChartObject;
            }
        }

        /// <summary>
        /// True means the editors point at the live view; false means they point at the hidden
        /// clone.
        /// </summary>
        internal bool AutoPreview
        {
            get
            {
                return this.oAutoPreviewCheckBox.Checked;
            }
        }

        /// <summary>
        /// Reached only through UpdateChart(true).
        /// </summary>
        private void UpdateChartView()
        {
            oChartView.RefreshDocSerialization();
        }

        /// <summary>
        /// Overwrites the view with the clone. Callers must make sure the clone holds the baseline
        /// first, which is why OnClosed swaps the two when preview is off. The view's serializer is
        /// reset again just before the load, so the view starts from defaults instead of merging
        /// into the edited state.
        /// </summary>
        private void CopyCloneToView()
        {
            oChartView.Serializer.Reset();
            oChartView.Serializer.Content = SerializationContent.All;
            (oChartView.Document as ChartDocument).IsSeriesColorSet = _isSeriesColorSetBackup;

            MemoryStream oAuxMemoryStream = new MemoryStream();

            oClonedChart.Serializer.Content = SerializationContent.All;
            // The ChartView.Palette property is left out on both the save and the load, so the
            // view keeps its current palette.
            oClonedChart.Serializer.NonSerializableContent = "ChartView.Palette";

            oClonedChart.Serializer.Save(oAuxMemoryStream);
            oAuxMemoryStream.Seek(0, System.IO.SeekOrigin.Begin);

            oChartView.Serializer.Content = SerializationContent.All;
            oChartView.Serializer.NonSerializableContent = "ChartView.Palette";

            oChartView.Serializer.Reset();
            oChartView.Serializer.Load(oAuxMemoryStream);

            oAuxMemoryStream.Flush();
            oAuxMemoryStream.Close();

            // Loading replaces the chart's element objects, so the view's selection is remapped to
            // the matching new objects before the owner is marked dirty.
            SetSelectedElement();

            oChartView.Owner.MakeDirty(false);
        }

        /// <summary>
        /// Remaps oSelectedChartObject after a load by matching names and text in the first chart
        /// area. A Grid or ChartArea becomes the area named Default, and a Legend becomes the first
        /// legend; LegendItem and Title selections are left as they are. When no match is found,
        /// the old object stays selected.
        /// </summary>
        private void SetSelectedElement()
        {
            if (oChartView.oSelectedChartObject == null)
                return;

            if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.CustomLabel)
            {
                CustomLabel selectedLabel = oChartView.oSelectedChartObject as CustomLabel;

                Axis selectedAxis = selectedLabel.GetAxis();

                // The break only leaves the label loop, and the first label on an axis with
                // matching text wins. The axis loop keeps going, so if two axes shared a name, a
                // text match on the later one would replace the earlier match.
                for (int k = 0; k < oChartView.ChartAreas[0].Axes.Length; k++)
                {
                    if (selectedAxis.Name.Equals(oChartView.ChartAreas[0].Axes[k].Name))
                    {
                        for (int i = 0; i < oChartView.ChartAreas[0].Axes[k].CustomLabels.Count; i++)
                        {
                            if (oChartView.ChartAreas[0].Axes[k].CustomLabels[i].Text.Equals(selectedLabel.Text))
                            {
                                oChartView.oSelectedChartObject = oChartView.ChartAreas[0].Axes[k].CustomLabels[i];
                                break;
                            }
                        }
                    }
                }
            }
            else if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.Axis)
            {
                Axis selectedAxis = oChartView.oSelectedChartObject as Axis;

                // There is no break here, so if more than one axis carried the selected name, the
                // last one would be chosen.
                for (int k = 0; k < oChartView.ChartAreas[0].Axes.Length; k++)
                {
                    if (selectedAxis.Name.Equals(oChartView.ChartAreas[0].Axes[k].Name))
                    {
                        oChartView.oSelectedChartObject = oChartView.ChartAreas[0].Axes[k];
                    }
                }
            }
            else if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.Grid || oChartView.oSelectedChartObject is Dundas.Charting.WinControl.ChartArea)
                oChartView.oSelectedChartObject = oChartView.ChartAreas["Default"];
            else if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.Legend)
                oChartView.oSelectedChartObject = oChartView.Legends[0];
            else if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.LegendItem)
                return;
            else if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.Title)
                return;
            else if (oChartView.oSelectedChartObject is Dundas.Charting.WinControl.DataPoint)
            {
                DataPoint selectedPoint = oChartView.oSelectedChartObject as DataPoint;
                // A selected point is remapped only when a last-selected series name is recorded
                // and non-empty; that series is then looked up by name in the view.
                if (oChartView.oLastSelectedSeriesName != null && oChartView.oLastSelectedSeriesName.Length > 0)
                {
                    Series currentSeries = oChartView.Series[oChartView.oLastSelectedSeriesName];
                    // Pie and doughnut points must match on both AxisLabel and Label. For example,
                    // a point with axis label Q2 and label 40% selects the new point with that
                    // same pair; with no match, the stale point stays selected. Other chart types
                    // select the series' first point, or keep the old one when the series is
                    // empty.
                    if (currentSeries.Type == SeriesChartType.Pie || currentSeries.Type == SeriesChartType.Doughnut)
                    {
                        for (int i = 0; i < currentSeries.Points.Count; i++)
                        {
                            if (selectedPoint.AxisLabel == currentSeries.Points[i].AxisLabel && selectedPoint.Label.Equals(currentSeries.Points[i].Label))
                            {
                                oChartView.oSelectedChartObject = currentSeries.Points[i];
                                return;
                            }
                        }
                        return;
                    }
                    else if (currentSeries.Points.Count > 0)
                        oChartView.oSelectedChartObject = currentSeries.Points[0];
                }
            }
        }

        /// <summary>
        /// Commits the pending edits. The state before the edits is written from the baseline chart and the
        /// new state from the view, each to a temporary file under a new unique id. Both ids are
        /// then passed to an undoable command.
        /// </summary>
        private void oApplyButton_Click(object sender, System.EventArgs e)
        {
            try
            {
                this.Cursor = Cursors.WaitCursor;

                // With preview on the clone holds the pre-apply state and the view the edits; with
                // preview off it is the other way round. A difference in the 3D flag means the
                // edits changed it.
                Dundas.Charting.WinControl.Chart oRollbackChart = this.oAutoPreviewCheckBox.Checked ? oClonedChart : (Dundas.Charting.WinControl.Chart)oChartView;
                Dundas.Charting.WinControl.Chart oEditedChart = this.oAutoPreviewCheckBox.Checked ? (Dundas.Charting.WinControl.Chart)oChartView : oClonedChart;
                // Only the first chart area's 3D flag is compared. On a difference the view is
                // told the edited value; for example, turning 3D on calls
                // OnChartDimensionsModified(true).
                if (oRollbackChart.ChartAreas[0].Area3DStyle.Enable3D != oEditedChart.ChartAreas[0].Area3DStyle.Enable3D)
                    oChartView.OnChartDimensionsModified(oEditedChart.ChartAreas[0].Area3DStyle.Enable3D);

                bool changedType = false;
                // Only the first series' type is compared, and both charts must have at least one
                // series because Series[0] is read unconditionally. oldType and newType only
                // differ after a mismatch.
                SeriesChartType oldType = oRollbackChart.Series[0].Type;
                SeriesChartType newType = oRollbackChart.Series[0].Type;
                if (oRollbackChart.Series[0].Type != oEditedChart.Series[0].Type)
                {
                    changedType = true;
                    oldType = oRollbackChart.Series[0].Type;
                    newType = oEditedChart.Series[0].Type;
                }

                TemporaryFilesDocument oTempFileDocument = ApplicationInstance.Instance.TemporaryFilesDocument;

                // A fresh GUID is drawn until the temporary file store has no entry with that id,
                // so the rollback file never reuses an existing id.
                string oldTemplagueId = Guid.NewGuid().ToString();

                while (oTempFileDocument.Contains(oldTemplagueId))
                {
                    oldTemplagueId = Guid.NewGuid().ToString();
                }

                System.IO.Stream oRolbackStream = oTempFileDocument.BeginWrite(oldTemplagueId);

                // The pie flag is taken from the clone and the view rather than from the rollback
                // and edited roles. Because it is the OR of both, the result is the same in either
                // preview mode, and it is passed as both the old and the new flag to the command.
                var oldHasPieOrDuognut = ChartView.HasPieOrDuognut(oClonedChart.Series);
                var newHasPieOrDuognut = ChartView.HasPieOrDuognut(oChartView.Series);
                var hasPieChart = oldHasPieOrDuognut || newHasPieOrDuognut;

                oRollbackChart.Serializer.Content = SerializationContent.All;
                oRollbackChart.Serializer.NonSerializableContent = "ChartView.Palette";

                // The rollback is saved from the baseline chart before it is overwritten below.
                oRollbackChart.Serializer.Save(oRolbackStream);
                oTempFileDocument.EndWrite(oldTemplagueId);

                // The baseline now moves forward. With preview on, the view's state is copied into
                // the clone (skipped when OK triggered this). With preview off, the edits held in
                // the clone are loaded into the view. Either way, both charts end up in the edited
                // state.
                if (this.oAutoPreviewCheckBox.Checked)
                    UpdateClonedChart();
                else
                {
                    oClonedChart.Serializer.Content = SerializationContent.All;
                    oClonedChart.Serializer.NonSerializableContent = "ChartView.Palette";

                    MemoryStream oAuxMemoryStream = new MemoryStream();

                    oClonedChart.Serializer.Save(oAuxMemoryStream);
                    oAuxMemoryStream.Seek(0, System.IO.SeekOrigin.Begin);

                    oChartView.Serializer.Load(oAuxMemoryStream);
                    oAuxMemoryStream.Flush();
                    oAuxMemoryStream.Close();
                }

                oApplyButton.Enabled = false;
                
                // Only chart mode has the template editor, so only then is its color scheme stored
                // in the document.
                if (!oIsInAxisState)
                    oChartView.ChartDoc.ColorScheme = this.templates1.ColorScheme;

                oChartView.Owner.MakeDirty(false);

                // Undo support is turned on before Execute; the command later receives the
                // rollback id and the new id.
                SetChartAppearanceChangedCommand oUndoRedoCommand = oChartView.Document.CreateContextCommand("SetChartAppearanceChanged") as SetChartAppearanceChangedCommand;
                oUndoRedoCommand.SupportUndo = true;

                string newTemplagueId = System.Guid.NewGuid().ToString();

                while (oTempFileDocument.Contains(newTemplagueId))
                {
                    newTemplagueId = System.Guid.NewGuid().ToString();
                }

                System.IO.Stream oAuxStream = oTempFileDocument.BeginWrite(newTemplagueId);

                // The after state is written by the view through AddAppearanceSerialization, not
                // by the serializer that wrote the rollback file.
                oChartView.AddAppearanceSerialization(oAuxStream, hasPieChart);

                oTempFileDocument.EndWrite(newTemplagueId);

                oUndoRedoCommand.Execute(oldTemplagueId, newTemplagueId, hasPieChart, hasPieChart);


                // The type change is reported last, after the undo command has been given both
                // states.
                if (changedType)
                    oChartView.OnChartTypeModified(oldType, newType);

                this.oApplyButton.Enabled = false;
            }
            finally
            {
                // The cursor is reset even if saving or the command throws; the exception still
                // propagates.
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Toggling preview swaps the contents of the view and the clone, then points every editor
        /// of the current mode at whichever chart now holds the pending edits. Example: with edits
        /// E shown and baseline B kept, unchecking leaves the view showing B and the editors
        /// working on E in the clone.
        /// </summary>
        private void oAutoPreviewCheckBox_CheckedChanged(object sender, System.EventArgs e)
        {
            if (!oEnableEvents) return;

            this.Cursor = Cursors.WaitCursor;

            this.ReplaceCurrentChart();

            Dundas.Charting.WinControl.Chart current;

            if (this.oAutoPreviewCheckBox.Checked)
                current = oChartView;
            else
                current = oClonedChart;

            // Editor tabs update
            if (oIsInAxisState)
            {
                this.lineEditor1.ChangeChartReference(current);
                this.labelsEditor1.ChangeChartReference(current);
                this.titlesEditor1.ChangeChartReference(current);
                this.tickMarksStripLinesEditor1.ChangeChartReference(current);
                this.gridLinesEditor1.ChangeChartReference(current);
            }
            else
            {
                this.templates1.ChangeChartReference(current);
                this.legend1.ChangeChartReference(current);
                this.dataSeries1.ChangeChartReference(current);
                this.area1.ChangeChartReference(current);
                this.dataLabels1.ChangeChartReference(current);
                this.dataSeriesMarkerEditor1.ChangeChartReference(current);
            }

            // Repaints the owner so the swapped-in state appears at once.
            oChartView.Owner.Invalidate();

            this.Cursor = Cursors.Default;
        }

        /// <summary>
        /// Swaps the serialized contents of the view and the clone through a temporary third chart.
        /// The view is saved into that chart first, then the clone is loaded into the view, then
        /// the saved copy goes into the clone; without the first step the view's state would be
        /// lost. Freezed and Host properties are left out only in the copy taken from the view.
        /// </summary>
        private void ReplaceCurrentChart()
        {
            Dundas.Charting.WinControl.Chart auxChart = new Dundas.Charting.WinControl.Chart();


            oChartView.Serializer.Content = SerializationContent.All;
            oChartView.Serializer.NonSerializableContent = "ChartView.Palette, *.Freezed,*.Host";

            MemoryStream oAuxMemoryStream = new MemoryStream();

            oChartView.Serializer.Save(oAuxMemoryStream);
            oAuxMemoryStream.Seek(0, System.IO.SeekOrigin.Begin);
            auxChart.Serializer.Load(oAuxMemoryStream);
            oAuxMemoryStream.Flush();
            oAuxMemoryStream.Close();

            oClonedChart.Serializer.Content = SerializationContent.All;
            oClonedChart.Serializer.NonSerializableContent = "ChartView.Palette";

            oAuxMemoryStream = new MemoryStream();
            oClonedChart.Serializer.Save(oAuxMemoryStream);
            oAuxMemoryStream.Seek(0, System.IO.SeekOrigin.Begin);
            oChartView.Serializer.Load(oAuxMemoryStream);
            oAuxMemoryStream.Flush();
            oAuxMemoryStream.Close();

            auxChart.Serializer.Content = SerializationContent.All;
            auxChart.Serializer.NonSerializableContent = "ChartView.Palette";

            oAuxMemoryStream = new MemoryStream();
            auxChart.Serializer.Save(oAuxMemoryStream);
            oAuxMemoryStream.Seek(0, System.IO.SeekOrigin.Begin);
            oClonedChart.Serializer.Load(oAuxMemoryStream);
            oAuxMemoryStream.Flush();
            oAuxMemoryStream.Close();
        }


        /// <summary>
        /// OK runs Apply only when edits are pending. Either way, the button's DialogResult closes
        /// the dialog, and OnClosed then finds Apply disabled and restores nothing.
        /// </summary>
        private void oOkButton_Click(object sender, System.EventArgs e)
        {
            if (this.oApplyButton.Enabled)
            {
                this.okButtonClicked = true;
                this.oApplyButton_Click(sender, e);
            }
        }

        /// <summary>
        /// Any close with edits still pending (Cancel, Escape or the window button) restores the
        /// baseline into the view; with preview off the baseline is first swapped back into the
        /// clone. After OK, Apply has disabled the button, so no restore happens.
        /// </summary>
        protected override void OnClosed(EventArgs e)
        {
            if (this.oApplyButton.Enabled)
            {
                if (!this.oAutoPreviewCheckBox.Checked)
                    ReplaceCurrentChart();
                CopyCloneToView();
            }

            base.OnClosed(e);
            // The form disposes itself after closing, so an instance cannot be shown again.
            base.Dispose();
        }

        private void ChartPreferences_Closing(object sender, System.ComponentModel.CancelEventArgs e)
        {
        }

        /// <summary>
        /// Escape sets the dialog result to Cancel, which closes a modal dialog the same way the
        /// Cancel button does.
        /// </summary>
        private void ChartPreferences_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyData == Keys.Escape)
            {
                this.DialogResult = DialogResult.Cancel;
            }
        }

        /// <summary>
        /// Makes the clone a copy of the view's current state after Apply with preview on. The
        /// clone's serializer is reset before loading so nothing of the earlier clone remains, and
        /// Freezed and Host are left out as in the constructor.
        /// </summary>
        private void UpdateClonedChart()
        {
            if (!okButtonClicked)
            {
                var currentHasPieOrDuognut = ChartView.HasPieOrDuognut(this.oChartView.Series); 

                oChartView.Serializer.Content = SerializationContent.All;
                oChartView.Serializer.NonSerializableContent = "*.Freezed,*.Host";

                MemoryStream oAuxMemoryStream = new MemoryStream();

                this.oChartView.Serializer.Save(oAuxMemoryStream);
                oAuxMemoryStream.Seek(0, System.IO.SeekOrigin.Begin);

                oClonedChart.Serializer.Content = SerializationContent.All;
                oClonedChart.Serializer.NonSerializableContent = "*.Freezed,*.Host";

                oClonedChart.Serializer.Reset();
                oClonedChart.Serializer.Load(oAuxMemoryStream);
                oAuxMemoryStream.Flush();
                oAuxMemoryStream.Close();
            }
        }
    }
}
