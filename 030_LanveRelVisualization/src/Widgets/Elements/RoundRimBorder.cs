/*
 * Builds a round rim picture from five filled paths: two ring paths shaded by the "Rim" style, a
 * faded shadow ring, and two small white highlight curves.
 */
using System.Windows.Forms;
using System.Drawing;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing.Drawing2D;

namespace LanveRel.Visualization.Widgets.Elements
{
	public class RoundRimBorder : Picture
	{
		public RoundRimBorder()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			PathGradientFill path4Fill = new PathGradientFill(GradientType.TwoColor);
			PathGradientFill shadowFill = new PathGradientFill(GradientType.TwoColor);
			PathGradientFill innerRimFill = new PathGradientFill(GradientType.TwoColor);
			PathGradientFill path3Fill = new PathGradientFill(GradientType.TwoColor);
			PathGradientFill innerCircleFill = new PathGradientFill(GradientType.Multicolor);
			PathGradientFill rimFill = new PathGradientFill(GradientType.TwoColor);
			this.path4 = new Path();
			this.shadow = new Path();
			this.path1 = new Path();
			this.innerRim = new Path();
			this.path3 = new Path();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// path4
			// 
			this.path4.DrawAction = ShapeDrawAction.Fill;
			path4Fill.BlendFocus = 1F;
			path4Fill.EndColor = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			path4Fill.FocusPoint = new Prodige.Drawing.Vector(0.3F, 0.5F);
			path4Fill.FocusScaling = new Prodige.Drawing.Scaling(0.05F, 0.3F);
			path4Fill.Quality = Prodige.Drawing.Styles.PathGradientQuality.Low;
			path4Fill.StartOpacity = 0F;
			this.path4.Fill = path4Fill;
			this.path4.PathPoints.AddRange(new PathPoint[] {
            new PathPoint(-70.36771F, -76.46374F, PointType.Start),
            new PathPoint(-70.36771F, -66.46355F, PointType.StartCurve),
            new PathPoint(-66.80991F, -46.46373F, PointType.Bezier),
            new PathPoint(-70.36771F, -46.46373F),
            new PathPoint(-73.92551F, -46.46373F, PointType.StartCurve),
            new PathPoint(-76.80991F, -59.89494F, PointType.Bezier),
            new PathPoint(-76.80991F, -76.46374F),
            new PathPoint(-76.80991F, -93.03215F, PointType.StartCurve),
            new PathPoint(-73.92551F, -106.4637F, PointType.Bezier),
            new PathPoint(-70.36771F, -106.4637F),
            new PathPoint(-66.80991F, -106.4637F, PointType.StartCurve),
            new PathPoint(-70.36771F, -93.03215F, PointType.Bezier),
            new PathPoint(-70.36771F, -76.46374F, PointType.EndCurve, true)});
			this.path4.Rotation = 46.82207F;
			this.path4.Scaling = new Prodige.Drawing.Scaling(0.9967785F, 0.9967775F);
			this.path4.Shearing = 0.009054259F;
			// 
			// shadow
			// 
			this.shadow.DrawAction = ShapeDrawAction.Fill;
			shadowFill.BlendFocus = 0.73F;
			shadowFill.EndOpacity = 0.3254902F;
			shadowFill.FocusScaling = new Prodige.Drawing.Scaling(0.85F, 0.85F);
			shadowFill.Quality = Prodige.Drawing.Styles.PathGradientQuality.High;
			shadowFill.StartOpacity = 0F;
			shadowFill.WrapMode = WrapMode.Clamp;
			this.shadow.Fill = shadowFill;
			this.shadow.PathPoints.AddRange(new PathPoint[] {
            new PathPoint(112.208F, 1.103997F, PointType.Start),
            new PathPoint(112.208F, 62.46504F, PointType.StartCurve),
            new PathPoint(62.46514F, 112.2079F, PointType.Bezier),
            new PathPoint(1.104055F, 112.2079F),
            new PathPoint(-60.25706F, 112.2079F, PointType.StartCurve),
            new PathPoint(-110F, 62.46504F, PointType.Bezier),
            new PathPoint(-110F, 1.103997F),
            new PathPoint(-110F, -60.25705F, PointType.StartCurve),
            new PathPoint(-60.25706F, -110F, PointType.Bezier),
            new PathPoint(1.104055F, -110F),
            new PathPoint(62.46514F, -110F, PointType.StartCurve),
            new PathPoint(112.208F, -60.25705F, PointType.Bezier),
            new PathPoint(112.208F, 1.103997F, PointType.EndCurve, true),
            new PathPoint(95.94888F, 1.103997F, PointType.Start),
            new PathPoint(95.94888F, 53.48535F, PointType.StartCurve),
            new PathPoint(53.48544F, 95.94882F, PointType.Bezier),
            new PathPoint(1.104055F, 95.94882F),
            new PathPoint(-51.27735F, 95.94882F, PointType.StartCurve),
            new PathPoint(-93.74091F, 53.48535F, PointType.Bezier),
            new PathPoint(-93.74091F, 1.103997F),
            new PathPoint(-93.74091F, -51.27736F, PointType.StartCurve),
            new PathPoint(-51.27735F, -93.74087F, PointType.Bezier),
            new PathPoint(1.104055F, -93.74087F),
            new PathPoint(53.48544F, -93.74087F, PointType.StartCurve),
            new PathPoint(95.94888F, -51.27736F, PointType.Bezier),
            new PathPoint(95.94888F, 1.103997F, PointType.EndCurve, true)});
			// 
			// path1
			// 
			this.path1.DrawAction = ShapeDrawAction.Fill;
			this.path1.PathPoints.AddRange(new PathPoint[] {
            new PathPoint(105.7075F, -1.609749F, PointType.Start),
            new PathPoint(105.7075F, 57.65987F, PointType.StartCurve),
            new PathPoint(57.65997F, 105.7073F, PointType.Bezier),
            new PathPoint(-1.60968F, 105.7073F),
            new PathPoint(-60.87932F, 105.7073F, PointType.StartCurve),
            new PathPoint(-108.9268F, 57.65987F, PointType.Bezier),
            new PathPoint(-108.9268F, -1.609749F),
            new PathPoint(-108.9268F, -60.87938F, PointType.StartCurve),
            new PathPoint(-60.87932F, -108.9268F, PointType.Bezier),
            new PathPoint(-1.60968F, -108.9268F),
            new PathPoint(57.65997F, -108.9268F, PointType.StartCurve),
            new PathPoint(105.7075F, -60.87938F, PointType.Bezier),
            new PathPoint(105.7075F, -1.609749F, PointType.EndCurve, true),
            new PathPoint(91.75623F, -1.073166F, PointType.Start),
            new PathPoint(91.75623F, 50.19499F, PointType.StartCurve),
            new PathPoint(50.19507F, 91.7561F, PointType.Bezier),
            new PathPoint(-1.07312F, 91.7561F),
            new PathPoint(-52.34128F, 91.7561F, PointType.StartCurve),
            new PathPoint(-93.90244F, 50.19499F, PointType.Bezier),
            new PathPoint(-93.90244F, -1.073166F),
            new PathPoint(-93.90244F, -52.3413F, PointType.StartCurve),
            new PathPoint(-52.34128F, -93.90244F, PointType.Bezier),
            new PathPoint(-1.07312F, -93.90244F),
            new PathPoint(50.19507F, -93.90244F, PointType.StartCurve),
            new PathPoint(91.75623F, -52.3413F, PointType.Bezier),
            new PathPoint(91.75623F, -1.073166F, PointType.EndCurve, true)});
			this.path1.Style = "Rim";
			// 
			// innerRim
			// 
			this.innerRim.DrawAction = ShapeDrawAction.Fill;
			innerRimFill.Bounds = new FRectangle(-0.01F, -0.01F, 1.02F, 1.02F);
			innerRimFill.FocusPoint = new Prodige.Drawing.Vector(0.4963503F, 0.5109489F);
			innerRimFill.FocusScaling = new Prodige.Drawing.Scaling(0.86F, 0.86F);
			innerRimFill.PathType = Prodige.Drawing.Styles.PathType.RectangleBarycentric;
			this.innerRim.Fill = innerRimFill;
			this.innerRim.PathPoints.AddRange(new PathPoint[] {
            new PathPoint(94.97574F, -1.609741F, PointType.Start),
            new PathPoint(94.97574F, 51.73285F, PointType.StartCurve),
            new PathPoint(51.73285F, 94.97562F, PointType.Bezier),
            new PathPoint(-1.60968F, 94.97562F),
            new PathPoint(-54.95233F, 94.97562F, PointType.StartCurve),
            new PathPoint(-98.19513F, 51.73285F, PointType.Bezier),
            new PathPoint(-98.19513F, -1.609741F),
            new PathPoint(-98.19513F, -54.9523F, PointType.StartCurve),
            new PathPoint(-54.95233F, -98.19513F, PointType.Bezier),
            new PathPoint(-1.60968F, -98.19513F),
            new PathPoint(51.73285F, -98.19513F, PointType.StartCurve),
            new PathPoint(94.97574F, -54.9523F, PointType.Bezier),
            new PathPoint(94.97574F, -1.609741F, PointType.EndCurve, true),
            new PathPoint(89.60986F, -1.609741F, PointType.Start),
            new PathPoint(89.60986F, 48.76941F, PointType.StartCurve),
            new PathPoint(48.7695F, 89.60977F, PointType.Bezier),
            new PathPoint(-1.60968F, 89.60977F),
            new PathPoint(-51.98883F, 89.60977F, PointType.StartCurve),
            new PathPoint(-92.82925F, 48.76941F, PointType.Bezier),
            new PathPoint(-92.82925F, -1.609741F),
            new PathPoint(-92.82925F, -51.98891F, PointType.StartCurve),
            new PathPoint(-51.98883F, -92.82927F, PointType.Bezier),
            new PathPoint(-1.60968F, -92.82927F),
            new PathPoint(48.7695F, -92.82927F, PointType.StartCurve),
            new PathPoint(89.60986F, -51.98891F, PointType.Bezier),
            new PathPoint(89.60986F, -1.609741F, PointType.EndCurve, true)});
			this.innerRim.Style = "Rim";
			// 
			// path3
			// 
			this.path3.DrawAction = ShapeDrawAction.Fill;
			path3Fill.BlendFocus = 1F;
			path3Fill.EndColor = Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			path3Fill.FocusPoint = new Prodige.Drawing.Vector(0.3F, 0.5F);
			path3Fill.FocusScaling = new Prodige.Drawing.Scaling(0.05F, 0.3F);
			path3Fill.Quality = Prodige.Drawing.Styles.PathGradientQuality.Low;
			path3Fill.StartOpacity = 0F;
			this.path3.Fill = path3Fill;
			this.path3.PathPoints.AddRange(new PathPoint[] {
            new PathPoint(-70.19333F, -71.63554F, PointType.Start),
            new PathPoint(-70.19333F, -61.63534F, PointType.StartCurve),
            new PathPoint(-66.63553F, -41.63553F, PointType.Bezier),
            new PathPoint(-70.19333F, -41.63553F),
            new PathPoint(-73.75113F, -41.63553F, PointType.StartCurve),
            new PathPoint(-76.63553F, -55.06675F, PointType.Bezier),
            new PathPoint(-76.63553F, -71.63554F),
            new PathPoint(-76.63553F, -88.20395F, PointType.StartCurve),
            new PathPoint(-73.75113F, -101.6355F, PointType.Bezier),
            new PathPoint(-70.19333F, -101.6355F),
            new PathPoint(-66.63553F, -101.6355F, PointType.StartCurve),
            new PathPoint(-70.19333F, -88.20395F, PointType.Bezier),
            new PathPoint(-70.19333F, -71.63554F, PointType.EndCurve, true)});
			this.path3.Rotation = 44.99998F;
			this.path3.Scaling = new Prodige.Drawing.Scaling(1.073171F, 1.073171F);
			this.path3.Shearing = -5.277934E-07F;
			// 
			// RoundRimBorder
			//          
			this.Elements.AddRange(new Element[] {
            this.path4,
            this.shadow,
            this.path1,
            this.innerRim,
            this.path3});
			innerCircleFill.FocusPoint = new Prodige.Drawing.Vector(0.5119454F, 0.4963504F);
			innerCircleFill.FocusScaling = new Prodige.Drawing.Scaling(0.84F, 0.84F);
			innerCircleFill.GradientColors.AddRange(new GradientColor[] {
            new GradientColor(0F, Color.Black),
            new GradientColor(0.291F, Color.FromArgb(49, 84, 114)),
            new GradientColor(0.521F, Color.FromArgb(106, 136, 164)),
            new GradientColor(0.675F, Color.FromArgb(49, 84, 114)),
            new GradientColor(1F, Color.Black),
            });
			innerCircleFill.PathType = Prodige.Drawing.Styles.PathType.RectangleBarycentric;
			rimFill.BlendFocus = 0F;
			rimFill.BlendFocusScale = 1F;
			rimFill.Bounds = new FRectangle(-0.01F, -0.01F, 1.02F, 1.02F);
			rimFill.EndColor = Color.FromArgb(((int)(((byte)(18)))), ((int)(((byte)(18)))), ((int)(((byte)(46)))));
			rimFill.FocusPoint = new Prodige.Drawing.Vector(0.556314F, 0.5328467F);
			rimFill.FocusScaling = new Prodige.Drawing.Scaling(0.8F, 0.8F);
			rimFill.PathType = Prodige.Drawing.Styles.PathType.RectangleBarycentric;
			rimFill.Quality = Prodige.Drawing.Styles.PathGradientQuality.Low;
			rimFill.StartColor = Color.Silver;
			this.Styles.Add(new Prodige.Drawing.Styles.Style("InnerCircle", (Stroke)null, innerCircleFill, (TextAppearance)null, (RenderAppearance)null));
			this.Styles.Add(new Prodige.Drawing.Styles.Style("Rim", (Stroke)null, rimFill, (TextAppearance)null, (RenderAppearance)null));
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
		private Path path4;
		private Path shadow;
		private Path path1;
		private Path innerRim;
		private Path path3;
	}
}
