/*
 * Builds a circular gauge from a backboard ellipse, an inner rim, a translucent top highlight, a
 * classic circular scale, a polygon needle and a center disc, all created and styled in
 * InitializeComponent. The constructor then reads the colors already on those shapes back into the
 * color properties. From then on, each setter pushes its new value into the matching shape and
 * repaints. UpdateView copies the gauge settings onto the scale and adds selection markers tagged
 * "ItemSelection" for the selected parts. OnMouseUp sets which parts are selected, and
 * ClearSelections removes those markers, so BorderColor can route a color to the selected part.
 */
using System;
using System.Drawing;
using LanveRel.Visualization.Widgets.Elements;
using LanveRel.Visualization.Widgets.CommonElements;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using Prism.Runtime.AES.IntelliTheme;
namespace LanveRel.Visualization.Widgets.Indicators.CircularGauges
{
	/// <summary>
	/// Summary description for Guage3.
	/// </summary>
	public class Guage3 : Gauge, ICircularGauge, IGauge, IIndicator
	{
		/// <summary>
		/// InitializeComponent must run first because every later line reads the shapes it creates.
		/// The color properties are seeded from the shapes themselves, so each getter starts out
		/// matching what is drawn.
		/// </summary>
		public Guage3()
		{
			InitializeComponent();
			classicCircularScale2 = new ClassicCircularScale();

			CommonNeedleElements.Add(oNeedle);
			// The second scale copies the first scale's geometry only after InitializeComponent
			// has given the first scale its size and location.
			classicCircularScale2.Size = classicCircularScale1.Size;
			classicCircularScale2.Rotation = classicCircularScale1.Rotation;
			classicCircularScale2.Location = classicCircularScale1.Location;

			ResetAllNeedles();

			// With an empty Areas array, UpdateView's loop runs zero times and the scale gets an
			// empty set of range shapes.
			Areas = new RangeArea[]{};

			// These casts assume the fill types assigned in InitializeComponent. Going through the
			// NiddleColor setter here already darkens the needle's start color, as traced in that
			// setter.
			NiddleColor = ((GradientFill)((PathGradientFill)oNeedle.Fill)).StartColor;
			this.BackColor = ((GradientFill)((PathGradientFill) 
					                                     	this.Styles["Face"].Fill)).EndColor;
			ScaleBackColor = ((GradientFill)((PathGradientFill) ((FillParent)classicCircularScale1.ScaleShape.Stroke).Fill)).StartColor;
			ScaleForeColor = classicCircularScale1.GapColor;
			CenterColor = ((SolidFill)oCenter.Fill).Color;

			classicCircularScale2.TransparentMode = true;
		}

		/// <summary>
		/// Matching markers are gathered into a separate collection first and removed afterwards,
		/// so the Elements collection is never changed while it is being indexed. Only
		/// SelectRectangle elements tagged "ItemSelection", the kind UpdateView adds, are removed.
		/// </summary>
		public override void ClearSelections()
		{
			classicCircularScale1.Selected = false;
			classicCircularScale1.ClearSelections();			
			ClearNeedleSelection();
			this.SelectedElements = SelectedElements.None;
			ElementCollection temp = new ElementCollection();
			for(int i = 0; i < this.Elements.Count; i++)
			{
				if((this.Elements[i] is SelectRectangle) && (this.Elements[i].Tag.ToString()=="ItemSelection"))
				{
					temp.Add(this.Elements[i]);
				}
			}
			for(int i = 0;i < temp.Count; i++)
			{
				this.Elements.Remove(temp[i]);
			}
		}

