using System;
using System.Linq;

namespace Prism.Setup.UX.Process
{
    /// <summary>
    /// A product program that may be running while setup works. A prompting one is shown to the
    /// user to close; the others are stopped silently.
    /// </summary>
    public class PrismProcess
    {
        /// <summary>Process name, as Process.GetProcessesByName takes it (no ".exe").</summary>
        public string Name { get; private set; }

        /// <summary>Name shown to the user.</summary>
        public string DisplayName { get; private set; }

        public bool IsPrompting { get; private set; }

        public static PrismProcess From(string name, bool isPrompting)
        {
            return From(name, name, isPrompting);
        }

        public static PrismProcess From(string name, string displayName, bool isPrompting)
        {
            return new PrismProcess { Name = name, DisplayName = displayName, IsPrompting = isPrompting };
        }

        public bool IsRunning
        {
            get { return System.Diagnostics.Process.GetProcessesByName(Name).Any(); }
        }

        /// <summary>Kills every running instance; returns false if one could not be stopped.</summary>
        public bool TryKillProcess()
        {
            bool allStopped = true;
            foreach (var process in System.Diagnostics.Process.GetProcessesByName(Name))
            {
                try
                {
                    process.Kill();
                    process.WaitForExit(5000);
                }
                catch (Exception ex)
                {
                    allStopped = false;
                    WixUx.Model.Engine.Log(Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LogLevel.Verbose, "Could not stop " + Name + ": " + ex.Message);
                }
            }
            return allStopped;
        }
    }
}
