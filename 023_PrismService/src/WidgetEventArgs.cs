/*
 * Adds the target widget's DID and id to the named dashboard event. Every widget event type here
 * derives from it, and several pass null for the id when built from a widget object.
 */
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace Prism.Service
{
    [Serializable]
    [JsonObject(MemberSerialization.OptOut)]
    public class WidgetEventArgs : DashboardEventArgs
    {
        public WidgetEventArgs(string eventName, string widgetdid, string widgetid)
            : base(eventName)
        {
            this.widgetdid = widgetdid;
            this.widgetid = widgetid;
        }

        [XmlAttribute]
        public string widgetdid { get; set; }

        [XmlAttribute]
        public string widgetid { get; set; }
    }


}
