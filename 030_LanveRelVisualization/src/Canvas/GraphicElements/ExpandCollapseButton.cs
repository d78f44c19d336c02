/*
 * Draws a two-stroke arrow that flips between pointing up and pointing down each time the button
 * is clicked. The current direction is kept in oMinimized. OnClicked flips the flag, rebuilds the
 * arrow path and then raises the base click. Toggle reaches the same path from code, and Reset
 * clears the flag only.
 */
#region Using directives

using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using LanveRel.Visualization.Canvas.Common;

#endregion

namespace LanveRel.Visualization.Canvas.GraphicElements
{
	/// <summary>
	/// A graphic element button that show an arrow up or down, depending on the state it has.
	/// </summary>
	public class ExpandCollapseButton : ControlBoxButtonBase
	{
		private Pen				oExpandCollapsePen;
		private GraphicsPath	oArrowsPath;
		private bool			oMinimized;
		
		#region Constructors

		public ExpandCollapseButton(Canvas c) : base(c)
		{
			// Default stroke is a 2-pixel white pen, and it can be replaced through
			// ExpandCollapsePen.
			oExpandCollapsePen = Prism.Runtime.Common.Drawing.CPens.GetPen(2f, Color.White);
			RecalcArrow();
		}
		#endregion // End of constructors

		#region Properties

		public Pen ExpandCollapsePen 
		{ 
			get{ return oExpandCollapsePen; } 
			set{ oExpandCollapsePen = value; } 
		}

		#endregion // End of properties

		#region Internal and Private methods


		internal bool MinimizedState
		{ get{ return oMinimized; } }
		
		internal void Toggle()
		{ OnClicked(new EventArgs()); }

		/// <summary>
		/// Clears the flag without calling RecalcArrow. The drawn arrow keeps its current shape
		/// until the path is next rebuilt.
		/// </summary>
		internal void Reset()
		{
			oMinimized = false;
		}
		
		/// <summary>
		/// Minimized puts the ends 2 pixels below the middle and the apex 2 above, giving an upward
		/// arrow; otherwise the arrow points down. For a 16x16 button, minimized gives
		/// (2,10),(8,6),(14,10).
		/// </summary>
		protected void RecalcArrow()
		{
			oArrowsPath = new GraphicsPath();
	
			int xleft		= 2;
			int xhalf		= Width/2;
			int xright		= Width-2;
			int yhalf		= Height/2;

			int arrowOffset = oMinimized ? 2 : -2;

			Point[] points = {new Point(xleft,  yhalf+arrowOffset), 
								 new Point(xhalf,  yhalf-arrowOffset),
								 new Point(xright, yhalf+arrowOffset),
								 new Point(xhalf,  yhalf-arrowOffset),
								 new Point(xleft,  yhalf+arrowOffset)
							 };
			
			// The points run out and back along the same chevron, so the curve with tension 0.3
			// retraces itself and forms a closed, slightly rounded shape.
			oArrowsPath.AddCurve(points, .3f);
			oArrowsPath.CloseFigure();
		}

		#endregion // End of private and internal methods

		#region Protected methods

		protected override void OnClicked(EventArgs e)
		{ 
			// Flip first so the path is rebuilt and click subscribers see the new state.
			oMinimized = !oMinimized;
			
			RecalcArrow();
			
			base.OnClicked (e); 
		}
			

		protected override void DrawObjectBody(ExtendedGraphics eg)
		{
			eg.Graphics.DrawPath(oExpandCollapsePen, oArrowsPath);
			base.DrawObjectBody(eg);
		}

		#endregion
	}
}
