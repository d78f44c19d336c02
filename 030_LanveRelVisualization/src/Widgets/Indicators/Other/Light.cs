/*
 * Draws a round signal lamp whose face color shows which band a value falls into. The constructor
 * sets three equal bands over 0–100 (red, yellow, green) and builds the shapes and the named
 * styles. The start color of the "Face" fill is the lamp color, so BackColor, ErrorState and
 * UpdateView all work through that one style. UpdateView picks the color from the first value and
 * also adds or removes the selection handles that OnMouseUp and ClearSelections switch on and off,
 * while BorderColor recolors the "Rim" gradient that SetTheme feeds from a theme's Border entry.
 */
using System.Drawing;
using System.ComponentModel;
using LanveRel.Visualization.Widgets.CommonElements;

using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace LanveRel.Visualization.Widgets.Indicators.Other
{
	public class Light : Gauge
	{
        public Light()
		{	
			InitializeComponent();
			// Bands are checked in index order, so a value on a shared bound such as 33.333 lands
			// in the lower band.
			this.Areas = new RangeArea[3];
            //
            this.Areas[0].Min = 0;
            this.Areas[0].Max = 33.333f;
            this.Areas[0].StartColor = Color.Red;
            this.Areas[0].EndColor = Color.Red;
            //
            this.Areas[1].Min = 33.333f;
            this.Areas[1].Max = 66.666f;
            this.Areas[1].StartColor = Color.Yellow;
            this.Areas[1].EndColor = Color.Yellow;
            //
            this.Areas[2].Min = 66.666f;
            this.Areas[2].Max = 100;
            this.Areas[2].StartColor = Color.Green;
            this.Areas[2].EndColor = Color.Green;

		}
		private Path path2;
		private Prodige.Drawing.Ellipse BackBoard;
		private Path path4;
		private Path path5;
		private Path path3;
		private Path path1;
		#region Initialize
		/// <summary>
		/// Builds the rim, the face ellipse, the highlight fill and three glow strokes, adds them
		/// as elements, then registers the styles; the names "Face" and "Rim" must stay as written
		/// because the properties below look them up by name.
		/// </summary>
		private void InitializeComponent()
		{
              path2 = new Path();
		this.BackBoard= new Prodige.Drawing.Ellipse();

		path4 = new Path();
		path5 = new Path();
		path1 = new Path();
		path3 = new Path();

			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// BackHighlight
			// 
			path2.DrawAction = ShapeDrawAction.Fill;
			PathGradientFill pathGradientFill1 = new PathGradientFill();
			pathGradientFill1.EndColor = Color.FromArgb(183, 255, 255, 255);
			pathGradientFill1.EndOpacity = 0.7176471f;
			pathGradientFill1.FocusPoint = new Vector(0.2612848f, -0.05109489f);
			pathGradientFill1.PathType = PathType.InvertRectangle;
			pathGradientFill1.StartColor = Color.FromArgb(0, 255, 255, 255);
			pathGradientFill1.StartOpacity = 0F;
			path2.Fill = pathGradientFill1;
			path2.PathPoints.AddRange(new Prodige.Drawing.PathPoint[]  { 
new Prodige.Drawing.PathPoint(114.3062f, 58.94682f,PointType.Start),
new Prodige.Drawing.PathPoint(113.7018f, 83.98422f,PointType.ControlPoint1),
new Prodige.Drawing.PathPoint(116.504f, 47.5955f,PointType.ControlPoint2),
new Prodige.Drawing.PathPoint(64.49654f, 45.76551f),
new Prodige.Drawing.PathPoint(12.48926f, 43.93555f,PointType.ControlPoint1),
new Prodige.Drawing.PathPoint(5.254028f, 90.82337f,PointType.ControlPoint2),
new Prodige.Drawing.PathPoint(6.099392f, 59.28236f),
new Prodige.Drawing.PathPoint(6.944754f, 27.7412f,PointType.ControlPoint1),
new Prodige.Drawing.PathPoint(31.12218f, 4.420876f,PointType.ControlPoint2),
new Prodige.Drawing.PathPoint(62.12508f, 5.217017f),
new Prodige.Drawing.PathPoint(93.12801f, 6.013157f,PointType.ControlPoint1),
new Prodige.Drawing.PathPoint(114.9103f, 33.9093f,PointType.ControlPoint2),
new Prodige.Drawing.PathPoint(114.3062f, 58.94682f,PointType.Bezier,true)});
			// 
			// BackBoard
			// 
			this.BackBoard.Location = new Vector(5.626053F, 5.009735F);
			this.BackBoard.Size = new Prodige.Drawing.FSize(109F, 109F);
			this.BackBoard.Style = "Face";
			// 
			// ohBackGlow2
			// 
			path4.DrawAction = ShapeDrawAction.Draw;
			path4.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
new Prodige.Drawing.PathPoint(6.2997f, 61.87673f,PointType.Start),
new Prodige.Drawing.PathPoint(5.056944f, 52.67861f,PointType.ControlPoint1),
new Prodige.Drawing.PathPoint(9.641418f, 26.81532f,PointType.ControlPoint2),
new Prodige.Drawing.PathPoint(32.96454f, 13.20551f),
new Prodige.Drawing.PathPoint(56.28767f, -0.4043255f,PointType.ControlPoint1),
new Prodige.Drawing.PathPoint(73.10486f, 8.773952f,PointType.ControlPoint2),
new Prodige.Drawing.PathPoint(81.04129f, 9.992387f)});
			LinearGradientFill linearGradientFill1 = new LinearGradientFill(new Vector(0.5f, 0.5f), new Vector(0.2091144f, 1.024772f), FillCoordinateType.Relative, GradientType.SigmaBell);
			linearGradientFill1.BlendFocus = 1F;
			linearGradientFill1.BlendFocusScale = 1F;
			linearGradientFill1.EndOpacity = 0F;
			linearGradientFill1.StartColor = Color.FromArgb(161, 255, 255, 255);
			linearGradientFill1.StartOpacity = 0.6313726F;
			Stroke stroke1 = new Stroke((Fill)linearGradientFill1);
			stroke1.Width = 1F;
			path4.Stroke = stroke1;
			// 
			// ohBackGlow1
			// 
			path5.DrawAction = ShapeDrawAction.Draw;
			path5.PathPoints.AddRange(new Prodige.Drawing.PathPoint[]  {
new Prodige.Drawing.PathPoint(1.060368f, 58.18624f,PointType.Start),
new Prodige.Drawing.PathPoint(1.060368f, 26.38527f,PointType.ControlPoint1),
new Prodige.Drawing.PathPoint(27.70833f, 0.6140738f,PointType.ControlPoint2),
new Prodige.Drawing.PathPoint(60.58028f, 0.6246628f),
new Prodige.Drawing.PathPoint(63.45326f, 0.6255897f,PointType.ControlPoint1),
new Prodige.Drawing.PathPoint(66.32247f, 0.8277599f,PointType.ControlPoint2),
new Prodige.Drawing.PathPoint(69.16541f, 1.229566f)});
			PathGradientFill pathGradientFill2 = new PathGradientFill(GradientType.SigmaBell);
			pathGradientFill2.BlendFocus = 0F;
			pathGradientFill2.BlendFocusScale = 1F;
			pathGradientFill2.EndColor = Color.FromArgb(0, 255, 255, 255);
			pathGradientFill2.EndOpacity = 0F;
			pathGradientFill2.FocusPoint = new Vector(0.8150381f, 0.2773723f);
			pathGradientFill2.FocusScaling = new Scaling(0.44f, 0.44f);
			pathGradientFill2.PathType = PathType.InvertRectangle;
			pathGradientFill2.StartColor = Color.FromArgb(194, 255, 255, 255);
			pathGradientFill2.StartOpacity = 0.7607843F;
			pathGradientFill2.WrapMode = System.Drawing.Drawing2D.WrapMode.Clamp;
			Stroke stroke2 = new Stroke((Fill)pathGradientFill2);
			stroke2.Width = 1F;
			path5.Stroke = stroke2;
			path5.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.RectangleF, 0.9999998F, 0.1260567F);
			// 
			// ohBackGlow3
			// 
			path1.DrawAction = ShapeDrawAction.Draw;
			path1.PathPoints.AddRange(new Prodige.Drawing.PathPoint[]  {
new Prodige.Drawing.PathPoint(114.9817f, 63.04892f,PointType.Start),
new Prodige.Drawing.PathPoint(113.1467f, 93.45763f,PointType.ControlPoint1),
new Prodige.Drawing.PathPoint(86.93022f, 115.7015f,PointType.ControlPoint2),
new Prodige.Drawing.PathPoint(57.95862f, 115.0436f)});
			LinearGradientFill linearGradientFill2 = new LinearGradientFill(new Vector(0.5f, 0.5f), new Vector(0.0301539f, 0.67101f), FillCoordinateType.Relative, GradientType.SigmaBell);
			linearGradientFill2.BlendFocus = 1F;
			linearGradientFill2.EndOpacity = 0F;
			linearGradientFill2.StartColor = Color.FromArgb(185, 255, 255, 255);
			linearGradientFill2.StartOpacity = 0.7254902F;
			Stroke stroke3 = new Stroke((Fill)linearGradientFill2);
			stroke3.Width = 1F;
			path1.Stroke = stroke3;
			path1.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.RectangleF, 0.5F, 0.5F);
			// 
			// Rim
			// 
		
      path3.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
