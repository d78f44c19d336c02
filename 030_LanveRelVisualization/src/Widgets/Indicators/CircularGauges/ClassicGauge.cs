/*
 * Builds a round analog gauge from drawing primitives: a filled face, a two-circle rim, gloss
 * highlight strokes, a circular scale, one needle and a center cap. InitializeComponent creates
 * every shape and the two named styles "Face" and "Rim". The constructor then registers the needle
 * and scale with the base Gauge and reads the default colors back from those shapes. Most color
 * and font properties write straight into a child shape or style and then call RepaintIndicator.
 * Selection runs in three steps: OnMouseUp hit-tests and sets SelectedElements, UpdateView adds
 * handle rectangles tagged "ItemSelection", and ClearSelections removes them.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.ComponentModel;

using Prodige.Drawing;
using Prodige.Drawing.Styles;

using Prism.Runtime.Base;
using LanveRel.Visualization.Widgets.Elements;
using LanveRel.Visualization.Widgets.CommonElements;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;
using Prism.Runtime.AES.IntelliTheme;

namespace LanveRel.Visualization.Widgets.Indicators.CircularGauges
{
    /// <summary>
    /// This control provides a professional radial gauge for the Windows Forms environment.
    /// It mimics the behavior of an analog measurement gauges found in industry and in
    /// the sciences.
    /// </summary>
    public class ClassicGauge: Gauge, ICircularGauge
    {
        #region Shapes

        /// <summary>
        /// Elliptical face drawn with the "Face" style; it is 317 by 317 at (14.17, 14). It is the
        /// hit target for background selection and the reference for the background selection
        /// handles.
        /// </summary>
        private Ellipse BackBoard;

        /// <summary>
        /// path1 is a filled gloss shape whose visibility follows ShowBackHighlight; path2, path5
        /// and path6 are open strokes whose gradients fade to zero opacity.
        /// </summary>
        private Path path1;
        private Path path2;
        private Path path5;
        private Path path6;


        
        private ClassicCenterCircle classicCenterCircle1;
        /// <summary>
        /// The only needle; the constructor adds it to CommonNeedleElements and the internal
        /// redNeedle property returns it.
        /// </summary>
        private LargeNeedle oLargeNeedle;
        /// <summary>
        /// The scale sweeps 340 degrees from a start angle of 100, so about 20 degrees of the
        /// circle carry no scale; UpdateView copies the gauge's range and threshold settings into
        /// it.
        /// </summary>
        private ClassicCircularScale classicCircularScale1;

       
        /// <summary>
        /// Two closed circles: an outer one of radius 172 centred at 172 and an inner one of radius
        /// 157.5 centred at 172.5, giving a ring about 15 wide. Each quarter places its Bézier
        /// control points 94.993 from the centre, about 0.5523 of the radius, which is the usual
        /// cubic approximation of a circle.
        /// </summary>
        private Path OuterRim;

        #endregion

        /// <summary>
        /// These three values are only stored here; the scale's own 340-degree sweep is a separate
        /// property set in InitializeComponent.
        /// </summary>
        private int oSweepAngle;
        private int oCircleRadius;
        private int oTextAngle;

        /// <summary>
        /// Initializes a new instance of the <see cref="ClassicGauge"/> class.
        /// </summary>
        public ClassicGauge()
        {
            // Must run first, because every following line reads a shape or a style ("Face") that
            // InitializeComponent creates.
            InitializeComponent();

            // Registering the needle and scale with the base class lets shared needle and scale
            // logic such as ResetAllNeedles reach these instances.
            CommonNeedleElements.Add(oLargeNeedle);
            CommonScaleElement = classicCircularScale1;
            ResetAllNeedles();

            // sets up default areas
            Areas = new RangeArea[0];

            // set up default colors
            NiddleColor = ((GradientFill)redNeedle.Styles["Prism"].Fill).EndColor;
            // Each default is read back from the shape or style it controls, so the properties
            // start out matching what InitializeComponent drew. Setting BackColor also turns the
            // face's alpha into its EndOpacity.
            BackColor = ((GradientFill)Styles["Face"].Fill).EndColor;
            ScaleBackColor = ((SolidFill)classicCircularScale1.ScaleShape.Stroke.Fill).Color;
            ScaleForeColor = classicCircularScale1.GapColor;
            CenterColor = classicCenterCircle1.CircleColor;
        }

        /// <summary>
        /// Clears the selections made to the indicator
        /// </summary>
        public override void ClearSelections()
        {
            classicCircularScale1.Selected = false;
            classicCircularScale1.ClearSelections();
            ClearNeedleSelection();
            SelectedElements = SelectedElements.None;


            // Matching handles are gathered into a separate collection first and removed
            // afterwards, because removing them inside the first loop would shift the indices and
            // skip the element after each removal.
            ElementCollection oElementsToRemove = new ElementCollection();
            for (int iCount = 0; iCount < Elements.Count; iCount++)
            {
                if (Elements[iCount] is SelectRectangle)
                    if (Elements[iCount].Tag.ToString() == "ItemSelection")
                        oElementsToRemove.Add(Elements[iCount]);
            }

            for (int iCount = 0; iCount < oElementsToRemove.Count; iCount++)
                Elements.Remove(oElementsToRemove[iCount]);
        }



        /// <summary>
        /// Sets the theme.
        /// </summary>
        /// <param name="customDef">The custom def.</param>
        public override void SetTheme(CustomThemeDefinition customDef)
        {
            // Setup the Rim of the gauge
            Color border = ((ThemeBorderDef)customDef.Definitions["Border"]).Color;
            ((GradientFill)Styles["Rim"].Fill).StartColor = border;
            ((GradientFill)Styles["Rim"].Fill).EndColor = CommonFunctions.GetDarkerColor(border, 20);

            // update the scale 
            ScaleForeColor = border;
            // A fully transparent color has alpha 0, so the ScaleBackColor setter gives the scale
            // stroke an opacity of 0 and hides the scale band under any theme.
            ScaleBackColor = Color.Transparent;
            classicCircularScale1.UpdateScaleShape(false);

            // The theme's single border color drives the rim gradient, the scale gap color and the
            // center cap.
            CenterColor = ((ThemeBorderDef)customDef.Definitions["Border"]).Color;

            // Setup the background
            BackColor = ((ThemeColorDef)customDef.Definitions["fill"]).MainColor;

            // Set the indicator font
            IndicatorFont = ((ThemeFontDef)customDef.Definitions["ValuesFont"]).Font;
            IndicatorFontColor = ((ThemeFontDef)customDef.Definitions["ValuesFont"]).Color;

            MultiplierFont = ((ThemeFontDef)customDef.Definitions["MultiplierFont"]).Font;

            // The needle turns gray under every theme, whatever colors the theme definition holds.
            NiddleColor = Color.Gray;

        }

        /// <summary>
        /// Updates the view.
        /// </summary>
        public override void UpdateView()
        {
            // set area
            Shape[] oRanges = new Shape[Areas.Length];

            // One clone of the scale's template RangeShape is made per area, and the RangeArea is
            // stored in its Tag. With an empty Areas array the scale gets an empty shape array and
            // draws no ranges.
            for (int iCount = 0; iCount < Areas.Length; iCount++)
            {

                Shape oRange = (Shape)classicCircularScale1.RangeShape.Clone();
                oRange.Tag = Areas[iCount];

                oRanges[iCount] = oRange;
            }

            classicCircularScale1.RangeShapes = oRanges;

            // All scale settings are pushed before UpdateScaleShape so the shape is rebuilt once
            // from a consistent set of values.
            classicCircularScale1.Min = MinScale;
            classicCircularScale1.Max = MaxScale;
            classicCircularScale1.Multiplier = Multiplier;
            classicCircularScale1.ShowThreshold = ShowThreshold;
            classicCircularScale1.StartThresholdIncreament = StartThresholdIncreament;
            classicCircularScale1.EndThresholdIncreament = EndThresholdIncreament;
            classicCircularScale1.UpdateScaleShape(false);

            // Check to see if we are selected
            if ((SelectedElements & SelectedElements.Needle) > 0)
            {
                // Needle selection is drawn by the base class; the center circle and background
                // handles below are added here.
                SelectNeedle();
            }

            SelectRectangle oRectangle;
            // Each handle is tagged "ItemSelection" so that ClearSelections can find and remove
            // it. Nothing here removes handles left from an earlier call, so repeated calls
            // without ClearSelections add more.
            if ((SelectedElements & SelectedElements.CenterCircle) != 0)
            {
                oRectangle = new SelectRectangle();
                oRectangle.Location = new Vector(classicCenterCircle1.Center.X - oRectangle.Width / 2,
                                                 classicCenterCircle1.Center.Y - oRectangle.Height / 2);

                oRectangle.Visible = true;
                oRectangle.Tag = "ItemSelection";
                Elements.Add(oRectangle);
            }

            if ((oSelectedElements & SelectedElements.Background) != 0)
            {
                oRectangle = new SelectRectangle();
                // The handle sits centred on the face's left edge at mid-height. With Top 14 and
                // Height 317 that height is 14 + 158.5 = 172.5, which matches the inner rim
                // centre.
                oRectangle.Location = new Vector(BackBoard.Left - oRectangle.Width / 2,
                                                 BackBoard.Top + BackBoard.Height / 2 - oRectangle.Height / 2);

                oRectangle.Visible = true;
                oRectangle.Tag = "ItemSelection";
                Elements.Add(oRectangle);

                // Second background handle, mirrored onto the face's right edge at the same
                // height.
                oRectangle = new SelectRectangle();
                oRectangle.Location = new Vector(BackBoard.Right - oRectangle.Width / 2,
                                                 BackBoard.Top + BackBoard.Height / 2 - oRectangle.Height / 2);
                oRectangle.Tag = "ItemSelection";
                oRectangle.Visible = true;
                Elements.Add(oRectangle);
            }
        }

        /// <summary>
        /// Required method for Designer support
        /// </summary>
        private void InitializeComponent()
        {
            PathGradientFill oFill1 = new PathGradientFill();
            LinearGradientFill oFillB = new LinearGradientFill(new Vector(0.5f, 0.5f), new Vector(0.2091144f, 1.024772f), FillCoordinateType.RelativeToBoundingBoxOfElement);
            Stroke oStroke1 = new Stroke(oFillB);

            PathGradientFill oFill3 = new PathGradientFill(GradientType.Radial);
            Stroke oStroke2 = new Stroke(oFill3);

            LinearGradientFill oFillC = new LinearGradientFill(new Vector(0.5f, 0.5f), new Vector(0.0301539f, 0.67101f), FillCoordinateType.RelativeToBoundingBoxOfElement);
            Stroke oStroke3 = new Stroke(oFillC);

            Stroke oStroke4 = new Stroke(Color.DarkGray);

            PathGradientFill oFill4 = new PathGradientFill();

            PathGradientFill oFill5 = new PathGradientFill(GradientType.Radial);
            Stroke oStroke5 = new Stroke(oFill5);
            LinearGradientFill oFillE = new LinearGradientFill(new Vector(0.5f, 0.5f), new Vector(0.8280295f, 0.8773547f), FillCoordinateType.RelativeToBoundingBoxOfElement, GradientType.Linear);

            classicCenterCircle1 = new ClassicCenterCircle();
            oLargeNeedle = new LargeNeedle();
            BackBoard = new Ellipse();
            path1 = new Path();
            path2 = new Path();
            path5 = new Path();
            path6 = new Path();
            classicCircularScale1 = new ClassicCircularScale();
            OuterRim = new Path();

            ((System.ComponentModel.ISupportInitialize)(classicCenterCircle1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(oLargeNeedle)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(classicCircularScale1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();

            this.classicCenterCircle1.CircleColor = System.Drawing.Color.Gray;
            this.classicCenterCircle1.Location = new Prodige.Drawing.Vector(148.9514F, 152.0398F);
            this.classicCenterCircle1.Size = new Prodige.Drawing.FSize(48F, 48F);
            this.classicCenterCircle1.Theme = LanveRel.Visualization.Widgets.ThemeType.Prism;
            this.classicCenterCircle1.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.Element, 0F, 0F);

            this.oLargeNeedle.Angle = 0F;
            this.oLargeNeedle.Location = new Prodige.Drawing.Vector(173.1105F, 169.1628F);
            this.oLargeNeedle.Rotation = 270F;
            this.oLargeNeedle.Size = new Prodige.Drawing.FSize(114.1094F, 13F);
            this.oLargeNeedle.Theme = LanveRel.Visualization.Widgets.ThemeType.Prism;
            this.oLargeNeedle.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.ElementCentre);


            ((ClosedShape)BackBoard).DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            (this.BackBoard).Location = new Prodige.Drawing.Vector(14.16577F, 14F);
            (this.BackBoard).Size = new Prodige.Drawing.FSize(317F, 317F);
            (this.BackBoard).Style = "Face";

            ((ClosedShape)path1).DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            path1.Enabled = false;
            oFill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            oFill1.EndOpacity = 0.6313726F;
            oFill1.FocusPoint = new Prodige.Drawing.Vector(0.2612848F, -0.05109489F);
            oFill1.FocusScaling = new Prodige.Drawing.Scaling(0.01F, 0.01f);
            oFill1.PathType = Prodige.Drawing.Styles.PathType.PolyPath;
            oFill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            oFill1.StartOpacity = 0F;
            ((ClosedShape)path1).Fill = oFill1;
            path1.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(327.7541F, 175.8255F, Prodige.Drawing.PointType.LineTo),
            new Prodige.Drawing.PathPoint(326.0239F, 250.4532F, Prodige.Drawing.PointType.RightControl),
            new Prodige.Drawing.PathPoint(334.0458F, 141.9911F, Prodige.Drawing.PointType.LeftControl),
            new Prodige.Drawing.PathPoint(185.1694F, 136.5367F),
            new Prodige.Drawing.PathPoint(36.29324F, 131.0821F, Prodige.Drawing.PointType.RightControl),
            new Prodige.Drawing.PathPoint(15.58176F, 270.8387F, Prodige.Drawing.PointType.LeftControl),
            new Prodige.Drawing.PathPoint(18.00164F, 176.8254F),
            new Prodige.Drawing.PathPoint(20.42151F, 82.81236F, Prodige.Drawing.PointType.RightControl),
            new Prodige.Drawing.PathPoint(89.63182F, 13.30271F, Prodige.Drawing.PointType.LeftControl),
            new Prodige.Drawing.PathPoint(178.3806F, 15.67574F),
            new Prodige.Drawing.PathPoint(267.1297F, 18.04879F, Prodige.Drawing.PointType.RightControl),
            new Prodige.Drawing.PathPoint(329.4836F, 101.1974F, Prodige.Drawing.PointType.LeftControl),
            new Prodige.Drawing.PathPoint(327.7541F, 175.8255F, Prodige.Drawing.PointType.CloseSubpath, true)});

            ((OpenShape)path2).DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
            path2.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(23.96576F, 148.9827F, Prodige.Drawing.PointType.LineTo),
            new Prodige.Drawing.PathPoint(20.95639F, 127.8127F, Prodige.Drawing.PointType.RightControl),
            new Prodige.Drawing.PathPoint(37.91241F, 67.95938F, Prodige.Drawing.PointType.LeftControl),
            new Prodige.Drawing.PathPoint(100.1258F, 35.06272F),
            new Prodige.Drawing.PathPoint(162.3392F, 2.166004F, Prodige.Drawing.PointType.RightControl),
            new Prodige.Drawing.PathPoint(207.1357F, 23.1442F, Prodige.Drawing.PointType.LeftControl),
            new Prodige.Drawing.PathPoint(228.1257F, 25.46273F)});
            oFillB.BlendFocus = 1f;
            oFillB.BlendFocusScale = 1f;
            oFillB.EndOpacity = 0F;
            oFillB.StartColor = System.Drawing.Color.White;
            oStroke1.Width = 2F;
            ((OpenShape)path2).Stroke = oStroke1;

            ((OpenShape)path5).DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
            this.path5.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(2.805733F, 171.4702F, Prodige.Drawing.PointType.LineTo),
            new Prodige.Drawing.PathPoint(0.2457581F, 80.91068F, Prodige.Drawing.PointType.RightControl),
            new Prodige.Drawing.PathPoint(76.53376F, 1.55072F, Prodige.Drawing.PointType.LeftControl),
            new Prodige.Drawing.PathPoint(169.7178F, 0.5267181F)});
            oFill3.BlendFocus = 0F;
            oFill3.BlendFocusScale = 1F;
            oFill3.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            oFill3.EndOpacity = 0F;
            oFill3.FocusPoint = new Prodige.Drawing.Vector(0.8150381F, 0.2773723F);
            oFill3.FocusScaling = new Prodige.Drawing.Scaling(0.44F, 0.44F);
            oFill3.PathType = Prodige.Drawing.Styles.PathType.PolyPath;
            oFill3.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            oFill3.StartOpacity = 0.8039216F;
            oFill3.WrapMode = System.Drawing.Drawing2D.WrapMode.Clamp;
            oStroke2.Width = 2F;
            ((OpenShape)path5).Stroke = oStroke2;
            this.path5.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.BoundingBox, 0.9999998F, 0.1260567F);

            ((OpenShape)path6).DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
            path6.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(332.0003F, 167.883F, Prodige.Drawing.PointType.LineTo),
            new Prodige.Drawing.PathPoint(332.7867F, 256.7498F, Prodige.Drawing.PointType.RightControl),
            new Prodige.Drawing.PathPoint(265.6778F, 325.3729F, Prodige.Drawing.PointType.LeftControl),
            new Prodige.Drawing.PathPoint(184.1392F, 330.9925F)});
            oFillC.BlendFocus = 1F;
            oFillC.EndOpacity = 0F;
            oFillC.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(185)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            oFillC.StartOpacity = 0.7254902F;
            oStroke3.Width = 2F;
            ((OpenShape)path6).Stroke = oStroke3;
            this.path6.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.BoundingBox, 0.5F, 0.5F);


            this.classicCircularScale1.EndThresholdIncreament = 0F;
            this.classicCircularScale1.HeavyLoadInterval = 0F;
            this.classicCircularScale1.HeavyLoadValue = 0F;
            this.classicCircularScale1.Interval = 10F;
            this.classicCircularScale1.IsTextInside = false;
            this.classicCircularScale1.Location = new Prodige.Drawing.Vector(41.21991F, 43.92682F);
            this.classicCircularScale1.Max = 100F;
            this.classicCircularScale1.Min = 0F;
            this.classicCircularScale1.Multiplier = 1F;
            this.classicCircularScale1.RangeShapes = new Shape[0];
            this.classicCircularScale1.Rotation = 0.7260438F;
            this.classicCircularScale1.ShowThreshold = false;
            this.classicCircularScale1.Size = new Prodige.Drawing.FSize(260F, 260F);
            this.classicCircularScale1.StartAngle = 100F;
            this.classicCircularScale1.StartThresholdIncreament = 1F;
            this.classicCircularScale1.SweepAngle = 340F;
            this.classicCircularScale1.Tag = "Scale";
            this.classicCircularScale1.Theme = LanveRel.Visualization.Widgets.ThemeType.Prism;
            this.classicCircularScale1.TransparentMode = false;
            this.classicCircularScale1.ValuesColor = System.Drawing.Color.Black;
            this.classicCircularScale1.ValuesFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);


            this.OuterRim.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(344F, 172F, Prodige.Drawing.PointType.LineTo),
            new Prodige.Drawing.PathPoint(344F, 266.993F, Prodige.Drawing.PointType.RightControl),
            new Prodige.Drawing.PathPoint(266.9929F, 344F, Prodige.Drawing.PointType.LeftControl),
            new Prodige.Drawing.PathPoint(172F, 344F),
            new Prodige.Drawing.PathPoint(77.00699F, 344F, Prodige.Drawing.PointType.RightControl),
            new Prodige.Drawing.PathPoint(0F, 266.993F, Prodige.Drawing.PointType.LeftControl),
            new Prodige.Drawing.PathPoint(0F, 172F),
            new Prodige.Drawing.PathPoint(0F, 77.007F, Prodige.Drawing.PointType.RightControl),
            new Prodige.Drawing.PathPoint(77.00699F, 0F, Prodige.Drawing.PointType.LeftControl),
            new Prodige.Drawing.PathPoint(172F, 0F),
            new Prodige.Drawing.PathPoint(266.9929F, 0F, Prodige.Drawing.PointType.RightControl),
            new Prodige.Drawing.PathPoint(344F, 77.007F, Prodige.Drawing.PointType.LeftControl),
            new Prodige.Drawing.PathPoint(344F, 172F, Prodige.Drawing.PointType.CloseSubpath, true),
            new Prodige.Drawing.PathPoint(330F, 172.5F, Prodige.Drawing.PointType.LineTo),
            new Prodige.Drawing.PathPoint(330F, 259.4848F, Prodige.Drawing.PointType.RightControl),
            new Prodige.Drawing.PathPoint(259.4848F, 330F, Prodige.Drawing.PointType.LeftControl),
            new Prodige.Drawing.PathPoint(172.5F, 330F),
            new Prodige.Drawing.PathPoint(85.51511F, 330F, Prodige.Drawing.PointType.RightControl),
            new Prodige.Drawing.PathPoint(15F, 259.4848F, Prodige.Drawing.PointType.LeftControl),
            new Prodige.Drawing.PathPoint(15F, 172.5F),
            new Prodige.Drawing.PathPoint(15F, 85.51514F, Prodige.Drawing.PointType.RightControl),
            new Prodige.Drawing.PathPoint(85.51511F, 15F, Prodige.Drawing.PointType.LeftControl),
            new Prodige.Drawing.PathPoint(172.5F, 15F),
            new Prodige.Drawing.PathPoint(259.4848F, 15F, Prodige.Drawing.PointType.RightControl),
            new Prodige.Drawing.PathPoint(330F, 85.51514F, Prodige.Drawing.PointType.LeftControl),
            new Prodige.Drawing.PathPoint(330F, 172.5F, Prodige.Drawing.PointType.CloseSubpath, true)});
            this.OuterRim.Style = "Rim";

            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            BackBoard,
            this.OuterRim,
            path1,
            path2,
            path5,
            path6,
            classicCircularScale1,
            oLargeNeedle,
            classicCenterCircle1
            });

            oStroke4.Alignment = PenAlignment.Inset;
            oStroke4.TransformWidth = false;
            oStroke4.Width = 0f;

            oFill4.Bounds = new Prodige.Drawing.FRectangle(-0.04f, -0.04f, 1.1f, 1.1f);
            oFill4.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            oFill4.EndOpacity = 0.9568627F;
            oFill4.FocusPoint = new Prodige.Drawing.Vector(0.8532423F, 1.306569F);
            oFill4.FocusScaling = new Prodige.Drawing.Scaling(0.17F, 0.17F);
            oFill4.PathType = Prodige.Drawing.Styles.PathType.PolyPath;
            oFill4.Quality = Prodige.Drawing.Styles.PathGradientQuality.AntiAlias;
            oFill4.StartColor = System.Drawing.Color.White;

            oFill5.BlendFocus = 0F;
            oFill5.BlendFocusScale = 1F;
            oFill5.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(39)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
            oFill5.EndOpacity = 0.1529412F;
            oFill5.FocusPoint = new Prodige.Drawing.Vector(0.3174061F, 0.1240876F);
            oFill5.FocusScaling = new Prodige.Drawing.Scaling(0.32F, 0.32F);
            oFill5.PathType = Prodige.Drawing.Styles.PathType.PolyPath;
            oFill5.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(122)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))), ((int)(((byte)(64)))));
            oFill5.StartOpacity = 0.4784314F;
            oFill5.WrapMode = System.Drawing.Drawing2D.WrapMode.Clamp;

            oStroke5.TransformWidth = false;
            oStroke5.Width = 1.5F;

            oFillE.EndColor = System.Drawing.Color.DarkGray;
            oFillE.StartColor = System.Drawing.Color.White;

            Styles.Add(new Style("Face", oStroke4, oFill4));
            Styles.Add(new Style("Rim", oStroke5, oFillE));
            ((System.ComponentModel.ISupportInitialize)(classicCenterCircle1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(oLargeNeedle)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(classicCircularScale1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        #region ICircularGauge Members

        /// <summary>
        /// Gets or sets the sweep angle.
        /// </summary>
        /// <value>The sweep angle.</value>
        public int SweepAngle
        {
            // Stores the value in a field and passes it nowhere else in this class.
            get { return oSweepAngle; }
            set { oSweepAngle = value; }
        }

        /// <summary>
        /// Gets or sets the radius of the circle.
        /// </summary>
        /// <value>The radius of the circle.</value>
        public int CircleRadius
        {
            get { return oCircleRadius; }
            set { oCircleRadius = value; }
        }

        /// <summary>
        /// Gets or sets the text angle.
        /// </summary>
        /// <value>The text angle.</value>
        public int TextAngle
        {
            get { return oTextAngle; }
            set { oTextAngle = value; }
        }

        #endregion

        #region Gauge Members

        /// <summary>
        /// Gets or sets the show back highlite.
        /// </summary>
        /// <value>The show back highlite.</value>
        public override bool ShowBackHighlight
        {
            get { return base.ShowBackHighlight; }
            set
            {
                // path1 is the gloss shape, so turning the highlight off hides it and the center
                // cap's own highlight together.
                base.ShowBackHighlight = value;
                path1.Visible = value;
                classicCenterCircle1.ShowBackHighlight = value;
            }
        }

        public override bool ErrorState
        {
            get
            {
                return oErrorState;
            }
            set
            {
                oErrorState = value;
                // In error state every registered needle is hidden and shown again when the error
                // clears; the loop casts each needle to Picture to reach Visible.
                for (int iCount = 0; iCount < CommonNeedleElements.Count; iCount++)
                    (CommonNeedleElements[iCount] as Picture).Visible = !value;

            }
        }

        /// <summary>
        /// Gets or sets the scale font.
        /// </summary>
        /// <value>The scale font.</value>
        public override System.Drawing.Font ScaleFont
        {
            get
            {
                return base.ScaleFont;
            }
            set
            {
                // ScaleFont and IndicatorFont both write the scale's ValuesFont, so whichever is
                // set last wins. The ScaleFont getter still returns the base value, not the font
                // the scale is using.
                base.ScaleFont = value;
                classicCircularScale1.ValuesFont = value;
                RepaintIndicator();
            }
        }

        /// <summary>
        /// Gets or sets the indicator font.
        /// </summary>
        /// <value>The indicator font.</value>
        public override System.Drawing.Font IndicatorFont
        {
            get
            {
                return classicCircularScale1.ValuesFont;
            }
            set
            {
                // The getter reads the font back from the scale, so this property always reflects
                // what the scale draws with, including changes made through ScaleFont.
                classicCircularScale1.ValuesFont = value;
                RepaintIndicator();
            }
        }

        /// <summary>
        /// Gets or sets the color of the indicator font.
        /// </summary>
        /// <value>The color of the indicator font.</value>
        public override System.Drawing.Color IndicatorFontColor
        {
            get
            {
                return classicCircularScale1.ValuesColor;
            }
            set
            {
                classicCircularScale1.ValuesColor = value;
                RepaintIndicator();
            }
        }

        /// <summary>
        /// Called when [mouse up].
        /// </summary>
        /// <param name="x">The x.</param>
        /// <param name="y">The y.</param>
        /// <returns></returns>
        public override bool OnMouseUp(int x, int y)
        {
            // Old handles and selection flags are cleared before hit testing, so a click on empty
            // space leaves nothing selected and returns false.
            ClearSelections();
            ElementCollection oElements = new ElementCollection();

            if (HitTest(new Vector(x, y), oElements))
            {
                // The first hit element that matches a case decides the selection, and each case
                // returns at once. A background hit also flags BorderColor, and a scale hit also
                // flags ScaleForeColor. Only the scale gets its own Selected flag, which
                // ClearSelections resets.
                for (int iCount = 0; iCount < oElements.Count; iCount++)
                {
                    if (oElements[iCount] is ClassicCenterCircle)
                    {
                        SelectedElements = SelectedElements.CenterCircle;
                        return true;
                    }

                    if (oElements[iCount] == oLargeNeedle)
                    {
                        SelectedElements = SelectedElements.Needle;
                        return true;
                    }

                    if (oElements[iCount] == BackBoard)
                    {
                        SelectedElements = SelectedElements.Background | SelectedElements.BorderColor;
                        return true;
                    }
                    if (oElements[iCount] is ClassicCircularScale)
                    {
                        classicCircularScale1.Selected = true;
                        SelectedElements = SelectedElements.Scale | SelectedElements.ScaleForeColor;
                        return true;
                    }
                }
            }

            return false;
        }

        #region Properties from old MultiplierInterface

        /// <summary>
        /// Gets or sets the color of the multiplier font.
        /// </summary>
        /// <value>The color of the multiplier font.</value>
        public override System.Drawing.Color MultiplierFontColor
        {
            get
            {
                return classicCircularScale1.multiplierText.TextAppearance.Color;
            }
            set
            {
                classicCircularScale1.multiplierText.TextAppearance.Color = value;
                RepaintIndicator();
            }
        }

        /// <summary>
        /// Gets or sets the multiplier font.
        /// </summary>
        /// <value>The multiplier font.</value>
        public override System.Drawing.Font MultiplierFont
        {
            get
            {
                // Each get builds a new Font from the multiplier text's face name, size and style.
                // Font is IDisposable, so the caller owns the returned instance.
                return new Font(classicCircularScale1.multiplierText.TextAppearance.FaceName,
                    classicCircularScale1.multiplierText.TextAppearance.Size,
                    classicCircularScale1.multiplierText.TextAppearance.FontStyle);
            }
            set
            {
                // Only the family name, style and size are copied; the Font object itself is not
                // kept.
                classicCircularScale1.multiplierText.TextAppearance.FaceName = value.FontFamily.Name;
                classicCircularScale1.multiplierText.TextAppearance.FontStyle = value.Style;
                classicCircularScale1.multiplierText.TextAppearance.Size = value.Size;
                RepaintIndicator();
            }
        }


        #endregion

        /// <summary>
        /// Gets or sets the color of the center.
        /// </summary>
        /// <value>The color of the center.</value>
        public override Color CenterColor
        {
            get { return oCenterColor; }
            set
            {
                // The value is kept in the base field and also pushed to the center cap, which
                // draws it.
                oCenterColor = value;
                classicCenterCircle1.CircleColor = value;
                RepaintIndicator();
            }
        }

        /// <summary>
        /// Gets or sets the color of the scale back.
        /// </summary>
        /// <value>The color of the scale back.</value>
        public override Color ScaleBackColor
        {
            get { return oScaleBackColor; }
            set
            {
                oScaleBackColor = value;
                classicCircularScale1.ScaleShape.Stroke.Color = value;
                // Opacity is derived from alpha: Transparent (A = 0) gives 0, A = 128 gives 128 /
                // 255 ≈ 0.502, and an opaque color gives 1.
                classicCircularScale1.ScaleShape.Stroke.Opacity = value.A / 255f;

                classicCircularScale1.UpdateScaleShape(false);
            }
        }

        /// <summary>
        /// Gets or sets the color of the scale fore.
        /// </summary>
        /// <value>The color of the scale fore.</value>
        public override Color ScaleForeColor
        {
            get { return oScaleForeColor; }
            set
            {
                oScaleForeColor = value;
                classicCircularScale1.GapColor = value;
                RepaintIndicator();
            }
        }

        /// <summary>
        /// Gets or sets the color of the needle.
        /// </summary>
        /// <value>The color of the needle.</value>
        public override Color NiddleColor
        {
            // The getter reads the needle's BackColor rather than the oNiddleColor field, so it
            // reports what the needle actually shows.
            get { return redNeedle.BackColor; }
            set
            {
                oNiddleColor = value;
                redNeedle.BackColor = value;
                RepaintIndicator();
            }
        }

        /// <summary>
        /// Gets or sets the color of the back.
        /// </summary>
        /// <value>The color of the back.</value>
        public override Color BackColor
        {
            get
            {
                return ((GradientFill)((PathGradientFill)Styles["Face"].Fill)).EndColor;
            }
            // The color goes to the "Face" gradient's end stop, which is also what the constructor
            // reads as the default. Its alpha becomes that stop's opacity, so A = 255 gives 1.
            set
            {
                ((GradientFill)((PathGradientFill)Styles["Face"].Fill)).EndColor = value;

                ((GradientFill)((PathGradientFill)Styles["Face"].Fill)).EndOpacity = value.A / 255f;

                // The scale stroke opacity is re-applied from the current ScaleBackColor alpha on
                // every face change.
                classicCircularScale1.ScaleShape.Stroke.Opacity = ScaleBackColor.A / 255f;

                RepaintIndicator();
            }
        }

        /// <summary>
        /// Gets or sets the color of the border.
        /// </summary>
        /// <value>The color of the border.</value>
        public override Color BorderColor
        {
            get
            {
                return ((GradientFill)((LinearGradientFill)Styles["Rim"].Fill)).StartColor;
            }
            set
            {
                // While OnSerialization is true the base setter is skipped, but the rim gradient
                // below is still updated, so a loaded value keeps driving the drawing.
                if (!OnSerialization)
                    base.BorderColor = value;

                ((GradientFill)((LinearGradientFill)Styles["Rim"].Fill)).StartColor = value;
                ((GradientFill)((LinearGradientFill)Styles["Rim"].Fill)).StartOpacity = value.A / 255f;

                ((GradientFill)((LinearGradientFill)Styles["Rim"].Fill)).EndColor = CommonFunctions.GetDarkerColor(value, 20);
                ((GradientFill)((LinearGradientFill)Styles["Rim"].Fill)).EndOpacity = value.A / 255f;

                // The rim runs from the given color to a version darkened by 20 via
                // CommonFunctions.GetDarkerColor, and both stops share the alpha-derived opacity.
                // The getter returns only the start color.
                RepaintIndicator();
            }
        }
        #endregion

        /// <summary>
        /// Gets the classic center circle.
        /// </summary>
        /// <value>The classic center circle.</value>
        internal ClassicCenterCircle ClassicCenterCircle { get { return classicCenterCircle1; } }

        /// <summary>
        /// Gets the red needle.
        /// </summary>
        /// <value>The red needle.</value>
        internal LargeNeedle redNeedle { get { return oLargeNeedle; } }
    }
}
