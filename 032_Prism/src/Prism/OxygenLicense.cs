using System;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using Prism.Runtime.Base.Oxygen;

namespace Prism
{
    /// <summary>
    /// The process-wide licence of this installation, as known to the Oxygen service: read from
    /// http://localhost:{OxygenPort, default 8000}/Prism.Oxygen/l/get (Prism.Oxygen's GlobalService.GetLicense)
    /// when the instance is first asked for, and again on Refresh.
    /// </summary>
    public class OxygenLicense
    {
        private static readonly object _lock = new object();

        private static volatile OxygenLicense _instance;

        private readonly object _refreshLock = new object();

        private readonly OxygenLicensing _info = new OxygenLicensing();

        /// <summary>
        /// The first call reads the licence from the service and waits for the answer.
        /// </summary>
        public static OxygenLicense Instance
        {
            get
            {
                if (_instance == null)
                {
                    lock (_lock)
                    {
                        if (_instance == null)
                        {
                            _instance = new OxygenLicense();
                        }
                    }
                }
                return _instance;
            }
        }

        private OxygenLicense()
        {
            Refresh();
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

        /// <summary>
        /// Reads the licence from the Oxygen service again; Info raises LicenseStateChange when the
        /// state read differs from the one held.
        /// </summary>
        public void Refresh()
        {
            lock (_refreshLock)
            {
                string licenseText;
                OxygenLicensing.State failure;
                if (TryGetLicenseText(out licenseText, out failure))
                {
                    _info.Load(licenseText);
                }
                else
                {
                    _info.Clear(failure);
                }
            }
        }

        private static bool TryGetLicenseText(out string licenseText, out OxygenLicensing.State failure)
        {
            licenseText = null;
            failure = OxygenLicensing.State.OxygenDown;
            int port;
            string portText = OxygenTracking.TryGetPort(out port) ? port.ToString(CultureInfo.InvariantCulture) : OxygenTracking.DefOxygenPort;
            try
            {
                HttpWebRequest request = (HttpWebRequest)WebRequest.Create(string.Format("http://{0}:{1}/{2}/l/get", "localhost", portText, "Prism.Oxygen"));
                request.Method = "GET";
                request.Credentials = CredentialCache.DefaultCredentials;
                using (WebResponse response = request.GetResponse())
                using (StreamReader reader = new StreamReader(response.GetResponseStream(), Encoding.UTF8))
                {
                    licenseText = reader.ReadToEnd();
                }
                return true;
            }
            catch (WebException ex)
            {
                // No answer at all (refused, timed out) is a service that is not running; an HTTP
                // error is something at that port that does not serve the licence.
                failure = ex.Response == null ? OxygenLicensing.State.OxygenDown : OxygenLicensing.State.OxygenNotFound;
                return false;
            }
            catch (Exception)
            {
                // The port setting gives no usable address.
                failure = OxygenLicensing.State.OxygenNotFound;
                return false;
            }
        }
    }
}
