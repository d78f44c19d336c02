/*
 * Declares the core of a custom-drawn, zoomable WinForms canvas control that hosts graphic
 * elements, edges, popups and scrollbars. The constructor sets up painting styles and cursors,
 * then runs a fixed chain of Init_ steps that Dispose mirrors with Dispose_ steps. Geometry goes
 * through two layers: Zoom and DeZoom scale by the current zoom factor, and the Convert methods
 * add scroll position, document origin and centering to map control-client pixels to document
 * coordinates and back. BeginUpdate and EndUpdate bracket bulk changes by resetting the mouse and
 * key session state, selection and focus. Static grid helpers snap sizes and points to multiples
 * of a grid cell.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using DevComponents.DotNetBar;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.Canvas.Edges;
using LanveRel.Visualization.Canvas.Timeline;
using LanveRel.Visualization.CustomControls;
using LanveRel.Visualization.Canvas.Snapping;
using Prism.Runtime.Common;
using Prism.Runtime.AES;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Resources;
using Prism.Runtime.Common.Timers;
using Prism.Runtime.Common.Win32;
using LanveRel.Visualization.Canvas.GraphicElements.RichEdit;

using Prism.Runtime.Common.DragAndDrop;
using StringArrayEventHandler = Prism.Runtime.Common.StringArrayEventHandler;
using CancelableStringArrayEventHandler = Prism.Runtime.Common.CancelableStringArrayEventHandler;
using CancelableEventHandler = Prism.Runtime.Common.CancelableEventHandler;

#pragma warning disable 1591
#pragma warning disable 419

namespace LanveRel.Visualization.Canvas
{
	/// <summary>
	/// A custom drawn control.
	/// </summary>
	public partial class Canvas : UserControl, IDropable, IDragSource, IScrollable
	{
		/// <summary>
		/// Default grid cell in canvas units; it seeds _gridSize and suits the grid helpers below,
		/// where a gridSize of 8 turns 12 into 16.
		/// </summary>
		public const int GridSizeDefault = 8;
		/// <summary>
		/// Public zoom range and step constants; stepping from 0.4 by 0.15 reaches 3.1 after
		/// exactly 18 steps.
		/// </summary>
		public const float _ZoomMin = 0.4f;
		public const float _ZoomMax = 3.1f;
		public const float _ZoomDelta = 0.15f;
		public const float _ZoomDefault = 1f;
		internal const int _elementMargin = 8;
		internal const int _AutoFitPadding = 16;
		internal const short MaxMouseDistWhenDrawing = 16;
		private const int _MinAccumalatedFlyDelta = 4;
		private const int _ScrollbarConstantSize = 16;
		private const int _ScrollbarConstantMargin = 1;
		/// <summary>
		/// The subtractions below evaluate to 497, 73 and 216 for the tooltip intervals, 768 for
		/// the scroll delta limit and 300 for the zoom session interval.
		/// </summary>
		internal const short cTooltipInterval = 800;
		public const int _Tooltip_DefaultInterval = 575 - 78;
		public const int _Tooltip_ImmidiateInterval = 78 - 5;
		public const int _Tooltip_ShortInterval = 305 - 89;
		private const int _MaxScrollModeDeltaValue = 256 * 3;
		internal const int _ZoomSessionInterval = 350 - 50;
		private const int _MinTimedInvalidation = 50;
		private const int _InvalidationTimerInterval = 2;
		/// <summary>
		/// Shared graphics settings exposed as static fields, so every drawing path can configure a
		/// Graphics object the same way.
		/// </summary>
		public static readonly System.Drawing.Drawing2D.CompositingMode CanvasCompositingMode = CompositingMode.SourceOver;
		public static readonly System.Drawing.Drawing2D.CompositingQuality CanvasCompositionQuality = CompositingQuality.AssumeLinear;
		public static readonly System.Drawing.Drawing2D.PixelOffsetMode CanvasPixelOffsetMode = PixelOffsetMode.None;
		public static readonly System.Drawing.Drawing2D.SmoothingMode CanvasSmoothingMode = SmoothingMode.AntiAlias;
		public static readonly System.Drawing.Text.TextRenderingHint CanvasTextRenderingHint = System.Drawing.Text.TextRenderingHint.ClearTypeGridFit;

		/// <summary>
		/// Translucent gray brush with alpha 40, created once for the type and shared by all
		/// instances.
		/// </summary>
		private static readonly Brush _DisabledBrush = new SolidBrush(Color.FromArgb(40, 128, 128, 128));
		private static readonly Color _DefaultBackground = Color.FromArgb(252, 248, 231);
		public static readonly Color ShadowColor = Color.FromArgb(35, 40, 40, 120);
		public static readonly Color ComboPopupBorderColor = Color.FromArgb(51, 84, 126);
		public static readonly Color ComboArrowColor = Color.FromArgb(150, 160, 210);
		public static readonly Color ComboArrowMouseOverColor = Color.FromArgb(160, 180, 212);
		public static readonly Color CanvasGridLinesColor = Color.FromArgb(209, 220, 230);

		/// <summary>
		/// Stays null until assigned elsewhere; Dispose detaches it and clears the reference.
		/// </summary>
		private FocusIndicator _focusIndicator = null;

		#region Fields

		private Prism.Runtime.AES.IntelliTheme.Theme _theme = null;

		private bool oPropagateEvents = true;

		private int _topMargin = 40;
		private int _bottomMargin = 40;
		private int _leftMargin = 40;
		private int _rightMargin = 40;

		/// <summary>
		/// Represent the size of the margin inside the canvas, below the last element.
		/// </summary>
		private int _scrollableSizeElementMargin = 0;
		/// <summary>
		/// Grid cell size used by this instance; it starts from GridSizeDefault.
		/// </summary>
		private int _gridSize = Canvas.GridSizeDefault;

		protected bool _suspendNextMouseDown = false;
		private int _pageMargin = 16;
		private float oZoomFactor = _ZoomDefault;

		private bool _allowFocus = true;
		private bool oAllowZoom = true;


		protected bool _freezeCommandExecution = false;
		private System.Windows.Forms.Cursor _flyModeCursor = null;
		private System.Windows.Forms.Cursor _altModeCursor = null;

		#endregion

		#region Constructor and destructor

		/// <summary>
		/// Sets styles and cursors first, then builds the edges and highlight objects, and then
		/// runs the Init_ chain inside one SuspendLayout/ResumeLayout pair.
		/// </summary>
		public Canvas()
		{
			// Autoscroll and automatic scaling are off because the control lays out its own
			// scrollbars and applies its own zoom factor.
			TabStop = false;
			AutoScroll = false;
			base.AllowDrop = true;
			AutoSize = false;
			AutoScaleMode = AutoScaleMode.None; // Do not allow UserControl.AutoScaleMode logic

			// Stop controls flickering
			SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			// With Opaque, AllPaintingInWmPaint and UserPaint on, the background is never erased
			// separately and all drawing happens in the control's own paint path into the double
			// buffer.
			SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			SetStyle(ControlStyles.CacheText, true);
            SetStyle(ControlStyles.EnableNotifyMessage, false);
            SetStyle(ControlStyles.UserPaint, true);
			SetStyle(ControlStyles.Opaque, true);
			// With ResizeRedraw off, a resize does not invalidate the whole surface by itself, so
			// any repaint after a size change must be requested explicitly.
			SetStyle(ControlStyles.ResizeRedraw, false);
            SetStyle(ControlStyles.SupportsTransparentBackColor, false);

			// Both cursors come from embedded resources in the assembly that defines
			// ResourceExtractor, not from this control's assembly.
			Assembly assembly = Assembly.GetAssembly(typeof (ResourceExtractor));

			// The using block disposes the resource stream once the Cursor has been built from it.
			using (Stream stream = assembly.GetManifestResourceStream("Prism.Runtime.Common.Resources.Images.Cursors.hand_closed.cur"))
			{
				_flyModeCursor = new System.Windows.Forms.Cursor(stream);
			}
			using (Stream stream = assembly.GetManifestResourceStream("Prism.Runtime.Common.Resources.Images.Cursors.hand_open.cur"))
			{
				_altModeCursor = new  System.Windows.Forms.Cursor(stream);
			}

			// Edges and the highlight manager are created before the Init_ methods run, so they
			// already exist while those methods execute.
			SuspendLayout();
			//
			// Opened Edges
			//
			oEdges = new Edges.Edges(this);
			//
			// Highlight manager
			//
			oHighlightMngr = new CanvasHighlight(this);

			// The Init_ steps run in this fixed order, and Dispose tears down the matching parts
			// with the Dispose_ methods.
			Init_ScrollBars();
			Init_Elements();
			Init_Textboxes();
			Init_Popups();
			Init_Timers();
			Init_Drawing();
			Init_ContextMenu();
			Init_ImageLayers();

			// ResumeLayout(false) restores layout without forcing an immediate layout pass.
			ResumeLayout(false);
		}

		/// <summary>
		/// Runs its teardown once: oDisposed blocks later calls, and _disposing is true only while
		/// the managed parts are being released, which IsDisposing reports.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (oDisposed)
				return;

			// When disposing is false, only the base class runs and oDisposed stays false, so a
			// later Dispose(true) still performs the full teardown.
			if (disposing)
			{
				_disposing = true;

				// Timers are disposed first, then the header, hints, textboxes, elements, popups,
				// drawing, image layers and scrollbars.
				Dispose_Timers();
				ElementsManager.CanvasHeader.Dispose();
				Dispose_Hints();
				Dispose_Textboxes();
				Dispose_Elements();
				Dispose_Popups();
				Dispose_Drawing();
				Dispose_ImageLayers();
				Dispose_Scrollbars();
				// The focus indicator, scaler and mouse selection are released last and their
				// fields set to null; Scaler and MouseSelection would lazily create new instances
				// if read again.
				if (_focusIndicator != null)
				{
					_focusIndicator.Dettach();
					_focusIndicator = null;
				}
				if (oScaler != null)
				{
					oScaler.Dispose();
					oScaler = null;
				}
				if (oMouseSelection != null)
				{
					oMouseSelection.Dispose();
					oMouseSelection = null;
				}

				// Marked disposed before the base call, so the guard at the top already holds if
				// base disposal leads back here.
				oDisposed = true;
				_disposing = false;
			}

			base.Dispose(disposing);
		}

		#endregion

		#region Drag and drop

		internal FocusIndicator FocusIndicator
		{
			get { return _focusIndicator; }
		}

		/// <summary>
		/// Virtual hook that always refuses here; container subclasses override it to accept
		/// particular element types.
		/// </summary>
		protected internal virtual bool IsDropAllowed(Type type)
		{
			return false; // Parents handle drop requests .i.e., containers
		}

		#endregion

		#region Mouse Selection

		/// <summary>
		/// Returns the static instance created when the type is first initialized; that instance
		/// runs the full constructor, resource loading and Init_ chain included.
		/// </summary>
		internal static Canvas RenderingCanvas
		{
			get { return _renderingCanvas; }
		}

		/// <summary>
		/// The corner square where the vertical and horizontal scrollbars meet, one pixel smaller
		/// in each direction; both scrollbars must already exist.
		/// </summary>
		protected virtual Rectangle BottomRightRectangle
		{
			get
			{
				return new Rectangle(Width - _vsbar.Width, Height - _hsbar.Height, _vsbar.Width - 1, _hsbar.Height - 1);
			}
		}

		/// <summary>
		/// Created on first access and kept afterwards.
		/// </summary>
		public MouseSelection MouseSelection
		{
			get
			{
				if (oMouseSelection == null) oMouseSelection = new MouseSelection(this);
				return oMouseSelection;
			}
		}

		/// <summary>
		/// Checks the field directly so that querying the state never creates a MouseSelection.
		/// </summary>
		public virtual bool IsMouseSelectionActive
		{
			get { return oMouseSelection != null && oMouseSelection.SelectionActive; }
		}

		#endregion

		#region Scaler

		/// <summary>
		/// Created on first access and kept afterwards, like MouseSelection.
		/// </summary>
		protected internal Scaler Scaler
		{
			get
			{
				if (oScaler == null) oScaler = new Scaler(this);
				return oScaler;
			}
		}

		#endregion

		#region Selections
		public virtual Selections Selections
		{
			get { return oSelections; }
		}

		internal virtual bool IsSingleContainer
		{
			get { return false; }
		}

		#endregion

		#region manager, elements and current element

		/// <summary>
		/// Delegates to the element manager, so it throws if the manager has not been created yet.
		/// </summary>
		public virtual GraphicElementBase CurrentElement
		{
			get { return oManager.CurrentObject; }
		}

		/// <summary>
		/// Returns the current screen location of the canvas, by width and height.
		/// </summary>
		public virtual Rectangle CurrentDisplayRectangleInCanvasWorld
		{
			get
			{
				// The location is the canvas point under the client origin, with scroll, document
				// origin and centering applied; the size is only the dezoomed client size, so an
				// 800x600 client at zoom 2 covers 400x300 canvas units.
				return new Rectangle(
					ConvertAbsoluteToCanvas(Point.Empty),
					ConvertAbsoluteToCanvas(CustomClientSize));
			}
		}

		public virtual Rectangle DocumentRectangle
		{
			get { return oDocumentRectangle; }
		}

		/// <summary>
		/// Returns null rather than throwing while no manager exists.
		/// </summary>
		public virtual MovableGraphicElements Elements
		{
			get { return (oManager != null) ? oManager.Elements : null; }
		}

		public Edges.Edges Edges
		{
			get { return oEdges; }
		}

		#endregion

		#region Freeze

		public bool FreezeCommandExecution
		{
			get { return _freezeCommandExecution; }
			set { _freezeCommandExecution = value; }
		}

		#endregion

		#region scrollable methodes
		public int ScrollableSizeElementMargin
		{
			get { return _scrollableSizeElementMargin; }
			set { _scrollableSizeElementMargin = value; }
		}

		#endregion //scrollable methodes

		#region is disposing // Note this is for internal handling only
		/// <summary>
		/// IsDisposing is true only inside Dispose(true); IsDisposed becomes true only once that
		/// call has finished its own teardown.
		/// </summary>
		public bool IsDisposing
		{
			get { return _disposing; }
		}

		public bool IsDisposed
		{
			get { return oDisposed; }
		}
		#endregion // is disposing

		#region Zoom Session

		/// <summary>
		/// True only while the zoom session timer exists and is running.
		/// </summary>
		public bool IsInZoomSession
		{
			get
			{
				return (_zoomSessionTimer != null && _zoomSessionTimer.Enabled);
			}
		}

		#endregion

		#region focuseless state

		/// <summary>
		/// Changing the value in either direction raises FocuslessStateChanged and repaints;
		/// setting the same value does nothing at all.
		/// </summary>
		public bool FocusLessState
		{
			get { return _focusLessState; }
			set
			{

				if (_focusLessState == value) return;
				_focusLessState = value;

				// This is done to avoid multiple apperences of popups that appear for containers to be disposed
				if (value == true)
				{
					// Entering focusless mode first closes every canvas popup and detaches the
					// header without re-attaching it when the mode is left.
					CloseAllCanvasPopups(MouseButtons.None);
					// This is here to avoid focus movements to popups or header, on "focusless" mode
					oManager.CanvasHeader.Dettach(false);
				}
				// The backing delegate stays null until a handler is added, hence the null check
				// before raising.
				if (_focuslessStateChanged != null)
					_focuslessStateChanged(this, EventArgs.Empty);

				Invalidate();
			}
		}

		private bool _focusLessState = false;

		#endregion

		#region Suspend canvas size recalculation

		/// <summary>
		/// Plain flags read elsewhere; setting them here triggers nothing at once.
		/// </summary>
		public bool SuspendCanvasSizeRecalculation
		{
			get { return oSuspendCanvasSizeRecalculation; }
			set { oSuspendCanvasSizeRecalculation = value; }
		}

		public bool SuspendMessageFilter
		{
			get { return oSuspendMessageFilter; }
			set { oSuspendMessageFilter = value; }
		}

		#endregion

		#region ELement Highliting

		public CanvasHighlight Highlight
		{
			get { return oHighlightMngr; }
		}

		#endregion

		#region Events Propagation

		/// <summary>
		/// The setter always repaints, even when the value is unchanged.
		/// </summary>
		public virtual bool PropagateEvents
		{
			get { return oPropagateEvents; }

			set
			{
				// Turning propagation off while the pointer is over the control sends a
				// mouse-leave, so hover state is not left behind.
				oPropagateEvents = value;

				// If we stop to propagate event then trigger Leave and Desline
				if (!value && MouseOver)
					TriggerMouseLeave(this);
				Invalidate();
			}
		}

		#endregion

		#region Selected Elements

		/// <summary>
		/// Reports 0 when no Selections object exists.
		/// </summary>
		public virtual int SelectedElementsCount
		{
			get	{ return (oSelections != null) ? oSelections.Count : 0; }
		}

		#endregion

		#region Updating

		/// <summary>
		/// The setter writes oIsSuspended directly, independent of BeginUpdate and EndUpdate, which
		/// also set it.
		/// </summary>
		public bool IsSuspended
		{
			get { return oIsSuspended; }
			set { oIsSuspended = value; }
		}

		public bool Updating
		{
			get { return oUpdating; }
		}

		/// <summary>
		/// The flags are plain booleans rather than a counter, so one EndUpdate clears them even
		/// after two BeginUpdate calls; oManager and oSelections must already be set.
		/// </summary>
		public virtual void BeginUpdate()
		{
			// Command execution stays frozen until EndUpdate clears it.
			oUpdating = true;
			oIsSuspended = true;
			_freezeCommandExecution = true;

			// Reset the mouse and key session state
			oLastMouseDown = null;
			oLastMousePosition = Point.Empty;
			oLastMouseWheelArgs = null;
			_flyModeAccDelta = Point.Empty;
			oMovedInKeySession = false;
			oMouseMoveDelta = Point.Empty;
			oMouseDown = false;

			// Every BeginUpdate needs a matching EndUpdate to balance this SuspendLayout.
			SuspendLayout();
			oPropagateEvents = true;
			oManager.CanvasHeader.Dettach(false);
			oSelections.Clear();

			// The current element gets its mouse-leave and the focused element its focus-lost
			// before the references are cleared below; clearing first would skip those
			// notifications.
			if (CurrentElement != null)
				CurrentElement.TriggerMouseLeave(EventArgs.Empty);
			if (FocusedElement != null)
				FocusedElement.TriggerFocusLost(EventArgs.Empty);

			FocusedElement = null;
			oManager.CurrentObject = null;

			// Popups, tooltip and hint are closed last, after selection and focus state have been
			// reset.
			CloseAllCanvasPopups(MouseButtons.None);
			HideTooltip();
			HideHint();
		}

		/// <summary>
		/// Clears only the flags and resumes layout; it does not repaint or restore the selection
		/// or focus cleared by BeginUpdate.
		/// </summary>
		public virtual void EndUpdate()
		{
			oUpdating = false;
			oIsSuspended = false;
			_freezeCommandExecution = false;
			ResumeLayout(false);
		}

		#endregion

		/// <summary>
		/// Backing fields for the properties above; oScaler and oMouseSelection are created lazily
		/// and released in Dispose.
		/// </summary>
		private bool oSuspendCanvasSizeRecalculation = false;
		protected bool oMovedInKeySession = false;
		private bool oSuspendMessageFilter = false;
		private bool oDisposed = false;
		private bool _disposing = false;
		protected bool oUpdating = false;
		private bool oIsSuspended = false;
		private Scaler oScaler;
		private Edges.Edges oEdges;
		private MouseSelection oMouseSelection = null;
		private CanvasHighlight oHighlightMngr;

		#region MyRegion

		/// <summary>
		/// Backing delegates for the explicit events below; add and remove combine or remove
		/// handlers on them, and each stays null until a handler is added.
		/// </summary>
		private EventHandler _focuslessStateChanged;
		private EIDSCancelableEventHandler _mouseDoubleClickOnEmptySpace;
		private PopupClosedEventHandler _popupClosed;
		private EdgesHandler _edgesClosed;
		private EventHandler _edgesClosing;
		private EdgesHandler _edgesOpened;
		private EdgeHandler _edgeClosed;
		private EdgeHandler _edgeOpened;
		private ControlBoxDropHandler _helpManagerActivated;
		private StringArrayEventHandler _clipboardDataChanged;
		private CancelableStringArrayEventHandler _clipboardDataChanging;
		private CancelableEventHandler _dropingHelpManagerDetails;
		private ControlBoxDropHandler _dropHelpManagerDetailsDone;
		private EventHandler _helpManagerDeactivated;
		private ZoomFactorChangedHandler _zoomSessionStarted;
		private ZoomFactorChangedHandler _zoomSessionEnded;
		private EventHandler _minimizeCanvasComplete;
		private System.Windows.Forms.DragEventHandler _invalidDropAttempt;

		/// <summary>
		/// The accessors rebuild the delegate with Delegate.Combine or Delegate.Remove; removing a
		/// handler that was never added leaves the list unchanged.
		/// </summary>
		public event EventHandler FocuslessStateChanged
		{
			add { _focuslessStateChanged = (EventHandler)Delegate.Combine(_focuslessStateChanged, value); }
			remove { _focuslessStateChanged = (EventHandler)Delegate.Remove(_focuslessStateChanged, value); }
		}

		public event EIDSCancelableEventHandler MouseDoubleClickOnEmptySpaceEvent
		{
			add { _mouseDoubleClickOnEmptySpace = (EIDSCancelableEventHandler)Delegate.Combine(_mouseDoubleClickOnEmptySpace, value); }
			remove { _mouseDoubleClickOnEmptySpace = (EIDSCancelableEventHandler)Delegate.Remove(_mouseDoubleClickOnEmptySpace, value); }
		}

		public event PopupClosedEventHandler PopupClosedEvent
		{
			add { _popupClosed = (PopupClosedEventHandler)Delegate.Combine(_popupClosed, value); }
			remove { _popupClosed = (PopupClosedEventHandler)Delegate.Remove(_popupClosed, value); }
		}

		public event EdgesHandler EdgesClosedEvent
		{
			add { _edgesClosed = (EdgesHandler)Delegate.Combine(_edgesClosed, value); }
			remove { _edgesClosed = (EdgesHandler)Delegate.Remove(_edgesClosed, value); }
		}

		public event EventHandler EdgesClosingEvent
		{
			add { _edgesClosing = (EventHandler)Delegate.Combine(_edgesClosing, value); }
			remove { _edgesClosing = (EventHandler)Delegate.Remove(_edgesClosing, value); }
		}

		public event EdgesHandler EdgesOpenedEvent
		{
			add { _edgesOpened = (EdgesHandler)Delegate.Combine(_edgesOpened, value); }
			remove { _edgesOpened = (EdgesHandler)Delegate.Remove(_edgesOpened, value); }
		}

		public event EdgeHandler EdgeClosedEvent
		{
			add { _edgeClosed = (EdgeHandler)Delegate.Combine(_edgeClosed, value); }
			remove { _edgeClosed = (EdgeHandler)Delegate.Remove(_edgeClosed, value); }
		}

		public event EdgeHandler EdgeOpenedEvent
		{
			add { _edgeOpened = (EdgeHandler)Delegate.Combine(_edgeOpened, value); }
			remove { _edgeOpened = (EdgeHandler)Delegate.Remove(_edgeOpened, value); }
		}

		public event ControlBoxDropHandler OnHelpManagerActivatedEvent
		{
			add { _helpManagerActivated = (ControlBoxDropHandler)Delegate.Combine(_helpManagerActivated, value); }
			remove { _helpManagerActivated = (ControlBoxDropHandler)Delegate.Remove(_helpManagerActivated, value); }
		}

		public event StringArrayEventHandler ClipboardDataChanged
		{
			add { _clipboardDataChanged = (StringArrayEventHandler)Delegate.Combine(_clipboardDataChanged, value); }
			remove { _clipboardDataChanged = (StringArrayEventHandler)Delegate.Remove(_clipboardDataChanged, value); }
		}

		public event CancelableStringArrayEventHandler ClipboardDataChanging
		{
			add { _clipboardDataChanging = (CancelableStringArrayEventHandler)Delegate.Combine(_clipboardDataChanging, value); }
			remove { _clipboardDataChanging = (CancelableStringArrayEventHandler)Delegate.Remove(_clipboardDataChanging, value); }
		}

		public event CancelableEventHandler DropingHelpManagerDetails
		{
			add { _dropingHelpManagerDetails = (CancelableEventHandler)Delegate.Combine(_dropingHelpManagerDetails, value); }
			remove { _dropingHelpManagerDetails = (CancelableEventHandler)Delegate.Remove(_dropingHelpManagerDetails, value); }
		}

		public event ControlBoxDropHandler DropHelpManagerDetailsDone
		{
			add { _dropHelpManagerDetailsDone = (ControlBoxDropHandler)Delegate.Combine(_dropHelpManagerDetailsDone, value); }
			remove { _dropHelpManagerDetailsDone = (ControlBoxDropHandler)Delegate.Remove(_dropHelpManagerDetailsDone, value); }
		}

		public event EventHandler OnHelpManagerDeactivatedEvent
		{
			add { _helpManagerDeactivated = (EventHandler)Delegate.Combine(_helpManagerDeactivated, value); }
			remove { _helpManagerDeactivated = (EventHandler)Delegate.Remove(_helpManagerDeactivated, value); }
		}

		public event ZoomFactorChangedHandler ZoomSessionStarted
		{
			add { _zoomSessionStarted = (ZoomFactorChangedHandler)Delegate.Combine(_zoomSessionStarted, value); }
			remove { _zoomSessionStarted = (ZoomFactorChangedHandler)Delegate.Remove(_zoomSessionStarted, value); }
		}

		public event EventHandler MinimizeCanvasComplete
		{
			add { _minimizeCanvasComplete = (EventHandler)Delegate.Combine(_minimizeCanvasComplete, value); }
			remove { _minimizeCanvasComplete = (EventHandler)Delegate.Remove(_minimizeCanvasComplete, value); }
		}

		public event System.Windows.Forms.DragEventHandler InvalidDropAttempt
		{
			add { _invalidDropAttempt = (System.Windows.Forms.DragEventHandler)Delegate.Combine(_invalidDropAttempt, value); }
			remove { _invalidDropAttempt = (System.Windows.Forms.DragEventHandler)Delegate.Remove(_invalidDropAttempt, value); }
		}

		#endregion
		/// <summary>
		/// Fixed offset of (2, 2) in pixels.
		/// </summary>
		internal static readonly Point _EnvHintLocation = new Point(2, 2);

		/// <summary>
		/// Public, non-readonly static field, so any code can replace the instance that
		/// RenderingCanvas returns.
		/// </summary>
		public static Canvas _renderingCanvas = new Canvas();

		private Prism.Runtime.Common.MouseHook _menuMouseHook = null;
		protected bool _isMenuPoppedUp = false;
		private Canvas _currCanvas = null;
		private EventHandler _contextMenuHandler;
		private LanveRel.Visualization.Canvas.Snapping.Snapper _snapper;

		#region Graphic elements layers and managment

		/// <summary>
		/// Selection list that BeginUpdate clears and SelectedElementsCount reads.
		/// </summary>
		private Selections oSelections = null;	// Holds all currently selected
		private CanvasGEManager oManager = null;
        private DragDropManager oDragManager = null;
      
		/// <summary>
		/// Holds the container whose control currently has focus.
		/// </summary>
		private MovableControlContainer _currControlContainer;		// Holds current focused control container

		/// <summary>
		/// Backing delegates for the graphic element events, combined in the same way as the events
		/// above.
		/// </summary>
		private EIDSCancelableEventHandler _canvasClicked;
		private GraphicElementsEIDSEventHandler _graphicElementsDragAttempt;
		private GraphicElementsEventHandler _graphicElementsPositionChanged;
		private GraphicElementsEventHandler _graphicElementsSizeChanged;
		private GraphicElementsEventHandler _graphicElementsLayoutChanged;
		private SelectionChangedEventHandler _selectionChanged;
		private GraphicElementsEIDSEventHandler _deleteKeyPressed;

		//Event handler that warns about clicking on the canvas
		public event EIDSCancelableEventHandler CanvasClicked
		{
			add { _canvasClicked = (EIDSCancelableEventHandler)Delegate.Combine(_canvasClicked, value); }
			remove { _canvasClicked = (EIDSCancelableEventHandler)Delegate.Remove(_canvasClicked, value); }
		}


		//Event handlers that are raised for actions on graphic elemts
		public event GraphicElementsEIDSEventHandler GraphicElementsDragAttempt
		{
			add { _graphicElementsDragAttempt = (GraphicElementsEIDSEventHandler)Delegate.Combine(_graphicElementsDragAttempt, value); }
			remove { _graphicElementsDragAttempt = (GraphicElementsEIDSEventHandler)Delegate.Remove(_graphicElementsDragAttempt, value); }
		}

		public event GraphicElementsEventHandler GraphicElementsPositionChanged
		{
			add { _graphicElementsPositionChanged = (GraphicElementsEventHandler)Delegate.Combine(_graphicElementsPositionChanged, value); }
			remove { _graphicElementsPositionChanged = (GraphicElementsEventHandler)Delegate.Remove(_graphicElementsPositionChanged, value); }
		}

		public event GraphicElementsEventHandler GraphicElementsSizeChanged
		{
			add { _graphicElementsSizeChanged = (GraphicElementsEventHandler)Delegate.Combine(_graphicElementsSizeChanged, value); }
			remove { _graphicElementsSizeChanged = (GraphicElementsEventHandler)Delegate.Remove(_graphicElementsSizeChanged, value); }
		}

		public event GraphicElementsEventHandler GraphicElementsLayoutChanged
		{
			add { _graphicElementsLayoutChanged = (GraphicElementsEventHandler)Delegate.Combine(_graphicElementsLayoutChanged, value); }
			remove { _graphicElementsLayoutChanged = (GraphicElementsEventHandler)Delegate.Remove(_graphicElementsLayoutChanged, value); }
		}

		public event GraphicElementsEIDSEventHandler DeleteKeyPressed
		{
			add { _deleteKeyPressed = (GraphicElementsEIDSEventHandler)Delegate.Combine(_deleteKeyPressed, value); }
			remove { _deleteKeyPressed = (GraphicElementsEIDSEventHandler)Delegate.Remove(_deleteKeyPressed, value); }
		}

		#endregion




		#region Stub

		/// <summary>
		/// Each side is divided by gridSize and rounded on its own. Ratios strictly between -1 and 1
		/// are forced to 0, so anything under one grid cell collapses. With grid 8, 7 becomes 0, 12
		/// becomes 16, and 20 also becomes 16 because halves round to even. gridSize must not be 0.
		/// </summary>
		public static Size FitToGridSize(Size s, int gridSize)
		{
			// Both ratios are computed as float division, so a negative size keeps its sign; with
			// grid 8, a width of -12 gives -1.5, which rounds to -2 and becomes -16.
			float widthRatio = (float)s.Width / (float)gridSize;
			float heightRatio = (float)s.Height / (float)gridSize;

			if (-1 < widthRatio && widthRatio < 1) widthRatio = 0;
			if (-1 < heightRatio && heightRatio < 1) heightRatio = 0;

			// Math.Round here uses rounding to even, so exact halves go to the nearest even
			// multiple of the grid.
			return new Size(
				(int)(Math.Round((double)widthRatio) * gridSize),
				(int)(Math.Round((double)heightRatio) * gridSize));
		}

		/// <summary>
		/// Snaps one value to the nearest grid multiple; with grid 8, 12 gives ratio 1.5, which
		/// rounds to 2 and yields 16, while 4 gives 0.5, which rounds to 0.
		/// </summary>
		public static int FitToGridSize(int v, int gridSize)
		{
			float ratio = (float)v / (float)gridSize;

			if (-1 < v && v < 1) ratio = 0;

			return (int)(Math.Round((double)ratio) * gridSize);
		}

		/// <summary>
		/// Rounds up to the next grid multiple, but a ratio strictly between -1 and 1 becomes 0, so
		/// with grid 8, 5 becomes 0, 9 becomes 16 and -9 becomes -8.
		/// </summary>
		public static int CeilToGridSize(int v, int gridSize)
		{
			float ratio = (float)v / (float)gridSize;

			if (-1 < ratio && ratio < 1) ratio = 0;

			return ((int)Math.Ceiling((double)ratio)) * gridSize;
		}

		/// <summary>
		/// There is no sub-cell guard here, so with grid 8 a width of 5 becomes 8 and 9 becomes 16.
		/// </summary>
		public static Size CeilToGridSize(Size s, int gridSize)
		{
			// Ceiling moves negative values toward zero, so with grid 8 a width of -9 gives
			// -1.125, which rounds up to -1 and yields -8.
			int width = ((int)Math.Ceiling((double)((float)s.Width / (float)gridSize))) * gridSize;
			int height = ((int)Math.Ceiling((double)((float)s.Height / (float)gridSize))) * gridSize;

			return new Size(width, height);
		}

		/// <summary>
		/// Same snapping as the Size overload, applied to coordinates; with grid 8, (7, 20) becomes
		/// (0, 16) and (-12, 3) becomes (-16, 0).
		/// </summary>
		public static Point FitToGridSize(Point p, int gridSize)
		{
			float xRatio = (float)p.X / (float)gridSize;
			float yRatio = (float)p.Y / (float)gridSize;

			if (-1 < xRatio && xRatio < 1) xRatio = 0;
			if (-1 < yRatio && yRatio < 1) yRatio = 0;

			return new Point(
				(int)(Math.Round((double)xRatio) * gridSize),
				(int)(Math.Round((double)yRatio) * gridSize));
		}
		#endregion

		#region Zoom (and DeZoom)
		/// <summary>
		/// Scales from canvas units to screen pixels and rounds to even; at zoom 1.15, 10 gives
		/// 11.5, which becomes 12.
		/// </summary>
		public int Zoom(float val)
		{
			return (int)Math.Round((double)(val * oZoomFactor));
		}
		/// <summary>
		/// The float variants skip rounding, which keeps sub-pixel positions for drawing.
		/// </summary>
		public float ZoomFloat(float val)
		{
			return (float)(val * oZoomFactor);
		}
		public PointF ZoomFloat(float x, float y)
		{
			return new PointF((float)(x * oZoomFactor), (float)(y * oZoomFactor));
		}
		/// <summary>
		/// Inverse of Zoom, dividing by the zoom factor, which must not be 0; at zoom 2, 15 gives
		/// 7.5, which rounds to 8, so Zoom(DeZoom(15)) returns 16, not 15.
		/// </summary>
		public int DeZoom(float val)
		{
			return (int)Math.Round((double)(val / oZoomFactor));
		}
		public float DeZoomFloat(float val)
		{
			return (float)(val / oZoomFactor);
		}

		/// <summary>
		/// Each coordinate is rounded on its own.
		/// </summary>
		public Point Zoom(Point p)
		{
			return new Point(Zoom((float)p.X), Zoom((float)p.Y));
		}
		public PointF ZoomFloat(Point p)
		{
			return new PointF(ZoomFloat((float)p.X), ZoomFloat((float)p.Y));
		}
		public Size Zoom(Size s)
		{
			return new Size(Zoom((float)s.Width), Zoom((float)s.Height));
		}
		public SizeF ZoomFloat(Size s)
		{
			return new SizeF(ZoomFloat((float)s.Width), ZoomFloat((float)s.Height));
		}

		/// <summary>
		/// Location and size are rounded separately, so the right edge can shift; at zoom 1.5, x 1
		/// and width 1 give x 2 and width 2, ending at 4 instead of 3.
		/// </summary>
		public Rectangle Zoom(Rectangle r)
		{
			return new Rectangle(Zoom(r.Location), new Size(Zoom((float)r.Width), Zoom((float)r.Height)));
		}
		public RectangleF ZoomFloat(Rectangle r)
		{
			return new RectangleF(ZoomFloat(r.Location), new SizeF(ZoomFloat((float)r.Width), ZoomFloat((float)r.Height)));
		}


		/// <summary>
		/// Same component-wise rounding as Zoom(Rectangle), with division instead of
		/// multiplication.
		/// </summary>
		public Rectangle DeZoom(Rectangle r)
		{
			return new Rectangle(DeZoom(r.Location), new Size(DeZoom((float)r.Width), DeZoom((float)r.Height)));
		}
		public RectangleF DeZoomFloat(Rectangle r)
		{
			return new RectangleF(DeZoomFloat(r.Location), new SizeF(DeZoomFloat((float)r.Width), DeZoomFloat((float)r.Height)));
		}

		public Point DeZoom(Point p)
		{
			return new Point(DeZoom((float)p.X), DeZoom((float)p.Y));
		}
		public PointF DeZoomFloat(Point p)
		{
			return new PointF(DeZoomFloat((float)p.X), DeZoomFloat((float)p.Y));
		}

		public SizeF DeZoomFloat(Size s)
		{
			return new SizeF(DeZoomFloat((float)s.Width), DeZoomFloat((float)s.Height));
		}
		public Size DeZoom(Size s)
		{
			return new Size(DeZoom((float)s.Width), DeZoom((float)s.Height));
		}
		#endregion

		#region Convert Canvas to Absolute and vice versa

		/// <summary>
		/// Location goes through the full point mapping, while the size is only zoomed, because
		/// scroll and document offsets do not change a size.
		/// </summary>
		public Rectangle ConvertCanvasToAbsolute(Rectangle r)
		{
			return new Rectangle(
				ConvertCanvasToAbsolute(r.Location),
				ConvertCanvasToAbsolute(r.Size));
		}

		public RectangleF ConvertCanvasToAbsoluteFloat(Rectangle r)
		{
			return new RectangleF(
					ConvertCanvasToAbsoluteFloat(r.Location),
					ConvertCanvasToAbsoluteFloat(r.Size));
		}

		/// <summary>
		/// Floors the location and takes the ceiling of the size before mapping; a rectangle at
		/// (2.7, 3.2) sized 4.1 by 5.9 maps as (2, 3) sized 5 by 6.
		/// </summary>
		public Rectangle ConvertCanvasToAbsolute(RectangleF r)
		{
			return new Rectangle(
				ConvertCanvasToAbsolute((int)Math.Floor(r.X), (int)Math.Floor(r.Y)),
				ConvertCanvasToAbsolute(Size.Ceiling(r.Size)));
		}

		/// <summary>
		/// Mirrors ConvertCanvasToAbsolute: the point is fully mapped back and the size only
		/// dezoomed.
		/// </summary>
		public Rectangle ConvertAbsoluteToCanvas(Rectangle r)
		{
			return new Rectangle(
				ConvertAbsoluteToCanvas(r.Location),
				ConvertAbsoluteToCanvas(r.Size));
		}

		public RectangleF ConvertAbsoluteToCanvasFloat(Rectangle r)
		{
			return new RectangleF(
					ConvertAbsoluteToCanvasFloat(r.Location),
					ConvertAbsoluteToCanvasFloat(r.Size));
		}

		public Point ConvertAbsoluteToCanvas(Point p)
		{
			return ConvertAbsoluteToCanvas(p.X, p.Y);
		}

		public PointF ConvertAbsoluteToCanvasFloat(Point p)
		{
			return ConvertAbsoluteToCanvasFloat(p.X, p.Y);
		}

		/// <summary>
		/// A size needs no offsets, so this is only DeZoom.
		/// </summary>
		public Size ConvertAbsoluteToCanvas(Size s)
		{
			return new Size(DeZoom((float)s.Width), DeZoom((float)s.Height));
		}

		public SizeF ConvertAbsoluteToCanvasFloat(Size s)
		{
			return new SizeF(DeZoomFloat((float)s.Width), DeZoomFloat((float)s.Height));
		}


		/// <summary>
		/// A size needs no offsets, so this is only Zoom.
		/// </summary>
		public Size ConvertCanvasToAbsolute(Size s)
		{
			return new Size(Zoom((float)s.Width), Zoom((float)s.Height));
		}

		public SizeF ConvertCanvasToAbsoluteFloat(Size s)
		{
			return new SizeF(ZoomFloat((float)s.Width), ZoomFloat((float)s.Height));
		}

		/// <summary>
		/// Float version of the client-to-document mapping; ConvertCanvasToAbsoluteFloat(int, int)
		/// undoes it step for step.
		/// </summary>
		public virtual PointF ConvertAbsoluteToCanvasFloat(int x, int y)
		{
			Point sPos = CustomScrollPosition;
			// In right-to-left layout the client x is shifted by -17 pixels before dezooming; the
			// inverse adds 17 after zooming.
			int rightBias = (RightToLeft == RightToLeft.Yes) ? -17 : 0;

			// calc statically
			float lineX = (DeZoomFloat(x - Zoom((float)sPos.X) + rightBias) + oDocumentRectangle.X);
			// Document y equals (client y - zoomed scroll y) / zoom + document top; with zoom 2,
			// scroll 0 and top 0, a client y of 100 maps to 50.
			float lineY = (DeZoomFloat(y - Zoom((float)sPos.Y)) + oDocumentRectangle.Y);

			Size s = CustomClientSize;
			// With a scrollbar disabled and SizeSettings not in AutoSize, the document is centered
			// on that axis, so half the spare client space is removed first; with a client width
			// of 800, a zoomed document width of 600 and zoom 1, x shifts by 100.
			if (_vsbar == null || !_vsbar.Enabled)
				if (SizeSettings != null && !SizeSettings.AutoSize)
					lineY -= DeZoomFloat((s.Height - Zoom((float)oDocumentRectangle.Height)) / 2f);
			if (_hsbar == null || !_hsbar.Enabled)
				if (SizeSettings != null && !SizeSettings.AutoSize)
					lineX -= DeZoomFloat((s.Width - Zoom((float)oDocumentRectangle.Width)) / 2f);

			// The vertical bar governs y and the horizontal bar governs x.
			return new PointF(lineX, lineY);
		}


		/// <summary>
		/// Integer version of the same mapping; each DeZoom rounds, so results can differ by one
		/// unit from the float version.
		/// </summary>
		public virtual Point ConvertAbsoluteToCanvas(int x, int y)
		{
			Point sPos = CustomScrollPosition;
			int rightBias = (RightToLeft == RightToLeft.Yes) ? -17 : 0;

			// calc statically
			int lineX = (DeZoom((float)(x - Zoom((float)sPos.X) + rightBias)) + oDocumentRectangle.X);
			int lineY = (DeZoom((float)(y - Zoom((float)sPos.Y))) + oDocumentRectangle.Y);

			Size s = CustomClientSize;
			// The spare space is halved with integer division before DeZoom, so an odd difference
			// such as 201 is treated as 100 here but 100.5 in the float path.
			if (_vsbar == null || !_vsbar.Enabled)
				if (SizeSettings != null && !SizeSettings.AutoSize)
					lineY -= DeZoom((s.Height - Zoom((float)oDocumentRectangle.Height)) / 2);
			if (_hsbar == null || !_hsbar.Enabled)
				if (SizeSettings != null && !SizeSettings.AutoSize)
					lineX -= DeZoom((s.Width - Zoom((float)oDocumentRectangle.Width)) / 2);

			return new Point(lineX, lineY);
		}
        

		/// <summary>
		/// Delegates to the integer overload ConvertCanvasToAbsolute(int, int).
		/// </summary>
		public Point ConvertCanvasToAbsolute(Point p)
		{
			return ConvertCanvasToAbsolute(p.X, p.Y);
		}

		public PointF ConvertCanvasToAbsoluteFloat(Point p)
		{
			return ConvertCanvasToAbsoluteFloat(p.X, p.Y);
		}

		/// <summary>
		/// The PointF overload passes float coordinates into the (int, int) overload, so they are
		/// truncated toward zero first; 10.9 is handled as 10.
		/// </summary>
		public PointF ConvertCanvasToAbsoluteFloat(PointF p)
		{
			return ConvertCanvasToAbsoluteFloat(p.X, p.Y);
		}

		/// <summary>
		/// Inverse of ConvertAbsoluteToCanvasFloat: client x equals (document x - document left +
		/// scroll x) * zoom; with zoom 2, left 0 and scroll 0, 50 maps back to 100.
		/// </summary>
		public virtual PointF ConvertCanvasToAbsoluteFloat(int x, int y)
		{
			Point sPos = CustomScrollPosition;

			float lineX = ZoomFloat((float)(x - oDocumentRectangle.X + sPos.X));
			float lineY = ZoomFloat((float)(y - oDocumentRectangle.Y + sPos.Y));

			// Added after zooming, undoing the -17 that the forward mapping applies before
			// dezooming.
			if (RightToLeft == RightToLeft.Yes)
				lineX += 17f;

			Size s = CustomClientSize;
			// Adds back the half of the spare space that the forward mapping removes when a bar is
			// disabled and the document is not auto-sized; here no rounding applies.
			if (_hsbar == null || !_hsbar.Enabled)
				if (SizeSettings != null && !SizeSettings.AutoSize)
					lineX += (s.Width - Zoom((float)oDocumentRectangle.Width)) / 2f;
			if (_vsbar == null || !_vsbar.Enabled)
				if (SizeSettings != null && !SizeSettings.AutoSize)
					lineY += (s.Height - Zoom((float)oDocumentRectangle.Height)) / 2f;

			return new PointF(lineX, lineY);
		}
		#endregion
	}
}
