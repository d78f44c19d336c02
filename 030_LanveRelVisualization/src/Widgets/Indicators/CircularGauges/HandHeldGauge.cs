/*
 * Builds a half-circle gauge out of drawing elements: background paths, a circular scale, one
 * needle and a center circle. The constructor first runs InitializeComponent, which creates the
 * elements and the named styles. It then registers the needle, sets a multiplier of 1 and an empty
 * range-area list, and moves several elements to new positions and sizes. It finishes by calling
 * UpdateView, which copies the gauge's inherited scale settings onto the scale element.
 */
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing;
using System.Collections.Generic;
using LanveRel.Visualization.Widgets.CommonElements;
using LanveRel.Visualization.Widgets.Elements;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;

namespace LanveRel.Visualization.Widgets.Indicators.CircularGauges
{
    /// <summary>
    /// The scale starts at 180 degrees and sweeps 180. The needle turns around the left-center
    /// reference point set in InitializeComponent.
    /// </summary>
    public class HandHeldGauge : Gauge, ICircularGauge, IGauge, IIndicator
    {
        private int oSweepAngle;
        private int oCircleRadius;
        private ClassicCenterCircle classicCenterCircle1;
        private Path path7;
        private Path path6;
        private LargeNeedle redNeedle1;
        private int oTextAngle;
        private ClassicCircularScale classicCircularScale1;
        private Path path1;
        private TextAppearance oTextAppearance;
        private bool oShowBackHighlight = true;

        /// <summary>
        /// Areas must be set before the final UpdateView call, because UpdateView builds one range
        /// shape per area.
        /// </summary>
        public HandHeldGauge()
        {
            InitializeComponent();
            this.CommonNeedleElements.Add(this.redNeedle1);
            this.Multiplier = 1;
            this.ResetAllNeedles();
            this.Areas = new RangeArea[0];
            // These values replace the locations and sizes set in InitializeComponent; the center
            // circle, for example, moves from (101.85, 112.89) to (102.13, 107.85).
            this.classicCircularScale1.Location = new Prodige.Drawing.Vector(14.9981F, 28.2628F);
            this.classicCircularScale1.Size = new Prodige.Drawing.FSize(200F, 200F);
            this.classicCenterCircle1.Location = new Prodige.Drawing.Vector(102.1315F, 107.8478F);
            this.classicCenterCircle1.Size = new Prodige.Drawing.FSize(30.26849F, 30.22327F);
            this.redNeedle1.Location = new Prodige.Drawing.Vector(114.6641F, 123.4091F);
            this.redNeedle1.Rotation = 176;
            this.redNeedle1.Scaling = new Prodige.Drawing.Scaling(0.5434233F, 0.6427774F);
            this.redNeedle1.Size = new Prodige.Drawing.FSize(156.3333F, 14F);
            oTextAppearance = new TextAppearance();
            oTextAppearance.Size = 8;
            oTextAppearance.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            this.classicCircularScale1.TextElement.TextAppearance = this.oTextAppearance;
            this.classicCircularScale1.MultiplierTextElement.Location = new Prodige.Drawing.Vector(-25,-25);
            this.classicCircularScale1.EnableEvents = true;
            this.classicCircularScale1.UpdateScaleShape(false);
            this.UpdateView();
        }

        /// <summary>
        /// When Areas is null nothing here runs, so the scale keeps its previous range shapes, min,
        /// max and threshold settings.
        /// </summary>
        public override void UpdateView()
        {
            Prodige.Drawing.Shape[] rangeShapes = new Prodige.Drawing.Shape[0];
            if(this.Areas != null)
            {
                rangeShapes = new Prodige.Drawing.Shape[this.Areas.Length];

                for (int i = 0; i < Areas.Length; i++)
                {
                    Prodige.Drawing.Shape clonedShape;
                    // Each area gets its own clone, so each shape can carry its own Tag. Three
                    // areas give three tagged clones, and zero areas give an empty array, which
                    // clears the scale's range shapes.
                    clonedShape = (Prodige.Drawing.Shape)this.classicCircularScale1.RangeShape.Clone();
                    clonedShape.Tag = Areas[i];
                    rangeShapes[i] = clonedShape;
                }
                this.classicCircularScale1.RangeShapes = rangeShapes;
                this.classicCircularScale1.Min = MinScale;
                this.classicCircularScale1.Max = MaxScale;
                this.classicCircularScale1.Multiplier = this.Multiplier;
                this.classicCircularScale1.ShowThreshold = this.ShowThreshold;
                this.classicCircularScale1.StartThresholdIncreament = this.StartThresholdIncreament;
                this.classicCircularScale1.EndThresholdIncreament = this.EndThresholdIncreament;
                this.classicCircularScale1.UpdateScaleShape(false);
            }
        }

