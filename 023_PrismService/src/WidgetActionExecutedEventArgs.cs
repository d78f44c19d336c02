/*
 * Event payload with the fixed name "Widget_ActionExecuted". It carries a widget's DID and id
 * together with an arbitrary action result object.
 */
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace Prism.Service
{
    [Serializable]
    [JsonObject(MemberSerialization.OptOut)]
    public class WidgetActionExecutedEventArgs : WidgetEventArgs
    {
        public WidgetActionExecutedEventArgs(string did, string id, object result)
            : base("Widget_ActionExecuted", did, id)
        {
            this.result = result;
        }

        [XmlAttribute]
        public object result { get; set; }
    }

   
}
