// Strongly typed access to the Upgrade strings (Resources/Localized/Upgrade.resx), in the form of the other Designer classes here.
using System.Globalization;
using System.Resources;

namespace Prism.Setup.UX.Resources.Localized
{
    public class Upgrade
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new ResourceManager("Prism.Setup.UX.Resources.Localized.Upgrade", typeof(Upgrade).Assembly);
                return resourceMan;
            }
        }

        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string btn_header => ResourceManager.GetString("btn_header", resourceCulture);
    }
}
