/*
 * Declares the delegate types used for canvas events, with one argument class for each event kind.
 * All but two follow the (object sender, args) pattern. DrawHandler and GraphicsPathHandler
 * instead type the sender as GraphicElementBase, so handlers get the element without a cast. That
 * reference is why the GraphicElements namespace is imported here.
 */
using LanveRel.Visualization.Canvas.GraphicElements;

namespace LanveRel.Visualization.Canvas.Common
{
	public delegate void AlphaChangedHandler(object sender, AlphaChangedEventArgs e);
	public delegate void AutoScrollHandler(object sender, AutoScrollEventArgs e);
	public delegate void AxisElementChangedHandler(object sender, AxisElementChangedArgs e);
	public delegate void BackColorChangedHandler(object sender, BackColorChangedEventArgs e);
	public delegate void ControlBoxDropHandler(object sender, ControlBoxDropEventArgs e);
	/// <summary>
	/// The sender is the element itself, and the second argument is the ExtendedGraphics to draw
	/// on, not an event-args object.
	/// </summary>
	public delegate void DrawHandler(GraphicElementBase sender, ExtendedGraphics eg);
	public delegate void EIDChangedHandler(object sender, EIDChangedEventArgs e);
	public delegate void EIDSCancelableEventHandler(object sender, CancelableEIDSEventArgs e);
	public delegate void EdgeHandler(object sender, EdgeEventArgs e);
	public delegate void EdgesHandler(object sender, EdgesEventArgs e);
	public delegate void ElementHandler(object sender, ElementEventArgs e);
	public delegate void ElementOrderingEventHandler(object sender, ElementOrderingEventArgs e);
	public delegate void GraphicComboElementHandler(object sender, GraphicComboElementArgs e);
	public delegate void GraphicElementsEIDSEventHandler(object sender, EIDSEventArgs e);
	public delegate void GraphicElementsEventHandler(object sender, GraphicElementsEventArgs e);
	/// <summary>
	/// Like DrawHandler, this takes a GraphicElementBase sender, here paired with GraphicsPathArgs.
	/// </summary>
	public delegate void GraphicsPathHandler(GraphicElementBase sender, GraphicsPathArgs e);
	public delegate void LocationChangedHandler(object sender, LocationChangedEventArgs e);
	public delegate void MouseElementHandler(object sender, MouseElementEventArgs e);
	public delegate void PageSizeChangedHandler(object sender, PageSizeChangedEventArgs e);
	public delegate void PopupCancelEventHandler(object sender, PopupCancelEventArgs e);
	public delegate void PopupClosedEventHandler(object sender, PopupClosedEventArgs e);
	public delegate void RectangleChangedHandler(object sender, RectangleEventArgs e);
	public delegate void SIComboBeforeDropDownHandler(object sender, SIComboBeforeDropDownArgs e);
	public delegate void SIComboBeforeSelectHandler(object sender, SIComboBeforeSelectArgs e);
	public delegate void SIComboSelectionChangedHandler(object sender, SIComboSelectionChangedEventArgs e);
	public delegate void ScaleEventHandler(object sender, ScaleArgs e);
	public delegate void ScrollHandler(object sender, ScrollChangedEventArgs e);
	public delegate void ScrollbarStatusChangedHandler(object sender, ScrollbarStatusChangedEventArgs e);
	public delegate void SelectionChangedEventHandler(object sender, SelectionChangedEventArgs e);
	public delegate void SizeChangedHandler(object sender, SizeChangedEventArgs e);
	public delegate void TextualListItemHandler(object sender, TextualListItemEventArgs e);
	public delegate void TextualListItemsCancelableHandler(object sender, TextualListItemsCancelableArgs e);
	public delegate void TextualListItemsHandler(object sender, TextualListItemsEventArgs e);
	public delegate void TreeCheckChangedHandler(object sender, TreeCheckChangedArgs e);
	public delegate void TreeNodeHandler(object sender, TreeNodeEventArgs e);
	public delegate void TreeSelectionChangedHandler(object sender, TreeSelectionChangedArgs e);
	public delegate void VisibilityChangedHandler(object sender, VisibilityChangedEventArgs e);
	public delegate void ZoomFactorChangedHandler(object sender, ZoomFactorChangedEventArgs e);
}
