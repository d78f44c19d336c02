/*
 * Hosts a CanvasChart inside a movable, bordered and titled canvas container, passing mouse and
 * keyboard input on to the chart and keeping the chart's size in step with the container and the
 * canvas zoom. Most input handlers first let the base class run. They then stop if the container
 * is invalid, a top-layer element is present, the container is dirty or a dirty state is
 * requested, or mouse processing is off. Mouse points are shifted past the left border and the
 * title area, then zoomed into chart coordinates. The chart's RepaintChart event invalidates the
 * container.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

using LanveRel.Visualization.Canvas;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.CanvasHeader;
using LanveRel.Visualization.Canvas.GraphicElements.Titles;

namespace LanveRel.Visualization.Chart
{
	public class ChartContainer : MovableControlContainer
	{
		public ChartContainer(Canvas.Canvas canvas, string eid)
			: base(canvas, eid)
		{
			IsRenderingScaleGraphics = false;

			ShowLoadingIndication = true;
			this.GetOutOfBoundsMouseUp = true;
			MaxSize = new System.Drawing.Size(2048, 1600);
			UseWaitCursorWhenCaching = true;
			SkipImageDrawingWhenCachingSuspended = true;

			BorderWidth = 4;

			TitlePainter = new SolidTitle();
		}
		/// <summary>
		/// Set once a move over the chart has sent InvokeMouseEnter. The first move inside only
		/// sends enter; later moves send move events. Leaving sends leave and clears the flag, so
		/// enter and leave stay paired.
		/// </summary>
		private bool oMouseOverChart = false;

		/// <summary>
		/// Returns null when no control is attached or when the control is not a CanvasChart;
		/// RegisterControl rejects any other type.
		/// </summary>
		public CanvasChart Chart
		{
			get
			{
				CanvasChart oRC = null;

				if (oControl != null)
					oRC = oControl as CanvasChart;

				return oRC;
			}
		}

		protected override void InitGraphicsForDrawingControl(LanveRel.Visualization.Canvas.Common.ExtendedGraphics eg, Int32 ctrlX, Int32 ctrlY)
		{
			// Moves the drawing origin to the control's position, so the chart draws in its own
			// coordinates.
			eg.Graphics.TranslateTransform(ctrlX, ctrlY);
		}

		public override void BeginRender(bool renderUsingHostingCanvas)
		{
			base.BeginRender(renderUsingHostingCanvas);

			// Resizes the control after the base setup, so rendering uses dimensions that match
			// the current container size and zoom.
			UpdateControlLocation();
			UpdateControlDimensions();
		}
		public override void EndRender()
		{
			base.EndRender();

			UpdateControlLocation();
			UpdateControlDimensions();
		}
		protected override void DrawLoadingLabel(ExtendedGraphics eg)
		{

		}
		protected override void OnMouseLeave(EventArgs e)
		{
			base.OnMouseLeave(e);

			if (Invalid)
				return;

			// Sends a leave only if the chart was previously told the pointer entered.
			if (oMouseOverChart && oControl != null)
				Chart.InvokeMouseLeave(e);
		}

		protected override void OnMouseDownOnGE(MouseEventArgs e)
		{
			base.OnMouseDownOnGE(e);
			if (Invalid)
				return;
			if (TopLayerElement != null)
				return;
			if (IsDirty || MakeDirtyRequested)
				return;
			if (!ProcessMouseEvent)
				return;

			bool oOverControl = (oControl != null && IsOverControl(e.X, e.Y));

			if (oOverControl)
			{
				// With a BorderWidth of 4 and a TitleBottom of 30, a press at (54, 80) becomes
				// (50, 50) before Canvas.Zoom maps it into the chart's zoomed space.
				Point control_pt = Canvas.Zoom(new Point(e.X - BorderWidth, e.Y - TitleBottom));

				MouseEventArgs control_e = new MouseEventArgs(e.Button, e.Clicks, control_pt.X, control_pt.Y, e.Delta);
				Chart.InvokeMouseDown(control_e);
			}
		}
		protected override void OnMouseUpOnGE(MouseEventArgs e)
		{
			// With a top-layer element present, the release is handled as a container mouse-up.
			// Chart forwarding and the press-flag reset are skipped.
			if (TopLayerElement != null)
			{
				base.OnMouseUpOnContainer(e);
				return;
			}
			base.OnMouseUpOnGE(e);
			if (Invalid)
				return;

			if (!ProcessMouseEvent)
				return;

			if (oControl != null)
			{
				// Because && binds tighter than ||, a left-button release outside the chart is
				// still forwarded when the press began on the chart. This lets a drag finish off
				// the chart.
				if (IsOverControl(e.X, e.Y) || Chart.MouseDownOnChart && e.Button == MouseButtons.Left)
				{
					System.Drawing.Point control_pt = Canvas.Zoom(new System.Drawing.Point(e.X - BorderWidth, e.Y - TitleBottom));

					MouseEventArgs control_e = new MouseEventArgs(e.Button, e.Clicks, control_pt.X, control_pt.Y, e.Delta);
					Chart.InvokeMouseUp(control_e);
				}
			}

			// With a chart attached, the press flag is always reset after a release, whether or
			// not the release was forwarded.
			if (Chart != null)
				Chart.MouseDownOnChart = false;
		}
		protected override void OnMouseClickOnGE(MouseEventArgs e)
		{
			if (TopLayerElement != null)
			{
				base.OnMouseClickOnGE(e);
				return;
			}
			base.OnMouseClickOnGE(e);
			if (Invalid)
				return;

			if (!ProcessMouseEvent)
				return;

			if (oControl == null)
				return;
			if (!IsOverControl(e.X, e.Y))
				return;

			System.Drawing.Point control_pt = Canvas.Zoom(new System.Drawing.Point(e.X - BorderWidth, e.Y - TitleBottom));

			MouseEventArgs control_e = new MouseEventArgs(e.Button, e.Clicks, control_pt.X, control_pt.Y, e.Delta);

			// Two clicks become a double-click; any other count is sent as a single click.
			if (e.Clicks == 2)
				Chart.InvokeMouseDoubleClick(control_e);
			else
				Chart.InvokeMouseClick(control_e);
		}
		protected override void OnMouseMoveOnGE(MouseEventArgs e)
		{
			base.OnMouseMoveOnGE(e);
			if (Invalid)
				return;
			if (TopLayerElement != null)
				return;
			if (IsDirty || MakeDirtyRequested)
				return;
			if (!ProcessMouseEvent)
				return;

			// Uses the same drag rule as mouse-up, so a left-button drag that started on the chart
			// keeps sending moves outside it.
			if (oControl != null && (IsOverControl(e.X, e.Y) || Chart.MouseDownOnChart && e.Button == MouseButtons.Left))
			{
				if (oMouseOverChart)
				{
					System.Drawing.Point control_pt = Canvas.Zoom(new System.Drawing.Point(e.X - BorderWidth, e.Y - TitleBottom));

					MouseEventArgs control_e = new MouseEventArgs(e.Button, e.Clicks, control_pt.X, control_pt.Y, e.Delta);
					Chart.InvokeMouseMove(control_e);
				}
				else
				{
					Chart.InvokeMouseEnter(new EventArgs());
					oMouseOverChart = true;
				}
			}
			else
			{
				if (oMouseOverChart)
				{
					Chart.InvokeMouseLeave(new EventArgs());
					oMouseOverChart = false;
				}
			}
		}

		protected override void OnKeyDown(KeyEventArgs e)
		{
			base.OnKeyDown(e);
			if (Invalid)
				return;
			if (TopLayerElement != null)
				return;
			if (IsDirty || MakeDirtyRequested)
				return;

			// A key event is passed to the chart only if the base handler did not mark it handled.
			if (!e.Handled && oControl != null)
				Chart.InvokeKeyDown(e);
		}

		protected override void OnKeyPress(KeyPressEventArgs e)
		{
			base.OnKeyPress(e);
			if (Invalid)
				return;
			if (TopLayerElement != null)
				return;
			if (IsDirty || MakeDirtyRequested)
				return;

			if (!e.Handled && oControl != null)
				Chart.InvokeKeyPress(e);
		}

		protected override void OnKeyUp(KeyEventArgs e)
		{
			base.OnKeyUp(e);
			if (Invalid)
				return;
			if (TopLayerElement != null)
				return;
			if (IsDirty || MakeDirtyRequested)
				return;

			if (!e.Handled && oControl != null)
				Chart.InvokeKeyUp(e);
		}
    
		public override void AttachControlToCanvas()
		{
			base.AttachControlToCanvas();

			if (!IsControlAttachedToCanvas)
				return;

			// Caching is turned off only when the base attach actually succeeded.
			UseImageCaching = false;
		}
		public override void DettachControlFromCanvas()
		{
			base.DettachControlFromCanvas();

			UseImageCaching = true;

			// Turns caching back on and marks the container dirty, so the next draw no longer
			// relies on the attached control.
			MakeDirty(false);
		}

		protected override void UpdateControlDimensions()
		{
			if (oControl == null)
				return;
			if (Canvas == null)
				return;

			// Width loses 2*BorderWidth-1 and height loses BorderWidth+TitleBottom-1, and the
			// result is then zoomed. A 400x300 container with a border of 4 and a TitleBottom of
			// 30 gives 393x267 before zoom.
			oControl.Size = Canvas.Zoom(this.Size - new System.Drawing.Size(2 * BorderWidth - 1, BorderWidth + TitleBottom - 1));
		}
		protected override void UpdateControlLocation()
		{
		}
		protected override void RegisterControl()
		{
			// Checks the type before subscribing to RepaintChart, because the Chart property
			// returns null for any other control.
			if (!(oControl is CanvasChart))
				throw new ArgumentException("Attached Control must be CanvasChart only!");

			Chart.RepaintChart += new EventHandler(Chart_RepaintChart);

			base.RegisterControl();
		}
		protected override void UnregisterControl()
		{
			// Applies the same CanvasChart check before detaching the repaint handler.
			if (!(oControl is CanvasChart))
				throw new ArgumentException("Attached Control must be CanvasGrid only!");

			Chart.RepaintChart -= new EventHandler(Chart_RepaintChart);

			base.UnregisterControl();
		}

		/// <summary>
		/// Resizes the control before the base reacts to the new zoom factor.
		/// </summary>
		protected override void ZoomChanged(object sender, ZoomFactorChangedEventArgs e)
		{
			if (oControl == null)
				return;

			UpdateControlDimensions();
			UpdateControlLocation();
			base.ZoomChanged(sender, e);
		}

		public override Prism.Runtime.AES.IntelliTheme.ThemeBorderDef BorderDef
		{
			get
			{
				if (Theme == null)
					return null;

				return Theme[Prism.Runtime.AES.IntelliTheme.ThemeBorderDefs.Panel, Prism.Runtime.AES.IntelliTheme.ThemeBorderDefs.Chart];
			}
		}
		public override Prism.Runtime.AES.IntelliTheme.ThemeColorDef BodyDef
		{
			get
			{
				if (Theme == null)
					return null;

				return Theme.TryGetColorDef(Prism.Runtime.AES.IntelliTheme.ThemeBodyColorDefs.Chart);
			}
		}

		protected override void UpdateHeaderHeight()
		{
			base.UpdateHeaderHeight();
			MakeDirty(false);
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

		public override bool CanLoadHeaderButton(HeaderButtonBase button)
		{
			// With no control attached, every header button may load; otherwise the chart decides.
			if (this.Control == null)
				return true;

			return this.Chart.CanLoadHeaderButton(button);
		}
		public void HeaderButton_Menu_Execute(ButtonExeArgs args)
		{
			if (oControl == null)
				return;

			// Returns the chart's context menu as the button result; with no control, the result
			// is left unchanged.
			args.Result = this.Chart.ChartContextMenu;
		}
		public void HeaderButton_Tooltip_Execute(ButtonExeArgs args)
		{
			if (oControl == null)
				return;

			this.Chart.FillChartTooltipArgs(args as TooltipButtonArgs);
		}

		private void Chart_RepaintChart(object sender, EventArgs e)
		{
			Invalidate();
		}
	}
}