		/// <summary>
		/// The theme's "Border" entry drives the rim start color, the scale gap color and the
		/// center color. The definitions must hold "Border", "ValuesFont" and "MultiplierFont"
		/// entries of the cast types, or the casts fail.
		/// </summary>
		public override void SetTheme(Prism.Runtime.AES.IntelliTheme.CustomThemeDefinition customDef)
		{
			Color borderColor= (((ThemeBorderDef)customDef.Definitions["Border"]).Color);
			((GradientFill)((PathGradientFill) base.Styles["Rim"].Fill)).StartColor = borderColor;
			ScaleForeColor = borderColor;
			ScaleBackColor = Color.Transparent;
			// The scale shape is rebuilt after ScaleBackColor changes its stroke fill, so the new
			// colors are drawn.
			this.classicCircularScale1.UpdateScaleShape(false);
			this.CenterColor = ((ThemeBorderDef)customDef.Definitions["Border"]).Color;
			this.BackColor = Color.White;
			this.IndicatorFont = ((ThemeFontDef)customDef.Definitions["ValuesFont"]).Font;
			this.IndicatorFontColor = ((ThemeFontDef)customDef.Definitions["ValuesFont"]).Color;
			this.MultiplierFont = ((ThemeFontDef)customDef.Definitions["MultiplierFont"]).Font;
			NiddleColor = Color.Gray;
		}

		/// <summary>
		/// Each entry in Areas gets its own clone of the scale's template RangeShape, with the area
		/// stored in Tag. For example, three areas produce three clones in the same order.
		/// </summary>
		public override void UpdateView()
		{
			Shape[] RangeShapes = new Shape[Areas.Length];
			int i;
			for(i = 0; i < Areas.Length; i++)
			{
				Shape temp = (Shape) classicCircularScale1.RangeShape.Clone();
								
				temp.Tag = Areas[i];
				RangeShapes[i] = temp;
			}
			
			classicCircularScale1.RangeShapes = RangeShapes;

			classicCircularScale1.Min = MinScale;
			classicCircularScale1.Max =  MaxScale;
			classicCircularScale1.Multiplier = Multiplier;
			classicCircularScale1.ShowThreshold = ShowThreshold;
			classicCircularScale1.StartThresholdIncreament = this.StartThresholdIncreament;
			classicCircularScale1.EndThresholdIncreament = this.EndThresholdIncreament;

			// The scale shape is rebuilt only after all the values above are copied, so it uses
			// the new range and threshold settings.
			classicCircularScale1.UpdateScaleShape(false);

			if((this.SelectedElements & SelectedElements.Needle) != SelectedElements.None)
			{
				SelectNeedle();
			}

			if((this.SelectedElements & SelectedElements.CenterCircle) != SelectedElements.None)
			{
				// This marker is centered on the scale's center point by offsetting it by half its
				// own width and height.
				SelectRectangle oRect = new SelectRectangle();
				oRect.Location = new Vector(classicCircularScale1.Center.X- oRect.Width/2,
					classicCircularScale1.Center.Y - oRect.Height/2);                           
				oRect.Visible = true;
				oRect.Tag = "ItemSelection";
				this.Elements.Add(oRect);
			}
			// Two markers are placed on the left and right edges of the backboard, each vertically
			// centered. With Left 9.6, Width 321 and Top 8.8, they sit at x = 9.6 and x = 330.6,
			// at y = 8.8 + 160.5 = 169.3, minus half the marker size.
			if((oSelectedElements & SelectedElements.Background) != SelectedElements.None)
			{
				SelectRectangle oRect = new SelectRectangle();
				oRect.Location = new Vector(oBackboard.Left-oRect.Width/2,
					oBackboard.Top+oBackboard.Height/2-oRect.Height/2);
                oRect.Visible = true;
                oRect.Tag = "ItemSelection";
                this.Elements.Add(oRect);
				oRect = new SelectRectangle();
				oRect.Location = new Vector(oBackboard.Right-oRect.Width/2,
					oBackboard.Top+oBackboard.Height/2-oRect.Height/2);
                oRect.Tag = "ItemSelection";
				oRect.Visible = true;
				this.Elements.Add(oRect);
			}
		}

		private Ellipse oBackboard, oInnerRim;
		private Path oTopHighlight;
		private ClassicCircularScale classicCircularScale1;
		private Polyline oNeedle;	
		private Ellipse oCenter;
		private ClassicCircularScale classicCircularScale2;
		private int oSweepAngle;
		private int oCircleRadius;
		int oTextAngle;

