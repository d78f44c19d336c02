/*
 * Draws a circular gauge from a backboard ellipse, a top highlight path, a circular scale, a
 * needle polyline and a center ellipse, all created in InitializeComponent, and maps the gauge's
 * color and font properties onto those shapes. The constructor builds the shapes first, registers
 * the needle, lays a second scale over the first, and then reads the current fills back into the
 * color properties. UpdateView pushes ranges, limits and threshold settings into the first scale
 * and adds SelectRectangle markers tagged "ItemSelection" for whatever SelectedElements flags.
 * OnMouseUp sets those flags by hit testing, and ClearSelections removes the markers again.
 */
using System.Collections.Generic;
using LanveRel.Visualization.Widgets.CommonElements;
using LanveRel.Visualization.Widgets.Elements;
using System.Drawing.Design;
using System.ComponentModel;
using System.Drawing;
using Prism.Runtime.AES.IntelliTheme;
using Prodige.Drawing.Styles;
using Prodige.Drawing;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;

namespace LanveRel.Visualization.Widgets.Indicators.CircularGauges
{
    public class Guage2 : Gauge, ICircularGauge, IGauge, IIndicator
    {
        public Guage2()
        {
            InitializeComponent();
            

            // Must follow InitializeComponent, since oNeedle is only created there; the needle is
            // registered before ResetAllNeedles runs.
            CommonNeedleElements.Add(oNeedle);

            // The second scale takes the first scale's size, rotation and location so the two draw
            // on the same spot.
            classicCircularScale2.Size = classicCircularScale1.Size;
            classicCircularScale2.Rotation = classicCircularScale1.Rotation;
            classicCircularScale2.Location = classicCircularScale1.Location;

            ResetAllNeedles();
            Areas = new RangeArea[0];
            // Seeds the color properties from the shapes' current fills. Each setter also writes
            // back into a fill and repaints. NiddleColor additionally darkens the needle's start
            // color, so the needle fill shifts slightly on construction.
            NiddleColor = ((GradientFill)oNeedle.Fill).StartColor;
            BackColor = ((GradientFill)Styles["Face"].Fill).EndColor;

            // ScaleBackColor and ScaleForeColor read from the first scale's stroke fill and gap
            // color, the same places their setters write to.
            ScaleBackColor = ((GradientFill)classicCircularScale1.ScaleShape.Stroke.Fill).StartColor;
            ScaleForeColor = classicCircularScale1.GapColor;
            CenterColor = ((SolidFill)oCenter.Fill).Color;

            // Only the overlaid second scale is put in transparent mode; the first keeps the false
            // set in InitializeComponent.
            classicCircularScale2.TransparentMode = true;
        }




        private int oSweepAngle;

        private int oCircleRadius;


        private int oTextAngle;
        Prodige.Drawing.Ellipse oBackboard;
        ClassicCircularScale classicCircularScale1;
        Prodige.Drawing.Ellipse oCenter;
        Prodige.Drawing.Polyline oNeedle;
        Prodige.Drawing.Path oTopHighlight;
        ClassicCircularScale classicCircularScale2;




        /// <summary>
        /// Deselects the scale and needle, resets the selection flags, and removes every marker
        /// that UpdateView added.
        /// </summary>
        public override void ClearSelections()
        {
            classicCircularScale1.Selected = false;
            classicCircularScale1.ClearSelections();
            ClearNeedleSelection();
            SelectedElements = SelectedElements.None;
            // Markers are gathered first and removed in a second loop. Removing inside the forward
            // index loop would skip the element that shifts into the removed slot.
            ElementCollection selections = new ElementCollection();

            for (int i = 0; i < Elements.Count; i++)
            {
                if ((Elements[i] is SelectRectangle) && (Elements[i].Tag.ToString() == "ItemSelection"))
                {
                    selections.Add(Elements[i]);
                }
            }


            for (int i = 0; i < selections.Count; i++)
            {
                Elements.Remove(selections[i]);
            }
        }

