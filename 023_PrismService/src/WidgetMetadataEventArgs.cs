/*
 * Event payloads for changes to widget metadata: a common base plus replaced, updated and removed
 * variants, each with a fixed event name. Each variant has one constructor taking a DID and id.
 * Each also has one taking an IWidgetV2 and the matching library event, which keeps only the
 * widget's DID, with a null id, and turns the event's items into dynamic objects through
 * DynamicMetadataFactory. A null item in the source event leaves the matching property null.
 */
using Newtonsoft.Json;
using LanveRel.IntelliAppServices.Data;
using System;
using System.Xml.Serialization;

namespace Prism.Service
{
    [Serializable]
    [JsonObject(MemberSerialization.OptOut)]
    public class WidgetMetadataEventArgs : WidgetEventArgs
    {
        /// <summary>
        /// Passes straight through to WidgetEventArgs, giving all metadata events a shared type.
        /// </summary>
        public WidgetMetadataEventArgs(string eventName, string did, string id)
            : base(eventName, did, id)
        {
        }
    }


    [Serializable]
    [JsonObject(MemberSerialization.OptOut)]
    public class WidgetMetadataItemReplacedEventArgs : WidgetMetadataEventArgs
    {
        public WidgetMetadataItemReplacedEventArgs(string did, string id) : base("Widget_ItemReplaced", did, id) { }
               
        public WidgetMetadataItemReplacedEventArgs(LanveRel.IntelliAppServices.Data.IWidgetV2 w, LanveRel.IntelliAppServices.Data.MetadataReplacedArgs iappevent)
            : this(w.DID, null)
        {
            // Previous and new item are converted independently, so a replacement with only one
            // side present still sends that side.
            if (iappevent.PreviousItem != null)
            {
                this.PrevItem = DynamicMetadataFactory.CreateDynamic(iappevent.PreviousItem);
            }

            if (iappevent.NewItem != null)
            {
                this.NewItem = DynamicMetadataFactory.CreateDynamic(iappevent.NewItem);
            }
        }

        [JsonProperty]
        [XmlAttribute]
        public object PrevItem { get; set; }

        [XmlAttribute]
        [JsonProperty]
        public object NewItem { get; set; }
    }

    [Serializable]
    [JsonObject(MemberSerialization.OptOut)]
    public class WidgetMetadataItemUpdatedEventArgs : WidgetMetadataEventArgs
    {
        public WidgetMetadataItemUpdatedEventArgs(string widgetdid, string widgetid) : 
            base("Widget_ItemUpdated", widgetdid, widgetid){}

        public WidgetMetadataItemUpdatedEventArgs( LanveRel.IntelliAppServices.Data.IWidgetV2 w,LanveRel
            .IntelliAppServices.Data.MetadataItemUpdatedArgs iappevent) : 
            this(w.DID,null)
        {  
            // The single item is converted without a start index, as in the replaced event.
            if (iappevent.Item != null)
            {
                this.Item = DynamicMetadataFactory.CreateDynamic(iappevent.Item);
            }
        }


        [JsonProperty]
        [XmlAttribute]
        public object Item{ get; set; }

      
    }

    [Serializable]
    [JsonObject(MemberSerialization.OptOut)]
    public class WidgetMetadataRemovedEventArgs : WidgetMetadataEventArgs
    {
        public WidgetMetadataRemovedEventArgs(string widgetdid,string widgetid):
            base("Widget_ItemsRemoved",widgetdid,widgetid){}

        public WidgetMetadataRemovedEventArgs(LanveRel.IntelliAppServices.Data.IWidgetV2 w, LanveRel
            .IntelliAppServices.Data.MetadataRemovedArgs iappevent) :
            this(w.DID, null)
        {  
            if (iappevent.Items != null)
            {
                // Removed items are converted with the event's StartIndex, the same call form used
                // for added items.
                this.Items = DynamicMetadataFactory.CreateDynamic(iappevent.Items, iappevent.StartIndex, true);
            }
        }

        [XmlAttribute]
        [JsonProperty]
        public object Items { get; set; }
    }


    
}
