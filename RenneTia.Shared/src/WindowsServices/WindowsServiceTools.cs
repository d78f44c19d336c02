using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.ServiceProcess;

namespace RenneTia.Shared.WindowsServices
{
    /// <summary>
    /// Finds and starts the installed RenneTia Windows services.
    /// </summary>
    public static class WindowsServiceTools
    {
        public const string ManagementServiceName = "RenneTiaManagementService";

        public const string QueryServiceName = "RenneTiaQueryService";

        /// <summary>
        /// Process name of the in-process server (RenneTia.Server.exe), as the process list shows it.
        /// </summary>
        public const string PrismServerProcessFriendlyName = "RenneTia.Server";

        /// <summary>
        /// RenneTia.Server.exe beside the calling program.
        /// </summary>
        public static string PrismServerExePath
        {
            get { return Path.Combine(AppDomain.CurrentDomain.BaseDirectory, PrismServerProcessFriendlyName + ".exe"); }
        }

        public static readonly TimeSpan StartTimeout = TimeSpan.FromSeconds(30);

        /// <summary>
        /// Controller of an installed service; InvalidOperationException when it is not installed.
        /// </summary>
        public static ServiceController GetServiceController(string serviceName)
        {
            var controller = ServiceController.GetServices()
                .FirstOrDefault(s => string.Equals(s.ServiceName, serviceName, StringComparison.OrdinalIgnoreCase));
            if (controller == null)
            {
                throw new InvalidOperationException(string.Format("Service '{0}' is not installed.", serviceName));
            }
            return controller;
        }

        public static void Start(string serviceName)
        {
            using (var controller = GetServiceController(serviceName))
            {
                if (controller.Status != ServiceControllerStatus.Running)
                {
                    controller.Start();
                    controller.WaitForStatus(ServiceControllerStatus.Running, StartTimeout);
                }
            }
        }
    
        /// <summary>
        /// Stops an installed service; a null name stops the management and the query service.
        /// </summary>
        public static void Stop(string serviceName)
        {
            if (serviceName == null)
            {
                Stop(ManagementServiceName);
                Stop(QueryServiceName);
                return;
            }
            using (var controller = GetServiceController(serviceName))
            {
                if (controller.Status != ServiceControllerStatus.Stopped)
                {
                    controller.Stop();
                    controller.WaitForStatus(ServiceControllerStatus.Stopped, StartTimeout);
                }
            }
        }

        /// <summary>
        /// Starts a program without a window and returns its process.
        /// </summary>
        public static Process ExeucteProcess(string path)
        {
            var info = new ProcessStartInfo(path) { UseShellExecute = false, CreateNoWindow = true, WorkingDirectory = Path.GetDirectoryName(path) };
            return Process.Start(info);
        }
    }
}
