using System;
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
    }
}
