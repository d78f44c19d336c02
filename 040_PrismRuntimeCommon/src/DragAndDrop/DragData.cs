using System;
using System.Drawing;

namespace Prism.Runtime.Common.DragAndDrop
{
    /// <summary>
    /// The data to be transferred for the MouseDragDrop.
    /// </summary>
    public class DragData
    {
        /// <summary>
        /// Set only through DraggedUALElement; none of the constructors set it.
        /// </summary>
        private object draggedUALElement;
        private object oData = null;
        private DataCallbackEventHandler oDataCallbackEventHandler = null;
        private Image oImage = null;
        private IDragSource oDragSource = null;
        private object oAdditionalInfo = null;
        private DragSourceType sourceType;

        private object _dropDestination;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="data"></param>
        public DragData(object data)
        {
            // data may be null, but TypeOfData and IsTypeOf then throw NullReferenceException.
            oData = data;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="element"></param>
        /// <param name="data"></param>
        public DragData(IDragSource element, object data)
        {
            oData = data;
            oDragSource = element;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="element"></param>
        /// <param name="data"></param>
        /// <param name="img"></param>
        public DragData(IDragSource element, object data, Image img)
        {
            oImage = img;
            oData = data;
            oDragSource = element;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="element"></param>
        /// <param name="data"></param>
        /// <param name="img"></param>
        /// <param name="additionalInfo"></param>
        public DragData(IDragSource element, object data, Image img, Object additionalInfo)
            : this(element, data, img)
        {
            oAdditionalInfo = additionalInfo;
        }

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="element"></param>
        /// <param name="data"></param>
        /// <param name="img"></param>
        /// <param name="additionalInfo"></param>
        /// <param name="objectsEventHandler"></param>
        public DragData(IDragSource element, object data, Image img, object additionalInfo, DataCallbackEventHandler objectsEventHandler)
            : this(element, data, img)
        {
            oAdditionalInfo = additionalInfo;
            oDataCallbackEventHandler = objectsEventHandler;
        }

        /// <summary>
        /// Gets and sets the drop destination of the <c>DragData</c>
        /// </summary>
        public object DropDestination
        {
            get { return _dropDestination; }
            set { _dropDestination = value; }
        }

        /// <summary>
        /// Gets and sets the UAL element dragged
        /// </summary>
        public object DraggedUALElement
        {
            get { return draggedUALElement; }
            set { draggedUALElement = value; }
        }

        /// <summary>
        /// Gets the <c>DataCallbackEventHandler</c>
        /// </summary>
        public DataCallbackEventHandler DataCallback
        {
            get { return oDataCallbackEventHandler; }
        }

        /// <summary>
        /// Gets the additional information for the drag as a arbitrary object
        /// </summary>
        public object AdditionalInformation
        {
            get { return oAdditionalInfo; }
        }

        /// <summary>
        /// Gets the drag source object to the <c>DragData</c>
        /// </summary>
        public IDragSource DragSource
        {
            get { return oDragSource; }
        }

        /// <summary>
        /// Gets the image to the <c>DragData</c>
        /// </summary>
        public Image Image
        {
            get { return oImage; }
        }

        /// <summary>
        /// Gets the dragged data to the <c>DragData</c>
        /// </summary>
        public object Data
        {
            get { return oData; }
        }

        /// <summary>
        /// Gets the type of the dragged data
        /// </summary>
        public System.Type TypeOfData
        {
            // Runtime type of the payload; this throws when Data is null.
            get { return oData.GetType(); }
        }

        /// <summary>
        /// Gets and sets the source type of the drag source
        /// </summary>
        public DragSourceType SourceType
        {
            get { return sourceType; }
            set { sourceType = value; }
        }

        /// <summary>
        /// Test if the drag data is of the specified type
        /// </summary>
        /// <param name="type">type to test</param>
        /// <returns>true or false</returns>
        public bool IsTypeOf(Type type)
        {
            // Exact type match only: a derived type or an interface implementation returns false.
            return oData.GetType().Equals(type);
        }
    }
}
