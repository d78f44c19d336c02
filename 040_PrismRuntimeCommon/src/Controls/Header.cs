/*
 * A title bar control. It paints a theme-tinted vertical gradient, the owner's title, and a small
 * rounded close button with a cross. A press and release both inside the close button either
 * closes or hides the owner, depending on the owner's CloseAction. A press elsewhere starts a drag
 * when the parent allows relocation; the parent then moves by the cursor's screen-coordinate
 * change on each mouse move. The press and drag flags are cleared on every mouse up and mouse
 * leave. The constructor's owner supplies the title and the close behaviour, while dragging acts
 * on the Parent control cast to IHeaderOwner.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Text;
using System.Windows.Forms;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Common.Win32;
using Prism.Runtime.Base.Win32;
using Window = Prism.Runtime.Common.Drawing.Window;

namespace Prism.Runtime.Common.Controls
{
	/// <summary>
	/// Draggable header with a title and a close button.
	/// </summary>
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class Header : System.Windows.Forms.Control
	{
		/// <summary>
		/// The constructor sets the header height to this value.
		/// </summary>
		public const int cHeaderHeight = 23;

		// cache - should improve speed doesn't need to be recreated every onpaint event
		private GraphicsPath _closeBtnPath = null;  // create close button path here to make it paint faster
		
		/// <summary>
		/// The last cursor position in screen coordinates. Each move adds the difference from this
		/// point to the parent's location.
		/// </summary>
		private Point		 oCurrDragPoint;                    
		private bool		 oMouseOverCloseButton = false;		
		private bool		 oDragging = false;
		/// <summary>
		/// A release acts only if this was set by a press inside the button, so pressing outside
		/// and releasing inside does nothing.
		/// </summary>
		protected bool		 oMouseDownOnCloseButton = false;
		protected IHeaderOwner		oOwner;

        /// <summary>
        /// Top background color, adjusted for the current theme
        /// </summary>
        public static Color TopBackgroundLight
        {
            // Converts the base colour to HSL and shifts saturation and lightness by theme; other
            // themes keep the base colour. For example, a lightness of 0.2 under Black becomes
            // 0.79.
            get
            {
                // fill background
                HSL rHSL = HSL.RGB_to_HSL(Window.Colors.TopBackgroundLight);
                switch (ThemedColors.CurrentTheme)
                {
                    case ThemeColor.Blue:
                        rHSL.S -= 0.10F;
                        rHSL.L += 0.30F;
                        break;
                    case ThemeColor.Black:
                        rHSL.L += 0.59F;
                        break;
                    case ThemeColor.Silver:
                        rHSL.L += 0.05F;
                        break;

                }
                return HSL.HSL_to_RGB(rHSL);
            }
        }
        /// <summary>
        /// Bottom background color, adjusted for the current theme
        /// </summary>
        public static Color TopBackgroundDark
        {
            // Uses the same scheme with smaller shifts, except Black, which adds 0.70 to
            // lightness.
            get
            {
                // fill background
                HSL rHSL = HSL.RGB_to_HSL(Window.Colors.TopBackgroundDark);
                switch (ThemedColors.CurrentTheme)
                {
                    case ThemeColor.Blue:
                        rHSL.S -= 0.05F;
                        rHSL.L += 0.05F;
                        break;
                    case ThemeColor.Black:
                        rHSL.L += 0.70F;
                        break;
                    case ThemeColor.Silver:
                        rHSL.L += 0.02F;
                        break;
                }
                return HSL.HSL_to_RGB(rHSL);
            }
        }
		/// <summary>
		/// Returns close button rectangle
		/// </summary>
        public Rectangle CloseButtonRectangle { get { return new Rectangle(Width - 15, (this.Height - 12) / 2 - 1, 12, 12); } }

		/// <summary>
		/// Default constructor.
		/// </summary>
		public Header(IHeaderOwner owner)
		{			
			// The owner provides the title and close behaviour. Dragging uses Parent instead.
			oOwner = owner; 
			Height = cHeaderHeight;			
			_closeBtnPath = new GraphicsPath();
			// Arcs of radius 3 (a 6x6 bounding box) are placed at the four corners of a 12x12
			// square, clockwise from the top left. CloseFigure joins them with straight edges.
			int iRad=6;
			Rectangle rArc=new Rectangle(0, 0, iRad, iRad);
			_closeBtnPath.AddArc( rArc, 180, 90 );
			rArc.X = 12 - iRad;
			_closeBtnPath.AddArc( rArc, 270, 90 );
			rArc.Y = 12 - iRad;
			_closeBtnPath.AddArc( rArc, 0, 90 );
			rArc.X = 0;
			_closeBtnPath.AddArc( rArc, 90, 90 );
			_closeBtnPath.CloseFigure();
            // repaint on resize
			SetStyle(ControlStyles.ResizeRedraw, true);
		}

		#region Properties

		/// <summary>
		/// Returns parrent header owner
		/// </summary>
		public IHeaderOwner ParentHeaderOwner { get	{ return Parent as IHeaderOwner; } }
		#endregion

		#region Events

		protected override void Dispose(bool disposing)
		{
			base.Dispose (disposing);
			if (disposing)
			{
				if (_closeBtnPath != null)
				{
					_closeBtnPath.Dispose();
					_closeBtnPath = null;
				}
			}
		}

		/// <summary>
		/// A press on the close button takes priority over dragging. The drag branch requires
		/// Parent to implement IHeaderOwner.
		/// </summary>
		protected override void OnMouseDown(MouseEventArgs e)
		{
			base.OnMouseDown (e);
			Rectangle rect = CloseButtonRectangle;
			if (rect.Contains(e.X, e.Y))
			{
				// pressed on close button
				oMouseDownOnCloseButton = true;
				Invalidate(rect);
			}
			else if (ParentHeaderOwner.AllowRelocation)
			{
				// prepare for drag if alowed
                VWin32.GetCursorPos(ref oCurrDragPoint);
				oDragging = true;
			}
		}

		protected override void OnMouseUp(MouseEventArgs e)
		{
			base.OnMouseUp (e);
			if (CloseButtonRectangle.Contains(e.X, e.Y) && oMouseDownOnCloseButton)
			{
                // Standart closes the owner form; any other action only hides it.
                if (oOwner.CloseAction == CloseButtonAction.Standart)
                    oOwner.CloseForm();
                else
                    oOwner.Hide();		// hide window	
			}
			// All press and drag state is reset on every release, whether or not the button fired.
			oCurrDragPoint = Point.Empty; // reset
			oMouseDownOnCloseButton = false;
			oDragging = false;
		}


		/// <summary>
		/// Leaving the header also cancels a pending close press and any drag.
		/// </summary>
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave (e);
			if (oMouseOverCloseButton)
			{
				oMouseOverCloseButton = false;
				Invalidate(CloseButtonRectangle);
			}

			oCurrDragPoint = Point.Empty; // reset
			oMouseDownOnCloseButton = false;
			oDragging = false;
		}

		/// <summary>
		/// Example: with a drag point of (100,100) and the cursor at (105,98), the delta is (5,-2),
		/// so a parent at (300,200) moves to (305,198). The drag point then becomes (105,98), so
		/// each move applies only the new change.
		/// </summary>
		protected override void OnMouseMove(MouseEventArgs e)
		{
			// dragging check
			if (oDragging)
			{
				Point mousePos = Point.Empty;
                VWin32.GetCursorPos(ref mousePos);

				IHeaderOwner parentOwner = ParentHeaderOwner;
				int deltaX = mousePos.X - oCurrDragPoint.X;
				int deltaY = mousePos.Y - oCurrDragPoint.Y;					
				parentOwner.Location = new Point(parentOwner.Location.X + deltaX, parentOwner.Location.Y + deltaY);
				oCurrDragPoint = mousePos;
				// Returns before base.OnMouseMove, so the MouseMove event is not raised while
				// dragging.
				return;
			}		
			base.OnMouseMove (e);
			// button check
			Rectangle closeBtnRect = CloseButtonRectangle;			
			// Shows the hand cursor only while over the close button.
			if (closeBtnRect.Contains(e.X, e.Y))
			{
				if (!oMouseOverCloseButton)
				{
					oMouseOverCloseButton = true;					
				}
				this.Cursor = Cursors.Hand;
			}
			else
			{
				if (oMouseOverCloseButton)
				{
					oMouseOverCloseButton = false;
				}	
			    this.Cursor = Cursors.Default;
			}
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint (e);
			// paint on the control
			Rectangle backRect = new Rectangle(0, 0, Width, Height);

			// fill background
            using (LinearGradientBrush fill = new LinearGradientBrush(new Rectangle(0, -1, 1, Height + 2), TopBackgroundDark, TopBackgroundLight, LinearGradientMode.Vertical))
			{
				// A bell-shaped blend with its focus at 1.0 places the full light colour at the
				// bottom edge instead of using a straight linear ramp.
				fill.SetSigmaBellShape(1.0F, 1.0F);
				e.Graphics.FillRectangle(fill, backRect);
			}
			// A null title skips text drawing; the background and button are still painted.
			if (oOwner.Title != null) 
			{
				// draw text
				e.Graphics.TextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;
				e.Graphics.PixelOffsetMode = PixelOffsetMode.None;
				e.Graphics.SmoothingMode = SmoothingMode.None;
				// Leaves 20 pixels on the right so the title stays clear of the close button.
				// EndEllipsis truncates long titles.
				Rectangle textRect = new Rectangle(2, 1, this.Width - 20, this.Height - 2);

                TextRenderer.DrawText(e.Graphics, oOwner.Title, DrawingConstants.DefaultFontSmall, textRect, Color.FromArgb(cHeaderHeight, 37, 89), DrawingConstants.ListFormatFlags | TextFormatFlags.EndEllipsis | TextFormatFlags.VerticalCenter);
			}

			// close btn path
			Matrix tmpMatrix = e.Graphics.Transform.Clone();
			e.Graphics.TranslateTransform(Width-16, (this.Height - 12) / 2);

            // White at alpha 72 of 255 gives a faint translucent fill.
            e.Graphics.FillPath(CBrushes.GetSolidBrush(Color.FromArgb(72, Color.White)), _closeBtnPath);
            Pen pnlCross = CPens.GetPen(2.0F, CColors.ControlDarkDark);
            e.Graphics.DrawPath(CPens.GetPen(0.0F, CColors.ControlDarkDark), _closeBtnPath);

			// The two 2-pixel diagonals run from 3 to 9 inside the 12x12 square, forming the
			// cross.
			e.Graphics.DrawLine(pnlCross, 3, 3, 9, 9);
			e.Graphics.DrawLine(pnlCross, 3, 9, 9, 3);
			// restore transform
			e.Graphics.Transform = tmpMatrix;
		}
		#endregion
	}
}
