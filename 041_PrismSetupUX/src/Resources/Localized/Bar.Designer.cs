// Strongly typed access to the Bar strings (Resources/Localized/Bar.resx), in the form of the other Designer classes here.
using System.Globalization;
using System.Resources;

namespace Prism.Setup.UX.Resources.Localized
{
    public class Bar
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new ResourceManager("Prism.Setup.UX.Resources.Localized.Bar", typeof(Bar).Assembly);
                return resourceMan;
            }
        }

        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string tab_checkcomponents => ResourceManager.GetString("tab_checkcomponents", resourceCulture);

        public static string tab_downloadandinstall => ResourceManager.GetString("tab_downloadandinstall", resourceCulture);

        public static string tab_finish => ResourceManager.GetString("tab_finish", resourceCulture);

        public static string tab_welcome => ResourceManager.GetString("tab_welcome", resourceCulture);
    }
}
