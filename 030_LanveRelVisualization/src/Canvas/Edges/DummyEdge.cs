using LanveRel.Visualization.Canvas.Common;

namespace LanveRel.Visualization.Canvas.Edges
{
	/// <summary>
	///   A DummyEdge is a temporary edge which is used when a "Real" Edge's end point is dragged.
	/// </summary>
	public class DummyEdge : Edge
	{
		protected IEdgeConnector _connectable;
        protected Edge oOriginalEdge;
		protected EndPointTypes oEndPointToUpdate;

		public DummyEdge( Canvas canvas, IEdgeConnector connectable, Edge originalEdge,
			EndPoint startPoint, EndPoint endPoint  ) :
			base( canvas )
		{
			_connectable = connectable;
			oOriginalEdge = originalEdge;

 			// A supplied end point means that end stays fixed and the start is the one being
 			// moved; otherwise a supplied start point means the end is being moved.
 			if( endPoint != null )
			{
				oEndPointToUpdate = EndPointTypes.StartPoint;
			}
			else if( startPoint != null )
			{
				oEndPointToUpdate = EndPointTypes.EndPoint;
			}
		}

		public EndPointTypes UpdatedEndPoint
		{
			get
			{
				return oEndPointToUpdate;
			}
		}

		public IEdgeConnector HostingConnectable
		{
			get
			{
				return _connectable;
			}
		}

		public Edge OriginalEdge
		{
			get
			{
				return oOriginalEdge;
			}
		}
 
 		/// <summary>
 		/// Because this uses new rather than override, only calls made through a DummyEdge-typed
 		/// reference reach this method; calls through an Edge reference run Edge.Draw.
 		/// </summary>
 		public new virtual void Draw( ExtendedGraphics eg )
		{
			if( oPath == null )
			{
				return;
			}
			eg.Graphics.DrawPath( Prism.Runtime.Common.Drawing.CPens.EdgeDraggedPen, oPath.Path );
		}
	}
}
