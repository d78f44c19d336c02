/*
 * Builds the installation's branding on the first call to Instance and caches it in a static field
 * for the life of the application domain. Every later call returns that same object, so settings
 * changed after first use are not picked up.
 */
using System.Configuration;

namespace Maestro.Core.Branding
{
    /// <summary>
    /// The installation's custom branding, read once from the application settings
    /// (keys "Branding.Enabled", "Branding.Company", "Branding.Product", "Branding.WebsiteUrl",
    /// "Branding.FavIconSrc", "Branding.LogoImageSrc"). Callers apply it only when the licence
    /// allows rebranding.
    /// </summary>
    public class Branding
    {
        /// <summary>
        /// Guards first creation so that concurrent first callers build only one instance.
        /// </summary>
        private static readonly object SyncRoot = new object();
        private static Branding _instance;

        private Branding(BrandingSettings settings)
        {
            Settings = settings;
        }

        public BrandingSettings Settings { get; private set; }

        public static Branding Instance()
        {
            lock (SyncRoot)
            {
                if (_instance == null)
                {
                    var app = ConfigurationManager.AppSettings;
                    bool enabled;
                    // Enabled is true only when the setting parses as a boolean and is true, so a
                    // missing value or text such as "yes" gives false. The other keys are copied
                    // as read and are null when absent.
                    _instance = new Branding(new BrandingSettings
                    {
                        Enabled = bool.TryParse(app["Branding.Enabled"], out enabled) && enabled,
                        Company = app["Branding.Company"],
                        Product = app["Branding.Product"],
                        WebsiteUrl = app["Branding.WebsiteUrl"],
                        FavIconSrc = app["Branding.FavIconSrc"],
                        LogoImageSrc = app["Branding.LogoImageSrc"]
                    });
                }
                return _instance;
            }
        }
    }
}
