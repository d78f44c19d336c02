/*
 * Draws one lamp as three shapes: a filled disc in the Face style, a ring of two concentric closed
 * subpaths in the Rim style, and a white-to-transparent highlight arc. The lamp's public
 * properties are thin views over these: LigthColor and BorderColor read and write the start colors
 * of the Face and Rim fills, and ShowBackHighlight toggles the arc.
 */
using Prodige.Drawing.Styles;
using Prodige.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing;

namespace LanveRel.Visualization.Widgets.Indicators.Other
{
    /// <summary>
    /// The TrafficLightElement class is a helper class used as a single traffic light indicator
    /// </summary>
    public class TrafficLightElement : Prodige.Drawing.Picture
    {
        private Path path9;
        private Ellipse ellipse2;
        private Path path1;

        /// <summary>
        /// Initializes a new instance of the TrafficLightElement class with default settings
        /// </summary>
        public TrafficLightElement()
        {
            // Each instance builds its own fill objects, so recoloring one lamp does not affect
            // the others.
            InitializeComponent();
        }

        #region Designer generated code
        //-------------------------------------------------------------------
        /// <summary>
        /// Method is called from the constructor to initialize the styles, patterns and containing elements.
        /// </summary>
        private void InitializeComponent()
        {
            Prodige.Drawing.Styles.PathGradientFill pathgradientfill1 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Reflected);
            Prodige.Drawing.Styles.PathGradientFill pathgradientfill2 = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.PathGradientFill pathgradientfill3 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Reflected);
            Prodige.Drawing.Styles.PathGradientFill pathgradientfill4 = new Prodige.Drawing.Styles.PathGradientFill();
            this.path9 = new Prodige.Drawing.Path();
            this.ellipse2 = new Prodige.Drawing.Ellipse();
            this.path1 = new Prodige.Drawing.Path();

            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            this.path9.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            pathgradientfill1.Bounds = new Prodige.Drawing.FRectangle(-0.01f, -0.01f, 1.02f, 1.02f);
            pathgradientfill1.FocusPoint = new Prodige.Drawing.Vector(0.65f, 0.65f);
            pathgradientfill1.FocusScaling = new Prodige.Drawing.Scaling(0.86f, 0.86f);
            pathgradientfill1.PathType = Prodige.Drawing.Styles.PathType.ByPoints;
            this.path9.Fill = pathgradientfill1;
            this.path9.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(64.2316f, 33.23982f, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(64.2316f, 49.86034f, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(50.61713f, 63.33399f, Prodige.Drawing.PointType.Bezier2),
            new Prodige.Drawing.PathPoint(33.8229f, 63.33399f),
            new Prodige.Drawing.PathPoint(17.02866f, 63.33399f, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(3.414192f, 49.86034f, Prodige.Drawing.PointType.Bezier2),
            new Prodige.Drawing.PathPoint(3.414192f, 33.23982f),
            new Prodige.Drawing.PathPoint(3.414192f, 16.61934f, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(17.02866f, 3.145729f, Prodige.Drawing.PointType.Bezier2),
            new Prodige.Drawing.PathPoint(33.8229f, 3.145729f),
            new Prodige.Drawing.PathPoint(50.61713f, 3.145729f, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(64.2316f, 16.61934f, Prodige.Drawing.PointType.Bezier2),
            new Prodige.Drawing.PathPoint(64.2316f, 33.23982f, Prodige.Drawing.PointType.Start|Prodige.Drawing.PointType.CloseSubpath, true),
            new Prodige.Drawing.PathPoint(62.54219f, 33.23982f, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(62.54219f, 48.93698f, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(49.6841f, 61.66204f, Prodige.Drawing.PointType.Bezier2),
            new Prodige.Drawing.PathPoint(33.8229f, 61.66204f),
            new Prodige.Drawing.PathPoint(17.96163f, 61.66204f, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(5.103566f, 48.93698f, Prodige.Drawing.PointType.Bezier2),
            new Prodige.Drawing.PathPoint(5.103566f, 33.23982f),
            new Prodige.Drawing.PathPoint(5.103566f, 17.54266f, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(17.96163f, 4.817624f, Prodige.Drawing.PointType.Bezier2),
            new Prodige.Drawing.PathPoint(33.8229f, 4.817624f),
            new Prodige.Drawing.PathPoint(49.6841f, 4.817624f, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(62.54219f, 17.54266f, Prodige.Drawing.PointType.Bezier2),
            new Prodige.Drawing.PathPoint(62.54219f, 33.23982f, Prodige.Drawing.PointType.Start|Prodige.Drawing.PointType.CloseSubpath, true)});
            this.path9.Style = "Rim";
            this.ellipse2.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.ellipse2.Location = new Prodige.Drawing.Vector(5.006363f, 5.021713f);
            this.ellipse2.Size = new Prodige.Drawing.FSize(57.38536f, 57.38537f);
            this.ellipse2.Style = "Face";
            this.path1.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            pathgradientfill2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
            pathgradientfill2.EndOpacity = 0f;
            pathgradientfill2.FocusPoint = new Prodige.Drawing.Vector(0.4929666f, 1.007299f);
            pathgradientfill2.FocusScaling = new Prodige.Drawing.Scaling(0.35f, 0.35f);
            pathgradientfill2.StartColor = System.Drawing.Color.White;
            this.path1.Fill = pathgradientfill2;
            this.path1.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(61.87436f, 28.7897f, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(64.42451f, 43.9563f, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(49.35776f, 30.37057f, Prodige.Drawing.PointType.Bezier2),
            new Prodige.Drawing.PathPoint(34.54063f, 30.37057f),
            new Prodige.Drawing.PathPoint(19.72348f, 30.37057f, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(3.623882f, 40.3324f, Prodige.Drawing.PointType.Bezier2),
            new Prodige.Drawing.PathPoint(5.90558f, 27.44753f),
            new Prodige.Drawing.PathPoint(8.187282f, 14.56263f, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(20.31301f, 4.898949f, Prodige.Drawing.PointType.Bezier2),
            new Prodige.Drawing.PathPoint(33.42022f, 4.898949f),
            new Prodige.Drawing.PathPoint(46.52742f, 4.898949f, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(59.32423f, 13.6231f, Prodige.Drawing.PointType.Bezier2),
            new Prodige.Drawing.PathPoint(61.87436f, 28.7897f, Prodige.Drawing.PointType.Start|Prodige.Drawing.PointType.CloseSubpath, true)});
            this.Elements.AddRange(new Prodige.Drawing.Element[] {this.ellipse2,
                this.path9,
            this.path1});
            pathgradientfill3.BlendFocus = 0f;
            pathgradientfill3.BlendFocusScale = 1f;
            pathgradientfill3.Bounds = new Prodige.Drawing.FRectangle(-0.01f, -0.01f, 1.02f, 1.02f);
            pathgradientfill3.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(18)))), ((int)(((byte)(46)))));
            pathgradientfill3.FocusPoint = new Prodige.Drawing.Vector(0.556314f, 0.5328467f);
            pathgradientfill3.FocusScaling = new Prodige.Drawing.Scaling(0.8f, 0.8f);
            pathgradientfill3.PathType = Prodige.Drawing.Styles.PathType.ByPoints;
            pathgradientfill3.Quality = Prodige.Drawing.Styles.PathGradientQuality.HighQuality;
            pathgradientfill3.StartColor = System.Drawing.Color.Silver;
            pathgradientfill4.EndColor = System.Drawing.Color.White;
            pathgradientfill4.FocusPoint = new Prodige.Drawing.Vector(0.5187714f, 1.138686f);
            pathgradientfill4.FocusScaling = new Prodige.Drawing.Scaling(0.7f, 0.2f);
            pathgradientfill4.PathType = Prodige.Drawing.Styles.PathType.ByPoints;
            pathgradientfill4.StartColor = System.Drawing.Color.Yellow;
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Rim", null, pathgradientfill3, null, null));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Face", null, pathgradientfill4, null, null));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }
        #endregion
        /// <summary>
        /// Gets or sets a value indicating whether to show the highlight on the control background
        /// </summary>
        public bool ShowBackHighlight
        {
            get
            {
                // Only the highlight arc is toggled; the disc and ring stay visible.
                return path1.Visible;
            }
            set
            {
                path1.Visible = value;
            }
        }

        /// <summary>
        /// Gets or sets the inner color of the traffic light
        /// </summary>
        public Color LigthColor
        {
            get
            {
                // Reads the start color of the Face fill, the gradient on the lamp's disc; its
                // white end color is left as is.
                PathGradientFill innerGradient = (this.Styles["Face"].Fill as PathGradientFill);
                return innerGradient.StartColor; 
            }
            set
            {
                PathGradientFill innerGradient = (this.Styles["Face"].Fill as PathGradientFill);
                innerGradient.StartColor = value;
            }
        }
        
        /// <summary>
        /// Gets or sets the border color around the traffic light 
        /// </summary>
        public Color BorderColor
        {
            get
            {
                PathGradientFill outerGradient = (this.Styles["Rim"].Fill as PathGradientFill);
                return outerGradient.StartColor;
            }
            set
            {
                PathGradientFill outerGradient = (this.Styles["Rim"].Fill as PathGradientFill);
                outerGradient.StartColor = value;
            }
        }
    }
}
