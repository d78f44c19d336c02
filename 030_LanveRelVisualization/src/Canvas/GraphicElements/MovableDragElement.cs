/*
 * Stands in for an element while it is dragged. The proxy copies the element's size, location and
 * outline. It can also keep a bitmap of the element's look and draw it through a colour matrix
 * that scales only alpha. The constructor must set the origin before RecalcGraphicsPath runs,
 * because that method borrows the origin's path and bounds. Draw paints the optional image, a
 * theme-tinted fill and a border whose weight depends on whether this proxy holds drag focus.
 * Dispose frees the brush and the captured image once.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.Drawing.Text;

using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Drawing;


namespace LanveRel.Visualization.Canvas.GraphicElements
{
	internal class MovableDragElement : MovableGraphicElement
	{				
		private MovableGraphicElement		oOrigin;

		private Image						oContent;
		private ImageAttributes             oImageAttr;
		private LinearGradientBrush			oBackBrush;		

		/// <summary>
		/// The element ID is the origin's ID with a "DRAG:" prefix, so the proxy gets its own ID
		/// without clashing with its origin.
		/// </summary>
		internal MovableDragElement(Canvas canvas, MovableGraphicElement origin, bool showContentWhileDragged) : base(canvas, "DRAG:" + origin.EID)
		{            
			this.MinSize = Size.Empty;
			this.MaxSize = DrawingConstants.MaxSize;
			this.Size = new Size(origin.Width, origin.Height);
			this.oLocation = new Point(origin.X, origin.Y);

			this.oOrigin = origin;            
			this.ForceDragStart();
            this.NotifyCanvasOnMouseDown = false;
            this.AllowFocus = false;

			//Determine Content
			if(showContentWhileDragged && this.Width < 1500 && this.Height < 1500) //Protect against OutOfMemory Exceptions
				this.oContent = CaptureImage(origin);

            this.oImageAttr = new ImageAttributes();
            ColorMatrix colorMatrix = new ColorMatrix();
            colorMatrix.Matrix00 = 1.0f;
            colorMatrix.Matrix11 = 1.0f;
            colorMatrix.Matrix22 = 1.0f;
            // Red, green and blue pass through unchanged at factor 1, while alpha is multiplied by
            // this factor.
            colorMatrix.Matrix33 = 60.0f;
            this.oImageAttr.SetColorMatrix(colorMatrix);
            
            // This must follow the assignment of oOrigin, or the path stays unset. The brush below
            // needs LocalRectangle.
            this.RecalcGraphicsPath();
            this.oBackBrush = new LinearGradientBrush(LocalRectangle, Color.FromArgb(150, 255, 255, 255), Color.FromArgb(80, 255, 235, 235), 45.0f, false);
		}	
		
		
		public override void Dispose()
		{
			// A repeat call returns at once, so the brush and image are never disposed twice.
			if(this.Disposed)
				return;
			base.Dispose ();

            this.oBackBrush.Dispose();
			this.oBackBrush = null;
			
			if(this.oContent != null)
				this.oContent.Dispose();
			this.oContent = null;
		}

		
		internal MovableGraphicElement Origin
		{
			get{return this.oOrigin;}
		}


		private Image CaptureImage(LanveRel.Visualization.Canvas.Interfaces.ICapturable element)
		{
			Size size = element.AbsoluteCaptureSize;
			Bitmap content = new Bitmap(size.Width, size.Height);
			using(Graphics g = Graphics.FromImage(content))
			{
				g.SetClip(new Rectangle(0, 0, size.Width, size.Height));

                ExtendedGraphics eg = ExtendedGraphics.CreateForCapture(g, DrawingConstants.MaxsizeRectangle, this.Canvas.Theme);				
                // Scaling by the canvas zoom makes the capture match the element's on-screen size.
                g.ScaleTransform(this.Canvas.ZoomFactor, this.Canvas.ZoomFactor);

				// Painting a key colour first, then making that colour transparent, leaves every
				// area the element did not paint see-through.
				g.FillRectangle(Prism.Runtime.Common.Drawing.CBrushes.GetSolidBrush(Color.FromArgb(199, 198, 197)), 0, 0, size.Width, size.Height);
			
				element.CaptureGraphics(eg);

				content.MakeTransparent(Color.FromArgb(199, 198, 197));
			}
			
			return content;
		}
		
		
        public override void Draw(ExtendedGraphics eg)
        {
			this.OnBeforeDraw(eg);
			this.DrawObjectBody(eg);
			this.OnAfterDraw(eg);
		}


		protected override void DrawObjectBody(ExtendedGraphics eg)
		{
			//Draw the Content Images
			if(this.oContent != null && this.ZoomFactor < cMaxZoomToDrawDraggedImage)
				eg.Graphics.DrawImage(this.oContent, this.oOrigin.LocalCaptureRectangle,
							0, 0, this.oContent.Width, this.oContent.Height, GraphicsUnit.Pixel, this.oImageAttr);
			
			// LightCyan is used when the canvas has no theme.
			Color orig = Color.LightCyan;
			if(this.Canvas.Theme != null)
				orig = this.Canvas.Theme.Origin;


			//Fill the Dragge Object
			if(this.Width < 1500 && this.Height < 1500)
                eg.Graphics.FillPath(CBrushes.GetSolidBrush(Color.FromArgb(100, orig)), this.oGraphicsPath);

			//Draw the Border of the Dragged Object
			int borderWidth = 0;
			Color borderColor = CColors.ControlDark;

            // Only the focused proxy gets a 2-pixel, darker border. The others use a width-0 pen.
            if (this == this.Canvas.DragManager.FocusedMovableDragElement)
			{
				borderWidth = 2;
				borderColor = CColors.ControlDarkDark;				
			}
			eg.Graphics.DrawPath(CPens.GetPen(borderWidth, borderColor), this.oGraphicsPath);
		}


		protected override void RecalcGraphicsPath()
		{
			// Without an origin there is no outline to copy, so the existing path is kept.
			if(this.oOrigin == null) return;
			
			if(this.oGraphicsPath != null)
				this.oGraphicsPath.Dispose();

			this.oGraphicsPath = this.oOrigin.GraphicsPath;
			this.oPathBounds = this.oGraphicsPath.GetBounds();
            
        }
	}
}
