/*
 * A connection between two EndPoints drawn on a Canvas. The geometry lives in an EdgePath that is
 * recalculated when the end points change. The canvas passes mouse enter, move, down, up and leave
 * to the edge. Hover tracking decides whether the pointer is near the start, near the end, or on
 * the body. A press followed by a move starts a drag-and-drop carrying a DummyEdge for the grabbed
 * end. As the drag source, the edge drops that dummy when the drag is cancelled or completed.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Runtime.Common.Drawing;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Common;
using System.Drawing.Drawing2D;


namespace LanveRel.Visualization.Canvas.Edges
{
	/// <summary>
	///  Edge is the class that connects an "Edge" starting point with it's endpoint. It must be placed into the Edge Collection
	///    of a Canvas.
	/// </summary>
	public class Edge : IDragSource, IDisposable
	{
		public enum HotizontalPosition : int
		{
			Start = 0,
			NullStartPoint = 0,
			NoStartSpot = 0,
			NoEndSpot = 1
		}

		internal enum EdgeMouseOverStatus : int
		{
			None = 0,
			Over = 1,
			OverStartPoint = 2,
			OverMidPoint = 3,
			OverEndPoint = 4
		}

 		/// <summary>
 		/// Radius of the grab circle around each end, drawn 18 pixels along the end's vector.
 		/// </summary>
 		private const int _CircleRadius = 20;
 		private const int _DragDistanceCenter = 18;
 
 		private bool					oSelected = false;
		private int						oType = 0;
 		private string					oEID = string.Empty;
 		private Canvas					oCanvas = null;
 		private EdgeMouseOverStatus		oMouseOverStatus = EdgeMouseOverStatus.None;
 		private EndPoint				oStartPoint = null;
 		private EndPoint				oEndPoint = null;
 		protected EdgePath				oPath = null;
 		private DummyEdge				oDummyEdge = null;
 		private bool					oMouseDown = false;
 		protected bool					oMouseDownDragArea = false;
 
        #region -------------------------- Edge Implementation --------------------------------------------

 		public Edge( Canvas canvas )
 		{
 			oCanvas = canvas;
 			// The path exists from construction, but it stays empty until both end points are set.
 			oPath = new EdgePath( this );
 		}
 
 		public Edge( Canvas canvas, EndPoint startPoint, EndPoint endPoint )
 			: this( canvas )
 		{
 			SetEndPoints( startPoint, endPoint );
 		}
 
 		public Edge( Canvas canvas, EndPoint startPoint, EndPoint endPoint, int type, string eid )
 			: this( canvas, startPoint, endPoint )
 		{
 			oType = type;
 			oEID = eid;
 		}
		
		public bool Selected
		{
			get
			{
				return oSelected;
			}
			set
			{
				oSelected = value;
			}
		}
 
 		public string EID
		{
 			get
 			{
 				return oEID;
 			}
 			set
 			{
 				oEID = value;
 			}
 		}
 
		public int Type
		{
			get
			{
				return oType;
			}
			set
			{
				oType = value;
			}
		}
		
 		internal EdgeMouseOverStatus MouseOverStatus
		{
			get
			{
				return oMouseOverStatus;
			}
		}
		
		/// <summary>
		/// This indexer takes an IEdgeConnector.  It checks each of the endpoints to see if
		/// an endpoint is associated with IEdgeConnector.  If an endpoint is found whose
		/// HotSpot is associated with the IEdgeConnector, it is returned.  Null is
		/// returned if neither of the Edge's endpoints are associated with IEdgeConnector.
		/// </summary>
		public EndPoint this[ IEdgeConnector connectable ]
		{
			get
			{
				EndPoint ep = null;
				// The start point is checked first, so if both ends sit on the same connector, the
				// start point is returned.
				if( oStartPoint != null && oStartPoint.HotSpot != null &&
					oStartPoint.HotSpot.HostingConnectable == connectable )
				{
					ep = oStartPoint;
				}
				else if( oEndPoint != null && oEndPoint.HotSpot != null &&
					oEndPoint.HotSpot.HostingConnectable == connectable )
				{
					ep = oEndPoint;
				}

				return ep;
			}
		}
		
 		public Rectangle BoundingRectangle
		{
			get
			{
				return oPath.BoundingRectangle;
			}
		}
 
 		public EndPoint EndPoint
		{
			get
			{
				return oEndPoint;
			}
		}
 
 		public EndPoint StartPoint
		{
			get
			{
				return oStartPoint;
			}
		}
 
 		public void RecalcEdge()
		{
			oPath.RecalcPath( );
		}
 
 		public void SetEndPoint( EndPoint endPoint )
		{
			oEndPoint = endPoint;
			// Each EndPoint keeps a back reference to its edge; the path is rebuilt only once the
			// other end also exists.
			oEndPoint.Edge = this;
			if( oStartPoint != null )
			{
				oPath.RecalcPath( );
			}
		}
 
 		public void SetStartPoint( EndPoint startPoint )
		{
			oStartPoint = startPoint;
			oStartPoint.Edge = this;
			if( oEndPoint != null )
			{
				oPath.RecalcPath( );
			}
		}
 
 		public void SetEndPoints( EndPoint startPoint, EndPoint endPoint )
		{
			oEndPoint = endPoint;
			oStartPoint = startPoint;
			// Unlike the single setters, both arguments are dereferenced here, so neither may be
			// null.
			oEndPoint.Edge = this;
			oStartPoint.Edge = this;
			oPath.RecalcPath( );
		}
 
 		public bool IsOver( Point p )
		{
			// The cached bounding rectangle gives a cheap rejection before the costlier test
			// against the widened outline.
			if( ! oPath.BoundingRectangle.Contains( p ) )
			{
				return false;
			}
			return oPath.WidenPath.IsVisible( p );
		}
 
 		public virtual void Draw( ExtendedGraphics eg )
		{
			if( oPath == null )
			{
				return;
			}
			eg.Graphics.DrawPath( CPens.EdgePen, oPath.Path );
		}
 
 		internal void DrawSelected( ExtendedGraphics eg )
		{
			if( oPath == null )
			{
				return;
			}
			// The selection outline is drawn over the normal stroke, so the edge appears with a
			// highlight around it.
			Draw( eg );
			eg.Graphics.DrawPath( CPens.EdgeSelectionOuterPen, oPath.Path );
		}

        #endregion
        #region -------------------- Private Edge/DummyEdge Functions -------------------------------------

 		private Rectangle GetSurroundingRectangle( Point center )
 		{
 			// Square centred on the point with side 40; for example, center (100,50) gives the
 			// rectangle (80,30,40,40).
 			return new Rectangle( center.X - _CircleRadius, center.Y - _CircleRadius, _CircleRadius * 2, _CircleRadius * 2 );
 		}
 		
 		protected GraphicsPath StartPointLargeCircle
 		{
 			get
 			{
 				GraphicsPath gp = new GraphicsPath();
 				// With no start point, the path is empty and hit tests against it always fail.
 				if( oStartPoint != null )
 				{
 					gp.AddArc( GetSurroundingRectangle( oStartPoint.GetVector( _DragDistanceCenter ) ), 0, 360 );
 				}
 
 				return gp;
 			}
		}
 
 		protected GraphicsPath EndPointLargeCircle
 		{
 			get
 			{
 				GraphicsPath gp = new GraphicsPath();
 
 				if( oEndPoint != null )
 				{
 					gp.AddArc( GetSurroundingRectangle( oEndPoint.GetVector( _DragDistanceCenter ) ), 0, 360 );
 				}
 
 				return gp;
 			}
		}
 		
 		protected void StartEdgeDrag()
 		{
 			if( oCanvas == null )
 			{
 				throw new InvalidProgramException( "Cannot initiate a drag of an edge which is not connected to a Canvas" );
 			}

 			// Grabbing the end leaves the start fixed, and grabbing the start leaves the end
 			// fixed. In each case the fixed end is given to the DragManager, and the drag carries
 			// this edge plus the dummy. An end with no HotSpot cannot be dragged, and hover states
 			// other than the two ends start nothing.
 			switch( oMouseOverStatus )
 			{
 				case EdgeMouseOverStatus.OverEndPoint:
					if( oEndPoint.HotSpot != null )
					{
						oDummyEdge = new DummyEdge( oCanvas, oEndPoint.HotSpot.HostingConnectable,
						    this, oStartPoint, null ){EID=this.EID};
						oCanvas.DragManager.EdgeStartPoint = this.StartPoint;
						oCanvas.DoDragDrop( new DragData( this, oDummyEdge, null ), DragDropEffects.All );
					}
 					break;
 
 				case EdgeMouseOverStatus.OverStartPoint:
					if( oStartPoint.HotSpot != null )
					{
						oDummyEdge = new DummyEdge( oCanvas, oStartPoint.HotSpot.HostingConnectable,
							this, null, oEndPoint ){EID=this.EID};
						oCanvas.DragManager.EdgeEndPoint = this.EndPoint;
						oCanvas.DoDragDrop( new DragData( this, oDummyEdge, null ), DragDropEffects.All );
					}
 					break;
 
 				case EdgeMouseOverStatus.OverMidPoint:
 					return;
 			}
		}
 
 		protected Cursor UpdateMouseStatus( MouseEventArgs e,
 										 ref bool invalidate )
		{
 			bool FlipCursor = true;
			EdgeMouseOverStatus oldMouseOverStatus = oMouseOverStatus;
			// The start circle is tested first, so where the two circles overlap, the pointer
			// counts as over the start.
			if( StartPointLargeCircle.IsVisible( e.X, e.Y ) )
			{
				oMouseOverStatus = EdgeMouseOverStatus.OverStartPoint;
				FlipCursor = false;
			}
 			else if( EndPointLargeCircle.IsVisible( e.X, e.Y ) )
			{
				oMouseOverStatus = EdgeMouseOverStatus.OverEndPoint;
				FlipCursor = false;
			}
 			else
			{
				// Outside both circles the status is Over, which gives the hand cursor; near
				// either end it gives SizeAll.
				oMouseOverStatus = EdgeMouseOverStatus.Over;
			}
 			
 			// The caller is asked to repaint only when the hover state actually changed.
 			invalidate = ( oMouseOverStatus != oldMouseOverStatus );
			

 			if ( FlipCursor )
 			{
 				return Cursors.Hand;
 			}
 			return Cursors.SizeAll;
		}
 		
 		#endregion

        #region ---------------------- Mouse Move/Down/Up on EDGE  for Canvas -----------------------------

 		internal Cursor TriggerMouseEnterEdge( MouseEventArgs e, ref bool invalidate )
		{
			return UpdateMouseStatus( e, ref invalidate );
		}
 
 		internal void TriggerMouseLeaveEdge( MouseEventArgs e )
		{
			// Leaving the edge drops both the hover state and any pending press, so a later move
			// elsewhere cannot start a drag.
			oMouseOverStatus = EdgeMouseOverStatus.None;
			oMouseDown = false;
		}
 
 		internal Cursor TriggerMouseMoveOnEdge( MouseEventArgs e, ref bool invalidate )
		{
			if( oCanvas == null )
			{
				throw new InvalidProgramException( "Cannot perform mouse move on an edge which is not connected to a Canvas" );
			}

			if( oMouseDown )
			{
				// Once a pressed pointer moves, the edge stops being the canvas's current edge and
				// the end drag begins, instead of hover tracking.
				oCanvas.Edges.CurrentEdge = null;
				StartEdgeDrag();
				return Cursors.Default;
			}
			else
			{
				return UpdateMouseStatus( e, ref invalidate );
			}
		}

 		internal void TriggerMouseUpOnEdge( MouseEventArgs e )
		{
			oMouseDown = false;
		}

 		internal void TriggerMouseDownOnEdge( MouseEventArgs e )
		{
			oMouseDown = true;
		}
 		#endregion

        #region -------------------------------- DragEvent in Drag Source -------------------------------

 		public void DragCanceled( DragData dd )
		{
			if( oDummyEdge == null )
			{
				return;
			}
 
 			// The field is cleared before the dummy is removed from the canvas edge list, so a
 			// second cancel call returns early.
 			Edge oldEdge = oDummyEdge;
			oDummyEdge = null;
 			if( oCanvas != null )
 			{
	 			oCanvas.Edges.Remove( oldEdge , false );
	 			oCanvas.Invalidate();
 			}
 			
 		}
 
 		public void DragDropped( DragData dd )
		{
			// On a completed drop the edge only lets go of the dummy; it does nothing else here.
			oDummyEdge = null;
 		}

        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // After Dispose the path is null, so Draw and DrawSelected return at once.
            if (oPath != null)
            {
                oPath.Dispose();
            }
            oPath = null;
        }

        #endregion
    }
}
