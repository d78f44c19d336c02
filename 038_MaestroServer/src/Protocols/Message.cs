/*
 * Json.NET message with a name, a state, a data string, error text and a success flag, each held
 * in a private backing field. Opt-in serialization writes exactly these five properties. Null
 * strings are left out, while Successful is always written. FromJson and both ToJson overloads
 * convert whole messages to and from text.
 */
using Newtonsoft.Json;

namespace Maestro.Server.Protocols
{
    [JsonObject(MemberSerialization.OptIn)]
    public class Message
    {
        private string _name;
        private string _state;
        private string _data;
        private string _error;
        private bool _successful;

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "Name")]
        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "State")]
        public string State
        {
            get { return _state; }
            set { _state = value; }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "Data")]
        public string Data
        {
            get { return _data; }
            set { _data = value; }
        }

        /// <summary>
        /// The JSON name is ErrorMessage, so clients see that key rather than Error.
        /// </summary>
        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "ErrorMessage")]
        public string Error
        {
            get { return _error; }
            set { _error = value; }
        }

        [JsonProperty(NullValueHandling = NullValueHandling.Ignore, PropertyName = "Successful")]
        public bool Successful
        {
            get { return _successful; }
            set { _successful = value; }
        }

        /// <summary>
        /// Fields missing from the JSON keep their defaults: null strings and false.
        /// </summary>
        public static Message FromJson(string messageJson)
        {
            return JsonConvert.DeserializeObject<Message>(messageJson);
        }

        public static string ToJson(Message message)
        {
            return JsonConvert.SerializeObject(message);
        }

        public string ToJson()
        {
            return ToJson(this);
        }
    }
}
