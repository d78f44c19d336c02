/*
 * Collects the contracts that canvas elements and hosts implement. They cover drawing, mouse
 * input, dragging and scaling, drop targets, capture and rendering, and the pairing of an element
 * visual with its host. IMovableElement and IScalableElement both extend ISnapable, and
 * ICanvasHeaderOwner combines scaling, moving and snapping. IElementVisual and IElementHostVisual
 * point at each other through Host and Content, and both receive the same command and context
 * notifications.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;

namespace LanveRel.Visualization.Canvas.Interfaces
{
	/// <summary>
	/// Top, Base and FromRightToLeft all equal Horizontal (1); only Vertical is 0.
	/// </summary>
	public enum HeaderOrientation : byte
	{
		Vertical = 0,
		Horizontal = 1,
		// Other names callers use.
		Top = Horizontal,
		Base = Horizontal,
		FromRightToLeft = Horizontal

	}

	public interface IAutoScrollOwner
	{
		bool AllowScroll(Prism.Runtime.Common.Drawing.Directions type);
	}

	public interface IAutoSize
	{
		Prism.Runtime.Base.AutoSizeTypes AutoSize { get; set; }
		void TryToFitContent();
	}

	public interface ICanvasHeaderOwner
		: IScalableElement, IMovableElement, ISnapable
	{
		bool IsCanvasHeaderEnabled { get; set; }
		Canvas Canvas { get; }
		HeaderOrientation HeaderOrientation { get; }
		List<string> HeaderButtonsKeys { get; }
		bool CanLoadHeaderButton(CanvasHeader.HeaderButtonBase button);
		event SizeChangedHandler SizeChanged;
		event LocationChangedHandler LocationChanged;
		void Invalidate();
		bool Enabled { get; }
		Point CanvasWorldLocation { get; }
		GraphicsPath GraphicsPath { get; }
	}

	public interface ICapturable
	{
		Rectangle LocalCaptureRectangle { get; }
		void CaptureGraphics(ExtendedGraphics eg);
		Size AbsoluteCaptureSize { get; }
	}

	public interface IContainableControl
	{
		void ForcePaint(ExtendedGraphics eg, Rectangle clipRec);
	}

	public interface IContextMenuOwner
	{
		Prism.Runtime.Common.Menus.ItemsCollection ContextMenu { get; }
		bool OnMenuItemExecuted(object sender, EventArgs args);
	}

	/// <summary>
	/// A single drawing entry point, required by IConnectable, IHotspot, IGraphicalComboElement and
	/// IComboContainedView.
	/// </summary>
	public interface IDrawable
	{
		void Draw(ExtendedGraphics eg);
	}

	/// <summary>
	/// Only DragEnter lacks a mouse position, and only DragLeave lacks the drag data. Enabled is
	/// settable here, while ICanvasHeaderOwner exposes it read-only.
	/// </summary>
	public interface IDropable
	{
		bool Enabled { get; set; }
		bool AllowDrop(Prism.Runtime.Common.DragAndDrop.DragData dd, Point mousePos);
		void DragOver(Prism.Runtime.Common.DragAndDrop.DragData dd, Point mousePos);
		void DragEnter(Prism.Runtime.Common.DragAndDrop.DragData dd);
		void DragLeave();
		void DragDrop(Prism.Runtime.Common.DragAndDrop.DragData dd, Point mousePos);
	}

	/// <summary>
	/// The host side of the pair with IElementVisual. Content holds the hosted visual, and Locked,
	/// Freezed, Title and StateElement are settings at host level. RenderToBitmap takes explicit
	/// layers and a theme, while RenderToMetafile takes no arguments.
	/// </summary>
	public interface IElementHostVisual
	{
		IElementVisual Content { get; set; }
		void HandleGainContext();
		void HandleLostContext();
		void HandleCommandBeforeExecution(Prism.Runtime.AES.Commands.ICommand command, Prism.Runtime.AES.CommandBeforeExecutionArgs e);
		void HandleCommandAfterExecution(Prism.Runtime.AES.Commands.ICommand command, Prism.Runtime.AES.CommandEventArgs e);
		bool Locked { get; set; }
		string Title { get; set; }
		bool Freezed { get; set; }
		void Dispose();
		bool Disposed { get; }
		void Invalidate();
		void ResizeTo(Size s);
		void MoveTo(Point p);
		GraphicElements.StateElement.StateElement StateElement { get; set; }
		Canvas Canvas { get; }
		Rectangle Bounds { get; }
		Image RenderToBitmap(GraphicElementsCollection layers, Prism.Runtime.AES.IntelliTheme.Theme theme);
		Metafile RenderToMetafile();
		GraphicElementBase TopLayerElement { get; set; }
	}

	/// <summary>
	/// The content side of the pair. Host points back, and the attach, detach and post-creation
	/// hooks come on top of the command and context hooks it shares with the host.
	/// </summary>
	public interface IElementVisual
		: Prism.Runtime.AES.IntelliTheme.IThemedVisual
	{
		IElementHostVisual Host { get; set; }
		Prism.Runtime.AES.Documents.IContext Document { get; }
		Prism.Runtime.AES.Host.Environment Environment { get; }
		bool Freezed { get; set; }
		void HandleAfterAttachedToCanvas();
		void HandleBeforeDettachedFromCanvas();
		void HandlePostCreation();
		void HandleCommandBeforeExecution(Prism.Runtime.AES.Commands.ICommand command, Prism.Runtime.AES.CommandBeforeExecutionArgs e);
		void HandleCommandAfterExecution(Prism.Runtime.AES.Commands.ICommand command, Prism.Runtime.AES.CommandEventArgs e);
		void HandleGainContext();
		void HandleLostContext();
	}

	public interface IGraphicalComboElement
		: IDrawable
	{
		Size Size { get; }
	}

	/// <summary>
	/// A read-only display item with text, an image, an int Type and an untyped Tag.
	/// </summary>
	public interface IItem
	{
		object Tag { get; }
		Image Image { get; }
		string Text { get; }
		int Type { get; }
	}

	public interface IMinimizableElement
	{
		int MinWidth { get; }
	}

	/// <summary>
	/// Callers push mouse input through these Trigger methods. Enter and Leave take plain
	/// EventArgs, while move, down, up and hover carry MouseEventArgs with position and buttons.
	/// </summary>
	public interface IMouseConsumer
	{
		bool MouseOver { get; }
		void TriggerMouseEnter(EventArgs e);
		void TriggerMouseLeave(EventArgs e);
		void TriggerMouseMove(MouseEventArgs e);
		void TriggerMouseDown(MouseEventArgs e);
		void TriggerMouseUp(MouseEventArgs e);
		void TriggerMouseHover(MouseEventArgs e);
	}

	public interface IMovableElement
		: ISnapable
	{
		bool IsDragged { get; }
		event EventHandler DragStart;
		event EventHandler DragEnd;
		event EventHandler Dragging;
	}

	/// <summary>
	/// A page-level surface that is also IXmlAble. ConvertAbsoluteToCanvas maps a raw x, y to a
	/// canvas Point, GetElements takes a clip rectangle, and Render takes an array of element ids.
	/// </summary>
	public interface IPageVisual
		: Prism.Runtime.Base.ObjectModel.IXmlAble
	{
		bool HasFocusedTextbox { get; }
		int GridSize { get; }
		bool HasElements { get; }
		bool IsMouseOver { get; }
		Point RelativeMouseCoord { get; }
		Point ConvertAbsoluteToCanvas(int x, int y);
		List<IElementVisual> GetElements(Rectangle cliprect);
		void CreateElements();
		void SetZOrder(string id, int newindex);
		void Dispose();
		Bitmap Render(string[] eids);
		void HandleGainContext();
		void HandleLostContext();
		void HandleCommandBeforeExecution(Prism.Runtime.AES.Commands.ICommand command, Prism.Runtime.AES.CommandBeforeExecutionArgs e);
		void HandleCommandAfterExecution(Prism.Runtime.AES.Commands.ICommand command, Prism.Runtime.AES.CommandEventArgs e);
	}

	public interface IReadonlyCanvasElement
	{
		bool ReadOnlyWhenCanvasIs { get; }
	}

	/// <summary>
	/// GetLocation is a read-only property and SetLocation is a method, so the pair cannot be used
	/// as a single settable property.
	/// </summary>
	public interface IRelocatable
	{
		Point GetLocation { get; }
		void SetLocation(Point p);
	}

	/// <summary>
	/// Exposes the bounds both as Location and Size and as X, Y, Width and Height, so an
	/// implementation must keep both views and Bounds consistent. Scaling goes through
	/// OnScaleStarted, then OnScaled with the new location and size, then OnScaleEnded, alongside
	/// the ScaleStart, Scaling and ScaleEnd events. MinSize, MaxSize and the Allow flags are the
	/// limits a scaler can read.
	/// </summary>
	public interface IScalableElement
		: ISnapable
	{
		bool Locked { get; set; }
		bool ProportionalResize { get; }
		float ProportionalRatio { get; }
		bool AllowVerticalScale { get; }
		bool AllowHorizontalScale { get; }
		bool IsScaling { get; }
		Size MaxSize { get; }
		Size MinSize { get; }
		Size Size { get; set; }
		Point Location { get; set; }
		int X { get; set; }
		int Y { get; set; }
		int Width { get; set; }
		int Height { get; set; }
		Rectangle Bounds { get; }
		void OnScaleStarted(ScaleArgs e);
		void OnScaled(Point location, Size size);
		void OnScaleEnded();
		event EventHandler Scaling;
		event EventHandler ScaleEnd;
		event ScaleEventHandler ScaleStart;
	}
}