        /// <summary>
        /// The "Face" style is added at the end, but path6 already names it above.
        /// </summary>
        private void InitializeComponent()
        {
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill7 = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill6 = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill8 = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.Stroke stroke3 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.PathGradientFill gradientFill1 = new Prodige.Drawing.Styles.PathGradientFill();
            this.classicCenterCircle1 = new LanveRel.Visualization.Widgets.Elements.ClassicCenterCircle();
            this.path7 = new Prodige.Drawing.Path();
            this.path6 = new Prodige.Drawing.Path();
            this.redNeedle1 = new LanveRel.Visualization.Widgets.Elements.LargeNeedle();
            this.classicCircularScale1 = new LanveRel.Visualization.Widgets.Elements.ClassicCircularScale();
            this.path1 = new Prodige.Drawing.Path();
            ((System.ComponentModel.ISupportInitialize)(this.classicCenterCircle1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.redNeedle1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this.classicCircularScale1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // classicCenterCircle1
            // 
            this.classicCenterCircle1.CircleColor = System.Drawing.Color.DarkGray;
            this.classicCenterCircle1.Location = new Prodige.Drawing.Vector(101.8515F, 112.8878F);
            this.classicCenterCircle1.Size = new Prodige.Drawing.FSize(30.26849F, 30.22327F);
            this.classicCenterCircle1.Theme = ThemeType.Prism;
            // 
            // path7
            // 
            this.path7.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            pathGradientFill7.BlendFocus = 1F;
            pathGradientFill7.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            pathGradientFill7.FocusPoint = new Prodige.Drawing.Vector(0.3F, 0.5F);
            pathGradientFill7.FocusScaling = new Prodige.Drawing.Scaling(0.05F, 0.3F);
            pathGradientFill7.Quality = Prodige.Drawing.Styles.PathGradientQuality.Normal;
            pathGradientFill7.StartOpacity = 0F;
            this.path7.Fill = pathGradientFill7;
            this.path7.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(59.7821F, 25.76694F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(59.7821F, 35.76714F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(63.3399F, 55.76699F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(59.7821F, 55.76699F),
            new Prodige.Drawing.PathPoint(56.2243F, 55.76699F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(53.33989F, 42.33575F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(53.33989F, 25.76694F),
            new Prodige.Drawing.PathPoint(53.33989F, 9.198509F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(56.2243F, -4.233017F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(59.7821F, -4.233017F),
            new Prodige.Drawing.PathPoint(63.33984F, -4.233017F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(59.7821F, 9.198509F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(59.7821F, 25.76694F, Prodige.Drawing.PointType.Bezier, true)});
            this.path7.Rotation = 45.37337F;
            this.path7.Scaling = new Prodige.Drawing.Scaling(0.8028535F, 0.8313363F);
            this.path7.Shearing = -0.233464F;
            // 
            // path6
            // 
            this.path6.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.path6.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(232.9113F, 125.8839F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(232.9113F, 192.738F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(181.3707F, 147.7063F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(116.6963F, 147.7063F),
            new Prodige.Drawing.PathPoint(52.02185F, 147.7063F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(-1.294922F, 192.738F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(-1.294922F, 125.8839F),
            new Prodige.Drawing.PathPoint(-1.294922F, 59.02991F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(51.13397F, 4.833984F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(115.8085F, 4.833984F),
            new Prodige.Drawing.PathPoint(180.483F, 4.833984F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(232.9113F, 59.02991F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(232.9113F, 125.8839F, Prodige.Drawing.PointType.Bezier, true)});
            this.path6.Style = "Face";
            // 
            // redNeedle1
            // 
            this.redNeedle1.Angle = 0F;
            this.redNeedle1.Location = new Prodige.Drawing.Vector(114.6641F, 123.4091F);
            this.redNeedle1.Size = new Prodige.Drawing.FSize(90F, 10F);
            this.redNeedle1.Theme = ThemeType.Prism;
            this.redNeedle1.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.LeftCenter, 116.9857F, 127.9994F);
            // 
            // classicCircularScale1
            // 
            this.classicCircularScale1.EndThresholdIncreament = 0F;
            this.classicCircularScale1.HeavyLoadInterval = 0F;
            this.classicCircularScale1.HeavyLoadValue = 0F;
            this.classicCircularScale1.Interval = 10F;
            this.classicCircularScale1.IsTextInside = false;
            this.classicCircularScale1.Location = new Prodige.Drawing.Vector(16.43302F, 33.88293F);
            this.classicCircularScale1.Max = 100F;
            this.classicCircularScale1.Min = 0F;
            this.classicCircularScale1.Multiplier = 1F;
            this.classicCircularScale1.RangeShapes = new Prodige.Drawing.Shape[0];
            this.classicCircularScale1.ShowThreshold = false;
            this.classicCircularScale1.Size = new Prodige.Drawing.FSize(185.4995F, 174.7358F);
            this.classicCircularScale1.StartAngle = 180F;
            this.classicCircularScale1.StartThresholdIncreament = 0F;
            this.classicCircularScale1.SweepAngle = 180F;
            this.classicCircularScale1.Theme = ThemeType.Prism;
            this.classicCircularScale1.TransparentMode = false;
            this.classicCircularScale1.ValuesColor = System.Drawing.Color.Black;
            this.classicCircularScale1.ValuesFont = new System.Drawing.Font("Microsoft Sans Serif", 10F);
            // 
            // path1
            // 
            this.path1.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            pathGradientFill6.BlendFocus = 0.73F;
            pathGradientFill6.EndOpacity = 0.3254902F;
            pathGradientFill6.FocusScaling = new Prodige.Drawing.Scaling(0.85F, 0.85F);
            pathGradientFill6.Quality = Prodige.Drawing.Styles.PathGradientQuality.HighSpeed;
            pathGradientFill6.StartOpacity = 0F;
            pathGradientFill6.WrapMode = System.Drawing.Drawing2D.WrapMode.Clamp;
            this.path1.Fill = pathGradientFill6;
            this.path1.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(243.0366F, 132.5105F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(243.0366F, 207.562F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(181.6061F, 147.5781F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(116.5726F, 149.194F),
            new Prodige.Drawing.PathPoint(51.53908F, 150.8098F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(-12.45139F, 207.562F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(-12.45139F, 132.5105F),
            new Prodige.Drawing.PathPoint(-12.45139F, 57.45917F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(44.74159F, -3.382034F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(115.2926F, -3.382034F),
            new Prodige.Drawing.PathPoint(185.8438F, -3.382034F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(243.0366F, 57.45917F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(243.0366F, 132.5105F, Prodige.Drawing.PointType.Bezier, true),
            new Prodige.Drawing.PathPoint(227.3192F, 128.714F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(227.3192F, 192.7822F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(179.8711F, 131.274F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(119.6446F, 131.274F),
            new Prodige.Drawing.PathPoint(59.41808F, 131.274F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(6.242859F, 196.5788F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(6.242859F, 132.5105F),
            new Prodige.Drawing.PathPoint(6.242859F, 68.44234F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(55.06612F, 16.5047F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(115.2926F, 16.5047F),
            new Prodige.Drawing.PathPoint(175.5192F, 16.5047F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(227.3192F, 64.64583F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(227.3192F, 128.714F, Prodige.Drawing.PointType.Bezier, true)});

             this.CommonScaleElement = classicCircularScale1;

            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.path1,
            this.path6,
            this.path7,
            this.classicCircularScale1,
            this.redNeedle1,
            this.classicCenterCircle1});

              pathGradientFill8.BlendFocus = 0F;
            pathGradientFill8.BlendFocusScale = 1F;
            pathGradientFill8.Bounds = new Prodige.Drawing.FRectangle(-0.01F, -0.01F, 1.02F, 1.02F);
            pathGradientFill8.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(18)))), ((int)(((byte)(46)))));
            pathGradientFill8.FocusPoint = new Prodige.Drawing.Vector(0.556314F, 0.5328467F);
            pathGradientFill8.FocusScaling = new Prodige.Drawing.Scaling(0.8F, 0.8F);
            pathGradientFill8.PathType = Prodige.Drawing.Styles.PathType.Rectangle;
            pathGradientFill8.Quality = Prodige.Drawing.Styles.PathGradientQuality.Normal;
            pathGradientFill8.StartColor = System.Drawing.Color.Silver;
            stroke3.Width = 4F;
            gradientFill1.BlendFocus = 1F;
            gradientFill1.Bounds = new Prodige.Drawing.FRectangle(-0.04F, -0.04F, 1.1F, 1.1F);
            gradientFill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            gradientFill1.EndOpacity = 0.9764706F;
            gradientFill1.FocusPoint = new Prodige.Drawing.Vector(0.5255973F, 0.5036497F);
            gradientFill1.FocusScaling = new Prodige.Drawing.Scaling(0.65F, 0.65F);
            gradientFill1.Quality = Prodige.Drawing.Styles.PathGradientQuality.Normal;
            gradientFill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(187)))), ((int)(((byte)(54)))), ((int)(((byte)(54)))), ((int)(((byte)(78)))));
            gradientFill1.StartOpacity = 0.7333333F;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Rim", null, pathGradientFill8, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Face", stroke3, gradientFill1, null, null));
            ((System.ComponentModel.ISupportInitialize)(this.classicCenterCircle1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.redNeedle1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this.classicCircularScale1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        /// <summary>
        /// These properties only store the value; the scale's own start and sweep angles are fixed
        /// in InitializeComponent.
        /// </summary>
        public int SweepAngle
        {
            get { return oSweepAngle; }
            set { oSweepAngle = value; }
        }

       public int CircleRadius
        {
            get { return oCircleRadius; }
            set { oCircleRadius = value; }
        }

        public int TextAngle
        {
            get { return oTextAngle; }
            set { oTextAngle = value; }
        }

        public bool ShowBackHighlight
        {
            get { return oShowBackHighlight; }
            set { oShowBackHighlight = value; }
        }

        /// <summary>
        /// The getter always returns false, and any value set is discarded.
        /// </summary>
        public bool ErrorState { get { return false; } set { } }
    }
}
