/*
 * Payload with the fixed name "Widget_SelectionChanged". It carries the widget's DID and id, the
 * Change and Source strings, and the selection object.
 */
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace Prism.Service
{
    [Serializable]
    [JsonObject(MemberSerialization.OptOut)]
    public class WidgetSelectionChangedEventArgs : WidgetEventArgs
    {
        public WidgetSelectionChangedEventArgs(string did, string id, string change, string source, object selection)
            : base("Widget_SelectionChanged", did, id)
        {
            this.Change = change;
            this.Source = source;
            this.Selection = selection;
        }

        [XmlAttribute]
        public string Source { get; set; }

        [XmlAttribute]
        public string Change { get; set; }
        [XmlAttribute]
        public object Selection { get; set; }
    }

}
