/*
 * Hosts a VGCanvasWrapper inside a movable canvas element. It draws the wrapper's Picture into the
 * element body below the title and forwards mouse and key input to the wrapper. Mouse positions
 * are shifted by the border width and title height and passed through the canvas Zoom. Enter and
 * leave are produced from move events, with oMouseOverElement tracking the state. RegisterControl
 * rejects any other control type and subscribes to CanvasPaint, so each wrapper repaint
 * invalidates this element. Most handlers do nothing while the element is dirty or a dirty mark is
 * pending.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using Prodige.Drawing;
using Point = System.Drawing.Point;
using Size = System.Drawing.Size;

namespace LanveRel.Visualization.Widgets
{
	/// <summary>
	/// Represents a container for hosting a VG Canvas with title and resize header
	/// </summary>
	/// <remarks>This class wraps the VGCanvasWrapper with title and scaling ability </remarks>
	public class VGCanvasContainer
		: MovableControlContainer
	{
		/// <summary>
		/// Sets BorderWidth to 0 and clears both border pens, so the offsets used below start at
		/// the title edge unless BorderWidth changes later.
		/// </summary>
		public VGCanvasContainer(LanveRel.Visualization.Canvas.Canvas canvas, string eid)
			: base(canvas, eid)
		{
			IsRenderingScaleGraphics = true;
			BorderWidth = 0;
			oBorderPen = oMouseOverPen = null;
			SkipImageDrawingWhenCachingSuspended = true;
		}

		/// <summary>
		/// Gets or sets the flag indicating whether the containers,s on mouse down event,
		/// should initiate drag and drop of the element or just pass mouse down over itself
		/// Useful for grid tool, defaults to true
		/// </summary>
		public bool MouseDownInitiateDrag
		{
			get { return oMouseDownInitiateDrag; }
			set { oMouseDownInitiateDrag = value; }
		}
		bool oMouseDownInitiateDrag = true;

		/// <summary>
		/// Returns oControl cast to VGCanvasWrapper, or null when no control is attached or the
		/// control is of another type.
		/// </summary>
		public VGCanvasWrapper VGCanvas
		{
			get
			{
				VGCanvasWrapper vg = null;
				if (oControl != null)
				{
					vg = oControl as VGCanvasWrapper;
				}
				return vg;
			}
		}

		public Point LocalToPicture(Point p)
		{
			return LocalToPicture(p.X, p.Y);
		}

		/// <summary>
		/// Adds the element position and the canvas scroll offset, subtracts the document origin,
		/// then zooms the sum. On an axis whose scrollbar is missing or hidden, or disabled with
		/// non-auto sizing, half the space the zoomed document leaves free is added. Example:
		/// canvas Width 800, zoomed document width 600, horizontal bar hidden: x gains (800 - 600)
		/// / 2 = 100.
		/// </summary>
		public Point LocalToPicture(int x, int y)
		{
			Point pos = this.Canvas.CustomScrollPosition;
			x = this.Canvas.Zoom(x + this.X + pos.X - this.Canvas.DocumentRectangle.X);
			y = this.Canvas.Zoom(y + this.Y + pos.Y - this.Canvas.DocumentRectangle.Y);
			if (this.Canvas.HorizontalScrollbar == null || !this.Canvas.HorizontalScrollbar.Visible || ((!this.Canvas.HorizontalScrollbar.Enabled) && (this.Canvas.SizeSettings != null) && (!this.Canvas.SizeSettings.AutoSize)))
				x += (this.Canvas.Width - this.Canvas.Zoom(this.Canvas.DocumentRectangle.Width)) / 2;
			if (this.Canvas.VerticalScrollbar == null || !this.Canvas.VerticalScrollbar.Visible || ((!this.Canvas.VerticalScrollbar.Enabled) && (this.Canvas.SizeSettings != null) && (!this.Canvas.SizeSettings.AutoSize)))
				y += (this.Canvas.Height - this.Canvas.Zoom(this.Canvas.DocumentRectangle.Height)) / 2;
			return new Point(x, y);
		}

		protected override void InitGraphicsForDrawingControl(ExtendedGraphics eg, int ctrlX, int ctrlY)
		{
			eg.Graphics.TranslateTransform(ctrlX, ctrlY);
		}

		/// <summary>
		/// True between the enter and the leave sent to the wrapper, so the wrapper gets one enter
		/// and one leave per pass over the control area.
		/// </summary>
		bool oMouseOverElement;

		/// <summary>
		/// Sends a leave only if an enter was sent earlier, then resets the flag. The repaint is
		/// skipped when the element is already dirty or a dirty mark is pending.
		/// </summary>
		protected override void OnMouseLeave(System.EventArgs e)
		{
			base.OnMouseLeave(e);
			if (oMouseOverElement && oControl != null)
			{
				VGCanvas.InvokeMouseLeave(e);
			}
			oMouseOverElement = false;

			if (IsDirty || MakeDirtyRequested) return;
			this.Invalidate();
		}

		/// <summary>
		/// Removes BorderWidth and TitleBottom, then zooms. With BorderWidth 0 and TitleBottom 20,
		/// a press at (50, 60) becomes Zoom((50, 40)). A single left click also starts a drag,
		/// unless MouseDownInitiateDrag is false, the element is locked or the canvas disallows
		/// resize drag.
		/// </summary>
		protected override void OnMouseDownOnGE(MouseEventArgs e)
		{
			base.OnMouseDownOnGE(e);
			if (IsDirty || MakeDirtyRequested) return;
			if (!ProcessMouseEvent) return;
			if (oControl != null && IsOverControl(e.X, e.Y))
			{
				var p = oCanvas.Zoom(new Point(e.X - BorderWidth, e.Y - TitleBottom));
				var newe = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
				VGCanvas.InvokeMouseDown(newe);

				//start dragging
				if ((e.Button == MouseButtons.Left) && (e.Clicks == 1) && oMouseDownInitiateDrag && !Locked && this.Canvas.AllowResizeDrag)
					oDragging = true;
			}
		}

		/// <summary>
		/// Uses the same offset and zoom as mouse down, and the wrapper follows every forwarded
		/// mouse up with a click.
		/// </summary>
		protected override void OnMouseUpOnGE(MouseEventArgs e)
		{
			base.OnMouseUpOnGE(e);
			if (IsDirty || MakeDirtyRequested) return;

			if (!ProcessMouseEvent) return;
			if (oControl != null && IsOverControl(e.X, e.Y))
			{
				var p = oCanvas.Zoom(new Point(e.X - BorderWidth, e.Y - TitleBottom));
				var newe = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
				VGCanvas.InvokeMouseUp(newe);
			}
		}

		/// <summary>
		/// The first move over the control only sends an enter. Moves are forwarded from the second
		/// one on, and each forwarded move also invalidates this element. Moving off the control
		/// area sends a leave, even while the element itself may still be under the mouse.
		/// </summary>
		protected override void OnMouseMoveOnGE(MouseEventArgs e)
		{
			base.OnMouseMoveOnGE(e);
			if (IsDirty || MakeDirtyRequested) return;
			if (!ProcessMouseEvent) return;
			if (oControl != null && IsOverControl(e.X, e.Y))
			{
				if (oMouseOverElement)
				{
					var p = oCanvas.Zoom(new Point(e.X - BorderWidth, e.Y - TitleBottom));
					var newe = new MouseEventArgs(e.Button, e.Clicks, p.X, p.Y, e.Delta);
					VGCanvas.InvokeMouseMove(newe);

					this.Invalidate();
				}
				else
				{
					VGCanvas.InvokeMouseEnter(EventArgs.Empty);
					oMouseOverElement = true;
				}
			}
			else
			{
				if (oMouseOverElement)
				{
					VGCanvas.InvokeMouseLeave(EventArgs.Empty);
					oMouseOverElement = false;
				}
			}
		}

		/// <summary>
		/// Key events reach the wrapper only when the base handler left them unhandled and a
		/// control is attached. KeyPress and KeyUp follow the same rule.
		/// </summary>
		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (IsDirty || MakeDirtyRequested) return;
			if (!e.Handled && oControl != null)
			{
				VGCanvas.InvokeKeyDown(e);
			}
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (IsDirty || MakeDirtyRequested) return;
			if (!e.Handled && oControl != null)
			{
				VGCanvas.InvokeKeyPress(e);
			}
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			if (IsDirty || MakeDirtyRequested) return;
			if (!e.Handled && oControl != null)
			{
				VGCanvas.InvokeKeyUp(e);
			}
		}

		/// <summary>
		/// A new header height moves the top of the control area, so the element is marked dirty.
		/// </summary>
		protected override void UpdateHeaderHeight()
		{
			base.UpdateHeaderHeight();
			this.MakeDirty(false);
		}

		public override bool ShowTitleBox
		{
			get
			{
				return base.ShowTitleBox;
			}
			set
			{
				base.ShowTitleBox = value;
			}
		}

		/// <summary>
		/// The picture gets the element size minus the borders, the title and one more pixel on
		/// each axis. Example: size 200 x 150, BorderWidth 0 and TitleBottom 20 give a picture of
		/// 199 x 129. Nothing changes unless the width exceeds both borders and the height exceeds
		/// the title plus one border.
		/// </summary>
		protected override void UpdateControlDimensions()
		{
			if (VGCanvas != null)
			{
				Size sz = this.Size;
				if (sz.Width > BorderWidth * 2)
				{
					if ((this.Size.Height > TitleBottom + BorderWidth) && (VGCanvas.Picture != null))
						VGCanvas.Picture.Size = (FSize)(this.Size - new Size(2 * BorderWidth + 1, BorderWidth + TitleBottom + 1));
				}
			}
		}

		protected override void UpdateControlLocation()
		{
			//nothing
		}

		/// <summary>
		/// Throws before the base registration runs, so after a successful registration VGCanvas is
		/// non-null wherever oControl is.
		/// </summary>
		protected override void RegisterControl()
		{
			if (!(oControl is VGCanvasWrapper))
				throw new ArgumentException("Attached Control must be VGCanvasWrapper only!");

			VGCanvas.CanvasPaint += this.VGCanvas_CanvasPaint;
			base.RegisterControl();
		}

		protected override void UnregisterControl()
		{
			VGCanvas.CanvasPaint -= this.VGCanvas_CanvasPaint;
			base.UnregisterControl();
		}

		/// <summary>
		/// Shifts by the border and title, and resets the picture transform only when the resulting
		/// matrix differs, so repeated draws at one position skip that step. The settings and the
		/// cloned transform are restored afterwards, so later drawing is not shifted.
		/// </summary>
		protected override void DrawObjectBody(ExtendedGraphics eg)
		{
			if (oControl != null)
			{
				var store = eg.Graphics.Transform.Clone();
				eg.SaveSettings();

				eg.Graphics.TranslateTransform(BorderWidth, TitleBottom);

				var mat = new FMatrix(eg.Graphics.Transform);
				if (!(VGCanvas.Picture.Matrix.Equals(mat)))
				{
					VGCanvas.Picture.ResetTransformation();
					VGCanvas.Picture.TransformBy(mat);
				}
				VGCanvas.Picture.RenderTo(eg.Graphics);
				
				eg.RestoreSettings();
				eg.Graphics.Transform = store;
			}
		}

		void VGCanvas_CanvasPaint(object sender, EventArgs e)
		{
			if (this.Canvas != null)
			{
				this.Invalidate();
			}
		}
	}
}
