/*
 * Draws a round gauge that shows the first value as a needle angle on a 235-degree arc and as a
 * whole-number percentage text, and colors tick marks along the arc up to that value.
 * InitializeComponent builds the shapes and styles; the constructor wraps the needle and arc in
 * the shared needle and scale helpers, tags shapes for hit-testing and centers needle and arc on
 * the center circle. UpdateView copies the scale settings into the scale helper, rebuilds the
 * element list through UpdatePercentileElements and then adds selection markers.
 * UpdateElementDisplay turns the value into needle rotation and percent text. OnMouseUp and
 * ClearSelections work with UpdateView through the SelectedElements flags and the "ItemSelection"
 * tag, which marks every removable marker.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.Base;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;
using LanveRel.Visualization.Widgets;
using LanveRel.Visualization.Widgets.CommonElements;
using System.Drawing.Drawing2D;

namespace LanveRel.Visualization.Widgets.Indicators.CircularGauges
{
    /// <summary>
    /// Value, range, multiplier, threshold areas and selection state come from Gauge; the members
    /// here map that state onto the shapes built in InitializeComponent.
    /// </summary>
    public class PercentileGauge : Gauge, ICircularGauge
    {
        private Prodige.Drawing.Ellipse oBack;
        private Prodige.Drawing.Ellipse CenterFrame;
        private Prodige.Drawing.Ellipse oCenter;
        private PointText PercentText;
        /// <summary>
        /// These three fields back the explicit ICircularGauge properties, which only store what
        /// they are given.
        /// </summary>
        private int oSweepAngle;  
        private int oCircleRadius;
        private int oTextAngle;
        /// <summary>
        /// Template for the scale ticks: it is never shown itself (Visible is false), and
        /// UpdatePercentileElements clones it once per tick, so its fill color becomes the color of
        /// ticks the value has not reached.
        /// </summary>
        private Prodige.Drawing.Rectangle oMajorGap;
        private Prodige.Drawing.Path oPercentHighlight;
        /// <summary>
        /// Arc with DrawAction None, used as the path that ticks, needle angle and selection
        /// markers are placed along; it starts at 150 degrees and sweeps 235.
        /// </summary>
        private Prodige.Drawing.Arc oScaleElement;
        private Prodige.Drawing.Path  oPointer;
        /// <summary>
        /// Tag strings set in the constructor and matched in OnMouseUp to tell which shape was
        /// clicked.
        /// </summary>
        private const string CENTER_TAG = "Center tag";
        private const string SCALE_TAG = "Scale tag";
        private const string BACK_TAG = "Back tag";
        private const string POINT_TAG = "Point tag";
        private Prodige.Drawing.Path oFrame;
        private Prodige.Drawing.Path oTopHighlight;
        private Prodige.Drawing.Path path1;
        private Prodige.Drawing.Path oBottomHighlight;
        private Prodige.Drawing.Rectangle oHiddenBack;

        public PercentileGauge()
            : base()
        {
            // Must run first: every field used below is created inside InitializeComponent.
            this.InitializeComponent();

            // The needle helper gets the pointer path and its current location as a point; the
            // location is truncated to whole pixels by the int casts.
            CommonNeedleElement newNeedle = new CommonNeedleElement(this.oPointer, 0, new Point((int)this.oPointer.Location.X, (int)this.oPointer.Location.Y));
            this.CommonNeedleElements.Add(newNeedle);

            CommonScaleElement newScale = new CommonScaleElement(this.oScaleElement);
            this.CommonScaleElement = newScale;
            // Scale labels are hidden; this gauge shows the percentage text instead.
            newScale.ShowTextElements = false;
            

            this.oBack.Tag = BACK_TAG;
            this.oScaleElement.Tag = SCALE_TAG;            
            this.oPointer.Tag = POINT_TAG;
            this.oCenter.Tag = CENTER_TAG;

            // Places pointer and arc relative to the center circle, so it must follow
            // InitializeComponent, which sets the circle's location and size.
            this.ResetNeedle();
            // An empty array rather than null, so UpdatePercentileElements can read Areas.Length
            // before any areas are assigned.
            this.Areas = new RangeArea[] { };
        }




        /// <summary>
        /// Builds every shape with fixed coordinates in a 170 by 170 space, defines the "Rim" style
        /// used by the frame and the "Highlight" style used by the three highlight paths, and fills
        /// Elements with the first arrangement; UpdatePercentileElements later replaces that list
        /// with its own order.
        /// </summary>
        private void InitializeComponent()
        {
            Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(124, 245, 245, 245));
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill1 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Zoom);
            Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.DimGray);
            Prodige.Drawing.Styles.Stroke stroke2 = new Stroke();
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill2 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Zoom);
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill3 = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.Stroke stroke3 = new Stroke(pathGradientFill3);
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(PercentileGauge));
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill4 = new PathGradientFill(Prodige.Drawing.Styles.GradientType.Zoom);
            Prodige.Drawing.Styles.Stroke stroke4 = new Stroke(pathGradientFill4);
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill(new Prodige.Drawing.Vector(0.5F, 0.5F), new Prodige.Drawing.Vector(0.8280295F, 0.8773547F), Prodige.Drawing.Styles.FillCoordinateType.Absolute, Prodige.Drawing.Styles.GradientType.Simple);
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill5 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Zoom);
            Prodige.Drawing.Styles.Stroke stroke5 = new Prodige.Drawing.Styles.Stroke(pathGradientFill5);
            this.oBack = new Prodige.Drawing.Ellipse();
            this.CenterFrame = new Prodige.Drawing.Ellipse();
            this.oCenter = new Prodige.Drawing.Ellipse();
            this.PercentText = new PointText();
            this.oMajorGap = new Prodige.Drawing.Rectangle();
            this.oPercentHighlight = new Prodige.Drawing.Path();
            this.oScaleElement = new Prodige.Drawing.Arc();
            this.oPointer = new Prodige.Drawing.Path();
            this.oFrame = new Prodige.Drawing.Path();
            this.oTopHighlight = new Prodige.Drawing.Path();
            this.path1 = new Prodige.Drawing.Path();
            this.oBottomHighlight = new Prodige.Drawing.Path();
            this.oHiddenBack = new Prodige.Drawing.Rectangle();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // oBack
            // 
            this.oBack.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.White);
            this.oBack.Location = new Vector(6.663508F, 7.408101F);
            this.oBack.Size = new FSize(156.2945F, 156.2945F);
            // 
            // CenterFrame
            // 
            this.CenterFrame.Fill = new Prodige.Drawing.Styles.SolidFill(0F);
            this.CenterFrame.Location = new Vector(58.33608F, 58.79046F);
            stroke1.Width = 1F;
            this.CenterFrame.Size = new FSize(52.63842F, 52.63842F);
            this.CenterFrame.Stroke = stroke1;
            // 
            // oCenter
            // 
            pathGradientFill1.BlendFocus = 1F;
            pathGradientFill1.BlendFocusScale = 0.98F;
            pathGradientFill1.EndColor = System.Drawing.Color.Gray;
            pathGradientFill1.FocusPoint = new Vector(0.4778157F, -0.314866F);
            pathGradientFill1.FocusScaling = new Prodige.Drawing.Scaling(0.81F, 0.81F);
            pathGradientFill1.StartColor = System.Drawing.Color.White;
            this.oCenter.Fill = pathGradientFill1;
            this.oCenter.Location = new Vector(69.66869F, 71.2641F);
            this.oCenter.Rotation = 140.271F;
            this.oCenter.Scaling = new Prodige.Drawing.Scaling(0.7968595F, 0.7968594F);
            this.oCenter.Shearing = 6.32656E-09F;
            this.oCenter.Size = new FSize(30F, 30F);
            this.oCenter.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(54F / 255F));
            // 
            // PercentText
            // 
            this.PercentText.Location = new Vector(84.6727F, 131.5571F);
            textAppearance1.ClipToBounds = true;
            textAppearance1.FaceName = "Arial";
            textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance1.Size = 12F;
            stroke2.Width = 0F;
            textAppearance1.Stroke = stroke2;
            textAppearance1.StrokeVisible = false;
            this.PercentText.TextAppearance = textAppearance1;

            // 
            // oMajorGap
            // 
            this.oMajorGap.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.oMajorGap.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(142, 192, 192, 192));
            this.oMajorGap.Location = new Vector(137.7640F, 105.1822F);
            this.oMajorGap.Rotation = 89.70762F;
            this.oMajorGap.Scaling = new Prodige.Drawing.Scaling(1.60518F, 1.562955F);
            this.oMajorGap.Shearing = -0.02335878F;
            this.oMajorGap.Size = new FSize(6.039795F, 1.610611F);
            this.oMajorGap.Visible = false;
            // 
            // oPercentHighlight
            // 
            this.oPercentHighlight.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            pathGradientFill2.BlendFocus = 0.02F;
            pathGradientFill2.BlendFocusScale = 0.8F;
            pathGradientFill2.EndColor = System.Drawing.Color.FromArgb(17, 255, 255, 255);
            pathGradientFill2.EndOpacity = 1F / 15F;
            pathGradientFill2.FocusPoint = new Vector(0.491117F, -0.01459854F);
            pathGradientFill2.FocusScaling = new Prodige.Drawing.Scaling(0.08F, 0.08F);
            pathGradientFill2.StartColor = System.Drawing.Color.FromArgb(164, 192, 192, 192);
            pathGradientFill2.StartOpacity = 164F / 255F;
            this.oPercentHighlight.Fill = pathGradientFill2;
            this.oPercentHighlight.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(83.82321F, 85.02322F,Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(125.1567F, 126.7796F),
            new Prodige.Drawing.PathPoint(103.0003F, 150.5397F,Prodige.Drawing.PointType.Point),
            new Prodige.Drawing.PathPoint(66.53322F, 151.1063F,Prodige.Drawing.PointType.Theta),
            new Prodige.Drawing.PathPoint(43.70528F, 128.0448F,Prodige.Drawing.PointType.Bezier,true)});
            this.oPercentHighlight.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.Center);
            // 
            // oScaleElement
            // 
            this.oScaleElement.DrawAction = Prodige.Drawing.ShapeDrawAction.None;
            this.oScaleElement.Location = new Vector(23.61824F, 26.61402F);
            this.oScaleElement.Size = new FSize(121.4068F, 121.4068F);
            this.oScaleElement.StartAngle = 150;
            pathGradientFill3.EndColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
            pathGradientFill3.EndOpacity = 0F;
            pathGradientFill3.StartColor = System.Drawing.Color.FromArgb(65, 224, 224, 224);
            pathGradientFill3.StartOpacity = 65F / 255F;
            stroke3.Width = 6F;

            this.oScaleElement.Stroke = stroke3;
            this.oScaleElement.SweepAngle = 235;
            // 
            // oPointer
            // 
            linearGradientFill1.Angle = 84F;
            linearGradientFill1.EndColor = System.Drawing.Color.Red;
            linearGradientFill1.StartColor = System.Drawing.Color.Black;
            this.oPointer.Fill = linearGradientFill1;
            this.oPointer.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(83.82752F, 87.20082F,Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(94.00664F, 95.28169F),
            new Prodige.Drawing.PathPoint(144.4778F, 87.20082F),
            new Prodige.Drawing.PathPoint(94.00664F, 79.28819F,Prodige.Drawing.PointType.Line,true)});
            this.oPointer.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.Manual, 0.005022868F, 0.4948956F);
            // 
            // oFrame
            // 
            this.oFrame.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(168.2431F, 85.07918F,Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(168.2431F, 131.3354F,Prodige.Drawing.PointType.Point),
            new Prodige.Drawing.PathPoint(130.745F, 168.8336F,Prodige.Drawing.PointType.Theta),
            new Prodige.Drawing.PathPoint(84.48879F, 168.8336F),
            new Prodige.Drawing.PathPoint(38.2325F, 168.8336F,Prodige.Drawing.PointType.Point),
            new Prodige.Drawing.PathPoint(0.7344055F, 131.3354F,Prodige.Drawing.PointType.Theta),
            new Prodige.Drawing.PathPoint(0.7344055F, 85.07918F),
            new Prodige.Drawing.PathPoint(0.7344055F, 38.82286F,Prodige.Drawing.PointType.Point),
            new Prodige.Drawing.PathPoint(38.2325F, 1.324799F,Prodige.Drawing.PointType.Theta),
            new Prodige.Drawing.PathPoint(84.48879F, 1.324799F),
            new Prodige.Drawing.PathPoint(130.745F, 1.324799F,Prodige.Drawing.PointType.Point),
            new Prodige.Drawing.PathPoint(168.2431F, 38.82286F,Prodige.Drawing.PointType.Theta),
            new Prodige.Drawing.PathPoint(168.2431F, 85.07918F,Prodige.Drawing.PointType.Bezier,true),
            new Prodige.Drawing.PathPoint(161.4257F, 85.32259F,Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(161.4257F, 127.6794F,Prodige.Drawing.PointType.Point),
            new Prodige.Drawing.PathPoint(127.0886F, 162.0161F,Prodige.Drawing.PointType.Theta),
            new Prodige.Drawing.PathPoint(84.73227F, 162.0161F),
            new Prodige.Drawing.PathPoint(42.37544F, 162.0161F,Prodige.Drawing.PointType.Point),
            new Prodige.Drawing.PathPoint(8.038553F, 127.6794F,Prodige.Drawing.PointType.Theta),
            new Prodige.Drawing.PathPoint(8.038553F, 85.32259F),
            new Prodige.Drawing.PathPoint(8.038553F, 42.96587F,Prodige.Drawing.PointType.Point),
            new Prodige.Drawing.PathPoint(42.37544F, 8.628918F,Prodige.Drawing.PointType.Theta),
            new Prodige.Drawing.PathPoint(84.73227F, 8.628918F),
            new Prodige.Drawing.PathPoint(127.0886F, 8.628918F,Prodige.Drawing.PointType.Point),
            new Prodige.Drawing.PathPoint(161.4257F, 42.96587F,Prodige.Drawing.PointType.Theta),
            new Prodige.Drawing.PathPoint(161.4257F, 85.32259F,Prodige.Drawing.PointType.Bezier,true)});
            this.oFrame.Style = "Rim";
           // 
            // oTopHighlight
            // 
            this.oTopHighlight.DrawAction = Prodige.Drawing.ShapeDrawAction.None;
            this.oTopHighlight.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(2.440916F, 84.2702F,Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(1.217592F, 40.9948F,Prodige.Drawing.PointType.Point),
            new Prodige.Drawing.PathPoint(37.67308F, 3.071315F,Prodige.Drawing.PointType.Theta),
            new Prodige.Drawing.PathPoint(82.20261F, 2.581981F)});
            this.oTopHighlight.Style = "Highlight";
            this.oTopHighlight.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.Manual, 0.9999998F, 0.1260567F);
            // 
            // path1
            // 
            this.path1.DrawAction = Prodige.Drawing.ShapeDrawAction.None;
            this.path1.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(332.0003F, 167.883F,Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(332.7867F, 256.7498F,Prodige.Drawing.PointType.Point),
            new Prodige.Drawing.PathPoint(265.6778F, 325.3729F,Prodige.Drawing.PointType.Theta),
            new Prodige.Drawing.PathPoint(184.1392F, 330.9925F)});
            this.path1.Style = "Highlight";
            this.path1.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.Manual, 0.4999999F, 0.5F);
            // 
            // oBottomHighlight
            // 
            this.oBottomHighlight.DrawAction = Prodige.Drawing.ShapeDrawAction.None;
            this.oBottomHighlight.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(161.895F, 86.79905F,Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(162.2437F, 126.0002F,Prodige.Drawing.PointType.Point),
            new Prodige.Drawing.PathPoint(130.8826F, 158.0582F,Prodige.Drawing.PointType.Theta),
            new Prodige.Drawing.PathPoint(95.16591F, 161.717F)});
            this.oBottomHighlight.Style = "Highlight";
            this.oBottomHighlight.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.Manual, 0.5F, 0.5F);
            // 
            // oHiddenBack
            // 
            this.oHiddenBack.DrawAction = Prodige.Drawing.ShapeDrawAction.None;
            this.oHiddenBack.Location = new Vector(0F, 0F);
            this.oHiddenBack.Size = new FSize(170F, 170F);
            this.oHiddenBack.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0F));
            // 
            // Gauge
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.oHiddenBack,
            this.oBack,
            this.oPercentHighlight,
            this.CenterFrame,
            this.PercentText,
            this.oScaleElement,
            this.oMajorGap,
            this.oPointer,
            this.oCenter,
            this.oFrame,
            this.oTopHighlight,
            this.path1,
            this.oBottomHighlight});
            this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("2008-02-02_2305", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects")))));

            pathGradientFill4.BlendFocus = 0F;
            pathGradientFill4.BlendFocusScale = 1F;
            pathGradientFill4.EndColor = System.Drawing.Color.FromArgb(39, 0, 0, 0);
            pathGradientFill4.EndOpacity = 39F / 255F;
            pathGradientFill4.FocusPoint = new Vector(0.3174061F, 0.1240876F);
            pathGradientFill4.FocusScaling = new Prodige.Drawing.Scaling(0.32F, 0.32F);
            pathGradientFill4.PathType = PathType.Manual;
            pathGradientFill4.StartColor = System.Drawing.Color.FromArgb(122, 64, 64, 64);
            pathGradientFill4.StartOpacity = 122F / 255F;
            pathGradientFill4.WrapMode = System.Drawing.Drawing2D.WrapMode.Clamp;
            stroke4.TransformWidth = false;
            stroke4.Width = 1.5F;
            linearGradientFill2.EndColor = System.Drawing.Color.DarkGray;
            linearGradientFill2.StartColor = System.Drawing.Color.White;
            pathGradientFill5.BlendFocus = 0F;
            pathGradientFill5.BlendFocusScale = 1F;
            pathGradientFill5.EndColor = System.Drawing.Color.FromArgb(0, 255, 255, 255);
            pathGradientFill5.EndOpacity = 0F;
            pathGradientFill5.FocusPoint = new Vector(0.8150381F, 0.277F);
            pathGradientFill5.FocusScaling = new Prodige.Drawing.Scaling(0.44F, 0.44F);
            pathGradientFill5.PathType = PathType.Manual;
            pathGradientFill5.Quality = PathGradientQuality.High;
            pathGradientFill5.StartColor = System.Drawing.Color.FromArgb(205, 255, 255, 255);
            pathGradientFill5.StartOpacity = 205F / 255F;
            stroke5.Width = 1F;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Style1", null, new ImageFill("2008-02-02_2305"), null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Pointer"));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Rim", stroke4, linearGradientFill2, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Highlight", stroke5, null, null, null));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }



        #region ICircularGauge Members



        /// <summary>
        /// Explicit interface members are reachable only through an ICircularGauge reference, not
        /// through a PercentileGauge variable.
        /// </summary>
        int ICircularGauge.SweepAngle
        {
            get
            {
                return this.oSweepAngle;
            }
            set
            {
                this.oSweepAngle = value;
            }
        }

        int ICircularGauge.CircleRadius
        {
            get
            {
                return this.oCircleRadius;
            }
            set
            {
                this.oCircleRadius = value;
            }
        }

        int ICircularGauge.TextAngle
        {
            get
            {
                return this.oTextAngle;
            }
            set
            {
                this.oTextAngle = value;
            }
        }
        #endregion
        public override  void ClearSelections()
        {
            // Matches are gathered first and removed afterwards, so Elements is not changed while
            // foreach is walking it.
            List<Element> tempList = new List<Element>();

            foreach (Element selectionElement in this.Elements)
                {
                    if(selectionElement.Tag != null && selectionElement.Tag.Equals("ItemSelection"))
                    {
                        tempList.Add(selectionElement);
                    }
                }

            for (int i = 0; i < tempList.Count; i++)
            {
                this.Elements.Remove(tempList[i]);
            }
        }

        public override void SetTheme(CustomThemeDefinition customDef)
        {
            System.Drawing.Color C;
            // The theme must hold a ThemeBorderDef under "Border" and ThemeFontDefs under
            // "ValuesFont" and "MultiplierFont"; if an entry is missing or of another type, the
            // as-cast yields null and reading Color or Font throws.
            C = (customDef.Definitions["Border"] as ThemeBorderDef).Color;

            ((this.Styles["Rim"].Fill as LinearGradientFill) as LinearGradientFill).StartColor = C;
            ((this.Styles["Rim"].Fill as LinearGradientFill) as LinearGradientFill).EndColor = CommonFunctions.GetDarkerColor(C, 20);

            // Both font setters below write to the same PercentText appearance, so the
            // MultiplierFont assignment, which comes last, decides the face, style and size shown.
            this.ScaleBackColor = Color.Transparent;
            this.CenterColor =
            (customDef.Definitions["Border"] as ThemeBorderDef).Color;
            this.BackColor = (System.Drawing.Color.White);
            this.IndicatorFont =
                (customDef.Definitions["ValuesFont"] as ThemeFontDef).Font;
            this.IndicatorFontColor = (customDef.Definitions["ValuesFont"] as ThemeFontDef).Color;
            this.MultiplierFont =
                (customDef.Definitions["MultiplierFont"] as ThemeFontDef).Font;
            this.NiddleColor = Color.Red;
            this.Invalidate();
            this.RepaintIndicator();
        }

        public override bool OnMouseUp(int x, int y)
        {
            // Old markers are removed before the hit test, so a click on a marker cannot be taken
            // for the shape beneath it.
            this.ClearSelections();
            ElementCollection items = new  ElementCollection();
            if (this.HitTest(new Vector(x, y), items))
            {
                // Hit items are checked in the order HitTest returns them; the first one with a
                // known tag decides the selection. "Scale Item" is the tag on the ticks built in
                // UpdatePercentileElements, so clicking a tick selects the scale too.
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].Tag != null)
                    {
                        if (items[i].Tag.ToString().Equals(CENTER_TAG))
                        {
                            this.SelectedElements = SelectedElements.CenterCircle;
                            return true;
                        }
                        else if (items[i].Tag.ToString().Equals(POINT_TAG))
                        {
                            this.SelectedElements = SelectedElements.Needle;
                            return true;
                        }
                        else if (items[i].Tag.ToString().Equals(BACK_TAG))
                        {
                            this.SelectedElements = SelectedElements.Background;
                            return true;
                        }
                        else if (items[i].Tag.ToString().Equals(SCALE_TAG) || items[i].Tag.ToString().Equals("Scale Item"))
                        {
                            this.SelectedElements = SelectedElements.Scale;
                            return true;
                        }
                    }                    
                }
            }
            // Reached when nothing was hit or no hit item carries one of the four tags;
            // SelectedElements is then left as it was.
            return false;
        }

        protected override void SelectNeedle()
        {
            SelectRectangle selectionRect = new SelectRectangle();

            // A helper line along the pointer's bottom edge, turned with the pointer, gives a path
            // whose midpoint tracks the needle's angle; the line itself is never added to
            // Elements.
            Prodige.Drawing.Polyline line = new Polyline();
            line.TransformationReference = TransformationReference.LeftTop;
            line.Points.Add(this.oPointer.LeftBottom);
            line.Points.Add(this.oPointer.RightBottom);

            selectionRect.Visible = true;

            line.Rotation = this.oPointer.Rotation;
            // Shifting by half the marker's size centers it on the path point rather than placing
            // its corner there.
            selectionRect.TranslationX = -1 * selectionRect.Width / 2;
            selectionRect.TranslationY = -1 * selectionRect.Height / 2;
            selectionRect.PathRelativeMove(line, 0.5f, true);
            selectionRect.Tag = "ItemSelection";
            this.Elements.Add(selectionRect);
        }


        public override void UpdateView()
        {


            // The helper and arc are taken out before the scale settings change;
            // UpdatePercentileElements then clears and refills the list, and the helper is added
            // back only after that.
            this.Elements.Remove(this.CommonScaleElement);
            this.Elements.Remove(this.oScaleElement);
            
            this.CommonScaleElement.Min = this.MinScale;
            this.CommonScaleElement.MajorGap = this.oMajorGap;
            // Major and minor ticks both use the same template rectangle, so they look the same.
            this.CommonScaleElement.MinorGap = this.oMajorGap;
            this.CommonScaleElement.Max = this.MaxScale;
            this.CommonScaleElement.Multiplier = this.Multiplier;
            this.CommonScaleElement.ShowThreshold = this.ShowThreshold;
            this.CommonScaleElement.StartThresholdIncreament = this.StartThresholdIncreament;
            this.CommonScaleElement.EndThresholdIncreament = this.EndThresholdIncreament;            

            this.UpdatePercentileElements();

            // Added after the rebuild so that it sits after the fixed shapes and ticks in the
            // list.
            this.Elements.Add(this.CommonScaleElement);

            //check if any elements are selected and if any,then include selection sqr (selectElement)
            if ((this.SelectedElements & SelectedElements.Needle) > 0)
            {
                this.SelectNeedle();
            }
            else if ((this.SelectedElements & SelectedElements.Scale) > 0)
            {
                SelectRectangle selectElement;

                selectElement = new SelectRectangle();
                selectElement.Visible = true;
                selectElement.Tag = "ItemSelection";                
                // Three markers mark the arc's end (1), start (0) and middle (0.5) as fractions of
                // its length.
                selectElement.PathRelativeMove(this.oScaleElement, 1f, true);
                this.Elements.Add(selectElement);

                selectElement = new SelectRectangle();
                selectElement.Tag = "ItemSelection";
                selectElement.Visible = true;
                selectElement.PathRelativeMove(this.oScaleElement, 0.0f, true);
                this.Elements.Add(selectElement);

                selectElement = new SelectRectangle();
                selectElement.Tag = "ItemSelection";
                selectElement.Visible = true;
                selectElement.PathRelativeMove(this.oScaleElement, 0.5f, true);
                this.Elements.Add(selectElement);
            }
            else if ((this.SelectedElements & SelectedElements.CenterCircle) != 0)
            {
                SelectRectangle selectElement = new SelectRectangle();
                selectElement.Tag = "ItemSelection";
                // One marker centered on the center circle.
                selectElement.Location = new Vector(this.oCenter.Center.X - selectElement.Width / 2, this.oCenter.Center.Y - selectElement.Height / 2);
                selectElement.Visible = true;
                selectElement.Tag = "ItemSelection";
                this.Elements.Add(selectElement);
            }
            else if ((this.oSelectedElements & SelectedElements.Background) != 0)
            {
                SelectRectangle selectedElement;

                selectedElement = new SelectRectangle();
                // Two markers at the left and right edges of the background ellipse, both at its
                // vertical middle.
                selectedElement.Location = new Vector(this.oBack.Left - selectedElement.Width / 2, this.oBack.Top + this.oBack.Height / 2 - selectedElement.Height / 2);
                selectedElement.Visible = true;
                selectedElement.Tag = "ItemSelection";
                this.Elements.Add(selectedElement);
                    
                selectedElement = new SelectRectangle();
                selectedElement.Tag = "ItemSelection";
                selectedElement.Location = new Vector(this.oBack.Right - selectedElement.Width / 2, this.oBack.Top + this.oBack.Height / 2 - selectedElement.Height / 2);
                selectedElement.Tag = "ItemSelection";
                selectedElement.Visible = true;
                this.Elements.Add(selectedElement);
            }                                   
        }

        

        public override bool UpdateElementDisplay()
        {
            bool needLayout = false;

          
            // With no values the gauge shows 0; GetMovmentPosition turns the value into a distance
            // along the scale path.
            float valueMovmentPosition = this.oCommonScaleElement.GetMovmentPosition((this.Values.Length > 0) ? (float)this.Values[0] : 0);

            float multi = (this.Multiplier > 0) ? this.Multiplier : 1;

            PathPosition pos = this.oCommonScaleElement.ScaleShape.PathInterpolator.PositionAtLength(valueMovmentPosition);
            // The pointer points out from the center, at right angles to the arc's tangent, so 90
            // is subtracted from the tangent angle at the value's position.
            float angle =  (float)pos.TangentAngle -90 ;

            if (this.oPointer.Rotation >= 360)
            {
                this.oPointer.Rotation = 0;
            }

            // Negative angles are wrapped into 0 to 360, e.g. a tangent of 60 gives -30, stored as
            // 330.
            if (angle < 0)
            {
                angle = 360 + angle;
            }

            if (this.oPointer.Rotation == 360)
            {
                this.oPointer.Rotation = 0;
            }            
            float xip;
            // The percent is worked out on the value divided by the multiplier; a multiplier of
            // zero or less counts as 1.
            xip = ((this.Values.Length > 0) ? (float)this.Values[0] : 0) / multi;
            int percent;
            if (xip < oCommonScaleElement.Min)
            {
                // Below Min the needle is pinned at the arc start and the text shows the value as
                // a negative share of Min, e.g. Min 10 and xip 5 give (5 / 10) * -100 = -50%.
                percent = (int)((xip / this.oCommonScaleElement.Min) * -100);
                this.oPointer.Rotation = this.oScaleElement.StartAngle;
            }
            else if (xip > oCommonScaleElement.Max)
            {
                // Above Max the needle is pinned at the arc end, 150 + 235 = 385 degrees, and the
                // text shows the value as a share of Max, e.g. Max 200 and xip 300 give 150%.
                this.oPointer.Rotation =  oScaleElement.SweepAngle + oScaleElement.StartAngle;
                percent = (int)((xip / this.oCommonScaleElement.Max) * 100);
            }
            else 
            {
                this.oPointer.Rotation = angle;
                // Inside the range, the percent is (value - Min) / (Max - Min) * 100. For Min 0, Max 200
                // and value 50, this shows 25%.
                percent = (int)(((xip - this.oCommonScaleElement.Min) /(this.oCommonScaleElement.Max - this.oCommonScaleElement.Min)) * 100);
            }
            // The int cast truncates toward zero, so 33.9% is shown as "33%".
            this.PercentText.Text =  (percent) + "%";

            // needLayout is never changed, so the result is false on every path.
            return needLayout;
        }

        public override Font IndicatorFont
        {
            get
            {
                // A new Font is built on each read from the text appearance; the caller owns it
                // and should dispose it.
                return new Font(
                    this.PercentText.TextAppearance.FaceName,
                    this.PercentText.TextAppearance.Size,
                    this.PercentText.TextAppearance.FontStyle);
            }
            set
            {
                this.PercentText.TextAppearance.FontStyle = value.Style;
                this.PercentText.TextAppearance.FaceName = value.FontFamily.Name;
                this.PercentText.TextAppearance.Size = value.Size;
                RepaintIndicator();
            }
        }

        public override Color MultiplierFontColor
        {
            set
            {
                this.PercentText.TextAppearance.Color = value;
                // Also forwarded to the base IndicatorFontColor, so the multiplier color and the
                // indicator font color are set together.
                base.IndicatorFontColor = value;
                this.RepaintIndicator();
            }
            get
            {
                return this.PercentText.TextAppearance.Color;
            }
        }

        /// <summary>
        /// Reads and writes the same PercentText appearance as IndicatorFont, so the two fonts
        /// cannot differ.
        /// </summary>
        public override Font MultiplierFont
        {
            get
            {
                return new Font(
                    this.PercentText.TextAppearance.FaceName,
                    this.PercentText.TextAppearance.Size,
                    this.PercentText.TextAppearance.FontStyle);
            }
            set
            {
                this.PercentText.TextAppearance.FaceName = value.FontFamily.Name;
                this.PercentText.TextAppearance.FontStyle = value.Style;
                this.PercentText.TextAppearance.Size = value.Size;

                RepaintIndicator();
            }
        }        

        public override Color CenterColor
        {
            get
            {
                return ((this.oCenter.Fill) as PathGradientFill).EndColor;
            }
            // The color goes to the outer end of the center circle's radial gradient, and its
            // alpha becomes the end opacity, e.g. A = 128 gives 128 / 255, about 0.5.
            set
            {
                ((this.oCenter.Fill) as PathGradientFill).EndColor = value;
                ((this.oCenter.Fill) as PathGradientFill).EndOpacity =

                    ((float)(value.A) / (float)255);

                // Also kept in the base field so the base class holds the last color set.
                this.oCenterColor = value;
                this.RepaintIndicator();
            }
        }

        public override Color ScaleBackColor
        {
            get
            {
                return (((this.oScaleElement.Stroke as Stroke).Fill as PathGradientFill).StartColor);
            }
            set
            {
                // Only the start color of the arc stroke's gradient is set; the end keeps its
                // transparent white.
                this.oScaleBackColor = value; 
                ((((this.oScaleElement.Stroke as Stroke).Fill as PathGradientFill).StartColor)) = value;
                this.RepaintIndicator();
            }
        }

        public override Color ScaleForeColor
        {
            get
            {
                return ((this.oMajorGap.Fill as SolidFill).Color);
            }
            set
            {
                // The template's color reaches the ticks when UpdatePercentileElements next clones
                // it; ticks already on screen keep their colors until then.
                this.oScaleForeColor = value;
                (this.oMajorGap.Fill as SolidFill).Color = value;
                this.RepaintIndicator();
            }
        }

        public override Color NiddleColor
        {
            get
            {
                return ((this.oPointer.Fill) as LinearGradientFill).EndColor;
            }
            set
            {
                // The needle gradient runs from black to this color; only the end color and its
                // opacity change.
                oNiddleColor = value;
                ((this.oPointer.Fill) as LinearGradientFill).EndColor = value;
                ((this.oPointer.Fill) as LinearGradientFill).EndOpacity =

                    ((float)(value.A) / (float)255);

                this.RepaintIndicator();
            }
        }
        public override Color BackColor
        {
            get
            {
                return ((this.oBack.Fill as SolidFill).Color);
            }
            set
            {
                (this.oBack.Fill as SolidFill).Color = value;
                (this.oBack.Fill as SolidFill).Opacity = (float)(value.A)/(float)255;

                this.RepaintIndicator();
            }
        }
        public override Color BorderColor
        {
            get
            {
                return ((this.Styles["Rim"].Fill as LinearGradientFill) as LinearGradientFill).StartColor;
            }
            set
            {
                // During serialization the base value is not written; the Rim style is still
                // updated so the frame matches.
                if (!this.OnSerialization)
                {
                    base.BorderColor = value;
                }
                ((this.Styles["Rim"].Fill as LinearGradientFill) as LinearGradientFill).StartColor = value;
                ((this.Styles["Rim"].Fill as LinearGradientFill) as LinearGradientFill).StartOpacity =
                    (float)(value.A) / (float)255;

                ((this.Styles["Rim"].Fill as LinearGradientFill) as LinearGradientFill).EndColor =
                    CommonFunctions.GetDarkerColor(value, 20);


                ((this.Styles["Rim"].Fill as LinearGradientFill) as LinearGradientFill).EndOpacity =
                    (float)(value.A) / (float)255;
            }
        }

        #region private methods

        private void ResetNeedle()
        {
            Vector centerCenter;
            Vector centerLocation = this.oCenter.Location;
            // The center point is the circle's location plus half its width and height.
            centerCenter = new Vector(centerLocation.X + this.oCenter.Width / 2, this.oCenter.Location.Y + this.oCenter.Height / 2);
            // The pointer's vertical middle is set on that center point, so turning it about its
            // manual reference point swings the tip around the center.
            this.oPointer.Location = new Vector(centerCenter.X, centerCenter.Y - this.oPointer.Height / 2);

            this.oScaleElement.Location = new Vector(centerCenter.X - this.oScaleElement.Width / 2, centerCenter.Y - this.oScaleElement.Height / 2);
            // Starts the needle at the beginning of the scale.
            this.oPointer.Rotation = this.oScaleElement.StartAngle;
        }

        private void UpdatePercentileElements()
        {
            // The list is rebuilt from scratch on each update, which also drops any ticks and
            // markers from the last update. The arc goes in as a clone, while the original stays
            // outside the list as the path to measure and place ticks along.
            this.Elements.Clear();
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.oHiddenBack,
            this.oBack,
            this.oFrame,
            this.oBottomHighlight,
            this.oTopHighlight,
            this.oScaleElement.Clone(),
            this.CenterFrame,
            this.oPercentHighlight,
            this.oPointer,
            this.oCenter,
            this.PercentText});

            // valMov is the fraction of the arc the value has reached, in 0 to 1 when the value is
            // in range.
            float totalLength = this.oScaleElement.GetLength();
            float divisor = this.oCommonScaleElement.GetMovmentPosition((this.Values.Length > 0 ? (float)this.Values[0] : 0));
            float valMov = divisor / totalLength;
            // One tick per 2 units of arc length, so gapStep comes to 2 / totalLength = 1 / gaps.
            // E.g. a length of 300 gives 150 gaps, a step of 1/150 and 151 ticks, since the loop
            // includes i = gaps.
            float gaps = totalLength / 2;
            float gapStep = ((totalLength / gaps) / totalLength);
            float step = 0;
            Color grpColor = Color.Yellow;

            // Yellow is the default, and it is also used when the value is outside
            // MinScale..MaxScale or inside no area. Otherwise the first area whose bounds, scaled
            // by the multiplier, contain the value (both ends inclusive) gives its StartColor.
            // E.g. with a multiplier of 1000, a value of 30000 falls in an area of 0..50.
            if (CommonScaleElement.ShowThreshold && this.Areas.Length > 0 && (this.oValues.Length > 0))
            {
                float mlt = (this.Multiplier>0)?this.Multiplier:1;
                if (this.oValues[0] > this.MaxScale * mlt || this.oValues[0] < this.MinScale *mlt)
                {
                    grpColor = Color.Yellow;
                }
                else
                {
                    foreach (RangeArea thresholdR in this.Areas)
                    {
                        if (this.oValues[0] >= thresholdR.Min * mlt && this.oValues[0] <= thresholdR.Max * mlt)
                        {
                            grpColor = thresholdR.StartColor;
                            break;
                        }
                    }
                }

              
            }            
            for (int i = 0; i <= gaps; i++)
            {          
                // Adding the float step many times can drift past 1, so it is clamped to keep the
                // last tick at the arc's end.
                if (step >= 1)
                {
                    step = 1;
                }
                Element newGap = this.oMajorGap.Clone();
                newGap.Tag = "Gap Shape";
                newGap.Width = 0.5f;
                newGap.Height = this.oScaleElement.Stroke.Width;
                // Ticks up to the value's fraction take the threshold color; the rest keep the
                // template color.
                if (valMov >= step)
                {
                    ((newGap as Shape).Fill as SolidFill).Color = grpColor;
                }
                newGap.Visible = true;
                newGap.PathRelativeMove(this.oScaleElement, step, true);
                // The final tag is "Scale Item", which OnMouseUp treats as a click on the scale.
                newGap.Tag = "Scale Item";
                this.Elements.Add(newGap);
                #region selections rectangle

                if (this.oScaleElement != null)
                {
                    // When the scale helper has a selection rectangle, a copy of it goes at every
                    // tick position, tagged so that ClearSelections removes it.
                    if (this.CommonScaleElement.SelectRectangle != null)
                    {
                        Element selectRetangle = this.CommonScaleElement.SelectRectangle.Clone();
                        selectRetangle.PathRelativeMove(this.oScaleElement, step, true);
                        selectRetangle.Visible = true;
                        selectRetangle.Tag = "ItemSelection";

                        this.Elements.Add(selectRetangle);
                    }
                }
                #endregion

                step = step + gapStep;
            }

            // In transparent mode arcs and texts stay in the list with transparent colors, and
            // every other element, ticks and needle included, is hidden; the scale helper is added
            // after this in UpdateView and so is left as it is.
            if (this.CommonScaleElement.TransparentMode)
            {
                for (int i = 0; i < this.Elements.Count; i++)
                {
                    if (this.Elements[i] is Prodige.Drawing.Arc)
                    {
                        (((Shape)this.Elements[i] as Prodige.Drawing.Arc)).Stroke.Color = Color.Transparent;
                    }
                    else if (this.Elements[i] is PointText)
                    {
                        ((this.Elements[i] as PointText).TextAppearance).Color = Color.Transparent;
                    }
                    else
                    {
                        this.Elements[i].Visible = false;
                    }
                }
            }
            // Asks for a redraw once the new element list is in place.
            this.Invalidate();
        }
        #endregion
    }
}
