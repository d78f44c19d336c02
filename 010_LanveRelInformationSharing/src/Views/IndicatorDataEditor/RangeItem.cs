/*
 * A drawable list row made of a background rectangle, a caption text and a colored swatch
 * rectangle, with two empty polylines also added as elements. The constructor builds the elements
 * and the named styles, then repaints the "Standart" and "Highlight" gradients with theme colors.
 * Callers size the row with SetWidth, fill the swatch through the color properties or Image, and
 * switch the look by assigning style names to the background or swatch.
 */
using System;
using System.Collections.Generic;
using Prodige;


namespace LanveRel.InformationSharing.Views.IndicatorDataEditor
{
    using Prodige.Drawing;
    using System.Drawing;
    using Prism.Runtime.Common.Drawing;
    using Prodige.Drawing.Styles;
    using System.Drawing.Drawing2D;
	
	public class RangeItem : Picture
	{
		private Polyline DownArrow;
        private Prodige.Drawing.Rectangle oBackground;
        private PointText oText;
        private Prodige.Drawing.Rectangle oGradientRect;
        private Polyline Star;
        
        private float oStartBlend;
        private float oEndBlend;
        private Color oStartColor;
        private Color oEndColor;
        private Image oItemImage;
        private float oMinValue;
        private float oMaxValue;        

		/// <summary>
		/// InitializeComponent has to run first, because it is the only place that adds the
		/// "Standart" and "Highlight" styles read below, with gradient fills and fill-backed
		/// strokes; other fill types would make the `as` casts yield null and the assignments
		/// throw.
		/// </summary>
		public RangeItem()
		{
			InitializeComponent();
            // Clears the swatch style to an empty name, so a new row starts without the dashed
            // hover stroke.
            HoverColorAppearance = false;

            ((Styles["Standart"].Fill as Prodige.Drawing.Styles.GradientFill)).StartColor = ThemedColors.ListItemGradientLight;
            ((Styles["Standart"].Fill as GradientFill)).EndColor = ThemedColors.ListItemGradientDark;
            (((FillParent)Styles["Standart"].Stroke).Fill as GradientFill).StartColor = ThemedColors.ListItemGradientBorderLight;
            (((FillParent)Styles["Standart"].Stroke).Fill as GradientFill).EndColor = ThemedColors.ListItemGradientBorderDark;

            ((Styles["Highlight"].Fill as Prodige.Drawing.Styles.GradientFill)).StartColor = ThemedColors.ListItemGradientLightHover;
            ((Styles["Highlight"].Fill as GradientFill)).EndColor = ThemedColors.ListItemGradientDarkHover;
            (((FillParent)Styles["Highlight"].Stroke).Fill as GradientFill).StartColor = ThemedColors.ListItemGradientBorderLightHover;
            (((FillParent)Styles["Highlight"].Stroke).Fill as GradientFill).EndColor = ThemedColors.ListItemGradientBorderDarkHover;

		}
		
		/// <summary>
		/// Lays out a 238x23 background, a caption anchored at (21, 11) and a 116x14 swatch at
		/// (115, 4.2), then registers six named styles. "Highlight" and "Selected" also pass
		/// another style name ("Standart" and "Highlight") and a precedence argument.
		/// </summary>
		private void InitializeComponent()
		{
            TextAppearance textAppearance1 = new TextAppearance();
            Stroke stroke1 = new Stroke(Color.Gray);
            LinearGradientFill oStandartGradFill = new LinearGradientFill();
            LinearGradientFill linearGradientFill2 = new LinearGradientFill();
            Stroke stroke2 = new Stroke();
            LinearGradientFill linearGradientFill3 = new LinearGradientFill();
            Stroke stroke3 = new Stroke(Color.White);
            LinearGradientFill linearGradientFill4 = new LinearGradientFill();
            Stroke stroke4 = new Stroke((Prodige.Drawing.Styles.Fill)linearGradientFill4);
            LinearGradientFill linearGradientFill5 = new LinearGradientFill();
            LinearGradientFill linearGradientFill6 = new LinearGradientFill();
            LinearGradientFill linearGradientFill7 = new LinearGradientFill();
            LinearGradientFill linearGradientFill8 = new LinearGradientFill();
            this.DownArrow = new Polyline();
            this.Star = new Polyline();
            this.oBackground = new Prodige.Drawing.Rectangle();
            this.oText = new PointText();
            this.oGradientRect = new Prodige.Drawing.Rectangle();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();

            // 
            // oBackground
            // 
            this.oBackground.Location = new Prodige.Drawing.Vector(0, 0);
            this.oBackground.Size = new Prodige.Drawing.FSize(238, 23);
            this.oBackground.Style = "Highlight";

            // 
            // oText
            // 
            this.oText.Location = new Prodige.Drawing.Vector(21f, 11f);
            this.oText.Text = "[0 , 0]";
            textAppearance1.FaceName = "Microsoft Sans Serif";
            textAppearance1.Size = 9F;
            this.oText.TextAppearance = textAppearance1;

            // 
            // oGradientRect
            // 
            this.oGradientRect.Location = new Prodige.Drawing.Vector(115f, 4.2f);
            this.oGradientRect.Size = new Prodige.Drawing.FSize(116f, 14f);
            
            stroke1.Width = 0F;
            this.oGradientRect.Stroke = stroke1;
            this.oGradientRect.Tag = "GradientRect";

            // 
            // RangeItem
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.oBackground,
            this.DownArrow,
            this.Star,
            this.oText,
            this.oGradientRect});

