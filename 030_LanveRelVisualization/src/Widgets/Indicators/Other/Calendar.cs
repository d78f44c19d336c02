/*
 * Calendar is a Picture that also serves as an IIndicator, and its whole look is a fixed drawing
 * that InitializeComponent builds. The drawing has a rounded header with a month-year caption,
 * seven weekday labels and coloured arrow groups. It also has a dial made of a circular scale,
 * needle and centre circle, with gloss paths drawn over it. Most IIndicator members are constant:
 * their setters discard the value and their getters return fixed defaults. A few fields hold
 * state, such as the colours, font, selection, flags, theme type and the name shared by Caption
 * and Name.
 */
namespace LanveRel.Visualization.Widgets.Indicators.Other
{
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Drawing.Drawing2D;

    using LanveRel.Visualization;
    using LanveRel.Visualization.Canvas;
    using LanveRel.Visualization.Canvas.Themes;
    using LanveRel.Visualization.Widgets;
    using LanveRel.Visualization.Widgets.Elements;
    using LanveRel.Visualization.Widgets.IndicatorInterfaces;
    using Prism.Runtime.AES.IntelliTheme;
    using Prism.Runtime.Base;

    using Prodige.Drawing;
    using Prodige.Drawing.Styles;

    using Font = System.Drawing.Font;
    using Point = System.Drawing.Point;
    using Rectangle = Prodige.Drawing.Rectangle;

    public class Calendar : Picture, IIndicator
    {
        bool oShouldUpdate = true;
        ThemeType oThemeType;
        bool oShowBackHighlight = true;

        /// <summary>
        /// Backs both Caption and Name, so setting Caption to "A" makes Name return "A" as well.
        /// </summary>
        string oName;
        public TextAlignment AlignText
        {
            // The assigned alignment is dropped; reads always give TextAlignment.Center.
            set { }
            get { return TextAlignment.Center; }
        }

        public bool ShowBackHighlight
        {
            set { oShowBackHighlight = value; }
            get { return oShowBackHighlight; }
        }

        public bool ErrorState
        {
            set { }
            get { return false; }
        }

        /// <summary>
        /// Write-only, and the assigned array is not stored.
        /// </summary>
        public string[] TextValues
        {
            set { }
        }

        virtual public Color IndicatorFontColor
        {
            set { }
            get { return Color.Empty; }
        }

        /// <summary>
        /// Held exactly as assigned; ClearSelections does not reset it.
        /// </summary>
        private SelectedElements oSelectedElements;
        public SelectedElements SelectedElements
        {
            get { return oSelectedElements; }
            set { oSelectedElements = value; }
        }

        private bool oOnSerialization = false;
        public bool OnSerialization
        {
            set { oOnSerialization = value; }
            get { return oOnSerialization; }
        }

        virtual public Font IndicatorFont
        {
            set { }
            get { return null; }
        }

        virtual public void SetThemeSelectionColor(ItemSelectionDefinition itemSelectionDefinition)
        {
        }

        /// <summary>
        /// Neither theme hook changes anything, so colours stay as InitializeComponent set them.
        /// </summary>
        public void SetTheme(CustomThemeDefinition customDef)
        {
        }

        public void ClearSelections()
        {
        }

        private Color oBorderColor;
        public Color BorderColor
        {
            get { return oBorderColor; }
            set { oBorderColor = value; }
        }

        private Color oBackColor;
        public Color BackColor
        {
            get { return oBackColor; }
            set { oBackColor = value; }
        }

        private Color oFontColor;
        public Color TextColor
        {
            get { return oFontColor; }
            set { oFontColor = value; }
        }

        private Font oValuesFont;
        public Font ValuesFont
        {
            get { return oValuesFont; }
            set { oValuesFont = value; }
        }

        /// <summary>
        /// Called by the Caption and Name setters after they store oName. It draws nothing itself;
        /// repainting goes through RepaintIndicator.
        /// </summary>
        public void UpdateView()
        {
            if (!oShouldUpdate)
            {
            }
        }

        bool oAnimate = false;

        /// <summary>
        /// Only stored; nothing in this class animates from it.
        /// </summary>
        public bool Animation
        {
            get { return oAnimate; }
            set
            {
                oAnimate = value;
            }
        }

        public string Caption
        {
            get { return oName; }
            set
            {
                oName = value;
                UpdateView();
            }
        }

        public string Name
        {
            get { return oName; }
            set
            {
                oName = value;
                UpdateView();
            }
        }

        public IIndicatorElement[] IndicatorElements
        {
            get { return null; }
        }

        public double[] Values
        {
            get { return null; }
            set { }
        }



        /// <summary>
        /// Records the theme in oThemeType but leaves the child elements' Theme at the
        /// ThemeType.Prism set in InitializeComponent.
        /// </summary>
        public void SetThemeType(ThemeType theme)
        {
            oThemeType = theme;
        }

        #region >>>>>> Component Designer Generated Code <<<<<<<

