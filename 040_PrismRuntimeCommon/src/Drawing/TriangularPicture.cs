/*
 * Builds a small downward-pointing triangular arrow from a shaded, gradient-stroked polygon and a
 * darker polygon on top, and offers a point-in-triangle test sized to match it.
 */
namespace Prism.Runtime.Common.Drawing
{
	using Prodige.Drawing;
	using Prodige.Drawing.Styles;
	using System.Drawing;

	[System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class TriangularPicture : Picture
	{
		/// <summary>
		/// The hit-test triangle in IsContained uses these two sizes, matching the drawn polygons'
		/// extent of about 12 by 10.
		/// </summary>
		public const int	_Width	= 12;
		public const int	_Height	= 10;

		private Group	oComboArrow;
		private Polyline	oComboArrowShading;
		private Polyline	oComboArrowTop;
		private Polyline	polyline1;
		private Polyline	polyline2;

		#region Constructors
		public TriangularPicture()
		{
			this.InitializeComponent();
		}
		#endregion

		#region Methods
		private void InitializeComponent()
		{
			PathGradientFill	pathGradientFill1 = new PathGradientFill();
			LinearGradientFill	linearGradientFill1 = new LinearGradientFill();
			LinearGradientFill	linearGradientFill2 = new LinearGradientFill();
			PathGradientFill	pathGradientFill2 = new PathGradientFill();
			LinearGradientFill	linearGradientFill3 = new LinearGradientFill();
			LinearGradientFill	linearGradientFill4 = new LinearGradientFill();
			this.oComboArrow = new Group();
			this.oComboArrowShading = new Polyline();
			this.oComboArrowTop = new Polyline();
			this.polyline1 = new Polyline();
			this.polyline2 = new Polyline();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// oComboArrow
			// 
			this.oComboArrow.Elements.AddRange(new Element[] {
																  this.oComboArrowShading,
																  this.oComboArrowTop});
			// 
			// oComboArrowShading
			// 
			this.oComboArrowShading.Closed = true;
			this.oComboArrowShading.DrawAction = ShapeDrawAction.Fill;
			pathGradientFill1.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(161)), ((System.Byte)(64)), ((System.Byte)(64)), ((System.Byte)(64)));
			pathGradientFill1.EndOpacity = 0.6313726F;
			pathGradientFill1.FocusPoint = new Vector(0.6125301F, -0.70072997F);
			pathGradientFill1.FocusScaling = new Scaling(0.8F, 0.8F);
			pathGradientFill1.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(64)), ((System.Byte)(64)), ((System.Byte)(64)));
			pathGradientFill1.StartOpacity = 0F;
			this.oComboArrowShading.Fill = pathGradientFill1;
			this.oComboArrowShading.Points.AddRange(new Vector[] {
																	 new Vector(0.9230769F, 1.666646F),
																	 new Vector(6F, 10F),
																	 new Vector(12F, 1.666646F)});
			linearGradientFill1.Angle = 90F;
			linearGradientFill1.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(105)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			linearGradientFill1.EndOpacity = 0.4117647F;
			linearGradientFill1.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(222)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			linearGradientFill1.StartOpacity = 0.8705882F;
			this.oComboArrowShading.Stroke = new Stroke(linearGradientFill1);
			// 
			// oComboArrowTop
			// 
			this.oComboArrowTop.Closed = true;
			this.oComboArrowTop.Fill = new SolidFill(System.Drawing.Color.FromArgb(((System.Byte)(151)), ((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0))));
			this.oComboArrowTop.Points.AddRange(new Vector[] {
																 new Vector(0F, 0F),
																 new Vector(5.076923F, 8.333355F),
																 new Vector(11.07692F, 0F)});
			linearGradientFill2.Angle = 90F;
			linearGradientFill2.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			linearGradientFill2.EndOpacity = 0.9843137F;
			linearGradientFill2.StartColor = System.Drawing.Color.White;
			this.oComboArrowTop.Stroke = new Stroke(linearGradientFill2);
			// 
			// polyline1
			// 
			this.polyline1.Closed = true;
			this.polyline1.DrawAction = ShapeDrawAction.Fill;
			pathGradientFill2.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(161)), ((System.Byte)(64)), ((System.Byte)(64)), ((System.Byte)(64)));
			pathGradientFill2.EndOpacity = 0.6313726F;
			pathGradientFill2.FocusPoint = new Vector(0.6125301F, -0.70072997F);
			pathGradientFill2.FocusScaling = new Scaling(0.8F, 0.8F);
			pathGradientFill2.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(0)), ((System.Byte)(64)), ((System.Byte)(64)), ((System.Byte)(64)));
			pathGradientFill2.StartOpacity = 0F;
			this.polyline1.Fill = pathGradientFill2;
			this.polyline1.Points.AddRange(new Vector[] {
															new Vector(0.9931822F, 1.522989F),
															new Vector(6.070106F, 9.856344F),
															new Vector(12.07011F, 1.522989F)});
			this.polyline1.Rotation = 180F;
			this.polyline1.Scaling = new Scaling(0.9873421F, 1.034477F);
			linearGradientFill3.Angle = 90F;
			linearGradientFill3.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(105)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			linearGradientFill3.EndOpacity = 0.4117647F;
			linearGradientFill3.StartColor = System.Drawing.Color.FromArgb(((System.Byte)(222)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			linearGradientFill3.StartOpacity = 0.8705882F;
			this.polyline1.Stroke = new Stroke(linearGradientFill3);
			// 
			// polyline2
			// 
			this.polyline2.Closed = true;
			this.polyline2.Fill = new SolidFill(System.Drawing.Color.FromArgb(((System.Byte)(151)), ((System.Byte)(0)), ((System.Byte)(0)), ((System.Byte)(0))));
			this.polyline2.Points.AddRange(new Vector[] {
															new Vector(-0.07010555F, 0.1436558F),
															new Vector(5.006818F, 8.477011F),
															new Vector(11.00681F, 0.1436558F)});
			this.polyline2.Rotation = 180F;
			this.polyline2.Scaling = new Scaling(0.9873421F, 1.034477F);
			linearGradientFill4.Angle = 90F;
			linearGradientFill4.EndColor = System.Drawing.Color.FromArgb(((System.Byte)(251)), ((System.Byte)(255)), ((System.Byte)(255)), ((System.Byte)(255)));
			linearGradientFill4.EndOpacity = 0.9843137F;
			linearGradientFill4.StartColor = System.Drawing.Color.White;
			this.polyline2.Stroke = new Stroke(linearGradientFill4);
			// 
			// TriangularPicture
			// 
			this.Elements.AddRange(new Element[] {
													 this.oComboArrow});
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}

		/// <summary>
		/// Tests a triangle with corners location, location plus _Width on X, and location plus (6,
		/// _Height); at (0,0) these are (0,0), (12,0), (6,10), so (6,5) is inside.
		/// </summary>
		public static bool IsContained(Point location, Point coordinate)
		{
			bool	bResult = false;
			using (System.Drawing.Drawing2D.GraphicsPath path = new System.Drawing.Drawing2D.GraphicsPath())
			{
				path.AddPolygon(new Point[] {location, 
											 new Point(location.X + TriangularPicture._Width, location.Y),
											 new Point(location.X+6, location.Y+TriangularPicture._Height),
											 location});
				bResult = path.IsVisible(coordinate);
			}
			return bResult;
		}
		#endregion
	}
}
