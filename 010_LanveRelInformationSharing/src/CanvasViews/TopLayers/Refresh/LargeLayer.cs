/*
 * Refresh overlay that centres the animated arrows in the layer on a rounded, nearly opaque white
 * backing. UpdateElementsLocation recomputes the position on every size change, before the base
 * handler runs. The animation frame is fetched from the canvas timeline on each draw and painted
 * last, over the base layer's drawing.
 */
namespace LanveRel.InformationSharing.CanvasViews.TopLayers.Refresh
{
	using System;
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using Prism.Runtime.Common.Resources;
	using LanveRel.Visualization.Canvas;
	using LanveRel.Visualization.Canvas.Common;
	using Prism.Runtime.Common.Drawing;
	using LanveRel.IntelliAppServices;
	using LanveRel.Visualization.Canvas.Timeline;

	public class LargeLayer : AnimatedGifLayerBase
	{
		private const int	Margin = 2;
		private Point		_animationLocation;

		public LargeLayer (LanveRel.Visualization.Canvas.Canvas canvas, IWidget host) : base (canvas, host)
		{
			_animatedImg = ResourceExtractor.GetAnimatedGif ("Animated.arrows.gif");
			RegisterTimeline ();
		}

		protected virtual void UpdateElementsLocation ()
		{
			// The top is clamped at 0, but the left is not, so a layer narrower than the image
			// gives a negative X. For a 100x60 layer and a 32x32 image, the location is (34,14).
			int top = Math.Max (0, (this.Height - _animatedImg.Height) / 2);

			// center the animation
			_animationLocation = new Point ((this.Width - _animatedImg.Width) / 2, top);
		}

		#region Properties

		public Rectangle BackPanelRectangle
		{
			get
			{
				// The rectangle extends 6 pixels beyond the image on each side; with the numbers
				// above it is (28,8,44,44).
				return new Rectangle (
					_animationLocation.X - 6,
					_animationLocation.Y - 6,
					_animatedImg.Width + 12,
					_animatedImg.Height + 12);
			}
		}

		#endregion

		protected override void DrawObjectBody (ExtendedGraphics eg)
		{
			Rectangle realRectangle = new Rectangle (_animationLocation, _animatedImg.Size);
			Rectangle backRectangle = realRectangle;
			// The backing extends 2 pixels left and right and 1 pixel above and below, with
			// corners of radius 4, and is filled white at alpha 244.
			backRectangle.Inflate (Margin, 1);

			using (GraphicsPath path = CommonDrawingFunctions.GetRoundRectangle (backRectangle, 4))
			{
				eg.Graphics.FillPath (CBrushes.GetSolidBrush (Color.FromArgb (244, Color.White)), path);
			}

			base.DrawObjectBody (eg);

			(base.Canvas.Timeline.GetAnimation (this) as AnimatedGifAnimation).DrawImage (eg.Graphics, realRectangle);
		}

		protected override void OnSizeChanged (SizeChangedEventArgs e)
		{
			this.UpdateElementsLocation ();
			base.OnSizeChanged (e);
		}
	}
}
