/*
 * A drop-down panel that stacks combo elements in equal-height rows, highlights the row under the
 * mouse and reports a clicked row to its SIGraphicCombo parent. Add, Insert and Remove keep the
 * panel's size in step with its contents. Row height grows to fit the tallest element, and the
 * width grows to the widest one. Mouse movement sets CurrentElement, drawing reads it to paint the
 * highlight, and mouse-down consumes it. The hit path is the panel's full rectangle.
 */
#region Using directives

using System;
using System.Collections;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;

using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;

using Prism.Runtime.Common.Drawing;

#endregion

namespace LanveRel.Visualization.Canvas.GraphicElements
{
	public class GraphicComboElementContainer : GraphicElementBase
	{

		#region Private members

		/// <summary>
		/// Offset of the first row from the panel's top-left corner, applied once while drawing.
		/// </summary>
		internal const int			cVDistance		= 2;
		internal const int			cHDistance		= 4;
		
		private ArrayList			oElements;
		private int					oRowHeight;
		/// <summary>
		/// Index of the hovered row, or -1 when none is hovered.
		/// </summary>
		private int					oCurrElement;
		private int					oMinWidth;
		private Brush				oHoverBrush		= CBrushes.HoverBrush;

		#endregion // End of private members
		
		#region Constructors

		public GraphicComboElementContainer(Canvas canvas, SIGraphicCombo parent) : base(canvas)
		{
			oElements					= new ArrayList();			        
			oParent						= parent;
			// Borderless: no normal or mouse-over pen.
			oBorderPen					= oMouseOverPen = null;
			NotifyCanvasOnMouseDown		= true;
			AllowFocus					= true;
			oCurrElement				= -1;
		}
		#endregion // End of constructors

		#region Public methods

		public void Add(IGraphicalComboElement element)
		{
			if ( element == null )
			{
				throw new System.NullReferenceException();
			}

			oElements.Add(element);
	
			RecalcSizeOnAddition(element);
		}

		public void Remove(IGraphicalComboElement element)
		{
			if ( element == null )
			{
                throw new NullReferenceException();
			}

			// ArrayList.Remove removes only the first match and ignores an element that is not
			// present. The size is recalculated either way.
			oElements.Remove(element);
			
			RecalcSizeOnRemoval(element);
		}

        public void Insert(int index, IGraphicalComboElement element)
        {
			if ( element == null )
			{
				throw new System.NullReferenceException();
			}
            
            // Index may equal Count, which appends the element.
            if ( index < 0 )
            {
                throw new System.ArgumentException();
            }

            if ( index > oElements.Count )
            {
                throw new System.ArgumentException();
            }

            oElements.Insert(index, element);
	
			RecalcSizeOnAddition(element);
		}

		#endregion // End of public methods
		#region Private methods		

		protected int CurrentElement
		{
			get
			{ return oCurrElement; }
			set
			{ oCurrElement = value; } 
		}
		#endregion // End of private methods

		#region Public properties

		public int RowHeight
		{ get{ return oRowHeight; } }

		public int MinWidth
		{ get{ return oMinWidth; } }
		
		public Brush HoverBrush
		{
			get{ return oHoverBrush; }
			set{ oHoverBrush = value; }
		}
		/// <summary>
		/// Bad indices raise ArgumentException rather than an out-of-range exception.
		/// </summary>
		public IGraphicalComboElement this[int index]
		{
			get 
			{
				if ( index < 0 )
				{
					throw new System.ArgumentException();
				}

				if ( index >= oElements.Count )
				{
					throw new System.ArgumentException();
				}

				return oElements[index] as IGraphicalComboElement;
			}
		}

		public int Count
		{ get{ return oElements.Count; } }

		#endregion // End of Public properties

		#region Overrides

		private void RecalcSizeOnAddition(IGraphicalComboElement element)
		{
			// Row height only ever grows: rows of 14 and 18 give 20. Three elements then give a
			// height of 3*20+4 = 64. The width becomes the larger of the current width and the
			// element's width plus 8.
			oRowHeight			= System.Math.Max(element.Size.Height + 2, oRowHeight);	
			int			height		= oElements.Count*oRowHeight + 4;
			int			width		= System.Math.Max(Width, element.Size.Width+8);

			oMinWidth = width;

			Size		= new Size(width, height);
		}
		
