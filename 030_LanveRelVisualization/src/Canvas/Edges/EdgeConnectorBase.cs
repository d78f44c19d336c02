/*
 * Abstract connector bound to an IConnectable host that supplies its canvas and bounds, with flags
 * for dragging edges out and accepting input. Subclasses supply hot spots. Dispose removes the
 * connector's edges from the canvas and clears the host, which Disposed reports.
 */
using System;
using System.Windows.Forms;
using System.Drawing;
using Prism.Runtime.Base.Exceptions;

namespace LanveRel.Visualization.Canvas.Edges
{
	/// <summary>
	/// Base class for edge typedefs connector comprising an area to be hit to drag an edge 
	/// off it and an area to accept edges.
	/// </summary>
	public abstract class EdgeConnectorBase : IEdgeConnector, IDisposable
	{
		private IConnectable _host;	// do not serialize.
		private bool _singleInput = true;
		private bool _allowDragOut = true;
		private bool _allowInput = true;
 
		public abstract IHotspot GetHotSpot(HotSpotLocation loc);
		public abstract HotSpot GetAnyHotSpot();

		public EdgeConnectorBase(IConnectable host)
		{
			// A null host is rejected, so Disposed stays false until Dispose runs.
			PrismNullArgumentException.VerifyNotNull(host,"host");
			_host = host;
		}

		public Canvas Canvas
		{
			get
			{
				if(_host == null)
					return null;
				return _host.Canvas;
			}
		}

		public virtual Rectangle CanvasWorldRect
		{
			get
			{
				return _host.CanvasWorldRect;
			}
		}

		public bool Disposed
		{
			get
			{
				return (null == _host);
			}
		}

		public IConnectable Host
		{
			get
			{
				return _host;
			}
		}

		public bool AllowDragOut
		{
			get
			{
				return _allowDragOut;
			}
			set
			{
				_allowDragOut = value;
			}
		}

		public bool AllowInput
		{
			get
			{
				return _allowInput;
			}
			set
			{
				_allowInput = value;
			}
		}

		public bool SingleInput
		{
			get
			{
				return _singleInput;
			}
			set
			{
				_singleInput = value;
			}
		}

		public virtual void Dispose()
		{
			// When the canvas is missing or disposed, _host stays set, so Disposed remains false.
			if(_host == null || _host.Canvas == null || _host.Canvas.IsDisposed)
				return;

			// Edges[this] is looked up through Host, so this step must run before _host is
			// cleared.
			_host.Canvas.Edges.Remove(Host.Canvas.Edges[this].ToArray(),true);

			_host = null;
		}

	}
}
