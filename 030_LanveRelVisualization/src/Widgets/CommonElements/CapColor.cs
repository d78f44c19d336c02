/*
 * A small colour swatch picture: a filled triangle sits above an outlined square that holds a
 * coloured inner rectangle, all grouped, plus a hidden outline spanning the whole picture.
 * ColorValue reads and writes the inner rectangle's solid fill, and Rect gives callers the hidden
 * outline.
 */
using System.ComponentModel;
using System.Drawing;
using Prodige.Drawing;
using Prodige.Drawing.Styles;
using Rectangle = Prodige.Drawing.Rectangle;

namespace LanveRel.Visualization.Widgets.CommonElements
{
	/// <summary>
	/// Color box for Booster Lot Summary widget
	/// </summary>
	public class CapColor : Picture
	{
		private Polyline polyline2;
		private Rectangle rectangle1;
		private Rectangle ColorRect;
		private Rectangle RectShape;
		private Group group1;

		/// <summary>
		/// Default constructor
		/// </summary>
		public CapColor()
		{
			//InitializeComponent calls the function to draw color box with its property 
			InitializeComponent();
		}
		//Function contains color box drawing properties
		private void InitializeComponent()
		{
			this.polyline2 = new Prodige.Drawing.Polyline();
			this.rectangle1 = new Prodige.Drawing.Rectangle();
			this.ColorRect = new Prodige.Drawing.Rectangle();
			this.group1 = new Prodige.Drawing.Group();
			this.RectShape = new Prodige.Drawing.Rectangle();

			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			// 
			// polyline2
			// 
			this.polyline2.Closed = true;
			this.polyline2.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133))))));
			this.polyline2.Points.AddRange(new Prodige.Drawing.Vector[] {
            new Prodige.Drawing.Vector(19.48999F, 18.53281F),
            new Prodige.Drawing.Vector(9.93689F, 0F),
            new Prodige.Drawing.Vector(0.3840027F, 18.53281F)});
			// 
			// rectangle1
			// 
			this.rectangle1.DrawAction = ShapeDrawAction.Stroke;
			this.rectangle1.Location = new Prodige.Drawing.Vector(0F, 19.17281F);
			this.rectangle1.Size = new Prodige.Drawing.FSize(20F, 20F);
			this.rectangle1.Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(178)))), ((int)(((byte)(200)))), ((int)(((byte)(244))))));
			// 
			// ColorRect
			// 
			this.ColorRect.Fill = new Prodige.Drawing.Styles.SolidFill(System.Drawing.Color.Red);
			this.ColorRect.Location = new Prodige.Drawing.Vector(2.458588F, 21.78131F);
			this.ColorRect.Size = new Prodige.Drawing.FSize(15.20438F, 14.94221F);
			this.ColorRect.Stroke = new Prodige.Drawing.Styles.Stroke(System.Drawing.Color.FromArgb(((int)(((byte)(77)))), ((int)(((byte)(97)))), ((int)(((byte)(133))))));
			// 
			// group1
			// 
			this.group1.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.rectangle1,
            this.polyline2,
            this.ColorRect});
			// 
			// RectShape
			// 
			this.RectShape.DrawAction = ShapeDrawAction.Stroke;
			this.RectShape.Location = new Prodige.Drawing.Vector(-0.8192005F, 0F);
			this.RectShape.Size = new Prodige.Drawing.FSize(22.9376F, 40.5504F);
			this.RectShape.Visible = false;
			// 
			// (this)
			// 
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.group1,
            this.RectShape});

			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}

		/// <summary>
		/// Sets or gets the pig color
		/// </summary>
		public Color ColorValue
		{
			// Casts the fill to SolidFill, so it depends on ColorRect keeping the SolidFill set in
			// InitializeComponent.
			get 
			{ 
				return (this.ColorRect.Fill as SolidFill).Color;
			}
			set 
			{ 
				(this.ColorRect.Fill as SolidFill).Color = value;
			}
		}

		/// <summary>
		/// Function sets the mouseover or mouse down image of color box
		/// </summary>
		public Rectangle Rect
		{
			get { return RectShape; }
		}
	}
}
