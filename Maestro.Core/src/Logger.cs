/*
 * Static wrapper over the runtime logger's shared instance. It exposes that logger's folder and
 * on/off switch, and writes exceptions under this application's handler name.
 */
using System;

namespace Maestro.Core
{
    /// <summary>
    /// Log of the web application; writes through the runtime's log
    /// (<see cref="Prism.Runtime.Base.Tools.Logger"/>).
    /// </summary>
    public static class Logger
    {
        /// <summary>
        /// Attached to every entry; Fatal appends ".Fatal" to give "Maestro.Fatal", so fatal
        /// entries can be told apart from ordinary errors.
        /// </summary>
        private const string Handler = "Maestro";

        public static Prism.Runtime.Base.Tools.Logger Instance
        {
            get { return Prism.Runtime.Base.Tools.Logger.Instance; }
        }

        public static string LogsFolder
        {
            // Reads and writes go straight to the runtime logger's static property; no value is
            // kept here.
            get { return Prism.Runtime.Base.Tools.Logger.LogsFolder; }
            set { Prism.Runtime.Base.Tools.Logger.LogsFolder = value; }
        }

        public static bool Enabled
        {
            get { return Prism.Runtime.Base.Tools.Logger.Enabled; }
            set { Prism.Runtime.Base.Tools.Logger.Enabled = value; }
        }

        public static void Exception(Exception ex)
        {
            Instance.AppendException(ex, Handler);
        }

        public static void Error(string message, Exception ex)
        {
            Instance.AppendException(ex, Handler, message);
        }

        public static void Fatal(string message, Exception ex)
        {
            Instance.AppendException(ex, Handler + ".Fatal", message);
        }
    }
}
