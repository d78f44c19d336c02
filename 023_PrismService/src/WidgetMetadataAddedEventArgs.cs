/*
 * Payload for items added to a widget's metadata, with the fixed name "Widget_ItemsAdded". Built
 * from an IWidgetV2, it keeps only the DID, leaving the id null. When the event has items, it
 * converts them to dynamic form starting at the event's StartIndex.
 */
using LanveRel.IntelliAppServices.Data;
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace Prism.Service
{
    [Serializable]
    [JsonObject(MemberSerialization.OptOut)]
    public class WidgetMetadataAddedEventArgs : WidgetMetadataEventArgs
    {
        public WidgetMetadataAddedEventArgs(string did, string id)
            : base("Widget_ItemsAdded", did, id) { }

        public WidgetMetadataAddedEventArgs(LanveRel.IntelliAppServices.Data.IWidgetV2 w, LanveRel.IntelliAppServices.Data.MetadataAddedArgs iappevent)
            : this(w.DID, null)
        {
            if (iappevent.Items != null)
            {
                this.Items = DynamicMetadataFactory.CreateDynamic(iappevent.Items, iappevent.StartIndex, true);
            }
        }

        [XmlAttribute]
        [JsonProperty]
        public object Items { get; set; }
    }
}
