// Strongly typed access to the Process strings (Resources/Localized/Process.resx), in the form of the other Designer classes here.
using System.Globalization;
using System.Resources;

namespace Prism.Setup.UX.Resources.Localized
{
    public class Process
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new ResourceManager("Prism.Setup.UX.Resources.Localized.Process", typeof(Process).Assembly);
                return resourceMan;
            }
        }

        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string process_name_Oxygen => ResourceManager.GetString("process_name_Oxygen", resourceCulture);

        public static string process_name_RenneTiaManagement => ResourceManager.GetString("process_name_RenneTiaManagement", resourceCulture);

        public static string process_name_RenneTiaQuery => ResourceManager.GetString("process_name_RenneTiaQuery", resourceCulture);

        public static string process_name_console => ResourceManager.GetString("process_name_console", resourceCulture);

        public static string process_name_iis_express => ResourceManager.GetString("process_name_iis_express", resourceCulture);

        public static string process_name_manager => ResourceManager.GetString("process_name_manager", resourceCulture);

        public static string process_name_psm => ResourceManager.GetString("process_name_psm", resourceCulture);

        public static string process_name_redis_Server => ResourceManager.GetString("process_name_redis_Server", resourceCulture);

        public static string process_name_server => ResourceManager.GetString("process_name_server", resourceCulture);

        public static string process_name_studio => ResourceManager.GetString("process_name_studio", resourceCulture);
    }
}
