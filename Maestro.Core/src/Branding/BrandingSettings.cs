namespace Maestro.Core.Branding
{
    /// <summary>
    /// Custom branding values; an empty value keeps the product's own brand for that field.
    /// </summary>
    public class BrandingSettings
    {
        public bool Enabled { get; set; }

        public string Company { get; set; }

        public string Product { get; set; }

        public string WebsiteUrl { get; set; }

        /// <summary>Path of the custom favicon (.ico).</summary>
        public string FavIconSrc { get; set; }

        /// <summary>Path of the custom logo (.png).</summary>
        public string LogoImageSrc { get; set; }
    }
}
