/*
 * Paints a tree row with a 32-pixel-high image and a caption. The selection and hover rules match
 * the 24-pixel variant. Font starts at DrawingConstants.DefaultFont, so caption placement works
 * without setup. Disabled nodes get a grayscale image and a ControlDark caption.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.CustomControls.CustomTree
{
	public class ListLargeIconImplementation : DefaultImplementationBase
	{

		private const Int32 cHMarin = 2;
		private const Int32 cCaptionVPadding = 1;
		private const Int32 cImageHPadding = 4;

		/// <summary>
		/// Target image height in pixels, shared by layout, MinWidth and Draw.
		/// </summary>
		private static Int32 cImageSize =32;

		private HighlightModes _highlightMode = HighlightModes.Default;
		private Boolean oHighlightMouseOver = true;

		private Font _font = DrawingConstants.DefaultFont;

		#region Nested declarations

		public enum HighlightModes
		{
			Disabled,
			Forced,
			Default,
			// Other names callers use.
			NONE = Disabled,
			FIXED = Forced,
			FROMCURSOR = Default

		}

		#endregion

		public ListLargeIconImplementation()
		{

		}

		public HighlightModes HighlightMode
		{
			get
			{
				return _highlightMode;
			}
			set
			{
				_highlightMode = value;
			}
		}

		public Boolean HighlightMouseOver
		{
			get
			{
				return oHighlightMouseOver;
			}
			set
			{
				oHighlightMouseOver = value;
			}
		}

		protected Rectangle SelectionRectangle
		{
			get
			{
				if (Owner == null)
					return Rectangle.Empty;

				// Spans from the left edge of Owner.Owner (x = -Owner.X) across the larger of the
				// scroll width and the control width, less 5, and one pixel less than RowHeight.
				Rectangle selectionRectangle = new Rectangle(-Owner.X, 0, Math.Max(Owner.Owner.CustomScrollSize.Width, Owner.Owner.Size.Width) - cImageHPadding - 1, Owner.Owner.RowHeight - 1);

				return selectionRectangle;

			}
		}

		protected Point ImageLocation
		{
			get
			{

				if (Owner == null)
					return Point.Empty;

				// For a 40-pixel row the image top is round((40 - 32) / 2) = 4.
				return new Point(cImageHPadding, (Int32)Math.Round(((float)Owner.Owner.RowHeight - (float)cImageSize) / 2f));

			}
		}

		protected Point CaptionLocation
		{
			get
			{

				Int32 x = 2;

				if ((Owner.Node != null) && (Owner.Node.Image != null))
				{
					x += cImageHPadding + cImageSize + cImageHPadding;
				}


				// Centers the font height in the row. For example, RowHeight 40 with a 15-pixel
				// font gives round(12.5) = 12 under Math.Round's round-to-even.
				Int32 y = (Int32)Math.Round(((Owner.Owner.RowHeight - this.Font.Height)/2f));

				return new Point(x, y);

			}
		}


		/// <summary>
		/// The Font property to specify the font for drawing the Caption string.
		/// </summary>
		public override Font Font
		{
			get
			{
				return _font;
			}

			set
			{
				PrismNullArgumentException.VerifyNotNull(value, "Font");
				this._font = value;

			}

		}

		/// <summary>
		/// The minimum width required for drawing the text element.
		/// </summary>
		public override Int32 MinWidth
		{
			get
			{
				// Worked example: with an image and CaptionWidth 80 this gives 2 + (4 + 32 + 4) +
				// 80 + 4 = 126.
				Int32 returnValue = cHMarin;

				if (Owner != null && Owner.Node != null)
				{
					if (Owner.Node.Image != null)
					{
						returnValue += cImageHPadding + cImageSize + cImageHPadding;
					}

					returnValue += Owner.Node.CaptionWidth;

				}

				returnValue += cImageHPadding;
				return returnValue;
			}
		}

		/// <summary>
		/// Returns a copy of the implementation.
		/// </summary>
		public override object Clone()
		{

			// The clone shares the font instance and the owner, while highlight settings return to
			// their defaults.
			ListLargeIconImplementation newObject = new ListLargeIconImplementation();

			newObject._font = this._font;

			if (Owner != null)
			{
				newObject.SetOwner(Owner);
			}

			return newObject;

		}

		/// <summary>
		/// Called whenever the content element should be drawn.
		/// </summary>
		/// <param name="e">Painting Parameters</param>
		public override void Draw(PaintEventArgs e)
		{

			if (Owner.Node == null) return;

			OnBeforePaint(e);

			// Forced always highlights. Otherwise hover needs HighlightMouseOver and a mode other
			// than Disabled, and the selection fill applies only when neither highlight was drawn.
			if (HighlightMode == HighlightModes.Forced || (MouseOver && HighlightMouseOver && HighlightMode != HighlightModes.Disabled))
			{
			    CommonDrawingFunctions.FillGroupHighlightRectangleOffice2007(e.Graphics, SelectionRectangle);
			}
			else if (Owner.Node.Selected)
			{
				bool focused = true;
				if ((Owner.Owner.DrawUnfocusedSelection) && (!Owner.Owner.Focused))  
					focused = false;

				CommonDrawingFunctions.FillGroupSelectionRectangleOffice2007(e.Graphics, SelectionRectangle, focused);
			}

			if (Owner.Node.Image != null)
			{
				double xScale = 1;
                // Square images draw at 32x32. Otherwise the width is 32 times the image's
                // width-to-height ratio, so the height stays 32 and the proportions are kept.
                if (Node.Image.Height != Node.Image.Width)
                {
                    // Node and Owner.Node refer to the same node once SetOwner has synced them.
                    // For example, a 64 x 48 image scales to a width of (int)(32 x 1.333) = 42.
                    xScale = (double)Node.Image.Width / Node.Image.Height;
                }

                Rectangle destImageRectangle = new Rectangle(this.ImageLocation, new Size((int)(cImageSize * xScale), cImageSize));
				Rectangle srcImageRectangle = new Rectangle(new Point(0, 0), Owner.Node.Image.Size);

				if (Owner.Node.Enabled)
				{
					e.Graphics.DrawImage(Owner.Node.Image, destImageRectangle, srcImageRectangle, GraphicsUnit.Pixel);
				}
				else
				{
					DrawingTools.DrawGrayscaleImage(e.Graphics, Owner.Node.Image, destImageRectangle, srcImageRectangle, GraphicsUnit.Pixel);
				}


			}

			if (Owner.Node.Caption != null)
			{

				// The caption color is fixed at black, with no setter; only a disabled node
				// changes it.
				Color tmpCaptionColor = Color.Black;

				if (!Owner.Node.Enabled) 
					tmpCaptionColor = CColors.ControlDark;

				// The caption is drawn after the image so it is not overwritten. Its x already
				// skips past the image slot when the node has an image.
				TextRenderer.DrawText(e.Graphics, Owner.Node.Caption, Font, CaptionLocation, tmpCaptionColor, DrawingConstants.ListFormatFlags);

			}

			OnAfterPaint(e);

		}

	}
}
