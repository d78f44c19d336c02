using System;
using System.ComponentModel;

namespace RenneTia.Shared
{
    /// <summary>
    /// Licence provider of the RenneTia executables ([LicenseProvider] on their application class,
    /// checked with LicenseManager.Validate). It grants a licence only while the installation
    /// holds a valid Oxygen licence; otherwise Validate throws a LicenseException.
    /// </summary>
    public class ApplicationLicenseProvider : LicenseProvider
    {
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            if (Prism.OxygenLicense.Instance.HasValidLicense)
            {
                return new ApplicationLicense(type.FullName);
            }
            if (allowExceptions)
            {
                throw new LicenseException(type, instance, string.Format("No valid licence for {0}.", type.FullName));
            }
            return null;
        }

        sealed class ApplicationLicense : License
        {
            readonly string _key;

            public ApplicationLicense(string key) { _key = key; }

            public override string LicenseKey { get { return _key; } }

            public override void Dispose() { }
        }
    }
}
