using System;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Common;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using LanveRel.Visualization.CustomControls;
using Prism.Runtime.Common;
using Prism.Runtime.Common.Controls;
using Prism.Runtime.Common.Timers;

namespace LanveRel.Visualization.Canvas
{
	/// <summary>
	/// State fields of Canvas used by the other Canvas pieces, grouped
	/// by the feature that reads them.
	/// </summary>
	public partial class Canvas
	{
		/// <summary>Dark and light colours of the hatch drawn around the page.</summary>
		public static readonly Color CanvasBackgroundDark = Color.FromArgb(171, 186, 205);
		public static readonly Color CanvasBackgroundLight = Color.FromArgb(196, 209, 226);

		// document and scrolling
		internal Rectangle oDocumentRectangle;
		private Size oCustomScrollArea;
		private bool oDisableSbarsInvalidation;
		private CustomHorizontalScrollbar _hsbar;
		private CustomVerticalScrollbar _vsbar;
		private PageSizeSettings oSizeSettings;
		private Size _printPageSize;
		private bool _isLandscape;
		private bool _showPageBreaks;
		private bool _showPageMargins;
		private bool _drawGridLines;
		private Pen _gridLinesPen;
		private Pen _pageBreaksPen;

		// background, layers, animation
		private Bitmap _backgroundImage;
		private CanvasBackground _backgroundPicture;
		private CanvasImageLayers _imageLayers;
		private Timeline.Timeline _timeline;

		// drawing suspension and canvas snapshot
		private bool oSuspendDrawing;
		private bool _suspendDrawingCancelationPending;
		private Bitmap _capture;
		private bool _capturingCanvas;

		// behaviour switches
		private bool _readOnly;
		private bool _allowResizeDrag = true;
		private bool oMouseDownBringToFront = true;
		private bool oShowContentWhileDragging = true;
		private bool oSupportEdges;
		private bool oEnableEdges;

		// mouse state
		private bool oMouseOver;
		private bool oMouseDown;
		protected internal GraphicElementBase oLastMouseDown;
		internal Point oLastMousePosition;
		private Point oMouseMoveDelta;
		private int _lastmouseDownClickCount;
		private bool _ignoreNextMouseMove;
		private HiPerfTimer _mouseDownTimer;
		private UITimerWorker _delayedMouseMoveTimer;

		// mouse wheel and zoom sessions
		private bool oWheeling;
		private int oAccumelatedWheelDelta;
		private MouseEventArgs oLastMouseWheelArgs;
		private UITimerWorker _mouseWheelTimer;
		private UITimerWorker _zoomSessionTimer;
		private EventHandler _evtEndZoomSession;

		// fly mode (moving the selection with the mouse while Alt is held)
		private bool _supportFlyMode;
		private bool _isFlyMode;
		private bool _isAltDown;
		private Point _lastFlyPosition;
		private Point _flyModeAccDelta;
		private UITimerWorker _altKeyTimer;

		// scroll mode (middle-button panning)
		private bool _scrollMode;
		private Point _scrollModePosition;
		private IScrollable _scrollModeScrollable;
		private Image _scrollModeImage;
		private UITimerWorker _scrollModeTimer;

		// text editing, tooltips, popups
		private CanvasTextBox oTextBox;
		private GraphicElements.RichEdit.RichEditWrap _txTextWrap;
		private TooltipData _currTip;
		private UITimerWorker _toolTipTimer;
		private EventHandler _popupOwnerRefreshCallback;

		/// <summary>Raised after files are dropped on the canvas.</summary>
		public event StringArrayEventHandler FilesDragDropped;

		/// <summary>Raised on every zoom change of a zoom session.</summary>
		public event EventHandler ZoomSessionUpdate;

		/// <summary>
		/// Snapshot of the canvas as it is drawn now; shown while drawing is suspended.
		/// </summary>
		private Bitmap CaptureCanvas()
		{
			if (Width < 1 || Height < 1)
				return null;
			_capturingCanvas = true;
			try
			{
				Bitmap bmp = new Bitmap(Width, Height);
				DrawToBitmap(bmp, new Rectangle(0, 0, Width, Height));
				return bmp;
			}
			finally
			{
				_capturingCanvas = false;
			}
		}
	}
}
