using System;
using Microsoft.Win32;

namespace Prism.Setup.UX.Helper
{
    /// <summary>
    /// Looks up products installed on this machine in the Windows "Uninstall" registry list.
    /// </summary>
    public static class Installation
    {
        private const string UninstallKey = @"SOFTWARE\Microsoft\Windows\CurrentVersion\Uninstall";

        /// <summary>
        /// True when a product whose display name is applicationName is installed; productCode is then
        /// the key of its entry (the MSI product code msiexec /x takes), else null.
        /// </summary>
        public static bool IsApplictionInstalled(string applicationName, out string productCode)
        {
            productCode = null;
            try
            {
                foreach (RegistryView view in new[] { RegistryView.Registry64, RegistryView.Registry32 })
                {
                    using (var baseKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, view))
                    using (var uninstall = baseKey.OpenSubKey(UninstallKey))
                    {
                        if (uninstall == null)
                            continue;
                        foreach (string name in uninstall.GetSubKeyNames())
                        {
                            using (var entry = uninstall.OpenSubKey(name))
                            {
                                if (string.Equals(entry?.GetValue("DisplayName") as string, applicationName, StringComparison.OrdinalIgnoreCase))
                                {
                                    productCode = name;
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception)
            {
            }
            return false;
        }
    }
}
