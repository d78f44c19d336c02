/*
 * Draws a round dial that shows one number as text in the middle of a circular face, built from
 * fixed vector shapes: an ellipse face, a rim path, several highlight paths and a shadowed text
 * element. The constructor builds the shapes and named styles, sets the value to zero, and calls
 * UpdateView. UpdateView rebuilds the element list and adds two selection handles when the
 * Background flag is selected. Setting Values or TextValues rewrites the text and calls
 * UpdateView, while the colour and font setters edit styles or the text appearance and then
 * repaint through the hosting canvas. When the bounds change, SetBoundsCore scales every shape
 * except the text and the handles, places the handles on the face's edges and re-centres the text.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using Prodige.Drawing;
using Prodige.Drawing.Styles;

using Prism;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Widgets.Indicators;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;
using LanveRel.Visualization.Widgets.CommonElements;


using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Base;
using Prism.Runtime.AES.IntelliTheme;
using Prism.Runtime.AES;


using ItemSelectionDefinition = LanveRel.Visualization.Canvas.Themes.ItemSelectionDefinition;
using ThemeBorderDef = Prism.Runtime.AES.IntelliTheme.ThemeBorderDef;
using ThemeColorDef = Prism.Runtime.AES.IntelliTheme.ThemeColorDef;
using ThemeFontDef = Prism.Runtime.AES.IntelliTheme.ThemeFontDef;
using CustomThemeDefinition = Prism.Runtime.AES.IntelliTheme.CustomThemeDefinition;
using CommonFunctions = Prism.Runtime.Base.CommonFunctions;


namespace LanveRel.Visualization.Widgets.Indicators.Other
{
	/// <summary>
	/// Summary description for RoundNumber.
	/// </summary>
	public class RoundNumber: Picture, IIndicator
	{


        #region Fields

     
        //Text elements 
        private ShadowText ValueText;

        /// <summary>
        /// Mirrors the visibility of the HightLight overlay and is kept in step by
        /// ShowBackHighlight.
        /// </summary>
        private bool oShowBackHighlight = true;
        /// <summary>
        /// Holds the first element last passed to Values, or 0 when that array was empty.
        /// </summary>
        private double oValue;
        private string oTextValue;
        /// <summary>
        /// Stored and returned by MinScale and MaxScale; setting them only triggers UpdateView and
        /// does not change the displayed text.
        /// </summary>
        private float oMinScale=0F, oMaxScale=100F;
        private bool oOnSerialization =false;
        
        private Ellipse Background;
        private Path HightLight;
        private Path Frame;
        private Path BackgroundHighlight;
        private Path FrameTopHighlight;
        private Path FrameButtomHighlight;
        /// <summary>
        /// Records the last value written to ErrorState; the setter's visible effect is on
        /// ValueText.
        /// </summary>
        private bool oErrorState = false;
        /// <summary>
        /// Set true by the constructor and cleared by the first SetBoundsCore call with new bounds,
        /// so the text outline choice runs once.
        /// </summary>
        private bool oOnLoad = false;
     
        /// <summary>
        /// Selection flags. UpdateView tests only the Background bit, and OnMouseUp sets Caption.
        /// </summary>
        private LanveRel.Visualization.Widgets.SelectedElements oSelectedElements;

        #endregion //Fields

        #region Constructor


        /// <summary>
        /// Crea un elemento
        /// </summary>
        public RoundNumber()
        {
            // Must run first, because the Values setter writes ValueText.Text and UpdateView reads
            // Background and the other shapes, which are null until created here.
            InitializeComponent();
            oMinScale = 0;
            oMaxScale = 100;
            // A one-element zero array sets oValue to 0 and replaces the placeholder text from
            // InitializeComponent with "0".
            double[] vals = {0};
            Values = vals;
          
            oOnLoad =true;
            UpdateView();
            UpdateTextSize();
        }

        #endregion //Constructor
	
        #region InitializeComponent
        /// <summary>
		/// Método necesario para admitir el Diseñador, no se puede modiChar
		/// el contenido del método con el editor de código.
		/// </summary>
		void InitializeComponent()
		{
			this.Background = new Prodige.Drawing.Ellipse();
			this.HightLight = new Prodige.Drawing.Path();
			this.Frame = new Prodige.Drawing.Path();
			this.BackgroundHighlight = new Prodige.Drawing.Path();
			this.FrameTopHighlight = new Prodige.Drawing.Path();
			this.FrameButtomHighlight = new Prodige.Drawing.Path();
			this.ValueText = new LanveRel.Visualization.Widgets.CommonElements.ShadowText();
			((System.ComponentModel.ISupportInitialize)(this.ValueText)).BeginInit();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// Background
			// 
			this.Background.Location = new Prodige.Drawing.Vector(10.23386F, 11.13687F);
			this.Background.Size = new Prodige.Drawing.FSize(178.4033F, 178.7433F);
			this.Background.Style = "Face";
			// 
			// HightLight
			// 
			this.HightLight.DrawAction = Prodige.Drawing.ShapeDrawAction.FillOnly;
			PathGradientFill pathGradientFill1 = new PathGradientFill();
			pathGradientFill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(183)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			pathGradientFill1.EndOpacity = 0.7176471F;
			pathGradientFill1.FocusPoint = new Prodige.Drawing.Vector(0.2612848F, -0.05109489F);
			pathGradientFill1.PathType = Prodige.Drawing.Styles.PathType.Radial;
			pathGradientFill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			pathGradientFill1.StartOpacity = 0F;
			this.HightLight.Fill = pathGradientFill1;
			this.HightLight.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
						new Prodige.Drawing.PathPoint(188.4288F, 100.0953F, Prodige.Drawing.PointType.Start),
						new Prodige.Drawing.PathPoint(187.4351F, 141.5818F, Prodige.Drawing.PointType.Control1),
						new Prodige.Drawing.PathPoint(192.0427F, 81.28642F, Prodige.Drawing.PointType.Control2),
						new Prodige.Drawing.PathPoint(106.5303F, 78.25417F),
						new Prodige.Drawing.PathPoint(21.01828F, 75.22198F, Prodige.Drawing.PointType.Control1),
						new Prodige.Drawing.PathPoint(9.121881F, 152.9142F, Prodige.Drawing.PointType.Control2),
						new Prodige.Drawing.PathPoint(10.51185F, 100.6513F),
						new Prodige.Drawing.PathPoint(11.90182F, 48.38821F, Prodige.Drawing.PointType.Control1),
						new Prodige.Drawing.PathPoint(51.65508F, 9.746896F, Prodige.Drawing.PointType.Control2),
						new Prodige.Drawing.PathPoint(102.6308F, 11.06608F),
						new Prodige.Drawing.PathPoint(153.607F, 12.38527F, Prodige.Drawing.PointType.Control1),
						new Prodige.Drawing.PathPoint(189.4222F, 58.60861F, Prodige.Drawing.PointType.Control2),
						new Prodige.Drawing.PathPoint(188.4288F, 100.0953F, Prodige.Drawing.PointType.End, true)});
			// 
			// Frame
			// 
			this.Frame.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
						new Prodige.Drawing.PathPoint(198F, 100.0687F, Prodige.Drawing.PointType.Start),
						new Prodige.Drawing.PathPoint(198F, 154.6054F, Prodige.Drawing.PointType.Control1),
						new Prodige.Drawing.PathPoint(153.7892F, 198.8165F, Prodige.Drawing.PointType.Control2),
						new Prodige.Drawing.PathPoint(99.2522F, 198.8165F),
						new Prodige.Drawing.PathPoint(44.71502F, 198.8165F, Prodige.Drawing.PointType.Control1),
						new Prodige.Drawing.PathPoint(0.5040283F, 154.6054F, Prodige.Drawing.PointType.Control2),
						new Prodige.Drawing.PathPoint(0.5040283F, 100.0687F),
						new Prodige.Drawing.PathPoint(0.5040283F, 45.5316F, Prodige.Drawing.PointType.Control1),
						new Prodige.Drawing.PathPoint(44.71502F, 1.320643F, Prodige.Drawing.PointType.Control2),
						new Prodige.Drawing.PathPoint(99.2522F, 1.320643F),
						new Prodige.Drawing.PathPoint(153.7892F, 1.320643F, Prodige.Drawing.PointType.Control1),
						new Prodige.Drawing.PathPoint(198F, 45.5316F, Prodige.Drawing.PointType.Control2),
						new Prodige.Drawing.PathPoint(198F, 100.0687F, Prodige.Drawing.PointType.End, true),
						new Prodige.Drawing.PathPoint(188.9155F, 100.6437F, Prodige.Drawing.PointType.Start),
						new Prodige.Drawing.PathPoint(188.3593F, 152.0727F, Prodige.Drawing.PointType.Control1),
						new Prodige.Drawing.PathPoint(146.5671F, 189.9603F, Prodige.Drawing.PointType.Control2),
						new Prodige.Drawing.PathPoint(99.3926F, 189.9603F),
						new Prodige.Drawing.PathPoint(52.21816F, 189.9603F, Prodige.Drawing.PointType.Control1),
						new Prodige.Drawing.PathPoint(10.64737F, 147.4247F, Prodige.Drawing.PointType.Control2),
						new Prodige.Drawing.PathPoint(9.955864F, 99.53926F),
						new Prodige.Drawing.PathPoint(9.264308F, 51.65386F, Prodige.Drawing.PointType.Control1),
						new Prodige.Drawing.PathPoint(51.32066F, 11.25829F, Prodige.Drawing.PointType.Control2),
						new Prodige.Drawing.PathPoint(99.15476F, 10.91576F),
						new Prodige.Drawing.PathPoint(146.9892F, 10.57325F, Prodige.Drawing.PointType.Control1),
						new Prodige.Drawing.PathPoint(189.4713F, 49.21465F, Prodige.Drawing.PointType.Control2),
						new Prodige.Drawing.PathPoint(188.9155F, 100.6437F, Prodige.Drawing.PointType.End, true)});
			this.Frame.Style = "Rim";
			// 
			// BackgroundHighlight
			// 
			this.BackgroundHighlight.DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
			this.BackgroundHighlight.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
						new Prodige.Drawing.PathPoint(36.20342F, 86.05948F, Prodige.Drawing.PointType.Start),
						new Prodige.Drawing.PathPoint(34.63321F, 76.91159F, Prodige.Drawing.PointType.Control1),
						new Prodige.Drawing.PathPoint(38.29179F, 50.90115F, Prodige.Drawing.PointType.Control2),
						new Prodige.Drawing.PathPoint(61.11435F, 36.46769F),
						new Prodige.Drawing.PathPoint(83.9369F, 22.03419F, Prodige.Drawing.PointType.Control1),
						new Prodige.Drawing.PathPoint(101.0709F, 30.60648F, Prodige.Drawing.PointType.Control2),
						new Prodige.Drawing.PathPoint(109.0458F, 31.54093F)});
			this.BackgroundHighlight.Rotation = 2.045125F;
			this.BackgroundHighlight.Scaling = new Prodige.Drawing.Scaling(1.656981F, 1.656981F);
			this.BackgroundHighlight.Shearing = -8.271331E-10F;
			LinearGradientFill linearGradientFill1 = new LinearGradientFill(new Prodige.Drawing.Vector(0.5F, 0.5F), new Prodige.Drawing.Vector(0.2091144F, 1.024772F), Prodige.Drawing.Styles.FillCoordinateType.Relative, Prodige.Drawing.Styles.GradientType.Center);
			linearGradientFill1.BlendFocus = 1F;
			linearGradientFill1.BlendFocusScale = 1F;
			linearGradientFill1.EndOpacity = 0F;
			linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(161)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			linearGradientFill1.StartOpacity = 0.6313726F;
			Stroke stroke1 = new Stroke(linearGradientFill1);
			stroke1.Width = 1F;
			this.BackgroundHighlight.Stroke = stroke1;
			// 
			// FrameTopHighlight
			// 
			this.FrameTopHighlight.DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
			this.FrameTopHighlight.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
						new Prodige.Drawing.PathPoint(100.8778F, 145.6241F, Prodige.Drawing.PointType.Start),
						new Prodige.Drawing.PathPoint(78.96309F, 145.6241F, Prodige.Drawing.PointType.Control1),
						new Prodige.Drawing.PathPoint(61.19778F, 124.1338F, Prodige.Drawing.PointType.Control2),
						new Prodige.Drawing.PathPoint(61.19777F, 97.6242F),
						new Prodige.Drawing.PathPoint(61.19777F, 95.30727F, Prodige.Drawing.PointType.Control1),
						new Prodige.Drawing.PathPoint(61.33644F, 92.99336F, Prodige.Drawing.PointType.Control2),
						new Prodige.Drawing.PathPoint(61.61271F, 90.70067F)});
			this.FrameTopHighlight.Rotation = 90F;
			this.FrameTopHighlight.Scaling = new Prodige.Drawing.Scaling(2.404491F, 2.054656F);
			this.FrameTopHighlight.Shearing = -0.000322635F;
			PathGradientFill pathGradientFill2 = new PathGradientFill(Prodige.Drawing.Styles.GradientType.Center);
			pathGradientFill2.BlendFocus = 0F;
			pathGradientFill2.BlendFocusScale = 1F;
			pathGradientFill2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			pathGradientFill2.EndOpacity = 0F;
			pathGradientFill2.FocusPoint = new Prodige.Drawing.Vector(0.8150381F, 0.2773723F);
			pathGradientFill2.FocusScaling = new Prodige.Drawing.Scaling(0.44F, 0.44F);
			pathGradientFill2.PathType = Prodige.Drawing.Styles.PathType.Radial;
			pathGradientFill2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(194)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			pathGradientFill2.StartOpacity = 0.7607843F;
			pathGradientFill2.WrapMode = System.Drawing.Drawing2D.WrapMode.Clamp;
			Stroke stroke2 = new Stroke(pathGradientFill2);
			stroke2.Width = 1F;
			this.FrameTopHighlight.Stroke = stroke2;
			this.FrameTopHighlight.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.Linear, 0.9999998F, 0.1260567F);
			// 
			// FrameButtomHighlight
			// 
			this.FrameButtomHighlight.DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
			this.FrameButtomHighlight.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
						new Prodige.Drawing.PathPoint(190.1913F, 105.2355F, Prodige.Drawing.PointType.Start),
						new Prodige.Drawing.PathPoint(187.151F, 155.6223F, Prodige.Drawing.PointType.Control1),
						new Prodige.Drawing.PathPoint(143.7107F, 192.4797F, Prodige.Drawing.PointType.Control2),
						new Prodige.Drawing.PathPoint(95.70518F, 191.3897F)});
			LinearGradientFill linearGradientFill2 = new LinearGradientFill(new Prodige.Drawing.Vector(0.5F, 0.5F), new Prodige.Drawing.Vector(0.0301539F, 0.67101F), Prodige.Drawing.Styles.FillCoordinateType.Relative, Prodige.Drawing.Styles.GradientType.Center);
			linearGradientFill2.BlendFocus = 1F;
			linearGradientFill2.EndOpacity = 0F;
			linearGradientFill2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(185)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			linearGradientFill2.StartOpacity = 0.7254902F;
			Stroke stroke3 = new Stroke(linearGradientFill2);
			stroke3.Width = 1F;
			this.FrameButtomHighlight.Stroke = stroke3;
			this.FrameButtomHighlight.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.Linear, 0.5F, 0.5F);
			// 
			// ValueText
			// 
			this.ValueText.Location = new Prodige.Drawing.Vector(100F, 100F);
			this.ValueText.ShadowColor = System.Drawing.Color.White;
			this.ValueText.ShadowDistance = 0.5F;
			this.ValueText.Text = "15.56";
			TextAppearance textAppearance1 = new TextAppearance(System.Drawing.Color.Black);
			textAppearance1.FaceName = "Microsoft Sans Serif";
			textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.AntiAlias;
			textAppearance1.Size = 14F;
			textAppearance1.Stroke = new Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(150)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))));
			textAppearance1.StrokeVisible = true;
			this.ValueText.TextAppearance = textAppearance1;
			this.ValueText.TextStyle = "";
			// 
			// Indicator
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
						this.Background,
						this.Frame,
						this.BackgroundHighlight,
						this.FrameTopHighlight,
						this.FrameButtomHighlight,
						this.ValueText,
						this.HightLight});
			Stroke stroke4 = new Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255))))));
			stroke4.EndCap = System.Drawing.Drawing2D.LineCap.Round;
			stroke4.StartCap = System.Drawing.Drawing2D.LineCap.Round;
			stroke4.Width = 1F;
			Stroke stroke5 = new Stroke(System.Drawing.Color.DarkGray);
			stroke5.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
			stroke5.TransformWidth = false;
			stroke5.Width = 0F;
			PathGradientFill pathGradientFill3 = new PathGradientFill();
			pathGradientFill3.Bounds = new Prodige.Drawing.FRectangle(-0.04F, -0.04F, 1.1F, 1.1F);
			pathGradientFill3.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			pathGradientFill3.EndOpacity = 0.9568627F;
			pathGradientFill3.FocusPoint = new Prodige.Drawing.Vector(0.8532423F, 1.306569F);
			pathGradientFill3.FocusScaling = new Prodige.Drawing.Scaling(0.17F, 0.17F);
			pathGradientFill3.PathType = Prodige.Drawing.Styles.PathType.Radial;
			pathGradientFill3.Quality = Prodige.Drawing.Styles.PathGradientQuality.BQ1_High;
			pathGradientFill3.StartColor = System.Drawing.Color.Gray;
			Stroke pathStroke = new Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(237)))), ((int)(((byte)(169)))), ((int)(((byte)(169)))), ((int)(((byte)(169))))));
			pathStroke.Width = 0F;
			LinearGradientFill linearGradientFill3 = new LinearGradientFill(new Prodige.Drawing.Vector(0.5F, 0.5F), new Prodige.Drawing.Vector(0.8280295F, 0.8773547F), Prodige.Drawing.Styles.FillCoordinateType.Relative, Prodige.Drawing.Styles.GradientType.Normal);
			linearGradientFill3.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(211)))), ((int)(((byte)(211)))));
			linearGradientFill3.StartColor = System.Drawing.Color.White;
			// 
			// Styles
			// 
			this.Styles.Add(new Prodige.Drawing.Styles.Style("Numeral", null, new Prodige.Drawing.Styles.SolidFill(0F), null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("Second", stroke4, null, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("Face", stroke5, pathGradientFill3, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("Rim", pathStroke, linearGradientFill3, null, null));
			((System.ComponentModel.ISupportInitialize)(this.ValueText)).EndInit();
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
        #endregion

        #region IIndicator

        #region UpdateView
        /// <summary>
        /// Clears and refills the child list in a fixed order with ValueText last, which also
        /// discards any handles added earlier; handles are then re-added only when the Background
        /// flag is set.
        /// </summary>
        public void UpdateView()
        {
            Elements.Clear();
            Elements.AddRange(new Element[]{Frame,
												FrameTopHighlight,
												FrameButtomHighlight,
												Background,                                                
												BackgroundHighlight,
												HightLight,
                                               ValueText});


            LanveRel.Visualization.Widgets.CommonElements.SelectRectangle selRect;
            // Each handle is centred on an edge of the face; with face Left 10, Top 11, Height 178
            // and a 6 by 6 handle, the left one sits at (7, 97).
            if ((oSelectedElements & LanveRel.Visualization.Widgets.SelectedElements.Background) != 0)
            {
                selRect = new LanveRel.Visualization.Widgets.CommonElements.SelectRectangle();
                selRect.Location = new Vector(Background.Left - selRect.Width / 2, Background.Top + Background.Height / 2 - selRect.Height / 2);
                
          
                selRect.Visible = true;
                // The tag marks these handles for the removal loop below; SetBoundsCore finds them
                // by type and order instead.
                selRect.Tag = "BackgroundSelection";

                Elements.Add(selRect);

                selRect = new SelectRectangle();

                selRect.Location = new Vector(Background.Right - selRect.Width / 2, Background.Top + Background.Height / 2 - selRect.Height / 2);
                
                selRect.Tag = "BackgroundSelection";
                 selRect.Visible = true;

                Elements.Add(selRect);


            }
            else
            {
                // Matches are gathered first and removed afterwards, because removing during the
                // indexed loop would shift later elements and skip some. Every SelectRectangle
                // needs a non-null Tag for the ToString call.
                ElementCollection toDel = new ElementCollection();
                for (int i = 0; i < this.Elements.Count; i++)
                {
                    if (this.Elements[i] is SelectRectangle && this.Elements[i].Tag.ToString() == "BackgroundSelection")
                    {
                        toDel.Add(this.Elements[i]);
                    }
                }

                while (toDel.Count > 0)
                {
                    toDel[0].RemoveFromParent();
                    toDel.Remove(toDel[0]);
                }

            }

        }
        #endregion

        #region AlignText
        /// <summary>
        /// Always reports centred text; assignments are ignored.
        /// </summary>
        public Prism.Runtime.Base.TextAlignment AlignText
        {
            get
            {
                return Prism.Runtime.Base.TextAlignment.Center;

            }
            set
            {
            }
            
        }
        #endregion //AlignText
        #region ShowBackHighlight
        public bool ShowBackHighlight 
		{
			get { return oShowBackHighlight;}
			// Only the radial HightLight overlay is toggled; the other highlight paths stay
			// visible.
			set {oShowBackHighlight = value; HightLight.Visible=value;}
		}
        #endregion //ShowBackHighlight

        #region ErrorState
        public bool ErrorState
		{
			get {return false;}
			// True hides the value text and false shows it again; the getter returns false
			// regardless.
			set
			{
				oErrorState = value;
                
				if (value)
				{
                    ValueText.Visible = false;
				}
				else
				{
                    ValueText.Visible = true;
				}
			}
		}
        #endregion //ErrorState

        #region SetThemeSelectionColor
        /// <summary>
        /// Empty body, so theme selection colours have no effect on this dial.
        /// </summary>
        public virtual void SetThemeSelectionColor( ItemSelectionDefinition itemSelectionDefinition )
        {
        }
        #endregion //SetThemeSelectionColor

        #region IndicatorFontColor
        public virtual System.Drawing.Color IndicatorFontColor
		{
		    // Assumes ValueText.TextAppearance is a TextAppearance, as InitializeComponent sets
		    // it.
		    get { return ((TextAppearance)this.ValueText.TextAppearance).Color; }
		    set
		    {
		        ((TextAppearance)this.ValueText.TextAppearance).Color = value;
		            
                RepaintIndicator();
            }

		}
        #endregion //IndicatorFontColor

        #region OnSerialization
        public bool OnSerialization
		{
			get {return oOnSerialization;}
			set {oOnSerialization = value;}
		}
        #endregion //OnSerialization

        #region OnMouseUp
        /// <summary>
        /// Clears the selection first, which removes any handles through UpdateView. Any hit then
        /// selects Caption and returns true, but no handles are drawn because UpdateView is not
        /// called again and tests only Background.
        /// </summary>
        public bool OnMouseUp(int x, int y)
        {
			ClearSelections();
			ElementCollection hits = new ElementCollection();

            if (HitTest(new Vector(x, y), hits))
            {
                if (hits.Count > 0)
                {
                    SelectedElements = LanveRel.Visualization.Widgets.SelectedElements.Caption;
                    return true;
                }
            }

            return false;
        }
        #endregion //OnMouseUp


        #region IndicatorFont
        public virtual System.Drawing.Font IndicatorFont
		{
	    // Builds a new Font on every read from the face name, size and style, so the caller owns
	    // it and should dispose it.
	    get { return new System.Drawing.Font(((TextAppearance)this.ValueText.TextAppearance).FaceName,((TextAppearance)this.ValueText.TextAppearance).Size, ((TextAppearance)this.ValueText.TextAppearance).FontStyle);}
		    set
		    {
		        ((TextAppearance)this.ValueText.TextAppearance).FontStyle = value.Style;
		        ((TextAppearance)this.ValueText.TextAppearance).FaceName = value.FontFamily.Name;
		        ((TextAppearance)this.ValueText.TextAppearance).Size = value.Size;


		        RepaintIndicator();
		    }
		}
        #endregion //IndicatorFont

        #region Caption
        public string Caption
		{
            // Shows either the formatted number or the last string from TextValues, whichever was
            // set most recently.
            get { return ValueText.Text; }
		}
        #endregion //Caption

        #region ClearSelections
        public void ClearSelections()
        {
			oSelectedElements=LanveRel.Visualization.Widgets.SelectedElements.None;
            UpdateView();
        }
        #endregion //ClearSelections

        #region Name
        public string Name
		{
            // Always null.
            get {return null;}
		}
        #endregion //Name

        #region IndicatorElements
        public LanveRel.Visualization.Widgets.IndicatorInterfaces.IIndicatorElement[] IndicatorElements
		{
			get 
			{
                    // Always empty, because this dial exposes no sub-elements.
                    return new IIndicatorElement[]{};
			}
		}
        #endregion //IndicatorElements

        #region SelectedElements
        public LanveRel.Visualization.Widgets.SelectedElements SelectedElements
		{
			get 
			{
				return oSelectedElements;
			}
			// Storing the flags does not refresh handles; they change only on the next UpdateView.
			set
			{
				oSelectedElements =value;
			}
		}
        #endregion //SelectedElements

        #region TextValues
        public string[] TextValues
		{
			
				// Write-only and uses only value[0]. A null array throws NullReferenceException,
				// and an empty one throws IndexOutOfRangeException. oValue is untouched, so Values
				// still returns the last number.
				set 
				{
					oTextValue=value[0];
					ValueText.Text = value[0];
					UpdateView();
					
				}
		}
        #endregion //TextValues

        #region Values
        public double[] Values
		{
			get {return new double[]{oValue};}
			// A null array is ignored entirely, an empty one resets to 0, and longer arrays use
			// only the first item; for example {3.5, 7} shows "3.5" in current-culture formatting.
			set 
			{
				if (value!=null)
				{
					if (value.Length>0)
					{
						oValue=value[0];
					}
					else
					{
						oValue=0.0d;
					}
					ValueText.Text = oValue.ToString();
					UpdateView();
				}
			}
		}
        #endregion //Values


        #region SetThemeType
        public void SetThemeType(ThemeType theme)
        {

        }
        #endregion

        #region MinScale
        public float MinScale
		{
			get {return oMinScale;}
			set {oMinScale = value; UpdateView();}
		}
        #endregion //MinScale

        #region MaxScale
        public float MaxScale
		{
			get {return oMaxScale;}
			set {oMaxScale = value;UpdateView();}
		}
        #endregion //MaxScale


        #region LightIndicator
        public bool LightIndicator
		{
			get 
			{
				return false;
	        }
			set 
				{ 
				}
		}
        #endregion //LightIndicator

        #region Animation
        public bool Animation
		{
			get 
			{ 
                    return false;
			}
			set {
			}
		}
        #endregion //Animation
        #region RepaintIndicator
        public void RepaintIndicator()
		{
			// Before the dial has a canvas, GetCanvas returns null and nothing repaints. Otherwise
			// the canvas must be a VGCanvasWrapper for the call to succeed.
			Prodige.Drawing.Canvas lcanvas = this.GetCanvas();
			if (lcanvas!=null)
				(lcanvas as VGCanvasWrapper).VGPaint();
		}
        #endregion //RepaintIndicator

        #region SetTheme
        /// <summary>
        /// customDef.Definitions must hold "Border", "fill" and "ValuesFont" entries of the cast
        /// types. The theme font is applied only when the origin is white or blended; otherwise the
        /// font is kept and the colour forced to black.
        /// </summary>
        public void SetTheme(CustomThemeDefinition customDef)
        {
            BorderColor = ((ThemeBorderDef)customDef.Definitions["Border"]).Color;
            BackColor           = ((ThemeColorDef)customDef.Definitions["fill"]).MainColor;
            if(Prism.Runtime.Common.Drawing.CColors.IsWhiteOrBlended(customDef.Theme.Origin))
            {
                IndicatorFont      = ((ThemeFontDef)customDef.Definitions["ValuesFont"]).Font;
                IndicatorFontColor = ((ThemeFontDef)customDef.Definitions["ValuesFont"]).Color;
            }
            else
            {
                IndicatorFontColor = System.Drawing.Color.Black;
				
            }

        } 
        #endregion //SetTheme

        #region BorderColor
        public Color BorderColor
		{
			get 
			{
				// Reads the start colour of the Rim style's linear gradient. The setter also
				// derives the end colour as GetDarkerColor(value, 20), so the rim keeps a two-tone
				// shade.
				return (this.Styles["Rim"].Fill as LinearGradientFill).StartColor;
			}
			set 
			{
                (this.Styles["Rim"].Fill as LinearGradientFill).StartColor = value;
                (this.Styles["Rim"].Fill as LinearGradientFill).EndColor = Prism.Runtime.Base.CommonFunctions.GetDarkerColor(value, 20);
                RepaintIndicator();
			}
		}

		public Color BackColor
		{
			get 
			{
                // Only the start colour of the Face radial fill changes; its near-white end colour
                // from InitializeComponent stays.
                return (this.Styles["Face"].Fill as PathGradientFill).StartColor;
			}
			set 
			{
                (this.Styles["Face"].Fill as PathGradientFill).StartColor = value;
				RepaintIndicator();
			}
		}




        #endregion //BackColor
        #region Misc

        private void CenterText() 
        {
            // Uses the face centre shifted 2 units down; with Left 10.23, Width 178.40, Top 11.14
            // and Height 178.74 this gives about (99.43, 102.51).
            ValueText.Location = new Vector(Background.Width / 2 + Background.Left, Background.Height / 2 +2 + Background.Top);
        }

        protected override bool SetBoundsCore(Prodige.Drawing.FRectangle bounds, BoundsChanges changes)
        {
            // Identical bounds only re-centre the text and report that nothing changed.
            if (bounds == this.Bounds)
            {
                CenterText();
                return false;
            }
            // Maps the old bounds onto the new ones. Handles and text are skipped so they keep
            // their size, and the text is placed by CenterText afterwards.
            ScalingTranslation trans =  new ScalingTranslation(this.Bounds, bounds);
            foreach (Element el in this.Elements)
            {
                if ((el is SelectRectangle) || (el == ValueText))
                {

                }
                else
                {
                    el.Bounds *= trans;
                }
            }
            
            // The first SelectRectangle goes to the face's left edge shifted 2 inward and the
            // second to the right edge shifted 2 inward, then the loop stops. This relies on
            // UpdateView adding them left first.
            bool bFirst = false;
            foreach (Element el in this.Elements)
            {
                if ((bFirst) && (el is SelectRectangle))
                {
                    el.Location = new Vector(Background.Right - el.Width / 2-2, Background.Top + Background.Height / 2 - el.Height / 2);
                    break;
                }
                else if (el is SelectRectangle)
                {
                    bFirst = true;
                    el.Location = new Vector(Background.Left - el.Width / 2 + 2, Background.Top + Background.Height / 2 - el.Height / 2);
                }
            }
            // One-time step after construction: the white text outline is shown only for sizes of
            // 20 or more, so the default 14 turns it off.
            if (oOnLoad)
            {
                oOnLoad = false;
                UpdateTextSize();
                if (ValueText.TextAppearance.Size >= 20)
                    ValueText.TextAppearance.StrokeVisible = true;
                else
                    ValueText.TextAppearance.StrokeVisible = false;
            }
            CenterText();
            return true;
        }

        /// <summary>
        /// Empty body, so the constructor and SetBoundsCore calls to it change nothing.
        /// </summary>
        private void UpdateTextSize()
        {


        }

        #endregion //Misc

        #endregion//IIndicator
    }

}
