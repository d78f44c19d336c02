/*
 * Builds the drawn and hit-tested shape of an Edge. The shape is a list of points: the start
 * location and docking point, optional detour points that steer the line around the padded bounds
 * of each end's host element, a midpoint, the end side's detours in reverse, then the end docking
 * point and location. The points are joined with GraphicsPath.AddCurve at tension 0, which gives
 * straight segments. If both ends are hosted and their padded host bounds overlap, a direct route
 * through the docking midpoint replaces the detours. RecalcPath caches the path, a widened copy
 * for hit testing, and a padded bounding rectangle. int.MinValue coordinates mark "no point".
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanveRel.Visualization.Canvas.Common;


namespace LanveRel.Visualization.Canvas.Edges
{
	/// <summary>
	/// Summary description for EdgePath.
	/// </summary>
	public class EdgePath : IDisposable
	{
		/// <summary>
		/// Margin kept around host elements, both for detours and for the overlap test.
		/// </summary>
		private const int cHostPadding = 16;
 		private static Point cInvalidPoint = new Point( int.MinValue, int.MinValue );
 		private Edge oOwner = null;
 		private GraphicsPath oPath = null;
 		private GraphicsPath oWidenPath = null;
 		private Rectangle oBoundingRectangle = Rectangle.Empty;
 
 		internal EdgePath( Edge owner )
		{
			if( owner == null )
			{
				throw new NullReferenceException( "No Null Edge at EdgePath(Edge owner)" );
			}
			oOwner = owner;
		}
 
 		protected GraphicsPath CreateGraphicsPath()
		{
			GraphicsPath gp = null;

 			Points oPoints = new Points();
 
 			oPoints.Add( oOwner.StartPoint.Location );
 			oPoints.Add( oOwner.StartPoint.DockingLocation );
 
 			Point begin = oOwner.StartPoint.DockingLocation;
 			Point ending = oOwner.EndPoint.DockingLocation;
 
 			// The start detour aims at the end docking point, while the end detour below aims at
 			// begin, so it depends on what the start side chose.
 			Point update = UpdateExtensionPoint(oOwner.StartPoint.HotSpot, oOwner.StartPoint.DockingLocation,  oOwner.EndPoint.DockingLocation);
 			if( !update.Equals( cInvalidPoint ) )
 			{
 				begin = update;
 			}
 
 			Point updateEnd = UpdateExtensionPoint( oOwner.EndPoint.HotSpot, oOwner.EndPoint.DockingLocation, begin );
 			if( !updateEnd.Equals( cInvalidPoint ) )
 			{
 				ending = updateEnd;
 			}
 
 			Point secondBegin = cInvalidPoint;
 			Point secondEnd = cInvalidPoint;
			// Second detours are tried only while the two working points differ, and each one
			// replaces the working point for the steps after it.
			if( !begin.Equals( ending ) )
			{
				if( !update.Equals( cInvalidPoint ) )
				{
 					secondBegin = UpdateSecondExtensionPoint( oOwner.StartPoint.HotSpot, begin, ending );
				}
 				if( !secondBegin.Equals( cInvalidPoint ) )
 				{
 					begin = secondBegin;
 				}
 				if ( !begin.Equals(ending ) )
				{
 					if( !updateEnd.Equals( cInvalidPoint ) )
					{
 						secondEnd = UpdateSecondExtensionPoint( oOwner.EndPoint.HotSpot, ending, begin );
					}
 					if( !secondEnd.Equals( cInvalidPoint ) )
 					{
 						ending = secondEnd;
 					}
 				}
			}
 
 			if( !update.Equals( cInvalidPoint ) )
			{
	 			oPoints.Add( update );
	 		}
 			if( !secondBegin.Equals( cInvalidPoint ) )
			{
				oPoints.Add( secondBegin );
			}
 			// The midpoint goes between the start-side and end-side detours, so the point order
 			// runs start to end.
 			oPoints.Add( this.GetMidPoint(update,secondBegin,secondEnd,updateEnd ) );
 			if( !secondEnd.Equals( cInvalidPoint ) )
			{
				oPoints.Add( secondEnd );
			}
 			if( !updateEnd.Equals( cInvalidPoint ) )
			{
				oPoints.Add( updateEnd );
			}
 			
 			oPoints.Add( oOwner.EndPoint.DockingLocation );
 			oPoints.Add( oOwner.EndPoint.Location );
 
 			gp = new GraphicsPath();
 			// Tension 0 makes AddCurve draw straight segments between consecutive points, giving
 			// an orthogonal-looking route.
 			gp.AddCurve( oPoints.ToPointArray(), 0 );

            //On Mulitple endpoints AND overlapping Hosts
            //do straight line altering the Curve of the EDGE-Path
            bool intersection = false;
            if (oOwner.EndPoint.HotSpot != null && oOwner.StartPoint.HotSpot != null)
            {
                //Check HotSpot-Rectangles for Intersection
                GraphicsPath clone = gp.Clone() as GraphicsPath;
                using (Pen p = new Pen(Color.Transparent, 2f))
                {
                    clone.Widen(p);
                }
                Region highLightArea = new Region(clone);
                Rectangle startHelper = oOwner.StartPoint.HotSpot.TopLevelElement.Bounds;
                Rectangle endHelper = oOwner.EndPoint.HotSpot.TopLevelElement.Bounds;

                if (!intersection)
                {
                    // Both host rectangles grow by 16 on each side. For example, two hosts with a
                    // 20-pixel gap overlap once padded, since 16 + 16 > 20, and that switches to
                    // the direct route.
                    startHelper.X -= cHostPadding;
                    startHelper.Y -= cHostPadding;
                    startHelper.Width += 2 * cHostPadding;
                    startHelper.Height += 2 * cHostPadding;
                    endHelper.X -= cHostPadding;
                    endHelper.Y -= cHostPadding;
                    endHelper.Width += 2 * cHostPadding;
                    endHelper.Height += 2 * cHostPadding;
                    intersection = endHelper.IntersectsWith(startHelper);
                }
                
            }
            if (intersection)
            {
                //Straight path with middle
                Point start = oOwner.StartPoint.DockingLocation;
                Point end = oOwner.EndPoint.DockingLocation;
                Point mid = new Point((start.X + end.X) / 2, (start.Y + end.Y) / 2);
                // Repeating the location and the midpoint adds zero-length segments under tension
                // 0. The line runs location, docking point, midpoint, docking point, location.
                Point[] array = new Point[]{oOwner.StartPoint.Location, oOwner.StartPoint.Location, 
                    start, mid, mid, end, oOwner.EndPoint.Location};

                gp = new GraphicsPath();
                gp.AddCurve(array, 0);
            }

 			return gp;
		}

 		protected Point GetMidPoint(Point firstStart, Point secondStart, Point secondEnd, Point firstEnd)
		{
			
			Point start = firstStart;
 			// The start anchor is the second start detour if there is one, otherwise the first.
 			// With no first start detour, it falls back to the start docking point; the end anchor
 			// is chosen the same way.
 			if( start.Equals( cInvalidPoint ) )
			{
				start = oOwner.StartPoint.DockingLocation;
			}
			else if( !secondStart.Equals( cInvalidPoint ) )
			{
				start = secondStart;
			}
 
 			Point end = firstEnd;
 			if( end.Equals( cInvalidPoint ) )
			{
				end = oOwner.EndPoint.DockingLocation;
			}
			else if( !secondEnd.Equals( cInvalidPoint ) )
			{
				end = secondEnd;
			}
 			
 			Point result = Point.Empty;
 			// When the end has no detour and is attached, the midpoint lines up with the end's
 			// side: a Top hotspot takes the end X and the higher of the two Y values, so the line
 			// arrives from above.
 			if( oOwner.EndPoint.IsAttached &&
 				end.Equals( oOwner.EndPoint.DockingLocation ) )
 			{
				switch( oOwner.EndPoint.HotSpot.GetHotSpotLocation( oOwner ) )
				{
					case (HotSpotLocation.Top | HotSpotLocation.Bottom):
	 					break;
					case (HotSpotLocation.Top):
	 					result.X = end.X;
						result.Y = Math.Min( start.Y, end.Y );
	 					break;
					case (HotSpotLocation.Bottom):
	 					result.X = end.X;
						result.Y = Math.Max( start.Y, end.Y );
	 					break;
					case (HotSpotLocation.Left):
	 					result.Y = end.Y;
						result.X = Math.Min( start.X, end.X );
	 					break;
					case (HotSpotLocation.Right):
	 					result.Y = end.Y;
						result.X = Math.Max( start.X, end.X );
	 					break;
				}
			}
			else
			{
	 			// Otherwise the midpoint is the elbow corner (end.X, start.Y); for example, start
	 			// (10,20) and end (100,80) give (100,20).
	 			result.X = end.X;
				result.Y = start.Y;
			}	
 			
 			return result;
		}
 
 		protected Point UpdateSecondExtensionPoint( IHotspot hs, Point p1, Point p2 )
		{
			if( hs == null )
			{
				return cInvalidPoint;
			}
			Rectangle extendRect = hs.TopLevelElement.Bounds;
 			extendRect.X -= cHostPadding;
 			extendRect.Y -= cHostPadding;
 			extendRect.Width += 2 * cHostPadding;
 			extendRect.Height += 2 * cHostPadding;

			// A 2-pixel-wide band along p1 to p2 is tested against the padded host bounds; if the
			// band misses them, no second detour is needed.
			GraphicsPath lineRect = new GraphicsPath();
			lineRect.AddLine( p1, p2 );
            using (Pen p = new Pen(Color.Transparent, 2f))
            {
                lineRect.Widen(p);
            }
            Region r = new Region(lineRect);
			if( r.IsVisible( extendRect ) )
			{
				
				switch( hs.GetHotSpotLocation( oOwner ) )
				{
					case (HotSpotLocation.Top | HotSpotLocation.Bottom):
	 					break;
					case (HotSpotLocation.Top):
						// For a Top hotspot, a target below the padded bottom gives a point
						// straight down from p1 to the padding line. A nearer target gives the
						// point at p1.X and the target's Y.
						if( p2.Y > extendRect.Bottom )
						{
							return new Point( p1.X, extendRect.Bottom );
						}
						else
						{
							return new Point( p1.X, p2.Y );
						}
					case (HotSpotLocation.Bottom):
						if( p2.Y < extendRect.Top )
						{
							return new Point( p1.X, extendRect.Top );
						}
						else
						{
							return new Point( p1.X, p2.Y );
						}
					case (HotSpotLocation.Left):
						if( p2.X > extendRect.Right )
						{
							return new Point( extendRect.Right, p1.Y );
						}
						else
						{
							return new Point( p2.X, p1.Y );
						}
					case (HotSpotLocation.Right):
						if( p2.X < extendRect.Left )
						{
							return new Point( extendRect.Left, p1.Y );
						}
						else
						{
							return new Point( p2.X, p1.Y );
						}
				}
			}
			return cInvalidPoint;
		}
 
 		protected Point UpdateExtensionPoint( IHotspot hs, Point p1, Point p2 )
		{
			if ( hs != null)
			{
				Rectangle r = hs.TopLevelElement.Bounds;
				switch( hs.GetHotSpotLocation( oOwner ) )
				{
					case (HotSpotLocation.Top | HotSpotLocation.Bottom):
						break;
					case (HotSpotLocation.Top):
						// A detour is made only when the target lies more than 4 pixels on the
						// wrong side of the hotspot. For a Top hotspot, that means below the
						// docking point.
						if( 4 < p2.Y - p1.Y )
						{
							// A target roughly in line with the host and above its top is reached
							// by stepping sideways at the docking point's height.
							if( Math.Abs( p1.X - p2.X ) < r.Width / 2 && p2.Y < r.Y )
							{
								return new Point( p2.X, p1.Y );
							}
							else if( p1.X < p2.X )
							{
								// Otherwise the line leaves toward the target's side, just past
								// the host. For example, host (100,100,80,60), dock (140,100) and
								// target (300,250) give (196,100).
								return new Point( r.Right + cHostPadding, p1.Y );
							}
							else
							{
								return new Point( r.X - cHostPadding, p1.Y );
							}
						}
						break;
					case (HotSpotLocation.Bottom):
						if( p1.Y - p2.Y > 4 )
						{
							if( Math.Abs( p1.X - p2.X ) < r.Width / 2  && p2.Y > r.Bottom )
							{
								return new Point( p2.X, p1.Y );
							}
							else if( p1.X < p2.X )
							{
								return new Point( r.Right + cHostPadding, p1.Y );
							}
							else
							{
								return new Point( r.X - cHostPadding, p1.Y );
							}
						}
						break;
					case (HotSpotLocation.Left):
						if( 4 < p2.X - p1.X )
						{
							if( Math.Abs( p1.Y - p2.Y ) < r.Height / 2 && p2.X < r.X )
							{
								return new Point( p1.X, p2.Y );
							}
							else if( p1.Y < p2.Y )
							{
								return new Point( p1.X, r.Bottom + cHostPadding );
							}
							else
							{
								return new Point( p1.X, r.Y - cHostPadding );
							}
						}
						break;
					case (HotSpotLocation.Right):
						if( p1.X - p2.X > 4 )
						{
							if( Math.Abs( p1.Y - p2.Y ) < r.Height / 2 && p2.X > r.Right )
							{
								return new Point( p1.X, p2.Y );
							}
							else if( p1.Y < p2.Y )
							{
								return new Point( p1.X, r.Bottom + cHostPadding );
							}
							else
							{
								return new Point( p1.X, r.Y - cHostPadding );
							}
						}
						break;
				}
			}
 			return cInvalidPoint;
		}
 
 		internal GraphicsPath Path
		{
			get
			{
				return oPath;
			}
		}
 
 		internal GraphicsPath WidenPath
		{
			get
			{
				return oWidenPath;
			}
		}
 
 		internal Rectangle  BoundingRectangle
		{
			get
			{
				return oBoundingRectangle;
			}
		}
 
 		internal void RecalcPath()
		{
			// With either end missing, the previous path, widened path and bounds are kept
			// unchanged.
			if( oOwner.StartPoint == null || oOwner.EndPoint == null )
			{
				return;
			}
			oPath = CreateGraphicsPath();
			
			GraphicsPath gp = oPath.Clone() as GraphicsPath;
            // The pen colour has no effect; widening with a 6-pixel pen makes the hit area about 3
            // pixels on each side of the line.
            using (Pen p = new Pen(Color.Transparent, 6f))
            {
                gp.Widen(p);
            }
            oWidenPath = gp;
			
			RectangleF bounds = oWidenPath.GetBounds( );
 			
 			// Rectangle.Ceiling rounds each field up, then the box shifts by 8 and grows by 16,
 			// leaving an 8-pixel margin on every side; for example, bounds (10.2,20.5,30,40)
 			// become (3,13,46,56).
 			oBoundingRectangle = Rectangle.Ceiling( bounds );
			oBoundingRectangle.X -= 8;
			oBoundingRectangle.Y -= 8;
			
			oBoundingRectangle.Width += cHostPadding;
			oBoundingRectangle.Height += cHostPadding;
		}
 		
 		#region IDisposable Members
 		public void Dispose()
 		{
 			oOwner = null;
 			if( oPath != null )
 			{
 				oPath.Dispose();
 			}
 			oPath = null;
 		}
		#endregion
	}
}
