namespace LanveRel.Visualization.Widgets.Elements
{
    public class LargeNeedle : LanveRel.Visualization.Widgets.CommonElements.CommonNeedleElement
    {
        #region Private members
        private Prodige.Drawing.Spline spline2;
        private Prodige.Drawing.Path path1;
        private Prodige.Drawing.Spline Background;
        private Prodige.Drawing.Group NiddleGroup;
        private Prodige.Drawing.Polyline polyline1;
        #endregion

        #region Standard Members

        /// <summary>
        /// Initializes a new instance of the <see cref="LargeNeedle"/> class.
        /// </summary>
        public LargeNeedle()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Initializes the elements of this instance.
        /// </summary>
        /// <remarks>This method is called from the constructor and contains the
        /// visual definition of this instance.</remarks>
        private void InitializeComponent()
        {
            Prodige.Drawing.Styles.LinearGradientFill styleFill3 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.PathGradientFill styleFill4 = new Prodige.Drawing.Styles.PathGradientFill();
            Prodige.Drawing.Styles.Stroke styleStroke3 = new Prodige.Drawing.Styles.Stroke(styleFill4);
            Prodige.Drawing.Styles.Stroke styleStroke2 = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(0.2156863F));
            Prodige.Drawing.Styles.LinearGradientFill styleFill1 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.LinearGradientFill styleFill2 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.PathGradientFill styleFill5 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Triangular);
            Prodige.Drawing.Styles.Stroke styleStroke4 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(137)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))));
			
			polyline1 = new Prodige.Drawing.Polyline();
			spline2 = new Prodige.Drawing.Spline();
			path1 = new Prodige.Drawing.Path();
			Background = new Prodige.Drawing.Spline();
			NiddleGroup = new Prodige.Drawing.Group();

            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			
			polyline1.Closed = true;
			polyline1.Points.AddRange(new Prodige.Drawing.Vector[] {
                new Prodige.Drawing.Vector(0F, 0F),
                new Prodige.Drawing.Vector(180F, 0F),
                new Prodige.Drawing.Vector(201F, 9.000004F),
                new Prodige.Drawing.Vector(180F, 18F),
                new Prodige.Drawing.Vector(0F, 18F)});
			polyline1.Style = "Prism";
			polyline1.TransformationReference = new Prodige.Drawing.TransformationReference(Prodige.Drawing.TransformationReferenceType.ParentBounds);
			polyline1.Visible = false;

			spline2.Closed = true;
			spline2.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
			spline2.Points.AddRange(new Prodige.Drawing.Vector[] {
                new Prodige.Drawing.Vector(105.6898F, 9.62101F),
                new Prodige.Drawing.Vector(94.97556F, -0.6646675F),
                new Prodige.Drawing.Vector(94.97556F, 19.90676F)});
			spline2.Scaling = new Prodige.Drawing.Scaling(17.21759F, 0.8250001F);
			spline2.Shearing = -1.169583E-15F;
			spline2.Style = "ButtonFrame";

			path1.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			path1.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
                new Prodige.Drawing.PathPoint(25.58087F, 1.086629F, Prodige.Drawing.PointType.Connect),
                new Prodige.Drawing.PathPoint(145.5117F, 5.018787F),
                new Prodige.Drawing.PathPoint(166.1611F, 5.704263F, Prodige.Drawing.PointType.Curve),
                new Prodige.Drawing.PathPoint(173.9104F, 2.852205F, Prodige.Drawing.PointType.Tangent),
                new Prodige.Drawing.PathPoint(207.5287F, 9.427663F),
                new Prodige.Drawing.PathPoint(217.623F, 11.402F, Prodige.Drawing.PointType.Curve),
                new Prodige.Drawing.PathPoint(113.4915F, 4.657125F, Prodige.Drawing.PointType.Tangent),
                new Prodige.Drawing.PathPoint(16.07815F, 9.933986F),
                new Prodige.Drawing.PathPoint(-14.24809F, 11.57675F, Prodige.Drawing.PointType.Curve),
                new Prodige.Drawing.PathPoint(2.214696F, 3.276988F, Prodige.Drawing.PointType.Tangent),
                new Prodige.Drawing.PathPoint(25.58087F, 1.086629F, Prodige.Drawing.PointType.Line, true)});
			path1.Style = "HeaderBackColor";

			Background.Closed = true;
			styleFill3.StartColor = System.Drawing.Color.DarkGray;
			Background.Fill = styleFill3;
			Background.Points.AddRange(new Prodige.Drawing.Vector[] {
                new Prodige.Drawing.Vector(106.5842F, 9.638779F),
                new Prodige.Drawing.Vector(96.58405F, -0.3611608F),
                new Prodige.Drawing.Vector(96.58405F, 19.63884F)});
			Background.Scaling = new Prodige.Drawing.Scaling(18.49216F, 0.7864324F);
			Background.Shearing = -1.317769E-15F;
			styleFill4.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			styleFill4.FocusPoint = new Prodige.Drawing.Vector(0.4518156F, 0.4671533F);
			styleFill4.FocusScaling = new Prodige.Drawing.Scaling(1F, 1F);
			styleFill4.GammaCorrection = true;
			styleFill4.Quality = Prodige.Drawing.Styles.PathGradientQuality.FastNoDither;
			styleFill4.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))));
			styleStroke3.Width = 0F;
			Background.Stroke = styleStroke3;
			Background.Style = "RButtonEnabled";
			
			NiddleGroup.Elements.AddRange(new Prodige.Drawing.Element[] {
			polyline1,
			Background,
			path1,
			spline2});
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
			NiddleGroup});

			// Prism
			styleStroke2.Width = 2F;
			styleFill1.Angle = 180F;
			styleFill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(128)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			styleFill1.EndOpacity = 0.5019608F;
			styleFill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(187)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))));
			styleFill1.StartOpacity = 0.7333333F;

			// HeaderBackColor
			styleFill2.Angle = 90F;
			styleFill2.BlendFactors.AddRange(new Prodige.Drawing.Styles.BlendFactor[] {
			new Prodige.Drawing.Styles.BlendFactor(0F, 0F),
			new Prodige.Drawing.Styles.BlendFactor(0.48F, 0F),
			new Prodige.Drawing.Styles.BlendFactor(0.889F, 0.359F),
			new Prodige.Drawing.Styles.BlendFactor(0.96F, 0.915F),
			new Prodige.Drawing.Styles.BlendFactor(1F, 0F)});
			styleFill2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(54)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			styleFill2.EndOpacity = 0.2117647F;
			styleFill2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(126)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			styleFill2.StartOpacity = 0.4941176F;

			// RButtonEnabled
			styleFill5.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			styleFill5.EndOpacity = 0F;
			styleFill5.FocusPoint = new Prodige.Drawing.Vector(0.6075085F, -0.7445256F);
			styleFill5.FocusScaling = new Prodige.Drawing.Scaling(0.57F, 0.57F);
			styleFill5.GammaCorrection = true;
			styleFill5.PathType = Prodige.Drawing.Styles.PathType.InverseCenterCircle;
			styleFill5.Quality = Prodige.Drawing.Styles.PathGradientQuality.TriangleDither;
			styleFill5.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(245)))), ((int)(((byte)(245)))), ((int)(((byte)(245)))));

			// ButtonFrame
			styleStroke4.Width = 0F;

			this.Styles.Add(new Prodige.Drawing.Styles.Style("Prism", styleStroke2, styleFill1, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("HeaderBackColor", null, styleFill2, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("RButtonEnabled", null, styleFill5, null, null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("ButtonFrame", styleStroke4, null, null, null));

			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets and sets a value indicating the theme to use
        /// </summary>
        public ThemeType Theme
        {
            get { return ThemeType.Prism; }
            set { }
        }

        internal System.Drawing.Color BackColor
        {
            get { return ((Background.Fill as Prodige.Drawing.Styles.LinearGradientFill).StartColor); }
            set { (Background.Fill as Prodige.Drawing.Styles.LinearGradientFill).StartColor = value; }
        }

        public bool Visible
        {
            get { return base.Visible; }
            set { base.Visible = value; }
        }

        #endregion
    }
}