		/// <summary>
		/// Row height is not reduced on removal. Height is recomputed from the new count.
		/// </summary>
		private void RecalcSizeOnRemoval(IGraphicalComboElement element)
		{
			int			height			= oElements.Count*oRowHeight + 4;
			int			width			= Width;

			// The widths are rescanned only if the removed element alone could have set the
			// current width. Otherwise the width stays, and an empty panel drops to width 0.
			if (Width == (element.Size.Width+8))
			{
				width = 0;

				for (int i = 0; i < oElements.Count; i++)
					width = System.Math.Max(width, this[i].Size.Width+8);				
			}

			oMinWidth = width;

			Size		= new Size(width, height);
		}

		/// <summary>
		/// Uses the zoomed path size at the element's position. Without a canvas, nothing is
		/// invalidated.
		/// </summary>
		public override Rectangle GetInvalidationRectangle()
		{
			if (oCanvas == null)
			{
				return Rectangle.Empty;			
			}
			
			return new Rectangle(X, Y, 
				oCanvas.Zoom(oPathBounds.Width),
				oCanvas.Zoom(oPathBounds.Height)
				);                  
		}
		#endregion // End of overrides

		#region Event Handlers

		/// <summary>
		/// Entering or leaving clears the hover so no stale highlight remains.
		/// </summary>
		protected override void OnMouseEnter(EventArgs e)
		{
			CurrentElement = -1;
			base.OnMouseEnter (e);
		}

		protected override void OnMouseLeave(EventArgs e)
		{
			CurrentElement = -1;
			base.OnMouseLeave (e);
		}

		protected override void OnMouseMoveOnGE(MouseEventArgs e)
		{
			base.OnMouseMoveOnGE (e);

			// Row under the cursor from integer division, clamped to the valid range. With a row
			// height of 20, y = 45 gives row 2.
			int			temp		= System.Math.Min(oElements.Count-1, System.Math.Max(0, e.Y/oRowHeight));
			
			// Repaint only when the hovered row actually changes.
			if (temp != CurrentElement)
			{
				CurrentElement = temp;
				Invalidate();
			}
		}	

		protected override void OnMouseDownOnGE(MouseEventArgs e)
		{
			base.OnMouseDownOnGE (e);
			
			// Only a hovered row is reported. Clearing it afterwards means a second click without
			// moving selects nothing.
			if (oCurrElement>-1)
			{
				(oParent as SIGraphicCombo).TriggerSelectionChange(oElements[oCurrElement] as IGraphicalComboElement);	
				oCurrElement = -1;
			}
		}
        
		/// <summary>
		/// Works by shifting the transform row by row, then restoring the saved matrix so later
		/// drawing is unaffected.
		/// </summary>
		protected override void DrawObjectBody(ExtendedGraphics eg)
		{
			Matrix oldMatrix		= eg.Graphics.Transform.Clone();

			eg.Graphics.TranslateTransform(cHDistance, cVDistance);

			for (int i = 0; i < oElements.Count; i++)
			{
				IGraphicalComboElement		curr		= oElements[i] as IGraphicalComboElement;
				int							mod			= 0;
				
				if (i == CurrentElement)
				{ 
					using( GraphicsPath rectPath = new GraphicsPath() )
					{
						// Starts at -3 so the highlight reaches back toward the panel's left edge
						// despite the 4-pixel shift.
						rectPath.AddRectangle(new Rectangle(-3, 0, Width-3, oRowHeight));
						CommonDrawingFunctions.FillGroupHighlightPathOffice2007(eg.Graphics, rectPath);
					}
				}

				Size		itemSize	= curr.Size;
				// Shorter items are centred in their row. A row of 20 and an item of 14 give a
				// shift of 3.
				if ( itemSize.Height < oRowHeight)
				{
					mod			= (oRowHeight - curr.Size.Height)/2;
					eg.Graphics.TranslateTransform(0, mod);
				}
				

				curr.Draw(eg);

				// Moves down by the rest of the row, so each row advances exactly oRowHeight in
				// total, for example 3 + 17 = 20.
				eg.Graphics.TranslateTransform(0, oRowHeight-mod);
			}
		
			eg.Graphics.Transform = oldMatrix;
		}
		
		protected override void RecalcGraphicsPath()
		{
			if (oGraphicsPath != null) 
			{ oGraphicsPath.Dispose(); }			
            
			oGraphicsPath		= new GraphicsPath();

			Point[] points		= {new Point(0,     0),
									 new Point(0,     Height), 
									 new Point(Width, Height), 
									 new Point(Width, 0), 
									 new Point(0,     0)};
			
			oGraphicsPath.AddPolygon(points);
			oGraphicsPath.CloseFigure();
			
			oPathBounds = oGraphicsPath.GetBounds();
		}
		#endregion	// End of overrides		        
    }
}
