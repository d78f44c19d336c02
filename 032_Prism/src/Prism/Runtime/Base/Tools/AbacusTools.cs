/*
 * Starts an external manager executable that sits in the same directory as this assembly. Its file
 * name comes from branding resources, and the folder and full path are each computed once and
 * cached. Each open method quotes an argument that contains a space. It then hands Process.Start
 * to ThreadTools.Run, so the launch runs off the caller's code path. Overloads differ only in the
 * argument: none, "/newcube", a file name or a trimmed address.
 */
using System;
using System.Diagnostics;
using System.IO;
using Prism.Runtime.Base.Online;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base.Tools
{
    public static class AbacusTools
    {
        private static string _abacusManagerPath;
        private static string _abacusManagerFilename;
        /// <summary>
        /// The branded value is used both as the process name and as the executable file name
        /// inside AbacusManagerPath.
        /// </summary>
        public static readonly string RenneTiaManagerProcessName = Prism.Runtime.Common.Resources.Branding.Brand.EXE_RenneTiaManager;

        #region Properties

        static string AbacusManagerFilename
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_abacusManagerFilename == null)
                {
                    _abacusManagerFilename = Path.Combine(AbacusManagerPath, RenneTiaManagerProcessName);
                }
                return _abacusManagerFilename;
            }
        }

        public static string AbacusManagerPath
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                if (_abacusManagerPath == null)
                {
                    // Based on the assembly's file location, not the working directory, so the
                    // result does not change with the current folder.
                    _abacusManagerPath = Path.GetDirectoryName(typeof(AbacusTools).Assembly.Location);
                }
                return _abacusManagerPath;
            }
        }

        public static bool IsAbacusManagerAvailable
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get
            {
                // Only checks that the file exists. The open methods don't consult it, so a
                // missing file shows up as a Process.Start failure inside the ThreadTools.Run
                // delegate.
                return File.Exists(AbacusManagerFilename);
            }
        }

        #endregion

        #region Methods

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenElasiCubeManager()
        {
            OpenElasiCubeFile(null);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenElasiCube(string renneTiaUrl)
        {
            if (renneTiaUrl != null)
            {
                // Trimming comes before quoting, so " my cube " becomes "\"my cube\"" and is
                // passed as one argument.
                renneTiaUrl = renneTiaUrl.Trim();
            }
            if((renneTiaUrl!=null) && (renneTiaUrl.Contains(" ")))
            {
                renneTiaUrl = "\"" + renneTiaUrl + "\"";
            }

            ThreadTools.Run("Exe_EditCloud", delegate
            {
                ProcessStartInfo info = new ProcessStartInfo(AbacusManagerFilename);
                info.CreateNoWindow = true;
                // With shell execute off, the file is started directly as an executable, and
                // CreateNoWindow takes effect.
                info.UseShellExecute = false;
                info.Arguments = renneTiaUrl;
                Process.Start(info);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenElasiCubeManager(bool newCube)
        {
            if (newCube)
            {
                // The "/newcube" switch is the only argument in this case.
                OpenElasiCubeFile("/newcube");
                return;
            }

            OpenElasiCubeManager();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void OpenElasiCubeFile(string filename)
        {
            // Unlike OpenElasiCube, the file name is not trimmed; null passes through and the
            // process starts with no arguments.
            if ((filename != null) && (filename.Contains(" ")))
            {
                filename = "\"" + filename + "\"";
            }
            ThreadTools.Run("Exe_EditCloud", delegate
            {
                ProcessStartInfo info = new ProcessStartInfo(AbacusManagerFilename);
                info.CreateNoWindow = true;
                info.UseShellExecute = false;
                info.Arguments = filename;
                Process.Start(info);
            });
        }

        #endregion
    }
}
