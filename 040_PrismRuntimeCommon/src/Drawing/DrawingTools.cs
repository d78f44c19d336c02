using System;
using System.Drawing;
using System.Collections.Generic;
using Prodige.Drawing;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Win32;
using Prism.Runtime.Common.Win32;
using Rectangle = System.Drawing.Rectangle;

namespace Prism.Runtime.Common.Drawing
{
	/// <summary>
	/// Provides easy to use static methods for working with the basic
	/// System.Drawing Framework classes to create custom controls meeting
	/// the exact look your heart desires.
	/// </summary>
	[System.Reflection.Obfuscation(Exclude=true, ApplyToMembers=true)]
	public static class DrawingTools
	{
		// Methods

		public static void Reset()
		{
			// Disposes every cached brush and image before swapping in empty maps, so callers must
			// not keep references to anything these caches handed out. The vertical-gradient cache
			// is not touched here.
			if (_gridHeaderBrushes != null)
				foreach (var p in _gridHeaderBrushes)
					p.Value.Dispose();
			_gridHeaderBrushes = new Dictionary<ulong, System.Drawing.Drawing2D.LinearGradientBrush>();

			if (_beaveledRects != null)
				foreach (var p in _beaveledRects)
					p.Value.Dispose();
			_beaveledRects = new Dictionary<Rectangle, Image>();

			if (_grayImageMap != null)
				foreach (var p in _grayImageMap)
					p.Value.Dispose();
			_grayImageMap = new Dictionary<Image, Image>();
		}

		/// <summary>
		/// Fills the given <see cref="System.Drawing.Graphics"/> <paramref name="g"/> with
		/// the given <see cref="System.Drawing.Brush"/> <paramref name="b"/> and the given
		/// <see cref="System.Drawing.Region"/> <paramref name="r"/> for clipping.
		/// </summary>
		public static void FillRegion(
			System.Drawing.Graphics g,
			System.Drawing.Brush b,
			System.Drawing.Region r)
		{
			PrismNullArgumentException.VerifyNotNull(g, "g");
			PrismNullArgumentException.VerifyNotNull(b, "b");
			PrismNullArgumentException.VerifyNotNull(r, "r");

			// Clone the clip before narrowing it, because IntersectClip changes the Graphics in
			// place and the original must be put back afterwards.
			Region currentLogicalClipRegion = g.Clip.Clone();

			// Bounds are measured before the clip changes; FillRectangle covers the whole bounding
			// box and the intersected clip trims it to the region's shape.
			RectangleF bounds = r.GetBounds(g);

			g.IntersectClip(r);

			g.FillRectangle(b, bounds);

			// reset the clip region...
			Region old = g.Clip;
			// Assigning Clip hands back a copy, so the narrowed region read just above is no
			// longer used and is disposed here.
			g.Clip = currentLogicalClipRegion;
			old.Dispose();
		}

