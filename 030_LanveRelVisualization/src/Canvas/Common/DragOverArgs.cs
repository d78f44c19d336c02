using System;
using Prism.Runtime.Common.DragAndDrop;

namespace LanveRel.Visualization.Canvas.Common
{
	/// <summary>
	/// Raised while data is dragged over a list; a handler sets Cancel to refuse the drop.
	/// </summary>
	public class DragOverArgs : EventArgs
	{
		private readonly DragData _data;

		public DragOverArgs(DragData data)
		{
			_data = data;
		}

		public DragData Data
		{
			get { return _data; }
		}

		public bool Cancel { get; set; }
	}

	public delegate void DragOverHandler(object sender, DragOverArgs e);
}
