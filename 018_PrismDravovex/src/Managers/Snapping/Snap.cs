/*
 * Computes how one rectangle edge lines up with another, each held as a SnapPt with an anchor. It
 * tells the caller where to move the first rectangle, or how far to resize it, so that its edge
 * meets the second. Snap aligns matching edges flush. OppositeSnap puts the first edge against the
 * second rectangle's opposite edge with a GridSize gap. InnerSnap insets the edge half a GridSize
 * inside the second rectangle, and PageSnap insets it a full GridSize. The distances drive the
 * ranking in Snaps.RemoveContradictingSnaps, the Suggest methods drive its move and resize steps,
 * and Render draws the guide line.
 */
using System;
using System.Windows;
using System.Windows.Media;
using Prism.Dravovex.Interfaces;
using Prism.Dravovex.Managers.Scaling;
using Prism.Runtime.Base.Exceptions;


namespace Prism.Dravovex.Managers.Snapping
{
	/// <summary>
	/// Point1 is the edge of the rectangle whose suggestion is being adjusted, and Point2 is the
	/// edge it aligns to. Both Suggest methods return a coordinate or size for Point1's rectangle,
	/// never for Point2's.
	/// </summary>
	public class Snap : ICanRender
	{
		public static readonly Pen SnapperOpposite = 
			new Pen(
				new SolidColorBrush(Color.FromRgb(241, 129, 86)),
				1.0);

		/// <summary>
		/// Drawn first, 3 pixels wide and partly transparent, so the 1-pixel SnapperP line drawn
		/// over it keeps a light border on each side.
		/// </summary>
		public static readonly Pen SnapperBackground = 
			new Pen(
				new SolidColorBrush(
					Color.FromArgb(
						178,
						Colors.WhiteSmoke.R,
						Colors.WhiteSmoke.G,
						Colors.WhiteSmoke.B
						)
					),
				3.0);

		public static readonly Pen SnapperP = 
			new Pen(
				new SolidColorBrush(Color.FromRgb(62, 165, 214)),
				1.0);

		private SnapPt _p1;
		private SnapPt _p2;

		private AxisOrientation _axisType;
		private Snapper _snapper;
		#region .Properties

		public Snapper Snapper
		{
			get {return _snapper;}
		}

		public SnapPt Point1
		{
			get {return _p1;}
		}
		
		public SnapPt Point2
		{
			get {return _p2;}
		}

		public AxisOrientation AxisType
		{
			get {return _axisType;}
		}
		
		public virtual double AbsVDistance
		{
			get  {return Math.Abs(VDistance);}
		}
		
		public virtual double AbsHDistance
		{
			get {return Math.Abs(HDistance);}
		}
		
		public virtual double VDistance
		{
			// Signed: positive when Point1's coordinate is greater than Point2's, which in WPF
			// means lower on screen. AxisDistance picks this value or HDistance by the axis.
			get {return _p1.GetVerticalCoord()-_p2.GetVerticalCoord();}
		}
		
		public virtual double HDistance
		{
			get {return _p1.GetHorizontalCoord()-_p2.GetHorizontalCoord();}
		}
		
		public virtual double AxisDistance
		{
			get
			{
				if (_axisType == AxisOrientation.Horizontal) 
					return HDistance;
				else
					return VDistance;
			}
		}
		
		public virtual double AbsAxisDistance
		{
			get
			{
				if (_axisType == AxisOrientation.Horizontal)
					return AbsHDistance;
				else
					return AbsVDistance;
			}
		}

		#endregion
		internal Snap(Snapper snapper, Rect r1, SnapType a1, Rect r2, 
			SnapType a2, AxisOrientation axisType) : this(snapper, new SnapPt(r1, a1), new SnapPt(r2, a2), axisType)
		{
		}

		internal Snap(Snapper snapper, SnapPt p1, SnapPt p2, 
			AxisOrientation axisType)
		{
			// Both points are required; snapper is not checked here, though the subclasses read
			// Snapper.GridSize.
			PrismNullArgumentException.VerifyNotNull(p1, "p1");
			PrismNullArgumentException.VerifyNotNull(p2, "p2");

			_snapper = snapper;
			_p1 = p1;
			_p2 = p2;
			_axisType = axisType;
		}

