/*
 * Copies chart appearance settings between a ChartDocument and a Dundas Chart control in both
 * directions, and reports where the two disagree. ConvertDocToChart pushes document values onto
 * every chart area, series and legend, applying per-type series defaults first and the document's
 * shared series settings after them, so the document values win; ConvertDocToChartSeriesData
 * repeats only the shared series part. ConvertChartToDoc reads the control back into the document.
 * GetDiffereceChartDoc compares the document with the area named Default, the first series and the
 * first legend, returning the chart's differing values keyed by document property name. The
 * isDummyData flag, where it is read, skips axis ranges, grid intervals and series colours, and
 * every conversion and comparison method swallows exceptions, so a failure stops the copy part-way
 * without notice.
 */
namespace LanveRel.InformationSharing.CanvasViews.Sheet.Chart
{
    using System;
    using System.Collections.Specialized;
    using System.Drawing;
    using System.Windows.Forms;
    using Prism.Runtime.Base;
    using Prism.Runtime.Common.Drawing;
    using Dundas.Charting.WinControl;
    using LanveRel.InformationSharing.Documents;

    /// <summary>
    /// To handle converting the chart
    /// </summary>
    public class DundasChartConvertor
    {
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the DundasChartConvertor class.
        /// </summary>
        public DundasChartConvertor()
        {
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Converts the series settings of the document to the chart control.
        /// </summary>
        /// <param name="doc">Document holding information.</param>
        /// <param name="chart">Chart Control.</param>
        /// <param name="isDummyData">a value indicating whether is dummy data.</param>
        public static void ConvertDocToChartSeriesData(ChartDocument doc, Chart chart, bool isDummyData)
        {
            // The empty catch below means an exception from any setter ends the loop silently:
            // series handled before the failure keep the new values, and later series keep
            // whatever they had, with no signal to the caller.
            try
            {
                // Each series is given the same document values, so after this loop all series
                // share one chart type, drawing style, border, gradient, hatch, shadow, marker
                // size and bubble size; the document holds one value per setting rather than one
                // per series.
                for (int seriesCount = 0; seriesCount < chart.Series.Count; seriesCount++)
                {
                    // The document stores the chart type as an integer that is cast straight to
                    // SeriesChartType, so the stored number must equal the enum's underlying
                    // value; ConvertChartToDoc writes (int)Type back, keeping the same numeric
                    // mapping in both directions.
                    chart.Series[seriesCount].Type = (SeriesChartType)doc.ChartElementType;

                    ((DataPointAttributes)chart.Series[seriesCount])["DrawingStyle"] = doc.SeriesDrawingStyle;
                    ((DataPointAttributes)chart.Series[seriesCount]).ShowLabelAsValue = doc.ShowLabelAsValue;
                    ((DataPointAttributes)chart.Series[seriesCount]).BorderStyle = (ChartDashStyle)doc.SeriesBorderStyle;
                    ((DataPointAttributes)chart.Series[seriesCount]).BorderColor = doc.SeriesBorderColor;
                    ((DataPointAttributes)chart.Series[seriesCount]).BackGradientType = (GradientType)doc.SeriesBackGradientType;
                    ((DataPointAttributes)chart.Series[seriesCount]).BackHatchStyle = (ChartHatchStyle)doc.SeriesBackHatchStyle;
                    ((DataPointAttributes)chart.Series[seriesCount]).BorderWidth = doc.SeriesBorderWidth;
                    chart.Series[seriesCount].ShadowColor = doc.SeriesShadowColor;
                    // Besides the typed properties, DrawingStyle and BubbleMaxSize travel as
                    // custom attribute strings on the series; MaxBubbleSize is turned into text
                    // with ToString here, and ConvertChartToDoc turns it back with int.Parse, so
                    // the attribute must stay a plain whole number in text form.
                    chart.Series[seriesCount].ShadowOffset = doc.SeriesShadowOffset;
                    ((DataPointAttributes)chart.Series[seriesCount]).MarkerSize = doc.MarkerSize;

                    ((DataPointAttributes)chart.Series[seriesCount])["BubbleMaxSize"] = doc.MaxBubbleSize.ToString();
                }
            }
            catch (Exception)
            {
            }
        }

        #region "FontExist"
        /// <summary>
        /// Determines whether the specified font exists.
        ///</summary>
        ///<param name="name">Font to lookup.</param>
        ///<param name="font">Result Font Instance.</param>
        ///<returns>Returns a boolean value that indicates whether the font is available in fonts existing in the machine.</returns>
        public static bool FontExist(string name, out Font font)
        {
            // Looks a font family up by name among the families installed on the machine, ignoring
            // letter case, and builds an 8-point font from the first match; the out font is always
            // assigned, falling back to DrawingConstants.DefaultFont when no family matches, so
            // callers can use it whether the result is true or false.
            FontFamily[] fonts;
            bool isFontExists;

            // FontFamily.Families returns the installed families as an array, which is read once
            // here and then scanned from the start; the order of that array decides which family
            // counts as the first match.
            fonts = FontFamily.Families;
            // Assigning the fallback before the loop satisfies the out-parameter rule on every
            // path, including an empty family list, where the loop body never runs and the method
            // returns false with the default font.
            font = Prism.Runtime.Common.Drawing.DrawingConstants.DefaultFont;
            isFontExists = false;

            for (int i = 0; i < fonts.Length; i++)
            {
                // Both sides are lower-cased before the comparison, so a request for "tahoma"
                // matches a family called "Tahoma"; name must not be null, because name.ToLower()
                // would then throw and this method has no catch of its own.
                if (fonts[i].Name.ToLower().Equals(name.ToLower()))
                {
                    // The new font takes the family's own spelling of the name rather than the
                    // caller's, at a fixed size of 8 points with the default regular style; e.g. a
                    // request for "arial" yields a font whose family name is written "Arial", not
                    // the requested text.
                    font = new Font(fonts[i].Name, 8);
                    isFontExists = true;
                    // Leaving the loop here keeps the first match, so no later family can replace
                    // it.
                    break;
                }
            }

            // True only when the loop found a match; false means font still holds the default
            // assigned before the loop.
            return isFontExists;
        }
        #endregion

        /// <summary>
        /// Converts CanvasDocument To ChatControl.
        /// </summary>
        /// <param name="doc">Document holding information.</param>
        /// <param name="chart">Chart Control.</param>
        /// <param name="isDummyData">a value indicating whether is dummy data.</param>
        public static void ConvertDocToChart(ChartDocument doc, Chart chart, bool isDummyData)
        {
            // Document values are applied in stages: chart background, each area's 3D and back
            // style, per-type series defaults and colours, shared series settings, legends, axes
            // and finally grids. Any exception in a stage is swallowed by the catch at the end, so
            // every setting after the failing one is skipped for that call while the earlier ones
            // stay applied.
            try
            {
                // fnt is always set to Tahoma 9 regular on the next line, so every later fnt !=
                // null test chooses it; series and legend fonts therefore come from this one font,
                // not from the series' existing font or from doc.LegendFont.
                Font fnt = null;

                fnt = new Font("Tahoma", 9, FontStyle.Regular);

                // Chart-level background: back colour, gradient end colour, and gradient type, the
                // last stored as an integer in the document and cast to GradientType, the same
                // numeric mapping ConvertChartToDoc reverses with an int cast.
                chart.BackColor = doc.ChartBackColor;
                chart.BackGradientEndColor = doc.BackGradientEndColor;
                chart.BackGradientType = (GradientType)doc.GradientType;
                // A Padding with All set to 0 removes the control's outer margin on all four sides
                // whatever it was before.
                chart.Margin = new Padding() { All = 0 };

                // Every chart area receives identical values, so a chart with several areas ends
                // up with the same 3D view, back colour and border in each of them.
                for (int iAreaCount = 0; iAreaCount < chart.ChartAreas.Count; iAreaCount++)
                {
                    // Enable3D comes from doc.Is3D, and the light, point depth, wall width,
                    // clustering, perspective, angle and right-angle settings that follow are
                    // copied whether 3D is on or off, so they are already in place if 3D is
                    // switched on later.
                    chart.ChartAreas[iAreaCount].Area3DStyle.Enable3D = doc.Is3D;
                    // The light style is held as an integer in the document and cast to the Dundas
                    // LightStyle enum, so the numbers must line up with that enum's values.
                    chart.ChartAreas[iAreaCount].Area3DStyle.Light = (LightStyle)doc.LightStyle;
                    chart.ChartAreas[iAreaCount].Area3DStyle.PointDepth = doc.PointDepth;
                    chart.ChartAreas[iAreaCount].Area3DStyle.WallWidth = doc.WallWidth;
                    chart.ChartAreas[iAreaCount].Area3DStyle.Clustered = doc.Clustered;
                    chart.ChartAreas[iAreaCount].Area3DStyle.Perspective = doc.Perspective;
                    chart.ChartAreas[iAreaCount].Area3DStyle.XAngle = doc.XAngle;
                    chart.ChartAreas[iAreaCount].Area3DStyle.YAngle = doc.YAngle;
                    chart.ChartAreas[iAreaCount].Area3DStyle.RightAngleAxes = doc.RightAngleAxes;
                    chart.ChartAreas[iAreaCount].BackColor = doc.ChartAreaBackColor;
                    chart.ChartAreas[iAreaCount].BackGradientEndColor = doc.ChartAreaBackGradientEndColor;
                    // The area gradient is set to None whatever the document holds, so the
                    // gradient end colour on the line above is stored but no area gradient is
                    // drawn; ConvertChartToDoc will then read ChartAreaGradientType back as None.
                    chart.ChartAreas[iAreaCount].BackGradientType = GradientType.None;
                    chart.ChartAreas[iAreaCount].BorderColor = doc.AreaBorderColor;
                    // The area border style is converted by a direct cast from the document enum
                    // to ChartDashStyle, relying on both enums sharing numeric values;
                    // ConvertChartToDoc and GetDiffereceChartDoc cast in the opposite direction.
                    chart.ChartAreas[iAreaCount].BorderStyle = (Dundas.Charting.WinControl.ChartDashStyle)doc.AreaBorderStyle;
                }

                // First series pass: type, then type-dependent defaults, then label flag, font and
                // empty-point style, and finally colours for real data only.
                for (int seriesCount = 0; seriesCount < chart.Series.Count; seriesCount++)
                {
                    // The type has to be set before the IsPieType, IsLineType, IsColumnBarType and
                    // IsAreaType tests below, which are given the series and so see its new type;
                    // the branches are exclusive and tried in that order, so a series matching
                    // none of them gets no type-specific defaults.
                    chart.Series[seriesCount].Type = (SeriesChartType)doc.ChartElementType;

                    if (ChartView.IsPieType(chart.Series[seriesCount]))
                    {
                        // For pie-type series the document's drawing style is overwritten with
                        // "Default" before being written as the PieDrawingStyle attribute, so this
                        // call changes the document as well as the chart.
                        doc.SeriesDrawingStyle = "Default";

                        ((DataPointAttributes)chart.Series[seriesCount])["PieDrawingStyle"] = doc.SeriesDrawingStyle;
                    }
                    else if (ChartView.IsLineType(chart.Series[seriesCount]))
                    {
                        ((DataPointAttributes)chart.Series[seriesCount])["PixelPointWidth"] = "2";
                        // Line series get a 2-pixel point width, while their empty points are
                        // given a width of 0, keeping the empty-point style consistent with the
                        // invisible settings applied further down.
                        chart.Series[seriesCount].EmptyPointStyle["PixelPointWidth"] = "0";
                    }
                    else if (ChartView.IsColumnBarType(chart.Series[seriesCount]))
                    {
                        ((DataPointAttributes)chart.Series[seriesCount]).BorderColor = Color.White;
                        ((DataPointAttributes)chart.Series[seriesCount]).BorderWidth = 1;
                    }
                    else if (ChartView.IsAreaType(chart.Series[seriesCount]))
                    {
                        ((DataPointAttributes)chart.Series[seriesCount]).BorderColor = Color.DarkGray;
                        ((DataPointAttributes)chart.Series[seriesCount]).BorderWidth = 2;
                        ((DataPointAttributes)chart.Series[seriesCount]).MarkerSize = 6;
                        ((DataPointAttributes)chart.Series[seriesCount]).MarkerStyle = MarkerStyle.Star10;
                        ((DataPointAttributes)chart.Series[seriesCount]).MarkerBorderColor = Color.DarkGray;
                        ((DataPointAttributes)chart.Series[seriesCount]).MarkerColor = ((DataPointAttributes)chart.Series[seriesCount]).Color;
                    }

                    ((DataPointAttributes)chart.Series[seriesCount]).ShowLabelAsValue = doc.ShowLabelAsValue;
                    ((DataPointAttributes)chart.Series[seriesCount]).Font = (Font)(fnt != null ? fnt : ((DataPointAttributes)chart.Series[seriesCount]).Font);

                    // Empty points are styled to be invisible on every series regardless of type:
                    // zero border width, no marker, and transparent fill and border colours.
                    chart.Series[seriesCount].EmptyPointStyle.BorderWidth = 0;
                    chart.Series[seriesCount].EmptyPointStyle.MarkerStyle = MarkerStyle.None;
                    chart.Series[seriesCount].EmptyPointStyle.Color = Color.Transparent;
                    chart.Series[seriesCount].EmptyPointStyle.BorderColor = Color.Transparent;

                    // Colours are taken from the document only for real data; with dummy data the
                    // series keep whatever colours the chart already gives them, and the palette
                    // is left alone.
                    if (!isDummyData)
                    {
                        // A pie shows one slice per point, so colours are assigned point by point
                        // instead of to the whole series as in the branches below.
                        if (ChartView.IsPieType(chart.Series[seriesCount]))
                        {
                            // For each point index i, the document colour stored under key i is
                            // used if present, otherwise the colour stored under the series name;
                            // e.g. with SeriesColors holding keys 0 and "Sales" for a three-point
                            // series named "Sales", point 0 gets key 0's colour and points 1 and 2
                            // get the "Sales" colour.
                            for (int i = 0; i < chart.Series[seriesCount].Points.Count; i++)
                            {
                                if (doc.SeriesColors.Contains(i))
                                {
                                    ((DataPointAttributes)chart.Series[seriesCount].Points[i]).Color = doc.SeriesColors[i];
                                }
                                else
                                {
                                    ((DataPointAttributes)chart.Series[seriesCount].Points[i]).Color = doc.SeriesColors[chart.Series[seriesCount].Name];
                                }
                            }
                        }
                        else if (doc.SeriesColors.Contains(chart.Series[seriesCount].Name))
                        {
                            ((DataPointAttributes)chart.Series[seriesCount]).Color = doc.SeriesColors[chart.Series[seriesCount].Name];
                        }
                        else
                        {
                            // Palette is a property of the chart, not of the series, so a single
                            // series without a stored colour switches the palette for the whole
                            // chart to SemiTransparent, and later series in the loop cannot switch
                            // it back.
                            chart.Palette = ChartColorPalette.SemiTransparent;
                        }
                    }
                }

                // This second pass runs after the type-specific defaults, so the document's border
                // style, colour and width and its marker size replace the white or dark-grey
                // borders and the marker size of 6 set above for column, bar and area series; e.g.
                // an area series given BorderWidth 2 in the first pass ends with
                // doc.SeriesBorderWidth.
                for (int seriesCount = 0; seriesCount < chart.Series.Count; seriesCount++)
                {
                    ((DataPointAttributes)chart.Series[seriesCount]).BorderStyle = (ChartDashStyle)doc.SeriesBorderStyle;
                    ((DataPointAttributes)chart.Series[seriesCount]).BorderColor = doc.SeriesBorderColor;
                    ((DataPointAttributes)chart.Series[seriesCount]).BackGradientType = (GradientType)doc.SeriesBackGradientType;
                    ((DataPointAttributes)chart.Series[seriesCount]).BackHatchStyle = (ChartHatchStyle)doc.SeriesBackHatchStyle;
                    ((DataPointAttributes)chart.Series[seriesCount]).BorderWidth = doc.SeriesBorderWidth;

                    // Shadow colour and offset belong to the Series object itself rather than to
                    // its DataPointAttributes view, and ConvertChartToDoc reads them back from the
                    // same place.
                    chart.Series[seriesCount].ShadowColor = doc.SeriesShadowColor;
                    chart.Series[seriesCount].ShadowOffset = doc.SeriesShadowOffset;
                    ((DataPointAttributes)chart.Series[seriesCount]).MarkerSize = doc.MarkerSize;
                    ((DataPointAttributes)chart.Series[seriesCount])["BubbleMaxSize"] = doc.MaxBubbleSize.ToString();
                    ((DataPointAttributes)chart.Series[seriesCount]).Font = (Font)(fnt != null ? fnt : ((DataPointAttributes)chart.Series[seriesCount]).Font);
                }

                // Every legend receives the same document values; the legend back colour is set to
                // transparent and DockInsideChartArea to false regardless of the document, so the
                // document's LegendBackColor and DockInsideChartArea, which ConvertChartToDoc
                // records, are not applied here.
                for (int legendCount = 0; legendCount < chart.Legends.Count; legendCount++)
                {
                    chart.Legends[legendCount].Enabled = doc.LegendVisible;
                    // As fnt is never null at this point, each legend gets the Tahoma 9 font
                    // rather than doc.LegendFont.
                    chart.Legends[legendCount].Font = (Font)(fnt != null ? fnt : doc.LegendFont);
                    chart.Legends[legendCount].FontColor = doc.LegendFontColor;
                    // Docking is cast from the document's legend location by number, so the two
                    // enums must keep matching numeric values; ConvertChartToDoc and
                    // GetDiffereceChartDoc cast the same pair the other way.
                    chart.Legends[legendCount].Docking = (Dundas.Charting.WinControl.LegendDocking)doc.LegendLocation;
                    chart.Legends[legendCount].BorderWidth = doc.LegendBorderThickness;
                    chart.Legends[legendCount].BackColor = Color.Transparent;
                    chart.Legends[legendCount].BorderColor = doc.LegendBorderColor;
                    chart.Legends[legendCount].BorderStyle = (Dundas.Charting.WinControl.ChartDashStyle)doc.LegendBorderLineDrawStyle;
                    chart.Legends[legendCount].LegendStyle = doc.LegendStyle;
                    chart.Legends[legendCount].DockInsideChartArea = false;
                    chart.Legends[legendCount].AutoFitText = true;
                    chart.Legends[legendCount].Alignment = doc.LegendAlignment;
                }

                // Axis pass over all four axes of each area: label fonts, tick sizes and colours,
                // visibility, direction, ranges for real data, label colours, and line colour,
                // width and style.
                for (int areaCount = 0; areaCount < chart.ChartAreas.Count; areaCount++)
                {
                    // Axis label fonts are cast to Font from the document values, so those must be
                    // Font instances; unlike series and legends, these do not use the Tahoma 9
                    // font.
                    chart.ChartAreas[areaCount].AxisX.LabelStyle.Font = (Font)doc.XAxisFont;
                    chart.ChartAreas[areaCount].AxisY.LabelStyle.Font = (Font)doc.YAxisFont;
                    chart.ChartAreas[areaCount].AxisY2.LabelStyle.Font = (Font)doc.Y2AxisFont;
                    chart.ChartAreas[areaCount].AxisX2.LabelStyle.Font = (Font)doc.X2AxisFont;
                    // Tick sizes are fixed here, 0.5 for major and 0.2 for minor marks, rather
                    // than read from the document; the grid pass below then switches the major
                    // tick marks off on all four axes.
                    chart.ChartAreas[areaCount].AxisX.MajorTickMark.Size = 0.5f;
                    chart.ChartAreas[areaCount].AxisX2.MajorTickMark.Size = 0.5f;
                    chart.ChartAreas[areaCount].AxisY.MajorTickMark.Size = 0.5f;
                    chart.ChartAreas[areaCount].AxisY2.MajorTickMark.Size = 0.5f;
                    chart.ChartAreas[areaCount].AxisX.MinorTickMark.Size = 0.2f;
                    chart.ChartAreas[areaCount].AxisX2.MinorTickMark.Size = 0.2f;
                    chart.ChartAreas[areaCount].AxisY.MinorTickMark.Size = 0.2f;
                    chart.ChartAreas[areaCount].AxisY2.MinorTickMark.Size = 0.2f;
                    // Tick mark colours follow each axis's own line colour from the document; the
                    // major tick colours are assigned again with the same values in the grid pass.
                    chart.ChartAreas[areaCount].AxisY.MajorTickMark.LineColor = doc.YAxisColor;
                    chart.ChartAreas[areaCount].AxisY.MinorTickMark.LineColor = doc.YAxisColor;
                    chart.ChartAreas[areaCount].AxisX.MajorTickMark.LineColor = doc.XAxisColor;
                    chart.ChartAreas[areaCount].AxisX.MinorTickMark.LineColor = doc.XAxisColor;
                    chart.ChartAreas[areaCount].AxisY2.MajorTickMark.LineColor = doc.Y2AxisColor;
                    chart.ChartAreas[areaCount].AxisY2.MinorTickMark.LineColor = doc.Y2AxisColor;
                    chart.ChartAreas[areaCount].AxisX2.MajorTickMark.LineColor = doc.X2AxisColor;
                    chart.ChartAreas[areaCount].AxisX2.MinorTickMark.LineColor = doc.X2AxisColor;
                    // Visibility is mapped by name, not by number: the document value is turned
                    // into text and parsed as AxisEnabled, so a name that AxisEnabled lacks makes
                    // Enum.Parse throw, and the catch then skips every later setting, including
                    // the whole grid pass.
                    chart.ChartAreas[areaCount].AxisX.Enabled = (Dundas.Charting.WinControl.AxisEnabled)Enum.Parse(typeof(Dundas.Charting.WinControl.AxisEnabled), doc.XAxisVisible.ToString());
                    chart.ChartAreas[areaCount].AxisX2.Enabled = (Dundas.Charting.WinControl.AxisEnabled)Enum.Parse(typeof(Dundas.Charting.WinControl.AxisEnabled), doc.X2AxisVisible.ToString());
                    chart.ChartAreas[areaCount].AxisY.Enabled = (Dundas.Charting.WinControl.AxisEnabled)Enum.Parse(typeof(Dundas.Charting.WinControl.AxisEnabled), doc.YAxisVisible.ToString());
                    chart.ChartAreas[areaCount].AxisY2.Enabled = (Dundas.Charting.WinControl.AxisEnabled)Enum.Parse(typeof(Dundas.Charting.WinControl.AxisEnabled), doc.Y2AxisVisible.ToString());
                    // Each axis's direction is reversed independently from its own document flag.
                    chart.ChartAreas[areaCount].AxisX.Reverse = doc.XAxisReverse;
                    chart.ChartAreas[areaCount].AxisX2.Reverse = doc.X2AxisReverse;
                    chart.ChartAreas[areaCount].AxisY.Reverse = doc.YAxisReverse;
                    chart.ChartAreas[areaCount].AxisY2.Reverse = doc.Y2AxisReverse;
                    chart.ChartAreas[areaCount].AxisX.LineColor = doc.XAxisColor;
                    chart.ChartAreas[areaCount].AxisX2.LineColor = doc.X2AxisColor;
                    chart.ChartAreas[areaCount].AxisY.LineColor = doc.YAxisColor;
                    chart.ChartAreas[areaCount].AxisY2.LineColor = doc.Y2AxisColor;

                    // Ranges are applied only for real data, so with dummy data each axis keeps
                    // whatever limits the chart already has.
                    if (!isDummyData)
                    {
                        // Maximum is set before Minimum on each axis, and all eight values are
                        // copied from the document as they are, with no check here that a minimum
                        // lies below its maximum.
                        chart.ChartAreas[areaCount].AxisX.Maximum = doc.MaxXAxisValue;
                        chart.ChartAreas[areaCount].AxisX2.Maximum = doc.MaxX2AxisValue;
                        chart.ChartAreas[areaCount].AxisY.Maximum = doc.MaxYAxisValue;
                        chart.ChartAreas[areaCount].AxisY2.Maximum = doc.MaxY2AxisValue;
                        chart.ChartAreas[areaCount].AxisX.Minimum = doc.MinXAxisValue;
                        chart.ChartAreas[areaCount].AxisX2.Minimum = doc.MinX2AxisValue;
                        chart.ChartAreas[areaCount].AxisY.Minimum = doc.MinYAxisValue;
                        chart.ChartAreas[areaCount].AxisY2.Minimum = doc.MinY2AxisValue;
                    }

                    // Label colours, line widths and line styles come from the per-axis document
                    // fields; AxisX's line colour is assigned again here with the same value as in
                    // the lines above.
                    chart.ChartAreas[areaCount].AxisX.LabelStyle.FontColor = doc.XAxisFontColor;
                    chart.ChartAreas[areaCount].AxisX2.LabelStyle.FontColor = doc.X2AxisFontColor;
                    chart.ChartAreas[areaCount].AxisY.LabelStyle.FontColor = doc.YAxisFontColor;
                    chart.ChartAreas[areaCount].AxisY2.LabelStyle.FontColor = doc.Y2AxisFontColor;
                    chart.ChartAreas[areaCount].AxisX.LineColor = doc.XAxisColor;
                    chart.ChartAreas[areaCount].AxisX.LineWidth = doc.XAxisThickness;
                    chart.ChartAreas[areaCount].AxisX2.LineWidth = doc.X2AxisThickness;
                    chart.ChartAreas[areaCount].AxisY.LineWidth = doc.YAxisThickness;
                    chart.ChartAreas[areaCount].AxisY2.LineWidth = doc.Y2AxisThickness;
                    // Line styles are document integers cast to ChartDashStyle, the same mapping
                    // that ConvertChartToDoc reverses with an int cast and that the grid pass
                    // reuses for the major tick style.
                    chart.ChartAreas[areaCount].AxisX.LineStyle = (ChartDashStyle)doc.XAxisLineDrawStyle;
                    chart.ChartAreas[areaCount].AxisX2.LineStyle = (ChartDashStyle)doc.X2AxisLineDrawStyle;
                    chart.ChartAreas[areaCount].AxisY.LineStyle = (ChartDashStyle)doc.YAxisLineDrawStyle;
                    chart.ChartAreas[areaCount].AxisY2.LineStyle = (ChartDashStyle)doc.Y2AxisLineDrawStyle;
                }

                // Grid pass, run in a separate loop over the areas after the axis pass has
                // finished for all of them.
                for (int areaCount = 0; areaCount < chart.ChartAreas.Count; areaCount++)
                {
                    // Major and minor grids of each axis are switched on or off separately, each
                    // from its own document flag.
                    chart.ChartAreas[areaCount].AxisX.MajorGrid.Enabled = doc.XAxisMajorGridLinesVisible;
                    chart.ChartAreas[areaCount].AxisX2.MajorGrid.Enabled = doc.X2AxisMajorGridLinesVisible;
                    chart.ChartAreas[areaCount].AxisY.MajorGrid.Enabled = doc.YAxisMajorGridLinesVisible;
                    chart.ChartAreas[areaCount].AxisY2.MajorGrid.Enabled = doc.Y2AxisMajorGridLinesVisible;
                    chart.ChartAreas[areaCount].AxisX.MinorGrid.Enabled = doc.XAxisMinorGridLinesVisible;
                    chart.ChartAreas[areaCount].AxisX2.MinorGrid.Enabled = doc.X2AxisMinorGridLinesVisible;
                    chart.ChartAreas[areaCount].AxisY.MinorGrid.Enabled = doc.YAxisMinorGridLinesVisible;
                    chart.ChartAreas[areaCount].AxisY2.MinorGrid.Enabled = doc.Y2AxisMinorGridLinesVisible;
                    chart.ChartAreas[areaCount].AxisX.MajorGrid.LineColor = doc.XAxisMajorGridLinesColor;
                    chart.ChartAreas[areaCount].AxisX2.MajorGrid.LineColor = doc.X2AxisMajorGridLinesColor;
                    chart.ChartAreas[areaCount].AxisY.MajorGrid.LineColor = doc.YAxisMajorGridLinesColor;
                    chart.ChartAreas[areaCount].AxisY2.MajorGrid.LineColor = doc.Y2AxisMajorGridLinesColor;
                    chart.ChartAreas[areaCount].AxisX.MinorGrid.LineColor = doc.XAxisMinorGridLinesColor;
                    chart.ChartAreas[areaCount].AxisX2.MinorGrid.LineColor = doc.X2AxisMinorGridLinesColor;
                    // The Y minor grid colour comes from the document property spelled
                    // YAxisMinorGridLinesColors, the same spelling ConvertChartToDoc writes and
                    // GetDiffereceChartDoc uses as its dictionary key.
                    chart.ChartAreas[areaCount].AxisY.MinorGrid.LineColor = doc.YAxisMinorGridLinesColors;
                    chart.ChartAreas[areaCount].AxisY2.MinorGrid.LineColor = doc.Y2AxisMinorGridLinesColor;
                    chart.ChartAreas[areaCount].AxisX.MajorGrid.LineWidth = doc.XAxisMajorGridLinesThickness;
                    chart.ChartAreas[areaCount].AxisX2.MajorGrid.LineWidth = doc.X2AxisMajorGridLinesThickness;
                    chart.ChartAreas[areaCount].AxisY.MajorGrid.LineWidth = doc.YAxisMajorGridLinesThickness;
                    chart.ChartAreas[areaCount].AxisY2.MajorGrid.LineWidth = doc.Y2AxisMajorGridLinesThickness;
                    // Minor grid widths are taken from the major-grid thickness fields, so each
                    // axis's major and minor grids share one width; GetDiffereceChartDoc checks
                    // both grid widths against that one document value.
                    chart.ChartAreas[areaCount].AxisX.MinorGrid.LineWidth = doc.XAxisMajorGridLinesThickness;
                    chart.ChartAreas[areaCount].AxisX2.MinorGrid.LineWidth = doc.X2AxisMajorGridLinesThickness;
                    chart.ChartAreas[areaCount].AxisY.MinorGrid.LineWidth = doc.YAxisMajorGridLinesThickness;
                    chart.ChartAreas[areaCount].AxisY2.MinorGrid.LineWidth = doc.Y2AxisMajorGridLinesThickness;
                    chart.ChartAreas[areaCount].AxisX.MajorGrid.LineStyle = (ChartDashStyle)doc.XAxisMajorGridLinesDrawStyle;
                    chart.ChartAreas[areaCount].AxisX2.MajorGrid.LineStyle = (ChartDashStyle)doc.X2AxisMajorGridLinesDrawStyle;
                    chart.ChartAreas[areaCount].AxisY.MajorGrid.LineStyle = (ChartDashStyle)doc.YAxisMajorGridLinesDrawStyle;
                    chart.ChartAreas[areaCount].AxisY2.MajorGrid.LineStyle = (ChartDashStyle)doc.Y2AxisMajorGridLinesDrawStyle;
                    chart.ChartAreas[areaCount].AxisX.MinorGrid.LineStyle = (ChartDashStyle)doc.XAxisMinorGridLinesDrawStyle;
                    chart.ChartAreas[areaCount].AxisX2.MinorGrid.LineStyle = (ChartDashStyle)doc.X2AxisMinorGridLinesDrawStyle;
                    chart.ChartAreas[areaCount].AxisY.MinorGrid.LineStyle = (ChartDashStyle)doc.YAxisMinorGridLinesDrawStyle;
                    chart.ChartAreas[areaCount].AxisY2.MinorGrid.LineStyle = (ChartDashStyle)doc.Y2AxisMinorGridLinesDrawStyle;
                    // Major tick marks are turned off on all four axes, after their sizes and
                    // colours were set in the axis pass; the colour and style lines that follow
                    // still set those properties on the disabled marks.
                    chart.ChartAreas[areaCount].AxisX.MajorTickMark.Enabled = false;
                    chart.ChartAreas[areaCount].AxisX2.MajorTickMark.Enabled = false;
                    chart.ChartAreas[areaCount].AxisY.MajorTickMark.Enabled = false;
                    chart.ChartAreas[areaCount].AxisY2.MajorTickMark.Enabled = false;
                    chart.ChartAreas[areaCount].AxisX.MajorTickMark.LineColor = doc.XAxisColor;
                    chart.ChartAreas[areaCount].AxisX2.MajorTickMark.LineColor = doc.X2AxisColor;
                    chart.ChartAreas[areaCount].AxisY.MajorTickMark.LineColor = doc.YAxisColor;
                    chart.ChartAreas[areaCount].AxisY2.MajorTickMark.LineColor = doc.Y2AxisColor;
                    // Tick styles copy each axis's line draw style, so a dashed axis line gives
                    // dashed tick marks should they be enabled again.
                    chart.ChartAreas[areaCount].AxisX.MajorTickMark.LineStyle = (ChartDashStyle)doc.XAxisLineDrawStyle;
                    chart.ChartAreas[areaCount].AxisX2.MajorTickMark.LineStyle = (ChartDashStyle)doc.X2AxisLineDrawStyle;
                    chart.ChartAreas[areaCount].AxisY.MajorTickMark.LineStyle = (ChartDashStyle)doc.YAxisLineDrawStyle;
                    chart.ChartAreas[areaCount].AxisY2.MajorTickMark.LineStyle = (ChartDashStyle)doc.Y2AxisLineDrawStyle;

                    // Grid intervals, like axis ranges, come from the document only for real data;
                    // with dummy data the chart keeps its present intervals.
                    if (!isDummyData)
                    {
                        chart.ChartAreas[areaCount].AxisX.MajorGrid.Interval = doc.XAxisMajorGridLineInterval;
                        chart.ChartAreas[areaCount].AxisX2.MajorGrid.Interval = doc.X2AxisMajorGridLineInterval;
                        chart.ChartAreas[areaCount].AxisY.MajorGrid.Interval = doc.YAxisMajorGridLineInterval;
                        chart.ChartAreas[areaCount].AxisY2.MajorGrid.Interval = doc.Y2AxisMajorGridLineInterval;
                        chart.ChartAreas[areaCount].AxisX.MinorGrid.Interval = doc.XAxisMinorGridLineInterval;
                        chart.ChartAreas[areaCount].AxisX2.MinorGrid.Interval = doc.X2AxisMinorGridLineInterval;
                        chart.ChartAreas[areaCount].AxisY.MinorGrid.Interval = doc.YAxisMinorGridLineInterval;
                        chart.ChartAreas[areaCount].AxisY2.MinorGrid.Interval = doc.Y2AxisMinorGridLineInterval;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Converts ChartControl to CanvasDocument.
        /// </summary>
        /// <param name="chart">Chart Control.</param>
        /// <param name="doc">CanvasDocument Structure.</param>
        /// <param name="isDummyData">a value indicating whether is dummy data.</param>
        public static void ConvertChartToDoc(Chart chart, ChartDocument doc, bool isDummyData)
        {
            // Reads the chart back into the document; where the chart has several areas, series or
            // legends, each loop overwrites the same document fields, so the values of the last
            // one are kept. An exception at any point is swallowed, leaving every later document
            // field as it was before the call.
            try
            {
                // Chart background values; the gradient type is stored as its integer, the
                // counterpart of the cast in ConvertDocToChart.
                doc.BackGradientEndColor = chart.BackGradientEndColor;
                doc.ChartBackColor = chart.BackColor;
                doc.GradientType = (int)chart.BackGradientType;

                // With no chart areas this loop does nothing and the document keeps its previous
                // 3D and area values.
                for (int iAreaCount = 0; iAreaCount < chart.ChartAreas.Count; iAreaCount++)
                {
                    // The 3D light style is not among the fields read back here, so the document's
                    // LightStyle keeps the value it had before this call.
                    doc.Is3D = chart.ChartAreas[iAreaCount].Area3DStyle.Enable3D;
                    doc.WallWidth = chart.ChartAreas[iAreaCount].Area3DStyle.WallWidth;
                    doc.Clustered = chart.ChartAreas[iAreaCount].Area3DStyle.Clustered;
                    doc.Perspective = chart.ChartAreas[iAreaCount].Area3DStyle.Perspective;
                    doc.XAngle = chart.ChartAreas[iAreaCount].Area3DStyle.XAngle;
                    doc.YAngle = chart.ChartAreas[iAreaCount].Area3DStyle.YAngle;
                    doc.RightAngleAxes = chart.ChartAreas[iAreaCount].Area3DStyle.RightAngleAxes;
                    doc.PointDepth = chart.ChartAreas[iAreaCount].Area3DStyle.PointDepth;
                    doc.ChartAreaBackColor = chart.ChartAreas[iAreaCount].BackColor;
                    doc.ChartAreaBackGradientEndColor = chart.ChartAreas[iAreaCount].BackGradientEndColor;
                    // ChartAreaGradientType is stored as the Dundas enum itself; after
                    // ConvertDocToChart, which sets every area to no gradient, this reads back
                    // None.
                    doc.ChartAreaGradientType = chart.ChartAreas[iAreaCount].BackGradientType;
                    doc.AreaBorderColor = chart.ChartAreas[iAreaCount].BorderColor;
                    // The area border style is cast by number from ChartDashStyle to
                    // PrismChartLineDrawStyle, the reverse of the cast in ConvertDocToChart.
                    doc.AreaBorderStyle = (Prism.Runtime.Base.PrismChartLineDrawStyle)chart.ChartAreas[iAreaCount].BorderStyle;
                }

                // Chart type, label flag and drawing style are taken from each series in turn, so
                // the last series decides; with no series the document keeps its previous values.
                for (int iSeriesCount = 0; iSeriesCount < chart.Series.Count; iSeriesCount++)
                {
                    // The chart type is stored as SeriesChartType's underlying integer, the same
                    // number ConvertDocToChart casts back.
                    doc.ChartElementType = (int)chart.Series[iSeriesCount].Type;
                    doc.ShowLabelAsValue = ((DataPointAttributes)chart.Series[iSeriesCount]).ShowLabelAsValue;

                    // A series without a DrawingStyle custom attribute is recorded as "Default";
                    // the null test keeps ToString from being called on a missing attribute, and
                    // GetDiffereceChartDoc applies the same rule when comparing.
                    if (((DataPointAttributes)chart.Series[iSeriesCount])["DrawingStyle"] != null)
                    {
                        doc.SeriesDrawingStyle = ((DataPointAttributes)chart.Series[iSeriesCount])["DrawingStyle"].ToString();
                    }
                    else
                    {
                        doc.SeriesDrawingStyle = "Default";
                    }
                }

                // Second series pass for border, gradient, hatch, shadow, marker and bubble
                // settings; as above, the last series overwrites the earlier ones.
                for (int iSeriesCount = 0; iSeriesCount < chart.Series.Count; iSeriesCount++)
                {
                    doc.SeriesBorderStyle = (int)((DataPointAttributes)chart.Series[iSeriesCount]).BorderStyle;
                    doc.SeriesBorderColor = ((DataPointAttributes)chart.Series[iSeriesCount]).BorderColor;
                    doc.SeriesBackGradientType = (int)((DataPointAttributes)chart.Series[iSeriesCount]).BackGradientType;
                    doc.SeriesBackHatchStyle = (int)((DataPointAttributes)chart.Series[iSeriesCount]).BackHatchStyle;
                    doc.SeriesBorderWidth = ((DataPointAttributes)chart.Series[iSeriesCount]).BorderWidth;
                    doc.SeriesShadowColor = chart.Series[iSeriesCount].ShadowColor;
                    // The series gradient end colour is kept apart from the chart-level
                    // BackGradientEndColor read at the start of the method.
                    doc.SeriesBackGradientEndColor = ((DataPointAttributes)chart.Series[iSeriesCount]).BackGradientEndColor;
                    doc.SeriesShadowOffset = chart.Series[iSeriesCount].ShadowOffset;
                    doc.MarkerSize = ((DataPointAttributes)chart.Series[iSeriesCount]).MarkerSize;
                    // BubbleMaxSize is read as attribute text and parsed with int.Parse; if the
                    // attribute is absent or not a whole number the parse throws, and the catch
                    // leaves the legend and axis fields below unread. Charts passed through
                    // ConvertDocToChart carry the attribute, e.g. the text "80" becomes 80.
                    doc.MaxBubbleSize = int.Parse(((DataPointAttributes)chart.Series[iSeriesCount])["BubbleMaxSize"]);
                }

                // Each legend overwrites the same document fields, so the last legend's settings
                // are kept; with no legends the legend fields stay unchanged.
                for (int iLegendCount = 0; iLegendCount < chart.Legends.Count; iLegendCount++)
                {
                    doc.LegendVisible = chart.Legends[iLegendCount].Enabled;
                    doc.LegendFont = chart.Legends[iLegendCount].Font;
                    doc.LegendFontColor = chart.Legends[iLegendCount].FontColor;
                    // DockInsideChartArea is read here and again a few lines below with the same
                    // value.
                    doc.DockInsideChartArea = chart.Legends[iLegendCount].DockInsideChartArea;
                    doc.LegendLocation = (Prism.Runtime.Base.PrismChartLegendLocation)chart.Legends[iLegendCount].Docking;
                    doc.LegendBorderThickness = chart.Legends[iLegendCount].BorderWidth;
                    doc.LegendBackColor = chart.Legends[iLegendCount].BackColor;
                    doc.LegendBorderColor = chart.Legends[iLegendCount].BorderColor;
                    doc.LegendBorderLineDrawStyle = (Prism.Runtime.Base.PrismChartLineDrawStyle)chart.Legends[iLegendCount].BorderStyle;
                    doc.LegendStyle = chart.Legends[iLegendCount].LegendStyle;
                    doc.DockInsideChartArea = chart.Legends[iLegendCount].DockInsideChartArea;
                    // LegendSize is built from the width and height of the legend's Position;
                    // ConvertDocToChart does not write a size back to the legend.
                    doc.LegendSize = new SizeF(chart.Legends[iLegendCount].Position.Width, chart.Legends[iLegendCount].Position.Height);
                    doc.LegendAlignment = chart.Legends[iLegendCount].Alignment;
                    // PrismLegendStyle is cast by number from the same Dundas LegendStyle value
                    // already stored in LegendStyle, so the two document fields always describe
                    // one setting.
                    doc.PrismLegendStyle = (Prism.Runtime.Base.PrismLegendStyle)chart.Legends[iLegendCount].LegendStyle;
                }

                for (int iAreaCount = 0; iAreaCount < chart.ChartAreas.Count; iAreaCount++)
                {
                    // Axis visibility is converted by enum name, the reverse of ConvertDocToChart;
                    // a name missing from PrismChartAxisEnabled makes Enum.Parse throw, and the
                    // catch then skips every later axis and grid field.
                    doc.XAxisVisible = (Prism.Runtime.Base.PrismChartAxisEnabled)Enum.Parse(typeof(Prism.Runtime.Base.PrismChartAxisEnabled), chart.ChartAreas[iAreaCount].AxisX.Enabled.ToString());
                    doc.X2AxisVisible = (Prism.Runtime.Base.PrismChartAxisEnabled)Enum.Parse(typeof(Prism.Runtime.Base.PrismChartAxisEnabled), chart.ChartAreas[iAreaCount].AxisX2.Enabled.ToString());
                    doc.YAxisVisible = (Prism.Runtime.Base.PrismChartAxisEnabled)Enum.Parse(typeof(Prism.Runtime.Base.PrismChartAxisEnabled), chart.ChartAreas[iAreaCount].AxisY.Enabled.ToString());
                    doc.Y2AxisVisible = (Prism.Runtime.Base.PrismChartAxisEnabled)Enum.Parse(typeof(Prism.Runtime.Base.PrismChartAxisEnabled), chart.ChartAreas[iAreaCount].AxisY2.Enabled.ToString());
                    doc.XAxisReverse = chart.ChartAreas[iAreaCount].AxisX.Reverse;
                    doc.X2AxisReverse = chart.ChartAreas[iAreaCount].AxisX2.Reverse;
                    doc.YAxisReverse = chart.ChartAreas[iAreaCount].AxisY.Reverse;
                    doc.Y2AxisReverse = chart.ChartAreas[iAreaCount].AxisY2.Reverse;

                    // Ranges are read only for real data, so with dummy data the document's stored
                    // limits are left untouched by the chart's current ones.
                    if (!isDummyData)
                    {
                        doc.MaxXAxisValue = chart.ChartAreas[iAreaCount].AxisX.Maximum;
                        doc.MaxX2AxisValue = chart.ChartAreas[iAreaCount].AxisX2.Maximum;
                        doc.MaxYAxisValue = chart.ChartAreas[iAreaCount].AxisY.Maximum;
                        doc.MaxY2AxisValue = chart.ChartAreas[iAreaCount].AxisY2.Maximum;
                        doc.MinXAxisValue = chart.ChartAreas[iAreaCount].AxisX.Minimum;
                        doc.MinX2AxisValue = chart.ChartAreas[iAreaCount].AxisX2.Minimum;
                        doc.MinYAxisValue = chart.ChartAreas[iAreaCount].AxisY.Minimum;
                        doc.MinY2AxisValue = chart.ChartAreas[iAreaCount].AxisY2.Minimum;
                    }

                    // Label visibility is recorded for all four axes, although ConvertDocToChart
                    // does not set it on the chart.
                    doc.XAxisLabelsVisible = chart.ChartAreas[iAreaCount].AxisX.LabelStyle.Enabled;
                    doc.X2AxisLabelsVisible = chart.ChartAreas[iAreaCount].AxisX2.LabelStyle.Enabled;
                    doc.YAxisLabelsVisible = chart.ChartAreas[iAreaCount].AxisY.LabelStyle.Enabled;
                    doc.Y2AxisLabelsVisible = chart.ChartAreas[iAreaCount].AxisY2.LabelStyle.Enabled;
                    // Axis label fonts are stored as the chart's own font objects.
                    doc.XAxisFont = chart.ChartAreas[iAreaCount].AxisX.LabelStyle.Font;
                    doc.X2AxisFont = chart.ChartAreas[iAreaCount].AxisX2.LabelStyle.Font;
                    doc.YAxisFont = chart.ChartAreas[iAreaCount].AxisY.LabelStyle.Font;
                    doc.Y2AxisFont = chart.ChartAreas[iAreaCount].AxisY2.LabelStyle.Font;
                    doc.XAxisFontColor = chart.ChartAreas[iAreaCount].AxisX.LabelStyle.FontColor;
                    doc.X2AxisFontColor = chart.ChartAreas[iAreaCount].AxisX2.LabelStyle.FontColor;
                    doc.YAxisFontColor = chart.ChartAreas[iAreaCount].AxisY.LabelStyle.FontColor;
                    doc.Y2AxisFontColor = chart.ChartAreas[iAreaCount].AxisY2.LabelStyle.FontColor;
                    doc.XAxisColor = chart.ChartAreas[iAreaCount].AxisX.LineColor;
                    doc.X2AxisColor = chart.ChartAreas[iAreaCount].AxisX2.LineColor;
                    doc.YAxisColor = chart.ChartAreas[iAreaCount].AxisY.LineColor;
                    doc.Y2AxisColor = chart.ChartAreas[iAreaCount].AxisY2.LineColor;
                    doc.XAxisThickness = chart.ChartAreas[iAreaCount].AxisX.LineWidth;
                    doc.X2AxisThickness = chart.ChartAreas[iAreaCount].AxisX2.LineWidth;
                    doc.YAxisThickness = chart.ChartAreas[iAreaCount].AxisY.LineWidth;
                    doc.Y2AxisThickness = chart.ChartAreas[iAreaCount].AxisY2.LineWidth;
                    // Axis line styles are stored as ChartDashStyle's underlying integers, the
                    // numbers ConvertDocToChart casts back.
                    doc.XAxisLineDrawStyle = (int)chart.ChartAreas[iAreaCount].AxisX.LineStyle;
                    doc.X2AxisLineDrawStyle = (int)chart.ChartAreas[iAreaCount].AxisX2.LineStyle;
                    doc.YAxisLineDrawStyle = (int)chart.ChartAreas[iAreaCount].AxisY.LineStyle;
                    doc.Y2AxisLineDrawStyle = (int)chart.ChartAreas[iAreaCount].AxisY2.LineStyle;
                }

                // Grid pass for all four axes; the last area's grid settings are the ones kept.
                for (int iAreaCount = 0; iAreaCount < chart.ChartAreas.Count; iAreaCount++)
                {
                    doc.XAxisMajorGridLinesVisible = chart.ChartAreas[iAreaCount].AxisX.MajorGrid.Enabled;
                    doc.X2AxisMajorGridLinesVisible = chart.ChartAreas[iAreaCount].AxisX2.MajorGrid.Enabled;
                    doc.YAxisMajorGridLinesVisible = chart.ChartAreas[iAreaCount].AxisY.MajorGrid.Enabled;
                    doc.Y2AxisMajorGridLinesVisible = chart.ChartAreas[iAreaCount].AxisY2.MajorGrid.Enabled;
                    doc.XAxisMinorGridLinesVisible = chart.ChartAreas[iAreaCount].AxisX.MinorGrid.Enabled;
                    doc.X2AxisMinorGridLinesVisible = chart.ChartAreas[iAreaCount].AxisX2.MinorGrid.Enabled;
                    doc.YAxisMinorGridLinesVisible = chart.ChartAreas[iAreaCount].AxisY.MinorGrid.Enabled;
                    doc.Y2AxisMinorGridLinesVisible = chart.ChartAreas[iAreaCount].AxisY2.MinorGrid.Enabled;
                    doc.XAxisMajorGridLinesColor = chart.ChartAreas[iAreaCount].AxisX.MajorGrid.LineColor;
                    doc.X2AxisMajorGridLinesColor = chart.ChartAreas[iAreaCount].AxisX2.MajorGrid.LineColor;
                    doc.YAxisMajorGridLinesColor = chart.ChartAreas[iAreaCount].AxisY.MajorGrid.LineColor;
                    doc.Y2AxisMajorGridLinesColor = chart.ChartAreas[iAreaCount].AxisY2.MajorGrid.LineColor;
                    doc.XAxisMinorGridLinesColor = chart.ChartAreas[iAreaCount].AxisX.MinorGrid.LineColor;
                    doc.X2AxisMinorGridLinesColor = chart.ChartAreas[iAreaCount].AxisX2.MinorGrid.LineColor;
                    // The Y minor grid colour is stored under the property spelled
                    // YAxisMinorGridLinesColors, matching ConvertDocToChart and the comparison
                    // key.
                    doc.YAxisMinorGridLinesColors = chart.ChartAreas[iAreaCount].AxisY.MinorGrid.LineColor;
                    doc.Y2AxisMinorGridLinesColor = chart.ChartAreas[iAreaCount].AxisY2.MinorGrid.LineColor;
                    // Only major grid widths are recorded; ConvertDocToChart applies these same
                    // values to the minor grids as well.
                    doc.XAxisMajorGridLinesThickness = chart.ChartAreas[iAreaCount].AxisX.MajorGrid.LineWidth;
                    doc.X2AxisMajorGridLinesThickness = chart.ChartAreas[iAreaCount].AxisX2.MajorGrid.LineWidth;
                    doc.YAxisMajorGridLinesThickness = chart.ChartAreas[iAreaCount].AxisY.MajorGrid.LineWidth;
                    doc.Y2AxisMajorGridLinesThickness = chart.ChartAreas[iAreaCount].AxisY2.MajorGrid.LineWidth;
                    doc.XAxisMajorGridLinesDrawStyle = (int)chart.ChartAreas[iAreaCount].AxisX.MajorGrid.LineStyle;
                    doc.X2AxisMajorGridLinesDrawStyle = (int)chart.ChartAreas[iAreaCount].AxisX2.MajorGrid.LineStyle;
                    doc.YAxisMajorGridLinesDrawStyle = (int)chart.ChartAreas[iAreaCount].AxisY.MajorGrid.LineStyle;
                    doc.Y2AxisMajorGridLinesDrawStyle = (int)chart.ChartAreas[iAreaCount].AxisY2.MajorGrid.LineStyle;
                    doc.XAxisMinorGridLinesDrawStyle = (int)chart.ChartAreas[iAreaCount].AxisX.MinorGrid.LineStyle;
                    doc.X2AxisMinorGridLinesDrawStyle = (int)chart.ChartAreas[iAreaCount].AxisX2.MinorGrid.LineStyle;
                    doc.YAxisMinorGridLinesDrawStyle = (int)chart.ChartAreas[iAreaCount].AxisY.MinorGrid.LineStyle;
                    doc.Y2AxisMinorGridLinesDrawStyle = (int)chart.ChartAreas[iAreaCount].AxisY2.MinorGrid.LineStyle;

                    // Grid intervals are read only for real data, mirroring how they are written.
                    if (!isDummyData)
                    {
                        doc.XAxisMajorGridLineInterval = chart.ChartAreas[iAreaCount].AxisX.MajorGrid.Interval;
                        doc.X2AxisMajorGridLineInterval = chart.ChartAreas[iAreaCount].AxisX2.MajorGrid.Interval;
                        doc.YAxisMajorGridLineInterval = chart.ChartAreas[iAreaCount].AxisY.MajorGrid.Interval;
                        doc.Y2AxisMajorGridLineInterval = chart.ChartAreas[iAreaCount].AxisY2.MajorGrid.Interval;
                        doc.XAxisMinorGridLineInterval = chart.ChartAreas[iAreaCount].AxisX.MinorGrid.Interval;
                        doc.X2AxisMinorGridLineInterval = chart.ChartAreas[iAreaCount].AxisX2.MinorGrid.Interval;
                        doc.YAxisMinorGridLineInterval = chart.ChartAreas[iAreaCount].AxisY.MinorGrid.Interval;
                        doc.Y2AxisMinorGridLineInterval = chart.ChartAreas[iAreaCount].AxisY2.MinorGrid.Interval;
                    }
                }
            }
            catch (Exception)
            {
            }
        }

        /// <summary>
        /// Returns the list of differences in the document and chart.
        /// </summary>
        /// <param name="chart">Dundas's chart.</param>
        /// <param name="doc">Canvas Document.</param>
        /// <param name="isDummyData">a value indicating whether is dummy data.</param>
        /// <returns>A list of differences in the document and chart.</returns>
        public static HybridDictionary GetDiffereceChartDoc(Chart chart, ChartDocument doc, bool isDummyData)
        {
            // For each compared field that differs, an entry is added keyed by the document
            // property name, holding the chart's current value, mostly as text; fields that match
            // add nothing. Any exception ends the comparison, and the method then returns null
            // instead of a partial dictionary.
            try
            {
                HybridDictionary diffDic;

                // HybridDictionary keeps a small list while it holds few entries and moves to a
                // hashtable as it grows; its Add throws on a repeated key, which the Contains
                // tests on the minor grid widths further down avoid.
                diffDic = new HybridDictionary();

                // Colour differences store the result of CommonFunctions.AssignColor called with
                // the label "Color" and the chart's colour, rather than the Color value itself.
                if (doc.BackGradientEndColor != chart.BackGradientEndColor)
                {
                    diffDic.Add("BackGradientEndColor", CommonFunctions.AssignColor("Color", chart.BackGradientEndColor));
                }

                if (doc.ChartBackColor != chart.BackColor)
                {
                    diffDic.Add("ChartBackColor", CommonFunctions.AssignColor("Color", chart.BackColor));
                }

                // Enum-backed fields are compared as integers and stored as integer text; e.g. a
                // chart gradient type whose value is 2 is stored as "2".
                if (doc.GradientType != (int)chart.BackGradientType)
                {
                    diffDic.Add("GradientType", ((int)chart.BackGradientType).ToString());
                }

                // Area values are read only from the area named "Default", although the conversion
                // methods loop over every area; a chart without an area under that name fails
                // either at the lookup or at the member access, and the catch makes the method
                // return null.
                if (doc.Is3D != chart.ChartAreas["Default"].Area3DStyle.Enable3D)
                {
                    // Boolean differences are stored with ToString, giving "True" or "False".
                    diffDic.Add("Is3D", chart.ChartAreas["Default"].Area3DStyle.Enable3D.ToString());
                }

                if (doc.WallWidth != chart.ChartAreas["Default"].Area3DStyle.WallWidth)
                {
                    diffDic.Add("WallWidth", chart.ChartAreas["Default"].Area3DStyle.WallWidth.ToString());
                }

                if (doc.Clustered != chart.ChartAreas["Default"].Area3DStyle.Clustered)
                {
                    diffDic.Add("Clustered", chart.ChartAreas["Default"].Area3DStyle.Clustered.ToString());
                }

                if (doc.Perspective != chart.ChartAreas["Default"].Area3DStyle.Perspective)
                {
                    diffDic.Add("Perspective", chart.ChartAreas["Default"].Area3DStyle.Perspective.ToString());
                }

                if (doc.XAngle != chart.ChartAreas["Default"].Area3DStyle.XAngle)
                {
                    diffDic.Add("XAngle", chart.ChartAreas["Default"].Area3DStyle.XAngle.ToString());
                }

                if (doc.YAngle != chart.ChartAreas["Default"].Area3DStyle.YAngle)
                {
                    diffDic.Add("YAngle", chart.ChartAreas["Default"].Area3DStyle.YAngle.ToString());
                }

                if (doc.PointDepth != chart.ChartAreas["Default"].Area3DStyle.PointDepth)
                {
                    diffDic.Add("PointDepth", chart.ChartAreas["Default"].Area3DStyle.PointDepth.ToString());
                }

                if (doc.ChartAreaBackColor != chart.ChartAreas["Default"].BackColor)
                {
                    diffDic.Add("ChartAreaBackColor", CommonFunctions.AssignColor("Color", chart.ChartAreas["Default"].BackColor));
                }

                if (doc.ChartAreaBackGradientEndColor != chart.ChartAreas["Default"].BackGradientEndColor)
                {
                    diffDic.Add("ChartAreaBackGradientEndColor", CommonFunctions.AssignColor("Color", chart.ChartAreas["Default"].BackGradientEndColor));
                }

                // ChartAreaGradientType is compared as the Dundas enum directly but stored as
                // integer text; after ConvertDocToChart the chart side is always None.
                if (doc.ChartAreaGradientType != chart.ChartAreas["Default"].BackGradientType)
                {
                    diffDic.Add("ChartAreaGradientType", ((int)chart.ChartAreas["Default"].BackGradientType).ToString());
                }

                // Series values are read only from Series[0], matching ConvertDocToChart giving
                // every series the same settings; with no series the index access fails and the
                // method returns null.
                if (doc.ChartElementType != (int)chart.Series[0].Type)
                {
                    diffDic.Add("ChartElementType", ((int)chart.Series[0].Type).ToString());
                }

                if (doc.ShowLabelAsValue != ((DataPointAttributes)chart.Series[0]).ShowLabelAsValue)
                {
                    diffDic.Add("ShowLabelAsValue", ((DataPointAttributes)chart.Series[0]).ShowLabelAsValue.ToString());
                }

                // A missing DrawingStyle attribute counts as "Default", the same rule
                // ConvertChartToDoc uses, so a document holding "Default" and a series without the
                // attribute raise no difference.
                if (((DataPointAttributes)chart.Series[0])["DrawingStyle"] != null)
                {
                    if (doc.SeriesDrawingStyle != ((DataPointAttributes)chart.Series[0])["DrawingStyle"].ToString())
                    {
                        diffDic.Add("SeriesDrawingStyle", ((DataPointAttributes)chart.Series[0])["DrawingStyle"].ToString());
                    }
                }
                else
                {
                    if (doc.SeriesDrawingStyle != "Default")
                    {
                        diffDic.Add("SeriesDrawingStyle", "Default");
                    }
                }

                if (doc.AreaBorderColor != chart.ChartAreas["Default"].BorderColor)
                {
                    diffDic.Add("AreaBorderColor", CommonFunctions.AssignColor("Color", chart.ChartAreas["Default"].BorderColor));
                }

                // The chart's ChartDashStyle is cast by number to the document enum for the
                // comparison, and stored as its integer text.
                if (doc.AreaBorderStyle != (Prism.Runtime.Base.PrismChartLineDrawStyle)chart.ChartAreas["Default"].BorderStyle)
                {
                    diffDic.Add("AreaBorderStyle", ((int)chart.ChartAreas["Default"].BorderStyle).ToString());
                }

                // Series values that the document holds as integers are compared against the
                // chart's enum cast to int, so equal numbers mean equal settings.
                if (doc.SeriesBorderStyle != (int)((DataPointAttributes)chart.Series[0]).BorderStyle)
                {
                    diffDic.Add("SeriesBorderStyle", ((int)((DataPointAttributes)chart.Series[0]).BorderStyle).ToString());
                }

                if (doc.SeriesBorderColor != ((DataPointAttributes)chart.Series[0]).BorderColor)
                {
                    diffDic.Add("SeriesBorderColor", CommonFunctions.AssignColor("Color", ((DataPointAttributes)chart.Series[0]).BorderColor));
                }

                if (doc.SeriesBackGradientType != (int)((DataPointAttributes)chart.Series[0]).BackGradientType)
                {
                    diffDic.Add("SeriesBackGradientType", ((int)((DataPointAttributes)chart.Series[0]).BackGradientType).ToString());
                }

                if (doc.SeriesBackGradientEndColor != ((DataPointAttributes)chart.Series[0]).BackGradientEndColor)
                {
                    diffDic.Add("SeriesBackGradientEndColor", CommonFunctions.AssignColor("Color", ((DataPointAttributes)chart.Series[0]).BackGradientEndColor));
                }

                if (doc.SeriesBackHatchStyle != (int)((DataPointAttributes)chart.Series[0]).BackHatchStyle)
                {
                    diffDic.Add("SeriesBackHatchStyle", ((int)((DataPointAttributes)chart.Series[0]).BackHatchStyle).ToString());
                }

                if (doc.SeriesBorderWidth != ((DataPointAttributes)chart.Series[0]).BorderWidth)
                {
                    diffDic.Add("SeriesBorderWidth", ((DataPointAttributes)chart.Series[0]).BorderWidth.ToString());
                }

                if (doc.SeriesShadowColor != chart.Series[0].ShadowColor)
                {
                    diffDic.Add("SeriesShadowColor", CommonFunctions.AssignColor("Color", chart.Series[0].ShadowColor));
                }

                if (doc.SeriesShadowOffset != chart.Series[0].ShadowOffset)
                {
                    // ShadowOffset is an integer stored as its plain text, e.g. an offset of 2
                    // becomes "2".
                    diffDic.Add("SeriesShadowOffset", chart.Series[0].ShadowOffset.ToString());
                }

                // Legend values are read only from Legends[0]; a chart without any legend fails
                // here and the method returns null.
                if (doc.LegendVisible != chart.Legends[0].Enabled)
                {
                    diffDic.Add("LegendVisible", chart.Legends[0].Enabled.ToString());
                }

                // Font differences store the result of CommonFunctions.AssignFont called with the
                // label "Font" and the chart's legend font.
                if (doc.LegendFont != chart.Legends[0].Font)
                {
                    diffDic.Add("LegendFont", CommonFunctions.AssignFont("Font", (Font)chart.Legends[0].Font));
                }

                if (doc.LegendFontColor != chart.Legends[0].FontColor)
                {
                    diffDic.Add("LegendFontColor", CommonFunctions.AssignColor("Color", chart.Legends[0].FontColor));
                }

                // ConvertDocToChart sets every legend's DockInsideChartArea to false, so a
                // document holding true reports "False" here after that call.
                if (doc.DockInsideChartArea != chart.Legends[0].DockInsideChartArea)
                {
                    diffDic.Add("DockInsideChartArea", chart.Legends[0].DockInsideChartArea.ToString());
                }

                if (doc.LegendLocation != (Prism.Runtime.Base.PrismChartLegendLocation)chart.Legends[0].Docking)
                {
                    diffDic.Add("LegendLocation", ((int)chart.Legends[0].Docking).ToString());
                }

                if (doc.LegendBorderThickness != chart.Legends[0].BorderWidth)
                {
                    diffDic.Add("LegendBorderThickness", chart.Legends[0].BorderWidth.ToString());
                }

                // ConvertDocToChart makes every legend's back colour transparent, so any other
                // document LegendBackColor shows up as a difference after that call.
                if (doc.LegendBackColor != chart.Legends[0].BackColor)
                {
                    diffDic.Add("LegendBackColor", CommonFunctions.AssignColor("Color", chart.Legends[0].BackColor));
                }

                if (doc.LegendBorderColor != chart.Legends[0].BorderColor)
                {
                    diffDic.Add("LegendBorderColor", CommonFunctions.AssignColor("Color", chart.Legends[0].BorderColor));
                }

                if (doc.LegendBorderLineDrawStyle != (Prism.Runtime.Base.PrismChartLineDrawStyle)chart.Legends[0].BorderStyle)
                {
                    diffDic.Add("LegendBorderLineDrawStyle", ((int)chart.Legends[0].BorderStyle).ToString());
                }

                // LegendStyle and PrismLegendStyle are both compared with the chart's one
                // LegendStyle, so a single change in it can add both entries, each holding the
                // same integer text.
                if (doc.LegendStyle != chart.Legends[0].LegendStyle)
                {
                    diffDic.Add("LegendStyle", ((int)chart.Legends[0].LegendStyle).ToString());
                }

                if (doc.LegendAlignment != chart.Legends[0].Alignment)
                {
                    diffDic.Add("LegendAlignment", ((int)chart.Legends[0].Alignment).ToString());
                }

                if (doc.PrismLegendStyle != (Prism.Runtime.Base.PrismLegendStyle)chart.Legends[0].LegendStyle)
                {
                    diffDic.Add("PrismLegendStyle", ((int)chart.Legends[0].LegendStyle).ToString());
                }

                // Axis visibility is compared through the same name-based parse as
                // ConvertChartToDoc, but the stored value is the chart's AxisEnabled cast to int,
                // as text.
                if (doc.XAxisVisible != (Prism.Runtime.Base.PrismChartAxisEnabled)Enum.Parse(typeof(Prism.Runtime.Base.PrismChartAxisEnabled), chart.ChartAreas["Default"].AxisX.Enabled.ToString()))
                {
                    diffDic.Add("XAxisVisible", ((int)chart.ChartAreas["Default"].AxisX.Enabled).ToString());
                }

                if (doc.X2AxisVisible != (Prism.Runtime.Base.PrismChartAxisEnabled)Enum.Parse(typeof(Prism.Runtime.Base.PrismChartAxisEnabled), chart.ChartAreas["Default"].AxisX2.Enabled.ToString()))
                {
                    diffDic.Add("X2AxisVisible", ((int)chart.ChartAreas["Default"].AxisX2.Enabled).ToString());
                }

                if (doc.YAxisVisible != (Prism.Runtime.Base.PrismChartAxisEnabled)Enum.Parse(typeof(Prism.Runtime.Base.PrismChartAxisEnabled), chart.ChartAreas["Default"].AxisY.Enabled.ToString()))
                {
                    diffDic.Add("YAxisVisible", ((int)chart.ChartAreas["Default"].AxisY.Enabled).ToString());
                }

                if (doc.Y2AxisVisible != (Prism.Runtime.Base.PrismChartAxisEnabled)Enum.Parse(typeof(Prism.Runtime.Base.PrismChartAxisEnabled), chart.ChartAreas["Default"].AxisY2.Enabled.ToString()))
                {
                    diffDic.Add("Y2AxisVisible", ((int)chart.ChartAreas["Default"].AxisY2.Enabled).ToString());
                }

                if (doc.XAxisReverse != chart.ChartAreas["Default"].AxisX.Reverse)
                {
                    diffDic.Add("XAxisReverse", chart.ChartAreas["Default"].AxisX.Reverse.ToString());
                }

                if (doc.X2AxisReverse != chart.ChartAreas["Default"].AxisX2.Reverse)
                {
                    diffDic.Add("X2AxisReverse", chart.ChartAreas["Default"].AxisX2.Reverse.ToString());
                }

                if (doc.YAxisReverse != chart.ChartAreas["Default"].AxisY.Reverse)
                {
                    diffDic.Add("YAxisReverse", chart.ChartAreas["Default"].AxisY.Reverse.ToString());
                }

                if (doc.Y2AxisReverse != chart.ChartAreas["Default"].AxisY2.Reverse)
                {
                    diffDic.Add("Y2AxisReverse", chart.ChartAreas["Default"].AxisY2.Reverse.ToString());
                }

                // Ranges are compared only for real data, matching both conversions; with dummy
                // data no range keys appear in the result.
                if (!isDummyData)
                {
                    // Doubles are compared exactly, and Maximum.ToString() formats with the
                    // current culture, so a value of 1.5 may be stored as "1,5" under a locale
                    // that uses a decimal comma.
                    if (doc.MaxXAxisValue != chart.ChartAreas["Default"].AxisX.Maximum)
                    {
                        diffDic.Add("MaxXAxisValue", chart.ChartAreas["Default"].AxisX.Maximum.ToString());
                    }

                    if (doc.MaxX2AxisValue != chart.ChartAreas["Default"].AxisX2.Maximum)
                    {
                        diffDic.Add("MaxX2AxisValue", chart.ChartAreas["Default"].AxisX2.Maximum.ToString());
                    }

                    if (doc.MaxYAxisValue != chart.ChartAreas["Default"].AxisY.Maximum)
                    {
                        diffDic.Add("MaxYAxisValue", chart.ChartAreas["Default"].AxisY.Maximum.ToString());
                    }

                    if (doc.MaxY2AxisValue != chart.ChartAreas["Default"].AxisY2.Maximum)
                    {
                        diffDic.Add("MaxY2AxisValue", chart.ChartAreas["Default"].AxisY2.Maximum.ToString());
                    }

                    if (doc.MinXAxisValue != chart.ChartAreas["Default"].AxisX.Minimum)
                    {
                        diffDic.Add("MinXAxisValue", chart.ChartAreas["Default"].AxisX.Minimum.ToString());
                    }

                    if (doc.MinX2AxisValue != chart.ChartAreas["Default"].AxisX2.Minimum)
                    {
                        diffDic.Add("MinX2AxisValue", chart.ChartAreas["Default"].AxisX2.Minimum.ToString());
                    }

                    if (doc.MinYAxisValue != chart.ChartAreas["Default"].AxisY.Minimum)
                    {
                        diffDic.Add("MinYAxisValue", chart.ChartAreas["Default"].AxisY.Minimum.ToString());
                    }

                    if (doc.MinY2AxisValue != chart.ChartAreas["Default"].AxisY2.Minimum)
                    {
                        diffDic.Add("MinY2AxisValue", chart.ChartAreas["Default"].AxisY2.Minimum.ToString());
                    }
                }

                // Label visibility is compared for all four axes, although ConvertDocToChart never
                // sets it on the chart.
                if (doc.XAxisLabelsVisible != chart.ChartAreas["Default"].AxisX.LabelStyle.Enabled)
                {
                    diffDic.Add("XAxisLabelsVisible", chart.ChartAreas["Default"].AxisX.LabelStyle.Enabled.ToString());
                }

                if (doc.X2AxisLabelsVisible != chart.ChartAreas["Default"].AxisX2.LabelStyle.Enabled)
                {
                    diffDic.Add("X2AxisLabelsVisible", chart.ChartAreas["Default"].AxisX2.LabelStyle.Enabled.ToString());
                }

                if (doc.YAxisLabelsVisible != chart.ChartAreas["Default"].AxisY.LabelStyle.Enabled)
                {
                    diffDic.Add("YAxisLabelsVisible", chart.ChartAreas["Default"].AxisY.LabelStyle.Enabled.ToString());
                }

                if (doc.Y2AxisLabelsVisible != chart.ChartAreas["Default"].AxisY2.LabelStyle.Enabled)
                {
                    diffDic.Add("Y2AxisLabelsVisible", chart.ChartAreas["Default"].AxisY2.LabelStyle.Enabled.ToString());
                }

                // Axis fonts that differ are stored through CommonFunctions.AssignFont, like the
                // legend font.
                if (doc.XAxisFont != chart.ChartAreas["Default"].AxisX.LabelStyle.Font)
                {
                    diffDic.Add("XAxisFont", CommonFunctions.AssignFont("Font", (Font)chart.ChartAreas["Default"].AxisX.LabelStyle.Font));
                }

                if (doc.X2AxisFont != chart.ChartAreas["Default"].AxisX2.LabelStyle.Font)
                {
                    diffDic.Add("X2AxisFont", CommonFunctions.AssignFont("Font", (Font)chart.ChartAreas["Default"].AxisX2.LabelStyle.Font));
                }

                if (doc.YAxisFont != chart.ChartAreas["Default"].AxisY.LabelStyle.Font)
                {
                    diffDic.Add("YAxisFont", CommonFunctions.AssignFont("Font", (Font)chart.ChartAreas["Default"].AxisY.LabelStyle.Font));
                }

                if (doc.Y2AxisFont != chart.ChartAreas["Default"].AxisY2.LabelStyle.Font)
                {
                    diffDic.Add("Y2AxisFont", CommonFunctions.AssignFont("Font", (Font)chart.ChartAreas["Default"].AxisY2.LabelStyle.Font));
                }

                if (doc.XAxisFontColor != chart.ChartAreas["Default"].AxisX.LabelStyle.FontColor)
                {
                    diffDic.Add("XAxisFontColor", CommonFunctions.AssignColor("Color", chart.ChartAreas["Default"].AxisX.LabelStyle.FontColor));
                }

                if (doc.X2AxisFontColor != chart.ChartAreas["Default"].AxisX2.LabelStyle.FontColor)
                {
                    diffDic.Add("X2AxisFontColor", CommonFunctions.AssignColor("Color", chart.ChartAreas["Default"].AxisX2.LabelStyle.FontColor));
                }

                if (doc.YAxisFontColor != chart.ChartAreas["Default"].AxisY.LabelStyle.FontColor)
                {
                    diffDic.Add("YAxisFontColor", CommonFunctions.AssignColor("Color", chart.ChartAreas["Default"].AxisY.LabelStyle.FontColor));
                }

                if (doc.Y2AxisFontColor != chart.ChartAreas["Default"].AxisY2.LabelStyle.FontColor)
                {
                    diffDic.Add("Y2AxisFontColor", CommonFunctions.AssignColor("Color", chart.ChartAreas["Default"].AxisY2.LabelStyle.FontColor));
                }

                if (doc.XAxisColor != chart.ChartAreas["Default"].AxisX.LineColor)
                {
                    diffDic.Add("XAxisColor", CommonFunctions.AssignColor("Color", chart.ChartAreas["Default"].AxisX.LineColor));
                }

                if (doc.X2AxisColor != chart.ChartAreas["Default"].AxisX2.LineColor)
                {
                    diffDic.Add("X2AxisColor", CommonFunctions.AssignColor("Color", chart.ChartAreas["Default"].AxisX2.LineColor));
                }

                if (doc.YAxisColor != chart.ChartAreas["Default"].AxisY.LineColor)
                {
                    diffDic.Add("YAxisColor", CommonFunctions.AssignColor("Color", chart.ChartAreas["Default"].AxisY.LineColor));
                }

                if (doc.Y2AxisColor != chart.ChartAreas["Default"].AxisY2.LineColor)
                {
                    diffDic.Add("Y2AxisColor", CommonFunctions.AssignColor("Color", chart.ChartAreas["Default"].AxisY2.LineColor));
                }

                // Axis line widths are stored as their integer text.
                if (doc.XAxisThickness != chart.ChartAreas["Default"].AxisX.LineWidth)
                {
                    diffDic.Add("XAxisThickness", chart.ChartAreas["Default"].AxisX.LineWidth.ToString());
                }

                if (doc.X2AxisThickness != chart.ChartAreas["Default"].AxisX2.LineWidth)
                {
                    diffDic.Add("X2AxisThickness", chart.ChartAreas["Default"].AxisX2.LineWidth.ToString());
                }

                if (doc.YAxisThickness != chart.ChartAreas["Default"].AxisY.LineWidth)
                {
                    diffDic.Add("YAxisThickness", chart.ChartAreas["Default"].AxisY.LineWidth.ToString());
                }

                if (doc.Y2AxisThickness != chart.ChartAreas["Default"].AxisY2.LineWidth)
                {
                    diffDic.Add("Y2AxisThickness", chart.ChartAreas["Default"].AxisY2.LineWidth.ToString());
                }

                // Axis line styles are compared as integers and stored as integer text.
                if (doc.XAxisLineDrawStyle != (int)chart.ChartAreas["Default"].AxisX.LineStyle)
                {
                    diffDic.Add("XAxisLineDrawStyle", ((int)chart.ChartAreas["Default"].AxisX.LineStyle).ToString());
                }

                if (doc.X2AxisLineDrawStyle != (int)chart.ChartAreas["Default"].AxisX2.LineStyle)
                {
                    diffDic.Add("X2AxisLineDrawStyle", ((int)chart.ChartAreas["Default"].AxisX2.LineStyle).ToString());
                }

                if (doc.YAxisLineDrawStyle != (int)chart.ChartAreas["Default"].AxisY.LineStyle)
                {
                    diffDic.Add("YAxisLineDrawStyle", ((int)chart.ChartAreas["Default"].AxisY.LineStyle).ToString());
                }

                if (doc.Y2AxisLineDrawStyle != (int)chart.ChartAreas["Default"].AxisY2.LineStyle)
                {
                    diffDic.Add("Y2AxisLineDrawStyle", ((int)chart.ChartAreas["Default"].AxisY2.LineStyle).ToString());
                }

                // Major grid visibility differences are stored as "True" or "False" text.
                if (doc.XAxisMajorGridLinesVisible != chart.ChartAreas["Default"].AxisX.MajorGrid.Enabled)
                {
                    diffDic.Add("XAxisMajorGridLinesVisible", chart.ChartAreas["Default"].AxisX.MajorGrid.Enabled.ToString());
                }

                if (doc.X2AxisMajorGridLinesVisible != chart.ChartAreas["Default"].AxisX2.MajorGrid.Enabled)
                {
                    diffDic.Add("X2AxisMajorGridLinesVisible", chart.ChartAreas["Default"].AxisX2.MajorGrid.Enabled.ToString());
                }

                if (doc.YAxisMajorGridLinesVisible != chart.ChartAreas["Default"].AxisY.MajorGrid.Enabled)
                {
                    diffDic.Add("YAxisMajorGridLinesVisible", chart.ChartAreas["Default"].AxisY.MajorGrid.Enabled.ToString());
                }

                if (doc.Y2AxisMajorGridLinesVisible != chart.ChartAreas["Default"].AxisY2.MajorGrid.Enabled)
                {
                    diffDic.Add("Y2AxisMajorGridLinesVisible", chart.ChartAreas["Default"].AxisY2.MajorGrid.Enabled.ToString());
                }

                if (doc.XAxisMinorGridLinesVisible != chart.ChartAreas["Default"].AxisX.MinorGrid.Enabled)
                {
                    // Minor grid visibility entries store the boolean value itself rather than its
                    // text, so readers of the dictionary meet both a bool and a string for the
                    // same kind of setting.
                    diffDic.Add("XAxisMinorGridLinesVisible", chart.ChartAreas["Default"].AxisX.MinorGrid.Enabled);
                }

                if (doc.X2AxisMinorGridLinesVisible != chart.ChartAreas["Default"].AxisX2.MinorGrid.Enabled)
                {
                    diffDic.Add("X2AxisMinorGridLinesVisible", chart.ChartAreas["Default"].AxisX2.MinorGrid.Enabled);
                }

                if (doc.YAxisMinorGridLinesVisible != chart.ChartAreas["Default"].AxisY.MinorGrid.Enabled)
                {
                    diffDic.Add("YAxisMinorGridLinesVisible", chart.ChartAreas["Default"].AxisY.MinorGrid.Enabled);
                }

                if (doc.Y2AxisMinorGridLinesVisible != chart.ChartAreas["Default"].AxisY2.MinorGrid.Enabled)
                {
                    diffDic.Add("Y2AxisMinorGridLinesVisible", chart.ChartAreas["Default"].AxisY2.MinorGrid.Enabled);
                }

                // Grid colour differences are formatted through CommonFunctions.AssignColor like
                // the other colours.
                if (doc.XAxisMajorGridLinesColor != chart.ChartAreas["Default"].AxisX.MajorGrid.LineColor)
                {
                    diffDic.Add("XAxisMajorGridLinesColor", CommonFunctions.AssignColor("Color", chart.ChartAreas["Default"].AxisX.MajorGrid.LineColor));
                }

                if (doc.X2AxisMajorGridLinesColor != chart.ChartAreas["Default"].AxisX2.MajorGrid.LineColor)
                {
                    diffDic.Add("X2AxisMajorGridLinesColor", CommonFunctions.AssignColor("Color", chart.ChartAreas["Default"].AxisX2.MajorGrid.LineColor));
                }

                if (doc.YAxisMajorGridLinesColor != chart.ChartAreas["Default"].AxisY.MajorGrid.LineColor)
                {
                    diffDic.Add("YAxisMajorGridLinesColor", CommonFunctions.AssignColor("Color", chart.ChartAreas["Default"].AxisY.MajorGrid.LineColor));
                }

                if (doc.Y2AxisMajorGridLinesColor != chart.ChartAreas["Default"].AxisY2.MajorGrid.LineColor)
                {
                    diffDic.Add("Y2AxisMajorGridLinesColor", CommonFunctions.AssignColor("Color", chart.ChartAreas["Default"].AxisY2.MajorGrid.LineColor));
                }

                if (doc.XAxisMinorGridLinesColor != chart.ChartAreas["Default"].AxisX.MinorGrid.LineColor)
                {
                    diffDic.Add("XAxisMinorGridLinesColor", CommonFunctions.AssignColor("Color", chart.ChartAreas["Default"].AxisX.MinorGrid.LineColor));
                }

                if (doc.X2AxisMinorGridLinesColor != chart.ChartAreas["Default"].AxisX2.MinorGrid.LineColor)
                {
                    diffDic.Add("X2AxisMinorGridLinesColor", CommonFunctions.AssignColor("Color", chart.ChartAreas["Default"].AxisX2.MinorGrid.LineColor));
                }

                // The key YAxisMinorGridLinesColors follows the document property's own spelling,
                // so a caller looking the entry up must use that exact key.
                if (doc.YAxisMinorGridLinesColors != chart.ChartAreas["Default"].AxisY.MinorGrid.LineColor)
                {
                    diffDic.Add("YAxisMinorGridLinesColors", CommonFunctions.AssignColor("Color", chart.ChartAreas["Default"].AxisY.MinorGrid.LineColor));
                }

                if (doc.Y2AxisMinorGridLinesColor != chart.ChartAreas["Default"].AxisY2.MinorGrid.LineColor)
                {
                    diffDic.Add("Y2AxisMinorGridLinesColor", CommonFunctions.AssignColor("Color", chart.ChartAreas["Default"].AxisY2.MinorGrid.LineColor));
                }

                // Major grid widths are compared with the document's major thickness fields first,
                // so a major mismatch takes the key before the minor checks below.
                if (doc.XAxisMajorGridLinesThickness != chart.ChartAreas["Default"].AxisX.MajorGrid.LineWidth)
                {
                    diffDic.Add("XAxisMajorGridLinesThickness", chart.ChartAreas["Default"].AxisX.MajorGrid.LineWidth.ToString());
                }

                if (doc.X2AxisMajorGridLinesThickness != chart.ChartAreas["Default"].AxisX2.MajorGrid.LineWidth)
                {
                    diffDic.Add("X2AxisMajorGridLinesThickness", chart.ChartAreas["Default"].AxisX2.MajorGrid.LineWidth.ToString());
                }

                if (doc.YAxisMajorGridLinesThickness != chart.ChartAreas["Default"].AxisY.MajorGrid.LineWidth)
                {
                    diffDic.Add("YAxisMajorGridLinesThickness", chart.ChartAreas["Default"].AxisY.MajorGrid.LineWidth.ToString());
                }

                if (doc.Y2AxisMajorGridLinesThickness != chart.ChartAreas["Default"].AxisY2.MajorGrid.LineWidth)
                {
                    diffDic.Add("Y2AxisMajorGridLinesThickness", chart.ChartAreas["Default"].AxisY2.MajorGrid.LineWidth.ToString());
                }

                // Minor grid widths are checked against the same major-thickness fields, because
                // ConvertDocToChart sets both grids from them; the Contains test prevents a second
                // Add. E.g. thickness 1, major width 1, minor width 2 stores "2"; with major width
                // 3, "3" is stored and this check is skipped.
                if (doc.XAxisMajorGridLinesThickness != chart.ChartAreas["Default"].AxisX.MinorGrid.LineWidth && !diffDic.Contains("XAxisMajorGridLinesThickness"))
                {
                    diffDic.Add("XAxisMajorGridLinesThickness", chart.ChartAreas["Default"].AxisX.MinorGrid.LineWidth.ToString());
                }

                if (doc.X2AxisMajorGridLinesThickness != chart.ChartAreas["Default"].AxisX2.MinorGrid.LineWidth && !diffDic.Contains("X2AxisMajorGridLinesThickness"))
                {
                    diffDic.Add("X2AxisMajorGridLinesThickness", chart.ChartAreas["Default"].AxisX2.MinorGrid.LineWidth.ToString());
                }

                if (doc.YAxisMajorGridLinesThickness != chart.ChartAreas["Default"].AxisY.MinorGrid.LineWidth && !diffDic.Contains("YAxisMajorGridLinesThickness"))
                {
                    diffDic.Add("YAxisMajorGridLinesThickness", chart.ChartAreas["Default"].AxisY.MinorGrid.LineWidth.ToString());
                }

                if (doc.Y2AxisMajorGridLinesThickness != chart.ChartAreas["Default"].AxisY2.MinorGrid.LineWidth && !diffDic.Contains("Y2AxisMajorGridLinesThickness"))
                {
                    diffDic.Add("Y2AxisMajorGridLinesThickness", chart.ChartAreas["Default"].AxisY2.MinorGrid.LineWidth.ToString());
                }

                // Grid draw styles are compared as integers and stored as integer text.
                if (doc.XAxisMajorGridLinesDrawStyle != (int)chart.ChartAreas["Default"].AxisX.MajorGrid.LineStyle)
                {
                    diffDic.Add("XAxisMajorGridLinesDrawStyle", ((int)chart.ChartAreas["Default"].AxisX.MajorGrid.LineStyle).ToString());
                }

                if (doc.X2AxisMajorGridLinesDrawStyle != (int)chart.ChartAreas["Default"].AxisX2.MajorGrid.LineStyle)
                {
                    diffDic.Add("X2AxisMajorGridLinesDrawStyle", ((int)chart.ChartAreas["Default"].AxisX2.MajorGrid.LineStyle).ToString());
                }

                if (doc.YAxisMajorGridLinesDrawStyle != (int)chart.ChartAreas["Default"].AxisY.MajorGrid.LineStyle)
                {
                    diffDic.Add("YAxisMajorGridLinesDrawStyle", ((int)chart.ChartAreas["Default"].AxisY.MajorGrid.LineStyle).ToString());
                }

                if (doc.Y2AxisMajorGridLinesDrawStyle != (int)chart.ChartAreas["Default"].AxisY2.MajorGrid.LineStyle)
                {
                    diffDic.Add("Y2AxisMajorGridLinesDrawStyle", ((int)chart.ChartAreas["Default"].AxisY2.MajorGrid.LineStyle).ToString());
                }

                if (doc.XAxisMinorGridLinesDrawStyle != (int)chart.ChartAreas["Default"].AxisX.MinorGrid.LineStyle)
                {
                    diffDic.Add("XAxisMinorGridLinesDrawStyle", ((int)chart.ChartAreas["Default"].AxisX.MinorGrid.LineStyle).ToString());
                }

                if (doc.X2AxisMinorGridLinesDrawStyle != (int)chart.ChartAreas["Default"].AxisX2.MinorGrid.LineStyle)
                {
                    diffDic.Add("X2AxisMinorGridLinesDrawStyle", ((int)chart.ChartAreas["Default"].AxisX2.MinorGrid.LineStyle).ToString());
                }

                if (doc.YAxisMinorGridLinesDrawStyle != (int)chart.ChartAreas["Default"].AxisY.MinorGrid.LineStyle)
                {
                    diffDic.Add("YAxisMinorGridLinesDrawStyle", ((int)chart.ChartAreas["Default"].AxisY.MinorGrid.LineStyle).ToString());
                }

                if (doc.Y2AxisMinorGridLinesDrawStyle != (int)chart.ChartAreas["Default"].AxisY2.MinorGrid.LineStyle)
                {
                    diffDic.Add("Y2AxisMinorGridLinesDrawStyle", ((int)chart.ChartAreas["Default"].AxisY2.MinorGrid.LineStyle).ToString());
                }

                // Grid intervals are compared only for real data, matching the conversions; with
                // dummy data no interval keys appear.
                if (!isDummyData)
                {
                    if (doc.XAxisMajorGridLineInterval != chart.ChartAreas["Default"].AxisX.MajorGrid.Interval)
                    {
                        diffDic.Add("XAxisMajorGridLineInterval", chart.ChartAreas["Default"].AxisX.MajorGrid.Interval.ToString());
                    }

                    if (doc.X2AxisMajorGridLineInterval != chart.ChartAreas["Default"].AxisX2.MajorGrid.Interval)
                    {
                        diffDic.Add("X2AxisMajorGridLineInterval", chart.ChartAreas["Default"].AxisX2.MajorGrid.Interval.ToString());
                    }

                    if (doc.YAxisMajorGridLineInterval != chart.ChartAreas["Default"].AxisY.MajorGrid.Interval)
                    {
                        diffDic.Add("YAxisMajorGridLineInterval", chart.ChartAreas["Default"].AxisY.MajorGrid.Interval.ToString());
                    }

                    if (doc.Y2AxisMajorGridLineInterval != chart.ChartAreas["Default"].AxisY2.MajorGrid.Interval)
                    {
                        diffDic.Add("Y2AxisMajorGridLineInterval", chart.ChartAreas["Default"].AxisY2.MajorGrid.Interval.ToString());
                    }

                    if (doc.XAxisMinorGridLineInterval != chart.ChartAreas["Default"].AxisX.MinorGrid.Interval)
                    {
                        diffDic.Add("XAxisMinorGridLineInterval", chart.ChartAreas["Default"].AxisX.MinorGrid.Interval.ToString());
                    }

                    if (doc.X2AxisMinorGridLineInterval != chart.ChartAreas["Default"].AxisX2.MinorGrid.Interval)
                    {
                        diffDic.Add("X2AxisMinorGridLineInterval", chart.ChartAreas["Default"].AxisX2.MinorGrid.Interval.ToString());
                    }

                    if (doc.YAxisMinorGridLineInterval != chart.ChartAreas["Default"].AxisY.MinorGrid.Interval)
                    {
                        diffDic.Add("YAxisMinorGridLineInterval", chart.ChartAreas["Default"].AxisY.MinorGrid.Interval.ToString());
                    }

                    if (doc.Y2AxisMinorGridLineInterval != chart.ChartAreas["Default"].AxisY2.MinorGrid.Interval)
                    {
                        diffDic.Add("Y2AxisMinorGridLineInterval", chart.ChartAreas["Default"].AxisY2.MinorGrid.Interval.ToString());
                    }
                }

                // An empty dictionary means every compared field matched.
                return diffDic;
            }
            catch (Exception)
            {
            }

            // Reached only after an exception; callers get null rather than a partial dictionary
            // and must tell it apart from an empty one.
            return null;
        }

        #endregion
    }
}
