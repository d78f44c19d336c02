// Strongly typed access to the WelcomeScreen strings (Resources/Localized/WelcomeScreen.resx), in the form of the other Designer classes here.
using System.Globalization;
using System.Resources;

namespace Prism.Setup.UX.Resources.Localized
{
    public class WelcomeScreen
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new ResourceManager("Prism.Setup.UX.Resources.Localized.WelcomeScreen", typeof(WelcomeScreen).Assembly);
                return resourceMan;
            }
        }

        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string txt_Xp32Warnning => ResourceManager.GetString("txt_Xp32Warnning", resourceCulture);

        public static string txt_continue_repair => ResourceManager.GetString("txt_continue_repair", resourceCulture);

        public static string txt_continue_upgrade => ResourceManager.GetString("txt_continue_upgrade", resourceCulture);

        public static string txt_installPrismFenbeno => ResourceManager.GetString("txt_installPrismFenbeno", resourceCulture);

        public static string txt_installPrismFenbeno_desc => ResourceManager.GetString("txt_installPrismFenbeno_desc", resourceCulture);

        public static string url_support => ResourceManager.GetString("url_support", resourceCulture);

        public static string url_terms => ResourceManager.GetString("url_terms", resourceCulture);
    }
}
