/*
 * Shared base for scrollbar thumbs. It holds position, size, hover state and the rounded paths.
 * Subclasses supply the axis mapping, gradient and grip. Draw saves the transform, translates into
 * local space and fills the body, then draws the hover or press overlay, the borders, the gradient
 * and the grip before restoring the transform. IsOver and CheckMouseMovement hit-test along the
 * subclass's axis and report when the hover state needs a repaint.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Base.Exceptions;

using Prism.Runtime.Common.Drawing;

namespace LanveRel.Visualization.Canvas.GraphicElements.ScrollBars
{
	public abstract class ScrollBarFaceBase
	{
		public static readonly Pen _DarkBorder = new Pen( Color.FromArgb( 25, 0, 0, 0 ), 0f );
		public static readonly Pen _LightBorder = new Pen( Color.FromArgb( 100, Color.White ), 0.0f );
		public static readonly Brush _MouseOverBrush = new SolidBrush( Color.FromArgb( 50, Color.White ) );
		public static readonly Brush _MouseDownBrush = new SolidBrush( Color.FromArgb( 30, Color.Black ) );
		protected bool oVisible = true;
		protected const int _MinSize = 18;
		protected const int _Margin = 0;
		protected Rectangle _localbounds;

		protected GraphicsPath _path;
		protected GraphicsPath _innerpath;

		protected ScrollBarBase oParent;
		protected int oSize;
		protected int oGraphicPosition;
		protected MouseStatus _mouseStat;
		protected bool oMouseDown;

		protected abstract void TranslateToLocal( System.Drawing.Graphics g );
		protected abstract int GetAppropriateCoordinate( System.Drawing.Point p );
		protected abstract void DrawGradient( ExtendedGraphics eg );
		protected abstract void DrawGrip( ExtendedGraphics eg );
		
		internal ScrollBarFaceBase( ScrollBarBase parent )
		{
			// A parent is required; subclasses read its size to decide visibility.
			PrismNullArgumentException.VerifyNotNull( parent, "parent" );
			this.oParent = parent;
			this.oGraphicPosition = 0;
			// Starts at size 1; the real size arrives later through the subclass Size setter,
			// which also builds the paths.
			this.oSize = 1;
		}

		internal MouseStatus MouseStatus
		{
			get { return _mouseStat; }
			set { _mouseStat = value; }
		}

		/// <summary>
		/// Graphic Position
		/// </summary>
		internal int GraphicPosition
		{
			get
			{
				return oGraphicPosition;
			}
			set
			{
				oGraphicPosition = ( int )value;
			}
		}

		/// <summary>
		/// Size
		/// </summary>
		internal abstract int Size
		{
			get;
			set;
		}

		/// <summary>
		/// Given a point onscreen, figures out if it is over the Scrollbar Face
		/// </summary>
		/// <param name="p"></param>
		/// <returns></returns>
		internal bool IsOver( Point p )
		{
			int v = this.GetAppropriateCoordinate( p );
			// Both ends are inclusive. For example, position 10 and size 20 match coordinates 10
			// through 30.
			return v >= oGraphicPosition && v <= ( oGraphicPosition + oSize );
		}

		internal bool IsAboveFace( Point p )
		{
			return this.GetAppropriateCoordinate( p ) < this.oGraphicPosition;
		}

		/// <summary>
		/// Update bounds rectangle and paths to calculated values
		/// </summary>
		/// <param name="rec"></param>
		protected void UpdateBounds( Rectangle rec )
		{
			this._localbounds = rec;
			this._path = CommonDrawingFunctions.GetRoundRectangle( rec, 4 );
			// The inner path is inset by one pixel on every side, so the dark border sits just
			// inside the light outer one.
			this._innerpath = CommonDrawingFunctions.GetRoundRectangle( new Rectangle( 1, 1, this._localbounds.Width - 2, this._localbounds.Height - 2 ), 4 );
		}

		internal void Draw( ExtendedGraphics eg, Color c )
		{
			if ( !oVisible ) { return; }
			// The transform is cloned and restored at the end, so the local translation does not
			// affect later drawing on the same Graphics.
			Matrix oldmatrix = eg.Graphics.Transform.Clone();
			TranslateToLocal( eg.Graphics );
			///Fill body with solid color
			using ( SolidBrush brush = new SolidBrush( c ) )
			{
				eg.Graphics.FillPath( brush, _path );
			}
			if ( MouseStatus == Prism.Runtime.Common.Drawing.MouseStatus.MouseOver )
			{
				eg.Graphics.FillPath( _MouseOverBrush, _path );
			}
			else if ( MouseStatus == Prism.Runtime.Common.Drawing.MouseStatus.MouseDown )
			{
				eg.Graphics.FillPath( _MouseDownBrush, _path );
			}
			//draw border
			eg.Graphics.DrawPath( _DarkBorder, _innerpath );
			eg.Graphics.DrawPath( _LightBorder, _path );
			//add gradient
			DrawGradient( eg );
			//draw grip
			DrawGrip( eg );
			//revert to old state
			eg.Graphics.Transform = oldmatrix;
		}

		internal bool CheckMouseMovement( Point p, out bool invalidate )
		{
			invalidate = false;
			bool isover = IsOver( p );
			// The state changes only when hovering starts or stops. A face in MouseDown that the
			// pointer is over becomes MouseOver. A MouseDown face the pointer has left keeps
			// MouseDown and requests no repaint.
			if ( ( isover && MouseStatus != Prism.Runtime.Common.Drawing.MouseStatus.MouseOver ) ||
					( !isover && MouseStatus == Prism.Runtime.Common.Drawing.MouseStatus.MouseOver ) )
			{
				if ( isover ) MouseStatus = Prism.Runtime.Common.Drawing.MouseStatus.MouseOver;
				else MouseStatus = Prism.Runtime.Common.Drawing.MouseStatus.MouseOut;
				invalidate = true;
			}
			return isover;
		}
	}
}
