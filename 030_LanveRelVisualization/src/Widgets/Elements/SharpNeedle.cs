/*
 * Draws a needle as one group of two filled curve halves. The group is scaled unevenly and painted
 * by its "Arrow" style, a 40-degree linear gradient from navy to pale blue.
 */
using System.IO;
using System.Windows.Forms;
using System.Drawing;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing.Drawing2D;
using System.Windows;
using LanveRel.Visualization.Widgets.CommonElements;

namespace LanveRel.Visualization.Widgets.Elements
{
	public class SharpNeedle : CommonNeedleElement
	{
		private Prodige.Drawing.Group minute;
		private Prodige.Drawing.Path leftMinute;
		private Prodige.Drawing.Path rightMinute;

		public SharpNeedle()
		{
			InitializeComponent();
		}

        private void InitializeComponent()
        {
            Prodige.Drawing.Styles.LinearGradientFill arrowFill = new Prodige.Drawing.Styles.LinearGradientFill(0.25F, 0.25F, 1.3F, 1.3F, Prodige.Drawing.Styles.FillCoordinateType.Relative, Prodige.Drawing.Styles.GradientType.TwoColor);
            this.minute = new Prodige.Drawing.Group();
            this.leftMinute = new Prodige.Drawing.Path();
            this.rightMinute = new Prodige.Drawing.Path();
            ((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
            // 
            // minute
            // 
            this.minute.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.leftMinute,
            this.rightMinute});
            this.minute.Scaling = new Prodige.Drawing.Scaling(2.595401F, 1.411833F);
            this.minute.Style = "Arrow";
            this.minute.TransformationReference = Prodige.Drawing.TransformationReference.CreateAbsolute(0F, 0F);
            // 
            // leftMinute
            // 
            this.leftMinute.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.leftMinute.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(-0.3286452F, -86.3907F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(-0.6661696F, -74.7636F, Prodige.Drawing.PointType.StartCurve),
            new Prodige.Drawing.PathPoint(-5.429658F, -11.43895F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(-5.379365F, -7.495895F),
            new Prodige.Drawing.PathPoint(-5.329072F, -3.552902F, Prodige.Drawing.PointType.StartCurve),
            new Prodige.Drawing.PathPoint(-2.700563F, -1.216202F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(-0.4296584F, -1.414017F),
            new Prodige.Drawing.PathPoint(-0.2296462F, -1.821304F)});
            // 
            // rightMinute
            // 
            this.rightMinute.DrawAction = Prodige.Drawing.ShapeDrawAction.Fill;
            this.rightMinute.PathPoints.AddRange(new Prodige.Drawing.PathPoint[] {
            new Prodige.Drawing.PathPoint(4.66037F, -8.891312F, Prodige.Drawing.PointType.Start),
            new Prodige.Drawing.PathPoint(2.422453F, -8.728409F, Prodige.Drawing.PointType.StartCurve),
            new Prodige.Drawing.PathPoint(-0.2801528F, -10.64275F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(-0.330049F, -13.89134F),
            new Prodige.Drawing.PathPoint(-0.3798537F, -17.13994F, Prodige.Drawing.PointType.StartCurve),
            new Prodige.Drawing.PathPoint(4.336762F, -69.31194F, Prodige.Drawing.PointType.Bezier),
            new Prodige.Drawing.PathPoint(4.66037F, -78.89131F)});
            this.rightMinute.Rotation = 180F;
            this.rightMinute.Scaling = new Prodige.Drawing.Scaling(1F, -1.213767F);
            // 
            // SharpNeedle
            // 
            this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.minute});
            arrowFill.Angle = 40F;
            arrowFill.EndColor = System.Drawing.Color.FromArgb(((int)(((byte)(225)))), ((int)(((byte)(225)))), ((int)(((byte)(255)))));
            arrowFill.StartColor = System.Drawing.Color.FromArgb(((int)(((byte)(0)))), ((int)(((byte)(0)))), ((int)(((byte)(128)))));
            this.Styles.Add(new Prodige.Drawing.Styles.Style("Arrow", (Prodige.Drawing.Styles.Stroke)null, arrowFill, (Prodige.Drawing.Styles.TextAppearance)null, (Prodige.Drawing.Styles.RenderAppearance)null));
            ((System.ComponentModel.ISupportInitialize)(this)).EndInit();

        }

		/// <summary>
		/// Theme always reports Prism, and any value assigned to it is ignored.
		/// </summary>
		public ThemeType Theme
		{
			get
			{
				return ThemeType.Prism;
			}

			set
			{
			}
		}

    }
}
