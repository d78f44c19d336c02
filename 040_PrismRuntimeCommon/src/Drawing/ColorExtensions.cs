using System.Collections.Generic;
using System.Drawing;

namespace Prism.Runtime.Common.Drawing
{
	/// <summary>
	/// Colour helpers used while painting grids and cells.
	/// </summary>
	public static class ColorExtensions
	{
		private static readonly Dictionary<int, SolidBrush> brushes = new Dictionary<int, SolidBrush>();

		/// <summary>
		/// A solid brush of the colour, created once per ARGB value and kept; callers must not
		/// dispose it.
		/// </summary>
		public static SolidBrush GetSolidBrush(this Color c)
		{
			lock (brushes)
			{
				SolidBrush brush;
				if (!brushes.TryGetValue(c.ToArgb(), out brush))
				{
					brush = new SolidBrush(c);
					brushes.Add(c.ToArgb(), brush);
				}
				return brush;
			}
		}

		/// <summary>
		/// Black for light colours and white for dark ones, by perceived brightness
		/// (0.299 R + 0.587 G + 0.114 B against the middle, 128).
		/// </summary>
		public static Color BlackOrWhite(this Color c)
		{
			double brightness = 0.299 * c.R + 0.587 * c.G + 0.114 * c.B;
			return brightness >= 128 ? Color.Black : Color.White;
		}

		/// <summary>
		/// True for white, and for any colour that is not fully opaque.
		/// </summary>
		public static bool IsWhiteOrBlended(this Color c)
		{
			return c.A < 255 || (c.R == 255 && c.G == 255 && c.B == 255);
		}

		/// <summary>
		/// The colour with its HSL brightness set to the value (0..1), as HSL.SetBrightness.
		/// </summary>
		public static Color SetBrightness(this Color c, double brightness)
		{
			return HSL.SetBrightness(c, brightness);
		}

		/// <summary>
		/// The colour with its HSL brightness multiplied by the factor (kept within 0..1).
		/// </summary>
		public static Color Facorize(this Color c, float factor)
		{
			HSL hsl = HSL.RGB_to_HSL(c);
			hsl.L = hsl.L * factor;
			return HSL.HSL_to_RGB(hsl);
		}
	}
}
