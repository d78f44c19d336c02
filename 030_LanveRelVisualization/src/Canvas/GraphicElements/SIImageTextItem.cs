/*
 * Draws one list row: an optional image at the left, scaled to a given size and centred
 * vertically, followed by a child text element. The row's height is fixed by the row height passed
 * in. With autoScale, the row's width is set once from the image and text widths. Without it, the
 * text is stretched to fill whatever width remains after each resize.
 */
using System;
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common.Drawing;
namespace LanveRel.Visualization.Canvas.GraphicElements
{
	public class SIImageTextItem:GraphicElementContainer
	{
		protected Image			oImage;
		protected Size			oImageSize;
		protected int			oRowHeight;
		protected SITextElement	oTextElement;
	
		protected const int cImageLeftPadding		= 4;
		protected const int cImageTextPadding		= 0;


		#region ctor

        public SIImageTextItem(Canvas canvas, Image image,Size imageSize,string text,int rowHeight, bool autoScale): base(canvas)
		{
			// A null label is rejected at construction.
			if (text==null)
				throw new NullReferenceException() ;
		
			oTextElement					=	new SITextElement(oCanvas);

            oTextElement.AutoScale = true;

			oRowHeight						=	rowHeight;

			oImageSize						=	imageSize;

			oImage							=	image;
			Height							=	oRowHeight;

			// The text starts 4 pixels in, or after the image width when an image is given; a
			// 16-pixel image gives x = 20.
			int xPos =4;
			if (oImage!=null)
				xPos = cImageLeftPadding + oImageSize.Width ;


            oTextElement.VerticalPadding = cImageTextPadding;
			oTextElement.X					=	xPos;
            // This assignment replaces the true set just above, so autoScale decides text sizing.
            oTextElement.AutoScale          = autoScale;

			oTextElement.Text				=	text;
			// Centres the text vertically; a 20-pixel row with 14-pixel text gives Y = 3.
			oTextElement.Y					=	(Height-oTextElement.Height)/2;

			Add(oTextElement);
			
			if (autoScale)
					Width			=	cImageLeftPadding+oImageSize.Width + oTextElement.Width ;
				

		}

		#endregion

		#region Update Members

		protected override void OnSizeChanged(SizeChangedEventArgs e)
		{
			base.OnSizeChanged(e);
			// Without auto-scaling, the text takes the remaining width: Width - 4 - image width.
			if (!oTextElement.AutoScale)
					oTextElement.Width	=	Width - cImageLeftPadding - oImageSize.Width ;

		}

		#endregion

		public override bool MouseOver
		{
			get
			{
				// Hovering the label counts as hovering the whole row.
				return base.MouseOver || oTextElement.MouseOver;
			}
		}

		protected override void RecalcGraphicsPath()
		{
			if(oGraphicsPath!=null)
				oGraphicsPath.Dispose();

			oGraphicsPath = new System.Drawing.Drawing2D.GraphicsPath();

			oGraphicsPath.AddRectangle(LocalRectangle);
			oPathBounds=oGraphicsPath.GetBounds();
		}


		
		#region Draw Members

		protected override void DrawObjectBody(ExtendedGraphics eg)
		{
            if (oImage != null)
            {
                int xPos = cImageLeftPadding;
                int yPos = (Height - oImageSize.Height) / 2;
                // The image is drawn stretched to oImageSize, not at its native size.
                eg.Graphics.DrawImage(oImage, xPos, yPos, oImageSize.Width, oImageSize.Height);
            }
	
		}

		#endregion

	}
}