new Prodige.Drawing.PathPoint(119f, 59.49995f,PointType.Start),
new Prodige.Drawing.PathPoint(119f, 92.36095f,PointType.ControlPoint1),
new  Prodige.Drawing.PathPoint(92.36093f, 119f,PointType.ControlPoint2),
new Prodige.Drawing.PathPoint(59.50005f, 119f),
new Prodige.Drawing.PathPoint(26.63902f, 119f,PointType.ControlPoint1),
new  Prodige.Drawing.PathPoint(0f, 92.36095f,PointType.ControlPoint2),
new Prodige.Drawing.PathPoint(0f, 59.49995f),
new Prodige.Drawing.PathPoint(0f, 26.63904f,PointType.ControlPoint1),
new  Prodige.Drawing.PathPoint(26.63902f, 0f,PointType.ControlPoint2),
new Prodige.Drawing.PathPoint(59.50005f, 0f),
new Prodige.Drawing.PathPoint(92.36093f, 0f,PointType.ControlPoint1),
new  Prodige.Drawing.PathPoint(119f, 26.63904f,PointType.ControlPoint2),
new Prodige.Drawing.PathPoint(119f, 59.49995f,PointType.Bezier,true),
new Prodige.Drawing.PathPoint(114.157f, 59.67294f,PointType.Start),
new Prodige.Drawing.PathPoint(114.157f, 89.76357f,PointType.ControlPoint1),
new  Prodige.Drawing.PathPoint(89.7637f, 114.157f,PointType.ControlPoint2),
new Prodige.Drawing.PathPoint(59.67308f, 114.157f),
new Prodige.Drawing.PathPoint(29.58227f, 114.157f,PointType.ControlPoint1),
new  Prodige.Drawing.PathPoint(5.189018f, 89.76357f,PointType.ControlPoint2),
new Prodige.Drawing.PathPoint(5.189018f, 59.67294f),
new Prodige.Drawing.PathPoint(5.189018f, 29.5822f,PointType.ControlPoint1),
new  Prodige.Drawing.PathPoint(29.58227f, 5.18891f,PointType.ControlPoint2),
new Prodige.Drawing.PathPoint(59.67308f, 5.18891f),
new Prodige.Drawing.PathPoint(89.7637f, 5.18891f,PointType.ControlPoint1),
new  Prodige.Drawing.PathPoint(114.157f, 29.5822f,PointType.ControlPoint2),
new Prodige.Drawing.PathPoint(114.157f, 59.67294f,PointType.Bezier,true)});
			this.path3.Style = "Rim";


			this.Elements.AddRange(new Prodige.Drawing.Element[] {
																	 this.path3,
                                                                     this.BackBoard,
                                                                     this.path2,
																	 this.path4,
																	 this.path5,
																	 this.path1});





			PathGradientFill oDefaultTick2 = new PathGradientFill();
			oDefaultTick2.EndColor = Color.FromArgb(255,255,192);
			oDefaultTick2.FocusPoint = new Vector(0.3378839f, 0.620438f);
			oDefaultTick2.PathType = PathType.CircleWithHole;
			oDefaultTick2.StartColor = Color.Yellow;

			this.Styles.Add(new Style("Light", null, oDefaultTick2, null, null));


