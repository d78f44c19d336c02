/*
 * Finds whether the Oracle client library ociw32.dll in the application folder is a 32- or 64-bit
 * image by passing its full path to PlatformHandler, whose out overload turns a missing or
 * unreadable file into Unresolved.
 */
using System.IO;
using Prism.Runtime.Base;

namespace LanveRel.InformationSourceWizard.Handlers
{
    class OracleHandler
    {
        const string ORACLE_DLL_FILE_NAME = "ociw32.dll";

        private static string GetDllDirectory() 
        {
            string dllDirectory = Path.Combine(CommonConstants.ApplicationPath, ORACLE_DLL_FILE_NAME);
            return dllDirectory;
        }

        internal static PlatformHandler.Platforms GetOracleDllsPlatform()
        {
            //Retrieve dll path
            string dllPath = GetDllDirectory();

            if (string.IsNullOrWhiteSpace(dllPath)) return PlatformHandler.Platforms.Unresolved;

            //Call dll method
            PlatformHandler.Platforms platform;
            PlatformHandler.GetUnmanagedDllIsPlatform(dllPath, out platform);
            return platform;
        }
    }
}