		/// <summary>
		/// Returns the new Y (Vertical) or X (Horizontal) for Point1's rectangle so that its
		/// anchored edge matches the same edge of Point2's rectangle. Example: Point2 spans Y
		/// 100..150 and Point1 is 20 high and anchored at Bottom, giving 150 - 20 = 130.
		/// </summary>
		internal virtual double SuggestRelocationOnPoint1()
		{
			double x;
			if (_axisType == AxisOrientation.Vertical) 
			{
				// Any anchor other than Top (or Left below) aligns the bottoms (or rights).
				if (_p1.Anchor == SnapType.Top) 
					x = _p2.Bounds.Y;
				else
					x = _p2.Bounds.Bottom - _p1.Bounds.Height;
			}
			else 
			{
				if (_p1.Anchor == SnapType.Left) 
					x = _p2.Bounds.X;
				else
					x = _p2.Bounds.Right - _p1.Bounds.Width;
			}	
			return x;
		}

		/// <summary>
		/// Returns the height or width that stretches Point1's anchored edge to Point2's matching
		/// edge while the opposite edge stays put. Example, Vertical and Top: Point1 spans 40..100
		/// and Point2's top is 20, giving 100 - 20 = 80, so the top moves to 20 and the bottom
		/// stays at 100.
		/// </summary>
		internal virtual double SuggestResizeOnPoint1()
		{
			double x;
			if (_axisType == AxisOrientation.Vertical) 
			{
				if (_p1.Anchor == SnapType.Top) 
					x = _p1.Bounds.Bottom - _p2.Bounds.Top; 
				else
					x = _p2.Bounds.Bottom - _p1.Bounds.Top; 
			}
			else 
			{
				if (_p1.Anchor == SnapType.Left) 
					x = _p1.Bounds.Right - _p2.Bounds.Left; 
				else
					x = _p2.Bounds.Right - _p1.Bounds.Left;
			}	
			return x;
		}
		
		public virtual void Render(DrawingContext drawingContext)
		{
			PrismNullArgumentException.VerifyNotNull(drawingContext, "drawingContext");

			//
			// draw snap line
			//
			Point[] pToDraw = new Point[4] 
				{
					_p1.GetPoint(),
					_p1.GetDockPoint(),
					_p2.GetDockPoint(),
					_p2.GetPoint()
				};

			PathGeometry path = new PathGeometry();
			path.AddGeometry(new LineGeometry(pToDraw[0], pToDraw[1]));
			path.AddGeometry(new LineGeometry(pToDraw[1], pToDraw[2]));
			path.AddGeometry(new LineGeometry(pToDraw[2], pToDraw[3]));

			drawingContext.DrawGeometry(null, SnapperBackground, path);
			drawingContext.DrawGeometry(null, SnapperP, path);
		}	
	}

	/// <summary>
	/// Places Point1's edge against the opposite edge of Point2's rectangle, one GridSize apart.
	/// </summary>
	public class OppositeSnap : Snap
	{
		internal OppositeSnap(Snapper snapper, Rect r1, SnapType a1, Rect r2, 
			SnapType a2, AxisOrientation axisType) : this(snapper, new SnapPt(r1, a1), new SnapPt(r2, a2), axisType)
		{
		}

		internal OppositeSnap(Snapper snapper, SnapPt p1, SnapPt p2, 
			AxisOrientation axisType) : base(snapper, p1, p2, axisType)
		{
		}

		/// <summary>
		/// With a Top anchor, the top goes to Point2's bottom plus GridSize and Point1's bottom is
		/// kept. Otherwise the bottom goes to Point2's top minus GridSize and Point1's top is kept.
		/// Example: Point1 spans 120..200, Point2 spans 0..100, GridSize 10, anchor Top: 200 - 100
		/// - 10 = 90, so the top lands at 110.
		/// </summary>
		internal override double SuggestResizeOnPoint1()
		{
			double x;
			if (AxisType == AxisOrientation.Vertical) 
			{
				if (Point1.Anchor == SnapType.Top) 
					x = Point1.Bounds.Bottom - Point2.Bounds.Bottom - Snapper.GridSize; 
				else
					x = Point2.Bounds.Top - Point1.Bounds.Top - Snapper.GridSize; 
			}
			else 
			{
				if (Point1.Anchor == SnapType.Left) 
					x = Point1.Bounds.Right - Point2.Bounds.Right - Snapper.GridSize; 
				else
					x = Point2.Bounds.Left - Point1.Bounds.Left - Snapper.GridSize;
			}	
			return x;

		}
		
