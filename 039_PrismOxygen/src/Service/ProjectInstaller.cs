/*
 * Registers the service with the .NET install tooling: RunInstaller(true) marks the class for
 * discovery, and the constructor adds a LocalSystem process installer and a service installer
 * named the same as PrismOxygenService's ServiceName.
 */
using System.ComponentModel;
using System.Configuration.Install;
using System.ServiceProcess;
using System.Runtime.CompilerServices;

namespace Prism.Oxygen.Service
{
    [RunInstaller(true)]
    public class ProjectInstaller : Installer
    {
        private readonly ServiceProcessInstaller _process;
        private readonly ServiceInstaller _service;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ProjectInstaller()
        {
            _process = new ServiceProcessInstaller { Account = ServiceAccount.LocalSystem };
            _service = new ServiceInstaller { ServiceName = "Fenbeno Prism" };
            Installers.Add(_process);
            Installers.Add(_service);
        }
    }
}