        /// <summary>
        /// Child elements of the drawing; each is placed in Elements directly or through one of the
        /// Group fields.
        /// </summary>
        private Rectangle rectangle1;
        private Rectangle rectangle2;
        private PointText MonthYearName;
        private Rectangle rectangle3;
        private Group group1;
        private PointText MonthYearNameShadow;
        private Polyline polyline1;
        private Polyline polyline2;
        private Group group2;
        private PointText pointText1;
        private PointText pointText2;
        private PointText pointText3;
        private PointText pointText4;
        private PointText pointText5;
        private PointText pointText6;
        private PointText pointText7;
        private Rectangle rectangle4;
        private Polyline polyline3;
        private Group group3;
        private Rectangle rectangle5;
        private Polyline polyline4;
        private Group group4;
        private Group group5;
        private Rectangle rectangle6;
        private Polyline polyline5;
        private Group group6;
        private Rectangle rectangle7;
        private Polyline polyline6;
        private Group group7;
        private Rectangle rectangle8;
        private Polyline polyline7;
        private Group group8;
        private Rectangle rectangle9;
        private Polyline polyline8;
        private Ellipse ellipse1;
        private Path path1;
        private Path path2;
        private Path path3;
        private ClassicCircularScale classicCircularScale1;
        private LargeNeedle largeNeedle1;
        private ClassicCenterCircle classicCenterCircle1;
        private Path path4;
        private Path path5;
        private Path path6;
        private Path path7;
        private Ellipse ellipse2;
        private Pie pie1;
        private Group group9;
        private Path path8;