		/// <summary>
		/// Fills the given <see cref="System.Drawing.Graphics"/> <paramref name="g"/> with a
		/// pretty grid header look thing making use of the given
		/// <see cref="System.Drawing.Color"/> <paramref name="backColor"/> as an input.
		/// </summary>
		public static void FillGridHeader(Graphics g, Rectangle rec, Color backColor, AreaStatus status)
		{
			PrismNullArgumentException.VerifyNotNull(g, "g");

			// An empty or inverted rectangle draws nothing, and the transform below is never
			// applied, so there is nothing to undo.
			if ((rec.Height < 1) || (rec.Width < 1))
				return;

			// Everything after this point draws at the origin. The matching negative translate at
			// the end must stay the last step, or the caller's Graphics is left shifted.
			g.TranslateTransform(rec.X, rec.Y);

			// Average brightness of the back colour, 0 to 255. For example, R=G=B=120 gives 120,
			// which falls into the "< 200" band below.
			byte val = (byte)Math.Round((float)((((backColor.B + backColor.G) + backColor.R) / 3f)));

			Rectangle backgroundRec = new Rectangle(0, -1, 1, (rec.Height + 2)), boundsRec = new Rectangle(Point.Empty, rec.Size);
			// Cache key packs status into the bits from 50 upward, height into the bits from 12
			// upward, and brightness into the low 8 bits. Heights of 2^38 or more would overlap
			// the status bits.
			ulong key = ((ulong)(short)status << 50) | ((ulong)rec.Height << 12) | val;

			Color brushStart = Color.FromArgb(255, Color.White), brushEnd = Color.Transparent;
			System.Drawing.Drawing2D.LinearGradientBrush gbrush = null;

			float shadowMultiplier = 1.0f, whiteMultiplier = 1.0f;

			// Selected and MouseOver both use stronger highlight and shadow alphas. For example,
			// 24 becomes 48 for the white alpha in the darkest band.
			if (status == AreaStatus.Selected)
			{
				shadowMultiplier = 1.5f;
				whiteMultiplier = 2f;
			}
			else if (status == AreaStatus.MouseOver)
			{
				shadowMultiplier = 1.5f;
				whiteMultiplier = 2f;
			}

			// Each brightness band picks the highlight alpha. Darker back colours get a fainter
			// white, so the sheen does not glare.
			if (val < 50)
			{
				brushEnd = Color.Transparent;

				brushStart = Color.FromArgb((int)Math.Round(24f * whiteMultiplier), Color.White);

				// The pens fetched in these branches are not used by the drawing below.
				var p = CPens.GetPen(1f, Color.FromArgb((int)Math.Round(104f * shadowMultiplier), Color.Black));
				p = CPens.GetPen(1f, Color.FromArgb((int)Math.Round(18f * whiteMultiplier), Color.White));
			}
			else if (val < 80)
			{
				brushEnd = Color.Transparent;

				brushStart = Color.FromArgb((int)Math.Round(32f * whiteMultiplier), Color.White);

				var p = CPens.GetPen(1f, Color.FromArgb((int)Math.Round(64f * shadowMultiplier), Color.Black));
				p = CPens.GetPen(1f, Color.FromArgb((int)Math.Round(22f * whiteMultiplier), Color.White));
			}

			else if (val < 120)
			{
				brushEnd = Color.Transparent;

				brushStart = Color.FromArgb((int)Math.Round(36f * whiteMultiplier), Color.White);

				var p = CPens.GetPen(1f, Color.FromArgb((int)Math.Round(42f * shadowMultiplier), Color.Black));
				p = CPens.GetPen(1f, Color.FromArgb((int)Math.Round(28f * whiteMultiplier), Color.White));
			}
			else if (val < 200)
			{
				brushEnd = Color.Transparent;

				brushStart = Color.FromArgb((int)Math.Round(42f * whiteMultiplier), Color.White);

				var p = CPens.GetPen(1f, Color.FromArgb((int)Math.Round(32f * shadowMultiplier), Color.Black));
				p = CPens.GetPen(1f, Color.FromArgb((int)Math.Round(38f * whiteMultiplier), Color.White));
			}

			else if (val < 225)
			{
				brushEnd = Color.Transparent;

				// The alpha is capped at 255 because Color.FromArgb throws above that value. For
				// example, 72 * 2 = 144 is fine, but 128 * 2 = 256 would throw without the cap.
				brushStart = Color.FromArgb((int)Math.Round((float)Math.Min(255, (56f * whiteMultiplier))), Color.White);

				var p = CPens.GetPen(1f, Color.FromArgb((int)Math.Round((22f * shadowMultiplier)), Color.Black));
				p = CPens.GetPen(1f, Color.FromArgb((int)Math.Round(68f * whiteMultiplier), Color.White));
			}

			else
			{
				brushEnd = Color.Transparent;

				brushStart = Color.FromArgb((int)Math.Round((float)Math.Min(255, (72f * whiteMultiplier))), Color.White);

				var p = CPens.GetPen(1f, Color.FromArgb((int)Math.Round((16f * shadowMultiplier)), Color.Black));
				p = CPens.GetPen(1f, Color.FromArgb((int)Math.Round((float)Math.Min(255, (128f * whiteMultiplier))), Color.White));
			}

			// *** COLOURS ARE SWAPPED WHEN SELECTE ***
			if (status == AreaStatus.Selected)
			{
				var t = brushStart;
				brushStart = brushEnd;
				brushEnd = t;
			}

			// The brush rectangle is one pixel wide and runs from one pixel above to one pixel
			// below the header. A 90 degree gradient spans only the height, and the extra rows
			// keep the edge rows from wrapping the colour.
			gbrush = new System.Drawing.Drawing2D.LinearGradientBrush(
				backgroundRec,
				brushStart,
				brushEnd,
				90f);
			gbrush.SetSigmaBellShape(1f, 1f);
			// Each call replaces any brush stored under the same key without disposing it, and the
			// brush is not read back from the cache.
			_gridHeaderBrushes[key] = gbrush;

			using (System.Drawing.Drawing2D.GraphicsPath path = CommonDrawingFunctions.GetRoundRectangle(boundsRec, 2))
			{
				g.FillPath(gbrush, path);
			}


			g.TranslateTransform(-rec.X, -rec.Y);
		}

