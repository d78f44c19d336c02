using System;
using System.IO;
using Prism.Runtime.Base.Tools;

namespace RenneTia.Shared
{
    /// <summary>
    /// Process-wide set-up shared by the RenneTia runtimes.
    /// </summary>
    public static class SharedEnvironment
    {
        /// <summary>
        /// Turns the logger on and starts a session in logsFolder (a relative folder is taken
        /// under the common application data folder).
        /// </summary>
        public static void SetupLogger(string logsFolder)
        {
            if (!Path.IsPathRooted(logsFolder))
            {
                logsFolder = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), logsFolder);
            }
            Logger.LogsFolder = logsFolder;
            Logger.Enabled = true;
            Logger.Instance.Begin();
        }

        public static void ShutdownLogger()
        {
            if (!Logger.Enabled) return;
            Logger.Instance.End();
            Logger.Enabled = false;
        }
    }
}
