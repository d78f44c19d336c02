/*
 * Event data for a widget template drop, passed to the WidgetTemplateDrop event through
 * DNDmanager.OnWidgetTemplateDrop. It carries the host together with an element type string, size,
 * location and extra info. Its two internal constructors fill different fields. The first sets a
 * document type and leaves DragData null. The second sets DragData and leaves the document type at
 * 0. The fields are protected and the properties are read-only, so only this class or a derived
 * one can change the values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using Prism.Dravovex.Managers.DND;
using Prism.Runtime.Common;
using Prism.Runtime.Common.DragAndDrop;
using Prism.Dravovex.Managers.Selection;
using Prism.Dravovex.Controls;
using Prism.Dravovex.Managers.Content;


namespace Prism.Dravovex.Managers.DND
{
    public class WidgetTemplatetArgs : EventArgs
    {
        /// <summary>
        /// The first constructor: DragData stays null, so consumers must check it before use.
        /// </summary>
        internal WidgetTemplatetArgs(UIElement host,string type,Size size, Point location, int docType, string additionalInfo)
        {
            this.oAdditionalInfo = additionalInfo;
            this.oDocType = docType;
            this._host = host;
            this.oType = type;
            this.oSize = size;
            this.oLocation = location;                   
        }

        /// <summary>
        /// The second constructor: oDocType is not assigned, so DocumentType reports 0 for
        /// arguments built this way.
        /// </summary>
        internal WidgetTemplatetArgs(UIElement host, string type,Size size, Point location, string additionalInfo, DragData dragData)
        {
            this.oType = type;
            this.oAdditionalInfo = additionalInfo;
            this._host = host;
            this.oSize = size;
            this.oLocation = location;
            this.oData = dragData;
        }

        protected DragData oData;
        protected UIElement _host;
        protected string oAdditionalInfo;
        protected int oDocType;
        protected string oType;
        protected Point oLocation;
        protected Size oSize;

        public UIElement Host
        {
            get
            {
                return _host;
            }
        }

        public DragData DragData
        {
            get
            {
                return oData;
            }
        }

        /// <summary>
        /// Returns 0 when the arguments were built with the DragData constructor.
        /// </summary>
        public int DocumentType
        {
            get
            {
                return oDocType;
            }
        }

        public string AdditionalInfo
        {
            get
            {
                return oAdditionalInfo;
            }
        }

        public string ElementType
        {
            get
            {
                return oType;
            }
        }

        public Size ElementSize
        {
            get
            {
                return oSize;
            }
        }
        public Point ElementLocation
        {
            get
            {
                return oLocation;
            }
        }

    }

}
