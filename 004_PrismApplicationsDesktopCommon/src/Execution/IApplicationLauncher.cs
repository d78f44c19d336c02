/*
 * Contract for launching the application with command-line arguments and reporting whether IPC is
 * enabled.
 */
namespace Prism.Applications.Desktop.Common.Execution
{
    public interface IApplicationLauncher
    {
        bool IsIPCEnabled { get; }

        void LaunchApplication(string[] args);
    }
}
