using System;
using System.Drawing;

namespace Prism.Runtime.Common.DragAndDrop
{
    /// <summary>
    /// The graph element class use for the drag n drop
    /// </summary>
    public class ElementDragData
    {
        private Size oSize;
        private System.Type oType;
        private object oAdditionalInfo;
        private int _appearance;
        
        /// <summary>
        /// Initializes a new ElementDragData instance with the given size and type.
        /// </summary>
        /// <param name="s">
        /// The desired size of the extended graph element in canvas coordinates.
        /// </param>
        /// <param name="type">
        /// The type of the extended graph element.
        /// </param>
        /// <param name="appearance"></param>
        /// <param name="additionalInfo"></param>
        public ElementDragData(Size s, Type type, int appearance, object additionalInfo)
        {
            _appearance = appearance;
            oAdditionalInfo = additionalInfo;
            oType = type;
            oSize = s;
        }

        /// <summary>
        /// Gets the appearance id
        /// </summary>
        public int Appearance
        {
            get
            {
                return _appearance;
            }
        }

        /// <summary>
        /// Gets the additional info object assocated with the element
        /// </summary>
        public object AdditionalInfo
        {
            get
            {
                return oAdditionalInfo;
            }
        }

        /// <summary>
        /// Gets the type of the extended graph element
        /// </summary>
        public Type Type
        {
            get
            {
                return oType;
            }
        }

        /// <summary>
        /// Gets the size of the extended graph element
        /// </summary>
        public Size Size
        {
            get
            {
                return oSize;
            }
        }
    }
}
