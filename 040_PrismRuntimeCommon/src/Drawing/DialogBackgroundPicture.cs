/*
 * Builds a fixed, layered vector background, 559 by 357 pixels, from Prodige drawing elements:
 * filled and hatched rectangles, two gradient overlays, and two groups of four curved border paths
 * that all use the shared "Borders" style registered at the end.
 */
using Prodige.Drawing;
namespace Prism.Runtime.Common.Drawing
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]

	public class DialogBackgroundPicture : Picture
	{
		private Prodige.Drawing.Path path1;

		private Prodige.Drawing.Path path2;

		private Prodige.Drawing.Path path3;

		private Prodige.Drawing.Path path4;

		private Prodige.Drawing.Path path5;

		private Prodige.Drawing.Path path6;

		private Prodige.Drawing.Path path7;

		private Prodige.Drawing.Path path8;

		private Prodige.Drawing.Rectangle _hatchRec;

		private Prodige.Drawing.Rectangle rectangle1;

		private Prodige.Drawing.Rectangle _pathRec;

		private Prodige.Drawing.Group group1;

		private Prodige.Drawing.Rectangle rectangle2;

		private Prodige.Drawing.Rectangle rectangle3;

		private Prodige.Drawing.Group group2;

		public bool ShowWhiteHighlight
		{
			get
			{
				return this.rectangle1.Visible;
			}
			set
			{
				// Shows or hides both overlays together, while the getter reads rectangle1 alone.
				this._pathRec.Visible = (this.rectangle1.Visible = value);
			}
		}

		public DialogBackgroundPicture()
		{
			this.InitializeComponent();
		}

		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.PathGradientFill pathGradientFill = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Ellipse);
			Prodige.Drawing.Styles.PathGradientFill pathGradientFill2 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Ellipse);
			Prodige.Drawing.Styles.Stroke stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.LightGray);
			Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.Gray);
			Prodige.Drawing.Styles.Stroke stroke3 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.Gray);
			Prodige.Drawing.Styles.Stroke stroke4 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(37, 121, 147, 166));
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill = new Prodige.Drawing.Styles.LinearGradientFill();
			this.path1 = new Prodige.Drawing.Path();
			this.path2 = new Prodige.Drawing.Path();
			this.path3 = new Prodige.Drawing.Path();
			this.path4 = new Prodige.Drawing.Path();
			this.path5 = new Prodige.Drawing.Path();
			this.path6 = new Prodige.Drawing.Path();
			this.path7 = new Prodige.Drawing.Path();
			this.path8 = new Prodige.Drawing.Path();
			this._hatchRec = new Prodige.Drawing.Rectangle();
			this._pathRec = new Prodige.Drawing.Rectangle();
			this.rectangle1 = new Prodige.Drawing.Rectangle();
			this.group1 = new Prodige.Drawing.Group();
			this.group2 = new Prodige.Drawing.Group();
			this.rectangle2 = new Prodige.Drawing.Rectangle();
			this.rectangle3 = new Prodige.Drawing.Rectangle();
			((System.ComponentModel.ISupportInitialize)this).BeginInit();
			this.path1.PathPoints.AddRange(new Prodige.Drawing.PathPoint[]
			{
				new Prodige.Drawing.PathPoint(14.932135f, 339.82391f, Prodige.Drawing.PointType.Start),
				new Prodige.Drawing.PathPoint(306.31689f, 223.00609f),
				new Prodige.Drawing.PathPoint(62.679966f, 39.18855f, Prodige.Drawing.PointType.Bezier, true),
				new Prodige.Drawing.PathPoint(91.08175f, 112.75951f, Prodige.Drawing.PointType.Start),
				new Prodige.Drawing.PathPoint(230.443f, 215.5775f),
				new Prodige.Drawing.PathPoint(62.168945f, 283.8726f, Prodige.Drawing.PointType.Bezier, true)
			});
			this.path1.Style = "Borders";
			this.path2.PathPoints.AddRange(new Prodige.Drawing.PathPoint[]
			{
				new Prodige.Drawing.PathPoint(61.654968f, 36.65208f, Prodige.Drawing.PointType.Start),
				new Prodige.Drawing.PathPoint(126.0751f, 193.55989f),
				new Prodige.Drawing.PathPoint(13.790819f, 342.46781f, Prodige.Drawing.PointType.Bezier, true),
				new Prodige.Drawing.PathPoint(64.523903f, 101.9183f, Prodige.Drawing.PointType.Start),
				new Prodige.Drawing.PathPoint(37.336929f, 276.81431f),
				new Prodige.Drawing.PathPoint(101.304f, 192.54161f, Prodige.Drawing.PointType.Bezier, true)
			});
			this.path2.Style = "Borders";
			this.path3.PathPoints.AddRange(new Prodige.Drawing.PathPoint[]
			{
				new Prodige.Drawing.PathPoint(61.91218f, 37.285823f, Prodige.Drawing.PointType.Start),
				new Prodige.Drawing.PathPoint(126.0751f, 193.55989f),
				new Prodige.Drawing.PathPoint(308.4753f, 222.86821f, Prodige.Drawing.PointType.Bezier, true),
				new Prodige.Drawing.PathPoint(104.58679f, 87.872887f, Prodige.Drawing.PointType.Start),
				new Prodige.Drawing.PathPoint(139.58501f, 177.7432f),
				new Prodige.Drawing.PathPoint(243.042f, 192.5895f, Prodige.Drawing.PointType.Bezier, true)
			});
			this.path3.Style = "Borders";
			this.path4.PathPoints.AddRange(new Prodige.Drawing.PathPoint[]
			{
				new Prodige.Drawing.PathPoint(15.43477f, 341.06238f, Prodige.Drawing.PointType.Start),
				new Prodige.Drawing.PathPoint(126.33228f, 194.19359f),
				new Prodige.Drawing.PathPoint(309.99988f, 222.98749f, Prodige.Drawing.PointType.Bezier, true),
				new Prodige.Drawing.PathPoint(137.1164f, 217.12729f, Prodige.Drawing.PointType.Start),
				new Prodige.Drawing.PathPoint(242.23589f, 234.25139f),
				new Prodige.Drawing.PathPoint(73.920937f, 303.30127f, Prodige.Drawing.PointType.Bezier, true)
			});
			this.path4.Style = "Borders";
			this.path5.PathPoints.AddRange(new Prodige.Drawing.PathPoint[]
			{
				new Prodige.Drawing.PathPoint(261.44079f, 100.4259f, Prodige.Drawing.PointType.Start),
				new Prodige.Drawing.PathPoint(477.6809f, 289.87821f),
				new Prodige.Drawing.PathPoint(526.70502f, 14.71171f, Prodige.Drawing.PointType.Bezier, true),
				new Prodige.Drawing.PathPoint(478.41729f, 68.417084f, Prodige.Drawing.PointType.Start),
				new Prodige.Drawing.PathPoint(452.27471f, 224.84831f),
				new Prodige.Drawing.PathPoint(326.71661f, 115.78579f, Prodige.Drawing.PointType.Bezier, true)
			});
			this.path5.Style = "Borders";
			this.path6.PathPoints.AddRange(new Prodige.Drawing.PathPoint[]
			{
				new Prodige.Drawing.PathPoint(528.35083f, 12.822708f, Prodige.Drawing.PointType.Start),
				new Prodige.Drawing.PathPoint(426.9611f, 130.5027f),
				new Prodige.Drawing.PathPoint(258.8088f, 100.59089f, Prodige.Drawing.PointType.Bezier, true),
				new Prodige.Drawing.PathPoint(476.25289f, 42.23644f, Prodige.Drawing.PointType.Start),
				new Prodige.Drawing.PathPoint(322.17941f, 92.583557f),
				new Prodige.Drawing.PathPoint(417.51761f, 109.85529f, Prodige.Drawing.PointType.Bezier, true)
			});
			this.path6.Style = "Borders";
			this.path7.PathPoints.AddRange(new Prodige.Drawing.PathPoint[]
			{
				new Prodige.Drawing.PathPoint(527.93997f, 13.29559f, Prodige.Drawing.PointType.Start),
				new Prodige.Drawing.PathPoint(426.96099f, 130.5026f),
				new Prodige.Drawing.PathPoint(478.68841f, 291.5831f, Prodige.Drawing.PointType.Bezier, true),
				new Prodige.Drawing.PathPoint(504.338f, 69.120789f, Prodige.Drawing.PointType.Start),
				new Prodige.Drawing.PathPoint(445.47870f, 134.9726f),
				new Prodige.Drawing.PathPoint(476.26949f, 225.6001f, Prodige.Drawing.PointType.Bezier, true)
			});
			this.path7.Style = "Borders";
			this.path8.PathPoints.AddRange(new Prodige.Drawing.PathPoint[]
			{
				new Prodige.Drawing.PathPoint(260.63809f, 101.35f, Prodige.Drawing.PointType.Start),
				new Prodige.Drawing.PathPoint(426.5503f, 130.9755f),
				new Prodige.Drawing.PathPoint(479.2235f, 292.8776f, Prodige.Drawing.PointType.Bezier, true),
				new Prodige.Drawing.PathPoint(412.29880f, 149.2929f, Prodige.Drawing.PointType.Start),
				new Prodige.Drawing.PathPoint(441.9194f, 242.2221f),
				new Prodige.Drawing.PathPoint(315.72829f, 133.4397f, Prodige.Drawing.PointType.Bezier, true)
			});
			this.path8.Style = "Borders";
			this._hatchRec.DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
			this._hatchRec.Fill = new Prodige.Drawing.Styles.HatchFill(System.Drawing.Drawing2D.HatchStyle.LargeConfetti, System.Drawing.Color.FromArgb(124, 255, 255, 255), System.Drawing.Color.FromArgb(240, 240, 240));
			this._hatchRec.Location = new Prodige.Drawing.Vector(0f, 0f);
			this._hatchRec.Size = new Prodige.Drawing.FSize(559f, 357f);
			this._pathRec.DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
			pathGradientFill.EndColor = System.Drawing.Color.FromArgb(61, 245, 245, 245);
			pathGradientFill.EndOpacity = 0.239215687f;
			pathGradientFill.StartColor = System.Drawing.Color.FromArgb(128, 255, 255, 255);
			pathGradientFill.StartOpacity = 0.5019608f;
			this._pathRec.Fill = pathGradientFill;
			this._pathRec.Location = new Prodige.Drawing.Vector(0f, 0f);
			this._pathRec.Size = new Prodige.Drawing.FSize(559f, 357f);
			pathGradientFill2.BlendFocus = 0f;
			pathGradientFill2.BlendFocusScale = 0.29f;
			pathGradientFill2.EndColor = System.Drawing.Color.FromArgb(170, 224, 224, 224);
			pathGradientFill2.EndOpacity = 0.6666667f;
			pathGradientFill2.FocusPoint = new Prodige.Drawing.Vector(0.8429989f, 0.9808917f);
			pathGradientFill2.StartColor = System.Drawing.Color.FromArgb(126, 255, 255, 255);
			pathGradientFill2.StartOpacity = 0.4941176f;
			this.rectangle1.Fill = pathGradientFill2;
			this.rectangle1.Location = new Prodige.Drawing.Vector(0f, 0f);
			this.rectangle1.Size = new Prodige.Drawing.FSize(559f, 357f);
			stroke.TransformWidth = false;
			stroke.Width = 0f;
			this.rectangle1.Stroke = stroke;
			this.group1.Elements.AddRange(new Prodige.Drawing.Element[]
			{
				this.path1,
				this.path2,
				this.path3,
				this.path4
			});
			this.group2.Elements.AddRange(new Prodige.Drawing.Element[]
			{
				this.path5,
				this.path6,
				this.path7,
				this.path8
			});
			this.rectangle2.DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
			this.rectangle2.Fill = new Prodige.Drawing.Styles.HatchFill(System.Drawing.Drawing2D.HatchStyle.LargeConfetti, System.Drawing.Color.FromArgb(129, 255, 255, 255), System.Drawing.Color.White);
			this.rectangle2.Location = new Prodige.Drawing.Vector(1f, 1f);
			this.rectangle2.Size = new Prodige.Drawing.FSize(557f, 355f);
			stroke2.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
			stroke2.TransformWidth = false;
			stroke2.Width = 0f;
			this.rectangle2.Stroke = stroke2;
			this.rectangle3.DrawAction = Prodige.Drawing.ShapeDrawAction.Draw;
			this.rectangle3.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(241, 245, 254));
			this.rectangle3.Location = new Prodige.Drawing.Vector(1f, 1f);
			this.rectangle3.Size = new Prodige.Drawing.FSize(557f, 355f);
			stroke3.Alignment = System.Drawing.Drawing2D.PenAlignment.Center;
			stroke3.TransformWidth = false;
			stroke3.Width = 0f;
			this.rectangle3.Stroke = stroke3;
			this.Elements.AddRange(new Prodige.Drawing.Element[]
			{
				this.rectangle3,
				this._hatchRec,
				this._pathRec,
				this.group1,
				this.group2,
				this.rectangle1,
				this.rectangle2
			});
			base.PageUnit = System.Drawing.GraphicsUnit.Pixel;
			stroke4.TransformWidth = false;
			stroke4.Width = 0f;
			linearGradientFill.EndColor = System.Drawing.Color.FromArgb(132, 255, 255, 255);
			linearGradientFill.EndOpacity = 0.5176471f;
			linearGradientFill.StartColor = System.Drawing.Color.FromArgb(48, 157, 176, 191);
			linearGradientFill.StartOpacity = 0.1882353f;
			base.Styles.Add(new Prodige.Drawing.Styles.Style("Borders", stroke4, linearGradientFill, null, new Prodige.Drawing.Styles.RenderAppearance(System.Drawing.Drawing2D.SmoothingMode.AntiAlias)));
			((System.ComponentModel.ISupportInitialize)this).EndInit();
		}
	}
}
