/*
 * Wraps a widget's Mongo document, keeping its display parts (metadata, selection, options, style)
 * as raw attributes next to family and widgetType. UpdateFrom copies a service widget's state onto
 * the document in place. It handles only WidgetDocumentX: it parses the options and style JSON
 * strings into BSON documents and turns the data object into metadata and selection.
 */
using System;
using MongoDB.Bson;
using Prism.Service;
using Newtonsoft.Json;
using LanveRel.IntelliAppServices.Data;
using LanveRel.InformationSharing.Documents.Widgets;

namespace Prism.Web.AppServices.StorageLogic.Mongo.Models
{
    /// <summary>
    /// An IWidgetModel implementation for MongoDB
    /// </summary>
    public class MongoWidget : MongoSharedObject, IWidgetModel
    {
        public MongoWidget(BsonDocument document) : base(document)
        {
            // Overwrites any stored type, marking every wrapped document as a widget.
            this.type = "widget";
        }

        public object metadata
        {
            get
            {
                return this["metadata"];
            }
            set
            {
                this["metadata"] = value;
            }
        }

        public object selection
        {
            get
            {
                return this["selection"];
            }
            set
            {
                this["selection"] = value;
            }
        }

        public object options
        {
            get
            {
                return this["options"];
            }
            set
            {
                this["options"] = value;
            }
        }

        public object style
        {
            get
            {
                return this["style"];
            }
            set
            {
                this["style"] = value;
            }
        }

        public string family
        {
            get
            {
                return Get<string>("family");
            }
            set
            {
                this["family"] = value;
            }
        }

        public string widgetType
        {
            get
            {
                return Get<string>("widgetType");
            }
            set
            {
                this["widgetType"] = value;
            }
        }

        public IWidgetModel UpdateFrom(IServiceWidget serviceWidget)
        {
            WidgetDocumentX widget = serviceWidget as WidgetDocumentX;

            // Any other service widget type leaves the document untouched.
            if (widget == null)
            {
                return this;
            }

            // did, title and widgetType are always overwritten, and a null value is stored as BSON
            // null.
            did        = serviceWidget.DID;
            title = widget.Title;
            widgetType = widget.Type;

            // Update options
            if (string.IsNullOrEmpty(widget.Options) == false)
            {
                // Empty or missing options keep the stored value; malformed JSON makes
                // BsonDocument.Parse throw.
                options = BsonDocument.Parse(widget.Options);
            }

            // Update style
            if (string.IsNullOrEmpty(widget.Style) == false)
            {
                style = BsonDocument.Parse(widget.Style);
            }

            if (widget.Data != null)
            {
                // Metadata changes only when Data is present, and selection also needs a
                // SelectionPanel; otherwise the previous values stay.
                metadata = DynamicMetadataFactory.CreateDynamic(widget.Data, true).ToBsonDocument();

                if (widget.Data.SelectionPanel != null)
                {
                    selection = widget.Data.SelectionPanel.ObjectToDynamic().ToBsonDocument();
                }
            }

            // Returns this so the caller can keep chaining on the same model.
            return this;
        }
    }
}
