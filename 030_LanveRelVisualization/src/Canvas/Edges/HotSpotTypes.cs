/*
 * Declares the contracts for edge connection points. IConnectable is an element that exposes an
 * IEdgeConnector, the connector hands out IHotspot objects by side or any one of them, and each
 * hotspot links back to its connector and its top-level element. An IHotspot computes connection
 * and vector points for a given Edge.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;

namespace LanveRel.Visualization.Canvas.Edges
{
	/// <summary>
	/// Each side is a separate bit, so a location can combine sides (Top | Left = 5); None, 0,
	/// means no side.
	/// </summary>
	[Flags]
	public enum HotSpotLocation : byte
	{
		None = 0,
		Top = 1,
		Bottom = 2,
		Left = 4,
		Right = 8,
	}

	public delegate void HotSpotMouseHandler(HotSpotManager manager, HotSpot hotSpot, MouseEventArgs e);

	public interface IConnectable
		: IlmntContainer, Ilmnt, IcanRender, IMouseConsumer, IDrawable, IDisposable
	{
		bool ShowHotSpots { get; }
		IEdgeConnector ConnectionsManager { get; }
	}

	public interface IEdgeConnector
		: IDisposable
	{
		IHotspot GetHotSpot(HotSpotLocation loc);
		HotSpot GetAnyHotSpot();
		IConnectable Host { get; }
		bool AllowDragOut { get; set; }
		bool AllowInput { get; set; }
		bool SingleInput { get; set; }
	}

	public interface IHotspot
		: Ilmnt, IcanRender, IMouseConsumer, IDrawable, IDisposable
	{
		Point GetConnectionPoint(Edge edge);
		Point GetVectorPoint(Edge edge, Point location, int delta);
		HotSpotLocation GetHotSpotLocation(Edge edge);
		IEdgeConnector HostingConnectable { get; }
		MovableGraphicElement TopLevelElement { get; }
	}
}