		/// <summary>
		/// Example, Vertical and Bottom: Point2's top is at 300, GridSize is 10 and Point1 is 40
		/// high, giving 300 - 10 - 40 = 250 and leaving Point1's bottom at 290.
		/// </summary>
		internal override double SuggestRelocationOnPoint1()
		{
			double x;
			if (AxisType == AxisOrientation.Vertical) 
			{
				if (Point1.Anchor == SnapType.Top) 
					x = Point2.Bounds.Bottom + Snapper.GridSize;
				else
					x = Point2.Bounds.Top - Snapper.GridSize - Point1.Bounds.Height;
			}
			else 
			{
				if (Point1.Anchor == SnapType.Left) 
					x = Point2.Bounds.Right + Snapper.GridSize;
				else
					x = Point2.Bounds.Left - Snapper.GridSize - Point1.Bounds.Width;
			}	
			return x;
		}

		public override double VDistance
		{
			get 
			{
				double v1 = Point1.GetVerticalCoord();
				double v2 = Point2.GetVerticalCoord();

				// Point2's coordinate is shifted one GridSize: plus when Point2 is anchored at
				// Bottom, minus otherwise. Example: v1 = 110, v2 = 100 with a Bottom anchor and
				// GridSize 10 gives 110 - 110 = 0.
				if (Point2.Anchor == SnapType.Bottom)
					v2 += Snapper.GridSize;
				else
					v2 -= Snapper.GridSize;
				return v1 - v2; 
			}
		}
		
		public override double HDistance
		{
			get 
			{
				double v1 = Point1.GetHorizontalCoord();
				double v2 = Point2.GetHorizontalCoord();

				if (Point2.Anchor == SnapType.Right)
					v2 += Snapper.GridSize;
				else
					v2 -= Snapper.GridSize;
				return v1 - v2; 
			}
		}
	
		public override void Render(DrawingContext drawingContext)
		{
			PrismNullArgumentException.VerifyNotNull(drawingContext, "drawingContext");

			// Rect is a value type, so changing these local copies leaves the points' bounds
			// untouched.
			Rect r1 = Point1.Bounds;
			Rect r2 = Point2.Bounds;

			//
			// draw snap line
			//
			if (AxisType == AxisOrientation.Vertical) 
			{
				// Places the vertical guide at an X inside the spans, weighted by their overlap.
				// Example: r1 spans X 0..100 and r2 spans 50..150, so (100 - 50) / 200 = 0.25 and
				// X = 0 + 100 * 0.75 = 75.
				r1.X = r2.X = r1.Left + r1.Width * (1.0-(r1.Right - r2.Left)/(r2.Width + r1.Width));
				r1.Y = Point1.GetPoint().Y;
				r2.Y = Point2.GetPoint().Y;
			} 
			else 
			{
				r1.Y = r2.Y = r1.Top + r1.Height * (1.0-(r1.Bottom - r2.Top)/(r2.Height + r1.Height));
				r1.X = Point1.GetPoint().X;
				r2.X = Point2.GetPoint().X;
			}
			
			LineGeometry path = new LineGeometry(r1.Location, r2.Location);
			drawingContext.DrawGeometry(null, Snap.SnapperBackground, path);
			drawingContext.DrawGeometry(null, Snap.SnapperP, path);
		}
	}

	/// <summary>
	/// Keeps Point1's edge inside Point2's rectangle, half a GridSize in from Point2's same edge.
	/// It draws with OppositeSnap's straight line.
	/// </summary>
	public class InnerSnap : OppositeSnap
	{
		internal InnerSnap(Snapper snapper, Rect r1, SnapType a1,
			Rect r2, SnapType a2, AxisOrientation axisType) : this(snapper, new SnapPt(r1, a1), new SnapPt(r2, a2), axisType)
		{
		}

		internal InnerSnap(Snapper snapper, SnapPt p1, SnapPt p2, 
			AxisOrientation axisType) 
			: base(snapper, p1, p2, axisType)
		{
		}

		/// <summary>
		/// Example, Horizontal and Left: Point1 spans X 0..200, Point2's left is 50 and GridSize is
		/// 10, giving 200 - 50 - 5 = 145 and putting the left edge at 55.
		/// </summary>
		internal override double SuggestResizeOnPoint1()
		{
			double x;
			if (AxisType == AxisOrientation.Vertical) 
			{
				if (Point1.Anchor == SnapType.Top) 
					x = Point1.Bounds.Bottom - Point2.Bounds.Top - (Snapper.GridSize / 2); 
				else
					x = Point2.Bounds.Bottom - Point1.Bounds.Top - (Snapper.GridSize / 2); 
			}
			else 
			{
				if (Point1.Anchor == SnapType.Left) 
					x = Point1.Bounds.Right - Point2.Bounds.Left - (Snapper.GridSize / 2); 
				else
					x = Point2.Bounds.Right - Point1.Bounds.Left - (Snapper.GridSize / 2);
			}	
			return x;
		}
		
