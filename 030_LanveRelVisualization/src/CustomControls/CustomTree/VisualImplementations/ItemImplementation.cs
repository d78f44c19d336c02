/*
 * Paints a plain item row with the same layout as the group row, minus the extras. It has a hover
 * highlight but no selection fill or base fill, an image scaled to ImageSize, and a vertically
 * centred caption. There is no expansion arrow, no cursor change and no click handling. The font
 * is fixed at DrawingConstants.DefaultFont, and Draw runs its steps between OnBeforePaint and
 * OnAfterPaint.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;

namespace LanveRel.Visualization.CustomControls.CustomTree.VisualImplementations
{
	/// <summary>
	/// Summary description for ItemImplementation.
	/// </summary>
	public class ItemImplementation : DefaultImplementationBase
	{
        private const int cHMarin = 2;
        private const int cCaptionVPadding = 1;
        private const int cImageHPadding = 4;

        #region Constructor
        public ItemImplementation() {}
        #endregion
        #region Default values
		private static int cDefaultImageSize = 24;
        /// <summary>
        /// Per-instance image size, 24 by default. It sets both the drawn image size and the
        /// caption's horizontal offset.
        /// </summary>
        private int _imageSize=cDefaultImageSize;
        #endregion
        #region Public properties

        public int ImageSize
        {
            get { return _imageSize; }
            set { _imageSize = value; }
        }
		#endregion
		#region Private properties
		protected Rectangle SelectionRectangle
		{
			get
			{
				if (this.Owner==null) return Rectangle.Empty;
				// Same inset as the group row: with Border 1, Margin 2, client width 200, control
				// width 220 and RowHeight 30 this is (1, 1, 194, 28).
				Rectangle r = new Rectangle (-1*Owner.X+Border, Border, Math.Min(Owner.Owner.CustomClientSize.Width, Owner.Owner.Size.Width) - 2*Margin - 2*Border, Owner.Owner.RowHeight - 2*Border);
				return r;
			}
		}
		protected Point ImageLocation
		{
			get
			{
                if (this.Owner == null) return Point.Empty;
                // Centres the image, rounding down: RowHeight 30 with ImageSize 24 gives 3.
                return new Point(4, (int)Math.Floor((float)(Owner.Owner.RowHeight - _imageSize) / 2));
			}
		}
		protected Point CaptionLocation
		{
			get
			{
                int x = Margin;
                if ((Owner.Node != null) 
                    && (Owner.Node.Image != null))
                {
                    x += HPadding + _imageSize + HPadding;
                }
                // Centred with no upward shift: RowHeight 30 and font height 13 give floor(8.5) =
                // 8.
                return new Point(x, (int)Math.Floor((float)(Owner.Owner.RowHeight - Font.Height) / 2));
			}
		}
		#endregion
		#region Font
		public override Font Font
		{
            get { return DrawingConstants.DefaultFont; }
			// Assignments are ignored; the font never changes.
			set 
            {
            }
		}
		#endregion
		#region MinWidth
		public override int MinWidth
		{
			get
			{
				// The caption width is not included: Margin plus HPadding, plus the image and its
				// padding on both sides when there is an image.
				int width = Margin;
				if ((Owner!=null) && (Owner.Node!=null) && (Owner.Node.Image!=null))
					width += HPadding + _imageSize + HPadding; 
				width += HPadding;
				return width;
			}
		}
		#endregion
		#region Clone
		public override object Clone()
		{
            // Only the owner carries over; ImageSize goes back to the default of 24 in the copy.
            ItemImplementation copy = new ItemImplementation();
            if (Owner != null)
            {
                copy.SetOwner(Owner);
            }
			return copy;
		}
		#endregion
		#region Draw

		public override void Draw(PaintEventArgs e)
		{
			if (Owner.Node==null) return;
            OnBeforePaint(e);

            // Hover is the only state that adds a background, so a selected item looks the same as
            // an unselected one.
            if (MouseOver)
                CommonDrawingFunctions.FillGroupHighlightRectangleOffice2007(e.Graphics, SelectionRectangle);

			if (Owner.Node.Image!=null)
			{
				Rectangle dest = new Rectangle(ImageLocation, new Size(_imageSize, _imageSize));
				// The whole source image is scaled into the ImageSize square, so images of any
				// size fit the same space.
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
                TextRenderer.DrawText(e.Graphics, Owner.Node.Caption, Font, CaptionLocation, textColor, DrawingConstants.ListFormatFlags);
			}

            OnAfterPaint(e);
		}
		#endregion
    }
}
