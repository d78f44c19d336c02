/*
 * Describes one widget's container for JSON exchange. Opt-in serialization means only DockState,
 * UniqueName, WidgetKey, WidgetInstanceID and Action appear in the JSON. The title, client ID,
 * content and type properties exist only on the server object.
 */
using Newtonsoft.Json;
using Telerik.Web.UI;
using Newtonsoft.Json.Converters;

namespace Maestro.Server.Protocols
{
    [JsonObject(MemberSerialization.OptIn)]
    public class WidgetContainer
    {
        public string Title { get; set; }
        public bool ShowTitle { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "DockState")]
        public DockState DockState { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "UniqueName")]
        public string UniqueName { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "WidgetKey")]
        public string WidgetKey { get; set; }

        public string WidgetUniqueID { get; set; }
        public string WidgetClientID { get; set; }

        /// <summary>
        /// An int, so it is always written, even when it is 0.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "WidgetInstanceID")]
        public int WidgetInstanceID { get; set; }

        public string TitleClientID { get; set; }
        public string TitleDisplayClientID { get; set; }
        public string ContainerID { get; set; }
        public string Content { get; set; }
        public int WidgetType { get; set; }
        public int WidgetContainerID { get; set; }


        /// <summary>
        /// Written as the enum member's name rather than its number, and omitted when null.
        /// </summary>
        [JsonConverter(typeof(StringEnumConverter)),
         JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "Action")]
        public Action? Action { get; set; }
    }
}
