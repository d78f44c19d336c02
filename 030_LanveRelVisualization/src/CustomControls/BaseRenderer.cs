using System.Drawing;
using System.Windows.Forms;

namespace LanveRel.Visualization.CustomControls
{
	/// <summary>
	/// Base of the cell renderers: draws one value (the Aspect) into a rectangle. Images are
	/// selected by an Image, an index or a key into ImageList.
	/// </summary>
	public abstract class BaseRenderer
	{
		/// <summary>The value to render.</summary>
		public object Aspect { get; set; }

		/// <summary>Background colour; Transparent (the default) draws no background.</summary>
		public Color BackColor { get; set; }

		/// <summary>Images looked up by GetImage with an index or a key.</summary>
		public ImageList ImageList { get; set; }

		protected BaseRenderer()
		{
			BackColor = Color.Transparent;
		}

		public abstract void Render(Graphics g, Rectangle r);

		protected virtual void DrawBackground(Graphics g, Rectangle r)
		{
			if (BackColor.A == 0)
				return;
			using (Brush b = new SolidBrush(BackColor))
				g.FillRectangle(b, r);
		}

		/// <summary>
		/// The image an image selector names: an Image itself, an index or a key of ImageList; null
		/// when there is none.
		/// </summary>
		protected virtual Image GetImage(object imageSelector)
		{
			if (imageSelector == null)
				return null;
			Image image = imageSelector as Image;
			if (image != null)
				return image;
			if (ImageList == null)
				return null;
			if (imageSelector is int)
			{
				int index = (int)imageSelector;
				return index >= 0 && index < ImageList.Images.Count ? ImageList.Images[index] : null;
			}
			string key = imageSelector as string;
			if (key != null && ImageList.Images.ContainsKey(key))
				return ImageList.Images[key];
			return null;
		}
	}
}
