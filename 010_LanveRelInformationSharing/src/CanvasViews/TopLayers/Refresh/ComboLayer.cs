/*
 * Refresh overlay that puts the animated arrows at the left and the text "Refreshing" beside them.
 * Layout is recomputed in UpdateElementsLocation on every size change. Until the first resize, the
 * animation sits at (0,0). Each draw fills a beveled backing around the icon, lets the base draw
 * the text child, and finally paints the current animation frame fetched from the canvas timeline.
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

	public class ComboLayer : AnimatedGifLayerBase
	{
		private const int	Margin = 2;
		private Point		_animationLocation;
		private SITextElement _text;

		public ComboLayer (LanveRel.Visualization.Canvas.Canvas canvas, IWidget host) : base (canvas, host)
		{
			_animatedImg = ResourceExtractor.GetAnimatedGif ("Animated.arrows.gif");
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
			// The icon is centered vertically with integer division. For a height of 21 and a
			// 16-pixel image, the offset is 2.
			int icondiff = (this.Height - _animatedImg.Height) / 2;
			_animationLocation = new Point (4, icondiff);

			// center text vertically
			_text.Location = new Point (
				_animationLocation.X + _animatedImg.Width + 2,
				(int) Math.Ceiling ((this.Height - _text.Height) / 2f));

			// If the text would run past the right edge, it is narrowed to end 4 pixels inside the
			// layer.
			if (_text.Right > this.Width)
			{
				_text.Width = this.Width - _text.X - 4;
			}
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
			// Margin << 2 is 8, so the backing grows 8 pixels on every side: 16 wider and 16
			// taller than the image.
			backRectangle.Inflate (Margin << 2, Margin << 2);

			DrawingTools.FillBeaveledRectangle (eg.Graphics, backRectangle, !base.IsRendering);

			// The text is drawn after the backing and before the animation frame, so the frame
			// paints over anything beneath it.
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
