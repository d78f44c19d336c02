using System;
using System.Collections.Generic;
using System.DirectoryServices;
using Microsoft.Win32;
using Prism.Setup.UX.Resources.Localized;

namespace Prism.Setup.UX.IIS
{
    /// <summary>
    /// IIS look-ups for the web server options: the web sites IIS holds and the site an earlier
    /// install of the product used.
    /// </summary>
    public static class IISFunctions
    {
        private const string W3SvcPath = "IIS://localhost/W3SVC";

        /// <summary>The product's registry folder, HKLM\SOFTWARE\company\product, where the installed product keeps its settings.</summary>
        internal static readonly string ProductRegistryFolder = @"SOFTWARE\" + Brand.brand_company + @"\" + Brand.brand_product;

        /// <summary>The web site name an installed product recorded, or null when none is installed.</summary>
        public static string GetCurrentWebSiteName()
        {
            return ReadProductValue("WebSiteName");
        }

        /// <summary>
        /// The setup runs elevated under Burn (per-machine bundle), so the IIS metabase can be read
        /// in-process; nothing else has to be started before GetIISWebSites.
        /// </summary>
        public static void ExecuteIISekevateExe()
        {
        }

        /// <summary>Names of the web sites IIS holds; on failure null, or the error when isThrowing.</summary>
        public static List<string> GetIISWebSites(bool isThrowing)
        {
            try
            {
                var names = new List<string>();
                using (var w3svc = new DirectoryEntry(W3SvcPath))
                {
                    foreach (DirectoryEntry site in w3svc.Children)
                    {
                        using (site)
                        {
                            if (site.SchemaClassName == "IIsWebServer")
                                names.Add(Convert.ToString(site.Properties["ServerComment"].Value));
                        }
                    }
                }
                return names;
            }
            catch (Exception)
            {
                if (isThrowing)
                    throw;
                return null;
            }
        }

        internal static string ReadProductValue(string name)
        {
            try
            {
                foreach (RegistryView view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
                {
                    using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                    using (var key = baseKey.OpenSubKey(ProductRegistryFolder))
                    {
                        var value = key?.GetValue(name) as string;
                        if (!string.IsNullOrEmpty(value))
                            return value;
                    }
                }
            }
            catch (Exception)
            {
            }
            return null;
        }
    }
}
