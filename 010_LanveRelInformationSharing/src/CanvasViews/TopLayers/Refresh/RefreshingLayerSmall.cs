/*
 * Compact refresh overlay that puts a small arrows animation at the left and the text "Refreshing"
 * beside it. Layout is recomputed in UpdateElementsLocation on each size change. Until the first
 * resize, the animation stays at (0,0). On every draw, the text colour is reset from
 * GetTitleForegroundColor so it follows the current background. The beveled backing is drawn
 * first, then the base draws the text child, and the animation frame from the canvas timeline is
 * painted last.
 */
namespace LanveRel.InformationSharing.CanvasViews.TopLayers.Refresh
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using LanveRel.InformationSharing;
	using Prism.Runtime.Common.Resources;
	using LanveRel.Visualization.Canvas;
	using LanveRel.Visualization.Canvas.Common;
	using Prism.Runtime.Common.Drawing;
	using LanveRel.Visualization.Canvas.GraphicElements;
	using LanveRel.Visualization.Canvas.Interfaces;
	using LanveRel.IntelliAppServices;
	using LanveRel.Visualization.Canvas.Timeline;

	public class RefreshingLayerSmall : AnimatedGifLayerBase
	{
		private const int	Margin = 2;
		private Point		_animationLocation;
		private SITextElement _text;

		public RefreshingLayerSmall (LanveRel.Visualization.Canvas.Canvas canvas, IWidget host) : base (canvas, host)
		{
			_animatedImg = ResourceExtractor.GetAnimatedGif ("Animated.small_arrows.gif");
			_text = new SITextElement (canvas);
			_text.VerticalPadding = 0;
			_text.Font = DrawingConstants.DefaultFont;
			_text.ForeColor = CColors.ControlDarkDark;
			_text.AutoScale = true;
			_text.Text = "Refreshing";

			RegisterTimeline ();
			Add (_text);
		}

		protected virtual void UpdateElementsLocation ()
		{
			// Vertical centring uses integer division. For a height of 20 and a 12-pixel image,
			// the icon sits at (2,4), and the text starts at X = 2 + 12 + 2 = 16.
			_animationLocation = new Point (Margin, (this.Height - _animatedImg.Height) / 2);

			// center text vertically
			_text.Location = new Point (
				Margin + _animatedImg.Width + Margin,
				(this.Height - _text.Height)/2);

			// If the text would overflow the right edge, it is narrowed to end 4 pixels inside the
			// layer.
			if (_text.Right > this.Width)
				_text.Width = this.Width - _text.X - 4;
		}

		#region Properties

		public SITextElement TextElement
		{
			get { return _text; }
		}

		#endregion

		protected override void DrawObjectBody (ExtendedGraphics eg)
		{
			Rectangle realRectangle = new Rectangle (_animationLocation, _animatedImg.Size);
			Rectangle backRectangle = realRectangle;
			// Margin << 2 is 8, so the beveled backing reaches 8 pixels past the icon on every
			// side.
			backRectangle.Inflate (Margin << 2, Margin << 2);

			DrawingTools.FillBeaveledRectangle (eg.Graphics, backRectangle, !base.IsRendering);

			// Must be changed depending on transparency
			_text.ForeColor = GetTitleForegroundColor();
			// The colour must be set before the base call, which draws the text child with it.
			base.DrawObjectBody (eg);

			if (_animationLocation.X < 0)
			{
				// In this branch the frame is stretched to the layer width less 8 pixels, at least
				// 2, starting 4 pixels from the left.
				realRectangle.Width = Math.Max (2, Width - Margin * 4);
				realRectangle.X = Margin * 2;
				(base.Canvas.Timeline.GetAnimation (this) as AnimatedGifAnimation).DrawImage (eg.Graphics, realRectangle);
			}
			else
				(base.Canvas.Timeline.GetAnimation (this) as AnimatedGifAnimation).DrawImage (eg.Graphics, realRectangle);
		}

		protected override void OnSizeChanged (SizeChangedEventArgs e)
		{
			this.UpdateElementsLocation ();
			base.OnSizeChanged (e);
		}
	}
}
