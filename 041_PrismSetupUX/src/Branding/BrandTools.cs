using System.Globalization;
using Prism.Setup.UX.Resources.Localized;

namespace Prism.Setup.UX.Branding
{
    /// <summary>
    /// Brand switches and brand-name formatting, read from the Brand resources.
    /// </summary>
    public static class BrandTools
    {
        /// <summary>Brand.IsRebranded holds "1" for a rebranded build, "0" otherwise.</summary>
        public static bool IsRebranded
        {
            get { return Brand.IsRebranded == "1" || string.Equals(Brand.IsRebranded, "true", System.StringComparison.OrdinalIgnoreCase); }
        }

        /// <summary>Whether the brand lets the UI send the user to the support web site.</summary>
        public static bool IsSupportWebsiteAccessAllowed
        {
            get
            {
                bool allowed;
                return bool.TryParse(Brand.IsSupportWebsiteAccessAllowed, out allowed) && allowed;
            }
        }

        /// <summary>Fills the {0}, {1}... places of a localized text with brand names or other values.</summary>
        public static string Convert(string format, params object[] args)
        {
            return string.Format(CultureInfo.CurrentCulture, format ?? string.Empty, args);
        }
    }
}
