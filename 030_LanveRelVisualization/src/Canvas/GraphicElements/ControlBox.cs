/*
 * Places close, save and expand/collapse buttons in a small transparent 52x16 strip. The strip is
 * anchored to the top corner that matches the reading direction. The buttons are child elements.
 * Whenever any of them is shown or hidden, RecalcButtons lays the visible ones out again in a row,
 * from the right edge leftward for left-to-right layouts or from the left edge rightward for
 * right-to-left ones. The box paints nothing itself, and its hit path is simply its whole
 * rectangle.
 */
#region Using directives

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using LanveRel.Visualization.Canvas.Common;

using Prism.Runtime.Common.Drawing;

#endregion

namespace LanveRel.Visualization.Canvas.GraphicElements
{
	/// <summary>
	/// Summary description for ControlBox.
	/// </summary>
	public class ControlBox : GraphicElementContainer
	{
		#region Private members

		private CloseButton				oCloseButton;
		private ExpandCollapseButton	oExpColButton;
		private SaveButton				oSaveButton;
		#endregion // End of private members

		#region Constructors
		public ControlBox(Canvas canvas)
			: base(canvas) 
		{
			// The strip does not forward mouse-downs to the canvas and cannot take focus.
			NotifyCanvasOnMouseDown		= false;
			AllowFocus					= false;

			// Setting defaults
			BackColor					= MouseOverBackColor = FocusedBackColor = Color.Transparent;
			BorderPen					= MouseOverPen = null; 
			Size						= new Size(52, 16);
			// Mirrors the anchor so the buttons sit in the top-right corner, or the top-left one
			// in right-to-left layouts.
			Anchor						= AnchorType.Top | (IsRightToLeft() ? AnchorType.Left : AnchorType.Right); 

			// Buttons
			oCloseButton			= new CloseButton(oCanvas);		
			oSaveButton				= new SaveButton(oCanvas);
			oExpColButton			= new ExpandCollapseButton(oCanvas);		
			// The expand/collapse button starts hidden, so only close and save are laid out at
			// first.
			oExpColButton.Visible	= false;

			// Each button's visibility change re-runs the layout, so hidden buttons leave no gap.
			oExpColButton.VisibilityChanged	+= new VisibilityChangedHandler(oExpColButton_VisibilityChanged);
			oSaveButton.VisibilityChanged	+= new VisibilityChangedHandler(oSaveButton_VisibilityChanged);
			oCloseButton.VisibilityChanged	+= new VisibilityChangedHandler(oCloseButton_VisibilityChanged);

			Add(oCloseButton);
			Add(oSaveButton);
			Add(oExpColButton);
			// The handlers only react to later changes, so the initial layout must be computed
			// explicitly.
			RecalcButtons();
		}
		

		#endregion // End of constructors

		#region Properties

		public SaveButton SaveButton
		{ get{ return oSaveButton; } }

		public CloseButton CloseButton
		{ get{ return oCloseButton; } }

		public ExpandCollapseButton ExpandCollapseButton
		{ get{ return oExpColButton; } }

		#endregion

		#region Private methods

		/// <summary>
		/// Positions only visible buttons, 1 pixel from the top and 3 pixels apart, with a 2-pixel
		/// margin at the outer edge. RecalcButtons is called only from the constructor and the
		/// visibility handlers here, so a later width change does not move the buttons.
		/// </summary>
		private void RecalcButtons()
		{
			int				location = 2;

			// Right-to-left order from the left edge is close, expand/collapse, save. Save is
			// last, so no offset is added after it.
			if (IsRightToLeft())
			{
				if (oCloseButton.Visible)
				{
					oCloseButton.Location = new Point(location, 1);
					location += 3 + oCloseButton.Width;
				}
                
				if (oExpColButton.Visible)
				{
					oExpColButton.Location = new Point(location, 1);
					location += 3 + oExpColButton.Width;
				}
                
				if (oSaveButton.Visible)
				{
					oSaveButton.Location = new Point(location, 1);
				}
			}
			else
			{
				// Start one past the right edge, so the first button, of width w, lands at x =
				// Width-w-2. That leaves the same 2-pixel margin as the right-to-left case. With
				// Width 52 and 16-wide buttons, close is at 34 and save at 15.
				location = Width+1;

				if (oCloseButton.Visible)
				{
					location -= oCloseButton.Width + 3;
					oCloseButton.Location = new Point(location, 1);
				}
				if (oExpColButton.Visible)
				{
					location -= oExpColButton.Width + 3;
					oExpColButton.Location = new Point(location, 1);
				}
				if (oSaveButton.Visible)
				{
					location -= oSaveButton.Width + 3;
					oSaveButton.Location = new Point(location, 1);
				}
			}
		}
		#endregion // End of methods

		#region Protected methods
		/// <summary>
		/// Background and border are transparent or null, so the box has nothing of its own to
		/// paint.
		/// </summary>
		protected override void DrawObjectBody(ExtendedGraphics eg)
		{
			// nothing to draw
		}
		
		/// <summary>
		/// Recalcs the graphicsPath (empty)
		/// </summary>
		protected override void RecalcGraphicsPath()
		{
			// Dispose the previous path before replacing it, because GraphicsPath holds unmanaged
			// resources.
			if (oGraphicsPath != null) 
			{ 
				oGraphicsPath.Dispose(); 
			}	
			
			oGraphicsPath = new GraphicsPath();

			// A closed rectangle over the full bounds, so the whole strip is hit-testable.
			Point[] points = {new Point(0,          0),
								 new Point(Width,     0), 									
								 new Point(Width,     Height), 
								 new Point(0,         Height),							 
								 new Point(0,         0)};
			
			oGraphicsPath.AddPolygon(points);
			oGraphicsPath.CloseFigure();
			
			oPathBounds = oGraphicsPath.GetBounds();
		}

		#endregion // End of protected methods

		#region Events

		private void oCloseButton_VisibilityChanged(object sender, VisibilityChangedEventArgs e)
		{ RecalcButtons(); }

		private void oSaveButton_VisibilityChanged(object sender, VisibilityChangedEventArgs e)
		{ RecalcButtons(); }

		private void oExpColButton_VisibilityChanged(object sender, VisibilityChangedEventArgs e)
		{ RecalcButtons(); }

		#endregion // End of events
    }
}
