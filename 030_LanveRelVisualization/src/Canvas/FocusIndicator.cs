/*
 * Draws a rounded border band around the canvas's focused element, or around the element being
 * scaled when nothing is focused. The band's outer path, inner path and region are cached, and are
 * kept until the element, its size or the zoom factor changes. Draw rebuilds the cache when needed
 * and hands the drawing to the theme. Dettach drops the cache, which also runs automatically when
 * there is no element to mark.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Themes;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Canvas
{
	/// <summary>
	/// FocusIndicator.
	/// </summary>
	public class FocusIndicator : IDrawable
	{
		/// <summary>
		/// Band thickness on each side of the element, before conversion by the canvas's
		/// DeZoomFloat.
		/// </summary>
		internal const int _Width=3;
		/// <summary>
		/// Corner radius passed to GetRoundRectangleFloat for the outer path.
		/// </summary>
		internal const int _Radius=4;

		private Canvas _canvas;

		private float _lastZoomfactor=1;
		/// <summary>
		/// Cache of the last band drawn; Draw compares the element, size and zoom against these to
		/// decide whether to rebuild.
		/// </summary>
		private MovableGraphicElement _lastElement;
		private GraphicsPath _lastOuterPath;
		private GraphicsPath _lastInnerPath;
		private Size _lastSize;
		private Region _lastRegion;
		internal FocusIndicator(Canvas canvas)
		{
			this._canvas=canvas;
		}
		/// <summary>
		/// Dettach focus indicator from canvas rendering chain.
		/// </summary>
		public void Dettach()
		{
			// Only the outer path and region are disposed here, because the inner path is the
			// element's own GraphicsPath.
			if(this._lastOuterPath!=null)
			{
				this._lastOuterPath.Dispose();
				this._lastOuterPath=null;
			}
			if(this._lastRegion!=null)
			{
				this._lastRegion.Dispose();
				this._lastRegion=null;
			}
			this._lastElement=null;
		}
		/// <summary>
		/// Gets focused element's region.(in zoom scaling.)
		/// The region is exactly the border-thick area where the focus indicator is drawn.
		/// </summary>
		public Region Region
		{
			get
			{
				return this._lastRegion;
			}
		}
		/// <summary>
		/// Gets focused element.
		/// </summary>
		public MovableGraphicElement Element{get{return this._lastElement;}}
		#region IDrawable Membres

		/// <summary>
		/// Draw focus indicator.
		/// </summary>
		/// <param name="eg"></param>
		public void Draw(ExtendedGraphics eg)
		{
            if (_canvas.Theme == null) return;
			MovableGraphicElement cfe=this._canvas.Selections.FocusedSelection;
            
            // With no focused selection, an element being scaled still gets the band.
            if (cfe == null && _canvas.Scaler.Owner != null)
                cfe = _canvas.Scaler.Owner as MovableGraphicElement;

			if(cfe==null)
			{
                Dettach();
				return;
			}
            // A read-only canvas shows the band only while the element is scaling.
            if (_canvas.ReadOnly && !cfe.IsScaling)
                return;

			if(cfe.Locked)
			{
				return;
			}
			// The zoom factor is compared exactly, so any zoom change rebuilds the paths.
			if(cfe!=this._lastElement||(!cfe.Size.Equals(_lastSize))||this._lastZoomfactor!=_canvas.ZoomFactor)
			{
                _lastZoomfactor=_canvas.ZoomFactor;
                int dif=_Width;
                _lastInnerPath=cfe.GraphicsPath;
                _lastSize=cfe.Size;

                if(_lastOuterPath!=null) this._lastOuterPath.Dispose();
                // For a 100x40 element, the rectangle starts at DeZoomFloat(-3) on both axes and
                // is 100+DeZoomFloat(6) wide and 40+DeZoomFloat(6) high.
                _lastOuterPath=CommonDrawingFunctions.GetRoundRectangleFloat(new RectangleF(_canvas.DeZoomFloat(-dif),_canvas.DeZoomFloat(-dif),_lastSize.Width+_canvas.DeZoomFloat(dif*2),_lastSize.Height+_canvas.DeZoomFloat(dif*2)),_Radius);
                if(this._lastRegion!=null) this._lastRegion.Dispose();
                _lastRegion=new Region(_lastOuterPath);
                // XOR with the inner path leaves only the ring between the element outline and the
                // rounded outer rectangle.
                _lastRegion.Xor(_lastInnerPath);
                this._lastElement=cfe;
            }
			// The paths are in element-local coordinates, so drawing happens after shifting to the
			// element's position.
			eg.Graphics.TranslateTransform(cfe.X,cfe.Y);

            FocusedWidgetTheme fwt=this._canvas.Theme.CustomDefinitions["FocusedWidget"] as FocusedWidgetTheme;
            fwt.DrawFocusedElement(eg,_lastRegion,_lastInnerPath,_lastOuterPath,cfe.IsScaling);
			// Resets to the origin transform rather than undoing the shift.
			eg.Graphics.Transform=eg.OriginTransformation;
		}

		#endregion
	}
}