        /// <summary>
        /// Sets the theme for the indicator
        /// </summary>
        public override void SetTheme(CustomThemeDefinition customDef)
        {
            // Expects the definition to hold a ThemeBorderDef under "Border" and ThemeFontDef
            // entries under "ValuesFont" and "MultiplierFont". Otherwise the casts fail. The
            // border color drives the rim, the scale gaps and the center circle.
            Color c = ((ThemeBorderDef)customDef.Definitions["Border"]).Color;

            ((GradientFill)Styles["Rim"].Fill).StartColor = c;
            ScaleForeColor = c;
            ScaleBackColor = Color.Transparent;
            // Rebuilds the scale shape so the transparent back color and the new gap color take
            // effect. The ScaleBackColor setter does not repaint on its own.
            classicCircularScale1.UpdateScaleShape(false);

            CenterColor = ((ThemeBorderDef)customDef.Definitions["Border"]).Color;
            BackColor = Color.White;

            IndicatorFont = ((ThemeFontDef)customDef.Definitions["ValuesFont"]).Font;
            IndicatorFontColor = ((ThemeFontDef)customDef.Definitions["ValuesFont"]).Color;
            MultiplierFont = ((ThemeFontDef)customDef.Definitions["MultiplierFont"]).Font;

            // Goes through the NiddleColor setter. Gray (128,128,128) is stored as is, while the
            // needle fill starts at (108,108,108).
            NiddleColor = Color.Gray;
        }

        /// <summary>
        /// Updates the view as per the parameters configured
        /// </summary>
        public override void UpdateView()
        {
            // Builds one clone of the scale's RangeShape per range area, tagged with its
            // RangeArea. With no areas, as set in the constructor, the scale gets an empty array.
            Shape[] shapes = new Shape[Areas.Length];
            for (int i = 0; i < Areas.Length; i++)
            {
                Shape sh = (Shape)classicCircularScale1.RangeShape.Clone();
                sh.Tag = Areas[i];
                shapes[i] = sh;
            }

            classicCircularScale1.RangeShapes = shapes;
            classicCircularScale1.Min = MinScale;
            classicCircularScale1.Max = MaxScale;
            classicCircularScale1.Multiplier = Multiplier;

            classicCircularScale1.ShowThreshold = ShowThreshold;
            classicCircularScale1.StartThresholdIncreament = StartThresholdIncreament;
            classicCircularScale1.EndThresholdIncreament = EndThresholdIncreament;


            // Called after all limits and threshold values are assigned, so the rebuilt shape uses
            // the new values.
            classicCircularScale1.UpdateScaleShape(false);

            if ((SelectedElements & SelectedElements.Needle) > 0)
            {
                SelectNeedle();
            }

            if ((SelectedElements & SelectedElements.CenterCircle) != 0)
            {
                SelectRectangle r = new SelectRectangle();
                // Centers the marker on the scale's center by subtracting half the marker's width
                // and height.
                r.Location = new Vector(classicCircularScale1.Center.X - (r.Width / 2), classicCircularScale1.Center.Y - (r.Height / 2));

                r.Visible = true;
                r.Tag = "ItemSelection";
                Elements.Add(r);
            }
            // A background selection gets two markers, one at the left edge and one at the right
            // edge of the backboard, both at its vertical middle.
            if ((oSelectedElements & SelectedElements.Background) != 0)
            {
                SelectRectangle r = new SelectRectangle();
                r.Location = new Vector(oBackboard.Left - (r.Width / 2), oBackboard.Top + (oBackboard.Height / 2) - (r.Height / 2));

                r.Visible = true;
                r.Tag = "ItemSelection";
                Elements.Add(r);

                r = new SelectRectangle();
                r.Location = new Vector(oBackboard.Right - (r.Width / 2), oBackboard.Top + (oBackboard.Height / 2) - (r.Height / 2));

                r.Tag = "ItemSelection";
                r.Visible = true;
                Elements.Add(r);

            }
        }

        #region Component Designer generated code

