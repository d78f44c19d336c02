/*
 * Reads the local web component's installation settings, stored as named values under a fixed
 * HKEY_LOCAL_MACHINE key. It uses them to build the local connection URL and credentials and to
 * start the web server process. Each Get method throws when the key or value is missing. Each Try
 * counterpart wraps the Get method and returns false with a default output instead.
 * StartIISExpress reads the executable path and its arguments from the registry and launches the
 * process without a window, but only if no process of that name is already running.
 */
#region Using Derectives

using System;
using System.Diagnostics;
using System.IO;
using Microsoft.Win32;

#endregion

namespace Prism.Runtime.Base.Tools
{
    /// <summary>
    /// A set of registry keys and default values.
    /// </summary>
    public class IISTools
    {
        #region keys & defaults

        /// <summary>
        /// Registry value names read through GetKeyValue. REG_VALUE_IIS_EXPRESS is the WebMethod
        /// value that IsIISExpressInstalled looks for.
        /// </summary>
        public const string REG_KEY_PORT = "Port";

        public const string REG_KEY_WEB_METHOD = "WebMethod";

        public const string REG_KEY_WEB_EXE = "PrismWebExe";

        public const string REG_KEY_WEB_EXE_ARGS = "PrismWebExeArgs";

        public const string REG_KEY_CONFIG_FILE = "ConfigFile";

        public const string REG_FOLDER_FENBENO = "SOFTWARE\\Fenbeno\\Prism";

        public const string REG_VALUE_IIS_EXPRESS = "IISExpress";

        /// <summary>
        /// Under WOW64 this environment variable is set only for 32-bit processes on 64-bit
        /// Windows, which is how GetProgramFilesFolderName detects a 64-bit OS from a 32-bit
        /// process.
        /// </summary>
        public const string VAR_ENV_ARCHITECTURE = "PROCESSOR_ARCHITEW6432";

        public const string FOLDER_PROGRAM_FILES = "ProgramFiles";

        public const string FOLDER_PROGRAM_FILES_X86 = "ProgramFiles(x86)";

        public const string FOLDER_IIS_EXPRESS = "IIS Express";

        public const string FILE_IIS_EXPRESS = "iisexpress.exe";

        /// <summary>
        /// TryGenerateLocalSettings fills in the port; with port 8080, {0} becomes 8080.
        /// </summary>
        public const string URL_LOCAL_FORMAT = "http://localhost:{0}";

        public const string DEFAULT_USER = "admin";

        public const string DEFAULT_PASS = "<default-password>";

        #endregion keys & defaults

        #region private methods

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        private static string GetProgramFilesFolderName()
        {
            // A 64-bit process (8-byte pointers) and a 32-bit process on 64-bit Windows both read
            // the ProgramFiles(x86) variable. Only a 32-bit process on 32-bit Windows reads
            // ProgramFiles.
            if (8 == IntPtr.Size
                || (!string.IsNullOrEmpty(Environment.GetEnvironmentVariable(VAR_ENV_ARCHITECTURE))))
            {
                return Environment.GetEnvironmentVariable(FOLDER_PROGRAM_FILES_X86);
            }
            return Environment.GetEnvironmentVariable(FOLDER_PROGRAM_FILES);
        }

        #endregion private methods

        #region public methods

        /// <summary>
        /// Gets teh given value from the registry.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static string GetKeyValue(string key)
        {
            if (!Environment.Is64BitOperatingSystem)
            {
                // A 32-bit OS uses the default registry view. OpenSubKey returns null for a
                // missing key and GetValue returns null for a missing value, so either case throws
                // a NullReferenceException here.
                return Registry.LocalMachine.OpenSubKey(REG_FOLDER_FENBENO).GetValue(key).ToString();
            }
            // On a 64-bit OS the 64-bit view is opened explicitly, so a 32-bit process reads the
            // same key as a 64-bit one rather than the redirected WOW6432Node copy.
            RegistryKey localKey = RegistryKey.OpenBaseKey(RegistryHive.LocalMachine, RegistryView.Registry64);
            return localKey.OpenSubKey(REG_FOLDER_FENBENO).GetValue(key).ToString();
        }

