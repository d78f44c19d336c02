using System;
using System.ServiceModel;
using System.ServiceModel.Channels;

namespace RenneTia.Shared.WCF
{
    /// <summary>
    /// Bindings, addresses and default ports shared by RenneTia clients and hosts. A service lives
    /// at scheme://host:port/&lt;contract name without its leading I&gt;.
    /// </summary>
    public static class WcfBindings
    {
        public const int DefaultTcpPort = 810;
        public const int DefaultHttpPort = 8810;

        /// <summary>
        /// The server lists' entry for the local server (the manager's and the console's local
        /// host): it stands for this machine.
        /// </summary>
        public const string LocalServerName = "Machine Name";

        static readonly string[] ServiceOrder = { "RenneTiaService", "QueryService", "CloudTestingService" };

        public static Binding GetBinding<TService>(BindingType bindingType, bool isServer = false)
        {
            Binding binding;
            switch (bindingType)
            {
                case BindingType.HTTP:
                case BindingType.SOAP:
                    binding = new BasicHttpBinding(BasicHttpSecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
                    break;
                case BindingType.SOAP_HTTPS:
                    binding = new BasicHttpBinding(BasicHttpSecurityMode.Transport) { MaxReceivedMessageSize = int.MaxValue };
                    break;
                case BindingType.NetPipe:
                case BindingType.LocalSimulationBinding:
                    binding = new NetNamedPipeBinding(NetNamedPipeSecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
                    break;
                default:
                    binding = new NetTcpBinding(SecurityMode.None) { MaxReceivedMessageSize = int.MaxValue };
                    break;
            }
            // A host keeps idle sessions open far longer than a client waits for an answer.
            binding.ReceiveTimeout = isServer ? TimeSpan.FromHours(1) : TimeSpan.FromMinutes(10);
            binding.SendTimeout = TimeSpan.FromMinutes(10);
            return binding;
        }

        public static string GetServiceUriDirectory<TService>()
        {
            var name = typeof(TService).Name;
            return name.StartsWith("I") ? name.Substring(1) : name;
        }

        public static EndpointAddress GetEndPointAddress<TService>(BindingType bindingType, string host, int port)
        {
            return new EndpointAddress(GetEndPointAddressUri<TService>(bindingType, host, port));
        }

        /// <summary>
        /// The address text with a suffix path ("services/X.svc"): a full URL keeps its scheme,
        /// host and port, a bare host gets the binding's scheme and the service's default port.
        /// </summary>
        public static EndpointAddress GetEndPointAddress<TService>(BindingType bindingType, string address, string suffix)
        {
            return new EndpointAddress(GetEndPointAddressUri<TService>(bindingType, address, suffix));
        }

        public static Uri GetEndPointAddressUri<TService>(BindingType bindingType, string address, string suffix)
        {
            Uri root;
            if (address == null || !address.Contains("://") || !Uri.TryCreate(address, UriKind.Absolute, out root))
            {
                var uri = GetEndPointAddressUri<TService>(bindingType, address, TryGetPort(address));
                root = new Uri(uri.GetLeftPart(UriPartial.Authority));
            }
            string path = root.AbsolutePath.TrimEnd('/');
            return new Uri(root, path + "/" + (suffix ?? string.Empty).TrimStart('/'));
        }

        /// <summary>
        /// The address with its port set to port ("server" or "server:810" -> "server:911";
        /// a URL keeps its scheme and path).
        /// </summary>
        public static string UpdatePort(string address, int port)
        {
            if (string.IsNullOrEmpty(address))
            {
                return address;
            }
            Uri uri;
            if (address.Contains("://") && Uri.TryCreate(address, UriKind.Absolute, out uri))
            {
                return new UriBuilder(uri) { Port = port }.Uri.ToString();
            }
            return StripHost(address) + ":" + port;
        }

        public static Uri GetEndPointAddressUri<TService>(BindingType bindingType, string host, int port)
        {
            host = StripHost(host);
            if (port <= 0)
            {
                port = GetDefaultClientPort<TService>(bindingType);
            }
            string dir = GetServiceUriDirectory<TService>();
            switch (bindingType)
            {
                case BindingType.HTTP:
                case BindingType.SOAP:
                    return new Uri(string.Format("http://{0}:{1}/{2}", host, port, dir));
                case BindingType.SOAP_HTTPS:
                    return new Uri(string.Format("https://{0}:{1}/{2}", host, port, dir));
                case BindingType.NetPipe:
                case BindingType.LocalSimulationBinding:
                    // Pipes have no port; it goes into the path so services on other ports do not clash.
                    return new Uri(string.Format("net.pipe://localhost/{0}/{1}", port, dir));
                default:
                    return new Uri(string.Format("net.tcp://{0}:{1}/{2}", host, port, dir));
            }
        }

        /// <summary>
        /// Each service has its own default port: cube service 810, query service 811, testing
        /// service 812 (8810.. over HTTP).
        /// </summary>
        public static int GetDefaultClientPort<TService>(BindingType bindingType)
        {
            int index = Math.Max(0, Array.IndexOf(ServiceOrder, GetServiceUriDirectory<TService>()));
            bool http = bindingType == BindingType.HTTP || bindingType == BindingType.SOAP || bindingType == BindingType.SOAP_HTTPS;
            return (http ? DefaultHttpPort : DefaultTcpPort) + index;
        }

        /// <summary>
        /// Port written after the host ("server:811", "net.tcp://server:811/..."); -1 when there is none.
        /// </summary>
        public static int TryGetPort(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return -1;
            }
            Uri uri;
            if (address.Contains("://") && Uri.TryCreate(address, UriKind.Absolute, out uri))
            {
                return uri.IsDefaultPort ? -1 : uri.Port;
            }
            int colon = address.LastIndexOf(':');
            int port;
            if (colon >= 0 && int.TryParse(address.Substring(colon + 1).TrimEnd('/'), out port))
            {
                return port;
            }
            return -1;
        }

        public static bool IsLocalHost(string address)
        {
            string host = StripHost(address);
            return string.IsNullOrEmpty(host) || host == "." || host == "127.0.0.1" || host == "::1" ||
                   host.Equals("localhost", StringComparison.OrdinalIgnoreCase) ||
                   host.Equals(Environment.MachineName, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// http(s) addresses use SOAP over HTTP; every other address uses TCP.
        /// </summary>
        public static BindingType DetermineBindingType(string address)
        {
            if (address != null && address.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                return BindingType.SOAP_HTTPS;
            }
            if (address != null && address.StartsWith("http://", StringComparison.OrdinalIgnoreCase))
            {
                return BindingType.HTTP;
            }
            return BindingType.NetTcp;
        }

        /// <summary>
        /// The bare host name of "scheme://host:port/path" or "host:port"; the local server's entry
        /// is localhost.
        /// </summary>
        static string StripHost(string address)
        {
            if (string.IsNullOrEmpty(address))
            {
                return address;
            }
            Uri uri;
            if (address.Contains("://") && Uri.TryCreate(address, UriKind.Absolute, out uri))
            {
                return uri.Host;
            }
            int colon = address.IndexOf(':');
            string host = colon >= 0 ? address.Substring(0, colon) : address;
            return host.Equals(LocalServerName, StringComparison.OrdinalIgnoreCase) ? "localhost" : host;
        }
    }
}
