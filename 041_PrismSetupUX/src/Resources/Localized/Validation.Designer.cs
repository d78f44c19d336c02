// Strongly typed access to the Validation strings (Resources/Localized/Validation.resx), in the form of the other Designer classes here.
using System.Globalization;
using System.Resources;

namespace Prism.Setup.UX.Resources.Localized
{
    public class Validation
    {
        private static ResourceManager resourceMan;

        private static CultureInfo resourceCulture;

        public static ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new ResourceManager("Prism.Setup.UX.Resources.Localized.Validation", typeof(Validation).Assembly);
                return resourceMan;
            }
        }

        public static CultureInfo Culture
        {
            get { return resourceCulture; }
            set { resourceCulture = value; }
        }

        public static string error_DownGradeDetected => ResourceManager.GetString("error_DownGradeDetected", resourceCulture);

        public static string error_passwordLength => ResourceManager.GetString("error_passwordLength", resourceCulture);

        public static string error_passwordNotMuch => ResourceManager.GetString("error_passwordNotMuch", resourceCulture);

        public static string txt_Noprivilege => ResourceManager.GetString("txt_Noprivilege", resourceCulture);

        public static string txt_notPrivilage => ResourceManager.GetString("txt_notPrivilage", resourceCulture);
    }
}
