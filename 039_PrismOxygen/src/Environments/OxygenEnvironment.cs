using System.Configuration;

namespace Prism.Oxygen.Environments
{
    /// <summary>
    /// The server envirenment.
    /// </summary>
    public static class OxygenEnvironment
    {
        /// <summary>
        /// Gets the server URL.
        /// </summary>
        /// <value>
        /// The server URL.
        /// </value>
        public static string ServerUrl
        {
            // Read from app settings on every call; null when the key is missing.
            get { return ConfigurationManager.AppSettings[@"TelemetryCollectorUrl"]; }
        }
    }
}