		/// <summary>
		/// Function to easily get a 32-bit grayscale image from any input image.
		/// </summary>
		public static Bitmap CreateGrayScaleImage(Image inputImage)
		{
			PrismNullArgumentException.VerifyNotNull(inputImage, "inputImage");

			// verify that the input image is of the correct pixel format
			Bitmap img = inputImage as Bitmap;
			bool disposeInput = false;

			// make sure that the given image is a bitmap and that it's a 32-bit ARGB image.
			if ((img == null) || (inputImage.PixelFormat != System.Drawing.Imaging.PixelFormat.Format32bppArgb))
			{
				// if it is not, copy it to one that is.
				var newImg = new Bitmap(inputImage.Width, inputImage.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);
				using (var apply = Graphics.FromImage(newImg))
				{
					apply.DrawImage(inputImage, 0, 0);
				}

				img = newImg;
				disposeInput = true;
			}

			// create the return image which is a 32-bit ARGB
			var returnImg = new Bitmap(img.Width, img.Height, System.Drawing.Imaging.PixelFormat.Format32bppArgb);

			try
			{
				int height = img.Height;
				int width = img.Width;

				// loop through all the rows in the image...
				for (int y = 0; y < height; y++)
				{
					// loop through all the columns in the row...
					for (int x = 0; x < width; x++)
					{
						// get the input pixel
						Color inputPixel;

						inputPixel = img.GetPixel(x, y);

						// this is our algorithm:
						// lighten the B, G and R values and convert them to grayscale

						var blue = (byte)(((inputPixel.B + 255) / 2));
						var green = (byte)(((inputPixel.G + 255) / 2));
						var red = (byte)(((inputPixel.R + 255) / 2));
						// Luma weights 0.299, 0.587 and 0.114 sum to 1, so the gray stays within
						// 127 to 255. Alpha is copied through unchanged.
						var grayscale = (byte)(red * 0.299 + green * .587 + blue * .114);

						// return the output in grayscale
						returnImg.SetPixel(x, y, Color.FromArgb(inputPixel.A, grayscale, grayscale, grayscale));
					}
				}
			}
			finally
			{
				if (disposeInput)
					img.Dispose();
			}

			return returnImg;
		}

		/// <summary>
		/// Draw the given image in grayscale to the given
		/// <see cref="System.Drawing.Graphics"/> object.
		/// </summary>
		public static void DrawGrayscaleImage(
			Graphics g,
			Image img,
			Rectangle destRect,
			Rectangle sourceRect,
			GraphicsUnit gUnit)
		{
			PrismNullArgumentException.VerifyNotNull(g, "g");
			PrismNullArgumentException.VerifyNotNull(img, "img");

			var grayscaleImg = default(Image);
			// The cache is keyed by image reference. An image changed in place keeps returning its
			// old gray copy until Reset is called.
			if (!_grayImageMap.TryGetValue(img, out grayscaleImg))
			{
				grayscaleImg = CreateGrayScaleImage(img);
				_grayImageMap.Add(img, grayscaleImg);
			}
			g.DrawImage(grayscaleImg, destRect, sourceRect, gUnit);
		}

