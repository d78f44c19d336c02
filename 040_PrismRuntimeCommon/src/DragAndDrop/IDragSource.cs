/*
 * Tells a drag's source whether the drag ended in a drop or a cancel.
 */
namespace Prism.Runtime.Common.DragAndDrop
{
	public interface IDragSource
	{
		void DragDropped(DragData dd);

		void DragCanceled(DragData dd);
	}
}
