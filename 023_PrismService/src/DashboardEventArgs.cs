/*
 * Event payload holding only a name. It can be serialized as binary, as JSON with all public
 * members included, or as XML with Name as an attribute.
 */
using Newtonsoft.Json;
using System;
using System.Xml.Serialization;

namespace Prism.Service
{
    [Serializable]
    [JsonObject(MemberSerialization.OptOut)]
    public class DashboardEventArgs : EventArgs
    {
        public DashboardEventArgs(string eventName)
        {
            Name = eventName;
        }

        [XmlAttribute]
        public string Name { get; set; }
    }


}
