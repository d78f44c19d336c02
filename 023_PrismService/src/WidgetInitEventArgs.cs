/*
 * Carries a widget's description for initialization events: type, title, options, style, metadata
 * and selection, the last four as dynamic objects. One constructor takes ready-made values. The
 * other derives them from an IServiceWidget, parsing its Style and Options JSON strings and
 * building metadata and selection from its Data.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using LanveRel.IntelliAppServices.Data;
using System;
using System.Dynamic;
using System.Xml.Serialization;

namespace Prism.Service
{
    [Serializable]
    [JsonObject(MemberSerialization.OptOut)]
    public class WidgetInitEventArgs : WidgetEventArgs
    {
        public WidgetInitEventArgs(string eventName, string did, string id, string type, string title, 
            System.Dynamic.obj options, System.Dynamic.obj style, System.Dynamic.obj metadata)
            : base(eventName, did, id)
        {
            this.metadata = metadata;
            this.style = style;
            this.options = options;
            this.title = title;
            this.widgetType = type;
        }
        /// <summary>
        /// The widget id is left null here, so only the DID identifies the widget.
        /// </summary>
        public WidgetInitEventArgs(string eventName, IServiceWidget widget)
            : base(eventName, widget.DID, null)
        {
            this.title = widget.Title;
            this.widgetType = widget.Type;

            // A null or empty Style leaves style null instead of parsing an empty string.
            if (!string.IsNullOrEmpty(widget.Style))
            {
                this.style = System.Dynamic.obj.FromJson(widget.Style);
            }


            if (!string.IsNullOrEmpty(widget.Options))
            {
                this.options = System.Dynamic.obj.FromJson(widget.Options);

                // The tooltip is merged into options only when Options exists, so a widget with a
                // tooltip but no options sends no tooltip.
                if (!string.IsNullOrEmpty(widget.Tooltip))
                {
                    this.options.Set("tooltip", widget.Tooltip);
                }
            }

            if (widget.Data != null)
            {
                this.metadata = DynamicMetadataFactory.CreateDynamic(widget.Data, true);

                // Selection is set only when both Data and its SelectionPanel are present; the
                // first constructor never sets it.
                if (widget.Data.SelectionPanel != null)
                {
                    this.selection = Newtonsoft.Json.JsonExtensions.ObjectToDynamic(widget.Data.SelectionPanel);
                }
            }
        }

        [XmlAttribute]
        public System.Dynamic.obj selection { get; set; }

        [XmlAttribute]
        public System.Dynamic.obj metadata { get; set; }

        [XmlAttribute]
        public System.Dynamic.obj options { get; set; }

        [XmlAttribute]
        public System.Dynamic.obj style { get; set; }

        [XmlAttribute]
        public string widgetType { get; set; }

        [XmlAttribute]
        public string title { get; set; }
    }


}
