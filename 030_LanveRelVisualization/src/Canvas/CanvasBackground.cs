/*
 * Draws the canvas backdrop as stacked picture layers: a hatch fill, two faint translucent
 * gradients, a hidden third gradient, hidden centred text and a semi-transparent logo image,
 * painted in the order they are added to Elements. The constructor builds the layers and then
 * recolours the hatch; SetBoundsCore resizes the four background rectangles to the new bounds and
 * re-centres the logo on every bounds change.
 */
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Base;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using Prism.Runtime.Common.Resources.Branding;
using Rectangle = Prodige.Drawing.Rectangle;

namespace LanveRel.Visualization.Canvas
{
    public class CanvasBackground : Picture
    {
        #region Fields

        private Rectangle _hatchFill;
        private Rectangle _linearHorizontal;
        private Rectangle _office12verticalFill;
        private PointText _prism;
        private Rectangle _prismLogo;
        private Rectangle _linearVertical;

        #endregion

        #region Constructors

        public CanvasBackground()
        {
            InitializeComponent();

            // Must run after InitializeComponent, because both setters cast _hatchFill.Fill to
            // HatchFill; they replace the Gray and DimGray set there with the canvas background
            // colours.
            HatchBackground = Canvas.CanvasBackgroundDark;
            HatchForeground = Canvas.CanvasBackgroundLight;
        }

        #endregion

        #region Methods

