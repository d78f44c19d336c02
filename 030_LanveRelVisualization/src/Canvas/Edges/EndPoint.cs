/*
 * An edge end is either free at a stored point or attached to a hotspot, whose connection point is
 * then read on every Location call. The owning Edge is assigned after construction through the
 * Edge property, and SetHotSpot needs it set. Changing a free location or the hotspot calls
 * Edge.RecalcEdge so the edge shape follows. DockDirection and DockingLocation give an outward
 * direction and point, taken from the hotspot's side when attached or from the last move when
 * free.
 */
using Prism.Runtime.Common.Drawing;
using Prism.Runtime.Base.Exceptions;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Base.Online;
using System.Drawing;

namespace LanveRel.Visualization.Canvas.Edges
{
	/// <summary>
	/// Represents the end of an edge wich can be an starting or ending point and it can be
	/// attached to an object's connector, otherwise only its location is used. When it is
	/// attached it recalcualtes its location every time it is needed.
	/// </summary>
	public class EndPoint
	{
        /// <summary>
        /// Distance given to GetVector when computing an attached end's docking point.
        /// </summary>
        private const int _DockLocationDelta = 24;
        private Edge _edge;
        private EndPointTypes _type;
        private IHotspot _hotspot;
        private Point _location;
        /// <summary>
        /// Location before the last set, read by DockDirection and DockingLocation for free ends.
        /// </summary>
        private Point oPrevLocation;

        public EndPoint( EndPointTypes type, Point location )
        {
            this._type = type;
            this._location = location;
        }

        public EndPoint( EndPointTypes type, IHotspot hotspot )
        {
            this._type = type;
            this._hotspot = hotspot;

            if(hotspot != null)
            {
                // _edge is not yet assigned here, so the hotspot is asked for its connection point
                // with a null edge.
                this._location = hotspot.GetConnectionPoint( this.Edge );
            }
        }

		public bool IsAttached
		{
			get
			{
                return this._hotspot != null;
			}
		}

        public IHotspot HotSpot
        {
            get
            {
                return this._hotspot;
            }
        }

		/// <summary>
		/// True when the opposite end of the owning edge has a hotspot; this end's own state is not
		/// checked.
		/// </summary>
		public bool IsConnected
		{
			get
			{
				if( this._edge == null )
				{
					return false;
				}

				EndPoint oOtherPoint = this.EdgeEndPoint;

				if( oOtherPoint == null )
				{
					return false;
				}

				return oOtherPoint .HotSpot != null;
			}
		}

        public Directions DockDirection
        {
            get
            {
                if( this._hotspot == null)
                {
                    // A free end reports the direction of its last move. Location's setter keeps
                    // the previous value in oPrevLocation; when both deltas are 0 the result
                    // is North.
                    int nDeltaX = this._location.X - this.oPrevLocation.X;
                    int nDeltaY = this._location.Y - this.oPrevLocation.Y;
                    if( nDeltaX < 0 )
                    {
                        return Directions.West;
                    }
                    else if( nDeltaX > 0 )
                    {
                        return Directions.East;
                    }
                    else if( nDeltaY < 0 )
                    {
                        return Directions.South;
                    }
                    else if( nDeltaY > 0 )
                    {
                        return Directions.North;
                    }
                    else
                    {
                        return Directions.North;
                    }
                }
                else
                {
                    // Hotspot side maps to a direction: Bottom gives North, Top South, Left West,
                    // Right East, any other None.
                    HotSpotLocation oHLocation = this._hotspot.GetHotSpotLocation( this.Edge );
                    switch(oHLocation)
                    {
                        case HotSpotLocation.Bottom:
                            return Directions.North;
                        case HotSpotLocation.Top:
                            return Directions.South;
                        case HotSpotLocation.Left:
                            return Directions.West;
                        case HotSpotLocation.Right:
                            return Directions.East;
                        default:
                            return Directions.None;
                    }
                }
            }
        }

        public Point DockingLocation
        {
            get
            {
                // A free end extends its last move, so previous (10,10) and location (14,10) give
                // (18,10); a free end whose previous location is Point.Empty keeps its location.
                // An attached end uses the hotspot's vector point at the fixed delta.
                Point oDockPoint = this._location;
                if( this._hotspot == null )
                {
                    if( this.oPrevLocation != Point.Empty )
                    {
                        int nDeltaX = this._location.X - this.oPrevLocation.X;
                        int nDeltaY = this._location.Y - this.oPrevLocation.Y;
                        oDockPoint.X += nDeltaX;
                        oDockPoint.Y += nDeltaY;
                    }
                }
                else
                {
                    oDockPoint = this.GetVector( _DockLocationDelta );
                }

                return oDockPoint;
            }
        }

		public Point Location
		{
			get
			{
                if( this._hotspot != null )
                {
                    return this._hotspot.GetConnectionPoint( this.Edge );
                }
                else
                {
                    return this._location;
                }

			}
			set
			{
				// A connected endpoint cannot change its location directly.
                if( this._hotspot != null && this._hotspot.GetConnectionPoint( this.Edge ) != value )
                {
                    return;
                }

                // Reached only by a free end or by an attached end set to its current connection
                // point; the old value is kept for direction and docking.
                this.oPrevLocation = this._location;
                this._location = value;

                if( this._edge != null )
                {
                    this._edge.RecalcEdge();
                }
			}
		}

		public EndPointTypes EndPointType
		{
			get
			{
				return this._type;
			}
		}

		public EndPoint EdgeEndPoint
		{
			get
			{
				// Returns the edge's other end: EndPoint unless this is EndPoint, in which case
				// StartPoint; null without an edge.
				if( this._edge == null )
				{
					return null;
				}

				if( this._edge.EndPoint !=  this )
				{
					return this._edge.EndPoint;
				}

				return this._edge.StartPoint;
			}
        }

		public Edge Edge
		{
			get
			{
				return this._edge;
			}
			set
			{
				PrismNullArgumentException.VerifyNotNull( value, "Edge" );
				this._edge = value;
			}
		}

        public bool IsHostedBy( IEdgeConnector connectable )
        {
            if( this.HotSpot == null)
            {
                return false;
            }

            return this.HotSpot.HostingConnectable == connectable;
        }

		public Point GetVector( int delta )
		{
            // Free ends have no vector and yield Point.Empty.
            if(this._hotspot == null)
            {
                 return Point.Empty;
            }

            return this._hotspot.GetVectorPoint( this.Edge, this._location, delta );
		}

        public void RefreshLocation()
        {
            // With no hotspot the stored location becomes Point.Empty.
            Point oP = Point.Empty;

            if( this._hotspot != null )
            {
                oP = this._hotspot.GetConnectionPoint( this.Edge );
            }

            this._location = oP;
        }

		public void SetHotSpot( IHotspot hotspot )
		{
			// With no edge the assert fails and nothing changes; a null hotspot detaches the end
			// and resets its location through RefreshLocation.
			if( !ErrorReporting.Assert( this._edge != null, "EndPoint", "SetHotSpot", "Cannot assign hotspot when no edge defined" ) )
			{
				return;
			}

			this._hotspot = hotspot;

            // Update the location
            this.RefreshLocation();

            this._edge.RecalcEdge();
		}

    }
}
