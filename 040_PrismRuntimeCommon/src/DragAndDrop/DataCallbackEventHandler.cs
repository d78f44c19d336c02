using System;

namespace Prism.Runtime.Common.DragAndDrop
{
    /// <summary>
    /// Callback a <see cref="DragData"/> carries so that the drop target can ask the drag source
    /// for more data about the dragged objects.
    /// </summary>
    public delegate void DataCallbackEventHandler(object sender, DataCallbackEventArgs e);

    public class DataCallbackEventArgs : EventArgs
    {
        public DataCallbackEventArgs(object data)
        {
            Data = data;
        }

        /// <summary>The objects the callback works on; the source may replace them.</summary>
        public object Data { get; set; }
    }
}
