/*
 * Draws the horizontal scrollbar thumb. The grip image and the translucent gradient brush are
 * static, so all instances share them. The face is placed along the X axis, offset by the
 * scrollbar's first absolute location, and the base class handles the drawing order and hit
 * testing.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Common.Resources;
namespace LanveRel.Visualization.Canvas.GraphicElements.ScrollBars
{
	public class HorizontalScrollBarFace : ScrollBarFaceBase
	{
		private static Image _grip;
		private static LinearGradientBrush _gradientbrush;

		static HorizontalScrollBarFace()
		{
			_grip = ResourceExtractor.GetImage( "Visualization.scrollbar_horizontal_grip.png" );
			// The gradient runs vertically over a 14-pixel height, matching the face height. The
			// narrow step between stops 0.45 and 0.48 gives a sharp band instead of a smooth fade.
			_gradientbrush = new LinearGradientBrush(
								new Rectangle( 0, 0, 1, 14 ),
								Color.White,
								Color.Black,
								LinearGradientMode.Vertical
								);
			ColorBlend _cb = new ColorBlend();
			_cb.Colors = new Color[]{ 
										Color.FromArgb(80, Color.White),
										Color.FromArgb(60, Color.White),
										Color.FromArgb(30, Color.Silver),
										Color.FromArgb(10, Color.White)
									};
			_cb.Positions = new float[]{ 0,.45f,.48f,1f};
			_gradientbrush.InterpolationColors = _cb;
		}

		
		internal HorizontalScrollBarFace( HorizontalScrollBar parent )
			: base( parent )
		{ }

		protected override void DrawGrip( ExtendedGraphics eg )
		{
			Rectangle imagerec = new Rectangle( Point.Empty, _grip.Size );
			// Centres the grip horizontally. For example, a face width of 60 and a grip width of
			// 10 place the grip at x = 25.
			Rectangle selfrec = new Rectangle( ( ( this._localbounds.Width - _grip.Width ) / 2 ), 0, _grip.Width, _grip.Height );
			eg.Graphics.DrawImage( _grip, selfrec, imagerec, GraphicsUnit.Pixel );
		}

		protected override void DrawGradient( ExtendedGraphics eg )
		{
			eg.Graphics.FillPath( _gradientbrush, this._path );
		}

		protected override void TranslateToLocal( Graphics g )
		{
			// Shifts only along X by the face position plus the track start; Y stays at 0.
			g.TranslateTransform( this.oGraphicPosition + ScrollBarBase._AbsFirstLocation, 0 );
		}

		protected override int GetAppropriateCoordinate( Point p )
		{
			// Converts a screen X into track-relative space so it can be compared with
			// oGraphicPosition.
			return p.X - ScrollBarBase._AbsFirstLocation;
		}

		internal override int Size
		{
			get
			{
				return oSize;
			}
			set
			{
				// Sizes below 18 are raised to 18.
				oSize = Math.Max( value, _MinSize );
				// The face is shown only when the track is wider than the face. The track is the
				// parent width less the margins and two 14-pixel end areas. For example, a parent
				// 100 wide leaves 72, so a size of 80 hides the face.
				oVisible = oParent.Width - ( _Margin * 2 ) - ( 14 * 2 ) > oSize;
				this.UpdateBounds( new Rectangle( 0, 0, oSize, 14 ) );
			}
		}
	}
}