        /// <summary>
        /// Required by the Forms designer
        /// </summary>
        private void InitializeComponent()
        {
            this.oNeedle = new Prodige.Drawing.Polyline();
            this.oBackboard = new Prodige.Drawing.Ellipse();
            this.classicCircularScale1 = new LanveRel.Visualization.Widgets.Elements.ClassicCircularScale();
            this.classicCircularScale2 = new LanveRel.Visualization.Widgets.Elements.ClassicCircularScale();
            this.oCenter = new Prodige.Drawing.Ellipse();
            this.oTopHighlight = new Prodige.Drawing.Path();
            ((System.ComponentModel.ISupportInitialize)(this.classicCircularScale1)).BeginInit();
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill1 = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill2 = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(pathGradientFill2);
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // oBackboard
            // 
            pathGradientFill1.EndColor = System.Drawing.Color.White;
            pathGradientFill1.FocusPoint = new Prodige.Drawing.Vector(0.1751825F, 1.722628F);
            pathGradientFill1.FocusScaling = new Prodige.Drawing.Scaling(0.26F, 0.26F);
            pathGradientFill1.PathType = Prodige.Drawing.Styles.PathType.Circle;
            pathGradientFill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(178)))), ((int)(((byte)(200)))), ((int)(((byte)(244)))));
            this.oBackboard.Fill = pathGradientFill1;
            this.oBackboard.Location = new Prodige.Drawing.Vector(7.599731F, 8.199982F);
            this.oBackboard.Size = new Prodige.Drawing.FSize(321F, 321F);
            pathGradientFill2.BlendFactors.AddRange(new Prodige.Drawing.Styles.BlendFactor[] {
            new Prodige.Drawing.Styles.BlendFactor(0F, 0F),
            new Prodige.Drawing.Styles.BlendFactor(0.872F, 1F),
            new Prodige.Drawing.Styles.BlendFactor(1F, 0.256F)});
            pathGradientFill2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            pathGradientFill2.FocusScaling = new Prodige.Drawing.Scaling(0.89F, 0.89F);
            pathGradientFill2.StartColor = System.Drawing.Color.Black;
            stroke1.Width = 15F;
            this.oBackboard.Stroke = stroke1;
            // 
            // classicCircularScale1
            // 
            this.classicCircularScale1.EndThresholdIncreament = 0F;
            this.classicCircularScale1.HeavyLoadInterval = 0F;
            this.classicCircularScale1.HeavyLoadValue = 0F;
            this.classicCircularScale1.Interval = 10F;
            this.classicCircularScale1.IsTextInside = false;
            this.classicCircularScale1.Location = new Prodige.Drawing.Vector(36.21997F, 37.92679F);
            this.classicCircularScale1.Max = 100F;
            this.classicCircularScale1.Min = 0F;
            this.classicCircularScale1.Multiplier = 1F;
            this.classicCircularScale1.RangeShapes = new Prodige.Drawing.Shape[0];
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
            // 
            // oCenter
            // 
            this.oCenter.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.oCenter.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.Black);
            this.oCenter.Location = new Prodige.Drawing.Vector(150F, 152F);
            this.oCenter.Size = new Prodige.Drawing.FSize(35F, 35F);
            // 
            // oNeedle
            // 
            this.oNeedle.Closed = true;
            this.oNeedle.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill4 = new Prodige.Drawing.Styles.PathGradientFill((Prodige.Drawing.Styles.GradientType)1);
            pathGradientFill4.EndColor = System.Drawing.Color.Black;
            pathGradientFill4.FocusPoint = new Prodige.Drawing.Vector(3.770296F, 0.5182482F);
            pathGradientFill4.FocusScaling = new Prodige.Drawing.Scaling(0.65F, 0.65F);
            pathGradientFill4.PathType = Prodige.Drawing.Styles.PathType.Diamond;
            pathGradientFill4.StartColor = System.Drawing.Color.Red;
            this.oNeedle.Fill = pathGradientFill4;
            this.oNeedle.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(165.9984F, 191.5001F),
            new Prodige.Drawing.Vector(164.6877F, 144.3435F),
            new Prodige.Drawing.Vector(165.0154F, 73.22176F),
            new Prodige.Drawing.Vector(167.4539F, 48.88313F),
            new Prodige.Drawing.Vector(170.2581F, 73.22176F),
            new Prodige.Drawing.Vector(171.569F, 143.9569F),
            new Prodige.Drawing.Vector(170.9137F, 191.1137F)});
            this.oNeedle.Rotation = 359.3563F;
            this.oNeedle.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.None, 169.5F, 169.5F);
            // 
            // oTopHighlight
            // 
            this.oTopHighlight.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill3 = new Prodige.Drawing.Styles.PathGradientFill();
            ((Prodige.Drawing.Styles.GradientFill)(pathGradientFill3)).EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            ((Prodige.Drawing.Styles.GradientFill)(pathGradientFill3)).EndOpacity = 0F;
            pathGradientFill3.FocusPoint = new Prodige.Drawing.Vector(0.5028353F, 0.6277372F);
            ((Prodige.Drawing.Styles.GradientFill)(pathGradientFill3)).StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(155)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            ((Prodige.Drawing.Styles.GradientFill)(pathGradientFill3)).StartOpacity = 0.6078432F;
            this.oTopHighlight.Fill = pathGradientFill3;
            this.oTopHighlight.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(320.1498F, 166.3983F),
            new Prodige.Drawing.PathPoint(320.1498F, 250.6226F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(250.3742F, 164.9F, Prodige.Drawing.PointType.Bezier3),
            new Prodige.Drawing.PathPoint(166.1498F, 164.9F),
            new Prodige.Drawing.PathPoint(81.92545F, 164.9F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(14.14984F, 249.6258F, Prodige.Drawing.PointType.Bezier3),
            new Prodige.Drawing.PathPoint(14.14984F, 165.4015F),
            new Prodige.Drawing.PathPoint(14.14984F, 81.17728F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(82.42715F, 12.89998F, Prodige.Drawing.PointType.Bezier3),
            new Prodige.Drawing.PathPoint(166.6515F, 12.89998F),
            new Prodige.Drawing.PathPoint(250.8759F, 12.89998F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(320.1498F, 82.17399F, Prodige.Drawing.PointType.Bezier3),
            new Prodige.Drawing.PathPoint(320.1498F, 166.3983F, Prodige.Drawing.PointType.CloseSubpath, true)});
            // 
            // Guage2
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.oBackboard,
            this.oTopHighlight,
            this.classicCircularScale1,
            this.oNeedle,
            this.oCenter});
            ((System.ComponentModel.ISupportInitialize)(this.classicCircularScale1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion Component Designer generated code

        /// <summary>
        /// Plain stored value. Setting it does not touch the scale or repaint.
        /// </summary>
        public int SweepAngle
        {
            get
            {
                return oSweepAngle;
            }
            set
            {
                oSweepAngle = value;
            }
        }

        /// <summary>
        /// Plain stored value with no effect on drawing in this class.
        /// </summary>
        public int CircleRadius
        {
            get
            {
                return oCircleRadius;
            }
            set
            {
                oCircleRadius = value;
            }
        }
        /// <summary>
        /// Plain stored value with no effect on drawing in this class.
        /// </summary>
        public int TextAngle
        {
            get
            {
                return oTextAngle;
            }
            set
            {
                oTextAngle = value;
            }
        }

        /// <summary>
        /// Writes the same scale ValuesFont that IndicatorFont uses. Whichever of the two is set
        /// last decides the drawn value font.
        /// </summary>
        public override Font ScaleFont
        {
            get
            {
                return base.ScaleFont;
            }
            set
            {
                base.ScaleFont = value;
                classicCircularScale1.ValuesFont = value;
                RepaintIndicator();
            }
        }

        /// <summary>
        /// Has no backing field. It reads and writes the first scale's ValuesFont directly.
        /// </summary>
        public override Font IndicatorFont
        {
            get
            {
                return classicCircularScale1.ValuesFont;
            }
            set
            {
                classicCircularScale1.ValuesFont = value;
                RepaintIndicator();
            }
        }

        /// <summary>
        /// Maps to the first scale's ValuesColor and repaints on every set.
        /// </summary>
        public override Color IndicatorFontColor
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
        /// Clears any earlier selection, then walks the hit list in order and selects the first
        /// recognized element. The center-circle test comes before the needle test. Backboard and
        /// scale hits also set the Border flag, which the BorderColor setter acts on. When nothing
        /// matches, it returns false with the selection left cleared.
        /// </summary>
        public override bool OnMouseUp(int x, int y)
        {
            ClearSelections();
            ElementCollection list = new ElementCollection();

            if (HitTest(new Vector(x, y), list))
            {
                for (int i = 0; i < list.Count; i++)
                {
                    if (list[i] is ClassicCenterCircle)
                    {
                        SelectedElements = SelectedElements.CenterCircle;
                        return true;
                    }
                    if (list[i] == oNeedle)
                    {
                        SelectedElements = SelectedElements.Needle;
                        return true;
                    }
                    else if (list[i] == oBackboard)
                    {
                        SelectedElements = SelectedElements.Background | SelectedElements.Border;
                        return true;
                    }
                    else if (list[i] is ClassicCircularScale)
                    {
                        classicCircularScale1.Selected = true;
                        SelectedElements = SelectedElements.Scale | SelectedElements.Border;
                        return true;
                    }

                }
            }



            return false;
        }
        /// <summary>
        /// Assumes the multiplier text appearance is a FillParent, since the color lives on that
        /// type.
        /// </summary>
        public override Color MultiplierFontColor
        {
            get
            {
                return ((FillParent)classicCircularScale1.multiplierText.TextAppearance).Color;
            }
            set
            {
                ((FillParent)classicCircularScale1.multiplierText.TextAppearance).Color = value;
                RepaintIndicator();
            }
        }
        /// <summary>
        /// The getter builds a new Font on each call from the stored face name, size and style. The
        /// setter copies those three values back, taking the family name from the Font.
        /// </summary>
        public override Font MultiplierFont
        {
            get
            {
                return new Font(classicCircularScale1.multiplierText.TextAppearance.FaceName,
                    classicCircularScale1.multiplierText.TextAppearance.Size,
                    classicCircularScale1.multiplierText.TextAppearance.FontStyle);
            }
            set
            {
                classicCircularScale1.multiplierText.TextAppearance.FaceName = value.FontFamily.Name;
                classicCircularScale1.multiplierText.TextAppearance.FontStyle = value.Style;
                classicCircularScale1.multiplierText.TextAppearance.Size = value.Size;

                RepaintIndicator();
            }
        }
        /// <summary>
        /// Keeps the color in a field and also writes it to the center ellipse's solid fill.
        /// </summary>
        public override Color CenterColor
        {
            get
            {
                return oCenterColor;
            }
            set
            {
                oCenterColor = value;
                ((SolidFill)oCenter.Fill).Color = value;
                RepaintIndicator();
            }
        }

        /// <summary>
        /// Updates the scale stroke's start color without repainting. Callers such as SetTheme
        /// rebuild the scale afterwards.
        /// </summary>
        public override Color ScaleBackColor
        {
            get
            {
                return oScaleBackColor;
            }
            set
            {
                oScaleBackColor = value;
                ((GradientFill)classicCircularScale1.ScaleShape.Stroke.Fill).StartColor = value;
            }
        }
        /// <summary>
        /// Also sets the scale gap color, so the scale gaps follow the fore color.
        /// </summary>
        public override Color ScaleForeColor
        {
            get
            {
                return oScaleForeColor;
            }
            set
            {
                oScaleForeColor = value;
                classicCircularScale1.GapColor = value;
                RepaintIndicator();
            }
        }
        /// <summary>
        /// The stored color stays as given, while the needle fill starts 20 lower per channel,
        /// clamped at 0 and keeping alpha.
        /// </summary>
        public override Color NiddleColor
        {
            get
            {
                return oNiddleColor;
            }
            set
            {
                oNiddleColor = value;
                ((GradientFill)oNeedle.Fill).StartColor = value;
                // For example, (10,100,200) gives a fill start color of (0,80,180).
                int R = (value.R - 20) > 0 ? (value.R - 20) : 0;
                int G = (value.G - 20) > 0 ? (value.G - 20) : 0;
                int B = (value.B - 20) > 0 ? (value.B - 20) : 0;
                ((GradientFill)oNeedle.Fill).StartColor = Color.FromArgb(value.A, R, G, B);
                RepaintIndicator();
            }
        }
        /// <summary>
        /// Has no backing field. The face style's gradient end color is the only place the value is
        /// kept.
        /// </summary>
        public override Color BackColor
        {
            get
            {
                return ((GradientFill)Styles["Face"].Fill).EndColor;
            }
            set
            {
                ((GradientFill)Styles["Face"].Fill).EndColor = value;
                RepaintIndicator();
            }
        }

        /// <summary>
        /// The getter reads the rim for background selections and the major gap's "Prism" style for
        /// scale selections. It falls back to the rim when neither flag is set.
        /// </summary>
        public override Color BorderColor
        {
            get
            {
                if ((SelectedElements & SelectedElements.Background) != 0)
                {
                    return ((GradientFill)Styles["Rim"].Fill).StartColor;
                }
                else if ((SelectedElements & SelectedElements.Scale) != 0)
                {
                    return ((GradientFill)((RoundMajorGap)classicCircularScale1.MajorGap).Styles["Prism"].Fill).EndColor;
                }
                else
                {
                    return ((GradientFill)Styles["Rim"].Fill).StartColor;
                }
            }
            // Branches are tried in order. While serializing, only the rim is written. The
            // backboard and scale selections made by OnMouseUp both carry Border, so they take the
            // second branch, which writes the base border and the rim, not the scale gaps.
            set
            {
                if (OnSerialization)
                {
                    ((GradientFill)Styles["Rim"].Fill).StartColor = value;
                }
                else if ((SelectedElements & SelectedElements.Border) != 0)
                {
                    base.BorderColor = value;
                    ((GradientFill)Styles["Rim"].Fill).StartColor = value;
                }
                else if ((SelectedElements & SelectedElements.Background) != 0)
                {
                    ((GradientFill)Styles["Rim"].Fill).StartColor = value;
                }
                else if ((SelectedElements & SelectedElements.Scale) != 0)
                {
                    ScaleForeColor = value;
                    classicCircularScale1.GapColor = value;
                }
                RepaintIndicator();
            }
        }

        /// <summary>
        /// Always false; the setter ignores the value.
        /// </summary>
        public bool ShowBackHighlight
        {
            get { return false; }
            set { }
        }

        /// <summary>
        /// Always false; the setter ignores the value.
        /// </summary>
        public bool ErrorState
        {
            get { return false; }
            set { }
        }
    }
}
