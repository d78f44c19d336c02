/*
 * Lays out a circular gauge scale: a 160-unit arc centred on the origin that sweeps 340° from
 * 100°, an inner range arc, a hidden numbers text, a multiplier label and a selection rectangle.
 * The constructor hands these to the CommonScaleElement base through ScaleShape, RangeShape,
 * TextElement, SelectRectangle and MultiplierTextElement. Range arcs are the child elements tagged
 * with a RangeArea, and their angles come from where the range's minimum and maximum fall along
 * the main arc's path. TransparentMode keeps each arc and text colour in savedColors while they
 * are transparent.
 */
using System;
using System.Collections.Generic;
using Prodige.Drawing;
using System.Drawing;
using System.Drawing.Design;
using Prodige.Drawing.Styles;
using System.ComponentModel.Design.Serialization;
using System.ComponentModel;
using LanveRel.Visualization.Widgets.CommonElements;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;

namespace LanveRel.Visualization.Widgets.Elements
{
    public class ClassicCircularScale : CommonScaleElement
    {
        private global::Prodige.Drawing.Arc MainArc;
        private global::Prodige.Drawing.PointText NumbersText;
        internal global::Prodige.Drawing.PointText multiplierText;
        private global::LanveRel.Visualization.Widgets.CommonElements.SelectRectangle SelectRect;
        private global::Prodige.Drawing.Arc RangeArc;
        /// <summary>
        /// Holds each arc's or text's colour from before transparent mode so it can be put back. It
        /// is empty while the mode is off.
        /// </summary>
        private Dictionary<Element, Color> savedColors = new Dictionary<Element, Color>();

        public ClassicCircularScale()
        {
            // EnableEvents stays false while the base properties are assigned and the range arcs
            // are laid out. UpdateScaleShape(false) runs only after it is turned back on.
            EnableEvents = false;
            InitializeComponent();
            ScaleShape = this.MainArc;
            RangeShape = this.RangeArc;
            RangeShapes = new Shape[0];
            TextElement = this.NumbersText;
            SelectRectangle = this.SelectRect;
            MultiplierTextElement = this.multiplierText;
            SetRangeArcRange();
            EnableEvents = true;
            UpdateScaleShape(false);
        }

