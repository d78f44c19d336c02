/*
 * Json.NET shape for a dashboard ID, a user name and password, and the Encripted and Remember
 * flags. Opt-in serialization limits the JSON to these five properties. NullValueHandling.Ignore
 * only affects the two strings; the int and bool values can't be null, so they are always written.
 */
using Newtonsoft.Json;

namespace Maestro.Server.Protocols
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ClientEnvelope
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "DashboardID")]
        public int DashboardID { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "Password")]
        public string Password { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "UserName")]
        public string UserName { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "Encripted")]
        public bool Encripted { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "Remember")]
        public bool Remember { get; set; }
    }
}
