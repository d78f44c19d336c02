/*
 * Extends the Prodige.Drawing canvas so a container element can drive it. The internal Invoke
 * methods pass mouse and key events to the protected On handlers, and InvokeMouseUp also raises a
 * click. CanvasPaint is a custom event stored in md, and VGPaint raises it.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using Prodige.Drawing;
using Point = System.Drawing.Point;
using Rectangle = System.Drawing.Rectangle;

namespace LanveRel.Visualization.Widgets
{
	public class VGCanvasWrapper
		: Prodige.Drawing.Canvas, IContainableControl
	{
		EventHandler md;
		/// <summary>
		/// Add and remove retry the Combine or Remove until no other thread has replaced md between
		/// the read and the compare-exchange, so concurrent subscriptions are not lost.
		/// </summary>
		public event EventHandler CanvasPaint
		{
			add
			{
				EventHandler current = md;
				EventHandler del;
				do
				{
					del = current;
					EventHandler newDelegate = (EventHandler)Delegate.Combine(del, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref md, newDelegate, del);
				} while (current != del);

			}
			remove
			{
				EventHandler current = md;
				EventHandler del;
				do
				{
					del = current;
					EventHandler newDelegate = (EventHandler)Delegate.Remove(del, value);
					current = System.Threading.Interlocked.CompareExchange<EventHandler>(ref md, newDelegate, del);
				} while (current != del);
			}
		}

		#region ctor
		public VGCanvasWrapper()
		{
		}
		#endregion

		#region internal
		internal void InvokeMouseLeave(EventArgs e)
		{
			this.OnMouseLeave(e);
		}

		internal void InvokeMouseEnter(EventArgs e)
		{
			this.OnMouseEnter(e);
		}

		internal void InvokeMouseMove(MouseEventArgs e)
		{
			this.OnMouseMove(e);
		}

		internal void InvokeMouseDown(MouseEventArgs e)
		{
			this.OnMouseDown(e);
		}

		/// <summary>
		/// Every forwarded mouse up is followed by OnClick.
		/// </summary>
		internal void InvokeMouseUp(MouseEventArgs e)
		{
			this.OnMouseUp(e);
			this.OnClick(new EventArgs());
		}

		internal void InvokeKeyUp(KeyEventArgs e)
		{
			this.OnKeyUp(e);
		}

		internal void InvokeKeyDown(KeyEventArgs e)
		{
			this.OnKeyDown(e);
		}

		internal void InvokeKeyPress(KeyPressEventArgs e)
		{
			this.OnKeyPress(e);
		}

		/// <summary>
		/// clipRec is not used. The clip is replaced by the wrapper's own size at the origin before
		/// the picture is rendered.
		/// </summary>
		public void ForcePaint(ExtendedGraphics eg, Rectangle clipRec)
		{
			eg.Graphics.SetClip(new Rectangle(new Point(0, 0), this.Size), System.Drawing.Drawing2D.CombineMode.Replace);
			base.Picture.RenderTo(eg.Graphics);
		}
		#endregion

		protected override void OnSizeChanged(System.EventArgs e)
		{
			base.OnSizeChanged(e);
		}

		/// <summary>
		/// Raises CanvasPaint with new empty args, and does nothing when no handler is subscribed.
		/// </summary>
		public void VGPaint()
		{
			if (md != null)
				md(this, new EventArgs());
		}
	}
}
