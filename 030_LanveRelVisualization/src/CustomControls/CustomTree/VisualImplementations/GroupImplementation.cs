/*
 * Paints a group header row. It draws a background fill (the highlight fill on hover if
 * highlighting is on, the plain group fill otherwise), an optional scaled image, the caption, and
 * a double-arrow image at the right that shows whether the node is expanded. One flag,
 * _highlightOnMouseOver, controls the hover fill, the hand cursor on enter and leave, and
 * left-click toggling of the node. The two arrow images are loaded once in the static constructor
 * and shared by all instances. Layout comes from the tree's RowHeight and widths together with
 * Margin, Border and HPadding.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Prism.Runtime.Base;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common.Resources;

namespace LanveRel.Visualization.CustomControls.CustomTree.VisualImplementations
{
	/// <summary>
	/// Summary description for GroupImplementation.
	/// </summary>
	public class GroupImplementation : DefaultImplementationBase
	{
        #region Constructor
        /// <summary>
        /// Runs once before the type is first used, so every instance draws the same two arrow
        /// images.
        /// </summary>
        static GroupImplementation()
        {
            _upImg = ResourceExtractor.GetImage(@"Visualization.double_up_arrow.png");
            _downImg = ResourceExtractor.GetImage(@"Visualization.double_down_arrow.png");
        }
        #endregion
        #region Default values
        /// <summary>
        /// Controls three things at once: the hover fill, the hand cursor, and left-click expansion
        /// toggling.
        /// </summary>
        private bool _highlightOnMouseOver = true;
        private bool _showExpansionIndication = true;
		private static int cDefaultImageSize = 24;
        private int _imageSize=cDefaultImageSize;
        /// <summary>
        /// Each instance makes its own font, but Clone passes this same Font object to the copy.
        /// </summary>
        private Font _font = new System.Drawing.Font ("Microsoft Sans Serif", (float)9);
        #endregion
        #region Constructor
        public GroupImplementation() { }
        #endregion
        #region Public properties

        public bool ShowExpansionIndication
        {
            get{  return _showExpansionIndication;}
            set{_showExpansionIndication = value;}
        }

        public int ImageSize
        {
            get { return _imageSize; }
            set { _imageSize = value; }
        }

        public bool HightlightOnMouseOver
        {
            get { return _highlightOnMouseOver; }
            set { _highlightOnMouseOver = value; }
        }
		#endregion
		#region Private properties
		protected Rectangle SelectionRectangle
		{
			get
			{
				if (this.Owner==null) return Rectangle.Empty;
				// Inset by Border on each side. The width is the smaller of the client width and
				// the control width, less both margins and both borders. Example: Owner.X 0,
				// Border 1, Margin 2, client width 200, control width 220, RowHeight 30 gives (1,
				// 1, 194, 28).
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
        protected Point ExpansionIndicationLocation
		{
			get
			{
				return 
                    new Point(SelectionRectangle.Width-_downImg.Width-8, (int)Math.Floor((float)(Owner.Owner.RowHeight - _downImg.Height) / 2)-1);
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
                // The caption is centred and then raised by 2. RowHeight 30 and font height 15
                // give floor(7.5) - 2 = 5.
                return new Point(x, (int)Math.Floor((float)(Owner.Owner.RowHeight - Font.Height) / 2) - 2);
			}
		}
		#endregion
		#region Base class overrides has to be re-implemented

        public override void TriggerMouseEnter(EventArgs e)
        {
            base.TriggerMouseEnter (e);
            if ((Owner==null) || (Owner.Node==null) || !Owner.Node.Enabled) return;
            if (this._highlightOnMouseOver)
            {
				// The hand cursor appears only when hover highlighting is on, which signals that
				// clicking will toggle the group.
				Owner.Owner.Cursor = Cursors.Hand;
            }
        }
        public override void TriggerMouseLeave(EventArgs e)
        {
            base.TriggerMouseLeave (e);
            if ((Owner==null) || (Owner.Node==null) || !Owner.Node.Enabled) return;
            if (this._highlightOnMouseOver)
            {
				Owner.Owner.Cursor = Cursors.Default;
            }
        }
        public override bool TriggerMouseDown(MouseEventArgs e)
        {
            base.TriggerMouseDown (e);
            if ((Owner==null) || (Owner.Node==null) || !Owner.Node.Enabled) return false;
            // Only the left button toggles, and only while hover highlighting is on. Returning
            // true reports that the press was handled.
            if ((this._highlightOnMouseOver) && (MouseButtons.Left == e.Button))
            {
                Owner.Node.Toggle();
				return true;
			}
			return false;
		}

		#endregion
		#region Font
		public override Font Font
		{
			get{return this._font;}
			// Null is rejected, because Draw and CaptionLocation read Font.Height and pass the
			// font to TextRenderer.
			set{PrismNullArgumentException.VerifyNotNull(value, "Font"); this._font = value;}
		}
		#endregion
		#region MinWidth
		public override int MinWidth
		{
			get
			{
				// Unlike the large-icon list row, the caption width is not counted: Margin, then
				// the optional image with padding on both sides, then HPadding.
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
            GroupImplementation copy = new GroupImplementation();
            // The copy takes the expansion flag, the highlight flag, the same Font object and the
            // owner. ImageSize starts again at 24.
            copy.ShowExpansionIndication = ShowExpansionIndication;
            copy.HightlightOnMouseOver = HightlightOnMouseOver;
            copy.Font = Font;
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
			// Group rows always get a background fill; selection state does not change it.
			if (MouseOver && _highlightOnMouseOver)
			{
				CommonDrawingFunctions.FillGroupHighlightRectangleOffice2007(e.Graphics, SelectionRectangle);
			}
			else
			{
				CommonDrawingFunctions.FillGroupRectangleOffice2007(e.Graphics, SelectionRectangle);
			}

			if (Owner.Node.Image!=null)
			{
				Rectangle dest = new Rectangle(ImageLocation, new Size(_imageSize, _imageSize));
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

            if (_showExpansionIndication)
            {
                Image img = _downImg;
                // The up arrow shows when the node is expanded and the down arrow when it is
                // collapsed. Both are drawn at their natural size.
                if (Owner.Node.IsExpanded) img = _upImg;
                e.Graphics.DrawImageUnscaled(img, ExpansionIndicationLocation);
            }
            OnAfterPaint(e);
		}
        #endregion
        private static Image _downImg;
        private static Image _upImg;
        private const int cHMarin = 2;
        private const int cCaptionVPadding = 1;
        private const int cImageHPadding = 4;
	}
}
