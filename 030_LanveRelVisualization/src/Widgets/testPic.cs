/*
 * Assembles a fixed picture of eight paths, mostly one rounded outline repeated at different
 * heights, plus a stroked rectangle, a rotated polyline, a closed spline, an ellipse and a filled
 * square, with varied gradient and solid fills. The constructor runs this setup once, between
 * BeginInit and EndInit.
 */
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;

using Prodige.Drawing;
using Prodige.Drawing.Styles;

namespace LanveRel.Visualization.Widgets
{
	public class testPic : global::Prodige.Drawing.Picture
	{
		#region Initialization
		
		public testPic()
			
		{
			InitializeComponent();
		}
		
		/// <summary>
		/// Several paths set Style to the name "Cylinder", and that named style, with its linear
		/// fill, is added to Styles only after the elements.
		/// </summary>
		void InitializeComponent()
		{
			global::Prodige.Drawing.Styles.LinearGradientFill linearGradientFill2 = new global::Prodige.Drawing.Styles.LinearGradientFill(new global::Prodige.Drawing.Vector(0.5F, 0.5F), new global::Prodige.Drawing.Vector(0.5F, 0.9999999F), global::Prodige.Drawing.Styles.FillCoordinateType.Normal, global::Prodige.Drawing.Styles.GradientType.Reflected);
			global::Prodige.Drawing.Styles.Stroke stroke1 = new global::Prodige.Drawing.Styles.Stroke(global::System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))));
			global::Prodige.Drawing.Styles.LinearGradientFill linearGradientFill3 = new global::Prodige.Drawing.Styles.LinearGradientFill(new global::Prodige.Drawing.Vector(0.5F, 0.5F), new global::Prodige.Drawing.Vector(0.5F, 1F), global::Prodige.Drawing.Styles.FillCoordinateType.Normal, global::Prodige.Drawing.Styles.GradientType.Alternating);
			global::Prodige.Drawing.Styles.Stroke stroke2 = new global::Prodige.Drawing.Styles.Stroke(global::System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))));
			global::Prodige.Drawing.Styles.PathGradientFill pathGradientFill1 = new global::Prodige.Drawing.Styles.PathGradientFill(global::Prodige.Drawing.Styles.GradientType.Reflected);
			global::Prodige.Drawing.Styles.Stroke stroke3 = new global::Prodige.Drawing.Styles.Stroke(global::System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))));
			global::Prodige.Drawing.Styles.PathGradientFill pathGradientFill2 = new global::Prodige.Drawing.Styles.PathGradientFill(global::Prodige.Drawing.Styles.GradientType.Reflected);
			global::Prodige.Drawing.Styles.Stroke stroke4 = new global::Prodige.Drawing.Styles.Stroke(global::System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))));
			global::Prodige.Drawing.Styles.Stroke stroke5 = new global::Prodige.Drawing.Styles.Stroke(global::System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))));
			global::Prodige.Drawing.Styles.LinearGradientFill linearGradientFill4 = new global::Prodige.Drawing.Styles.LinearGradientFill(new global::Prodige.Drawing.Vector(50F, 50F), new global::Prodige.Drawing.Vector(52.6168F, 0.06850052F), global::Prodige.Drawing.Styles.FillCoordinateType.Relative, global::Prodige.Drawing.Styles.GradientType.Reflected);
			global::Prodige.Drawing.Styles.Stroke stroke6 = new global::Prodige.Drawing.Styles.Stroke(global::System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))));
			global::Prodige.Drawing.Styles.Stroke stroke7 = new global::Prodige.Drawing.Styles.Stroke(global::System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))));
			global::Prodige.Drawing.Styles.Stroke stroke8 = new global::Prodige.Drawing.Styles.Stroke(global::System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133))))));
			global::Prodige.Drawing.Styles.Stroke stroke18 = new global::Prodige.Drawing.Styles.Stroke();
			global::Prodige.Drawing.Styles.PathGradientFill pathGradientFill3 = new global::Prodige.Drawing.Styles.PathGradientFill();
			global::Prodige.Drawing.Styles.Stroke stroke9 = new global::Prodige.Drawing.Styles.Stroke(((global::Prodige.Drawing.Styles.Fill)(new global::Prodige.Drawing.Styles.SolidFill(0.3490196F))));
			global::Prodige.Drawing.Styles.PathGradientFill pathGradientFill4 = new global::Prodige.Drawing.Styles.PathGradientFill();
			global::Prodige.Drawing.Styles.PathGradientFill pathGradientFill5 = new global::Prodige.Drawing.Styles.PathGradientFill();
			global::Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new global::Prodige.Drawing.Styles.LinearGradientFill(new global::Prodige.Drawing.Vector(0.5F, 0.5F), new global::Prodige.Drawing.Vector(0.5F, 0.9999998F), global::Prodige.Drawing.Styles.FillCoordinateType.Normal, global::Prodige.Drawing.Styles.GradientType.Reflected);
			global::Prodige.Drawing.Styles.Stroke stroke10 = new global::Prodige.Drawing.Styles.Stroke(global::System.Drawing.Color.FromArgb(((int)(((byte)(92)))), ((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(0))))));
			global::Prodige.Drawing.Styles.LinearGradientFill linearGradientFill5 = new global::Prodige.Drawing.Styles.LinearGradientFill(new global::Prodige.Drawing.Vector(0.5F, 0.5F), new global::Prodige.Drawing.Vector(1F, 0.5F), global::Prodige.Drawing.Styles.FillCoordinateType.Normal, global::Prodige.Drawing.Styles.GradientType.Normal);
			this.path1 = new global::Prodige.Drawing.Path();
			this.path3 = new global::Prodige.Drawing.Path();
			this.path4 = new global::Prodige.Drawing.Path();
			this.path5 = new global::Prodige.Drawing.Path();
			this.path6 = new global::Prodige.Drawing.Path();
			this.path7 = new global::Prodige.Drawing.Path();
			this.path2 = new global::Prodige.Drawing.Path();
			this.rectangle2 = new global::Prodige.Drawing.Rectangle();
			this.polyline2 = new global::Prodige.Drawing.Polyline();
			this.spline2 = new global::Prodige.Drawing.Spline();
			this.ellipse1 = new global::Prodige.Drawing.Ellipse();
			this.rectangle1 = new global::Prodige.Drawing.Rectangle();
			this.path8 = new global::Prodige.Drawing.Path();
			((global::System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			linearGradientFill2.BlendFocus = 1F;
			linearGradientFill2.BlendFocusScale = 1F;
			linearGradientFill2.EndColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133)))));
			linearGradientFill2.GammaCorrection = true;
			linearGradientFill2.StartColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
			linearGradientFill2.WrapMode = global::System.Drawing.Drawing2D.WrapMode.TileFlipXY;
			this.path1.Fill = linearGradientFill2;
			this.path1.PathPoints.AddRange(new global::Prodige.Drawing.PathPoint[] {
									new global::Prodige.Drawing.PathPoint(353.1544F, 101.066F, global::Prodige.Drawing.PointType.Start),
									new global::Prodige.Drawing.PathPoint(354.8113F, 101.066F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(356.1544F, 102.4091F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(356.1544F, 104.066F),
									new global::Prodige.Drawing.PathPoint(356.1544F, 116.9146F),
									new global::Prodige.Drawing.PathPoint(356.1544F, 118.5714F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(354.8113F, 119.9146F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(353.1544F, 119.9146F),
									new global::Prodige.Drawing.PathPoint(351.5738F, 120.037F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(256.952F, 120.202F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(256.0467F, 120.1235F),
									new global::Prodige.Drawing.PathPoint(256F, 101F, global::Prodige.Drawing.PointType.End, true)});
			stroke1.TransformWidth = false;
			stroke1.Width = 2F;
			this.path1.Stroke = stroke1;
			this.path1.Style = "Cylinder";
			linearGradientFill3.BlendFocus = 0.4F;
			linearGradientFill3.BlendFocusScale = 0.24F;
			linearGradientFill3.EndColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(229)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			linearGradientFill3.EndOpacity = 0.8980392F;
			linearGradientFill3.GammaCorrection = true;
			linearGradientFill3.StartColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133)))));
			linearGradientFill3.WrapMode = global::System.Drawing.Drawing2D.WrapMode.Tile;
			this.path3.Fill = linearGradientFill3;
			this.path3.PathPoints.AddRange(new global::Prodige.Drawing.PathPoint[] {
									new global::Prodige.Drawing.PathPoint(353.1544F, 135.066F, global::Prodige.Drawing.PointType.Start),
									new global::Prodige.Drawing.PathPoint(354.8113F, 135.066F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(356.1544F, 136.4091F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(356.1544F, 138.066F),
									new global::Prodige.Drawing.PathPoint(356.1544F, 150.9146F),
									new global::Prodige.Drawing.PathPoint(356.1544F, 152.5714F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(354.8113F, 153.9146F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(353.1544F, 153.9146F),
									new global::Prodige.Drawing.PathPoint(351.5738F, 154.037F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(256.952F, 154.202F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(256.0467F, 154.1235F),
									new global::Prodige.Drawing.PathPoint(256F, 135F, global::Prodige.Drawing.PointType.End, true)});
			stroke2.TransformWidth = false;
			stroke2.Width = 2F;
			this.path3.Stroke = stroke2;
			this.path3.Style = "Cylinder";
			pathGradientFill1.BlendFocus = 1F;
			pathGradientFill1.BlendFocusScale = 0.65F;
			pathGradientFill1.EndColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
			pathGradientFill1.FocusPoint = new global::Prodige.Drawing.Vector(0.01365188F, -0.02514303F);
			pathGradientFill1.FocusScaling = new global::Prodige.Drawing.Scaling(0.16F, 0.16F);
			pathGradientFill1.StartColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133)))));
			this.path4.Fill = pathGradientFill1;
			this.path4.PathPoints.AddRange(new global::Prodige.Drawing.PathPoint[] {
									new global::Prodige.Drawing.PathPoint(353.1544F, 172.066F, global::Prodige.Drawing.PointType.Start),
									new global::Prodige.Drawing.PathPoint(354.8113F, 172.066F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(356.1544F, 173.4091F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(356.1544F, 175.066F),
									new global::Prodige.Drawing.PathPoint(356.1544F, 187.9146F),
									new global::Prodige.Drawing.PathPoint(356.1544F, 189.5714F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(354.8113F, 190.9146F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(353.1544F, 190.9146F),
									new global::Prodige.Drawing.PathPoint(351.5738F, 191.037F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(256.952F, 191.202F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(256.0467F, 191.1235F),
									new global::Prodige.Drawing.PathPoint(256F, 172F, global::Prodige.Drawing.PointType.End, true)});
			stroke3.TransformWidth = false;
			stroke3.Width = 2F;
			this.path4.Stroke = stroke3;
			this.path4.Style = "Cylinder";
			pathGradientFill2.BlendFocus = 0.32F;
			pathGradientFill2.BlendFocusScale = 0.53F;
			pathGradientFill2.EndColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
			pathGradientFill2.FocusScaling = new global::Prodige.Drawing.Scaling(0.85F, 0.4F);
			pathGradientFill2.Quality = global::Prodige.Drawing.Styles.PathGradientQuality.Gamma;
			pathGradientFill2.StartColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133)))));
			this.path5.Fill = pathGradientFill2;
			this.path5.PathPoints.AddRange(new global::Prodige.Drawing.PathPoint[] {
									new global::Prodige.Drawing.PathPoint(353.1544F, 209.066F, global::Prodige.Drawing.PointType.Start),
									new global::Prodige.Drawing.PathPoint(354.8113F, 209.066F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(356.1544F, 210.4091F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(356.1544F, 212.066F),
									new global::Prodige.Drawing.PathPoint(356.1544F, 224.9146F),
									new global::Prodige.Drawing.PathPoint(356.1544F, 226.5714F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(354.8113F, 227.9146F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(353.1544F, 227.9146F),
									new global::Prodige.Drawing.PathPoint(351.5738F, 228.037F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(256.952F, 228.202F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(256.0467F, 228.1235F),
									new global::Prodige.Drawing.PathPoint(256F, 209F, global::Prodige.Drawing.PointType.End, true)});
			stroke4.TransformWidth = false;
			stroke4.Width = 2F;
			this.path5.Stroke = stroke4;
			this.path5.Style = "Cylinder";
			this.path6.Fill = new global::Prodige.Drawing.Styles.SolidFill(global::System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133))))));
			this.path6.PathPoints.AddRange(new global::Prodige.Drawing.PathPoint[] {
									new global::Prodige.Drawing.PathPoint(353.1544F, 246.066F, global::Prodige.Drawing.PointType.Start),
									new global::Prodige.Drawing.PathPoint(354.8113F, 246.066F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(356.1544F, 247.4091F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(356.1544F, 249.066F),
									new global::Prodige.Drawing.PathPoint(356.1544F, 261.9146F),
									new global::Prodige.Drawing.PathPoint(356.1544F, 263.5714F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(354.8113F, 264.9146F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(353.1544F, 264.9146F),
									new global::Prodige.Drawing.PathPoint(351.5738F, 265.037F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(256.952F, 265.202F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(256.0467F, 265.1235F),
									new global::Prodige.Drawing.PathPoint(256F, 246F, global::Prodige.Drawing.PointType.End, true)});
			stroke5.TransformWidth = false;
			stroke5.Width = 2F;
			this.path6.Stroke = stroke5;
			this.path6.Style = "Cylinder";
			linearGradientFill4.AngleType = global::Prodige.Drawing.Styles.GradientAngleType.Angle;
			linearGradientFill4.BlendFocus = 1F;
			linearGradientFill4.BlendFocusScale = 1F;
			linearGradientFill4.EndColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
			linearGradientFill4.EndOpacity = 0F;
			linearGradientFill4.GammaCorrection = true;
			linearGradientFill4.StartColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(159)))), ((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133)))));
			linearGradientFill4.StartOpacity = 0.6235294F;
			this.path7.Fill = linearGradientFill4;
			this.path7.PathPoints.AddRange(new global::Prodige.Drawing.PathPoint[] {
									new global::Prodige.Drawing.PathPoint(353.1544F, 284.066F, global::Prodige.Drawing.PointType.Start),
									new global::Prodige.Drawing.PathPoint(354.8113F, 284.066F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(356.1544F, 285.4091F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(356.1544F, 287.066F),
									new global::Prodige.Drawing.PathPoint(356.1544F, 299.9146F),
									new global::Prodige.Drawing.PathPoint(356.1544F, 301.5714F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(354.8113F, 302.9146F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(353.1544F, 302.9146F),
									new global::Prodige.Drawing.PathPoint(351.5738F, 303.037F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(256.952F, 303.202F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(256.0467F, 303.1235F),
									new global::Prodige.Drawing.PathPoint(256F, 284F, global::Prodige.Drawing.PointType.End, true)});
			stroke6.TransformWidth = false;
			stroke6.Width = 2F;
			this.path7.Stroke = stroke6;
			this.path2.Fill = new global::Prodige.Drawing.Styles.SolidFill(global::System.Drawing.Color.FromArgb(((int)(((byte)(50)))), ((int)(((byte)(209)))), ((int)(((byte)(46))))));
			this.path2.PathPoints.AddRange(new global::Prodige.Drawing.PathPoint[] {
									new global::Prodige.Drawing.PathPoint(559.0991F, 169.0547F, global::Prodige.Drawing.PointType.Start),
									new global::Prodige.Drawing.PathPoint(560.1071F, 169.0547F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(560.9243F, 170.1684F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(560.9243F, 171.5421F),
									new global::Prodige.Drawing.PathPoint(560.9243F, 182.196F),
									new global::Prodige.Drawing.PathPoint(560.9243F, 183.5698F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(560.1071F, 184.6835F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(559.0991F, 184.6835F),
									new global::Prodige.Drawing.PathPoint(558.1381F, 184.7851F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(500.5789F, 184.9218F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(500.028F, 184.8567F),
									new global::Prodige.Drawing.PathPoint(500F, 169F, global::Prodige.Drawing.PointType.End, true)});
			stroke7.TransformWidth = false;
			stroke7.Width = 2F;
			this.path2.Stroke = stroke7;
			this.path2.Style = "Cylinder";
			this.rectangle2.DrawAction = global::Prodige.Drawing.ShapeDrawAction.Stroke;
			this.rectangle2.Location = new global::Prodige.Drawing.Vector(500F, 169F);
			this.rectangle2.Size = new global::Prodige.Drawing.FSize(100.9243F, 15.92184F);
			stroke8.Alignment = global::System.Drawing.Drawing2D.PenAlignment.Inset;
			stroke8.Width = 2F;
			this.rectangle2.Stroke = stroke8;
			this.polyline2.DrawAction = global::Prodige.Drawing.ShapeDrawAction.Stroke;
			this.polyline2.Points.AddRange(new global::Prodige.Drawing.Vector[] {
									new global::Prodige.Drawing.Vector(499.8314F, 250.509F),
									new global::Prodige.Drawing.Vector(555.537F, 250.0994F)});
			this.polyline2.Rotation = 0.314814F;
			stroke18.EndCap = global::System.Drawing.Drawing2D.LineCap.SquareAnchor;
			stroke18.Width = 5F;
			this.polyline2.Stroke = stroke18;
			this.spline2.Closed = true;
			pathGradientFill3.EndColor = global::System.Drawing.Color.Yellow;
			pathGradientFill3.FocusScaling = new global::Prodige.Drawing.Scaling(0.77F, 0.77F);
			pathGradientFill3.StartColor = global::System.Drawing.Color.Olive;
			this.spline2.Fill = pathGradientFill3;
			this.spline2.Points.AddRange(new global::Prodige.Drawing.Vector[] {
									new global::Prodige.Drawing.Vector(518.0329F, 214.4186F),
									new global::Prodige.Drawing.Vector(512.3074F, 215.2371F),
									new global::Prodige.Drawing.Vector(509.9797F, 209.6941F),
									new global::Prodige.Drawing.Vector(507.9345F, 215.3261F),
									new global::Prodige.Drawing.Vector(501.9268F, 214.3112F),
									new global::Prodige.Drawing.Vector(505.8401F, 218.4425F),
									new global::Prodige.Drawing.Vector(502.4637F, 222.9012F),
									new global::Prodige.Drawing.Vector(508.0261F, 221.7376F),
									new global::Prodige.Drawing.Vector(510.6241F, 226.874F),
									new global::Prodige.Drawing.Vector(512.4903F, 221.7376F),
									new global::Prodige.Drawing.Vector(518.2476F, 222.4717F),
									new global::Prodige.Drawing.Vector(514.4022F, 218.7099F)});
			stroke9.Width = 0F;
			this.spline2.Stroke = stroke9;
			this.ellipse1.DrawAction = global::Prodige.Drawing.ShapeDrawAction.Fill;
			pathGradientFill4.EndColor = global::System.Drawing.Color.White;
			pathGradientFill4.FocusPoint = new global::Prodige.Drawing.Vector(0.4671533F, 0.459854F);
			pathGradientFill4.StartColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133)))));
			this.ellipse1.Fill = pathGradientFill4;
			this.ellipse1.Location = new global::Prodige.Drawing.Vector(500.9242F, 266.9219F);
			this.ellipse1.Size = new global::Prodige.Drawing.FSize(16.00006F, 16.00006F);
			this.rectangle1.DrawAction = global::Prodige.Drawing.ShapeDrawAction.Fill;
			pathGradientFill5.EndColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(192)))), ((int)(((byte)(0)))));
			pathGradientFill5.FocusPoint = new global::Prodige.Drawing.Vector(0.1021898F, 0.1678832F);
			pathGradientFill5.FocusScaling = new global::Prodige.Drawing.Scaling(0.74F, 0.74F);
			pathGradientFill5.PathType = global::Prodige.Drawing.Styles.PathType.Ellipse;
			pathGradientFill5.StartColor = global::System.Drawing.Color.Black;
			this.rectangle1.Fill = pathGradientFill5;
			this.rectangle1.Location = new global::Prodige.Drawing.Vector(499.9243F, 300.9219F);
			this.rectangle1.Size = new global::Prodige.Drawing.FSize(15F, 15F);
			linearGradientFill1.BlendFocus = 1F;
			linearGradientFill1.BlendFocusScale = 0.53F;
			linearGradientFill1.EndColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(173)))), ((int)(((byte)(201)))), ((int)(((byte)(249)))));
			linearGradientFill1.GammaCorrection = true;
			linearGradientFill1.StartColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133)))));
			this.path8.Fill = linearGradientFill1;
			this.path8.PathPoints.AddRange(new global::Prodige.Drawing.PathPoint[] {
									new global::Prodige.Drawing.PathPoint(351.1544F, 313.0663F, global::Prodige.Drawing.PointType.Start),
									new global::Prodige.Drawing.PathPoint(352.8113F, 313.0663F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(354.1544F, 314.4094F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(354.1544F, 316.0663F),
									new global::Prodige.Drawing.PathPoint(354.1544F, 328.9149F),
									new global::Prodige.Drawing.PathPoint(354.1544F, 330.5717F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(352.8113F, 331.9149F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(351.1544F, 331.9149F),
									new global::Prodige.Drawing.PathPoint(349.5738F, 332.0373F, global::Prodige.Drawing.PointType.Control1),
									new global::Prodige.Drawing.PathPoint(254.952F, 332.2023F, global::Prodige.Drawing.PointType.Control2),
									new global::Prodige.Drawing.PathPoint(254.0467F, 332.1237F),
									new global::Prodige.Drawing.PathPoint(254F, 313.0003F, global::Prodige.Drawing.PointType.End, true)});
			stroke10.TransformWidth = false;
			stroke10.Width = 2F;
			this.path8.Stroke = stroke10;
			this.path8.Style = "Cylinder";
			this.Elements.AddRange(new global::Prodige.Drawing.Element[] {
									this.path2,
									this.path1,
									this.path3,
									this.path4,
									this.path5,
									this.path6,
									this.path7,
									this.rectangle2,
									this.polyline2,
									this.spline2,
									this.ellipse1,
									this.rectangle1,
									this.path8});
			linearGradientFill5.EndColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133)))));
			linearGradientFill5.StartColor = global::System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(234)))), ((int)(((byte)(234)))));
			this.Styles.Add(new global::Prodige.Drawing.Styles.Style("Cylinder", ((global::Prodige.Drawing.Styles.Stroke)(null)), ((global::Prodige.Drawing.Styles.Fill)(linearGradientFill5)), ((global::Prodige.Drawing.Styles.TextAppearance)(null)), ((global::Prodige.Drawing.Styles.RenderAppearance)(null))));
			((global::System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
		#endregion

		
		private global::Prodige.Drawing.Path path1;
		private global::Prodige.Drawing.Path path3;
		private global::Prodige.Drawing.Path path4;
		private global::Prodige.Drawing.Path path5;
		private global::Prodige.Drawing.Path path6;
		private global::Prodige.Drawing.Path path2;
		private global::Prodige.Drawing.Rectangle rectangle2;
		private global::Prodige.Drawing.Polyline polyline2;
		private global::Prodige.Drawing.Spline spline2;
		private global::Prodige.Drawing.Ellipse ellipse1;
		private global::Prodige.Drawing.Rectangle rectangle1;
		private global::Prodige.Drawing.Path path8;
		private global::Prodige.Drawing.Path path7;
	}
}