        /// <summary>
        /// Tries to get the given value from the registry but fails gracefully.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool TryGetKeyValue(string key, out string value)
        {
            // Preset so callers get an empty string rather than null when the read fails.
            value = string.Empty;
            try
            {
                value = GetKeyValue(key);
            }
            catch
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// Gets the port for web.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static int GetPort()
        {
            // Besides the registry errors from GetKeyValue, this throws a FormatException for a
            // value that is not numeric.
            return int.Parse(GetKeyValue(REG_KEY_PORT));
        }

        /// <summary>
        /// Tries to get the port for web but fails gracefully.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool TryGetPort(out int port)
        {
            // The port stays -1 when the value cannot be read or is blank. If the text fails to
            // parse, int.TryParse sets it to 0. All three cases return false.
            port = -1;
            string val = string.Empty;
            if (!TryGetKeyValue(REG_KEY_PORT, out val))
            {
                return false;
            }
            if (string.IsNullOrWhiteSpace(val))
            {
                return false;
            }
            if (!int.TryParse(val, out port))
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Tries to generate the url for app connection but fails gracefully.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool TryGenerateLocalSettings(out string url, out string user, out string pass)
        {
            int port = -1;

            url = null;
            user = null;
            pass = null;

            // On failure all three outputs stay null.
            if (!TryGetPort(out port))
            {
                return false;
            }
            url = string.Format(URL_LOCAL_FORMAT, port.ToString());
            user = DEFAULT_USER;
            // The user and password are this class's fixed defaults, not values read from the
            // registry.
            pass = DEFAULT_PASS;
            return true;
        }

        /// <summary>
        /// Indicates if IIS Express is the Web method app was installed with.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool IsIISExpressInstalled()
        {
            string webMethod = string.Empty;

            // Returns false when the WebMethod value cannot be read. Otherwise the value is
            // compared to "IISExpress" ignoring case, so "iisexpress" also matches.
            return TryGetKeyValue(REG_KEY_WEB_METHOD, out webMethod) && REG_VALUE_IIS_EXPRESS.Equals(webMethod, StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// Starts IISExpress
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static void StartIISExpress(bool isVerifyingInstalled)
        {
            // With isVerifyingInstalled false, the install check is skipped, so the registry
            // values below must exist or GetKeyValue throws.
            if (isVerifyingInstalled
                && !IsIISExpressInstalled())
            {
                return;
            }
            // All three values are read before the running-process check. If any one is missing,
            // the call throws and nothing is started.
            string configFile = GetKeyValue(IISTools.REG_KEY_CONFIG_FILE);
            string exeFile = GetKeyValue(IISTools.REG_KEY_WEB_EXE);
            string args = GetKeyValue(IISTools.REG_KEY_WEB_EXE_ARGS);

            // With UseShellExecute false the executable is started directly rather than through
            // the shell, which lets CreateNoWindow keep it from opening a console window.
            ProcessStartInfo procInfo = new ProcessStartInfo(exeFile, args)
            {
                CreateNoWindow = true
                ,
                UseShellExecute = false
            };

            //CAlling start 2x will open up a 2nd copy and break key signins.
            if (AppTools.GetProcesses(Path.GetFileNameWithoutExtension(exeFile)).Length < 1)
            {
                // Reached only when no process is found under the executable's file name without
                // its extension. For example, a path ending in iisexpress.exe is checked as
                // iisexpress.
                Process.Start(procInfo);
            }
        }

        /// <summary>
        /// Tries to start IISExpress and fails gracefully.
        /// </summary>
        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public static bool TryStartIISExpress(bool isVerifyingInstalled)
        {
            // Any exception, from the registry reads or from Process.Start, becomes false. True
            // only means nothing threw, which includes the cases where nothing started because the
            // install check failed or the process was already running.
            try
            {
                StartIISExpress(isVerifyingInstalled);
            }
            catch
            {
                return false;
            }
            return true;
        }

        #endregion public methods
    }
}
