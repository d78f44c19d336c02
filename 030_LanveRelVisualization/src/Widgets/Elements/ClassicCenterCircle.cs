/*
 * Draws a round centre cap for a gauge: a 30×30 ellipse centred on the origin and painted with the
 * "Face" style, with a closed Bézier highlight path laid over it. CircleColor reads and writes the
 * start colour of the Face gradient, and ShowBackHighlight shows or hides the highlight path.
 */
using System;
using System.Collections.Generic;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;

namespace LanveRel.Visualization.Widgets.Elements
{
    public class ClassicCenterCircle : Prodige.Drawing.Picture, LanveRel.Visualization.Widgets.IndicatorInterfaces.IIndicatorElement
    {
        private global::Prodige.Drawing.Group group1;
        private global::Prodige.Drawing.Path path1;
        private global::Prodige.Drawing.Ellipse ellipse2;
        
        public ClassicCenterCircle()
        {
            this.InitializeComponent();
        }

        internal bool ShowBackHighlight
        {
            get { return path1.Visible; }
            set { path1.Visible = value; }
        }

public System.Drawing.Color CircleColor
        {
            get
            { 
                return (base.Styles["Face"].Fill as PathGradientFill).StartColor;
            }
          set
          {
              (base.Styles["Face"].Fill as PathGradientFill).StartColor = value;
              (base.Styles["Face"].Fill as PathGradientFill).StartOpacity = value.A / 255f;
          }
        }

        private void InitializeComponent()
        {
            Prodige.Drawing.Styles.RenderAppearance renderAppearance1 = new Prodige.Drawing.Styles.RenderAppearance();
            Prodige.Drawing.Styles.PathGradientFill fill2 = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.PathGradientFill fill3 = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.Stroke stroke3 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.DarkGray);
            Prodige.Drawing.Styles.PathGradientFill fill4 = new Prodige.Drawing.Styles.PathGradientFill();
            this.ellipse2 = new Prodige.Drawing.Ellipse();
            this.group1 = new Prodige.Drawing.Group();
            this.path1 = new Prodige.Drawing.Path();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // ellipse2
            // 
            this.ellipse2.Location = new Prodige.Drawing.Vector(-15F, -15F);
            renderAppearance1.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.AssumeLinear;
            renderAppearance1.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
            renderAppearance1.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
            this.ellipse2.RenderAppearance = renderAppearance1;
            this.ellipse2.Size = new Prodige.Drawing.FSize(30F, 30F);
            this.ellipse2.Style = "Face";
            // 
            // group1
            // 
            this.group1.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.ellipse2});
            // 
            // path1
            // 
            this.path1.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            fill2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(163)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            fill2.EndOpacity = 0.6392157F;
            fill2.FocusPoint = new Prodige.Drawing.Vector(0.2612848F, -0.05109489F);
            fill2.FocusScaling = new Prodige.Drawing.Scaling(0.01F, 0.01F);
            fill2.PathType = Prodige.Drawing.Styles.PathType.RectangleGradient;
            fill2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            fill2.StartOpacity = 0F;
            this.path1.Fill = fill2;
            this.path1.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(14.96055F, 0.2687032F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(14.79282F, 7.436298F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(15.57043F, -2.980903F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(1.139243F, -3.504774F),
            new Prodige.Drawing.PathPoint(-13.292F, -4.028687F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(-15.29964F, 9.394179F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(-15.06504F, 0.3647294F),
            new Prodige.Drawing.PathPoint(-14.83048F, -8.66472F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(-8.121631F, -15.34072F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(0.481157F, -15.11282F),
            new Prodige.Drawing.PathPoint(9.083988F, -14.88489F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(15.12822F, -6.898927F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(14.96055F, 0.2687032F, Prodige.Drawing.PointType.End, true)});

            // 
            // ClassicCenterCircle
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.group1,
            this.path1});
            // 
            // fill3
            // 
            fill3.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(55)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            fill3.EndOpacity = 0.2156863F;
            fill3.FocusScaling = new Prodige.Drawing.Scaling(0.42F, 0.42F);
            fill3.StartColor = System.Drawing.Color.White;
            stroke3.Alignment = System.Drawing.Drawing2D.PenAlignment.Inset;
            stroke3.TransformWidth = false;
            stroke3.Width = 0F;
            // 
            // fill4
            // 
            fill4.Bounds = new Prodige.Drawing.FRectangle(-0.04F, -0.04F, 1.1F, 1.1F);
            fill4.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(244)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            fill4.EndOpacity = 0.9568627F;
            fill4.FocusPoint = new Prodige.Drawing.Vector(0.8532423F, 1.306569F);
            fill4.FocusScaling = new Prodige.Drawing.Scaling(0.17F, 0.17F);
            fill4.PathType = Prodige.Drawing.Styles.PathType.RectangleGradient;
            fill4.Quality = Prodige.Drawing.Styles.PathGradientQuality.Low;
            fill4.StartColor = System.Drawing.Color.DarkGray;
            // 
            // Styles
            // 
            this.Styles.Add(new Prodige.Drawing.Styles.Style("CircleShine", null, fill3, null, new Prodige.Drawing.Styles.RenderAppearance(System.Drawing.Drawing2D.SmoothingMode.AntiAlias)));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Face", stroke3, fill4, null, null));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        public ThemeType Theme
        {
            // The getter always returns Prism, and the setter ignores what it is given.
            get { return ThemeType.Prism; }
            set { }
        }
    }
}
