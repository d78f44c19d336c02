/*
 * Carries the drag data, the rectangle being dragged over, the insert preview mode and the layout
 * direction for report drag-over and drop events, all read-only once built. The shorter
 * constructor marks the drag as valid, while the longer one lets the caller pass false.
 */
using System;
using System.Drawing;
using Prism.Runtime.Common.DragAndDrop;

namespace LanveRel.GridServices
{
	public class ReportDragEventArgs : EventArgs
	{
		protected bool isValid = false;
		protected Rectangle dragOverRect;
		protected SlicerInsertMode dragOverMode;
		protected LayoutDirection direction;

		protected DragData dragData;

		public bool IsValid
		{
			get { return isValid; }
		}

		public ReportDragEventArgs(DragData dragData, int x, int y, int width, int height, SlicerInsertMode previewMode, LayoutDirection direction)
			: this(dragData, x, y, width, height, previewMode, direction, true) {}

		public ReportDragEventArgs(DragData dragData, int x, int y, int width, int height, SlicerInsertMode previewMode, LayoutDirection direction, bool isValid)
		{
			// The arguments form the hover rectangle; for example, (10, 20, 100, 18) spans x 10 to
			// 110 and y 20 to 38.
			dragOverRect = new Rectangle(x, y, width, height);
			this.dragOverMode = previewMode;
			this.direction = direction;
			this.dragData = dragData;

			this.isValid = isValid;
		}

		#region Properties
		public Rectangle DragOverRect
		{
			get { return dragOverRect; }
		}
		public SlicerInsertMode DragOverMode
		{
			get { return dragOverMode; }
		}

		public LayoutDirection Direction
		{
			get { return direction; }
		}

		public DragData DragData
		{
			get { return dragData; }
		}
		#endregion
	}
}
