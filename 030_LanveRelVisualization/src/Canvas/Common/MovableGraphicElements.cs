/*
 * Specializes the element collection for movable elements: bulk moving and scaling, drawing, and
 * hit testing narrowed to movable elements on one canvas. Each element is drawn inside an
 * ExceptionHandler. When the element does not handle its own exception, it is marked invalid and
 * later passes draw an error box instead. The focus indicator and header buttons are drawn after
 * all elements so they appear on top. The typed foreach loops require every entry to be a
 * MovableGraphicElement.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Collections.Generic;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.Edges;

namespace LanveRel.Visualization.Canvas.Common
{
	public class MovableGraphicElements : GraphicElementsCollection
	{
		public MovableGraphicElements()
		{
		}
		
		public MovableGraphicElements(MovableGraphicElements origin)
			: base(origin)
		{
		}
		
		/// <summary>
		/// Elements of goc that are not in this collection are passed over, and each EID key
		/// present is dropped.
		/// </summary>
		public void Remove(GraphicElementsCollection goc)
		{
			for (int i = 0; i < goc.Count; i++)
			{
				oList.Remove(goc[i]);
				if (goc[i].EID != null)
				{
					if (oHashedByID.ContainsKey(goc[i].EID))
						oHashedByID.Remove(goc[i].EID);
				}
			}
		}
		
		/// <summary>
		/// The typed foreach casts each entry, so a non-movable entry throws InvalidCastException.
		/// </summary>
		internal void MoveObjects(int dx, int dy, bool fitWidthToGrid, bool fitHeightToGrid)
		{
			foreach (MovableGraphicElement mge in oList)
				mge.Move(dx, dy, fitWidthToGrid, fitHeightToGrid);
		}
		
		internal void ScaleObjects(float dx, float dy)
		{
			foreach (MovableGraphicElement mge in oList)
				mge.Scale(dx, dy);
		}

		/// <summary>
		/// Возвращает true, если во время отрисовки возникло исключение при отрисовке
		/// </summary>
		/// <param name="lmnt">GraphicElementBase element</param>
		private bool DrawObject(ExceptionHandler exhandler, ExtendedGraphics eg, GraphicElementBase lmnt, Matrix originMatrix, bool drawGrip, GraphicElementBase focusedElement)
		{
            // Clearing the handler's last exception first makes the return value reflect only this
            // element.
            exhandler.LastException = null;
            exhandler.LastExceptionWrap = null;

            if (!exhandler.RunSafe(new NullHandler
			(
				delegate
				{
                    eg.Graphics.TranslateTransform(lmnt.X, lmnt.Y);
		            lmnt.Draw(eg);

                    // A valid element being dragged gets a translucent grey fill over its outline
                    // while still in local coordinates.
                    if (!lmnt.Invalid && lmnt is IMovableElement && (lmnt as IMovableElement).IsDragged)
                    { 
                         eg.Graphics.FillPath(CBrushes.GetSolidBrush(System.Drawing.Color.FromArgb(156, 156, 156, 156)), lmnt.GraphicsPath);
                    }

					// Restores the transform captured by DrawObjects so the next element starts
					// from the same origin.
					eg.Graphics.Transform = originMatrix.Clone();

                    // Здесь выполняется отрисовка захвата элемента. Очень жестокий способ, я бы даже сказал хакерский...
					if (drawGrip && focusedElement == null || lmnt.Canvas.ElementsManager.CanvasHeader.Element != focusedElement)
                    {
                        if (lmnt.Canvas.ElementsManager.CanvasHeader.Element == lmnt)
                            lmnt.Canvas.ElementsManager.CanvasHeader.DrawButtons(eg);
                    }
				}
			)))
            {
                // If the element does not handle the exception, it is marked Invalid, so later
                // passes draw an error box without calling Draw.
                if (!lmnt.HandleDrawingException(exhandler.LastException))
                {
                    lmnt.Invalid = true;
                    eg.Graphics.Transform = originMatrix.Clone();
                    eg.DrawErrorElement(lmnt.CanvasWorldRect);
                }

                // Adds the element's type name to the report.
                exhandler.LastExceptionWrap.AdditionalInfo = "Element: " + lmnt.GetType().Name;
                exhandler.Report();
            }
    
			return (exhandler.LastExceptionWrap != null);
		}
		
        /// <summary>
        /// One handler serves the whole pass. Elements without a canvas, or outside clipRec, are
        /// skipped.
        /// </summary>
        internal void DrawObjects(ExtendedGraphics eg, Rectangle clipRec, MovableGraphicElement focusedElement, bool drawGrip)
		{
			if (IsEmpty)
            {
                return;
            }

			if (eg == null) 
				return;

			Matrix originMatrix = eg.Graphics.Transform.Clone();
            ExceptionHandler exhandler = new ExceptionHandler("Canvas.DrawObjects", true, false);
            
            for (int i = 0; i < oList.Count; i++)
			{
				GraphicElementBase element = this[i] as GraphicElementBase;
				if (element == null) continue;
				if (element.Canvas == null) continue;
				if (!element.IntersectWith(clipRec)) continue;

                if (element.Invalid == true)
                {
                    eg.DrawErrorElement(new Rectangle(element.CanvasWorldLocation, element.Size));
                    continue;
                }

                DrawObject(exhandler, eg, element, originMatrix, drawGrip, focusedElement);
			}

			// The focus indicator and header buttons are drawn after all elements so they stay on
			// top. The disposed-canvas check stops drawing onto a dead canvas.
			if (focusedElement != null && focusedElement.Canvas != null && !focusedElement.Canvas.IsDisposed)
			{
				if(focusedElement.Canvas.Selections.DrawSelection)
					focusedElement.Canvas.FocusIndicator.Draw(eg);
                
                if (drawGrip && focusedElement.Canvas.ElementsManager.CanvasHeader.Element == focusedElement)
                {
                    focusedElement.Canvas.ElementsManager.CanvasHeader.DrawButtons(eg);
                }
			}
		}

		/// <summary>
		/// Narrows the base result to movable elements on the given canvas. The index advances only
		/// when an entry is kept, because RemoveAt shifts later entries down.
		/// </summary>
		public override GraphicElementsCollection ObjectsAtPoint(Canvas canvas, Point p, MouseStatus reason)
		{
			GraphicElementsCollection gec = base.ObjectsAtPoint(canvas, p, reason);
			if (oList == null) 
                return gec;
			if (canvas == null) 
                return gec;
			int i = 0;
			while (i < gec.Count)
			{
				MovableGraphicElement mge = gec[i] as MovableGraphicElement;
				if (mge != null && mge.Canvas == canvas)
					i++;
				else
					gec.RemoveAt(i);
			}
			return gec;
		}
		
		/// <summary>
		/// Returns the derived type so clones keep the movable-specific members.
		/// </summary>
		public override object Clone()
		{
			return new MovableGraphicElements(this);
		}
		
		/// <summary>
		/// Returns null when the EID is unknown or its element is not movable.
		/// </summary>
		public MovableGraphicElement this[string eid]
		{
			get 
			{
				return GetElementByEID(eid) as MovableGraphicElement;
			}
		}
		
		/// <summary>
		/// Hides the base indexer, so callers holding a base-typed reference get the base version.
		/// An entry that is not movable reads as null instead of throwing.
		/// </summary>
		public new MovableGraphicElement this[int index]
		{
			get
			{
				if (index < 0 || index>= Count) throw new ArgumentException();
				return oList[index] as MovableGraphicElement;
			}
			set
			{
				if (index < 0 || index>= Count) throw new ArgumentException();
				if (value == null) throw new NullReferenceException();
				oList[index] = value;
			}
		}

	}
}
