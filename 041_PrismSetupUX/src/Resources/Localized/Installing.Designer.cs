// Strongly typed access to the Installing strings (Resources/Localized/Installing.resx), in the form of the other Designer classes here.
using System.Globalization;
using System.Resources;

namespace Prism.Setup.UX.Resources.Localized
{
    public class Installing
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new ResourceManager("Prism.Setup.UX.Resources.Localized.Installing", typeof(Installing).Assembly);
                return resourceMan;
            }
        }

        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string message_bytes => ResourceManager.GetString("message_bytes", resourceCulture);

        public static string message_downloading => ResourceManager.GetString("message_downloading", resourceCulture);

        public static string message_installing => ResourceManager.GetString("message_installing", resourceCulture);

        public static string message_preparing => ResourceManager.GetString("message_preparing", resourceCulture);

        public static string message_removingPrev => ResourceManager.GetString("message_removingPrev", resourceCulture);

        public static string txt_IISInstallationError => ResourceManager.GetString("txt_IISInstallationError", resourceCulture);

        public static string txt_downloadFailed => ResourceManager.GetString("txt_downloadFailed", resourceCulture);
    }
}