        /// <summary>
        /// Allocates every child element, then configures them between BeginInit and EndInit on the
        /// scale, needle, centre circle and the picture itself. It fills the groups and adds them
        /// to Elements, and registers the "calender" image from resources that rectangle1's
        /// ImageFill refers to. It also adds the "Face" and "Rim" styles that ellipse1, path3 and
        /// path7 name through Style.
        /// </summary>
        private void InitializeComponent()
        {
            ComponentResourceManager resources = new ComponentResourceManager(typeof(Calendar));
            this.rectangle1 = new Rectangle();
            this.rectangle2 = new Rectangle();
            this.MonthYearName = new PointText();
            this.rectangle3 = new Rectangle();
            this.group1 = new Group();
            this.MonthYearNameShadow = new PointText();
            this.polyline1 = new Polyline();
            this.polyline2 = new Polyline();
            this.group2 = new Group();
            this.pointText1 = new PointText();
            this.pointText2 = new PointText();
            this.pointText3 = new PointText();
            this.pointText4 = new PointText();
            this.pointText5 = new PointText();
            this.pointText6 = new PointText();
            this.pointText7 = new PointText();
            this.rectangle4 = new Rectangle();
            this.polyline3 = new Polyline();
            this.group3 = new Group();
            this.rectangle5 = new Rectangle();
            this.polyline4 = new Polyline();
            this.group4 = new Group();
            this.group5 = new Group();
            this.rectangle6 = new Rectangle();
            this.polyline5 = new Polyline();
            this.group6 = new Group();
            this.rectangle7 = new Rectangle();
            this.polyline6 = new Polyline();
            this.group7 = new Group();
            this.rectangle8 = new Rectangle();
            this.polyline7 = new Polyline();
            this.group8 = new Group();
            this.rectangle9 = new Rectangle();
            this.polyline8 = new Polyline();
            this.ellipse1 = new Ellipse();
            this.path1 = new Path();
            this.path2 = new Path();
            this.path3 = new Path();
            this.path4 = new Path();
            this.path5 = new Path();
            this.path6 = new Path();
            this.path7 = new Path();
            this.classicCircularScale1 = new ClassicCircularScale();
            this.largeNeedle1 = new LargeNeedle();
            this.classicCenterCircle1 = new ClassicCenterCircle();
            this.ellipse2 = new Ellipse();
            this.pie1 = new Pie();
            this.group9 = new Group();
            this.path8 = new Path();
            ((ISupportInitialize)(this.classicCircularScale1)).BeginInit();
            ((ISupportInitialize)(this.largeNeedle1)).BeginInit();
            ((ISupportInitialize)(this.classicCenterCircle1)).BeginInit();
            ((ISupportInitialize)(this)).BeginInit();
            // 
            // rectangle1
            // 
            this.rectangle1.CornerRadii = new Radii(10F, 10F);
            this.rectangle1.DrawAction = ShapeDrawAction.Fill;
            this.rectangle1.Fill = new ImageFill("calender");
            this.rectangle1.Location = new Vector(27.20001F, 214.2F);
            this.rectangle1.Size = new FSize(716.8F, 390.8F);
            // 
            // rectangle2
            // 
            this.rectangle2.CornerRadii = new Radii(13F, 13F);
            LinearGradientFill fill = new LinearGradientFill();
            fill.Angle = 271F;
            fill.EndColor = Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            fill.StartColor = Color.DimGray;
            this.rectangle2.Fill = fill;
            this.rectangle2.Location = new Vector(0F, 0F);
            this.rectangle2.Size = new FSize(232F, 189F);
            // 
            // MonthYearName
            // 
            this.MonthYearName.Location = new Vector(110.656F, 17.048F);
            this.MonthYearName.RenderAppearance = new RenderAppearance(SmoothingMode.AntiAlias);
            this.MonthYearName.Text = "December 2005";
            TextAppearance textAppearance1 = new TextAppearance(Color.White);
            textAppearance1.FaceName = "Microsoft Sans Serif";
            textAppearance1.FillVisible = true;
            textAppearance1.Size = 11F;
            textAppearance1.Stroke = new Stroke(Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))));
            textAppearance1.Stroke.Width = 1;
            textAppearance1.StrokeVisible = true;
            this.MonthYearName.TextAppearance = textAppearance1;
            // 
            // rectangle3
            // 
            this.rectangle3.CornerRadii = new Radii(10F, 10F);
            this.rectangle3.DrawAction = ShapeDrawAction.Fill;
            this.rectangle3.Location = new Vector(0F, 0F);
            this.rectangle3.Size = new FSize(232F, 33F);
            // 
            // group1
            // 
            this.group1.Elements.AddRange(new Element[] {
            this.rectangle2,
            this.rectangle3});
            // 
            // MonthYearNameShadow
            // 
            this.MonthYearNameShadow.Location = new Vector(111.656F, 18.048F);
            this.MonthYearNameShadow.Shearing = 0.01935504F;
            this.MonthYearNameShadow.Text = "December 2005";
            TextAppearance textAppearance2 = new TextAppearance(Color.Black);
            textAppearance2.FaceName = "Microsoft Sans Serif";
            textAppearance2.FillVisible = true;
            textAppearance2.Size = 11F;
            textAppearance2.Stroke = new Stroke(Color.FromArgb(((int)(((byte)(91)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))));
            textAppearance2.Stroke.Width = 1;
            textAppearance2.StrokeVisible = true;
            this.MonthYearNameShadow.TextAppearance = textAppearance2;
            // 
            // polyline1
            // 
            this.polyline1.Closed = true;
            this.polyline1.DrawAction = ShapeDrawAction.Fill;
            this.polyline1.Fill = new SolidFill(Color.White);
            this.polyline1.Points.AddRange(new Vector[] {
            new Vector(20.09379F, 7.056618F),
            new Vector(20.09379F, 28.86699F),
            new Vector(8.461605F, 17.96181F)});
            // 
            // polyline2
            // 
            this.polyline2.Closed = true;
            this.polyline2.DrawAction = ShapeDrawAction.Fill;
            this.polyline2.Fill = new SolidFill(Color.White);
            this.polyline2.Points.AddRange(new Vector[] {
            new Vector(224.9418F, 7.056618F),
            new Vector(224.9418F, 28.86699F),
            new Vector(213.3096F, 17.96181F)});
            this.polyline2.Rotation = 180F;
            // 
            // group2
            // 
            this.group2.Elements.AddRange(new Element[] {
            this.MonthYearNameShadow,
            this.MonthYearName});
            // 
            // pointText1
            // 
            this.pointText1.Location = new Vector(18.69177F, 43.78926F);
            this.pointText1.Text = "Sun";
            TextAppearance textAppearance3 = new TextAppearance(Color.White);
            textAppearance3.FaceName = "Microsoft Sans Serif";
            textAppearance3.Size = 7F;
            textAppearance3.Stroke = new Stroke(Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128))))));
            textAppearance3.Stroke.Width = 0F;
            textAppearance3.StrokeVisible = true;
            this.pointText1.TextAppearance = textAppearance3;
            // 
            // pointText2
            // 
            this.pointText2.Location = new Vector(51.25081F, 43.78926F);
            this.pointText2.Text = "Mon";
            TextAppearance textAppearance4 = new TextAppearance(Color.White);
            textAppearance4.FaceName = "Microsoft Sans Serif";
            textAppearance4.Size = 7F;
            textAppearance4.Stroke = new Stroke(Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128))))));
            textAppearance4.Stroke.Width = 0F;
            textAppearance4.StrokeVisible = true;
            this.pointText2.TextAppearance = textAppearance4;
            // 
            // pointText3
            // 
            this.pointText3.Location = new Vector(83.08665F, 43.78926F);
            this.pointText3.Text = "Tue";
            TextAppearance textAppearance5 = new TextAppearance(Color.White);
            textAppearance5.FaceName = "Microsoft Sans Serif";
            textAppearance5.Size = 7F;
            textAppearance5.Stroke = new Stroke(Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128))))));
            textAppearance5.Stroke.Width = 0F;
            textAppearance5.StrokeVisible = true;
            this.pointText3.TextAppearance = textAppearance5;
            // 
            // pointText4
            // 
            this.pointText4.Location = new Vector(120.6457F, 43.78926F);
            this.pointText4.Text = "Wed";
            TextAppearance textAppearance6 = new TextAppearance(Color.White);
            textAppearance6.FaceName = "Microsoft Sans Serif";
            textAppearance6.Size = 7F;
            textAppearance6.Stroke = new Stroke(Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128))))));
            textAppearance6.Stroke.Width = 0F;
            textAppearance6.StrokeVisible = true;
            this.pointText4.TextAppearance = textAppearance6;
            // 
            // pointText5
            // 
            this.pointText5.Location = new Vector(157.8431F, 43.78926F);
            this.pointText5.Text = "Thu";
            TextAppearance textAppearance7 = new TextAppearance(Color.White);
            textAppearance7.FaceName = "Microsoft Sans Serif";
            textAppearance7.Size = 7F;
            textAppearance7.Stroke = new Stroke(Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128))))));
            textAppearance7.Stroke.Width = 0F;
            textAppearance7.StrokeVisible = true;
            this.pointText5.TextAppearance = textAppearance7;
            // 
            // pointText6
            // 
            this.pointText6.Location = new Vector(187.6281F, 43.78926F);
            this.pointText6.Text = "Fri";
            TextAppearance textAppearance8 = new TextAppearance(Color.White);
            textAppearance8.FaceName = "Microsoft Sans Serif";
            textAppearance8.Size = 7F;
            textAppearance8.Stroke = new Stroke(Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128))))));
            textAppearance8.Stroke.Width = 0F;
            textAppearance8.StrokeVisible = true;
            this.pointText6.TextAppearance = textAppearance8;
            // 
            // pointText7
            // 
            this.pointText7.Location = new Vector(210.3961F, 43.78926F);
            this.pointText7.Text = "Sat";
            TextAppearance textAppearance9 = new TextAppearance(Color.White);
            textAppearance9.FaceName = "Microsoft Sans Serif";
            textAppearance9.Size = 7F;
            textAppearance9.Stroke = new Stroke(Color.FromArgb(((int)(((byte)(205)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128))))));
            textAppearance9.Stroke.Width = 0F;
            textAppearance9.StrokeVisible = true;
            this.pointText7.TextAppearance = textAppearance9;
            // 
            // rectangle4
            // 
            this.rectangle4.DrawAction = ShapeDrawAction.Fill;
            this.rectangle4.Fill = new SolidFill(Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0))))));
            this.rectangle4.Location = new Vector(342F, 510.208F);
            this.rectangle4.Rotation = 328.4069F;
            this.rectangle4.Size = new FSize(17F, 6F);
            // 
            // polyline3
            // 
            this.polyline3.Closed = true;
            this.polyline3.DrawAction = ShapeDrawAction.Fill;
            this.polyline3.Fill = new SolidFill(Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0))))));
            this.polyline3.Points.AddRange(new Vector[] {
            new Vector(353.784F, 504.496F),
            new Vector(359.928F, 516.272F),
            new Vector(363.512F, 505.008F)});
            // 
            // group3
            // 
            this.group3.Elements.AddRange(new Element[] {
            this.rectangle4,
            this.polyline3});
            // 
            // rectangle5
            // 
            this.rectangle5.DrawAction = ShapeDrawAction.Fill;
            this.rectangle5.Fill = new SolidFill(Color.Red);
            this.rectangle5.Location = new Vector(372.1473F, 538.0092F);
            this.rectangle5.Rotation = 33.81002F;
            this.rectangle5.Size = new FSize(17F, 6F);
            // 
            // polyline4
            // 
            this.polyline4.Closed = true;
            this.polyline4.DrawAction = ShapeDrawAction.Fill;
            this.polyline4.Fill = new SolidFill(Color.Red);
            this.polyline4.Points.AddRange(new Vector[] {
            new Vector(381.7425F, 541.3544F),
            new Vector(387.8865F, 553.1304F),
            new Vector(391.4705F, 541.8664F)});
            this.polyline4.Rotation = 65.40316F;
            // 
            // group4
            // 
            this.group4.Elements.AddRange(new Element[] {
            this.rectangle5,
            this.polyline4});
            // 
            // group5
            // 
            this.group5.Elements.AddRange(new Element[] {
            this.rectangle6,
            this.polyline5});
            // 
            // rectangle6
            // 
            this.rectangle6.DrawAction = ShapeDrawAction.Fill;
            this.rectangle6.Fill = new SolidFill(Color.Red);
            this.rectangle6.Location = new Vector(399.2833F, 535.9612F);
            this.rectangle6.Rotation = 33.81002F;
            this.rectangle6.Size = new FSize(17F, 6F);
            // 
            // polyline5
            // 
            this.polyline5.Closed = true;
            this.polyline5.DrawAction = ShapeDrawAction.Fill;
            this.polyline5.Fill = new SolidFill(Color.Red);
            this.polyline5.Points.AddRange(new Vector[] {
            new Vector(408.8785F, 539.3065F),
            new Vector(415.0226F, 551.0825F),
            new Vector(418.6065F, 539.8184F)});
            this.polyline5.Rotation = 65.40316F;
            // 
            // group6
            // 
            this.group6.Elements.AddRange(new Element[] {
            this.rectangle7,
            this.polyline6});
            // 
            // rectangle7
            // 
            this.rectangle7.DrawAction = ShapeDrawAction.Fill;
            this.rectangle7.Fill = new SolidFill(Color.Red);
            this.rectangle7.Location = new Vector(428.4673F, 534.4251F);
            this.rectangle7.Rotation = 33.81002F;
            this.rectangle7.Size = new FSize(17F, 6F);
            // 
            // polyline6
            // 
            this.polyline6.Closed = true;
            this.polyline6.DrawAction = ShapeDrawAction.Fill;
            this.polyline6.Fill = new SolidFill(Color.Red);
            this.polyline6.Points.AddRange(new Vector[] {
            new Vector(438.0626F, 537.7703F),
            new Vector(444.2066F, 549.5463F),
            new Vector(447.7906F, 538.2823F)});
            this.polyline6.Rotation = 65.40316F;
            // 
            // group7
            // 
            this.group7.Elements.AddRange(new Element[] {
            this.rectangle8,
            this.polyline7});
            // 
            // rectangle8
            // 
            this.rectangle8.DrawAction = ShapeDrawAction.Fill;
            this.rectangle8.Fill = new SolidFill(Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0))))));
            this.rectangle8.Location = new Vector(342.512F, 538.368F);
            this.rectangle8.Rotation = 328.4069F;
            this.rectangle8.Size = new FSize(17F, 6F);
            // 
            // polyline7
            // 
            this.polyline7.Closed = true;
            this.polyline7.DrawAction = ShapeDrawAction.Fill;
            this.polyline7.Fill = new SolidFill(Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0))))));
            this.polyline7.Points.AddRange(new Vector[] {
            new Vector(354.296F, 532.6561F),
            new Vector(360.44F, 544.4321F),
            new Vector(364.024F, 533.168F)});
            // 
            // group8
            // 
            this.group8.Elements.AddRange(new Element[] {
            this.rectangle9,
            this.polyline8});
            this.group8.Rotation = 15.72356F;
            // 
            // rectangle9
            // 
            this.rectangle9.DrawAction = ShapeDrawAction.Fill;
            this.rectangle9.Fill = new SolidFill(Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0))))));
            this.rectangle9.Location = new Vector(313.328F, 539.904F);
            this.rectangle9.Rotation = 328.4069F;
            this.rectangle9.Size = new FSize(17F, 6F);
            // 
            // polyline8
            // 
            this.polyline8.Closed = true;
            this.polyline8.DrawAction = ShapeDrawAction.Fill;
            this.polyline8.Fill = new SolidFill(Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0))))));
            this.polyline8.Points.AddRange(new Vector[] {
            new Vector(325.112F, 534.192F),
            new Vector(331.256F, 545.968F),
            new Vector(334.84F, 534.704F)});
            // 
            // ellipse1
            // 
            this.ellipse1.DrawAction = ShapeDrawAction.Fill;
            this.ellipse1.Location = new Vector(768.1658F, 38.46368F);
            this.ellipse1.Size = new FSize(307.2F, 306.7691F);
            this.ellipse1.Style = "Face";
            // 
            // path1
            // 
            this.path1.DrawAction = ShapeDrawAction.Fill;
            PathGradientFill fill1 = new PathGradientFill(GradientType.Radial);
            fill1.BlendFocus = 1F;
            fill1.EndColor = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            fill1.FocusPoint = new Vector(0.3F, 0.5F);
            fill1.FocusScaling = new Scaling(0.05F, 0.3F);
            fill1.Quality = PathGradientQuality.High;
            fill1.StartOpacity = 0F;
            this.path1.Fill = fill1;
            this.path1.PathPoints.AddRange(new PathPoint[] {
            new PathPoint(806.0058F, 66.84467F, PointType.HullStart),
            new PathPoint(806.0058F, 76.84485F, PointType.HullStartText),
            new PathPoint(809.5636F, 96.84467F, PointType.HullEndText),
            new PathPoint(806.0058F, 96.84467F),
            new PathPoint(802.448F, 96.84467F, PointType.HullStartText),
            new PathPoint(799.5636F, 83.41351F, PointType.HullEndText),
            new PathPoint(799.5636F, 66.84467F),
            new PathPoint(799.5636F, 50.27625F, PointType.HullStartText),
            new PathPoint(802.448F, 36.84472F, PointType.HullEndText),
            new PathPoint(806.0058F, 36.84472F),
            new PathPoint(809.5636F, 36.84472F, PointType.HullStartText),
            new PathPoint(806.0058F, 50.27625F, PointType.HullEndText),
            new PathPoint(806.0058F, 66.84467F, PointType.HullEnd, true)});
            this.path1.Rotation = 46.82212F;
            this.path1.Scaling = new Scaling(1.653295F, 1.653288F);
            this.path1.Shearing = 0.009055779F;
            // 
            // path2
            // 
            this.path2.DrawAction = ShapeDrawAction.Fill;
            PathGradientFill fill2 = new PathGradientFill();
            fill2.EndColor = Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            fill2.EndOpacity = 0.7176471F;
            fill2.FocusPoint = new Vector(0.2612848F, -0.05109489F);
            fill2.PathType = PathType.Rational;
            fill2.StartColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            fill2.StartOpacity = 0F;
            this.path2.Fill = fill2;
            this.path2.PathPoints.AddRange(new PathPoint[] {
            new PathPoint(1076.754F, 197.8256F, PointType.HullStart),
            new PathPoint(1075.024F, 272.4533F, PointType.HullStartText),
            new PathPoint(1083.046F, 163.9912F, PointType.HullEndText),
            new PathPoint(934.1694F, 158.5367F),
            new PathPoint(785.2933F, 153.0822F, PointType.HullStartText),
            new PathPoint(764.5818F, 292.8387F, PointType.HullEndText),
            new PathPoint(767.0016F, 198.8257F),
            new PathPoint(769.4215F, 104.8125F, PointType.HullStartText),
            new PathPoint(838.6318F, 35.30271F, PointType.HullEndText),
            new PathPoint(927.3806F, 37.67574F),
            new PathPoint(1016.13F, 40.0488F, PointType.HullStartText),
            new PathPoint(1078.483F, 123.1975F, PointType.HullEndText),
            new PathPoint(1076.754F, 197.8256F, PointType.HullEnd, true)});
            // 
            // path3
            // 
            this.path3.PathPoints.AddRange(new PathPoint[] {
            new PathPoint(1092.076F, 191.2869F, PointType.HullStart),
            new PathPoint(1092.466F, 278.0435F, PointType.HullStartText),
            new PathPoint(1020.686F, 360.5304F, PointType.HullEndText),
            new PathPoint(922.6858F, 361.5304F),
            new PathPoint(824.6858F, 362.5304F, PointType.HullStartText),
            new PathPoint(752.8058F, 280.4923F, PointType.HullEndText),
            new PathPoint(751.2698F, 193.4523F),
            new PathPoint(749.7338F, 106.4124F, PointType.HullStartText),
            new PathPoint(823.2789F, 22.50272F, PointType.HullEndText),
            new PathPoint(921.5856F, 22.50272F),
            new PathPoint(1019.892F, 22.50272F, PointType.HullStartText),
            new PathPoint(1091.686F, 104.5305F, PointType.HullEndText),
            new PathPoint(1092.076F, 191.2869F, PointType.HullEnd, true),
            new PathPoint(1075.86F, 191.89F, PointType.HullStart),
            new PathPoint(1075.86F, 276.9253F, PointType.HullStartText),
            new PathPoint(1006.925F, 345.8599F, PointType.HullEndText),
            new PathPoint(921.8899F, 345.8599F),
            new PathPoint(836.8547F, 345.8599F, PointType.HullStartText),
            new PathPoint(767.9199F, 276.9253F, PointType.HullEndText),
            new PathPoint(767.9199F, 191.89F),
            new PathPoint(767.9199F, 106.8549F, PointType.HullStartText),
            new PathPoint(836.8547F, 37.92007F, PointType.HullEndText),
            new PathPoint(921.8899F, 37.92007F),
            new PathPoint(1006.925F, 37.92007F, PointType.HullStartText),
            new PathPoint(1075.86F, 106.8549F, PointType.HullEndText),
            new PathPoint(1075.86F, 191.89F, PointType.HullEnd, true)});
            this.path3.Style = "Rim";
            // 
            // path4
            // 
            this.path4.DrawAction = ShapeDrawAction.None;
            this.path4.PathPoints.AddRange(new PathPoint[] {
            new PathPoint(818.569F, 151.0273F, PointType.HullStart),
            new PathPoint(816.9988F, 141.8794F, PointType.HullStartText),
            new PathPoint(820.6574F, 115.869F, PointType.HullEndText),
            new PathPoint(843.48F, 101.4355F),
            new PathPoint(866.3025F, 87.00204F, PointType.HullStartText),
            new PathPoint(883.4365F, 95.57434F, PointType.HullEndText),
            new PathPoint(891.4114F, 96.50875F)});
            this.path4.Rotation = 2.471611F;
            this.path4.Scaling = new Scaling(2.218924F, 2.680604F);
            this.path4.Shearing = 0.01360542F;
            LinearGradientFill fill3 = new LinearGradientFill(new Vector(0.5F, 0.5F), new Vector(0.2091144F, 1.024772F), FillCoordinateType.Relative, GradientType.Radial);
            fill3.BlendFocus = 1F;
            fill3.BlendFocusScale = 1F;
            fill3.EndOpacity = 0F;
            fill3.StartColor = Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            fill3.StartOpacity = 0.6313726F;
            Stroke stroke1 = new Stroke(fill3);
            stroke1.Width = 1F;
            this.path4.Stroke = stroke1;
            // 
            // path5
            // 
            this.path5.DrawAction = ShapeDrawAction.None;
            this.path5.PathPoints.AddRange(new PathPoint[] {
            new PathPoint(752.8058F, 194.4702F, PointType.HullStart),
            new PathPoint(750.2458F, 103.9107F, PointType.HullStartText),
            new PathPoint(826.5338F, 24.55072F, PointType.HullEndText),
            new PathPoint(919.7178F, 23.52672F)});
            PathGradientFill fill4 = new PathGradientFill(GradientType.Radial);
            fill4.BlendFocus = 0F;
            fill4.BlendFocusScale = 1F;
            fill4.EndColor = Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            fill4.EndOpacity = 0F;
            fill4.FocusPoint = new Vector(0.8150381F, 0.2773723F);
            fill4.FocusScaling = new Scaling(0.44F, 0.44F);
            fill4.PathType = PathType.Rational;
            fill4.StartColor = Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            fill4.StartOpacity = 0.7607843F;
            fill4.WrapMode = WrapMode.Clamp;
            Stroke stroke2 = new Stroke(fill4);
            stroke2.Width = 2F;
            this.path5.Stroke = stroke2;
            this.path5.TransformationReference = new TransformationReference(TransformationReferenceType.MinMaxRelative, 0.9999998F, 0.1260567F);
            // 
            // path6
            // 
            this.path6.DrawAction = ShapeDrawAction.None;
            this.path6.PathPoints.AddRange(new PathPoint[] {
            new PathPoint(1078.39F, 199.6547F, PointType.HullStart),
            new PathPoint(1073.136F, 286.7139F, PointType.HullStartText),
            new PathPoint(998.0793F, 350.3973F, PointType.HullEndText),
            new PathPoint(915.1346F, 348.5134F)});
            LinearGradientFill fill5 = new LinearGradientFill(new Vector(0.5F, 0.5F), new Vector(0.0301539F, 0.67101F), FillCoordinateType.Relative, GradientType.Radial);
            fill5.BlendFocus = 1F;
            fill5.EndOpacity = 0F;
            fill5.StartColor = Color.FromArgb(((int)(((byte)(185)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            fill5.StartOpacity = 0.7254902F;
            Stroke stroke3 = new Stroke(fill5);
            stroke3.Width = 2F;
            this.path6.Stroke = stroke3;
            this.path6.TransformationReference = new TransformationReference(TransformationReferenceType.MinMaxRelative, 0.5F, 0.5F);
            // 
            // path7
            // 
            this.path7.DrawAction = ShapeDrawAction.Fill;
            PathGradientFill fill6 = new PathGradientFill(GradientType.Radial);
            fill6.Bounds = new FRectangle(-0.01F, -0.01F, 1.02F, 1.02F);
            fill6.FocusPoint = new Vector(0.4963503F, 0.5109489F);
            fill6.FocusScaling = new Scaling(0.86F, 0.86F);
            fill6.PathType = PathType.HullPath;
            this.path7.Fill = fill6;
            this.path7.PathPoints.AddRange(new PathPoint[] {
            new PathPoint(1062.45F, 191.25F, PointType.HullStart),
            new PathPoint(1062.45F, 279.726F, PointType.HullStartText),
            new PathPoint(990.7256F, 351.45F, PointType.HullEndText),
            new PathPoint(902.2499F, 351.45F),
            new PathPoint(813.774F, 351.45F, PointType.HullStartText),
            new PathPoint(742.0499F, 279.726F, PointType.HullEndText),
            new PathPoint(742.0499F, 191.25F),
            new PathPoint(742.0499F, 102.7741F, PointType.HullStartText),
            new PathPoint(813.774F, 31.05014F, PointType.HullEndText),
            new PathPoint(902.2499F, 31.05014F),
            new PathPoint(990.7256F, 31.05014F, PointType.HullStartText),
            new PathPoint(1062.45F, 102.7741F, PointType.HullEndText),
            new PathPoint(1062.45F, 191.25F, PointType.HullEnd, true),
            new PathPoint(1053.55F, 191.25F, PointType.HullStart),
            new PathPoint(1053.55F, 274.8106F, PointType.HullStartText),
            new PathPoint(985.8107F, 342.5498F, PointType.HullEndText),
            new PathPoint(902.2499F, 342.5498F),
            new PathPoint(818.6894F, 342.5498F, PointType.HullStartText),
            new PathPoint(750.9502F, 274.8106F, PointType.HullEndText),
            new PathPoint(750.9502F, 191.25F),
            new PathPoint(750.9502F, 107.6892F, PointType.HullStartText),
            new PathPoint(818.6894F, 39.94995F, PointType.HullEndText),
            new PathPoint(902.2499F, 39.94995F),
            new PathPoint(985.8107F, 39.94995F, PointType.HullStartText),
            new PathPoint(1053.55F, 107.6892F, PointType.HullEndText),
            new PathPoint(1053.55F, 191.25F, PointType.HullEnd, true)});
            this.path7.Style = "Rim";
            // 
            // classicCircularScale1
            // 
            this.classicCircularScale1.EndThresholdIncreament = 0F;
            this.classicCircularScale1.HeavyLoadInterval = 0F;
            this.classicCircularScale1.HeavyLoadValue = 0F;
            this.classicCircularScale1.Interval = 10F;
            this.classicCircularScale1.IsTextInside = false;
            this.classicCircularScale1.Location = new Vector(790.2197F, 59.92682F);
            this.classicCircularScale1.Max = 100F;
            this.classicCircularScale1.Min = 0F;
            this.classicCircularScale1.Multiplier = 1F;
            this.classicCircularScale1.RangeShapes = new Shape[0];
            this.classicCircularScale1.Rotation = 0.7260438F;
            this.classicCircularScale1.ShowThreshold = false;
            this.classicCircularScale1.Size = new FSize(260F, 260F);
            this.classicCircularScale1.StartAngle = 100F;
            this.classicCircularScale1.StartThresholdIncreament = 1F;
            this.classicCircularScale1.SweepAngle = 340F;
            this.classicCircularScale1.Tag = "Scale";
            this.classicCircularScale1.Theme = ThemeType.Prism;
            this.classicCircularScale1.TransparentMode = false;

            this.classicCircularScale1.ValuesColor = Color.Black;
            this.classicCircularScale1.ValuesFont = new Font("Microsoft Sans Serif", 10F, FontStyle.Bold);
            // 
            // largeNeedle1
            // 
            this.largeNeedle1.Angle = 0F;
            this.largeNeedle1.Location = new Vector(1036.22F, 299.2722F);
            this.largeNeedle1.Rotation = 270F;
            this.largeNeedle1.Size = new FSize(114.1094F, 13F);
            this.largeNeedle1.Theme = ThemeType.Prism;
            this.largeNeedle1.TransformationReference = new TransformationReference(TransformationReferenceType.FixedCenter);
            // 
            // classicCenterCircle1
            // 
            this.classicCenterCircle1.CircleColor = System.Drawing.Color.Gray;
            this.classicCenterCircle1.Location = new Vector(897.9514F, 168.0398F);
            this.classicCenterCircle1.Size = new FSize(48F, 48F);
            this.classicCenterCircle1.Theme = ThemeType.Prism;
            this.classicCenterCircle1.TransformationReference = new TransformationReference(TransformationReferenceType.MinMax, 921.9514F, 192.0398F);
            // 
            // ellipse2
            // 
            this.ellipse2.DrawAction = ShapeDrawAction.Fill;
            PathGradientFill fill7 = new PathGradientFill(GradientType.Radial);
            fill7.EndColor = Color.FromArgb(((int)(((byte)(106)))), ((int)(((byte)(136)))), ((int)(((byte)(164)))));
            fill7.FocusPoint = new Vector(0.3748973F, 0.350365F);
            fill7.FocusScaling = new Scaling(0.63F, 0.63F);
            fill7.StartColor = Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(84)))), ((int)(((byte)(114)))));
            this.ellipse2.Fill = fill7;
            this.ellipse2.Location = new Vector(191F, 128F);
            RenderAppearance renderAppearance1 = new RenderAppearance();
            renderAppearance1.CompositingQuality = CompositingQuality.AssumeLinear;
            renderAppearance1.PixelOffsetMode = PixelOffsetMode.Half;
            renderAppearance1.SmoothingMode = SmoothingMode.AntiAlias;
            this.ellipse2.RenderAppearance = renderAppearance1;
            this.ellipse2.Size = new FSize(30F, 30F);
            // 
            // pie1
            // 
            this.pie1.DrawAction = ShapeDrawAction.Fill;
            PathGradientFill fill8 = new PathGradientFill(GradientType.Radial);
            fill8.BlendFocus = 1F;
            fill8.Bounds = new FRectangle(-0.5F, 0F, 1F, 1F);
            fill8.EndColor = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            fill8.FocusPoint = new Vector(-0.1F, 0.5F);
            fill8.FocusScaling = new Scaling(0.04F, 0.04F);
            fill8.PathType = PathType.HullPath;
            fill8.Quality = PathGradientQuality.High;
            fill8.StartOpacity = 0F;
            this.pie1.Fill = fill8;
            this.pie1.Location = new Vector(162.4471F, 73.75845F);
            this.pie1.Rotation = 44.53307F;
            this.pie1.Scaling = new Scaling(0.1090668F, 0.1173386F);
            this.pie1.Shearing = -0.1423263F;
            this.pie1.Size = new FSize(75F, 120F);
            this.pie1.StartAngle = 90F;
            this.pie1.SweepAngle = 180F;
            // 
            // group9
            // 
            this.group9.Elements.AddRange(new Element[] {
            this.ellipse2,
            this.pie1});
            // 
            // path8
            // 
            this.path8.DrawAction = ShapeDrawAction.Fill;
            PathGradientFill fill9 = new PathGradientFill(GradientType.Radial);
            fill9.BlendFocus = 1F;
            fill9.EndColor = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            fill9.FocusPoint = new Vector(0.3F, 0.5F);
            fill9.FocusScaling = new Scaling(0.05F, 0.3F);
            fill9.Quality = PathGradientQuality.High;
            fill9.StartOpacity = 0F;
            this.path8.Fill = fill9;
            this.path8.PathPoints.AddRange(new PathPoint[] {
            new PathPoint(117.0058F, 136.8447F, PointType.HullStart),
            new PathPoint(117.0058F, 146.8448F, PointType.HullStartText),
            new PathPoint(120.5636F, 166.8447F, PointType.HullEndText),
            new PathPoint(117.0058F, 166.8447F),
            new PathPoint(113.448F, 166.8447F, PointType.HullStartText),
            new PathPoint(110.5636F, 153.4135F, PointType.HullEndText),
            new PathPoint(110.5636F, 136.8447F),
            new PathPoint(110.5636F, 120.2762F, PointType.HullStartText),
            new PathPoint(113.448F, 106.8447F, PointType.HullEndText),
            new PathPoint(117.0058F, 106.8447F),
            new PathPoint(120.5636F, 106.8447F, PointType.HullStartText),
            new PathPoint(117.0058F, 120.2762F, PointType.HullEndText),
            new PathPoint(117.0058F, 136.8447F, PointType.HullEnd, true)});
            this.path8.Rotation = 46.82212F;
            this.path8.Scaling = new Scaling(1.653295F, 1.653288F);
            this.path8.Shearing = 0.009055779F;
            // 
            // Calendar
            // 
            this.Elements.AddRange(new Element[] {
            this.group1,
            this.rectangle1,
            this.polyline1,
            this.polyline2,
            this.group2,
            this.pointText1,
            this.pointText2,
            this.pointText3,
            this.pointText4,
            this.pointText5,
            this.pointText6,
            this.pointText7,
            this.group3,
            this.group4,
            this.group5,
            this.group6,
            this.group7,
            this.group8,
            this.ellipse1,
            this.path1,
            this.path2,
            this.path3,
            this.classicCircularScale1,
            this.largeNeedle1,
            this.classicCenterCircle1,
            this.path4,
            this.path5,
            this.path6,
            this.path7,
            this.group9,
            this.path8});
            this.Fill = new SolidFill(System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224))))));
            this.ImageDataObjects.Add(new ImageData("calender", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects")))));
            Stroke stroke4 = new Stroke(Color.DarkGray);
            stroke4.Alignment = PenAlignment.Inset;
            stroke4.TransformWidth = false;
            stroke4.Width = 0F;
            PathGradientFill fill10 = new PathGradientFill();
            fill10.Bounds = new FRectangle(-0.04F, -0.04F, 1.1F, 1.1F);
            fill10.EndColor = Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            fill10.EndOpacity = 0.9568627F;
            fill10.FocusPoint = new Vector(0.8532423F, 1.306569F);
            fill10.FocusScaling = new Scaling(0.17F, 0.17F);
            fill10.PathType = PathType.Rational;
            fill10.Quality = PathGradientQuality.High;
            fill10.StartColor = Color.LightGray;
            Stroke stroke5 = new Stroke(Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(169)))), ((int)(((byte)(169)))), ((int)(((byte)(169))))));
            stroke5.Width = 0F;
            LinearGradientFill fill11 = new LinearGradientFill(new Vector(0.5F, 0.5F), new Vector(0.8280295F, 0.8773547F), FillCoordinateType.Relative, GradientType.Linear);
            fill11.EndOpacity = 0.427451F;
            this.Styles.Add(new Style("Face", stroke4, fill10, null, null));
            this.Styles.Add(new Style("Rim", stroke5, fill11, null, null));
            ((ISupportInitialize)(this.classicCircularScale1)).EndInit();
            ((ISupportInitialize)(this.largeNeedle1)).EndInit();
            ((ISupportInitialize)(this.classicCenterCircle1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion

        /// <summary>
        /// These four range properties read as 0 and discard writes; the dial's own range is set on
        /// classicCircularScale1 (0 to 100, interval 10) and is not linked to them.
        /// </summary>
        public float MinScale
        {
            get { return 0f; }
            set { }
        }

        public float MaxScale
        {
            get { return 0F; }
            set { }
        }

        public float MinRange
        {
            get { return 0f; }
            set { }
        }

        public float MaxRange
        {
            get { return 0f; }
            set { }
        }

        /// <summary>
        /// Fixed at false; writes are ignored.
        /// </summary>
        public bool LightIndicator
        {
            get { return false; }
            set { }
        }
        /// <summary>
        /// If no canvas is available, nothing is painted. Otherwise the canvas is treated as a
        /// VGCanvasWrapper and asked to repaint itself.
        /// </summary>
        public void RepaintIndicator()
        {
            Prodige.Drawing.Canvas lCanvas = GetCanvas();
            if (lCanvas != null)
            {
                (lCanvas as VGCanvasWrapper).VGPaint();
            }
        }

        /// <summary>
        /// Returns false for every point.
        /// </summary>
        public bool OnMouseUp(int x, int y)
        {
            return false;
        }
    }
}
