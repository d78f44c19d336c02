/*
 * A narrow, initially hidden strip split into an upper and a lower hit area. It tracks which of
 * the two the mouse is over, limited to the arrows enabled in Arrows. The areas are recomputed
 * from the height on every size change. Mouse moves update CurrentArrow and repaint only on
 * change. Drawing outlines the active area in black and the others in red.
 */
#region using directives

using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common.Drawing;

#endregion

namespace LanveRel.Visualization.Canvas.GraphicElements
{

	/// <summary>
	/// Example of a non visible object
	/// </summary>
	public class ListRelocatorElement : GraphicElementBase
	{
        #region internal, types

		/// <summary>
		/// Flags enum: Both is Up | Down, so each arrow is tested with a bitwise AND.
		/// </summary>
		[Flags]
		internal enum ArrowTypes : byte
		{
			None				= 0,
			Up					= 1,
			Down				= 2,
			Both				= 3
		}
		#endregion // End of internal types

		#region protected members

		protected const int cWidth = 16;
		#endregion //End of protected members

		#region member decl

		private ArrowTypes			oArrowsToDisplay;
		private ArrowTypes			oCurrentArrow;

		// a rectangle over the upper arrow. (when it appears)
		private Rectangle			oUpRectangle			= Rectangle.Empty;
		// a rectangle over the lower arrow (when it appears)
		private Rectangle			oDownRectangle			= Rectangle.Empty;

		#endregion // End of member decl

		#region Internal methods

		internal ListRelocatorElement(Canvas canvas) : base(canvas)
		{
			// Both arrows are enabled and the element starts hidden.
			Arrows					= ArrowTypes.Both;
			Visible					= false;

			// The chained assignment gives the element and both areas the fixed width of 16.
			oUpRectangle.Width = oDownRectangle.Width = Width = cWidth;
		}


		#endregion // End of internal methods

		#region protected methods

		protected void RecalcRectangles()
		{
			oUpRectangle.Location	= new Point(0, 0);
			// Each half is (Height-2)/2 high, the upper one at the top and the lower one starting
			// just past the middle. For Height 40, the upper is 0–19 and the lower starts at 21,
			// 19 high.
			oDownRectangle.Location = new Point(0, Height/2 + 1);

			oUpRectangle.Height = oDownRectangle.Height = (Height-2)/2;
		}


		#endregion

		#region internal properties

		internal ArrowTypes CurrentArrow
		{ get{ return oCurrentArrow; } }

		internal ArrowTypes Arrows
		{
			get{ return oArrowsToDisplay; }
			set{ oArrowsToDisplay = value; }
		}
			
		#endregion // End of internal properties

		#region Overrides

		protected override void DrawObjectBorder(ExtendedGraphics eg)
		{
		}

		protected override void OnMouseMoveOnGE(MouseEventArgs e)
		{
			ArrowTypes		newArrow	= ArrowTypes.None;

			// Up is tested first, and an area counts only if its arrow is enabled in Arrows.
			// Otherwise the result stays None.
			if ( oUpRectangle.Contains(e.X, e.Y) && ((Arrows & ArrowTypes.Up) != 0))
			{
				newArrow	= ArrowTypes.Up;
			}
			else if (oDownRectangle.Contains(e.X, e.Y) && ((Arrows & ArrowTypes.Down) != 0))
			{
				newArrow	= ArrowTypes.Down;
			}

			if (newArrow != oCurrentArrow)
			{
				oCurrentArrow = newArrow;
				Invalidate();
			}

			base.OnMouseMoveOnGE (e);
		}

		protected override void OnSizeChanged(SizeChangedEventArgs e)
		{
			// Let the base apply the new size before the halves are recomputed from Height.
			base.OnSizeChanged (e);

			RecalcRectangles();
		}


		protected override void DrawObjectBody(ExtendedGraphics eg)
		{
			if (oCurrentArrow == ArrowTypes.Up)
			{ eg.Graphics.DrawRectangle(Pens.Black, oUpRectangle); }
			else
			{ eg.Graphics.DrawRectangle(Pens.Red, oUpRectangle); }
            
			if (oCurrentArrow == ArrowTypes.Down)
			{ eg.Graphics.DrawRectangle(Pens.Black, oDownRectangle); }
			else
			{ eg.Graphics.DrawRectangle(Pens.Red, oDownRectangle); }
		}

		/// <summary>
		/// Hit path is the element's full local rectangle, with the previous path disposed first.
		/// </summary>
		protected override void RecalcGraphicsPath()
		{
			if (oGraphicsPath != null) 
			{ 
				oGraphicsPath.Dispose(); 
			}	
			
			oGraphicsPath = new GraphicsPath();

			oGraphicsPath.AddRectangle(LocalRectangle);
			oGraphicsPath.CloseFigure();
			
			oPathBounds = oGraphicsPath.GetBounds();
		}

		#endregion
    }
}
