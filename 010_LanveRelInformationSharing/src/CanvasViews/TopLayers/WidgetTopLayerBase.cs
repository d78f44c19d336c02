/*
 * Provides the base for layers drawn on top of a widget and a variant that plays an animated
 * image. The base keeps the host widget and a clamped opacity, picks title and link colours that
 * contrast with the host's themed background, and builds its outline as a rounded rectangle whose
 * corners follow a titled parent. The animated variant keeps its entry in the canvas timeline in
 * step with the canvas it belongs to and marks its whole area for repaint on every tick.
 */
using System;
using System.Linq;
using LanveRel.Visualization.Canvas;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Common.Menus;
using Prism.Runtime.Common.Drawing;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using System.Drawing;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.IntelliAppServices;
using LanveRel.Visualization.Canvas.Timeline;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.AES.IntelliTheme;
using LanveRel.InformationSharing.Documents;

namespace LanveRel.InformationSharing.CanvasViews.TopLayers
{
	public class WidgetTopLayerBase : GraphicElementContainer
	{
		private IWidget _host;

		private int _opacity = 255;

		public WidgetTopLayerBase(Canvas canvas, IWidget host)
			: base(canvas)
		{
			PrismNullArgumentException.VerifyNotNull(host, "host");
			_host = host;
			this.BorderPen = null;
			this.MouseOverPen = null;
		}

		public int Opacity
		{
			get { return _opacity; }
			// Clamped to the byte range of an alpha channel: 300 becomes 255 and -5 becomes 0.
			set { _opacity = Math.Min(255, Math.Max(0, value)); }
		}

		public IWidget Host
		{
			get { return _host; }
		}

		protected Color GetViewBackgroundColor()
		{
			// White stays the result when the host is not themed, or is neither a grid nor a chart
			// document.
			var color = Color.White;
			if (_host is IThemed) {
				ThemeColorDef cd = null;
				var theme = (_host as IThemed).Theme;
				if (_host is GridDocument) {
					cd = theme[ThemeBodyColorDefs.Sheet];
				}

				if (_host is ChartDocument) {
					cd = theme[ThemeBodyColorDefs.Chart];
				}

				if (cd != null) {
					color = cd.MainColor;
				}
			}

			return color;
		}

		protected Color GetTitleForegroundColor()
		{
			var result = CColors.ControlDarkDark;
			var bgColor = GetViewBackgroundColor();
			// Light text is used only on a fully opaque dark background; a partly transparent one
			// keeps the dark default.
			if (bgColor.A == 255 && CColors.IsDark(bgColor)) {
				result = Color.FromArgb(240, Color.White);
			}
			return result;
		}

		protected Color GetLinkForegroundColor()
		{
			var result = CColors.HyperLinkColor;
			var bgColor = GetViewBackgroundColor();
			if (bgColor.A == 255 && CColors.IsDark(bgColor)) {
				result = Color.White;
			}
			return result;
		}

		protected override void DrawObjectBody(ExtendedGraphics eg)
		{
		}
		
		protected override void RecalcGraphicsPath()
		{
			// The previous path is disposed before being replaced so its GDI+ resources are not
			// left behind.
			if (oGraphicsPath != null) {
				oGraphicsPath.Dispose();
			}

			var dia = 0;
			var flags = default(Corners);
			if (this.Parent != null && this.Parent is ITitled) {
				dia = (this.Parent as ITitled).CornerDiameter;
				// Clears the two lowest bits of the parent's corner flags, so those two flags are
				// never passed on; with no titled parent the diameter is 0 and no flags are set.
				flags = (Corners)((Int16)((Int16)((this.Parent as ITitled).RoundedCorners) & ~1) & ~2);
			}

			this.oGraphicsPath = CommonDrawingFunctions.GetRoundRectangle(this.LocalRectangle, dia, flags);
			this.oPathBounds = this.oGraphicsPath.GetBounds();
		}

		
	}

	public class AnimatedGifLayerBase : WidgetTopLayerBase
	{
		protected AnimatedGif _animatedImg;

		public AnimatedGifLayerBase(Canvas canvas, IWidget host)
			: base(canvas, host)
		{
		}

		protected void UnRegisterTimeline()
		{
			if (oCanvas != null && oCanvas.Timeline != null) {
				oCanvas.Timeline.RemoveElement(this);
			}
		}

		protected void RegisterTimeline()
		{
			// Nothing is registered until an image has been assigned.
			if (oCanvas != null && oCanvas.Timeline != null && _animatedImg != null) {
				oCanvas.Timeline.AddElement(this, new AnimatedGifAnimation(_animatedImg));
			}
		}

		public override void SetCanvas(Canvas canvas)
		{
			// Unregistering before the base call removes the layer from the current canvas's
			// timeline; registering after it targets the canvas just set.
			UnRegisterTimeline();
			base.SetCanvas(canvas);
			RegisterTimeline();
		}

		public override void HandleTimelineTick(TimelineArgs args)
		{
			// Each tick invalidates the layer's whole world rectangle so the next frame of the
			// image gets painted.
			args.AppendInvalidationRectangle(CanvasWorldRect);
		}
	}
}
