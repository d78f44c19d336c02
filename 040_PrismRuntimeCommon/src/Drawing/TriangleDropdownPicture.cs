/*
 * Builds a small vector picture: a downward-pointing triangle with a shading outline, drawn over a
 * rounded 8-by-8 background, plus a yellow overlay rectangle that starts hidden.
 * InitializeComponent, called from the constructor, creates every shape that both properties read,
 * so it must run before either property is used.
 */
using System.ComponentModel;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using System.Drawing;

namespace Prism.Runtime.Common.Drawing
{
	/// <summary>
	/// A custom picture which represents a traingle drawn in the four directions.
	/// This is mainly used for the combobox.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
	public class TriangleDropdownPicture : Picture
	{
		/// <summary>
		/// The default width of the triangle picture.
		/// </summary>
		public const int _Width = 12;

		/// <summary>
		/// The default height of the triangle picture.
		/// </summary>
		public const int _Height = 10;

		private Prodige.Drawing.Polyline oComboArrowShading;
		private Prodige.Drawing.Polyline oComboArrowTop;
		private Prodige.Drawing.Polyline polyline1;
		private Prodige.Drawing.Rectangle _background;
		private Prodige.Drawing.Rectangle _mouseoverBack;
		private Prodige.Drawing.Polyline polyline2;

