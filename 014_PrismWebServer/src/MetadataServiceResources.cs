namespace Prism.Web.Server
{
    /// <summary>
    /// Message texts of the metadata service; the placeholders are filled with string.Format.
    /// </summary>
    public static class MetadataServiceResources
    {
        /// <summary>{0}: server address, {1}: data source name.</summary>
        public static string Error_DatasourceExists { get { return "The data source '{1}' on {0} is already registered."; } }

        /// <summary>{0}: server address.</summary>
        public static string Error_ConnectionFailed { get { return "Could not connect to the server at {0}."; } }

        /// <summary>{0}: server address, {1}: data source name.</summary>
        public static string Error_DatasourceNotFound { get { return "The data source '{1}' was not found on {0}."; } }

        /// <summary>{0}: server address, {1}: data source name.</summary>
        public static string Error_DatasourceFailedToBeAdded { get { return "The data source '{1}' on {0} could not be added."; } }
    }
}
