/*
 * Builds a vector placeholder picture: a white 146 by 136 background rectangle and, above it in
 * element order, a group with a gradient ellipse, a closed star-like spline and rotated "Image"
 * text. Setting BackImage to an image fills the background rectangle with that image and hides the
 * group. Setting it to null shows the group again and restores the white fill.
 */
using System;
namespace LanveRel.InformationSharing.CanvasViews.Sheet.Image
{
	public class ImagePicture : Prodige.Drawing.Picture
	{

        Prodige.Drawing.Rectangle BackgroundRect;
		private Prodige.Drawing.Ellipse ellipse1;
		private Prodige.Drawing.PointText pointText1;
		private Prodige.Drawing.Group group1;
		private Prodige.Drawing.Spline spline1;

		public ImagePicture()
		{
			InitializeComponent();
		}

		/// <summary>
		/// All shapes are configured between BeginInit and EndInit on this picture; the group is
		/// added to Elements after the background rectangle.
		/// </summary>
		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.PathGradientFill pathGradientFill1 = new Prodige.Drawing.Styles.PathGradientFill();
			Prodige.Drawing.Styles.PathGradientFill pathGradientFill2 = new Prodige.Drawing.Styles.PathGradientFill();
			Prodige.Drawing.Styles.TextAppearance textAppearance1 = new Prodige.Drawing.Styles.TextAppearance(System.Drawing.Color.FromArgb(((System.Byte)(161)), ((System.Byte)(128)), ((System.Byte)(128)), ((System.Byte)(128))));
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(ImagePicture));
			this.ellipse1 = new Prodige.Drawing.Ellipse();
			this.spline1 = new Prodige.Drawing.Spline();
			this.BackgroundRect = new Prodige.Drawing.Rectangle();
			this.pointText1 = new Prodige.Drawing.PointText();
			this.group1 = new Prodige.Drawing.Group();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			pathGradientFill1.EndColor = System.Drawing.Color.White;
			pathGradientFill1.FocusPoint = new Prodige.Drawing.Vector(0.1678832F, 0.05839416F);
			pathGradientFill1.StartColor = System.Drawing.Color.Gray;
			this.ellipse1.Fill = pathGradientFill1;
			this.ellipse1.Location = new Prodige.Drawing.Vector(43.38973F, 8F);
			this.ellipse1.Size = new Prodige.Drawing.FSize(65.15659F, 49.30121F);
			this.spline1.Closed = true;
			pathGradientFill2.EndColor = System.Drawing.Color.White;
			pathGradientFill2.FocusPoint = new Prodige.Drawing.Vector(-0.03821055F, -0.00729927F);
			pathGradientFill2.PathType = Prodige.Drawing.Styles.PathType.Rectangle;
			pathGradientFill2.StartColor = System.Drawing.Color.Gray;
			this.spline1.Fill = pathGradientFill2;
			this.spline1.Points.AddRange(new Prodige.Drawing.Vector[] {
															  new Prodige.Drawing.Vector(73.00630F, 58.79522F),
															  new Prodige.Drawing.Vector(122.3674F, 70.74702F),
															  new Prodige.Drawing.Vector(88.80191F, 91.66264F),
															  new Prodige.Drawing.Vector(106.5720F, 126.0242F),
															  new Prodige.Drawing.Vector(69.05743F, 109.5905F),
															  new Prodige.Drawing.Vector(33.51758F, 129.0121F),
															  new Prodige.Drawing.Vector(51.28759F, 91.66264F),
															  new Prodige.Drawing.Vector(25.61979F, 70.74702F)});
			this.spline1.RenderAppearance = new Prodige.Drawing.Styles.RenderAppearance(System.Drawing.Drawing2D.SmoothingMode.AntiAlias);
            this.BackgroundRect.DrawAction = Prodige.Drawing.ShapeDrawAction.DrawAndFill;
			this.BackgroundRect.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.White);
            this.BackgroundRect.Location = new Prodige.Drawing.Vector(0F, 0F);
            this.BackgroundRect.Size = new Prodige.Drawing.FSize(146F, 136F);
			this.pointText1.Location = new Prodige.Drawing.Vector(77.28416F, 70.74706F);
			this.pointText1.Rotation = 37.11324F;
			this.pointText1.Scaling = new Prodige.Drawing.Scaling(1.750769F, 1.684842F);
			this.pointText1.Shearing = -0.2824714F;
			this.pointText1.Text = "Image";
			textAppearance1.FaceName = "Microsoft Sans Serif";
			textAppearance1.FontStyle = System.Drawing.FontStyle.Bold;
			textAppearance1.RenderingHint = System.Drawing.Text.TextRenderingHint.SingleBitPerPixelGridFit;
			textAppearance1.Size = 24F;
			textAppearance1.Stroke = new Prodige.Drawing.Styles.Stroke(new Prodige.Drawing.Styles.SolidFill(80/255f));
			textAppearance1.StrokeVisible = true;
			this.pointText1.TextAppearance = textAppearance1;
			this.group1.Elements.AddRange(new Prodige.Drawing.Element[] {
														 this.ellipse1,
														 this.spline1,
														 this.pointText1});
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
													 this.BackgroundRect,
													 this.group1});
            this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("702", ((System.Drawing.Image)(resources.GetObject("resource")))));
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}

        public System.Drawing.Image BackImage
        {
            get
            {
                // The getter looks up only the "img" entry, so the "702" image data added during
                // initialization is never returned here.
                if (ImageDataObjects["img"] != null)
                {
                    return this.ImageDataObjects["img"].SystemImage;
                }
                return null;
            }
            set
            {
                if (value != null)
                {
                    // Clear removes every image data entry, including the one added in
                    // InitializeComponent, before the single "img" entry is added.
                    this.ImageDataObjects.Clear();
                    this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("img", value));
                    Prodige.Drawing.Styles.ImageFill imgFill = new Prodige.Drawing.Styles.ImageFill();
                    imgFill.BoundsType = Prodige.Drawing.Styles.ImageBoundsType.RelativeToBounds;
                    // The fill refers to the image data by its key, so this string must match the
                    // key added two lines above.
                    imgFill.ImageData = "img";
                    imgFill.WrapMode = System.Drawing.Drawing2D.WrapMode.Clamp;
                    BackgroundRect.Fill = imgFill;
                    group1.Visible = false;
                }
                else
                {
                    group1.Visible = true;
                    // When an image was set before, its data is dropped here; the placeholder
                    // group is already visible again.
                    if (this.ImageDataObjects["img"] != null)
                    {
                        this.ImageDataObjects.Clear();
                    }
                    Prodige.Drawing.Styles.SolidFill x = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.White);
                    BackgroundRect.Fill = x;
                }
            }
        }
	}
}
