/*
 * Builds a path of two concentric closed curves, radii about 110 and 95, beside a small rotated
 * gradient path, and registers the "InnerCircle", "Rim" and "Face" fills.
 */
using System.Collections.Generic;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing;

namespace LanveRel.Visualization.Widgets.Elements
{
    /// <summary>
    /// Indicator element representing dial background border (non-linear).
    /// </summary>
    public class CircularBackgroundBorder : Picture
    {
        /// <summary>
        /// Constructor.
        /// </summary>
        public CircularBackgroundBorder()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initialize all elements.
        /// </summary>
        private void InitializeComponent()
        {
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill1 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Path);
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill2 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Line);
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill3 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Path);
            Prodige.Drawing.Styles.PathGradientFill pathGradientFill4 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Path);
            this.path4 = new Path();
            this.outerRim = new Path();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.path4.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            pathGradientFill1.BlendFocus = 1F;
            pathGradientFill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            pathGradientFill1.FocusPoint = new Prodige.Drawing.Vector(0.3F, 0.5F);
            pathGradientFill1.FocusScaling = new Prodige.Drawing.Scaling(0.05F, 0.3F);
            pathGradientFill1.Quality = Prodige.Drawing.Styles.PathGradientQuality.Performance;
            pathGradientFill1.StartOpacity = 0F;
            this.path4.Fill = pathGradientFill1;
            this.path4.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(-70.3677F, -76.46374F, Prodige.Drawing.PointType.Anchor),
            new Prodige.Drawing.PathPoint(-70.3677F, -66.46355F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(-66.8099F, -46.46373F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(-70.3677F, -46.46373F),
            new Prodige.Drawing.PathPoint(-73.9255F, -46.46373F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(-76.8099F, -59.89494F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(-76.8099F, -76.46374F),
            new Prodige.Drawing.PathPoint(-76.8099F, -93.03215F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(-73.9255F, -106.4637F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(-70.3677F, -106.4637F),
            new Prodige.Drawing.PathPoint(-66.8099F, -106.4637F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(-70.3677F, -93.03215F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(-70.3677F, -76.46374F, Prodige.Drawing.PointType.Anchor | Prodige.Drawing.PointType.Stitch, true)});
            this.path4.Rotation = 46.82207F;
            this.path4.Scaling = new Prodige.Drawing.Scaling(0.9967785F, 0.9967775F);
            this.path4.Shearing = 0.009054259F;
            this.outerRim.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.outerRim.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(110.1988F, -0.2289047F, Prodige.Drawing.PointType.Anchor),
            new Prodige.Drawing.PathPoint(110.1988F, 60.52248F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(60.75137F, 110F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(-0.0001220703F, 110F),
            new Prodige.Drawing.PathPoint(-60.7513F, 110F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(-110F, 60.75125F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(-110F, -0.0001373291F),
            new Prodige.Drawing.PathPoint(-110F, -60.7514F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(-60.7513F, -110F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(-0.0001220703F, -110F),
            new Prodige.Drawing.PathPoint(60.75137F, -110F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(110.1988F, -60.98017F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(110.1988F, -0.2289047F, Prodige.Drawing.PointType.Anchor | Prodige.Drawing.PointType.Stitch, true),
            new Prodige.Drawing.PathPoint(95.69995F, 0.5498657F, Prodige.Drawing.PointType.Anchor),
            new Prodige.Drawing.PathPoint(95.69995F, 53.09973F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(53.09985F, 95.69998F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(0.5499878F, 95.69998F),
            new Prodige.Drawing.PathPoint(-51.99989F, 95.69998F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(-94.09805F, 53.10221F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(-94.09805F, 0.5523453F),
            new Prodige.Drawing.PathPoint(-94.09805F, -51.99746F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(-51.99989F, -94.60003F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(0.5499878F, -94.60003F),
            new Prodige.Drawing.PathPoint(53.09985F, -94.60003F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(95.69995F, -51.99994F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(95.69995F, 0.5498657F, Prodige.Drawing.PointType.Anchor | Prodige.Drawing.PointType.Stitch, true)});
            this.outerRim.Style = "InnerCircle";
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.path4,
            this.outerRim});

            pathGradientFill2.FocusPoint = new Vector(0.5119454f, 0.4963504f);
            pathGradientFill2.FocusScaling = new Scaling(0.84f, 0.84f);
            pathGradientFill2.GradientColors.AddRange(new GradientColor[] { new GradientColor(0.0f, Color.Black),  
                                                                            new GradientColor(0.291f, Color.FromArgb(49, 84, 114)),  
                                                                            new GradientColor(0.521f, Color.FromArgb(106, 136, 164)),  
                                                                            new GradientColor(0.675f, Color.FromArgb(49, 84, 114)),  
                                                                            new GradientColor(1.0f, Color.Black)  } );
            pathGradientFill2.PathType = PathType.TwoPointRadial;

            pathGradientFill3.BlendFocus = 0.0f;
            pathGradientFill3.BlendFocusScale = 1.0f;
            pathGradientFill3.Bounds = new FRectangle(-0.01f, -0.01f, 1.02f, 1.02f);
            pathGradientFill3.EndColor = System.Drawing.Color.FromArgb(18, 18, 46);
            pathGradientFill3.FocusPoint = new Vector(0.556314f, 0.5328467f);
            pathGradientFill3.FocusScaling = new Scaling(0.8f, 0.8f);
            pathGradientFill3.PathType = PathType.TwoPointRadial;
            pathGradientFill3.Quality = PathGradientQuality.Performance;
            pathGradientFill3.StartColor = System.Drawing.Color.Silver;

            pathGradientFill4.BlendFocus = 1.0f;
            pathGradientFill4.Bounds = new FRectangle(-0.04f, -0.04f, 1.10f, 1.10f);
            pathGradientFill4.EndColor = System.Drawing.Color.FromArgb(249, 224, 224, 224);
            pathGradientFill4.EndOpacity = 0.9764706f;
            pathGradientFill4.FocusPoint = new Vector(0.5255973f, 0.5036497f);
            pathGradientFill4.FocusScaling = new Scaling(0.65f, 0.65f);
            pathGradientFill4.Quality = PathGradientQuality.Performance;
            pathGradientFill4.StartColor = System.Drawing.Color.FromArgb(187, 54, 54, 78);
            pathGradientFill4.StartOpacity = 0.7333333f;
            
            // Styles configuration
            this.Styles.Add(new Style("InnerCircle", null, pathGradientFill2, null, null));
            this.Styles.Add(new Style("Rim", null, pathGradientFill3, null, null));
            this.Styles.Add(new Style("Face", null, pathGradientFill4, null, null));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        } //  InitializeComponent()

        /// <summary>
        /// Draws with the "InnerCircle" style; "Rim" and "Face" are registered but assigned to no
        /// element here.
        /// </summary>
        private Path outerRim;
        private Path path4;

    } // CircularBackgroundBorder
} // LanveRel.Visualization.Widgets.Elements
