/*
 * Draws a background panel as a rounded rectangle filled with a gradient, with a second rectangle
 * stroked through the "Frame" style drawn on top. BackColor and BorderColor change the live fill
 * objects, so an edit shows up at once as the gradient's start colour or the frame's stroke
 * colour. Theme is stored and has no visual effect here.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;
using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace LanveRel.Visualization.Widgets.Elements
{
	public class LinearBackground : Picture, IIndicatorElement
	{
		private Prodige.Drawing.Rectangle rectangle1;
		private Prodige.Drawing.Rectangle rectangle3; 
		private ThemeType oThemeType;

		/// <summary>
		/// Default constructor.
		/// </summary>
		public LinearBackground()
		{
            InitializeComponent();

            
        }

		#region Component Designer generated code
		/// <summary> 
		/// Required method for Designer support - do not modify 
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill1 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Linear);
            Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(pathGradientFill1);
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill2 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Linear);
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new Prodige.Drawing.Styles.LinearGradientFill(Prodige.Drawing.Styles.GradientType.Radial);
            Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(84)))), ((int)(((byte)(114))))));
            this.rectangle1 = new Prodige.Drawing.Rectangle();
            this.rectangle3 = new Prodige.Drawing.Rectangle();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // rectangle1
            // 
            this.rectangle1.CornerRadii = new Prodige.Drawing.Radii(2F, 2F);
            this.rectangle1.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            linearGradientFill1.Angle = 270F;
            linearGradientFill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(225)))));
            linearGradientFill1.StartOpacity = 0.9921569F;
            this.rectangle1.Fill = linearGradientFill1;
            this.rectangle1.Location = new Prodige.Drawing.Vector(0F, 0.5F);
            this.rectangle1.Size = new Prodige.Drawing.FSize(499F, 99.5F);
            // 
            // rectangle3
            // 
            this.rectangle3.CornerRadii = new Prodige.Drawing.Radii(4F, 4F);
            this.rectangle3.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
            this.rectangle3.Location = new Prodige.Drawing.Vector(0.2901459F, -0.01517487F);
            this.rectangle3.Size = new Prodige.Drawing.FSize(500F, 100F);
            this.rectangle3.Style = "Frame";
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.rectangle1,
            this.rectangle3});
            pathGradientFill1.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
            new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.Black),
            new Prodige.Drawing.Styles.GradientColor(0.291F, System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(84)))), ((int)(((byte)(114)))))),
            new Prodige.Drawing.Styles.GradientColor(0.521F, System.Drawing.Color.FromArgb(((int)(((byte)(106)))), ((int)(((byte)(136)))), ((int)(((byte)(164)))))),
            new Prodige.Drawing.Styles.GradientColor(0.701F, System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(84)))), ((int)(((byte)(114)))))),
            new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.Black)});
            stroke1.Width = 6F;
            pathGradientFill2.FocusPoint = new Prodige.Drawing.Vector(0.5119454F, 0.4963504F);
            pathGradientFill2.FocusScaling = new Prodige.Drawing.Scaling(0.84F, 0.84F);
            pathGradientFill2.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
            new Prodige.Drawing.Styles.GradientColor(0F, System.Drawing.Color.Black),
            new Prodige.Drawing.Styles.GradientColor(0.291F, System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(84)))), ((int)(((byte)(114)))))),
            new Prodige.Drawing.Styles.GradientColor(0.521F, System.Drawing.Color.FromArgb(((int)(((byte)(106)))), ((int)(((byte)(136)))), ((int)(((byte)(164)))))),
            new Prodige.Drawing.Styles.GradientColor(0.675F, System.Drawing.Color.FromArgb(((int)(((byte)(49)))), ((int)(((byte)(84)))), ((int)(((byte)(114)))))),
            new Prodige.Drawing.Styles.GradientColor(1F, System.Drawing.Color.Black)});
            pathGradientFill2.PathType = Prodige.Drawing.Styles.PathType.Ellipse;
            linearGradientFill2.Angle = 270F;
            linearGradientFill2.BlendFocus = 0.17F;
            linearGradientFill2.BlendFocusScale = 0.22F;
            linearGradientFill2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            linearGradientFill2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(253)))), ((int)(((byte)(49)))), ((int)(((byte)(84)))), ((int)(((byte)(114)))));
            linearGradientFill2.StartOpacity = 0.9921569F;
            stroke2.Width = 4F;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Border", stroke1, null, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("InnerCircle", null, pathGradientFill2, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("InnerRect", null, linearGradientFill2, null, new Prodige.Drawing.Styles.RenderAppearance(System.Drawing.Drawing2D.SmoothingMode.AntiAlias)));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Frame", stroke2, null, null, null));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
		#endregion

		#region IIndicatorElement Members

        public ThemeType Theme
		{
			get
			{
				return this.oThemeType;
			}
			set
			{
				this.oThemeType = value;
			}
		}
		
		#endregion


		#region Attributes
		internal Color BackColor
		{
			get
			{
                // If Fill has been replaced by a fill that is not a LinearGradientFill, fill is
                // null and the next line throws.
                LinearGradientFill fill = rectangle1.Fill as LinearGradientFill;
                return fill.StartColor;
			}
			set
			{
                LinearGradientFill fill = rectangle1.Fill as LinearGradientFill;
                fill.StartColor = value;
			}
		}
		internal Color BorderColor
		{
			get
			{
                // This relies on the "Frame" style's stroke fill being a SolidFill; otherwise fill
                // is null and the access throws.
                SolidFill fill = Styles["Frame"].Stroke.Fill as SolidFill;
                return fill.Color;
			}
			set
			{
                SolidFill fill = Styles["Frame"].Stroke.Fill as SolidFill;
                fill.Color = value;
			}
		}
		#endregion
	}
}
