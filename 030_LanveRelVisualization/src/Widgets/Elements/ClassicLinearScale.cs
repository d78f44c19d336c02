/*
 * Builds a horizontal linear scale out of drawing elements and hands them to the base scale
 * element, which then works through the generic shape, gap, text, selection and multiplier
 * properties. The constructor must run InitializeComponent before those assignments, because the
 * fields are only created there. The properties below read and write the value label's text
 * appearance directly. SetRangeLayout walks the child elements tagged with a RangeArea and uses
 * the base class's GetMovmentPosition to turn each range's Min and Max into a horizontal position
 * and width.
 */
using System.Collections.Generic;
using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace LanveRel.Visualization.Widgets.Elements
{
	public class ClassicLinearScale : LanveRel.Visualization.Widgets.CommonElements.CommonScaleElement
	{
		RoundMajorGap roundMajorGap1;
		private Prodige.Drawing.Polyline polyline1;
		private Prodige.Drawing.PointText pointText1;
		private Prodige.Drawing.Polyline RangeArea;
		internal Prodige.Drawing.PointText multiplierText;
		private LanveRel.Visualization.Widgets.CommonElements.SelectRectangle SelectRect;
		MinorGap minorGap1;

		public ClassicLinearScale()
		{
			InitializeComponent();
            // Each field is null until InitializeComponent has run, so moving these assignments
            // above it would hand null shapes to the base class.
            this.RangeShape = this.RangeArea;
            this.ScaleShape = polyline1;
            this.MajorGap = roundMajorGap1;
            this.MinorGap = minorGap1;
            this.TextElement = pointText1;
            this.SelectRectangle = SelectRect;
            this.MultiplierTextElement = multiplierText;
        }

		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(linearGradientFill1);
            Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.Black);
            Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke();
            Prodige.Drawing.Styles.TextAppearance textAppearance2 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.FromArgb(0, 0, 0));
            Prodige.Drawing.Styles.Stroke stroke3 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(255, 255, 255));
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill1 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Ellipse);
            Prodige.Drawing.Styles.TextAppearance textAppearance3 = new Prodige.Drawing.Styles.TextAppearance();
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill2 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Ellipse);
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill3 = new Prodige.Drawing.Styles.PathGradientFill();
            roundMajorGap1 = new LanveRel.Visualization.Widgets.Elements.RoundMajorGap();
            minorGap1 = new LanveRel.Visualization.Widgets.Elements.MinorGap();
            polyline1 = new Prodige.Drawing.Polyline();
            pointText1 = new Prodige.Drawing.PointText();
            this.RangeArea = new Prodige.Drawing.Polyline();
            multiplierText = new Prodige.Drawing.PointText();
            SelectRect = new LanveRel.Visualization.Widgets.CommonElements.SelectRectangle();
            ((System.ComponentModel.ISupportInitialize)(roundMajorGap1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(minorGap1)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(SelectRect)).BeginInit();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // roundMajorGap1
            // 
            roundMajorGap1.Location = new Prodige.Drawing.Vector(235F, 7F);
            roundMajorGap1.Theme = ThemeType.Prism;
            roundMajorGap1.Visible = false;
            // 
            // minorGap1
            // 
            minorGap1.Location = new Prodige.Drawing.Vector(227F, 5F);
            minorGap1.Size = new Prodige.Drawing.FSize(3F, 11F);
            minorGap1.Theme = ThemeType.Prism;
            // 
            // polyline1
            // 
            polyline1.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            polyline1.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(402F, 24.66188F),
            new Prodige.Drawing.Vector(0F, 24.66188F)});
            linearGradientFill1.Angle = 270F;
            linearGradientFill1.EndColor = System.Drawing.Color.FromArgb(((byte)(0)), ((byte)(255)), ((byte)(255)), ((byte)(255)));
            linearGradientFill1.EndOpacity = 0F;
            linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(((byte)(0)), ((byte)(224)), ((byte)(224)), ((byte)(224)));
            linearGradientFill1.StartOpacity = 0F;
            stroke1.TransformWidth = false;
            stroke1.Width = 25F;
            polyline1.Stroke = stroke1;
            // 
            // pointText1
            // 
            pointText1.Location = new Prodige.Drawing.Vector(320F, 13F);
            pointText1.Text = "pointText1";
            textAppearance1.FaceName = "Verdana";
            textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            textAppearance1.Size = 10F;
            textAppearance1.Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((byte)(105)), ((byte)(255)), ((byte)(255)), ((byte)(255))));
            textAppearance1.StrokeVisible = false;
            pointText1.TextAppearance = textAppearance1;
            pointText1.Visible = false;
            // 
            // RangeArea
            // 
            this.RangeArea.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this.RangeArea.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(400F, 40F),
            new Prodige.Drawing.Vector(0F, 40F)});
            stroke2.Width = 8F;
            this.RangeArea.Stroke = stroke2;
            // 
            // multiplierText
            // 
            multiplierText.Location = new Prodige.Drawing.Vector(383F, 38F);
            multiplierText.Text = "x10";
            textAppearance2.FaceName = "Verdana";
            textAppearance2.RenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
            textAppearance2.Size = 10F;
            stroke3.Width = 0F;
            textAppearance2.Stroke = stroke3;
            textAppearance2.StrokeVisible = false;
            multiplierText.TextAppearance = textAppearance2;
            // 
            // SelectRect
            // 
            SelectRect.Location = new Prodige.Drawing.Vector(186F, 13F);
            // 
            // Children
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            polyline1,
            roundMajorGap1,
            minorGap1,
            pointText1,
            this.RangeArea,
            multiplierText,
            SelectRect});
            pathGradientFill1.BlendFocus = 1F;
            pathGradientFill1.Bounds = new Prodige.Drawing.FRectangle(-0.04F, -0.04F, 1.1F, 1.1F);
            pathGradientFill1.EndColor = System.Drawing.Color.FromArgb(((byte)(224)), ((byte)(224)), ((byte)(224)));
            pathGradientFill1.FocusPoint = new Prodige.Drawing.Vector(0.6F, 0.6F);
            pathGradientFill1.Quality = Prodige.Drawing.Styles.PathGradientQuality.Proof;
            pathGradientFill1.StartColor = System.Drawing.Color.FromArgb(((byte)(54)), ((byte)(54)), ((byte)(78)));
            textAppearance3.FaceName = "Microsoft Sans Serif";
            textAppearance3.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
            textAppearance3.Size = 8F;
            pathGradientFill2.BlendFocus = 0F;
            pathGradientFill2.BlendFocusScale = 1F;
            pathGradientFill2.Bounds = new Prodige.Drawing.FRectangle(-0.01F, -0.01F, 1.02F, 1.02F);
            pathGradientFill2.EndColor = System.Drawing.Color.FromArgb(((byte)(18)), ((byte)(18)), ((byte)(46)));
            pathGradientFill2.FocusPoint = new Prodige.Drawing.Vector(0.35F, 0.35F);
            pathGradientFill2.FocusScaling = new Prodige.Drawing.Scaling(0.75F, 0.75F);
            pathGradientFill2.PathType = Prodige.Drawing.Styles.PathType.Ellipse;
            pathGradientFill2.Quality = Prodige.Drawing.Styles.PathGradientQuality.Proof;
            pathGradientFill2.StartColor = System.Drawing.Color.FromArgb(((byte)(198)), ((byte)(198)), ((byte)(255)));
            pathGradientFill3.FocusPoint = new Prodige.Drawing.Vector(0.5051194F, 0.4160584F);
            pathGradientFill3.PathType = Prodige.Drawing.Styles.PathType.Ellipse;
            pathGradientFill3.StartColor = System.Drawing.Color.FromArgb(((byte)(67)), ((byte)(65)), ((byte)(112)), ((byte)(150)));
            pathGradientFill3.StartOpacity = 0.2627451F;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Face", null, pathGradientFill1, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("TextStyle", null, null, textAppearance3, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Rim", null, pathGradientFill2, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("InnerCircle", null, pathGradientFill3, null, null));
            ((System.ComponentModel.ISupportInitialize)(roundMajorGap1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(minorGap1)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(SelectRect)).EndInit();
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

        public System.Drawing.Font ValuesFont
		{
			get
			{
				// A new Font is built on every read from the label's face name, size and style,
				// and the caller owns it.
				return new System.Drawing.Font(this.pointText1.TextAppearance.FaceName, this.pointText1.TextAppearance.Size, this.pointText1.TextAppearance.FontStyle);
			}
			set
			{
				// Only the style, family name and size are copied, so later changes to the passed
				// Font have no effect.
				pointText1.TextAppearance.FontStyle = value.Style;
				pointText1.TextAppearance.FaceName = value.FontFamily.Name;
				pointText1.TextAppearance.Size = value.Size;
			}
		}

		public System.Drawing.Color ValuesColor
		{
			get
			{
                return ((System.Drawing.Color)(pointText1.TextAppearance.Color));
			}
			set
			{
                (((Prodige.Drawing.Styles.FillParent)(pointText1.TextAppearance)).Color) = value;
			}
		}

		/// <summary>
		/// Write-only: it only shows or hides the range bar; the bar's geometry is left unchanged.
		/// </summary>
		internal bool ShowRange
		{
			set
			{
                RangeArea.Visible = value;
			}
		}
		#region Accessors
		
		internal Shape GetShape()
		{
			return this.polyline1;
		}
		#endregion

        public LanveRel.Visualization.Widgets.ThemeType Theme
        {
            get
            {
                // The getter always returns Prism, and the setter discards the value it is given.
                return LanveRel.Visualization.Widgets.ThemeType.Prism;
            }
            set
            {
                
            }
        }

        public override float GetShapeWidth()
        {
            // This is the stroke width of polyline1 (25 as built), not the horizontal length of
            // the scale.
            return this.polyline1.Stroke.Width;
        }

        public override bool IsCircular()
        {
            return false;
        }


        public override void SetRangeLayout()
        {
            if (Elements == null)
                return;

            for (int i = 0; i < Elements.Count; i++)
            {
                if (Elements[i].Tag != null && Elements[i].Tag is LanveRel.Visualization.Widgets.RangeArea)
                {
                    // A tagged element that is not a Polyline makes this cast throw.
                    Prodige.Drawing.Polyline p = (Prodige.Drawing.Polyline)Elements[i];
                    LanveRel.Visualization.Widgets.RangeArea r = (LanveRel.Visualization.Widgets.RangeArea)Elements[i].Tag;
                    // Only ranges with Min >= 0 and Max > 0 are laid out; any other range keeps
                    // its previous position and width.
                    if (r.Min >= 0 && r.Max > 0)
                    {
                        // A multiplier of zero or less counts as 1. For example, with Multiplier
                        // 10 and a range of 2 to 5, the positions for 20 and 50 are looked up, the
                        // width becomes their difference, X moves to the first position, and Y
                        // stays the same.
                        float mult = this.Multiplier > 0 ? this.Multiplier : 1;
                        double min = this.GetMovmentPosition(r.Min * mult);
                        double max = this.GetMovmentPosition(r.Max * mult);
                        p.Width = (float)(max - min);
                        p.Location = new Prodige.Drawing.Vector((float)min, p.Location.Y);
                    }
                }
            }
        }


		
	}
}
