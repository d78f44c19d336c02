/*
 * Draws a 5 by 5 white square with a blue stroke of width 1, offset by -2.5 on both axes so it is
 * centred on the origin.
 */
using System.Collections.Generic;
using Prodige.Drawing;
using System.Drawing;

namespace LanveRel.Visualization.Widgets.CommonElements
{
	/// <summary>
	/// Picture representing white rectangle indicator with dark blue border.
	/// </summary>
	public class SelectRectangle : Picture
	{
		/// <summary>
		/// Constructor.
		/// </summary>
		public SelectRectangle()
		{
			InitializeComponent();
		}

		/// <summary>
		/// Initialize all elements.
		/// </summary>
		private void InitializeComponent()
		{
			Prodige.Drawing.Styles.Stroke stroke2 = new Prodige.Drawing.Styles.Stroke(Color.Blue);
			this.SelectionRect = new Prodige.Drawing.Rectangle();
			((System.ComponentModel.ISupportInitialize)(this)).BeginInit();
			this.SelectionRect.Fill = new Prodige.Drawing.Styles.SolidFill(Color.FromArgb(255, 255, 255));
			this.SelectionRect.Location = new Prodige.Drawing.Vector(-2.5f, -2.5f);
			this.SelectionRect.Size = new Prodige.Drawing.FSize(5f, 5f);
			stroke2.Width = 1f;
			this.SelectionRect.Stroke = stroke2;
			this.Elements.AddRange(new Prodige.Drawing.Element[] {
            this.SelectionRect});
			((System.ComponentModel.ISupportInitialize)(this)).EndInit();

		}

		private Prodige.Drawing.Rectangle SelectionRect;
	}
}