		public TriangleDropdownPicture()
		{
			InitializeComponent();
		}

		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.PathGradientFill pathGradientFill3 = new Prodige.Drawing.Styles.PathGradientFill();
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill3 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill6 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.PathGradientFill pathGradientFill5 = new Prodige.Drawing.Styles.PathGradientFill();
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill7 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.LinearGradientFill linearGradientFill8 = new Prodige.Drawing.Styles.LinearGradientFill();
			Prodige.Drawing.Styles.Stroke stroke9 = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int) (((byte) (64)))), ((int) (((byte) (64)))), ((int) (((byte) (64))))));
			this.oComboArrowShading = new Prodige.Drawing.Polyline();
			this.oComboArrowTop = new Prodige.Drawing.Polyline();
			this.polyline1 = new Prodige.Drawing.Polyline();
			this.polyline2 = new Prodige.Drawing.Polyline();
			this._background = new Prodige.Drawing.Rectangle();
			this._mouseoverBack = new Prodige.Drawing.Rectangle();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.oComboArrowShading.Closed = true;
			this.oComboArrowShading.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
			pathGradientFill3.EndColor = System.Drawing.Color.FromArgb(((int) (((byte) (161)))), ((int) (((byte) (64)))), ((int) (((byte) (64)))), ((int) (((byte) (64)))));
			pathGradientFill3.EndOpacity = 0.6313726F;
			pathGradientFill3.FocusPoint = new Prodige.Drawing.Vector(0.6125301F, -0.7007299F);
			pathGradientFill3.FocusScaling = new Prodige.Drawing.Scaling(0.8F, 0.8F);
			pathGradientFill3.StartColor = System.Drawing.Color.FromArgb(((int) (((byte) (0)))), ((int) (((byte) (64)))), ((int) (((byte) (64)))), ((int) (((byte) (64)))));
			pathGradientFill3.StartOpacity = 0F;
			this.oComboArrowShading.Fill = pathGradientFill3;
			this.oComboArrowShading.Points.AddRange(new Prodige.Drawing.Vector[] {
				new Prodige.Drawing.Vector(1.5F, 2.5F),
				new Prodige.Drawing.Vector(4.25F, 7.5F),
				new Prodige.Drawing.Vector(7.5F, 2.5F)});
			linearGradientFill3.Angle = 90F;
			linearGradientFill3.EndColor = System.Drawing.Color.FromArgb(((int) (((byte) (105)))), ((int) (((byte) (255)))), ((int) (((byte) (255)))), ((int) (((byte) (255)))));
			linearGradientFill3.EndOpacity = 0.4117647F;
			linearGradientFill3.StartColor = System.Drawing.Color.FromArgb(((int) (((byte) (222)))), ((int) (((byte) (255)))), ((int) (((byte) (255)))), ((int) (((byte) (255)))));
			linearGradientFill3.StartOpacity = 0.8705882F;
			this.oComboArrowShading.Stroke = new Prodige.Drawing.Styles.Stroke(linearGradientFill3);
			this.oComboArrowTop.Closed = true;
			this.oComboArrowTop.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((int) (((byte) (151)))), ((int) (((byte) (0)))), ((int) (((byte) (0)))), ((int) (((byte) (0))))));
			this.oComboArrowTop.Points.AddRange(new Prodige.Drawing.Vector[] {
				new Prodige.Drawing.Vector(1F, 2F),
				new Prodige.Drawing.Vector(3.75F, 7F),
				new Prodige.Drawing.Vector(7F, 2F)});
			linearGradientFill6.Angle = 90F;
			linearGradientFill6.EndColor = System.Drawing.Color.FromArgb(((int) (((byte) (251)))), ((int) (((byte) (255)))), ((int) (((byte) (255)))), ((int) (((byte) (255)))));
			linearGradientFill6.EndOpacity = 0.9843137F;
			linearGradientFill6.StartColor = System.Drawing.Color.White;
			this.oComboArrowTop.Stroke = new Prodige.Drawing.Styles.Stroke(linearGradientFill6);
			this.polyline1.Closed = true;
			this.polyline1.DrawAction = Prodige.Drawing.ShapeDrawAction.Stroke;
			pathGradientFill5.EndColor = System.Drawing.Color.FromArgb(((int) (((byte) (161)))), ((int) (((byte) (64)))), ((int) (((byte) (64)))), ((int) (((byte) (64)))));
			pathGradientFill5.EndOpacity = 0.6313726F;
			pathGradientFill5.FocusPoint = new Prodige.Drawing.Vector(0.6125301F, -0.7007299F);
			pathGradientFill5.FocusScaling = new Prodige.Drawing.Scaling(0.8F, 0.8F);
			pathGradientFill5.StartColor = System.Drawing.Color.FromArgb(((int) (((byte) (0)))), ((int) (((byte) (64)))), ((int) (((byte) (64)))), ((int) (((byte) (64)))));
			pathGradientFill5.StartOpacity = 0F;
			this.polyline1.Fill = pathGradientFill5;
			this.polyline1.Points.AddRange(new Prodige.Drawing.Vector[] {
				new Prodige.Drawing.Vector(0.9931822F, 1.522989F),
				new Prodige.Drawing.Vector(6.070106F, 9.856344F),
				new Prodige.Drawing.Vector(12.07011F, 1.522989F)});
			this.polyline1.Rotation = 180F;
			this.polyline1.Scaling = new Prodige.Drawing.Scaling(0.9873421F, 1.034477F);
			linearGradientFill7.Angle = 90F;
			linearGradientFill7.EndColor = System.Drawing.Color.FromArgb(((int) (((byte) (105)))), ((int) (((byte) (255)))), ((int) (((byte) (255)))), ((int) (((byte) (255)))));
			linearGradientFill7.EndOpacity = 0.4117647F;
			linearGradientFill7.StartColor = System.Drawing.Color.FromArgb(((int) (((byte) (222)))), ((int) (((byte) (255)))), ((int) (((byte) (255)))), ((int) (((byte) (255)))));
			linearGradientFill7.StartOpacity = 0.8705882F;
			this.polyline1.Stroke = new Prodige.Drawing.Styles.Stroke(linearGradientFill7);
			this.polyline2.Closed = true;
			this.polyline2.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((int) (((byte) (151)))), ((int) (((byte) (0)))), ((int) (((byte) (0)))), ((int) (((byte) (0))))));
			this.polyline2.Points.AddRange(new Prodige.Drawing.Vector[] {
				new Prodige.Drawing.Vector(-0.07010555F, 0.1436558F),
				new Prodige.Drawing.Vector(5.006818F, 8.477011F),
				new Prodige.Drawing.Vector(11.00681F, 0.1436558F)});
			this.polyline2.Rotation = 180F;
			this.polyline2.Scaling = new Prodige.Drawing.Scaling(0.9873421F, 1.034477F);
			linearGradientFill8.Angle = 90F;
			linearGradientFill8.EndColor = System.Drawing.Color.FromArgb(((int) (((byte) (251)))), ((int) (((byte) (255)))), ((int) (((byte) (255)))), ((int) (((byte) (255)))));
			linearGradientFill8.EndOpacity = 0.9843137F;
			linearGradientFill8.StartColor = System.Drawing.Color.White;
			this.polyline2.Stroke = new Prodige.Drawing.Styles.Stroke(linearGradientFill8);
			this._background.CornerRadii = new Prodige.Drawing.Radii(2, 2);
			this._background.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((int) (((byte) (124)))), ((int) (((byte) (192)))), ((int) (((byte) (192)))), ((int) (((byte) (192))))));
			this._background.Location = new Prodige.Drawing.Vector(0F, 0F);
			this._background.Size = new Prodige.Drawing.FSize(8F, 8F);
			this._background.Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.Gray);
			this._mouseoverBack.CornerRadii = new Prodige.Drawing.Radii(2, 2);
			this._mouseoverBack.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((int) (((byte) (190)))), ((int) (((byte) (255)))), ((int) (((byte) (255)))), ((int) (((byte) (0))))));
			this._mouseoverBack.Location = new Prodige.Drawing.Vector(0F, 0F);
			this._mouseoverBack.Size = new Prodige.Drawing.FSize(8F, 8F);
			stroke9.Width = 0F;
			this._mouseoverBack.Stroke = stroke9;
			this._mouseoverBack.Visible = false;
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
				this._background,
				this._mouseoverBack,
				this.oComboArrowShading,
				this.oComboArrowTop});
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}

		/// <summary>
		/// True if the mouse is over the picture, false otherwise.
		/// </summary>
		public bool MouseOverState
		{
			get
			{
				return this._mouseoverBack.Visible;
			}
			set
			{
				// Only toggles the overlay's visibility; the triangle and background stay as they
				// are.
				_mouseoverBack.Visible = value;
			}
		}

		public System.Drawing.Color BorderColor
		{
			get
			{
				return _background.Stroke.Color;
			}
			set
			{
				// Changes the Stroke object that InitializeComponent assigned to the background,
				// rather than replacing it.
				_background.Stroke.Color = value;
			}
		}
	}
}