        private void InitializeComponent()
        {
            Prodige.Drawing.Styles.RenderAppearance renderAppearance1 = new Prodige.Drawing.Styles.RenderAppearance();
            Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))));
            Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.Stroke stroke4 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(117)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))));
            Prodige.Drawing.Styles.RenderAppearance renderAppearance2 = new Prodige.Drawing.Styles.RenderAppearance();
            Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke();
            Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance();
            Prodige.Drawing.Styles.PathGradientFill fill1 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Path);
            Prodige.Drawing.Styles.TextAppearance textAppearance4 = new Prodige.Drawing.Styles.TextAppearance();
            Prodige.Drawing.Styles.PathGradientFill fill4 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Path);
            Prodige.Drawing.Styles.PathGradientFill fill5 = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.LinearGradientFill fill2 = new Prodige.Drawing.Styles.LinearGradientFill(0F, 0F, 100F, 100F, Prodige.Drawing.Styles.FillCoordinateType.Absolute, Prodige.Drawing.Styles.GradientType.Radial);
            this.MainArc = new Prodige.Drawing.Arc();
            this.NumbersText = new Prodige.Drawing.PointText();
            this.RangeArc = new Prodige.Drawing.Arc();
            multiplierText = new Prodige.Drawing.PointText();
            this.SelectRect = new LanveRel.Visualization.Widgets.CommonElements.SelectRectangle();
            ((System.ComponentModel.ISupportInitialize)(this.SelectRect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // MainArc
            // 
            this.MainArc.DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
            this.MainArc.Location = new Prodige.Drawing.Vector(-80F, -80F);
            renderAppearance1.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.AssumeLinear;
            renderAppearance1.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
            renderAppearance1.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.MainArc.RenderAppearance = renderAppearance1;
            this.MainArc.Size = new Prodige.Drawing.FSize(160F, 160F);
            this.MainArc.StartAngle = 100F;
            stroke2.Width = 10F;
            this.MainArc.Stroke = stroke2;
            this.MainArc.SweepAngle = 340F;
            this.MainArc.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.Center, 0F, 0F);
            // 
            // NumbersText
            // 
            this.NumbersText.Location = new Prodige.Drawing.Vector(1F, 13F);
            this.NumbersText.Text = "100";
            textAppearance2.FaceName = "Microsoft Sans Serif";
            textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance2.Size = 12F;
            stroke4.Width = 0F;
            textAppearance2.Stroke = stroke4;
            textAppearance2.StrokeVisible = false;
            this.NumbersText.TextAppearance = textAppearance2;
            this.NumbersText.Visible = false;
            // 
            // RangeArc
            // 
            this.RangeArc.DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
            this.RangeArc.Location = new Prodige.Drawing.Vector(-65.1282F, -65.02512F);
            renderAppearance2.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.AssumeLinear;
            renderAppearance2.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
            renderAppearance2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.RangeArc.RenderAppearance = renderAppearance2;
            this.RangeArc.Size = new Prodige.Drawing.FSize(130F, 130F);
            this.RangeArc.StartAngle = 360F;
            stroke1.EndCap = System.Drawing.Drawing2D.LineCap.Square;
            stroke1.StartCap = System.Drawing.Drawing2D.LineCap.Square;
            stroke1.Width = 8F;
            this.RangeArc.Stroke = stroke1;
            this.RangeArc.SweepAngle = 60F;
            // 
            // multiplierText
            // 
            this.multiplierText.Location = new Prodige.Drawing.Vector(-15F, 52F);
            this.multiplierText.Text = "x10";
            textAppearance1.FaceName = "Microsoft Sans Serif";
            textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance1.Size = 10F;
            this.multiplierText.TextAppearance = textAppearance1;
            // 
            // SelectRect
            // 
            this.SelectRect.Location = new Prodige.Drawing.Vector(-1.999999F, 22F);
            // 
            // ClassicCircularScale
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.MainArc,
            this.NumbersText,
            this.RangeArc,
            this.multiplierText,
            this.SelectRect});
            // 
            // fill1
            // 
            fill1.BlendFocus = 1F;
            fill1.Bounds = new Prodige.Drawing.FRectangle(-0.04F, -0.04F, 1.1F, 1.1F);
            fill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            fill1.FocusPoint = new Prodige.Drawing.Vector(0.6F, 0.6F);
            fill1.Quality = Prodige.Drawing.Styles.PathGradientQuality.Low;
            fill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(54)))), ((int)(((byte)(54)))), ((int)(((byte)(78)))));
            // 
            // textAppearance4
            // 
            textAppearance4.FaceName = "Microsoft Sans Serif";
            textAppearance4.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance4.Size = 8F;
            // 
            // fill4
            // 
            fill4.BlendFocus = 0F;
            fill4.BlendFocusScale = 1F;
            fill4.Bounds = new Prodige.Drawing.FRectangle(-0.01F, -0.01F, 1.02F, 1.02F);
            fill4.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(18)))), ((int)(((byte)(46)))));
            fill4.FocusPoint = new Prodige.Drawing.Vector(0.35F, 0.35F);
            fill4.FocusScaling = new Prodige.Drawing.Scaling(0.75F, 0.75F);
            fill4.PathType = Prodige.Drawing.Styles.PathType.Gradient;
            fill4.Quality = Prodige.Drawing.Styles.PathGradientQuality.Low;
            fill4.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(198)))), ((int)(((byte)(198)))), ((int)(((byte)(255)))));
            // 
            // fill5
            // 
            fill5.FocusPoint = new Prodige.Drawing.Vector(0.5051194F, 0.4160584F);
            fill5.PathType = Prodige.Drawing.Styles.PathType.Gradient;
            fill5.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(67)))), ((int)(((byte)(65)))), ((int)(((byte)(112)))), ((int)(((byte)(150)))));
            fill5.StartOpacity = 0.2627451F;
            // 
            // fill2
            // 
            fill2.Angle = 130F;
            fill2.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
            new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))))),
            new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.Red)});
            // 
            // Styles
            // 
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Face", null, fill1, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("TextStyle", null, null, textAppearance4, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Rim", null, fill4, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("InnerCircle", null, fill5, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("RangeColors", new Stroke(fill2), null, null, null));
            ((System.ComponentModel.ISupportInitialize)(this.SelectRect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }



        public override bool TransparentMode
        {
            get
            {
                return base.TransparentMode;
            }
            set
            {
                base.TransparentMode = value;
                // When turned on, arcs and texts become transparent and every other element is
                // hidden. When turned off, the saved arc and text colours are put back, and hidden
                // elements stay hidden.
                if (value)
                {
                    for (int i = 0; i < Elements.Count; i++)
                    {
                        if (Elements[i] is Arc)
                        {
                            // An element's colour is saved only the first time, so turning the
                            // mode on twice cannot overwrite the real colour with Transparent.
                            if (!savedColors.ContainsKey(Elements[i]))
                                savedColors[Elements[i]] = (Elements[i] as Arc).Stroke.Color;
                            (Elements[i] as Arc).Stroke.Color = Color.Transparent;
                        }
                        else if (Elements[i] is PointText)
                        {
                            if (!savedColors.ContainsKey(Elements[i]))
                                savedColors[Elements[i]] = (Elements[i] as PointText).TextAppearance.Color;
                            (Elements[i] as PointText).TextAppearance.Color = Color.Transparent;
                        }
                        else
                            Elements[i].Visible = false;
                    }
                }
                else
                {
                    // Full opacity and alpha are forced first. The loop below then overwrites the
                    // colours of any elements that were saved.
                    MainArc.Stroke.Opacity =1;
                    RangeArc.Stroke.Opacity = 1;
                    NumbersText.TextAppearance.Color = Color.FromArgb(255, NumbersText.TextAppearance.Color);
                    multiplierText.TextAppearance.Color = Color.FromArgb(255, multiplierText.TextAppearance.Color);
                    foreach (KeyValuePair<Element, Color> saved in savedColors)
                    {
                        if (saved.Key is Arc)
                            (saved.Key as Arc).Stroke.Color = saved.Value;
                        else if (saved.Key is PointText)
                            (saved.Key as PointText).TextAppearance.Color = saved.Value;
                    }
                    // Clearing the map lets the next switch to transparent mode save the colours
                    // current at that time.
                    savedColors.Clear();
                }
            }
        }

public System.Drawing.Color ValuesColor
        {
            get 
            { 
                return NumbersText.TextAppearance.Color; 
            }
          set
          {
              NumbersText.TextAppearance.Color = value;
          }
        }

        public System.Drawing.Font ValuesFont
        {
            get
            {
                // The getter builds a new Font on each call from the stored face name, size and
                // style.
                return new Font(NumbersText.TextAppearance.FaceName, NumbersText.TextAppearance.Size, NumbersText.TextAppearance.FontStyle);
            }
            set
            {
                NumbersText.TextAppearance.FontStyle = value.Style;
                NumbersText.TextAppearance.FaceName = value.FontFamily.Name;
                NumbersText.TextAppearance.Size = value.Size;
            }
        }

public float StartAngle
        {
            get { return MainArc.StartAngle; }
            set
            {
                // Values outside 0–360 are ignored without error. Outside design mode the scale
                // shape is not rebuilt here.
                if (value >= 0 && value <= 360)
                { 
                    MainArc.StartAngle = value;
                    if (DesignMode)
                        UpdateScaleShape(false);
                }
            }
        }

        public float SweepAngle
        {
            get { return MainArc.SweepAngle; }
            set
            {
                if (value >= 0 && value <= 360)
                {
                    MainArc.SweepAngle = value;
                    if (DesignMode)
                        UpdateScaleShape(false);
                }
            }
        }

        /// <summary>
        /// Unlike SweepAngle, this skips the 0–360 check and does not call UpdateScaleShape.
        /// </summary>
        internal void SetSweepAngle(int angle)
        {
            MainArc.SweepAngle = angle;
        }
        

        
        internal void NormelizeStartAngle()
        {
            // Centres the gap on 90°. A sweep of 340 gives 90 + 20 / 2 = 100, and a sweep of 270
            // gives 135, ending at 405 = 45°.
            MainArc.StartAngle = 90 + (360 - MainArc.SweepAngle) / 2;
        }

        internal Shape GetShape()
        {
            return MainArc;
        }

        /// <summary>
        /// Only elements whose Tag is a RangeArea are changed, and each must be an Arc or the cast
        /// throws. A Multiplier of 0 or less is treated as 1.
        /// </summary>
        internal void SetRangeArcRange()
        {
            for (int i = 0; i < Elements.Count; i++)
            {
                if (Elements[i].Tag != null && (Elements[i].Tag is RangeArea))
                {
                    Arc a = (Arc)Elements[i];
                    RangeArea rng = (RangeArea)Elements[i].Tag;
                    float t = Multiplier > 0 ? Multiplier : 1;
                    float curPos = GetMovmentPosition(rng.Min * t);
                    float StartXPos, EndXPos, endPosition;

                    // The tangent angle at that point on the main arc's path, minus 90, is taken
                    // as the arc angle. Negative results are wrapped into 0–360.
                    PathPosition p = ScaleShape.PathInterpolator.PositionAtLength(curPos);

                    StartXPos = (float)p.TangentAngle - 90;
                    if (StartXPos < 0)
                        StartXPos = 360 + StartXPos;

                    endPosition = GetMovmentPosition(rng.Max * t);
                    EndXPos = (float)ScaleShape.PathInterpolator.PositionAtLength(endPosition).TangentAngle - 90;
                    if (EndXPos < 0)
                        EndXPos = 360 + EndXPos;
                    a.StartAngle = StartXPos;
                    // Keeps the sweep positive across 0°. With a start of 350 and an end of 20,
                    // the end becomes 380 and the sweep 30.
                    if (EndXPos < StartXPos)
                        EndXPos += 360;
                    a.SweepAngle = EndXPos - StartXPos;
                }
            }
        }

        internal void SetRangeArcStartAngle()
        {
            float mainAngle = MainArc.StartAngle;
            float mainArcAng = MainArc.SweepAngle;
            float rngSweep = RangeArc.SweepAngle;
            // Moves the range arc so that it ends where the main arc ends. With start 100, sweep
            // 340 and range sweep 60, addAngle is 80 and the range arc starts at 380 (20°), ending
            // at 80°.
            float addAngle = mainAngle - (360 - mainArcAng);


            RangeArc.StartAngle = 360 + (addAngle - rngSweep);
        }

        public ThemeType Theme
        {
            get { return ThemeType.Prism; }
            set { }
        }

        /// <summary>
        /// Return the Thickness of the scale shape element
        /// </summary>
        public override float GetShapeWidth()
        {
            return MainArc.Stroke.Width;
        }

        /// <summary>
        /// This scale is always circular, so the answer is a constant.
        /// </summary>
        public override bool IsCircular()
        {
            return true;
        }

        public override void SetRangeLayout()
        {
            // Recomputes every tagged range arc's angles from the current scale path and
            // Multiplier.
            SetRangeArcRange();
        }
    }
}
