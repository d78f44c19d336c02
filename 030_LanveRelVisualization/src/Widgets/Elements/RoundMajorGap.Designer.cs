namespace LanveRel.Visualization.Widgets.Elements
{
    public class RoundMajorGap : Prodige.Drawing.Picture, LanveRel.Visualization.Widgets.IndicatorInterfaces.IIndicatorElement
    {
        #region Standard Members
        /// <summary>
        /// Initializes a new instance of the <see cref="RoundMajorGap"/> class.
        /// </summary>
        public RoundMajorGap()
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
            Prodige.Drawing.Styles.PathGradientFill styleFill1 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Triangular);
            Prodige.Drawing.Styles.PathGradientFill styleFill2 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Triangular);
            MajorGap = new Prodige.Drawing.Ellipse();

            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();

            MajorGap.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            styleFill1.Bounds = new Prodige.Drawing.FRectangle(-0.04F, -0.04F, 1.1F, 1.1F);
            styleFill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            styleFill1.FocusPoint = new Prodige.Drawing.Vector(0.6F, 0.6F);
            styleFill1.Quality = Prodige.Drawing.Styles.PathGradientQuality.FastDither;
            styleFill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(54)))), ((int)(((byte)(54)))), ((int)(((byte)(78)))));
            MajorGap.Fill = styleFill1;
            MajorGap.Location = new Prodige.Drawing.Vector(-4F, -4F);
            MajorGap.Size = new Prodige.Drawing.FSize(8.971005F, 8.971006F);

            Elements.AddRange(new Prodige.Drawing.Element[] {
			MajorGap});

            // 
            // Prism
            // 
            styleFill2.BlendFocus = 1F;
            styleFill2.Bounds = new Prodige.Drawing.FRectangle(-0.04F, -0.04F, 1.1F, 1.1F);
            styleFill2.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
            styleFill2.FocusPoint = new Prodige.Drawing.Vector(0.6F, 0.6F);
            styleFill2.Quality = Prodige.Drawing.Styles.PathGradientQuality.FastDither;
            styleFill2.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(54)))), ((int)(((byte)(54)))), ((int)(((byte)(78)))));
            Styles.Add(new Prodige.Drawing.Styles.Style("Prism", null, styleFill2, null, null));

            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }
        #endregion

        #region Private members
        internal Prodige.Drawing.Ellipse MajorGap;
        private ThemeType oThemeType = ThemeType.Prism;
        #endregion

        #region Public Properties
        /// <summary>
        /// Gets and sets a value indicating the theme to use
        /// </summary>
        public ThemeType Theme
        {
            get
            {
                return oThemeType;
            }
            set
            {
                oThemeType = value;
                this.MajorGap.Style = value.ToString();
            }
        }
        #endregion  
    }
}