        private void InitializeComponent()
        {
            LinearGradientFill fill1 = new LinearGradientFill(GradientType.BackwardDiagonal);
            RenderAppearance renderAppearance1 = new RenderAppearance();
            LinearGradientFill fill2 = new LinearGradientFill(GradientType.BackwardDiagonal);
            LinearGradientFill fill3 = new LinearGradientFill(GradientType.BackwardDiagonal);
            LinearGradientFill fill4 = new LinearGradientFill();
            TextAppearance textAppearance1 = new TextAppearance(fill4);
            Stroke stroke1 = new Stroke(Color.FromArgb(13, 192, 192, 192));
            ImageFill imageFill1 = new ImageFill();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(CanvasBackground));
            this._hatchFill = new Rectangle();
            this._linearVertical = new Rectangle();
            this._linearHorizontal = new Rectangle();
            this._office12verticalFill = new Rectangle();
            this._prism = new PointText();
            this._prismLogo = new Rectangle();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // _hatchFill
            // 
            this._hatchFill.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this._hatchFill.Fill = new Prodige.Drawing.Styles.HatchFill(System.Drawing.Drawing2D.HatchStyle.Percent30, System.Drawing.Color.Gray, System.Drawing.Color.DimGray);
            this._hatchFill.Location = new Prodige.Drawing.Vector(0F, 0F);
            this._hatchFill.Size = new Prodige.Drawing.FSize(600F, 600F);
            // 
            // _linearVertical
            // 
            this._linearVertical.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            fill1.Angle = 90F;
            fill1.GammaCorrection = true;
            fill1.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
            new Prodige.Drawing.Styles.GradientColor(0F, Color.FromArgb(38, 255, 255, 255)),
            new Prodige.Drawing.Styles.GradientColor(0.33F, Color.FromArgb(5, 192, 192, 192)),
            new Prodige.Drawing.Styles.GradientColor(0.76F, Color.FromArgb(8, 105, 105, 105)),
            new Prodige.Drawing.Styles.GradientColor(1F, Color.FromArgb(20, 255, 255, 255))});
            this._linearVertical.Fill = fill1;
            this._linearVertical.Location = new Prodige.Drawing.Vector(0F, 0F);
            renderAppearance1.PixelOffsetMode = PixelOffsetMode.None;
            renderAppearance1.SmoothingMode = SmoothingMode.AntiAlias;
            this._linearVertical.RenderAppearance = renderAppearance1;
            this._linearVertical.Size = new Prodige.Drawing.FSize(600F, 600F);
            // 
            // _linearHorizontal
            // 
            this._linearHorizontal.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            fill2.Angle = 0F;
            fill2.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
            new Prodige.Drawing.Styles.GradientColor(0F, Color.FromArgb(20, 255, 255, 255)),
            new Prodige.Drawing.Styles.GradientColor(0.4F, Color.FromArgb(5, 192, 192, 192)),
            new Prodige.Drawing.Styles.GradientColor(0.63F, Color.FromArgb(3, 105, 105, 105)),
            new Prodige.Drawing.Styles.GradientColor(1F, Color.FromArgb(20, 255, 255, 255))});
            this._linearHorizontal.Fill = fill2;
            this._linearHorizontal.Location = new Prodige.Drawing.Vector(0F, 0F);
            this._linearHorizontal.RenderAppearance = new Prodige.Drawing.Styles.RenderAppearance(SmoothingMode.AntiAlias);
            this._linearHorizontal.Size = new Prodige.Drawing.FSize(600F, 600F);
            // 
            // _office12verticalFill
            // 
            this._office12verticalFill.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            fill3.Angle = 90F;
            fill3.GradientColors.AddRange(new Prodige.Drawing.Styles.GradientColor[] {
            new Prodige.Drawing.Styles.GradientColor(0F, Color.FromArgb(0, 255, 255, 255)),
            new Prodige.Drawing.Styles.GradientColor(0.48F, Color.FromArgb(5, 224, 224, 224)),
            new Prodige.Drawing.Styles.GradientColor(0.52F, Color.FromArgb(5, 128, 128, 128)),
            new Prodige.Drawing.Styles.GradientColor(1F, Color.FromArgb(0, 255, 255, 255))});
            this._office12verticalFill.Fill = fill3;
            this._office12verticalFill.Location = new Prodige.Drawing.Vector(0F, 0F);
            this._office12verticalFill.Size = new Prodige.Drawing.FSize(600F, 600F);
            this._office12verticalFill.Visible = false;
            // 
            // _prism
            // 
            this._prism.Location = new Prodige.Drawing.Vector(300F, 300F);
            this._prism.Text = Brand.Brand_prism;
            fill4.Angle = 90F;
            fill4.EndColor = Color.FromArgb(38, 64, 64, 64);
            fill4.EndOpacity = 0.1490196F;
            fill4.StartColor = Color.FromArgb(26, 64, 64, 64);
            fill4.StartOpacity = 0.1019608F;
            textAppearance1.FaceName = "Tahoma";
            textAppearance1.FillVisible = true;
            textAppearance1.FontStyle = System.Drawing.FontStyle.Bold;
            textAppearance1.HorizontalAlignment = System.Drawing.StringAlignment.Center;
            textAppearance1.RightToLeft = false;
            textAppearance1.Size = 22F;
            stroke1.TransformWidth = false;
            stroke1.Width = 0F;
            textAppearance1.Stroke = stroke1;
            textAppearance1.StrokeVisible = true;
            textAppearance1.Vertical = false;
            textAppearance1.VerticalAlignment = System.Drawing.StringAlignment.Center;
            this._prism.TextAppearance = textAppearance1;
            this._prism.Visible = false;
            // 
            // _prismLogo
            // 
            this._prismLogo.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            imageFill1.BoundsType = Prodige.Drawing.Styles.ImageBoundsType.Bounded;
            imageFill1.ImageData = "LogoColored5";
            imageFill1.Opacity = 0.3F;
            this._prismLogo.Fill = imageFill1;
            this._prismLogo.Location = new Prodige.Drawing.Vector(0F, 0F);
            this._prismLogo.Size = new Prodige.Drawing.FSize(100F, 87F);
            // 
            // this
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this._hatchFill,
            this._linearVertical,
            this._linearHorizontal,
            this._office12verticalFill,
            this._prism,
            this._prismLogo});
            this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("Untitled-1", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects")))));
            this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("LogoColored", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects1")))));
            this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("LogoColored2", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects2")))));
            this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("LogoColored3", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects3")))));
            this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("LogoColored4", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects4")))));
            this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("LogoColored5", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects5")))));
            this.PageUnit = GraphicsUnit.Pixel;
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();
        }

        protected override bool SetBoundsCore(Prodige.Drawing.FRectangle newBounds, Prodige.Drawing.BoundsChanges changes)
        {
            this._office12verticalFill.Size =
            this._hatchFill.Size =
            _linearHorizontal.Size =
            _linearVertical.Size = newBounds.Size;

            // Logo visibility is re-read from AppStatics on each bounds change, not only at
            // construction.
            _prismLogo.Visible = !AppStatics.IsFenbenoBrandHidden;
            // Centres the logo: for 800 by 600 bounds and a 100 by 87 logo the location is (350,
            // 256.5).
            _prismLogo.Location = new Prodige.Drawing.Vector((newBounds.Width - _prismLogo.Width) / 2f, (newBounds.Height - _prismLogo.Height) / 2f);
            
            return true;
        }

        #endregion

        #region Properties

        public Color HatchBackground
        {
            get
            {
                // The as cast needs Fill to still be a HatchFill; any other fill gives null and
                // this access throws.
                return (this._hatchFill.Fill as HatchFill).BackgroundColor;
            }
            set
            {
                (this._hatchFill.Fill as HatchFill).BackgroundColor = value;
            }
        }

        public Color HatchForeground
        {
            get
            {
                return (this._hatchFill.Fill as HatchFill).ForegroundColor;
            }
            set
            {
                (this._hatchFill.Fill as HatchFill).ForegroundColor = value;
            }
        }

        #endregion
    }
}
