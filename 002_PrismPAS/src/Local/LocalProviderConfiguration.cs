namespace Prism.PAS.Local
{
    using Newtonsoft.Json;

    /// <summary>
    /// Configuration of the local user provider.
    /// </summary>
    public class LocalProviderConfiguration : IPasConfiguration
    {
        /// <summary>
        /// Froms the json.
        /// </summary>
        /// <param name="json">The json.</param>
        public IPasConfiguration FromJson(string json)
        {
            // Returns a new instance built from the JSON and leaves this one unchanged; a JSON
            // null literal yields null.
            return (LocalProviderConfiguration)JsonConvert.DeserializeObject(json, typeof(LocalProviderConfiguration));
        }


        /// <summary>
        /// Tos the json.
        /// </summary>
        /// <param name="config">The configuration.</param>
        public object ToJson(IPasConfiguration config)
        {
            // Serializes the configuration passed in, not this instance, so its runtime type
            // decides which properties are written.
            return JsonConvert.SerializeObject(config);
        }


        /// <summary>
        /// Tos the json.
        /// </summary>
        public object ToJson()
        {
            return JsonConvert.SerializeObject(this);
        }

        /// <summary>
        /// Gets the provider type.
        /// </summary>
        public UserProviderType ProviderType
        {
            // Json.NET writes this get-only value in ToJson output and cannot set it when reading,
            // so it is always Default.
            get { return UserProviderType.Default; }
        }
    }
}
