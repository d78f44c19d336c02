/*
 * Holds process-wide settings for the runtime: fixed culture values, a version string and a hash
 * derived from it, and folder paths that are worked out on first read and cached in static fields.
 * The IsFileAccessAllowed flag gates the file-system parts. While it is false, the path getters
 * return empty strings without caching, and the folder helpers return false without touching the
 * disk. Repository paths come from AppStatics, and MakeSureAppResourcesFolderExists calls
 * MakeSureRepositoryFolderExists first. Three helpers wrap text in HTML tags.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Prism.Runtime.Base.Tools;
using Prism.Runtime.Common.Resources.Branding;
using System.Runtime.CompilerServices;

namespace Prism.Runtime.Base
{
    public class CommonConstants
    {
        public const int CULTURE_US_ID = 1033;
        public const string CULTURE_US_NAME = "en-US";

        private const string QuickStartTutorialFile = "QuickStartTutorial.psm";

        /// <summary>
        /// Captured once, when the class is initialized, from the current culture's LCID, so later
        /// changes to the thread culture do not alter it; the int constructor keeps user overrides.
        /// </summary>
        public readonly static CultureInfo ExecutionCulture = new CultureInfo(CultureInfo.CurrentCulture.LCID);
        /// <summary>
        /// Built with useUserOverride false, so formatting uses the stock en-US settings whatever
        /// the machine's regional options are.
        /// </summary>
        public static readonly CultureInfo Serialization_Culture = new CultureInfo(CommonConstants.CULTURE_US_NAME, false);

        private static bool _isInstallationCached = false;
        private static bool _isInstallation = false;

        private static string _psmCacheFolder;
        private static string _psmBackupFolder;
        private static string _globalApplicationDataPath;
        private static string _hashesversion;
        private static string _appLocation;

        /// <summary>
        /// Defaults to true and is read by ApplicationLocation, PsmCacheFolder, PsmBackupFolder and
        /// MakeSureRepositoryFolderExists, so changing it takes effect on their next call.
        /// </summary>
        private static bool _isFileSystemAccessAllowed = true;
        public static string ERROR_LOG_TIME = "[Time]";
        public static string ERROR_LOG_MESSAGE = "[Message]";
        public static string ERROR_LOG_ADDITIONAL_DATA = "[Additional Data]";

        private static List<KeyValuePair<DateTime, String>> _InfoLogs;
        /// <summary>
        /// The list is created on first read, and the same instance is handed to every caller
        /// afterwards, so entries added anywhere are seen by all readers.
        /// </summary>
        internal static List<KeyValuePair<DateTime, String>> InfoLogs {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                if (_InfoLogs == null)
                    _InfoLogs = new List<KeyValuePair<DateTime, String>>();

                return _InfoLogs;
            }
        }

        /// <summary>
        /// Computed once from Version through StringTools.ToCharactersOnlyKeepLength and kept in
        /// _hashesversion; later reads return the cached string.
        /// </summary>
        public static string VersionHash {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                if (_hashesversion == null) {
                    _hashesversion = StringTools.ToCharactersOnlyKeepLength(CommonConstants.Version);
                }

                return _hashesversion;
            }
        }

        public static string Version {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return "4.5.1039"; 
            }
        }

        private static string ApplicationLocation {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // The empty result is not cached, so turning file access back on restores the real
                // path on the next read.
                if (!_isFileSystemAccessAllowed)
                    return string.Empty;

                // The folder of this assembly plus a trailing backslash, e.g. an assembly at
                // C:\App\Prism.dll gives C:\App\ and is cached from then on.
                if (_appLocation == null)
                    _appLocation = System.IO.Path.GetDirectoryName(typeof(CommonConstants).Assembly.Location) + "\\";

                return _appLocation;
            }
            // Stores any value as is; null makes the next read recompute the assembly folder, and
            // any value still reads as empty while file access is off.
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _appLocation = value; }
        }

        public static string GlobalApplicationDataPath {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                // Built from the all-users application data folder and Brand.Folder_company,
                // computed once and not gated by IsFileAccessAllowed.
                if (_globalApplicationDataPath == null)
                    _globalApplicationDataPath= System.IO.Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Brand.Folder_company);

                return _globalApplicationDataPath;
            }
        }

        /// <summary>
        /// Public pass-through to the private ApplicationLocation, so it follows the same caching
        /// and file-access rules.
        /// </summary>
        public static string ApplicationPath {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return ApplicationLocation; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { ApplicationLocation = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public CommonConstants(){
        }

        public static bool IsDebug {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                return false;
            }
        }

        public static bool IsFileAccessAllowed {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get { return _isFileSystemAccessAllowed; }
            [MethodImpl(MethodImplOptions.NoInlining)]
            set { _isFileSystemAccessAllowed = value; }
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool MakeSureRepositoryFolderExists()
        {
            // Returns false before any disk check while file access is off.
            if (!_isFileSystemAccessAllowed)
                return false;

            if (System.IO.Directory.Exists(AppStatics.RepositoryFolder))
                return true;

            // Any exception from creating the folder, such as missing rights, is reported as false
            // instead of being thrown.
            try
            {
                System.IO.Directory.CreateDirectory(AppStatics.RepositoryFolder);
            }
            catch (Exception)
            {
                return false;
            }
            
            return true;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static bool MakeSureAppResourcesFolderExists()
        {
            // The repository check runs first, so false may mean either folder is missing; the
            // resources folder is only created after the repository folder exists.
            if (!MakeSureRepositoryFolderExists())
                return false;

            if (System.IO.Directory.Exists(AppStatics.ResourcesFolder))
                return true;
            
            try
            {
                System.IO.Directory.CreateDirectory(AppStatics.ResourcesFolder);
            }
            catch (Exception)
            {
                return false;
            }

            return true;
        }


        public static string PsmCacheFolder {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                if (!_isFileSystemAccessAllowed)
                    return string.Empty;
                
                // IsNullOrEmpty means an empty cached value is rebuilt; once set, the path stays
                // fixed even if AppStatics.RepositoryFolder changes later.
                if (string.IsNullOrEmpty(_psmCacheFolder))
                    _psmCacheFolder = System.IO.Path.Combine(AppStatics.RepositoryFolder, "PSM_CACHE");
                return _psmCacheFolder; 
            }
        }

        public static string PsmBackupFolder {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get {
                if (!_isFileSystemAccessAllowed)
                    return string.Empty;
                
                // Same caching rule as PsmCacheFolder, with the PSM_BACKUPS subfolder.
                if (string.IsNullOrEmpty(_psmBackupFolder))
                    _psmBackupFolder = System.IO.Path.Combine(AppStatics.RepositoryFolder, "PSM_BACKUPS");
                return _psmBackupFolder; 
            }
        }

        #region HTML Support

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Bold(String expression)
        {
            // The text is concatenated without HTML encoding, so any markup in expression passes
            // through; a null expression yields <b></b>.
            return "<b>" + expression + "</b>";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Italic(String expression)
        {
            // Same concatenation and null handling as Bold.
            return "<i>" + expression + "</i>";
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static string Underline(String expression)
        {
            return "<u>" + expression + "</u>";
        }
        #endregion HTML Support
    }
}
