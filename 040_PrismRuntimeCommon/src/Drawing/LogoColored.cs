/*
 * Vector picture whose InitializeComponent builds four gradient-filled paths grouped together,
 * adds an embedded image resource and registers a "Borders" style.
 */
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing;

namespace Prism.Runtime.Common.Drawing
{
	public class LogoColored : Prodige.Drawing.Picture
	{

        public LogoColored() {
            this.InitializeComponent();
        }

		private Prodige.Drawing.Path path1;

		private Prodige.Drawing.Path path2;

		private Prodige.Drawing.Path path3;

		private Prodige.Drawing.Group TriangleGroup;

		private Prodige.Drawing.Path path4;

		private void InitializeComponent() 
		{
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill3 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill5 = new Prodige.Drawing.Styles.LinearGradientFill();
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill7 = new Prodige.Drawing.Styles.LinearGradientFill();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(LogoColored));
            Prodige.Drawing.Styles.Stroke stroke1 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(109)))), ((int)(((byte)(128)))), ((int)(((byte)(128)))), ((int)(((byte)(128))))));
            Prodige.Drawing.Styles.LinearGradientFill linearGradientFill8 = new Prodige.Drawing.Styles.LinearGradientFill();
            this.path1 = new Prodige.Drawing.Path();
            this.path2 = new Prodige.Drawing.Path();
            this.path3 = new Prodige.Drawing.Path();
            this.path4 = new Prodige.Drawing.Path();
            this.TriangleGroup = new Prodige.Drawing.Group();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            linearGradientFill1.Angle = 122F;
            linearGradientFill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(251)))), ((int)(((byte)(83)))), ((int)(((byte)(50)))));
            linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(249)))), ((int)(((byte)(107)))), ((int)(((byte)(79)))));
            this.path1.Fill = linearGradientFill1;
            this.path1.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(235.0664F, 0F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(236.0664F, 248F),
            new Prodige.Drawing.PathPoint(0.2227631F, 388.5499F, Prodige.Drawing.PointType.Bezier3, true),
            new Prodige.Drawing.PathPoint(203.0664F, 90F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(70.06644F, 312F),
            new Prodige.Drawing.PathPoint(203.0664F, 233F, Prodige.Drawing.PointType.Bezier3, true)});
            linearGradientFill3.Angle = 359F;
            linearGradientFill3.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(81)))), ((int)(((byte)(122)))), ((int)(((byte)(50)))));
            linearGradientFill3.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(112)))), ((int)(((byte)(155)))), ((int)(((byte)(57)))));
            this.path2.Fill = linearGradientFill3;
            this.path2.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(235.0664F, 1F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(236.0664F, 248F),
            new Prodige.Drawing.PathPoint(467.0664F, 388F, Prodige.Drawing.PointType.Bezier3, true),
            new Prodige.Drawing.PathPoint(265.0664F, 93F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(263.0664F, 234F),
            new Prodige.Drawing.PathPoint(395.0664F, 311F, Prodige.Drawing.PointType.Bezier3, true)});
            linearGradientFill5.Angle = 360F;
            linearGradientFill5.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(76)))), ((int)(((byte)(146)))), ((int)(((byte)(202)))));
            linearGradientFill5.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(42)))), ((int)(((byte)(116)))), ((int)(((byte)(189)))));
            this.path3.Fill = linearGradientFill5;
            this.path3.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(0F, 389F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(236.1454F, 247.5448F),
            new Prodige.Drawing.PathPoint(469.0664F, 389F, Prodige.Drawing.PointType.Bezier3, true),
            new Prodige.Drawing.PathPoint(238.0664F, 286F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(371.0664F, 367F),
            new Prodige.Drawing.PathPoint(105.0664F, 368F, Prodige.Drawing.PointType.Bezier3, true)});
            linearGradientFill7.Angle = 252F;
            linearGradientFill7.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(233)))), ((int)(((byte)(143)))));
            linearGradientFill7.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(241)))), ((int)(((byte)(184)))), ((int)(((byte)(55)))));
            this.path4.Fill = linearGradientFill7;
            this.path4.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(9F, 385.0562F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(463F, 387F),
            new Prodige.Drawing.PathPoint(236.4882F, 6F, Prodige.Drawing.PointType.Bezier3, true),
            new Prodige.Drawing.PathPoint(234.5355F, 120.6888F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(365.3655F, 335.487F),
            new Prodige.Drawing.PathPoint(102.7291F, 335.487F, Prodige.Drawing.PointType.Bezier3, true)});
            this.TriangleGroup.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.path4,
            this.path1,
            this.path2,
            this.path3});
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.TriangleGroup});
            this.ImageDataObjects.Add(new Prodige.Drawing.ImageData("LogoColored", ((System.Drawing.Image)(resources.GetObject("$this.ImageDataObjects")))));
            stroke1.TransformWidth = false;
            stroke1.Width = 0F;
            linearGradientFill8.EndColor = System.Drawing.Color.White;
            linearGradientFill8.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(192)))), ((int)(((byte)(192)))), ((int)(((byte)(192)))));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Borders", stroke1, linearGradientFill8, null, null));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}
	}
}
