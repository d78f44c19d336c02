// Strongly typed access to the Repair strings (Resources/Localized/Repair.resx), in the form of the other Designer classes here.
using System.Globalization;
using System.Resources;

namespace Prism.Setup.UX.Resources.Localized
{
    public class Repair
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new ResourceManager("Prism.Setup.UX.Resources.Localized.Repair", typeof(Repair).Assembly);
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
