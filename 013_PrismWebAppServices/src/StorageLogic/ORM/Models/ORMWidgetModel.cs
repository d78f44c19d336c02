/*
 * Wraps a dynamic widget record and exposes its fields as properties that read and write the
 * record directly. UpdateFrom copies title, id, type, options, style, metadata and selection from
 * a WidgetDocumentX onto the record. It turns JSON strings and objects into dynamic values along
 * the way.
 */
#region

using System;
using System.Dynamic;
using Newtonsoft.Json;
using LanveRel.InformationSharing.Documents.Widgets;
using LanveRel.IntelliAppServices.Data;
// (namespace Prism.Runtime.AES.Enumerators is declared nowhere and nothing from it is used) using Prism.Runtime.AES.Enumerators;
using Prism.Service;
using System.Xml.Serialization;

#endregion

namespace Prism.Web.AppServices.StorageLogic.ORM.Models
{
    public class ORMWidgetModel : ORMSharedObjectModel, IWidgetModel
    {
        public ORMWidgetModel( dynamic model ) : base( (object)model )
        {
            type = "widget";
        }

        /// <summary>
        /// A model over a new empty widget object, filled by UpdateFrom.
        /// </summary>
        public ORMWidgetModel() : this( (object)((dynamic)newd.Activate()).widget() )
        {
        }

        public dynamic metadata
        {
            get { return (DynamicModel.metadata); }
            set { DynamicModel.metadata = value; }
        }

        public dynamic selection
        {
            get { return (DynamicModel.selection); }
            set { DynamicModel.selection = value; }
        }

        public dynamic style
        {
            // Creates and stores an empty object on first read, so callers never see null and
            // later reads return that same object.
            get { return (DynamicModel.style ?? (DynamicModel.style = new object())); }
            set { DynamicModel.style = value; }
        }

        public dynamic options
        {
            get { return (DynamicModel.options ?? (DynamicModel.options = new object())); }
            set { DynamicModel.options = value; }
        }

        public String widgetType
        {
            get { return DynamicModel.widgetType; }
            set { DynamicModel.widgetType = value; }
        }

        public IWidgetModel UpdateFrom( IServiceWidget serviceWidget )
        {
            var widget = serviceWidget as WidgetDocumentX;
            // Any other IServiceWidget, or null, leaves the record untouched and returns it
            // unchanged.
            if( widget == null ) return this;

            title = widget.Title;
            did = widget.DID;

            // An empty type is derived from the WidgetTypeTEMPSUPPORT value and written back onto
            // the source widget before being copied.
            if( string.IsNullOrEmpty(widget.Type) ) {
                widget.Type = 
                    ORMDashboardHelper.GetWidgetType(widget.WidgetTypeTEMPSUPPORT);
            }
            widgetType = widget.Type;

            // Null or empty JSON leaves the current options and style in place rather than
            // clearing them.
            if( !string.IsNullOrEmpty( widget.Options ) ) {
                options = widget.Options.JsonToDynamic();
            }

            if( !string.IsNullOrEmpty( widget.Style ) ) {
                style = widget.Style.JsonToDynamic();
            }

            if( widget.Data != null )
            {
                metadata = DynamicMetadataFactory.CreateDynamic( widget.Data, true );
               // Selection is replaced only when a selection panel exists; otherwise any earlier
               // selection stays on the record.
               if( widget.Data.SelectionPanel != null ) {
                   selection = widget.Data.SelectionPanel.ObjectToDynamic();
               }
            }

            return this;
        }
    }
}