		public int SweepAngle
		{
			get
			{
				return oSweepAngle;
			}
			set
			{
				oSweepAngle=value;
			}
		}
		public int CircleRadius
		{
			get
			{
				return oCircleRadius;
			}
			set
			{
				oCircleRadius=value;
			}
		}
		public int TextAngle
		{
			get
			{
				return oTextAngle;
			}
			set
			{
				oTextAngle=value;
			}
		} 
		
		#region Component Designer generated code
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent() {
			this.oBackboard = new Ellipse();
			this.oInnerRim = new Ellipse();
			this.oTopHighlight = new Path();
			this.classicCircularScale1 = new ClassicCircularScale();
			this.oNeedle = new Polyline();
			this.oCenter = new Ellipse();
			((System.ComponentModel.ISupportInitialize)(this.classicCircularScale1)).BeginInit();
			this.BeginInit();
			// 
			// oBackboard
			// 
			PathGradientFill paintStyle21 = new PathGradientFill();
			paintStyle21.EndColor = System.Drawing.Color.White;
			paintStyle21.FocusPoint = new Vector(0.1751825f, 1.722628f);
			paintStyle21.FocusScaling = new Scaling(0.26F, 0.26F);
			paintStyle21.PathType = PathType.RadialGradient;
			paintStyle21.StartColor = System.Drawing.Color.DimGray;
			this.oBackboard.Fill = paintStyle21;
			this.oBackboard.Location = new Vector(9.600037F, 8.799988F);
			this.oBackboard.Size = new FSize(321F, 321F);
			LinearGradientFill paintStyle22 = new LinearGradientFill();
			paintStyle22.Angle = 90F;
			paintStyle22.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(45)), ((System.Byte)(140)), ((System.Byte)(191)));
			paintStyle22.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(208)), ((System.Byte)(231)), ((System.Byte)(244)));
			Prodige.Drawing.Styles.Stroke strokeStyle16 = new Prodige.Drawing.Styles.Stroke(paintStyle22);
			strokeStyle16.Width = 10F;
			this.oBackboard.Stroke = strokeStyle16;
			// 
			// oInnerRim
			// 
			this.oInnerRim.DrawAction = ShapeDrawAction.Draw;
			this.oInnerRim.Location = new Vector(17.80005F, 17.20001F);
            this.oInnerRim.Size = new FSize(304.2668F, 304.2668F);
			LinearGradientFill paintStyle24 = new LinearGradientFill();
			paintStyle24.Angle = 271F;
			paintStyle24.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(45)), ((System.Byte)(140)), ((System.Byte)(191)));
			paintStyle24.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(208)), ((System.Byte)(231)), ((System.Byte)(244)));
			Prodige.Drawing.Styles.Stroke strokeStyle17 = new Prodige.Drawing.Styles.Stroke(paintStyle24);
			strokeStyle17.Width = 5F;
			this.oInnerRim.Stroke = strokeStyle17;
			// 
			// oTopHighlight
			// 
			this.oTopHighlight.DrawAction = ShapeDrawAction.Fill;
			this.oTopHighlight.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
																					new Prodige.Drawing.PathPoint(315F, 139F, Prodige.Drawing.PointType.Start),
																					new Prodige.Drawing.PathPoint(323F, 194.0001F, Prodige.Drawing.PointType.Corner),
																					new Prodige.Drawing.PathPoint(250.2621F, 168F, Prodige.Drawing.PointType.Bezier),
																					new Prodige.Drawing.PathPoint(170F, 168F),
																					new Prodige.Drawing.PathPoint(89.73808F, 168F, Prodige.Drawing.PointType.Corner),
																					new Prodige.Drawing.PathPoint(17.00002F, 190.9999F, Prodige.Drawing.PointType.Bezier),
																					new Prodige.Drawing.PathPoint(26F, 136F),
																					new Prodige.Drawing.PathPoint(35F, 81F, Prodige.Drawing.PointType.Corner),
																					new Prodige.Drawing.PathPoint(90.7383F, 20.2F, Prodige.Drawing.PointType.Bezier),
																					new Prodige.Drawing.PathPoint(171F, 20.2F),
																					new Prodige.Drawing.PathPoint(251.2621F, 20.2F, Prodige.Drawing.PointType.Corner),
																					new Prodige.Drawing.PathPoint(307F, 84F, Prodige.Drawing.PointType.Bezier),
																					new Prodige.Drawing.PathPoint(315F, 139F, Prodige.Drawing.PointType.End, true)});
			PathGradientFill paintStyle23 = new PathGradientFill();
			paintStyle23.BlendFactors.Add(new Prodige.Drawing.Styles.BlendFactor(0F, 0.5F));
			paintStyle23.BlendFactors.Add(new Prodige.Drawing.Styles.BlendFactor(0F, 0.205F));
			paintStyle23.BlendFactors.Add(new Prodige.Drawing.Styles.BlendFactor(0.402F, 0.333F));
			paintStyle23.BlendFactors.Add(new Prodige.Drawing.Styles.BlendFactor(1F, 1F));
			paintStyle23.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(26)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			paintStyle23.EndOpacity = 0.1019608F;
			paintStyle23.FocusPoint = new Vector(0.4886141F, 0.8613139F);
			paintStyle23.FocusScaling = new Scaling(0.45F, 0.45F);
			paintStyle23.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(87)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			paintStyle23.StartOpacity = 0.3411765F;
			this.oTopHighlight.Fill = paintStyle23;
			// 
			// classicCircularScale1
			// 
			this.classicCircularScale1.EndThresholdIncreament = 0F;
			this.classicCircularScale1.HeavyLoadInterval = 0F;
			this.classicCircularScale1.HeavyLoadValue = 0F;
			this.classicCircularScale1.Interval = 10F;
			this.classicCircularScale1.IsTextInside = false;
			this.classicCircularScale1.Location = new Vector(39.21994F, 42.92682F);
			this.classicCircularScale1.Max = 100F;
			this.classicCircularScale1.Min = 0F;
			this.classicCircularScale1.Multiplier = 1F;
			this.classicCircularScale1.RangeShapes = new Prodige.Drawing.Shape[0];
			this.classicCircularScale1.ShowThreshold = false;
			this.classicCircularScale1.Size = new FSize(260F, 260F);

			this.classicCircularScale1.StartAngle = 100F;
			this.classicCircularScale1.StartThresholdIncreament = 1F;
			this.classicCircularScale1.SweepAngle = 340F;
			this.classicCircularScale1.Tag = "Scale";
			this.classicCircularScale1.Theme = ThemeType.Prism;
			this.classicCircularScale1.TransparentMode = false;
			this.classicCircularScale1.ValuesColor = System.Drawing.Color.Black;
			this.classicCircularScale1.ValuesFont = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
			// 
			// oNeedle
			// 
			this.oNeedle.Closed = true;
			this.oNeedle.DrawAction = ShapeDrawAction.Fill;
			PathGradientFill paintStyle25 = new PathGradientFill(GradientType.ThreeColor);
			paintStyle25.EndColor = System.Drawing.Color.Black;
			paintStyle25.FocusPoint = new Vector(3.770296F, 0.5182482F);
			paintStyle25.FocusScaling = new Scaling(0.65F, 0.65F);
			paintStyle25.PathType = PathType.ThreeColor;
			paintStyle25.StartColor = System.Drawing.Color.Red;
			this.oNeedle.Fill = paintStyle25;
			this.oNeedle.Points.AddRange(new Vector[] {
														  new Vector(167.6725F, 193.224F), 
														  new Vector(166.3618F, 146.0674F), 
														  new Vector(166.6895F, 74.94569F), 
														  new Vector(169.128F, 50.60707F), 
														  new Vector(171.9323F, 74.94569F), 
														  new Vector(173.2431F, 145.6808F), 
														  new Vector(172.5877F, 192.8376F)});
			this.oNeedle.Rotation = 2.821254F;
			this.oNeedle.TransformationReference = new TransformationReference(TransformationReferenceType.Element, 169.5F, 169.5F);
			// 
			// oCenter
			// 
			this.oCenter.DrawAction = ShapeDrawAction.Fill;
			this.oCenter.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.Black);
			this.oCenter.Location = new Vector(152F, 152F);
			this.oCenter.Size = new FSize(35F, 35F);
			// 
			// Guage3
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
																	 this.oBackboard,
																	 this.oInnerRim,
																	 this.oTopHighlight,
																	 this.classicCircularScale1,
																	 this.oNeedle,
																	 this.oCenter});
			((System.ComponentModel.ISupportInitialize)(this.classicCircularScale1)).EndInit();
			this.EndInit();

		}
		#endregion
		/// <summary>
		/// The value is stored in the base class and also written to the scale's ValuesFont.
		/// IndicatorFont reads and writes that same ValuesFont, so setting either one changes both
		/// getters.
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
				this.classicCircularScale1.ValuesFont = value;
				this.RepaintIndicator();
			}
		}

		public override Font IndicatorFont
		{
			get
			{
				return this.classicCircularScale1.ValuesFont;
			}
			set
			{
				this.classicCircularScale1.ValuesFont = value;
				this.RepaintIndicator();
			}
		}
		public override Color IndicatorFontColor
		{
			get
			{
				return this.classicCircularScale1.ValuesColor;
			}
			set
			{
				this.classicCircularScale1.ValuesColor = value;
				this.RepaintIndicator();
			}
		}

		/// <summary>
		/// Any old selection and its markers are cleared first. The first element in the hit
		/// collection that matches a case decides the selection. Background and scale selections
		/// also carry the Border flag, which lets BorderColor edit them. The method returns false
		/// when nothing matches.
		/// </summary>
		public override bool OnMouseUp(int x, int y)
		{
			ClearSelections();
			ElementCollection temp = new ElementCollection();
			if(HitTest(new Vector(x, y), temp))
			{
				for(int i = 0; i < temp.Count; i++)
				{
					if(temp[i] is ClassicCenterCircle)
					{
						this.SelectedElements = SelectedElements.CenterCircle;
						return true;
					}
					if(temp[i] == oNeedle)
					{
						this.SelectedElements = SelectedElements.Needle;
						return true;
					}
					if(temp[i] == oBackboard)
					{
						this.SelectedElements = SelectedElements.Background | SelectedElements.Border;
						return true;
					}
					if(temp[i] is ClassicCircularScale)
					{
						this.classicCircularScale1.Selected = true;
						SelectedElements = SelectedElements.Scale | SelectedElements.Border;
						return true;
					}
				}
			}
			return false;
		}

		public override Color MultiplierFontColor
		{
			get
			{
				return ((FillParent) this.classicCircularScale1.multiplierText.TextAppearance).Color;
			}
			set
			{
				((FillParent) this.classicCircularScale1.multiplierText.TextAppearance).Color = value;
				this.RepaintIndicator();
			}
		}
		public override Font MultiplierFont
		{
			get
			{
				// Each call builds a new Font from the multiplier text's face name, size and
				// style.
				return new Font(this.classicCircularScale1.multiplierText.TextAppearance.FaceName,
					this.classicCircularScale1.multiplierText.TextAppearance.Size,
					this.classicCircularScale1.multiplierText.TextAppearance.FontStyle);
			}
			set
			{
				this.classicCircularScale1.multiplierText.TextAppearance.FaceName = value.FontFamily.Name;
				this.classicCircularScale1.multiplierText.TextAppearance.FontStyle = value.Style;
				this.classicCircularScale1.multiplierText.TextAppearance.Size = value.Size;
				this.RepaintIndicator();
			}
		}

		public override Color CenterColor
		{
			get
			{
				return oCenterColor;
			}
			set
			{
				oCenterColor = value;
				((SolidFill) oCenter.Fill).Color = value;
				this.RepaintIndicator();
			}
		}
		public override Color ScaleBackColor
		{
			get
			{
				return oScaleBackColor;
			}
			set
			{
				oScaleBackColor = value;
				((GradientFill)((PathGradientFill) ((FillParent)classicCircularScale1.ScaleShape.Stroke).Fill)).StartColor = value;
			}
		}
		public override Color ScaleForeColor
		{
			get
			{
				return oScaleForeColor;
			}
			set
			{
				oScaleForeColor = value;
				this.classicCircularScale1.GapColor = value;
				this.RepaintIndicator();
			}
		}
		/// <summary>
		/// The needle's start color is set to the value with each RGB channel lowered by 20 and
		/// clamped at 0, keeping alpha. For example, (A, 100, 10, 30) becomes (A, 80, 0, 10). The
		/// first assignment is then overwritten.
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
				((GradientFill)((PathGradientFill)oNeedle.Fill)).StartColor = value;
				int r = (value.R - 20)>0?(value.R-20):0;
				int g = (value.G - 20)>0?(value.G-20):0;
				int b = (value.B - 20)>0?(value.B-20):0;
				((GradientFill)((PathGradientFill)oNeedle.Fill)).StartColor = Color.FromArgb(value.A , r ,g , b);
				this.RepaintIndicator();
			}
		}

		public override Color BackColor
		{
			get
			{
				return ((GradientFill)((PathGradientFill)this.Styles["Face"].Fill)).EndColor;
			}
			set
			{
				((GradientFill)((PathGradientFill) 
					this.Styles["Face"].Fill)).EndColor = value;
				this.RepaintIndicator();
			}
		}

		public override Color BorderColor
		{
			get
			{
				// The background check comes before the scale check. For a scale selection, the
				// color is read from the end color of the major gap's "Prism" style. In every
				// other case, the rim's start color is returned.
				if((this.SelectedElements & SelectedElements.Background) != SelectedElements.None)
					return ((GradientFill)((PathGradientFill)this.Styles["Rim"].Fill)).StartColor;
				if((this.SelectedElements & SelectedElements.Scale) != SelectedElements.None)
					return ((GradientFill)((PathGradientFill) ((RoundMajorGap)this.classicCircularScale1.MajorGap).Styles["Prism"].Fill)).EndColor;
				return ((GradientFill)((PathGradientFill)this.Styles["Rim"].Fill)).StartColor;
			}
			set
			{
				// During serialization, only the rim color is set. Because OnMouseUp adds Border
				// to both background and scale selections, those selections take the Border
				// branch. Needle and center-circle selections match no branch and only repaint.
				if(OnSerialization == true) 
				{
					((GradientFill)((PathGradientFill)this.Styles["Rim"].Fill)).StartColor = value;
				}
				else if((this.SelectedElements & SelectedElements.Border) != SelectedElements.None)
				{
					base.BorderColor = value;
					((GradientFill)((PathGradientFill) 
						this.Styles["Rim"].Fill)).StartColor = value;
				}
				else
					if((this.SelectedElements & SelectedElements.Background) != SelectedElements.None)
				{											
					((GradientFill)((PathGradientFill) 
						this.Styles["Rim"].Fill)).StartColor = value;
				}
				else
					if((this.SelectedElements & SelectedElements.Scale) != SelectedElements.None)
				{
					ScaleForeColor = value;

					this.classicCircularScale1.GapColor = value;
				}
				this.RepaintIndicator();
			}
		}

		/// <summary>
		/// The getter always returns false, and the setter ignores its value.
		/// </summary>
		public bool ShowBackHighlight
		{
			get
			{
				return false;
			}
			set
			{

			}
		}

	    #region IGauge Members

	    /// <summary>
	    /// The getter always returns false, and the setter stores nothing.
	    /// </summary>
	    public bool ErrorState
	    {
	        get
	        {
	            return false;
            }
            set
            {
            }
	    }

	    #endregion
	}
}
