using System;
using System.Drawing;
using System.Windows.Forms;
using LanveRel.Visualization.Canvas.Edges;
using LanveRel.Visualization.Canvas.GraphicElements;
using LanveRel.Visualization.Canvas.Interfaces;
using Prism.Runtime.Common;
using Prism.Runtime.Common.DragAndDrop;

namespace LanveRel.Visualization.Canvas
{
	/// <summary>
	/// Keeps the state of one drag and drop on a canvas: what is dragged (the selection, an edge
	/// end, data of an element, files from outside), where it started, and the drop target under
	/// the mouse. Moving the selection is done on drop by the distance the mouse travelled.
	/// </summary>
	public class DragDropManager : IDisposable
	{
		private Canvas _canvas;
		private DragTypes _type = DragTypes.None;
		private DragData _data;
		private bool _isDragging;
		private bool _allowDrop;
		private Point _startPoint;
		private IDropable _currentDropable;
		private MovableDragElement _focusedMovableDragElement;
		private EndPoint _edgeStartPoint;
		private EndPoint _edgeEndPoint;
		private Timer _timer;

		public DragDropManager(Canvas canvas)
		{
			_canvas = canvas;
		}

		/// <summary>Raised when the mouse button is released after a drag started on this canvas.</summary>
		public event EventHandler MouseUpAfterDrag;

		public bool IsDragging { get { return _isDragging; } }
		public DragTypes CurrentDragType { get { return _type; } }
		public DragData CurrentDragData { get { return _data; } }
		public bool AllowDrop { get { return _allowDrop; } }
		public bool IsDraggingMovables { get { return _isDragging && _type == DragTypes.Movables; } }
		public bool IsDraggingElements { get { return _isDragging && _type == DragTypes.Movables && _focusedMovableDragElement != null; } }
		public bool IsDraggingEdge { get { return _isDragging && _type == DragTypes.Edge; } }
		public bool IsDraggingControlData { get { return _isDragging && _type == DragTypes.Control; } }
		public bool IsDraggingData { get { return _isDragging && (_type == DragTypes.Data || _type == DragTypes.UnknownData); } }

		internal MovableDragElement FocusedMovableDragElement
		{
			get { return _focusedMovableDragElement; }
		}

		/// <summary>The end point of an edge being dragged from its start.</summary>
		public EndPoint EdgeStartPoint
		{
			get { return _edgeStartPoint; }
			set
			{
				_edgeStartPoint = value;
				if (value != null)
					_type = DragTypes.Edge;
			}
		}

		/// <summary>The end point of an edge being dragged from its end.</summary>
		public EndPoint EdgeEndPoint
		{
			get { return _edgeEndPoint; }
			set
			{
				_edgeEndPoint = value;
				if (value != null)
					_type = DragTypes.Edge;
			}
		}

		/// <summary>
		/// Starts dragging data of an element (a list item, a tree node) with WinForms drag and drop.
		/// </summary>
		public void StartDrag(DragData data)
		{
			if (data == null || _isDragging)
				return;
			_type = DragTypes.Data;
			Run(data);
		}

		/// <summary>
		/// Starts dragging the selected elements of the canvas.
		/// </summary>
		public void TriggerSelectionDragStart()
		{
			if (_isDragging || _canvas.Selections.Count == 0)
				return;
			_type = DragTypes.Movables;
			Run(new DragData(_canvas, _canvas.Selections));
		}

		/// <summary>
		/// Starts dragging one movable element (through its header grip).
		/// </summary>
		public void TriggerMovableDragStart(MovableGraphicElement element)
		{
			if (element == null || _isDragging)
				return;
			_type = DragTypes.Movables;
			_focusedMovableDragElement = new MovableDragElement(_canvas, element, false);
			Run(new DragData(_canvas, element));
		}

		private void Run(DragData data)
		{
			_data = data;
			_isDragging = true;
			_startPoint = _canvas.ConvertAbsoluteToCanvas(_canvas.PointToClient(Control.MousePosition));
			try
			{
				DragDropEffects effect = _canvas.DoDragDrop(data, DragDropEffects.All);
				if (effect == DragDropEffects.None)
					CancelOnDragSource();
			}
			finally
			{
				Reset();
				if (MouseUpAfterDrag != null)
					MouseUpAfterDrag(this, EventArgs.Empty);
			}
		}

