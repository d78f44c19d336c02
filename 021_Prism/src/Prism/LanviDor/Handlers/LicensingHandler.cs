// Stand-in for the Prism online licence service client (Prism.LanviDor.Handlers.LicensingHandler).
// There is no licence server here: every call is refused as a failed connection, so no licence is ever handed out.
using System;
using System.IO;
using System.Net;

namespace Prism.LanviDor.Handlers
{
    public static class LicensingHandler
    {
        private static WebException Refused(string url)
        {
            return new WebException("The licence service at " + url + " cannot be reached", WebExceptionStatus.ConnectFailure);
        }

        /// <summary>Signs the user in and returns the licence made for this machine.</summary>
        public static Stream GetLicense(string url, string user, string password, string machineId)
        {
            throw Refused(url);
        }

        /// <summary>Activates a serial number and returns the licence made for this machine.</summary>
        public static Stream GetLicenseWithSerial(string url, string serial, string machineId)
        {
            throw Refused(url);
        }

        /// <summary>Creates an account on the licence service.</summary>
        public static void CreateUser(string url, string email, string password)
        {
            throw Refused(url);
        }

        /// <summary>Whether the service holds a licence newer than issueDate; none is found here.</summary>
        public static bool HasNewLicense(string url, string user, string password, DateTime issueDate)
        {
            return false;
        }
    }
}