            oStandartGradFill.Angle = 90F;
            oStandartGradFill.GammaCorrection = true;
            this.Fill = oStandartGradFill;

            linearGradientFill2.Angle = 84F;
            linearGradientFill2.AngleType = Prodige.Drawing.Styles.GradientAngleType.FigureAngle;
            linearGradientFill2.BlendFactors.AddRange(new Prodige.Drawing.Styles.BlendFactor[] {
            new Prodige.Drawing.Styles.BlendFactor(0f, 0F),
            new Prodige.Drawing.Styles.BlendFactor(1f, 0.94F)});
            linearGradientFill2.EndOpacity = 0F;
            linearGradientFill2.GammaCorrection = true;
            linearGradientFill2.StartOpacity = 0F;
            linearGradientFill2.WrapMode = System.Drawing.Drawing2D.WrapMode.TileFlipY;

            // 
            // stroke2
            // 
            stroke2.Width = 0F;

            // 
            // linearGradientFill3
            // 
            linearGradientFill3.EndColor = Color.FromArgb(((int)(((byte)(133)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            linearGradientFill3.EndOpacity = 0.5215687F;
            linearGradientFill3.StartColor = Color.FromArgb(((int)(((byte)(248)))), ((int)(((byte)(234)))), ((int)(((byte)(177)))));

            // 
            // stroke3
            // 
            stroke3.DashStyle = System.Drawing.Drawing2D.DashStyle.Dash;
            stroke3.Width = 0F;

            // 
            // linearGradientFill4
            // 
            linearGradientFill4.Angle = 90F;
            linearGradientFill4.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(158)))), ((int)(((byte)(166)))), ((int)(((byte)(172)))));
            linearGradientFill4.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(208)))), ((int)(((byte)(220)))), ((int)(((byte)(234)))));

            // 
            // stroke4
            // 
            stroke4.Width = 1F;

            // 
            // linearGradientFill5
            // 
            linearGradientFill5.Angle = 90F;
            linearGradientFill5.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(211)))), ((int)(((byte)(216)))), ((int)(((byte)(226)))));
            linearGradientFill5.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(239)))), ((int)(((byte)(240)))), ((int)(((byte)(244)))));

            // 
            // linearGradientFill6
            // 
            linearGradientFill6.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(191)))), ((int)(((byte)(138)))), ((int)(((byte)(13)))));
            linearGradientFill6.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(242)))), ((int)(((byte)(191)))));

            // 
            // linearGradientFill7
            // 
            linearGradientFill7.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(184)))), ((int)(((byte)(55)))));
            linearGradientFill7.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(233)))), ((int)(((byte)(143)))));

            // 
            // linearGradientFill8
            // 
            linearGradientFill8.Angle = 270F;

            // 
            // RangeItem
            // 
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Normal", new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(0, 0, 0, 0)), linearGradientFill2, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Hover", stroke2, linearGradientFill3, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("MouseHoverColor", stroke3, null, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Standart", stroke4, linearGradientFill5, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Highlight", new Prodige.Drawing.Styles.Stroke(linearGradientFill6), linearGradientFill7, null, null, "Standart", Prodige.Drawing.Styles.StylePrecedence.Lowest));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Selected", (Prodige.Drawing.Styles.Stroke)null, linearGradientFill8, null, null, "Highlight", Prodige.Drawing.Styles.StylePrecedence.Lowest));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}

        public Prodige.Drawing.Element Background
        {
            get { return oBackground; }
        }

        /// <summary>
        /// Right-aligns the swatch 8 units from the new right edge and keeps its Y. Example: val
        /// 300 with swatch width 116 gives X = 300 - 116 - 8 = 176.
        /// </summary>
        public void SetWidth(float val)
        {
            oBackground.Width = val;
            oGradientRect.Location = new Prodige.Drawing.Vector(oBackground.Width - oGradientRect.Width - 8,
                                                               oGradientRect.Location.Y);
        }

        /// <summary>
        /// Write-only. True gives the swatch the dashed "MouseHoverColor" stroke style, and false
        /// clears its style name.
        /// </summary>
        public bool HoverColorAppearance
        {
            set
            {
                if (value)
                {
                    oGradientRect.Style = "MouseHoverColor";
                }
                else
                {
                    oGradientRect.Style = "";
                }
            }
        }

        /// <summary>
        /// Reads true only while the background style is exactly "Hover", so "Highlight" or
        /// "Selected" read false.
        /// </summary>
        public bool HoverAppearance
        {
            get
            {
                return oBackground.Style.Equals("Hover");
            }
            set
            {
                if (value)
                {
                    oBackground.Style = "Hover";
                }
                else
                {
                    oBackground.Style = "Standart";

                }
            }
        }
        
        public Prodige.Drawing.Rectangle Rect()
        {
            return oBackground;
        }

        /// <summary>
        /// A null value is ignored and the previous text stays.
        /// </summary>
        public string Caption
        {
            set
            {
                if (value != null)
                {
                    oText.Text = value;
                    FRectangle txtBounds = oText.RectangleDeviceToElement(oText.GetTextPixelBounds());
                    // Places the text by half its measured size plus a margin. Example: bounds of
                    // 40x14 give location (28, 8).
                    oText.Location = new Prodige.Drawing.Vector( txtBounds.Width / 2 + 8, txtBounds.Height / 2 + 1);
                }
            }
        }

        /// <summary>
        /// Each set rebuilds the swatch fill through SetGradient, which replaces any image fill set
        /// earlier.
        /// </summary>
        public Color StartColor
        {
            get
            {
                return oStartColor;
            }
            set
            {
                oStartColor = value;
                SetGradient();
            }
        }

        public Color EndColor
        {
            get
            {
                return oEndColor;
            }
            set
            {
                oEndColor = value;
                SetGradient();
            }
        }

        /// <summary>
        /// A null value is ignored. Otherwise the swatch gets an image fill keyed "Img", and the
        /// image is registered under the same key so the fill can resolve it.
        /// </summary>
        public Image Image
        {
            get
            {
                return oItemImage;
            }
            set
            {
                if (value != null)
                {
                    oItemImage = value;
                    oGradientRect.Fill = new ImageFill("Img", WrapMode.Clamp);
                    ImageDataObjects.Add(new ImageData("Img", oItemImage));
                }
            }
        }

        public float StartBlend
        {
            get
            {
                return oStartBlend;
            }
            set
            {
                oStartBlend = value;
                SetGradient();
            }
        }

        public float EndBlend
        {
            get
            {
                return oEndBlend;
            }
            set
            {
                oEndBlend = value;
                SetGradient();
            }
        }

        public float Min
        {
            get
            {
                return oMinValue;
            }
            set
            {
                oMinValue = value;
            }
        }

        public float Max
        {
            get
            {
                return oMaxValue;
            }
            set
            {
                oMaxValue = value;
            }

        }

        /// <summary>
        /// Text width plus swatch width. The 8-unit margins and the caption offset are not
        /// included.
        /// </summary>
        public float MinSize()
        {
            return oText.RectangleDeviceToElement(oText.GetTextPixelBounds()).Width + oGradientRect.Width;
        }

        public Polyline GetDownArrow()
        {
            return DownArrow;
        }

        /// <summary>
        /// Hit-tests the swatch grown by 1 pixel on each side, moved down by yPos but not across.
        /// Example: swatch at (176, 4.2) of size 116x14 with yPos 50 gives the rectangle (175, 53,
        /// 118, 16), since the Y of 4.2 is truncated to 4.
        /// </summary>
        internal bool ColorAreaHitTest(Point hitPoint, int yPos)
        {
            ElementCollection collection = new ElementCollection();
            System.Drawing.Rectangle deviceBounds;
          
            
            Prodige.Drawing.Vector vec = oGradientRect.Location;

            deviceBounds = new System.Drawing.Rectangle((int)vec.X - 1,
                                                       (int)oGradientRect.Location.Y - 1 + yPos,
                                                       (int)oGradientRect.Width + 2,
                                                       (int)oGradientRect.Height + 2);
            
            return deviceBounds.Contains(hitPoint.X, hitPoint.Y);
        }

        /// <summary>
        /// Builds a new horizontal (angle 0) fill from the start color to the end color on each
        /// call.
        /// </summary>
        private void SetGradient()
        {
            LinearGradientFill filler = new LinearGradientFill();
            filler.Angle = 0;
            filler.EndColor = oEndColor;
            filler.StartColor = oStartColor;
            oGradientRect.Fill = filler;

        }
	}
}
