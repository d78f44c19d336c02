/*
 * Builds a 200-unit disc centred on the origin with a gray linear gradient, plus a rotated, scaled
 * and sheared path filled from transparent to white, grouped as one element.
 */
using System;
using System.Collections.Generic;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using LanveRel.Visualization.Widgets.IndicatorInterfaces;

namespace LanveRel.Visualization.Widgets.Elements
{
	/// <summary>
	/// Indicator element representing dial background (non-linear).
	/// </summary>
	public class CircularBackground : Picture, IIndicatorElement
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public CircularBackground()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initialize all elements.
		/// </summary>
		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.RenderAppearance renderAppearance1 = new Prodige.Drawing.Styles.RenderAppearance();
            Prodige.Drawing.Styles.RenderAppearance renderAppearance2 = new Prodige.Drawing.Styles.RenderAppearance();
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill1 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.PathGradientFill pathGradientFill1 = new Prodige.Drawing.Styles.PathGradientFill(Prodige.Drawing.Styles.GradientType.Path);
			this.ellipse4 = new Ellipse();
			this.path2 = new Path();
			this.group1 = new Group();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.ellipse4.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			linearGradientFill1.Angle = 208F;
			linearGradientFill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(224)))), ((int)(((byte)(224)))), ((int)(((byte)(224)))));
			linearGradientFill1.StartColor = System.Drawing.Color.Gray;
			this.ellipse4.Fill = linearGradientFill1;
			this.ellipse4.Location = new Prodige.Drawing.Vector(-100F, -100F);
            renderAppearance1.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.AssumeLinear;
            renderAppearance1.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
            renderAppearance1.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			this.ellipse4.RenderAppearance = renderAppearance1;
			this.ellipse4.Size = new Prodige.Drawing.FSize(200F, 200F);
			this.path2.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
			pathGradientFill1.BlendFocus = 1F;
			pathGradientFill1.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(255)))), ((int)(((byte)(255)))), ((int)(((byte)(255)))));
			pathGradientFill1.FocusPoint = new Prodige.Drawing.Vector(0.3F, 0.5F);
			pathGradientFill1.FocusScaling = new Prodige.Drawing.Scaling(0.05F, 0.3F);
			pathGradientFill1.Quality = Prodige.Drawing.Styles.PathGradientQuality.Performance;
			pathGradientFill1.StartOpacity = 0F;
			this.path2.Fill = pathGradientFill1;
			this.path2.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(-41.22689F, -37.45354F, Prodige.Drawing.PointType.Anchor),
            new Prodige.Drawing.PathPoint(-41.22689F, -27.4534F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(-37.66909F, -7.453575F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(-41.22689F, -7.453575F),
            new Prodige.Drawing.PathPoint(-44.78466F, -7.453575F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(-47.66903F, -20.88478F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(-47.66903F, -37.45354F),
            new Prodige.Drawing.PathPoint(-47.66903F, -54.0219F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(-44.78466F, -67.45354F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(-41.22689F, -67.45354F),
            new Prodige.Drawing.PathPoint(-37.66909F, -67.45354F, Prodige.Drawing.PointType.Control1),
            new Prodige.Drawing.PathPoint(-41.22689F, -54.0219F, Prodige.Drawing.PointType.Control2),
            new Prodige.Drawing.PathPoint(-41.22689F, -37.45354F, Prodige.Drawing.PointType.Anchor | Prodige.Drawing.PointType.Stitch, true)});
            renderAppearance2.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.AssumeLinear;
            renderAppearance2.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.Half;
            renderAppearance2.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
			this.path2.RenderAppearance = renderAppearance2;
			this.path2.Rotation = 80.45757F;
			this.path2.Scaling = new Prodige.Drawing.Scaling(5.586517F, 1.242227F);
			this.path2.Shearing = 0.683677F;

			this.group1.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.ellipse4,
            this.path2});

			this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.group1});
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();
		}
	
		private Ellipse ellipse4;
		private Path path2;
		private Group group1;

		private ThemeType oThemeType;


		#region IIndicatorElement Members

		/// <summary>
		/// Theme is only stored; nothing in this class reads it to change the drawing.
		/// </summary>
		public ThemeType Theme
		{
			get
			{
				return this.oThemeType;
			}
			set
			{
				this.oThemeType = value;
			}
		}

		#endregion
	} // CircularBackground
} // LanveRel.Visualization.Widgets.Elements
