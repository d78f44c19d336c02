// Stand-in for the licence the local Oxygen licensing service hands out: no licence is served
// here, so none is ever present and the licence state reads as not valid.
using Prism.Runtime.Base.Oxygen;

namespace Prism
{
    /// <summary>
    /// The process-wide licence of this installation, as known to the Oxygen service.
    /// </summary>
    public class OxygenLicense
    {
        private static readonly OxygenLicense _instance = new OxygenLicense();

        private readonly OxygenLicensing _info = new OxygenLicensing();

        public static OxygenLicense Instance
        {
            get { return _instance; }
        }

        public OxygenLicensing Info
        {
            get { return _info; }
        }

        public OxygenLicensing.State State
        {
            get { return _info.LicenseState; }
        }

        public bool HasValidLicense
        {
            get { return _info.LicenseState == OxygenLicensing.State.Valid; }
        }
    }
}
