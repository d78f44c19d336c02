/*
 * Keeps the canvas's edges in two stores: a list that sets hit-test and draw order, and an index
 * from each connector to the edges touching it. It routes canvas mouse events to the edge under
 * the pointer and tracks one hovered edge and at most one selected edge. Add, UpdateEdge and
 * Remove keep both stores in step and can raise canvas events through the owner. Lookups read the
 * index and return copies, or new lists when a connector has no entry. Draw paints edges in list
 * order and the selected edge last; SilentClear resets everything without events.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Collections.Generic;
using LanveRel.Visualization.Canvas.Common;
using Prism.Runtime.Base.Exceptions;
using Prism.Runtime.Base.Online;

namespace LanveRel.Visualization.Canvas.Edges
{
	public class Edges
	{
		private Canvas oOwner;
		/// <summary>
		/// Every added edge, in hit-test and draw order; SetSelection moves the selected edge to
		/// index 0, so PointToEdge finds it first.
		/// </summary>
		private List<Edge> _list;
		/// <summary>
		/// Connector to the edges whose start or end hotspot it hosts; an edge joining a connector
		/// to itself is listed once there, and RemoveFromMap drops lists that become empty.
		/// </summary>
		private Dictionary<IEdgeConnector, List<Edge>> _map;
		/// <summary>
		/// Edge under the mouse as tracked by OnCanvasMouseMove; null when none is hovered or edges
		/// are disabled.
		/// </summary>
		private Edge oCurrEdge;
		/// <summary>
		/// The single selected edge, which is why SelectionCount is only ever 0 or 1.
		/// </summary>
		private Edge oSelectedEdge;

		#region Constructor

		internal Edges( Canvas owner )
		{
			this .oOwner = owner;
			this._list = new List<Edge>();
			this._map = new Dictionary<IEdgeConnector, List<Edge>>();
		}

		/// <summary>
		/// Registers e under host, creating the host's list on first use; the Contains check keeps
		/// re-indexing from UpdateEdge from adding duplicates. A null edge or host is ignored.
		/// </summary>
		private void UpdateMap( Edge e, IEdgeConnector host )
		{
			if( e == null )
			{
				return;
			}

			if( host == null )
			{
				return;
			}

			List<Edge> oEdgesList = null;
			if( !this._map.TryGetValue( host, out oEdgesList ) )
			{
				oEdgesList = new List<Edge>();
				this._map.Add( host, oEdgesList );
			}

			if( !oEdgesList.Contains( e ) )
			{
				oEdgesList.Add( e );
			}

		}

		/// <summary>
		/// Indexes the edge under the connectors hosting each attached end; an end with no hotspot
		/// is skipped, so a dangling edge is in _list but not in _map.
		/// </summary>
		private void UpdateMap( Edge e )
		{
			if( e.StartPoint != null && e.StartPoint.HotSpot != null )
			{
				UpdateMap( e, e.StartPoint.HotSpot.HostingConnectable );
			}

			if( e.EndPoint != null && e.EndPoint.HotSpot != null )
			{
				UpdateMap( e, e.EndPoint.HotSpot.HostingConnectable );
			}
		}

		/// <summary>
		/// Removes e from the host's list and deletes the key once the list is empty, which makes
		/// HasEdges false for a connector with no remaining edges.
		/// </summary>
		private void RemoveFromMap( Edge e, IEdgeConnector host )
		{
			List<Edge> oEdgesList = null;

			if( e == null )
			{
				return;
			}

			if( host == null )
			{
				return;
			}

			if( !this._map.TryGetValue( host, out oEdgesList ) )
			{
				return;
			}

			oEdgesList.Remove( e );

			if( oEdgesList.Count == 0 )
			{
				this._map.Remove( host );
			}

		}

		/// <summary>
		/// Returns the stored list itself when the connector is indexed, otherwise a new list that
		/// is not stored, so changing the result alters the index only in the first case.
		/// </summary>
		private List<Edge> GetEdges( IEdgeConnector connectanble )
		{
			PrismNullArgumentException.VerifyNotNull( connectanble, "connectanble" );
			List<Edge> oEdgesList = null;

			if( !this._map.TryGetValue( connectanble, out oEdgesList ) )
			{
				oEdgesList = new List<Edge>();
			}

			return oEdgesList;
		}

		#endregion

		#region Accessors

		/// <summary>
		/// Resolves an element to its ConnectionsManager and defers to the connector indexer.
		/// </summary>
		public List<Edge> this[ IConnectable connectanbleHost ]
		{
			get
			{
				PrismNullArgumentException.VerifyNotNull( connectanbleHost, "connectanbleHost" );
				return this[ connectanbleHost.ConnectionsManager];
			}
		}

		/// <summary>
		/// Returns a copy so callers such as RemoveEdgesByManager can remove edges without changing
		/// the list they are iterating.
		/// </summary>
		public List<Edge> this[ IEdgeConnector connectanble ]
		{
			get
			{
				return new List<Edge>( GetEdges( connectanble ) );
			}
		}

		/// <summary>
		/// Keeps the indexed edges whose start hotspot is hosted by this connector; an edge A to B
		/// is indexed under both, returned here for A and by GetEndingPoints for B.
		/// </summary>
		public List<Edge> GetStartingPoints( IEdgeConnector connectable )
		{
			PrismNullArgumentException.VerifyNotNull( connectable, "connectable" );
			List<Edge> oList = null;
			if( !this._map.TryGetValue( connectable, out oList ) )
			{
				return new List<Edge>();
			}

			List<Edge> oConnections = new List<Edge>();
			for( int i = 0; i < oList.Count; i++ )
			{
				if( oList[ i ].EndPoint != null &&oList[ i ].StartPoint.HotSpot != null && oList[ i ].StartPoint.HotSpot.HostingConnectable == connectable )
				{
					oConnections.Add( oList[ i ] );
				}
			}

			return oConnections;
		}

		public List<Edge> GetEndingPoints( IEdgeConnector connectable )
		{
			PrismNullArgumentException.VerifyNotNull( connectable, "connectable" );
			List<Edge> oList = null;
			if( !this._map.TryGetValue( connectable, out oList ) )
			{
				return new List<Edge>();
			}

			List<Edge> oConnections = new List<Edge>();
			for( int i = 0; i < oList.Count; i++ )
			{
				if( oList[ i ].StartPoint != null&& oList[ i ].EndPoint.HotSpot != null && oList[ i ].EndPoint.HotSpot.HostingConnectable == connectable )
				{
					oConnections.Add( oList[ i ] );
				}
			}

			return oConnections;
		}

        /// <summary>
        /// Determines whether a match in the relationship setup for the parent connectible collection exists using a string keys to identify the connectible components.
        /// </summary>
        /// <param name="startEID">Starting element id (component key in page collection).</param>
        /// <param name="startParentEID">Starting parent element id (collection key containing the connectible component).</param>
        /// <param name="endEID">Ending element id (component key in page collection).</param>
        /// <param name="endParentEID">Ending parent element id (collection key containing the connectible component).</param>
        public bool Exists( string startEID, string startParentEID, string endEID, string endParentEID )
        {
            if ( startParentEID.Equals(null) ) throw new NullReferenceException();
            if ( endEID.Equals(null) ) throw new NullReferenceException();
            if ( endParentEID.Equals(null) ) throw new NullReferenceException();
            if ( startEID.Equals(null) ) throw new NullReferenceException();

            // If either id pair does not resolve to an IConnectable the answer is false; otherwise
            // the start's outgoing edges are scanned for one whose end hotspot is hosted by the
            // end element's ConnectionsManager.
            IConnectable oStart = oOwner.GetElementByEID( startParentEID, startEID ) as IConnectable;
            IConnectable oEnd = oOwner.GetElementByEID( endParentEID, endEID ) as IConnectable;
            if ( oStart == null || oEnd == null ) return false;
            List<Edge> oList = GetStartingPoints( oStart.ConnectionsManager );

            for( int i = 0; i < oList.Count; i++ )
            {
                if ( oList[i].EndPoint != null && oList[i].EndPoint.HotSpot != null && oList[i].EndPoint.HotSpot.HostingConnectable == (oEnd as IConnectable).ConnectionsManager )
                {
                    return true;
                }
            }

            return false;
		}

		/// <summary>
		/// True only while the index holds a list for this connector.
		/// </summary>
		public bool HasEdges( IEdgeConnector connectable )
		{
			return this._map.ContainsKey( connectable );
		}

		#endregion

		#region Properties

        public int SelectionCount
        {
            get
            {
                return this.oSelectedEdge == null ? 0 : 1;
            }
        }

		public Edge CurrentEdge
		{
			get
			{
				return this.oCurrEdge;
			}
			internal set
			{
				this.oCurrEdge = value;
			}
		}

		public bool MouseOverEdge
		{
			get
			{
				return this.oCurrEdge != null ;
			}
		}

		public int Count
		{
			get
			{
				return this._list.Count;
			}
		}

		#endregion

		#region Mouse Events

		/// <summary>
		/// Returns the first edge in _list order under p, so the selected edge at index 0 wins
		/// where edges overlap; null when none is hit.
		/// </summary>
		public Edge PointToEdge( Point p )
		{
			for( int i = 0; i < this._list.Count; i++ )
			{
				if( this._list[ i ].IsOver( p ) )
				{
					return this._list[ i ];
				}
			}

			return null;
		}

		#endregion

		#region Edgs Events Handlers

		/// <summary>
		/// Leaving an edge fires its leave event and restores the default cursor; moving onto a
		/// different edge fires leave on the old one and enter on the new; staying fires move.
		/// Enter and move return the cursor and can set update by ref, and the canvas repaints only
		/// when update ends true.
		/// </summary>
		internal void OnCanvasMouseMove( MouseEventArgs e )
		{
			if( !this.oOwner.EnableEdges )
			{
				this.oCurrEdge = null;
				return;
			}

			Edge edge = this.PointToEdge( new Point( e.X, e.Y ) );
			bool update = false;

			if( edge == null )
			{
				if( this.oCurrEdge != null )
				{
					this.oCurrEdge.TriggerMouseLeaveEdge( e );
					this.oOwner.Cursor = Cursors.Default;
					this.oCurrEdge = null;
					update = true;
				}
			}
			else if( this.oCurrEdge != edge )
			{
				if( this.oCurrEdge != null )
				{
					this.oCurrEdge.TriggerMouseLeaveEdge( e );
					update = true;
				}

				// We assign it first to allow the user cancel it on the event handler
				this.oCurrEdge = edge;
				this.oOwner.Cursor = this.oCurrEdge.TriggerMouseEnterEdge( e, ref update );
			}
			else
			{
				this.oOwner.Cursor = this.oCurrEdge.TriggerMouseMoveOnEdge( e, ref update );
			}

			if( update )
			{
				this.oOwner.Invalidate();
			}

		}

		/// <summary>
		/// True means the hovered edge handled the mouse-up; false leaves it to the canvas.
		/// </summary>
		internal bool OnCanvasMouseUp( MouseEventArgs e )
		{
			if( !this.oOwner.EnableEdges )
			{
				return false;
			}

			if( this.CurrentEdge == null )
			{
				return false;
			}

			this.oCurrEdge.TriggerMouseUpOnEdge( e );
			return true;
		}

		/// <summary>
		/// Pressing on the hovered edge clears element focus and element selection before selecting
		/// the edge with an event, so elements and an edge are not selected together.
		/// </summary>
		internal bool OnCanvasMouseDown( MouseEventArgs e )
		{
			if( !this.oOwner.EnableEdges )
			{
				return false;
			}
			if( this.CurrentEdge == null  )
			{
				return false;
			}

			if( this.oOwner.FocusedElement != null )
			{
				this.oOwner.FocusedElement.Focused = false;
			}
			this.oOwner.FocusedElement = null;

			if( this.oOwner.Selections.Count > 0 )
			{
				this.oOwner.Selections.Clear();
			}

			this.SetSelection( this.oCurrEdge, false );
			this.oCurrEdge.TriggerMouseDownOnEdge( e );
			this.oOwner.Invalidate();
			return true;
		}

		#endregion

		#region Graphic Pipeline

		/// <summary>
		/// Edges whose bounding rectangle misses the clip bounds are skipped; the selected edge is
		/// left out of the loop and drawn afterwards with DrawSelected so it lies above the others.
		/// </summary>
		internal void Draw( ExtendedGraphics eg )
		{
			for( int i = 0; i < this._list.Count; i++ )
			{
				if( this.oSelectedEdge != this._list[ i ] )
				{
					RectangleF oClipBounds = eg.Graphics.ClipBounds;
					if( oClipBounds.IntersectsWith( this._list[ i ].BoundingRectangle ) )
					{
						this._list[ i ].Draw( eg );
					}
				}
			}

			// Always draw the selected edge the LAST one.
			if( this.oSelectedEdge != null )
			{
				if( eg.Graphics.ClipBounds.IntersectsWith( this.oSelectedEdge.BoundingRectangle ) )
				{
					this.oSelectedEdge.DrawSelected( eg );
				}
			}
		}

		#endregion

		#region Public Methods

        /// <summary>
        /// Removes edges whose end is hosted by connectable; ToArray takes a snapshot because each
        /// Remove changes the index list.
        /// </summary>
        public void RemoveIncommingEdges( IEdgeConnector connectable, bool notify )
        {
            this.Remove( this.GetEndingPoints( connectable ).ToArray(), notify );
        }

        /// <summary>
        /// Provides a mechanism to remove a connectible relationship from the mapping without removing it from the edge collection.
        /// </summary>
        /// <param name="connectable"></param>
        /// <param name="edge"></param>
        public void RemoveFromMapping( IEdgeConnector connectable, Edge edge )
        {
            // When the connector is indexed this removes from the live index list while the edge
            // stays in _list; otherwise it acts on a throwaway list.
            List<Edge> oList = this.GetEdges( connectable );
            oList.Remove( edge );
        }

		/// <summary>
		/// Removes every edge touching the connector in either direction, with one batched removal
		/// event when notify is true.
		/// </summary>
		public void RemoveEdgesByManager( IEdgeConnector connectable, bool notify )
		{
			this.Remove( this[ connectable ].ToArray(), notify );

		}

		/// <summary>
		/// Replaces both stores and clears hover and selection without raising events or calling
		/// leave handlers.
		/// </summary>
		public void SilentClear()
		{
			this._map = new Dictionary<IEdgeConnector, List<Edge>>();
			this._list = new List<Edge>();
			this.oCurrEdge = null;
			this.oSelectedEdge = null;
		}

		/// <summary>
		/// An unknown edge is added without notification; a known one is re-indexed after its ends
		/// change, and the added event is raised only when both ends have hotspots.
		/// </summary>
		public void UpdateEdge( Edge edge, bool notify )
		{
			if( !this._list.Contains( edge ) )
			{
				this.Add( edge, false );
				return;
			}

			this.UpdateMap( edge );
			if( notify && edge.StartPoint.HotSpot != null && edge.EndPoint.HotSpot != null )
			{
				this.oOwner.OnEdgeAdded( new EdgesEventArgs( new Edge[] { edge } ) );
			}
		}

		/// <summary>
		/// Hover and selection references are cleared before removal; the hovered edge gets a leave
		/// event with no buttons at 0,0 so listeners see it go.
		/// </summary>
		public void Remove( Edge edge, bool notify )
		{
			PrismNullArgumentException.VerifyNotNull( edge, "edge" );

			if( this.oSelectedEdge == edge )
			{
				this.oSelectedEdge = null;
			}

			if( this.oCurrEdge == edge )
			{
				// Enable the ability to notify the smart controls
				this.oCurrEdge.TriggerMouseLeaveEdge( new MouseEventArgs( MouseButtons.None, 0, 0, 0, 0 ) );
				this.oCurrEdge = null;
			}

			this._list.Remove( edge );
			if( edge.StartPoint != null && edge.StartPoint.HotSpot != null )
			{
				this.RemoveFromMap( edge, edge.StartPoint.HotSpot.HostingConnectable );
			}

			if( edge.EndPoint != null && edge.EndPoint.HotSpot != null )
			{
				this.RemoveFromMap( edge, edge.EndPoint.HotSpot.HostingConnectable );
			}

			if( notify )
			{
				this.oOwner.OnEdgesRemoved( new EdgesEventArgs( new Edge[] { edge } ) );
			}
		}

		/// <summary>
		/// Each edge is removed with notify false and a single event then covers the whole array.
		/// </summary>
		public void Remove( Edge[] edges, bool notify )
		{
			if( edges == null || edges.Length == 0 )
			{
				return;
			}

			for( int i = 0; i < edges.Length; i++ )
			{
				this.Remove( edges[ i ], false );
			}
			if( notify )
			{
				this.oOwner.OnEdgesRemoved( new EdgesEventArgs( edges ) );
			}
		}

        /// <summary>
        /// Both elements are looked up by parent and element id, and each end attaches to any
        /// hotspot of that element's ConnectionsManager.
        /// </summary>
        public void Add( string startEID, string startParentEID, string endEID, string endParentEID, bool notify  )
        {
            PrismNullArgumentException.VerifyNotNullOrEmpty( startEID, "startEID" );
            PrismNullArgumentException.VerifyNotNullOrEmpty( startParentEID, "startParentEID" );
            PrismNullArgumentException.VerifyNotNullOrEmpty( endEID, "endEID" );
            PrismNullArgumentException.VerifyNotNullOrEmpty( endParentEID, "endParentEID" );

            IConnectable oStart = oOwner.GetElementByEID( startParentEID, startEID ) as IConnectable;
            IConnectable oEnd = oOwner.GetElementByEID( endParentEID, endEID ) as IConnectable;

            Edge oEdge = new Edge( oOwner, new EndPoint( EndPointTypes.Start, (IHotspot) oStart.ConnectionsManager.GetAnyHotSpot() ), new EndPoint( EndPointTypes.End, (IHotspot) oEnd.ConnectionsManager.GetAnyHotSpot() ) );

            this.Add( oEdge, notify );
        }

		public void Add( EndPoint startPoint, EndPoint endPoint, bool notify )
		{
			PrismNullArgumentException.VerifyNotNull( startPoint, "startPoint" );
			PrismNullArgumentException.VerifyNotNull( endPoint, "endPoint" );
			this.Add( new Edge( this.oOwner, startPoint, endPoint ), notify );
		}

		/// <summary>
		/// No duplicate check is made here, unlike UpdateEdge; the added event needs both ends
		/// attached.
		/// </summary>
		public void Add( Edge edge, bool notify )
		{
			PrismNullArgumentException.VerifyNotNull( edge, "edge" );
			this._list.Add( edge );
			this.UpdateMap( edge );
			if( notify && edge.StartPoint.HotSpot != null && edge.EndPoint.HotSpot != null )
			{
				this.oOwner.OnEdgeAdded( new EdgesEventArgs( new Edge[] { edge } ) );
			}
		}

		/// <summary>
		/// Fires leave on the hovered edge, if any, and clears hover.
		/// </summary>
		internal void ResetCurrentEdge( MouseEventArgs e )
		{
			if( this.oCurrEdge != null )
			{
				this.oCurrEdge.TriggerMouseLeaveEdge( e );
			}
			this.oCurrEdge = null;
		}

		/// <summary>
		/// Removes the selected edge quietly, then always raises one removal event for it.
		/// </summary>
		public void DeleteSelectedEdges()
		{
			if( this.oSelectedEdge == null )
			{
				return;
			}

			Edge oRemovedEdge = this.oSelectedEdge;
			this.Remove( oRemovedEdge, false );

			this.oOwner.OnEdgesRemoved( new EdgesEventArgs( new Edge[] { oRemovedEdge } ) );
		}

		/// <summary>
		/// With silent true no event is raised; otherwise the event carries the edge that was
		/// selected.
		/// </summary>
		public void ClearSelection( bool silent )
		{
			if( this.oSelectedEdge == null )
			{
				return;
			}

			Edge oldSelectedEdge = this.oSelectedEdge;
			this.oSelectedEdge.Selected = false;
			this.oSelectedEdge = null;

			if( !silent )
			{
				this.oOwner.OnEdgeSelectionChanged( new EdgeEventArgs( oldSelectedEdge ) );
			}

		}

		/// <summary>
		/// The previous selection is cleared silently so one change raises at most one event;
		/// moving e to the front of _list makes hit-testing prefer it.
		/// </summary>
		public void SetSelection( Edge e, bool silent )
		{
			if( this.oSelectedEdge != null )
			{
				this.ClearSelection( true );
			}

			this.oSelectedEdge = e;
			this.oSelectedEdge.Selected = true;
			this._list.Remove( e );
			this._list.Insert( 0, e );

			if( !silent )
			{
				this.oOwner.OnEdgeSelectionChanged( new EdgeEventArgs( e ) );
			}

		}

		#endregion

	}

}
