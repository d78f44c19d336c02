/*
 * Paints a tree row as a background plus the node's image scaled to a 24-pixel height. The
 * background is a highlight when the hover or highlight settings call for it; otherwise it is a
 * selection fill when the node is selected. Layout properties compute positions relative to the
 * row from Owner.Owner's RowHeight and widths. MinWidth reports the horizontal space that image
 * padding and caption need.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.CustomControls.CustomTree
{
	public class ListCustomIconImplementation : DefaultImplementationBase
	{

		private const Int32 cHMarin = 2;
		private const Int32 cCaptionVPadding = 1;
		private const Int32 cImageHPadding = 4;

		private Font _font;
		/// <summary>
		/// Default lets mouse-over decide, Forced always highlights, and Disabled suppresses hover
		/// highlighting.
		/// </summary>
		private HighlightModes _highlightMode = HighlightModes.Default;
		private Boolean oHighlightMouseOver = true;

		/// <summary>
		/// Target image height in pixels; MinWidth, CaptionLocation and Draw all depend on it.
		/// </summary>
		private static Int32 cImageSize = 24;

		#region Nested declarations

		public enum HighlightModes
		{
			Disabled,
			Forced,
			Default
		}

		#endregion

		public ListCustomIconImplementation()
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

				// X is -Owner.X so the fill begins at the left edge of Owner.Owner rather than at
				// the element's indent. The width is the larger of the scroll width and the
				// control width, less 5. For example, a scroll width of 300 and a control width of
				// 250 give a width of 295, and a 30-pixel row gives a height of 29.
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

				// Centers the image vertically with Math.Round. A 30-pixel row gives y = 3; a
				// 25-pixel row gives (25 - 24) / 2 = 0.5, which rounds to even and becomes 0.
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


				// Reads this.Font.Height, and _font has no default here, so Font must be set
				// before this is used.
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
				_font = value;

			}

		}

		/// <summary>
		/// The minimum width required for drawing the text element.
		/// </summary>
		public override Int32 MinWidth
		{
			get
			{
				// Worked example: with an image and CaptionWidth 60 this gives 2 + (4 + 24 + 4) +
				// 60 + 4 = 98. Without an owner or node it is 6.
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

			// Only the font and the owner link are copied, so the clone starts with HighlightMode
			// Default and HighlightMouseOver true.
			ListCustomIconImplementation newObject = new ListCustomIconImplementation();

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

			// Forced wins outright. Hover highlighting needs the mouse over the row,
			// HighlightMouseOver set and a mode other than Disabled. The selection fill is drawn
			// only when no highlight was.
			if (HighlightMode == HighlightModes.Forced || (MouseOver && HighlightMouseOver && HighlightMode != HighlightModes.Disabled))
			{
				CommonDrawingFunctions.FillGroupHighlightRectangleOffice2007(e.Graphics, SelectionRectangle);
			}
			else if (Owner.Node.Selected)
			{
				bool focused = true;
				// The selection is drawn in its unfocused style only when Owner.Owner both asks
				// for that and lacks focus.
				if ((Owner.Owner.DrawUnfocusedSelection) && (!Owner.Owner.Focused))
					focused = false;

				CommonDrawingFunctions.FillGroupSelectionRectangleOffice2007(e.Graphics, SelectionRectangle, focused);
			}


			if (Owner.Node.Image != null)
			{
				// The width keeps the aspect ratio at a 24-pixel height and is truncated. For
				// example, a 48 x 32 image becomes 36 x 24.
				Rectangle destImageRectangle = new Rectangle(ImageLocation, new Size((int)(Owner.Node.Image.Width*((double)cImageSize/Owner.Node.Image.Height)), cImageSize));
				Rectangle srcImageRectangle = new Rectangle(new Point(0, 0), Owner.Node.Image.Size);

				if (Owner.Node.Enabled)
				{
					e.Graphics.DrawImage(Owner.Node.Image, destImageRectangle, srcImageRectangle, GraphicsUnit.Pixel);
				}
				else
				{
					// Disabled nodes get a grayscale copy of the same image in the same
					// rectangles.
					DrawingTools.DrawGrayscaleImage(e.Graphics, Owner.Node.Image, destImageRectangle, srcImageRectangle, GraphicsUnit.Pixel);
				}


			}

			OnAfterPaint(e);

		}

	}

}
