/*
 * Reads typed data from a WPF drag-and-drop IDataObject, reaching through to a wrapped Windows
 * Forms DataObject when one is present. GetDraggedData builds on this to unwrap the payload of a
 * DragData and returns it only when it has the requested type.
 */
namespace Prism.Dravovex
{
    using System.Reflection;
    using System.Windows;
    using Prism.Runtime.Common.DragAndDrop;

    public static class DragAndDrop
    {
        public static T GetWithWinformsSupport<T>(IDataObject data)
        {
            if (data == null)
            {
                return default(T);
            }

            // Absent data and data not offered as T both give default(T), so callers can test the
            // result instead of catching.
            if (!data.GetDataPresent(typeof(T)))
            {
                return default(T);
            }

            // Reads the nested "_innerData" fields by reflection to reach a Windows Forms
            // DataObject. This depends on the framework's private layout and throws if the
            // outer field is missing.
            FieldInfo fieldInfo = data.GetType().GetField("_innerData", BindingFlags.NonPublic | BindingFlags.Instance);

            object innerData = fieldInfo.GetValue(data);
            fieldInfo = innerData.GetType().GetField("_innerData", BindingFlags.NonPublic | BindingFlags.Instance);

            System.Windows.Forms.DataObject innerData2 = (fieldInfo == null ? null : fieldInfo.GetValue(innerData)) as System.Windows.Forms.DataObject;

            // No Windows Forms DataObject was found, so the data is read from the WPF object
            // directly.
            if (innerData2 == null)
            {
                return (T)data.GetData(typeof(T));
            }

            return (T)(innerData2.GetData(typeof(T)));
        }

        public static T GetDraggedData<T>(IDataObject data)
        {
            var dragData = GetWithWinformsSupport<DragData>(data);

            if (dragData == null)
            {
                return default(T);
            }

            // A payload of another type gives default(T) instead of an invalid cast.
            if ((dragData.Data is T) == false)
            {
                return default(T);
            }

            return (T)dragData.Data;
        }
    }
}