		/// <summary>
		/// The drag entered the canvas; a drag from outside (files or foreign data) starts here.
		/// </summary>
		public void DragEnterCanvas(DragEventArgs e, Point canvasPoint)
		{
			if (!_isDragging)
			{
				if (e.Data.GetDataPresent(DataFormats.FileDrop))
				{
					_type = DragTypes.Files;
					string[] files = e.Data.GetData(DataFormats.FileDrop) as string[];
					CancelableStringArrayEventArgs args = new CancelableStringArrayEventArgs(files);
					_canvas.OnFilesDragEnter(args);
					_allowDrop = !args.Cancel;
					e.Effect = _allowDrop ? DragDropEffects.Copy : DragDropEffects.None;
					_data = new DragData(files);
					_isDragging = true;
					return;
				}
				_data = e.Data.GetData(typeof(DragData)) as DragData;
				_type = _data == null ? DragTypes.UnknownData : DragTypes.Data;
				_isDragging = true;
			}
			DraggingOverCanvas(canvasPoint);
		}

		/// <summary>
		/// The mouse moved over the canvas while dragging: the drop target under it is asked.
		/// </summary>
		public void DraggingOverCanvas(Point canvasPoint)
		{
			if (_type == DragTypes.Files)
				return;
			if (_type == DragTypes.Movables)
			{
				_allowDrop = true;
				return;
			}
			IDropable dropable = _canvas.ElementsManager.CurrentDropableSubElement as IDropable;
			if (dropable != _currentDropable)
			{
				if (_currentDropable != null)
					_currentDropable.DragLeave();
				_currentDropable = dropable;
				if (_currentDropable != null && _data != null)
					_currentDropable.DragEnter(_data);
			}
			_allowDrop = _currentDropable != null && _currentDropable.Enabled && _data != null && _currentDropable.AllowDrop(_data, canvasPoint);
			if (_allowDrop)
				_currentDropable.DragOver(_data, canvasPoint);
		}

		/// <summary>
		/// The drag left the canvas.
		/// </summary>
		public void DragLeaveCanvas()
		{
			if (_currentDropable != null)
				_currentDropable.DragLeave();
			_currentDropable = null;
			_allowDrop = false;
			if (_type == DragTypes.Files || _type == DragTypes.UnknownData || (_type == DragTypes.Data && _data != null && _data.DragSource != _canvas))
				Reset();
		}

		/// <summary>
		/// Dropped on the canvas: files are handed to FilesDragDropped, the selection is moved by
		/// the distance travelled, data goes to the drop target under the mouse.
		/// </summary>
		public void DragDropOnCanvas(Point canvasPoint)
		{
			try
			{
				switch (_type)
				{
					case DragTypes.Files:
						if (_allowDrop && _data != null)
							_canvas.OnFilesDragDropped(new StringArrayEventArgs(_data.Data as string[]));
						break;
					case DragTypes.Movables:
						_canvas.MoveSelectedElements(canvasPoint.X - _startPoint.X, canvasPoint.Y - _startPoint.Y);
						break;
					default:
						if (_allowDrop && _currentDropable != null && _data != null)
						{
							_data.DropDestination = _currentDropable;
							_currentDropable.DragDrop(_data, canvasPoint);
							if (_data.DragSource != null)
								_data.DragSource.DragDropped(_data);
						}
						break;
				}
			}
			finally
			{
				if (_currentDropable != null)
					_currentDropable.DragLeave();
				Reset();
			}
		}

		/// <summary>
		/// Tells the drag source that its drag was canceled.
		/// </summary>
		public void CancelOnDragSource()
		{
			if (_data != null && _data.DragSource != null)
				_data.DragSource.DragCanceled(_data);
		}

		/// <summary>
		/// Stops the drag delay timer.
		/// </summary>
		public void StopTimer()
		{
			if (_timer != null)
				_timer.Stop();
		}

		private void Reset()
		{
			_isDragging = false;
			_type = DragTypes.None;
			_data = null;
			_allowDrop = false;
			_currentDropable = null;
			if (_focusedMovableDragElement != null)
			{
				_focusedMovableDragElement.Dispose();
				_focusedMovableDragElement = null;
			}
		}

		public void Dispose()
		{
			StopTimer();
			if (_timer != null)
			{
				_timer.Dispose();
				_timer = null;
			}
			Reset();
			_canvas = null;
		}
	}
}