		/// <summary>
		/// Function to perform programmatic scaling of bitmap output: you would generally
		/// want to call this when performing operations like printing and screen capture
		/// in software to work around WHQL standards for video card drivers when DPI is off
		/// standard.
		/// </summary>
		public static Bitmap CreateCompatibleBitmap(Graphics g, int width, int height)
		{
			PrismNullArgumentException.VerifyNotNull(g, "g");

			int systemDPI = Win32GDI.GetScreenDPI();
			// Scales by the ratio of the target's DPI to the screen's DPI. For example, a 100 px
			// width on a 192 DPI target with a 96 DPI screen gives 200.
			int scaledWidth = (int)Math.Round(((g.DpiX / (float)systemDPI) * width));
			int scaledHeight = (int)Math.Round(((g.DpiY / (float)systemDPI) * height));

			// Returns null rather than throwing when rounding leaves either side at 0, so callers
			// must check the result.
			if ((scaledWidth == 0) || (scaledHeight == 0))
				return null;

			return new Bitmap(scaledWidth, scaledHeight, g);
		}

		/// <summary>
		/// Overload: Takes a
		/// <see cref="System.Drawing.Size"/>.
		/// </summary>
		public static Bitmap CreateCompatibleBitmap(Graphics g, Size desiredSize)
		{
			PrismNullArgumentException.VerifyNotNull(g, "g");

			return CreateCompatibleBitmap(g, desiredSize.Width, desiredSize.Height);
		}

		private static void FillVerticalGradientRectangle_Internal(Graphics g, Rectangle bounds)
		{
			if ((bounds.Height < 4) || (bounds.Width < 4))
				return;

			// The brush area extends one pixel past every edge so the gradient does not wrap
			// visibly on the border rows.
			var innerbounds = new Rectangle(-1, -1, bounds.Width + 2, bounds.Height + 2);
			using (System.Drawing.Drawing2D.LinearGradientBrush b = new System.Drawing.Drawing2D.LinearGradientBrush(innerbounds,
				Color.FromArgb(7, Color.White), Color.FromArgb(67, Color.White), 269))
			{
				b.SetSigmaBellShape(1f, 1f);
				g.TranslateTransform(bounds.X, bounds.Y);
				g.FillRectangle(b, new Rectangle(Point.Empty, bounds.Size));
				g.TranslateTransform(-bounds.X, -bounds.Y);
			}
		}

		private static void FillBeaveledRectangle_Internal(Graphics g, Rectangle bounds)
		{
			if ((bounds.Height < 4) || (bounds.Width < 4))
				return;

			// Four rings, each one pixel further in and each darker (alpha 1, 3, 7, 19), build a
			// soft outer shadow before the face is filled.
			const int radius = 8;

			using (var path = CommonDrawingFunctions.GetRoundRectangle(bounds, radius))
				g.DrawPath(CPens.GetPen(1f, Color.FromArgb(1, Color.Black)), path);

			bounds.Inflate(-1, -1);
			using (var path = CommonDrawingFunctions.GetRoundRectangle(bounds, radius))
				g.DrawPath(CPens.GetPen(1f, Color.FromArgb(3, Color.Black)), path);

			bounds.Inflate(-1, -1);
			using (var path = CommonDrawingFunctions.GetRoundRectangle(bounds, radius))
				g.DrawPath(CPens.GetPen(1f, Color.FromArgb(7, Color.Black)), path);

			bounds.Inflate(-1, -1);
			using (var path = CommonDrawingFunctions.GetRoundRectangle(bounds, radius))
				g.DrawPath(CPens.GetPen(1f, Color.FromArgb(19, Color.Black)), path);

			bounds.Inflate(-1, -1);
			{
				var backgroundRec = new Rectangle(0, -1, 1, (bounds.Height + 2));
				Color brushEnd = Color.Transparent;
				Color brushStart = Color.FromArgb(190, Color.White);

				using (var path = CommonDrawingFunctions.GetRoundRectangle(bounds, radius))
				{
					using (var gbrush = new System.Drawing.Drawing2D.LinearGradientBrush(
						backgroundRec,
						brushStart,
						Color.FromArgb(230, Color.White),
						90f))
					{

						gbrush.SetSigmaBellShape(1f, 1f);

						g.FillPath(gbrush, path);
					}
					g.DrawPath(CPens.GetPen(1f, Color.FromArgb(42, Color.Black)), path);
				}

				bounds.Inflate(-1, -1);
				using (var path = CommonDrawingFunctions.GetRoundRectangle(bounds, radius))
					g.DrawPath(CPens.GetPen(1f, Color.FromArgb(100, Color.White)), path);
			}
		}

