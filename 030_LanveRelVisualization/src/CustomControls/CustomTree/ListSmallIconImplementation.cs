/*
 * Paints a tree row with a 16 x 16 image and a caption whose color and font can be set. The
 * highlight depends only on hover and HighlightMouseOver, with no mode setting. When no font has
 * been set, the Font getter falls back to DrawingConstants.DefaultFont. MinWidth switches to
 * filling the rest of the client width when the node reports no caption width. LoadingNodeImp
 * builds on the protected layout members here.
 */
using System;

using System.Drawing;
using System.Windows.Forms;

using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.CustomControls.CustomTree
{
	public class ListSmallIconImplementation : DefaultImplementationBase
	{

		private Font oFont;
		private Boolean oHighlightMouseOver = true;
		private Color oCaptionColor = Color.Black;

		private const Int32 cHMarin = 2;
		private const Int32 cCaptionVPadding = 1;
		private const Int32 cImageHPadding = 4;

		/// <summary>
		/// Protected so subclasses draw with the same image size.
		/// </summary>
		protected static Int32 cImageSize = 16;

		public ListSmallIconImplementation()
		{

		}

		public Color CaptionColor
		{
			get
			{
				return oCaptionColor;
			}
			set
			{
				oCaptionColor = value;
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

		/// <summary>
		/// Unlike the Font setter, this skips the null check, so passing null restores the
		/// default-font fallback.
		/// </summary>
		public void SetCaptionFont(Font f)
		{
			oFont = f;
		}

		protected Rectangle SelectionRectangle
		{
			get
			{

				if (Owner == null)
					return Rectangle.Empty;

				// The width comes from the client width less 4, plus 1 when the vertical scrollbar
				// is visible. For example, 300 with the scrollbar showing gives 297.
				int w = Owner.Owner.CustomClientSize.Width - 4;
				if (Owner.Owner.VerticalScrollbar.Visible) w += 1;

				Rectangle selectionRectangle = new Rectangle(-Owner.X, 0, w, Owner.Owner.RowHeight-1);

				return selectionRectangle;

			}
		}

		protected Point ImageLocation
		{
			get
			{

				if (Owner == null)
					return Point.Empty;

				// A 20-pixel row gives y = round((20 - 16) / 2) = 2.
				return new Point(cImageHPadding, (Int32)Math.Round(((float) Owner.Owner.RowHeight - (float) cImageSize)/2f));

			}
		}

		protected virtual Point CaptionLocation
		{
			get
			{

				Int32 x = 2;

				if (Owner.Node != null && Owner.Node.Image != null)
				{
					x += cImageHPadding + cImageSize + cImageHPadding;
				}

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
				if (oFont == null)
				{
					return DrawingConstants.DefaultFont;
				}

				return oFont;

			}

			set
			{
				PrismNullArgumentException.VerifyNotNull(value, "Font");
				oFont = value;

			}

		}

		

		/// <summary>
		/// The minimum width required for drawing the text element.
		/// </summary>
		public override Int32 MinWidth
		{
			get
			{
				// With an image and CaptionWidth 50 this gives 2 + 24 + 50 + 4 = 80.
				Int32 returnValue = cHMarin;

				if (Owner != null && Owner.Node != null)
				{
					if (Owner.Node.Image != null)
					{
						returnValue += cImageHPadding + cImageSize + cImageHPadding;
					}

					if (Owner.Node.CaptionWidth > 0)
					{

						returnValue += Owner.Node.CaptionWidth;

					}
					else
					{
						// With no positive caption width the row claims the rest of the client
						// area instead. For example, client width 300 and Owner.X 20 return 300 -
						// 20 - 2 = 278, with no image or trailing padding added.
						return Owner.Owner.CustomClientSize.Width - Owner.X - cHMarin;
					}
				}

				returnValue += cImageHPadding;
				return returnValue;
			}
		}

		

		/// <summary>
		/// Returns a copy of the implementation.
		/// </summary>
		public override Object Clone()
		{

			ListSmallIconImplementation newObject = new ListSmallIconImplementation();

			if (Owner != null)
			{
				newObject.SetOwner(Owner);
			}

			// The font is copied only when one was set explicitly, so an unset source leaves the
			// clone falling back to the default too. HighlightMouseOver is not copied.
			if (this.oFont != null)
			{
				newObject.SetCaptionFont(this.Font);
			}

			newObject.CaptionColor = CaptionColor;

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

			// There is no forced mode here; the highlight appears only while the pointer is over
			// the row and HighlightMouseOver is true.
			if (MouseOver && HighlightMouseOver)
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
				// The image is stretched to 16 x 16 whatever its aspect ratio.
				Rectangle destImageRectangle = new Rectangle(ImageLocation, new Size(cImageSize, cImageSize));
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

				Color tmpCaptionColor = this.CaptionColor;
				
				// Disabled nodes override CaptionColor with ControlDark.
				if (!Owner.Node.Enabled) tmpCaptionColor = CColors.ControlDark; 

				TextRenderer.DrawText(e.Graphics, Owner.Node.Caption, Font, CaptionLocation, tmpCaptionColor, DrawingConstants.ListFormatFlags);

			}


			OnAfterPaint(e);

		}

	}

}
