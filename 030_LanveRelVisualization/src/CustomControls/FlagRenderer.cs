using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;

namespace LanveRel.Visualization.CustomControls
{
	/// <summary>
	/// Renders one or more image upon an integer enum flag set.
	/// </summary>
	/// <typeparam name="T">The enum type to use as the key for Enum-Image mappings.</typeparam>
	public class FlagRenderer<T> : BaseRenderer where T : IConvertible
	{
		/// <summary>
		/// The spacing between each image rendered.
		/// </summary>
		public int Spacing = 1;
		private List<uint> keysInOrder = new List<uint>();
		private Dictionary<uint, object> imageMap = new Dictionary<uint, object>();

		/// <summary>
		/// Creates a new instance of FlagRenderer.
		/// </summary>
		public FlagRenderer()
			: base()
		{
		}

		/// <summary>
		/// Adds an image to the collection of added images.
		/// </summary>
		/// <param name="key"></param>
		/// <param name="imageSelector"></param>
		public void Add(T key, object imageSelector)
		{
			// Keys are compared as uint. Adding an existing key replaces its image and moves it to
			// the end of the drawing order.
			uint k = key.ToUInt32(NumberFormatInfo.InvariantInfo);
			this.imageMap[k] = imageSelector;
			this.keysInOrder.Remove(k); //remove any earlier mappings
			this.keysInOrder.Add(k);
		}

		/// <summary>
		/// Renders one (or more) image(s) that map to the key passed in.
		/// </summary>
		/// <param name="g">The graphics context to use for drawing.</param>
		/// <param name="r">The location to draw.</param>
		public override void Render(Graphics g, Rectangle r)
		{
			this.DrawBackground(g, r);

			// Aspect must be IConvertible with a value that fits in a uint.
			uint k = ((IConvertible)this.Aspect).ToUInt32(NumberFormatInfo.InvariantInfo);
			Point loc = r.Location;
			Image image;
			foreach (uint key in this.keysInOrder)
			{
				// A key is drawn only when all of its bits are set; key 0 always matches. Matches
				// are drawn in Add order.
				if ((k & key) == key)
				{
					image = this.GetImage(this.imageMap[key]);
					if (image != null)
					{
						g.DrawImage(image, loc);
						loc.X += (image.Width + this.Spacing);
					}
				}
			}
		}
	}
}
