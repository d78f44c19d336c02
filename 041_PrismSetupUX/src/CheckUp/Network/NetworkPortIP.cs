using System;
using System.Linq;
using System.Net.NetworkInformation;
using Prism.Setup.UX.IIS;

namespace Prism.Setup.UX.CheckUp.Network
{
    /// <summary>
    /// Port look-ups for the web site and the Oxygen service: the ports an installed product uses,
    /// and whether a port is free on this machine.
    /// </summary>
    public static class NetworkPortIP
    {
        /// <summary>The web site port an installed product recorded, or null.</summary>
        public static string GetCurrentPrismPort()
        {
            return IISFunctions.ReadProductValue("WebSitePort");
        }

        /// <summary>The Oxygen service port an installed product recorded (value OxygenPort), or null.</summary>
        public static string GetCurrentOxygenPrismPort()
        {
            return IISFunctions.ReadProductValue("OxygenPort");
        }

        /// <summary>True when no TCP listener or connection on this machine uses the port.</summary>
        public static bool IsPortAvailable(int port)
        {
            var properties = IPGlobalProperties.GetIPGlobalProperties();
            return !properties.GetActiveTcpListeners().Any(endPoint => endPoint.Port == port) &&
                   !properties.GetActiveTcpConnections().Any(connection => connection.LocalEndPoint.Port == port);
        }

        /// <summary>The first free port from startPort upwards.</summary>
        public static int GetAvailablePort(int startPort)
        {
            for (int port = startPort; port <= 65535; port++)
            {
                if (IsPortAvailable(port))
                    return port;
            }
            throw new InvalidOperationException("No free port from " + startPort);
        }
    }
}
