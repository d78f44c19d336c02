using System.Configuration;

namespace RenneTia.Physical
{
    /// <summary>
    /// The one engine instance of the process; its configuration is read once from the
    /// application configuration file (appSettings).
    /// </summary>
    public sealed class SharedInstance
    {
        private static readonly SharedInstance _instance = new SharedInstance();

        private SharedInstance()
        {
            Configuration = new InstanceConfiguration();
        }

        public static SharedInstance Instance
        {
            get { return _instance; }
        }

        public InstanceConfiguration Configuration { get; private set; }
    }

    /// <summary>
    /// Engine settings read from appSettings under the property name.
    /// </summary>
    public class InstanceConfiguration
    {
        public InstanceConfiguration()
        {
            bool value;
            CopyInto_ProdCons_Threshold = bool.TryParse(ConfigurationManager.AppSettings["CopyInto_ProdCons_Threshold"], out value) && value;
        }

        /// <summary>Whether a column chunk is copied into the native producer/consumer write queue.</summary>
        public bool CopyInto_ProdCons_Threshold { get; set; }
    }
}
