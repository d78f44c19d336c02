/*
 * Json.NET contracts for a page of list box items. ListBoxItemData describes one entry, and
 * ListBoxData describes a page with its items, end flag, pager message, offset, count, filter flag
 * and error details. Both use opt-in serialization, so only properties marked with JsonProperty
 * reach the JSON, under the names set by PropertyName.
 */
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json;
using Prism.Web.AppServices;
// (namespace Prism.Web.AppServices.Protocol is declared nowhere and nothing from it is used) using Prism.Web.AppServices.Protocol;

namespace Maestro.Server.Protocols
{
    [JsonObject(MemberSerialization.OptIn)]
    public class ListBoxItemData
    {
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "style")]
        public Dictionary<string, object> Style { get; set; }

        /// <summary>
        /// Nullable, so it is left out of the JSON when null. Selected is a plain bool and is
        /// always written.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "isAll")]
        public bool? IsAll { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "text")]
        public string Text { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "value")]
        public string Value { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "selected")]
        public bool Selected { get; set; }

        /// <summary>
        /// Throws on malformed JSON and returns null for the literal null.
        /// </summary>
        public static ListBoxItemData FromJson(string messageJson)
        {
            return JsonConvert.DeserializeObject<ListBoxItemData>(messageJson);
        }

        public static string ToJson(ListBoxItemData message)
        {
            return JsonConvert.SerializeObject(message);
        }

        public string ToJson()
        {
            return ToJson(this);
        }
    }

    [JsonObject(MemberSerialization.OptIn)]
    public class ListBoxData
    {

        /// <summary>
        /// Serialized under the name ListBoxItemData, not Items.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "ListBoxItemData")]
        public ListBoxItemData[] Items { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "EndOfItems")]
        public bool EndOfItems { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "Message")]
        public string Message { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "PageOffset")]
        public int PageOffset { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "NumberOfItems")]
        public int NumberOfItems { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "FilterResults")]
        public bool FilterResults { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "Error")]
        public bool Error { get; set; }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "ErrorMessage")]
        public string ErrorMessage { get; set; }

        public static ListBoxData FromJson(string messageJson)
        {
            return JsonConvert.DeserializeObject<ListBoxData>(messageJson);
        }

        /// <summary>
        /// Serializes its argument rather than this instance; WriteJson() passes this.
        /// </summary>
        public string ToJson(ListBoxData message)
        {
            return JsonConvert.SerializeObject(message);
        }

        public string WriteJson()
        {
            return ToJson(this);
        }

        /// <summary>
        /// Writes compact JSON straight to the stream. Disposing the JSON writer and the
        /// StreamWriter closes the stream, so nothing more can be written to it afterwards.
        /// </summary>
        public void WriteJson(Stream stream)
        {
            using (var w = new StreamWriter(stream))
            using (var jw = new JsonTextWriter(w))
            {
                jw.Formatting = Formatting.None;

                var seralizer = new JsonSerializer();
                seralizer.Serialize(jw, this);
            }
        }

        /// <summary>
        /// Items stays null and is omitted, while the other bool and int properties are written
        /// with their defaults.
        /// </summary>
        public static ListBoxData RaiseError(string message)
        {
            return new ListBoxData
            {
                Error = true,
                ErrorMessage = message
            };
        }
    }
}
