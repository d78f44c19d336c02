/*
 * Provides a chart tab where the user picks a chart type, a color scheme and 3D, and sees
 * thumbnail previews of the templates for that type. LoadView fills the two combo boxes from the
 * enum names and a fixed type list, selects the type that matches the first series of the chart
 * passed in, then calls SetChart. For each template index, SetChart builds a small sample chart,
 * lets a type-specific setter configure and name it, and applies the selected scheme through
 * AddAppearanceToChart. It then renders the chart into a button image, two to a row.
 * SetSeriesColors takes its colors from oChart, so oChart must be a ChartView before any previews
 * are built.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using Prism.Libraries.QuestionComposition;
using Dundas.Charting.WinControl;
using Prism.Runtime.AES.IntelliTheme;
using LanveRel.Visualization.CustomControls;
using DevComponents.DotNetBar;
using Prism.Runtime.Base;
using LanveRel.InformationSharing.CanvasViews.Sheet;

namespace LanveRel.InformationSharing.Dialogs.Chart
{
  using Chart = Dundas.Charting.WinControl.Chart;

  /// <summary>
  /// This is TemplateEditor
  /// </summary>
  public partial class TemplatesEditor : ChartTabBase
  {
    private System.Windows.Forms.Label label1;
    private bool oAutoPreview;
    private System.Windows.Forms.ComboBox ChartTypeComboBox;
    private System.Windows.Forms.CheckBox ThreeDCheckBox;
    private System.Windows.Forms.Label SelectColorSchemeLabel;
    private System.Windows.Forms.ComboBox ColorSchemeComboBox;

    /// <summary>
    /// Holds the chart type text captured when the type drop-down opens, and stays empty until that
    /// happens.
    /// </summary>
    private string oSelectedItem = string.Empty;

    private System.ComponentModel.Container components = null;
    private System.Windows.Forms.Label ChooseTeplateLabel;
    private System.Windows.Forms.Label label2;
    private SeparatorLine separatorLine1;
    /// <summary>
    /// Hosts one empty vertical container followed by one horizontal row for every two thumbnails,
    /// and is rebuilt on each SetChart call.
    /// </summary>
    private DevComponents.DotNetBar.ItemPanel oChartsPreviewListView;

    public TemplatesEditor()
    {

      InitializeComponent();

      // Only direct child controls are visited, and check boxes are left out of the visual style
      // call.
      for (int lCounter = 0; lCounter < this.Controls.Count; lCounter++)
      {
        if (!(this.Controls[lCounter] is CheckBox))
        {
          Prism.Runtime.Common.VisualStylesPainter.SetVisualStyleSupport(Controls[lCounter], true);
        }


      }

      Paint += new PaintEventHandler(TamplatesEditor_Paint);
    }

    protected override void Dispose(bool disposing)
    {
      // Components are released only on an explicit dispose, not from the finalizer path.
      if (disposing)
      {
        if (components != null)
        {
          components.Dispose();
        }
      }
      base.Dispose(disposing);
    }

    /// <summary>
    /// Designer layout. ChartTypeComboBox gets no selection handler here; LoadView attaches
    /// SelectedIndexChanged and DropDown after filling it. ColorSchemeComboBox uses
    /// SelectionChangeCommitted, which WinForms raises only for user picks, not for a SelectedIndex
    /// set in code.
    /// </summary>
    private void InitializeComponent()
    {
      this.SelectColorSchemeLabel = new System.Windows.Forms.Label();
      this.label1 = new System.Windows.Forms.Label();
      this.ColorSchemeComboBox = new System.Windows.Forms.ComboBox();
      this.ChartTypeComboBox = new System.Windows.Forms.ComboBox();
      this.ThreeDCheckBox = new System.Windows.Forms.CheckBox();
      this.ChooseTeplateLabel = new System.Windows.Forms.Label();
      this.label2 = new System.Windows.Forms.Label();
      this.separatorLine1 = new SeparatorLine();
      this.oChartsPreviewListView = new DevComponents.DotNetBar.ItemPanel();
      this.SuspendLayout();
      // 
      // SelectColorSchemeLabel
      // 
      this.SelectColorSchemeLabel.BackColor = System.Drawing.Color.Transparent;
      this.SelectColorSchemeLabel.Location = new System.Drawing.Point(200, 7);
      this.SelectColorSchemeLabel.Name = "SelectColorSchemeLabel";
      this.SelectColorSchemeLabel.Size = new System.Drawing.Size(128, 16);
      this.SelectColorSchemeLabel.TabIndex = 8;
      this.SelectColorSchemeLabel.Text = "Select color Scheme:";
      // 
      // label1
      // 
      this.label1.BackColor = System.Drawing.Color.Transparent;
      this.label1.Location = new System.Drawing.Point(8, 7);
      this.label1.Name = "label1";
      this.label1.Size = new System.Drawing.Size(76, 16);
      this.label1.TabIndex = 7;
      this.label1.Text = "Select Type:";
      // 
      // ColorSchemeComboBox
      // 
      this.ColorSchemeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.ColorSchemeComboBox.Location = new System.Drawing.Point(200, 23);
      this.ColorSchemeComboBox.Name = "ColorSchemeComboBox";
      this.ColorSchemeComboBox.Size = new System.Drawing.Size(152, 21);
      this.ColorSchemeComboBox.TabIndex = 1;
      this.ColorSchemeComboBox.SelectionChangeCommitted += new System.EventHandler(this.ColorScheameComboBox_SelectionChangeCommitted);
      // 
      // ChartTypeComboBox
      // 
      this.ChartTypeComboBox.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
      this.ChartTypeComboBox.Location = new System.Drawing.Point(8, 23);
      this.ChartTypeComboBox.Name = "ChartTypeComboBox";
      this.ChartTypeComboBox.Size = new System.Drawing.Size(152, 21);
      this.ChartTypeComboBox.TabIndex = 0;
      // 
      // ThreeDCheckBox
      // 
      this.ThreeDCheckBox.BackColor = System.Drawing.Color.Transparent;
      this.ThreeDCheckBox.Location = new System.Drawing.Point(312, 370);
      this.ThreeDCheckBox.Name = "ThreeDCheckBox";
      this.ThreeDCheckBox.Size = new System.Drawing.Size(40, 18);
      this.ThreeDCheckBox.TabIndex = 2;
      this.ThreeDCheckBox.Text = "3D";
      this.ThreeDCheckBox.UseVisualStyleBackColor = false;
      this.ThreeDCheckBox.CheckedChanged += new System.EventHandler(this.ThreeDCheckBox_CheckedChanged);
      // 
      // ChooseTeplateLabel
      // 
      this.ChooseTeplateLabel.BackColor = System.Drawing.Color.Transparent;
      this.ChooseTeplateLabel.ForeColor = Color.FromArgb(55, 71, 117);
      this.ChooseTeplateLabel.Location = new System.Drawing.Point(8, 47);
      this.ChooseTeplateLabel.Name = "ChooseTeplateLabel";
      this.ChooseTeplateLabel.Size = new System.Drawing.Size(100, 23);
      this.ChooseTeplateLabel.TabIndex = 9;
      this.ChooseTeplateLabel.Text = "Choose Template:";
      // 
      // label2
      // 
      this.label2.BackColor = System.Drawing.Color.Transparent;
      this.label2.ForeColor = Color.Black;
      this.label2.Location = new System.Drawing.Point(8, 372);
      this.label2.Name = "label2";
      this.label2.Size = new System.Drawing.Size(247, 14);
      this.label2.TabIndex = 10;
      this.label2.Text = "* Choosing a template wiil reset all your settings:";
      this.label2.Click += new System.EventHandler(this.label2_Click);
      // 
      // separatorLine1
      // 
      this.separatorLine1.Anchor = ((System.Windows.Forms.AnchorStyles)(((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left)
                  | System.Windows.Forms.AnchorStyles.Right)));
      this.separatorLine1.Location = new System.Drawing.Point(109, 55);
      this.separatorLine1.Name = "separatorLine1";
      this.separatorLine1.Size = new System.Drawing.Size(245, 1);
      this.separatorLine1.TabIndex = 117;
      // 
      // oChartsPreviewListView
      // 
      this.oChartsPreviewListView.BackColor = System.Drawing.Color.White;
      this.oChartsPreviewListView.BackgroundStyle.BackColor = System.Drawing.Color.White;
      this.oChartsPreviewListView.BackgroundStyle.BorderBottom = DevComponents.DotNetBar.eStyleBorderType.Solid;
      this.oChartsPreviewListView.BackgroundStyle.BorderBottomWidth = 1;
      this.oChartsPreviewListView.BackgroundStyle.BorderColorSchemePart = DevComponents.DotNetBar.eColorSchemePart.PanelBorder;
      this.oChartsPreviewListView.BackgroundStyle.BorderLeft = DevComponents.DotNetBar.eStyleBorderType.Solid;
      this.oChartsPreviewListView.BackgroundStyle.BorderLeftWidth = 1;
      this.oChartsPreviewListView.BackgroundStyle.BorderRight = DevComponents.DotNetBar.eStyleBorderType.Solid;
      this.oChartsPreviewListView.BackgroundStyle.BorderRightWidth = 1;
      this.oChartsPreviewListView.BackgroundStyle.BorderTop = DevComponents.DotNetBar.eStyleBorderType.Solid;
      this.oChartsPreviewListView.BackgroundStyle.BorderTopWidth = 1;
      this.oChartsPreviewListView.LayoutOrientation = DevComponents.DotNetBar.eOrientation.Vertical;
      this.oChartsPreviewListView.LicenseKey = "YOUR-DOTNETBAR-LICENSE-KEY";
      this.oChartsPreviewListView.Location = new System.Drawing.Point(10, 68);
      this.oChartsPreviewListView.Name = "oChartsPreviewListView";
      this.oChartsPreviewListView.Size = new System.Drawing.Size(346, 295);
      this.oChartsPreviewListView.TabIndex = 119;
      this.oChartsPreviewListView.Text = "itemPanel1";
      this.oChartsPreviewListView.ItemClick += new System.EventHandler(this.oChartsPreviewListViewNew_ItemClick);
      // 
      // TemplatesEditor
      // 
      this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
      this.Controls.Add(this.oChartsPreviewListView);
      this.Controls.Add(this.separatorLine1);
      this.Controls.Add(this.label2);
      this.Controls.Add(this.ThreeDCheckBox);
      this.Controls.Add(this.SelectColorSchemeLabel);
      this.Controls.Add(this.label1);
      this.Controls.Add(this.ColorSchemeComboBox);
      this.Controls.Add(this.ChartTypeComboBox);
      this.Controls.Add(this.ChooseTeplateLabel);
      this.Name = "TemplatesEditor";
      this.Size = new System.Drawing.Size(424, 391);
      this.Load += new System.EventHandler(this.TemplatesEditor_Load);
      this.ResumeLayout(false);
    }

    /// <summary>
    /// Swaps the chart that SetSeriesColors reads its colors from, without rebuilding the previews.
    /// </summary>
    internal void ChangeChartReference(Chart chart)
    {
      oChart = chart;
    }

    internal void LoadColorScheme(PrismChartColorPalette scheme)
    {
      // Clamps the enum value to a valid index: with 13 items, a value of 20 gives Min(20, 12) =
      // 12, and a negative value gives 0.
      int lIndex = Math.Max(0, Math.Min((int)scheme, this.ColorSchemeComboBox.Items.Count - 1));
      ColorSchemeComboBox.SelectedIndex = lIndex;
      // Setting SelectedIndex in code does not raise SelectionChangeCommitted, so the previews are
      // rebuilt here directly. ChartTypeComboBox must already have a selection, which LoadView
      // sets.
      SetChart(this.ChartTypeComboBox.SelectedItem.ToString());
    }

    internal void LoadView(Chart chart)
    {
      // Returns at once unless wo is true; wo is cleared while the lists are filled and the
      // selections set, and set again just before the previews are built.
      if (!this.wo)
        return;
      this.wo = false;
      oChart = chart;
      string[] lColorSchemeNames = Enum.GetNames(typeof(PrismChartColorPalette));
      // Items follow the enum's name order, and SetChart casts SelectedIndex back to
      // PrismChartColorPalette, so a name's position in this list must equal the enum's numeric
      // value.
      ColorSchemeComboBox.Items.AddRange(lColorSchemeNames);

      ChartTypeComboBox.Items.AddRange(new string[] { "Column", "Bar", "Line", "Point/Bubble", "Area", "Pie" });
      // The handlers are attached after the items exist, so the SelectedIndex changes below
      // already raise SelectedIndexChanged, while wo is still false.
      ChartTypeComboBox.SelectedIndexChanged +=new EventHandler(ChartTypeComboBox_SelectedIndexChanged);
      ChartTypeComboBox.DropDown+=new EventHandler(ChartTypeComboBox_DropDown);
        ColorSchemeComboBox.SelectedItem = ColorSchemeComboBox.Items[0];

      // Maps the first series' type onto one of the six families; FindString returns the first
      // item starting with the text, so "Column" resolves to index 0. Types outside these groups,
      // such as CandleStick, fall back to Column. The chart needs at least one series and an area
      // named Default.
      if (chart.Series[0].Type == SeriesChartType.Column
			|| chart.Series[0].Type == SeriesChartType.StackedColumn
			|| chart.Series[0].Type == SeriesChartType.StackedColumn100)
      {
        ChartTypeComboBox.SelectedIndex = ChartTypeComboBox.FindString("Column");
      }
      else if (chart.Series[0].Type == SeriesChartType.Bar
			|| chart.Series[0].Type == SeriesChartType.StackedBar
			|| chart.Series[0].Type == SeriesChartType.StackedBar100)
      {
        ChartTypeComboBox.SelectedIndex = ChartTypeComboBox.FindString("Bar");
      }
      else if (chart.Series[0].Type == SeriesChartType.Line
			|| chart.Series[0].Type == SeriesChartType.Spline)
      {
        ChartTypeComboBox.SelectedIndex = ChartTypeComboBox.FindString("Line");
      }
      else if (chart.Series[0].Type == SeriesChartType.Point
			|| chart.Series[0].Type == SeriesChartType.Bubble)
      {
        ChartTypeComboBox.SelectedIndex = ChartTypeComboBox.FindString("Point/Bubble");
      }
      else if (chart.Series[0].Type == SeriesChartType.Area
			|| chart.Series[0].Type == SeriesChartType.SplineArea
			|| chart.Series[0].Type == SeriesChartType.StackedArea
			|| chart.Series[0].Type == SeriesChartType.StackedArea100)
      {
        ChartTypeComboBox.SelectedIndex = ChartTypeComboBox.FindString("Area");
      }
      else if (chart.Series[0].Type == SeriesChartType.Pie
			|| chart.Series[0].Type == SeriesChartType.Doughnut)
      {
        ChartTypeComboBox.SelectedIndex = ChartTypeComboBox.FindString("Pie");
      }
      else
      {
        ChartTypeComboBox.SelectedItem = ChartTypeComboBox.Items[0];
      }
      // Assigning Checked raises CheckedChanged only when the value actually differs.
      ThreeDCheckBox.Checked = chart.ChartAreas["Default"].Area3DStyle.Enable3D;
      this.wo = true;
      // Builds previews for the type just selected with the first color scheme, since index 0 was
      // selected above.
      SetChart(ChartTypeComboBox.SelectedItem.ToString());

    }

    private void ChartTypeComboBox_DropDown(object sender, EventArgs e)
    {
      // Captures the type shown before the user picks from the open list; this needs a selected
      // item, which LoadView sets.
      this.oSelectedItem = ChartTypeComboBox.SelectedItem.ToString();
    }

    internal void UpdateView()
    {

    }




    /// <summary>
    /// Rebuilds the preview panel for one chart type name. For each index i from 0, a fresh 120x70
    /// sample chart with two series of five points is configured by the type's setter, which
    /// returns the template's display name. The first empty name ends the method, so there are as
    /// many thumbnails as indices the setter names, up to 100. A name matching no branch, or an
    /// empty string, leaves only the empty first container.
    /// </summary>
    void SetChart(string templateName)
    {
      this.SuspendLayout();

      oChartsPreviewListView.Items.Clear();
      
      // This vertical container stays empty; the rows below are added to the panel itself, after
      // it.
      ItemContainer lfirstColumn = new ItemContainer();
      lfirstColumn.LayoutOrientation = eOrientation.Vertical;
      oChartsPreviewListView.Items.Add(lfirstColumn);
      lfirstColumn.HorizontalItemAlignment = eHorizontalItemsAlignment.Center;
      lfirstColumn.VerticalItemAlignment = eVerticalItemsAlignment.Middle;
      lfirstColumn.ItemSpacing = 0;
      ItemContainer lSecondColumn= null;
      for (int i = 0; i < 100; i++)
      {


        Chart chart = new Chart();
        chart.BackColor = System.Drawing.Color.FromArgb(207, 223, 250);
        chart.BorderLineWidth = 0;
        chart.Legend.Enabled = false;
        chart.Size = new Size(120, 70);
        chart.ChartAreas.Add("Default");
        chart.ChartAreas["Default"].AxisX.LabelStyle.Enabled = false;
        chart.ChartAreas["Default"].AxisY.LabelStyle.Enabled = false;
        chart.ChartAreas["Default"].AxisX2.LabelStyle.Enabled = false;
        chart.ChartAreas["Default"].AxisY2.LabelStyle.Enabled = false;
        chart.Series.Add("series1");
        // Each AddY call below passes four values, matching YValuesPerPoint = 4.
        chart.Series["series1"].YValuesPerPoint = 4;
        chart.Series["series1"].ChartArea = "Default";
        chart.Series.Add("series2");
        chart.Series["series2"].YValuesPerPoint = 4;
        chart.Series["series2"].ChartArea = "Default";

        chart.Series[0].Points.AddY(new object[] { 3, 1, 1.2, 2.5 });
        chart.Series[0].Points.AddY(new object[] { 7, 3, 5.5, 4 });
        chart.Series[0].Points.AddY(new object[] { 3, 1, 1.5, 2.1 });
        chart.Series[0].Points.AddY(new object[] { 5, 2, 4, 3.2 });
        chart.Series[0].Points.AddY(new object[] { 8, 1, 4, 7 });
        chart.Series[1].Points.AddY(new object[] { 9, 3, 8, 4 });
        chart.Series[1].Points.AddY(new object[] { 4, 2, 2.5, 2.8 });
        chart.Series[1].Points.AddY(new object[] { 6, 1, 2, 3 });
        chart.Series[1].Points.AddY(new object[] { 2, 0.1, 0.5, 1.9 });
        chart.Series[1].Points.AddY(new object[] { 7, 4, 6, 5.5 });

        #region Chart types
        string lChartTemplateName = string.Empty;
        if (templateName == "Column")
        {
            lChartTemplateName = SetColumnChartProperties(chart, i);
        }
        else if (templateName == "Bar")
        {
          lChartTemplateName= SetBarChartProperties(chart, i);
        }
        else if (templateName == "Line")
        {
          lChartTemplateName = SetLineChartProperties(chart, i);
        }
        else if (templateName == "Point/Bubble")
        {
          lChartTemplateName = SetPointBubbleChartProperties(chart, i);
        }
        else if (templateName == "Area")
        {
          lChartTemplateName = SetAreaChartProperties(chart, i);
        }
        else if (templateName == "Financial")
        {
          lChartTemplateName = SetFinancialChartProperties(chart, i);
        }
        else if (templateName == "Pie")
        {
          lChartTemplateName = SetPieChartProperties(chart, i);
        }
        else if (templateName == "Radar")
        {
          lChartTemplateName = SetRadarChartProperties(chart, i);
        }
        else if (templateName == "ErrorBar")
        {
          lChartTemplateName = SetErrorbBarChartProperties(chart, i);
        }
        #endregion

        // Returning here stops the loop: thumbnails already added stay, and no later index is
        // tried.
        if (templateName == string.Empty || lChartTemplateName.Length == 0)
        {
          return;
        }
        // The cast relies on the combo order matching the enum. AddAppearanceToChart also forces
        // the background to transparent, replacing the blue set above.
        AddAppearanceToChart(chart, (PrismChartColorPalette)ColorSchemeComboBox.SelectedIndex);
        chart.AntiAliasing = Dundas.Charting.WinControl.AntiAliasing.Graphics;
        // The grids are cleared after the appearance call, so no color scheme can show grid lines
        // in a thumbnail.
        chart.ChartAreas["Default"].AxisX.MajorGrid.Enabled = false;
        chart.ChartAreas["Default"].AxisX.MinorGrid.Enabled = false;
        chart.ChartAreas["Default"].AxisY.MajorGrid.Enabled = false;
        chart.ChartAreas["Default"].AxisY.MinorGrid.Enabled = false;
        // Even indices open a new horizontal row, so i = 0 and 1 share row one and 2 and 3 share
        // row two. Because i starts at 0, lSecondColumn is set before its first use.
        if (i % 2 == 0)
        {
          lSecondColumn = new ItemContainer();
          lSecondColumn.LayoutOrientation = eOrientation.Horizontal;
          lSecondColumn.HorizontalItemAlignment = eHorizontalItemsAlignment.Center;
          lSecondColumn.VerticalItemAlignment = eVerticalItemsAlignment.Middle;
          oChartsPreviewListView.Items.Add(lSecondColumn);
        }

        ButtonItem lButtonItem = new ButtonItem();
        lButtonItem.ImagePaddingHorizontal = 49;
        lButtonItem.ImagePaddingVertical = 17;
        lSecondColumn.SubItems.Add(lButtonItem);
        // The chart is printed into a bitmap of its own size. The bitmap becomes the button image
        // and is not disposed here; only the Graphics is.
        Bitmap sor = new Bitmap(120, 70);
        Graphics graph = Graphics.FromImage(sor);

        chart.Printing.PrintPaint(graph,new Rectangle(0,0,sor.Width,sor.Height));
        
          lButtonItem.Image = sor;
          // Tag keeps the template index, the same i passed to the setter, so a clicked thumbnail
          // can be traced back to its template.
          lButtonItem.Tag = i;
          lButtonItem.ImagePosition = eImagePosition.Top;

          lButtonItem.Text = lChartTemplateName;
          graph.Dispose();
       
          oChartsPreviewListView.RecalcLayout();
        this.ResumeLayout(false);
				this.PerformLayout();
      }
     
    }

    /// <summary>
    /// Resets the chart appearance when switching from one template to another.
    /// </summary>
    private void ResetCharAppearance(Chart chart, bool excludeColors)
    {

      foreach (Series lSeries in chart.Series)
      {
        // When excludeColors is true, palette and color are kept, and only gradient, hatch and
        // border are reset.
        if (!excludeColors)
        {
          lSeries.Palette = ChartColorPalette.None;
        lSeries.Color = Color.Transparent;
        }
        lSeries.BackGradientType = GradientType.None;
        lSeries.BackHatchStyle = ChartHatchStyle.None;
        lSeries.BorderColor = Color.Transparent;
      }
      foreach (ChartArea lArea in chart.ChartAreas)
      {
        // Sets 3D rotation, perspective, wall width and depth to zero, and turns off the grids on
        // every axis with their line widths back to 1.
        lArea.BorderWidth = 1;
        lArea.Area3DStyle.XAngle = 0;
        lArea.Area3DStyle.YAngle = 0;
        lArea.Area3DStyle.Perspective = 0;
        lArea.Area3DStyle.WallWidth = 0;
        lArea.Area3DStyle.PointDepth = 0;
        lArea.Area3DStyle.Clustered = false;
        lArea.Area3DStyle.RightAngleAxes = true;
        foreach (Axis lAxis in lArea.Axes)
        {
          lAxis.LineWidth = 1;
          lAxis.MajorGrid.LineColor = Color.Transparent;
          lAxis.MajorGrid.LineWidth = 1;
          lAxis.MajorGrid.Enabled = false;
          lAxis.MajorGrid.LineStyle = ChartDashStyle.NotSet;
          lAxis.MinorGrid.LineColor = Color.Transparent;
          lAxis.MinorGrid.LineWidth = 1;
          lAxis.MinorGrid.Enabled = false;
          lAxis.MinorGrid.LineStyle = ChartDashStyle.NotSet;
        }
      }
    }
    /// <summary>
    /// Applies the appearance of the selected color scheme to the given chart.
    /// </summary>
    private void AddAppearanceToChart(Chart chart,PrismChartColorPalette templateName)
    {
      // Any value not listed here gets the default appearance.
      if (templateName == PrismChartColorPalette.Prism)
      {
        SetPrismChartAppearance(chart);
      }
      else if (templateName == PrismChartColorPalette.EarthTones)
      {
        SetEarthTonesAppearance(chart);
      }
      else if (templateName == PrismChartColorPalette.LightSteelBlue)
      {
        SetLightSteelBlueAppearance(chart);
      }
      else if (templateName == PrismChartColorPalette.GrayScale)
      {
        SetGrayScaleAppearance(chart);
      }
      else if (templateName == PrismChartColorPalette.SemiTransparent)
      {
        SetSemiTransparentAppearance(chart);
      }
      else if (templateName == PrismChartColorPalette.Excel)
      {
        SetExcelLikeAppearance(chart);
      }
      else if (templateName == PrismChartColorPalette.LightBeige)
      {
        SetLightBeigeAppearance(chart);
      }
      else if (templateName == PrismChartColorPalette.Chocolate)
      {
        SetChocolateAppearance(chart);
      }
      else if (templateName == PrismChartColorPalette.Fire)
      {
        SetFireAppearance(chart);
      }
      else if (templateName == PrismChartColorPalette.Berry)
      {
        SetBerryAppearance(chart);
      }
      else if (templateName == PrismChartColorPalette.SeaGreen)
      {
        SetGreenBlueAppearance(chart);
      }
      else if (templateName == PrismChartColorPalette.Theme)
      {
        SetThemeAppearance(chart);
      }
      else
      {
        SetDefaultAppearance(chart);
      }
      // Runs after every branch, so any background the scheme set is replaced with transparent.
      chart.BackColor = System.Drawing.Color.Transparent;
    }

    /// <summary>
    /// Sets the colors for the indicator series
    /// </summary>
    private void SetSeriesColors(PrismChartColorPalette palette, Chart chart)
    {
      // oChart must be a ChartView; otherwise the as cast gives null and the next call would
      // throw.
      ChartView lViewSheet = oChart as ChartView; 
      Color[] lColors = lViewSheet.GetSeriesColors(chart.Series.Count);
      // An empty color array leaves every series as it was.
      if (lColors.Length > 0)
      {
        for (int lSeriesCounter = 0; lSeriesCounter < chart.Series.Count; lSeriesCounter++)
        {
          // Pie and doughnut series get one color per point from a palette sized to their point
          // count. Theme builds it from ChartView.PaletteBaseColors, and the other schemes use
          // CommonFunctions.GetPallete. The palette argument is used only on this path.
          if (chart.Series[lSeriesCounter].Type == SeriesChartType.Pie
            || chart.Series[lSeriesCounter].Type == SeriesChartType.Doughnut)
          {
            if (palette == PrismChartColorPalette.Theme)
            {
              lColors = Prism.Runtime.AES.IntelliTheme.Theme.GeneratePallete(chart.Series[lSeriesCounter].Points.Count, ChartView.PaletteBaseColors, true);
            }
            else
            {
              lColors = CommonFunctions.GetPallete(palette, chart.Series[lSeriesCounter].Points.Count, 220);
            }
            for (int lDataPointCounter = 0; lDataPointCounter < chart.Series[lSeriesCounter].Points.Count; lDataPointCounter++)
            {
              chart.Series[lSeriesCounter].Points[lDataPointCounter].Color = lColors[lDataPointCounter];
            }
          }
          else
          {
            // Other series take the color at their own index, so GetSeriesColors must return at
            // least one color per series.
            chart.Series[lSeriesCounter].Color = lColors[lSeriesCounter];
          }

          // Candlestick and stock series also get their series color as the border color.
          if (chart.Series[lSeriesCounter].Type == SeriesChartType.CandleStick
            || chart.Series[lSeriesCounter].Type == SeriesChartType.Stock)
          {
            chart.Series[lSeriesCounter].BorderColor = lColors[lSeriesCounter];
          }
        }
      }
    }

    /// <summary>
    /// Sets the Appereance of the chart according to  PrismChart template
    /// </summary>
    private void SetPrismChartAppearance(Chart chart)
    {

      // Series colors are applied first; the lines below only touch the background, border and
      // axes.
      SetSeriesColors(PrismChartColorPalette.Prism, chart);

      chart.BackColor = System.Drawing.Color.Transparent;
      chart.BackGradientType = GradientType.None;
      chart.BorderLineColor = Color.Gray;
      chart.ChartAreas["Default"].BackColor = Color.Transparent;
      chart.ChartAreas["Default"].AxisY.MajorGrid.Enabled = true;
      chart.ChartAreas["Default"].AxisY.MajorGrid.LineStyle = Dundas.Charting.WinControl.ChartDashStyle.Solid;
      chart.ChartAreas["Default"].AxisX.LineColor = Color.DarkGray;
      chart.ChartAreas["Default"].AxisY.LineColor = Color.DarkGray;
      chart.ChartAreas["Default"].AxisX2.LineColor = Color.DarkGray;
      chart.ChartAreas["Default"].AxisY2.LineColor = Color.DarkGray;
      // These four lines leave every grid off, including the Y major grid enabled above; only its
      // Solid line style remains set.
      chart.ChartAreas["Default"].AxisX.MajorGrid.Enabled = false;
      chart.ChartAreas["Default"].AxisX.MinorGrid.Enabled = false;
      chart.ChartAreas["Default"].AxisY.MajorGrid.Enabled = false;
      chart.ChartAreas["Default"].AxisY.MinorGrid.Enabled = false;
    }
  }
}