		/// <summary> 
		/// Fills the given <see cref="System.Drawing.Graphics"/> <paramref name="g"/> with
		/// a pretty gradient which appears to go from lower left to upper right with a
		/// very light lnear gradient from transparent to faint white to make for smooth
		/// drawing without seams. 
		/// </summary> 
		public static void FillVerticalGradientRectangle(Graphics g, Rectangle rec, bool tryUseCache)
		{
			PrismNullArgumentException.VerifyNotNull(g, "g");

			if ((rec.Height < 4) || (rec.Width < 4))
				return;

			// Only rectangles under 2000 on each side are cached, which limits bitmap memory.
			// Larger ones are drawn directly every time.
			if (tryUseCache && (rec.Width < 2000 && rec.Height < 2000))
			{
				Image result = null;
				// The cache is keyed by the whole rectangle, location included. The same size at a
				// new position therefore adds another bitmap.
				if (!_verticalRects.TryGetValue(rec, out result))
				{
					// create the image
					result = new Bitmap(rec.Width + 1, rec.Height + 1);
					using (Graphics cg = Graphics.FromImage(result))
					{
						cg.Clear(Color.Transparent);
						cg.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
						cg.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
						cg.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
						cg.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.AssumeLinear;
						FillVerticalGradientRectangle_Internal(cg, new Rectangle(Point.Empty, (result.Size - new Size(1, 1))));
					}

					if (tryUseCache)
						_verticalRects[rec] = result;
				}

				g.DrawImage(result, rec.Location);
			}
			else
			{
				FillVerticalGradientRectangle_Internal(g, rec);
			}
		}

		public static void FillBeaveledRectangle(Graphics g, Rectangle rec, bool tryUseCache)
		{
			PrismNullArgumentException.VerifyNotNull(g, "g");
			// Needs at least 8 px because the inner drawing shrinks the rectangle by 5 px in total
			// before painting the face.
			if ((rec.Height < 8) || (rec.Width < 8))
				return;

			if (tryUseCache && (rec.Width < 2000 && rec.Height < 2000))
			{
				Image result = null;
				if (!_beaveledRects.TryGetValue(rec, out result))
				{
					// create the image
					result = new Bitmap(rec.Width + 1, rec.Height + 1);
					using (Graphics cg = Graphics.FromImage(result))
					{
						cg.Clear(Color.Transparent);
						cg.SmoothingMode = System.Drawing.Drawing2D.SmoothingMode.AntiAlias;
						cg.PixelOffsetMode = System.Drawing.Drawing2D.PixelOffsetMode.None;
						cg.CompositingMode = System.Drawing.Drawing2D.CompositingMode.SourceOver;
						cg.CompositingQuality = System.Drawing.Drawing2D.CompositingQuality.AssumeLinear;
						FillBeaveledRectangle_Internal(cg, new Rectangle(Point.Empty, (result.Size - new Size(1, 1))));
					}

					if (tryUseCache)
						_beaveledRects[rec] = result;
				}

				g.DrawImage(result, rec.Location);
			}
			else
			{
				FillBeaveledRectangle_Internal(g, rec);
			}
		}

		private static Dictionary<ulong, System.Drawing.Drawing2D.LinearGradientBrush> _gridHeaderBrushes = new Dictionary<ulong, System.Drawing.Drawing2D.LinearGradientBrush>();

		private static Dictionary<Image, Image> _grayImageMap = new Dictionary<Image, Image>();

		private static Dictionary<Rectangle, Image> _beaveledRects = new Dictionary<Rectangle, Image>();
		private static Dictionary<Rectangle, Image> _verticalRects = new Dictionary<Rectangle, Image>();
	}
}
