using System;
using System.Windows.Forms;

namespace Prism.Runtime.Common.Controls
{
	/// <summary>
	/// A control that takes part in Prism drag and drop: it is handed the drag events of the
	/// window it sits in. ControlDragOver answers whether the data can be dropped there.
	/// </summary>
	public interface IPrismDroppableControl
	{
		void ControlDragDrop(object sender, DragEventArgs e);

		bool ControlDragOver(object sender, DragEventArgs e);

		void ControlDragEnter(object sender, DragEventArgs e);

		void ControlDragLeave(EventArgs e);
	}
}