Stroke oDefaultStroke = new Stroke(Color.DarkGray);
oDefaultStroke.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
		oDefaultStroke.TransformWidth = false;
oDefaultStroke.Width = 0;

PathGradientFill oDefaultFill = new PathGradientFill();
oDefaultFill.Bounds = new FRectangle(-0.04f,-0.04f,1.1f,1.1f);
oDefaultFill.EndColor = Color.FromArgb(244,255,255,255);
oDefaultFill.EndOpacity = 0.9568627f;
oDefaultFill.FocusPoint = new Vector(0.8532423f, 1.306569f);
oDefaultFill.FocusScaling = new Prodige.Drawing.Scaling(0.17f, 0.17f);
oDefaultFill.PathType = PathType.InvertRectangle;
oDefaultFill.Quality = PathGradientQuality.Normal;
oDefaultFill.StartColor = Color.Gray;

			Stroke innerStroke = new Stroke(Color.FromArgb(0xed,Color.DarkGray));
			innerStroke.Width = 0;

			LinearGradientFill oInnerCircleFill = new LinearGradientFill(new Vector(0.5f, 0.5f), new Vector(0.8280295f, 0.8773547f), FillCoordinateType.Relative, GradientType.Linear);
			oInnerCircleFill.EndColor = Color.FromArgb(0xff,211,211,211);
			oInnerCircleFill.StartColor = Color.White;
			

			this.Styles.Add(new Style("Face", oDefaultStroke, oDefaultFill, null, null));
			this.Styles.Add(new Style("Rim", innerStroke, oInnerCircleFill, null, null));
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}

		#endregion

		#region Member Overrides
        /// <summary>
        /// Indica si el indicador esta en estado de error
        /// </summary>
        public override bool ErrorState
        {
            get
            {
                return base.ErrorState;
            }
            set
            {
                base.ErrorState = value;
                // Only a true value changes the color; clearing the error leaves it gray until
                // UpdateView sets it again.
                if (value== true)
                {
                    ((PathGradientFill)this.Styles["Face"].Fill).StartColor = System.Drawing.Color.Gray;
                }

            }
        }

        /// <summary>
        /// Limpia la seleccin actual
        /// </summary>
        public override void ClearSelections()
		{
			oSelectedElements = SelectedElements.None;
			this.UpdateView();
		}
        /// <summary>
        /// Controla las opciones de seleccin del indicador al hacer click derecho sobre l
        /// </summary>
        /// <param name="x">Posicin en el eje horizontal del punto seleccionado</param>
        /// <param name="y">Posicin en el eje vertical del punto seleccionado</param>
		public override bool OnMouseUp(int x, int y)
		{
			this.ClearSelections();
			Prodige.Drawing.ElementCollection elements = new Prodige.Drawing.ElementCollection();
			// Any hit element selects the whole indicator, since the loop returns on its first
			// pass.
			if (HitTest(new Prodige.Drawing.Vector(x,y), elements))
			{
				for(int i=0;i<elements.Count;i++)
				{
					this.SelectedElements = SelectedElements.All;
					return true;
				}
			}
			return false;

		}

        #endregion

		#region Appearance
        public override Color BorderColor
		{
			get
			{
				return ((LinearGradientFill)(this.Styles["Rim"].Fill as LinearGradientFill)).StartColor;
			}
			set
			{
				//Border Color Processing
					((LinearGradientFill)(this.Styles["Rim"].Fill as LinearGradientFill)).StartColor = value;
				((LinearGradientFill)(this.Styles["Rim"].Fill as LinearGradientFill)).EndColor = Prism.Runtime.Base.CommonFunctions.GetDarkerColor(value,20);
				RepaintIndicator();
			}
		}
		public override void UpdateView() 
		{
			if(this.Areas.Length>0)
			{
				if(this.oValues.Length>0)
				{
					// A zero or negative Multiplier counts as 1, and band bounds and scale limits
					// are all scaled by it, so with Multiplier 2 a value of 100 is tested against
					// yellow 66.666–133.332 and shows yellow.
					float multiplier = this.Multiplier > 0f ? this.Multiplier : 1f;
					// Values outside the scaled scale show black, values inside but in no band
					// show light gray, and an empty value or band list also gives light gray.
					if(this.oValues[0]>this.MaxScale*multiplier )
					{
						this.BackColor = Color.Black;
					}
					else if(this.oValues[0]<this.MinScale*multiplier )
					{
						this.BackColor = Color.Black;
					}
					else
					{
						bool contains = false;
						for(int i=0;i<this.Areas.Length ; i++)
						{
							RangeArea r = this.Areas[i];
							if(this.oValues[0]>=r.Min*multiplier && this.oValues[0]<=r.Max*multiplier)
							{
								this.BackColor  = r.StartColor;
								contains = true;
								break;
							}
						}
						if(!contains)
						{
							this.BackColor  = Color.LightGray;
						}
					}
				}
				else
				{
					this.BackColor  = Color.LightGray;
				}
			}
			else
			{
				this.BackColor = Color.LightGray;
			}
			//
			if(((int)(this.oSelectedElements & LanveRel.Visualization.Widgets.SelectedElements.Background)!=0))
			{
				SelectRectangle testRect1 = new SelectRectangle();
				// Two handles go at the middle of the face's left and right edges, each centered
				// on that point by subtracting half its size.
				testRect1.Location = new Vector(this.BackBoard.Left-testRect1.Width/2,this.BackBoard.Top+ this.BackBoard.Height/2-testRect1.Height/2);
				testRect1.Visible =true;
				testRect1.Tag ="BackgroundSelection";
				this.Elements.Add(testRect1);
				testRect1 = new SelectRectangle();
                testRect1.Location = new Vector(this.BackBoard.Right - testRect1.Width / 2, this.BackBoard.Top + this.BackBoard.Height / 2 - testRect1.Height / 2);
				testRect1.Tag ="BackgroundSelection";
				testRect1.Visible =true;
				this.Elements.Add(testRect1);
			}
			else
			{
				// Matches are gathered first and removed afterwards so Elements is not changed
				// while it is being walked by index.
				Prodige.Drawing.ElementCollection delete= new Prodige.Drawing.ElementCollection();
				for(int i=0;i<this.Elements.Count;i++)
				{

					if(this.Elements[i] is SelectRectangle  && this.Elements[i].Tag.ToString()=="BackgroundSelection")
					{
						delete.Add(this.Elements[i]);
					}
				}
				while(delete.Count>0)
				{
					delete[0].RemoveFromParent();
					delete.Remove(delete[0]);
				}
			}


		}

		#endregion
		
		#region Options
        /// <summary>
        /// Indica si el fondo del indicador debe resaltarse
        /// </summary>
        public override bool ShowBackHighlight
        {
            get
            {
                return base.ShowBackHighlight;
            }
            set
            {
                base.ShowBackHighlight = value;
                path2.Visible = value; 
            }

        }

		public override Color BackColor
		{
			get
			{
				return ((PathGradientFill)(this.Styles["Face"].Fill as PathGradientFill)).StartColor;
			}
			set
			{
				((PathGradientFill)(this.Styles["Face"].Fill as PathGradientFill)).StartColor = value;
			}

		}
		#endregion

		public override void SetTheme(Prism.Runtime.AES.IntelliTheme.CustomThemeDefinition customDef)
		{
			// The theme definition must hold a ThemeBorderDef under "Border"; the cast throws
			// otherwise.
			this.BorderColor =((Prism.Runtime.AES.IntelliTheme.ThemeBorderDef)customDef.Definitions["Border"]).Color;
		}

	}
}