		internal override double SuggestRelocationOnPoint1()
		{
			double x;
			if (AxisType == AxisOrientation.Vertical) 
			{
				if (Point1.Anchor == SnapType.Top) 
					x = Point2.Bounds.Top + (Snapper.GridSize / 2);
				else
					x = Point2.Bounds.Bottom - (Snapper.GridSize / 2) - Point1.Bounds.Height;
			}
			else 
			{
				if (Point1.Anchor == SnapType.Left) 
					x = Point2.Bounds.Left + (Snapper.GridSize / 2);
				else
					x = Point2.Bounds.Right - (Snapper.GridSize / 2) - Point1.Bounds.Width;
			}	
			return x;
		}

		public override double VDistance
		{
			get 
			{
				double v1 = Point1.GetVerticalCoord();
				double v2 = Point2.GetVerticalCoord();

				// Shifts Point2's coordinate half a GridSize inward: minus when Point2 is anchored
				// at Bottom, plus otherwise. This is the reverse direction of OppositeSnap.
				if (Point2.Anchor == SnapType.Bottom)
					v2 -= Snapper.GridSize/2;
				else
					v2 += Snapper.GridSize/2;
				return v1 - v2; 
			}
		}
		
		public override double HDistance
		{
			get 
			{
				double v1 = Point1.GetHorizontalCoord();
				double v2 = Point2.GetHorizontalCoord();

				if (Point2.Anchor == SnapType.Right)
					v2 -= Snapper.GridSize/2;
				else
					v2 += Snapper.GridSize/2;
				return v1 - v2; 
			}
		}
	}

	/// <summary>
	/// Insets Point1's edge one full GridSize inside Point2's rectangle, measured from the same
	/// edge.
	/// </summary>
	public class PageSnap : OppositeSnap
	{
		internal PageSnap(Snapper snapper, Rect r1, SnapType a1,
			Rect r2, SnapType a2, AxisOrientation axisType) : this(snapper, new SnapPt(r1, a1), new SnapPt(r2, a2), axisType)
		{
		}

		internal PageSnap(Snapper snapper, SnapPt p1, SnapPt p2, 
			AxisOrientation axisType) : base(snapper, p1, p2, axisType)
		{
		}

		internal override double SuggestResizeOnPoint1()
		{
			double x;
			if (AxisType == AxisOrientation.Vertical) 
			{
				if (Point1.Anchor == SnapType.Top) 
					x = Point1.Bounds.Bottom - Point2.Bounds.Top - Snapper.GridSize; 
				else
					x = Point2.Bounds.Bottom - Point1.Bounds.Top - Snapper.GridSize; 
			}
			else 
			{
				if (Point1.Anchor == SnapType.Left) 
					x = Point1.Bounds.Right - Point2.Bounds.Left - Snapper.GridSize; 
				else
					x = Point2.Bounds.Right - Point1.Bounds.Left - Snapper.GridSize;
			}	
			return x;
		}
		
		internal override double SuggestRelocationOnPoint1()
		{
			double x;
			if (AxisType == AxisOrientation.Vertical) 
			{
				if (Point1.Anchor == SnapType.Top) 
					x = Point2.Bounds.Top + Snapper.GridSize;
				else
					x = Point2.Bounds.Bottom - Snapper.GridSize - Point1.Bounds.Height;
			}
			else 
			{
				if (Point1.Anchor == SnapType.Left) 
					x = Point2.Bounds.Left + Snapper.GridSize;
				else
					x = Point2.Bounds.Right - Snapper.GridSize - Point1.Bounds.Width;
			}
			return x;
		}

		/// <summary>
		/// Replaces OppositeSnap's grid shift with the plain difference, so the distance ignores
		/// the GridSize inset that the Suggest methods apply.
		/// </summary>
		public override double VDistance
		{
			get 
			{
				double v1 = Point1.GetVerticalCoord();
				double v2 = Point2.GetVerticalCoord();

				return v1 - v2; 
			}
		}
		
		public override double HDistance
		{
			get 
			{
				double v1 = Point1.GetHorizontalCoord();
				double v2 = Point2.GetHorizontalCoord();

				return v1 - v2; 
			}
		}
	}
}
