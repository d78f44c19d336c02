using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;

namespace LanveRel.Visualization.CustomControls
{
	/// <summary>
	/// Renders an image (or in an aggregate case, several images).
	/// </summary>
	public class ImagesRenderer : BaseRenderer
	{
		/// <summary>
		/// The spacing between rendered images.
		/// </summary>
		public int Spacing = 1;

		/// <summary>
		/// Creates a new instance of ImagesRenderer.
		/// </summary>
		public ImagesRenderer()
			: base()
		{
		}

		/// <summary>
		/// Renders the aspect.
		/// </summary>
		/// <param name="g">The graphics context to use for drawing.</param>
		/// <param name="r">The location to draw.</param>
		public override void Render(Graphics g, Rectangle r)
		{
			this.DrawBackground(g, r);

			// Anything other than a collection draws only the background; no image is drawn.
			ICollection keyList = this.Aspect as ICollection;
			if (keyList == null)
			{
				return;
			}

			Point loc = r.Location;
			Image image;
			// Images go left to right in collection order, each step being the image width plus
			// Spacing. Keys with no image take no space, and nothing is clipped to r.
			foreach (object key in keyList)
			{
				image = this.GetImage(key);
				if (image != null)
				{
					g.DrawImage(image, loc);
					loc.X += (image.Width + this.Spacing);
				}
			}
		}
	}
}
