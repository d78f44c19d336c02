/*
 * Paints one tree row as a list entry: a 32-pixel icon on the left, a caption, and an optional
 * multi-line description under it. Owner is the row element and Owner.Owner the tree, and every
 * layout value comes from the tree's RowHeight, client and scroll sizes plus HPadding and Border.
 * Draw works in a fixed order between OnBeforePaint and OnAfterPaint. It paints the background
 * first, where the mouse-over highlight beats the selection fill. Then come the image (grayscale
 * when the node is disabled), the caption and the description. The font is fixed at
 * DrawingConstants.DefaultFont.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas;

namespace LanveRel.Visualization.CustomControls.CustomTree
{
	/// <summary>
	/// Summary description for ListLargelIconWithDescriptionImplementation.
	/// </summary>
    public class ListLargelIconWithDescriptionImplementation : DefaultImplementationBase
    {
		/// <summary>
		/// size is always 32..
		/// </summary>
		private static int cImageSize = 32;

        private const int cHMarin = 2;
        private const int cCaptionDescriptionMargin = 4;
        private const int cCaptionVPadding = 1;
        private const int cImageHPadding = 4;

        public ListLargelIconWithDescriptionImplementation(){}

        #region default values 
		private bool oHighlightMouseOver = true;

		#endregion
        #region Properties
        private bool HighlightMouseOver { get { return oHighlightMouseOver; } set { oHighlightMouseOver = value; } } 
        
        #region Selection Rectangle
        /// <summary>
        /// Starts at -Owner.X so the fill begins at the tree's left edge whatever the row's indent.
        /// Its width is the larger of the scroll width and the control width. Example: Owner.X 16,
        /// scroll width 300, control width 250, HPadding 2, Border 1 gives x -16 and width 297.
        /// </summary>
        protected Rectangle SelectionRectangle
		{
			get
			{
				if (this.Owner==null) return Rectangle.Empty;
				Rectangle r = new Rectangle (-1*Owner.X, 0, Math.Max (Owner.Owner.CustomScrollSize.Width, Owner.Owner.Size.Width) - HPadding - Border, Owner.Owner.RowHeight - Border);
				return r;
			}
		}
		#endregion
		#region Image Location
		protected Point ImageLocation
		{
			get
			{
				if (this.Owner==null) return Point.Empty;
				// Centres the 32-pixel icon vertically. A RowHeight of 40 gives (40-32)/2 = 4.
				// Math.Round rounds halves to even by default, so a RowHeight of 41 gives 4.5,
				// which becomes 4.
				return new Point (4, (int)Math.Round((float)(Owner.Owner.RowHeight - cImageSize)/2));
			}
		}
        #endregion
        #region Caption Location
        protected Point CaptionLocation
		{
			get
			{
                int x = 2;
                int y = 2;
                // Reads Owner.Node without first checking Owner for null, so this property is only
                // meant to be used while an owner is set.
                if (this.Owner.Node != null)
                {
                    if (this.Owner.Node.Image != null)
                    {
                        // Moves the caption past the icon and the padding on both sides. With
                        // HPadding 2, x = 2 + 2 + 32 + 2 = 38.
                        x += HPadding + cImageSize + HPadding;
                    }
                    if (this.Owner.Node.Description == null)
                    {
                        // With no description, the caption is centred in the row and then raised
                        // by HPadding. RowHeight 40, font height 13 and HPadding 2 give (27)/2 - 2
                        // = 11 with integer division.
                        y = (Owner.Owner.RowHeight - Font.Height) / 2 - HPadding;
                    }
                }
				return new Point(x, y);
			}
		}
		#endregion
		#region Description Location
		protected Point DescriptionLocation
		{
			get
			{
				int x = 2;
				if ( (Owner.Node!=null) 
					&& (Owner.Node.Image!=null))
				{
					x += HPadding + cImageSize + HPadding;
				}
				// The description's x matches the caption's x. Its top sits one font height plus
				// HPadding under the caption's default top of 2.
				return new Point(x, 2 + Font.Height + HPadding);
			}
		}
        #endregion
        #region Description Rectangle
        protected Rectangle DescriptionRectangle
        {
            get
            {
                Point loc = DescriptionLocation;
                // Runs to 2 pixels short of the client width and down to the bottom of the row,
                // giving the multi-line text room to wrap. Example: location (38, 17), client
                // width 200 and RowHeight 40 give a size of 160 by 23.
                return new Rectangle(loc,
                    new Size(Owner.Owner.CustomClientSize.Width - loc.X - 2, Owner.Owner.RowHeight - loc.Y));
            }
        }
		#endregion
		#endregion
		#region Font
		public override Font Font
		{
            get { return DrawingConstants.DefaultFont; }
			// The setter ignores its value, so the font cannot be changed.
			set{}
		}
		#endregion
		#region MinWidth
		public override int MinWidth
		{
			get
			{
				int width = 2;
				if ( (Owner!=null)
					&&(Owner.Node!=null) )
				{
					if (Owner.Node.Image!=null)
						width += HPadding + cImageSize + HPadding; 
					// Unlike the group and item rows, this minimum width includes the caption's
					// measured width. With an image, HPadding 2 and a caption 50 wide: 2 + 36 + 50
					// + 2 = 90.
					width += Owner.Node.CaptionWidth;
				}
				width += HPadding;
				return width;
			}
		}
		#endregion
		#region Clone
		public override object Clone()
		{
			// The copy starts from default values; only the owner is carried over.
			ListLargelIconWithDescriptionImplementation copy = new ListLargelIconWithDescriptionImplementation();
			if (Owner != null) 
			{
				copy.SetOwner (Owner);
			}
			return copy;
		}
		#endregion
		#region Draw
		public override void Draw(PaintEventArgs e)
		{
			// Rows without a node return before OnBeforePaint, so the paint hooks do not run for
			// them.
			if (Owner.Node==null) return;
            OnBeforePaint(e);
			if (MouseOver && HighlightMouseOver)
            {
                CommonDrawingFunctions.FillGroupHighlightRectangleOffice2007(e.Graphics, SelectionRectangle);
            }
			else if (Owner.Node.Selected)
			{
				// The selection is drawn as focused unless the tree asks for unfocused drawing and
				// has actually lost focus.
				bool fFocused=true;
				if ((Owner.Owner.DrawUnfocusedSelection) && 	
					!(Owner.Owner.Focused))
					fFocused = false;
				CommonDrawingFunctions.FillGroupSelectionRectangleOffice2007(e.Graphics, SelectionRectangle, fFocused);
			}
				
			if (Owner.Node.Image!=null)
			{
				Rectangle dest = new Rectangle(ImageLocation, new Size(cImageSize, cImageSize));
				// The whole source image is used and scaled into the 32 by 32 destination,
				// whatever its real size.
				Rectangle src = new Rectangle(new Point(0, 0), Owner.Node.Image.Size);
				if (Owner.Node.Enabled)
				{
					e.Graphics.DrawImage (Owner.Node.Image, dest, src, GraphicsUnit.Pixel);	
                }
				else
				{
					DrawingTools.DrawGrayscaleImage(e.Graphics, Owner.Node.Image, dest, src, GraphicsUnit.Pixel);
				}
			}
            
            
            if (Owner.Node.Caption!=null)
			{
                Color textColor = Color.Black;
                if (!Owner.Node.Enabled) textColor = CColors.ControlDark;
                // The caption is drawn at a point with single-line list flags. The description
                // below is drawn into a rectangle with multi-line flags so it can wrap.
                TextRenderer.DrawText(e.Graphics, Owner.Node.Caption, Font, CaptionLocation, textColor, DrawingConstants.ListFormatFlags);
			}

			if (Owner.Node.Description!=null)
			{
                Color textColor = CColors.ControlDarkDark; 
                if (!Owner.Node.Enabled) textColor = CColors.ControlDark;
                TextRenderer.DrawText(e.Graphics, Owner.Node.Description, Font, DescriptionRectangle, textColor, DrawingConstants.ListMultilineFormatFlags);
			}
            OnAfterPaint(e);
		}
		#endregion
    }
}
