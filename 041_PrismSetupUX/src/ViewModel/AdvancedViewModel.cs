/*
 * Maps the bootstrapper's installation types and feature tree onto flat, bindable choices for an
 * advanced setup page, and writes those choices back when the user continues. Assigning ViewModel
 * runs Load, which turns every type's groups into one feature list and derives from it the section
 * flags, the radio-style enum choices and the website port and name. Save runs the reverse path
 * over the same kind of list: it sets IsChecked on installation types and Selected or Manual on
 * features, and copies the port and site name to InstallationViewModel. The Continue command is
 * enabled only for a consistent selection; it calls Save, sets the launch action and moves the
 * shared InstallationViewModel to Applying. Back returns that object to RollbackState.
 */
namespace Prism.Setup.UX.ViewModel
{
    #region Using Directives

    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.Linq;
    using System.Windows.Input;
    using System.Diagnostics;
    using Prism.Setup.UX.FeatureTree;
    using Prism.Setup.UX.ViewModel.Mvvm;
    using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
    using Prism.Setup.UX.Model;

    #endregion Using Directives

    public class AdvancedViewModel : PropertyNotifyBase
    {
        /// <summary>
        /// Installation type names that the load and save helpers look up in ViewModel. IsMatch
        /// compares them trimmed and case-insensitively, so surrounding spaces or different casing
        /// in a type's Name still match.
        /// </summary>
        public const string InstallationNameApps = "Prism Client";
        public const string InstallationNameServer = "Prism ECS";
        public const string InstallationNameWeb = "Prism Web";

        /// <summary>
        /// Feature Id constants. Features are located by Id, and some lookups are also limited to
        /// one of the Group constants below, so a feature with the right Id in another group is
        /// ignored by those lookups.
        /// </summary>
        public const string FeatureIDPrismBiStudio = "PrismBIStudio_Feature";
        public const string FeatureIDPrismServerLocal = "PrismServerlocalFeature";
        public const string FeatureIDPrismServerBigData = "PrismServerBDFeature";
        public const string FeatureIDPrismServerService = "PrismServerServiceFeature";
        public const string FeatureIDPrismServerConsole = "PrismServerConsole_Feature";
        public const string FeatureIDPrismRennetiaManager = "Prism_RenneTiaManager_Feature";

        public const string FeatureIDIIS = "IIsFeature";
        public const string FeatureIDIISExpress = "IIsExpressFeature";

        public const string FeatureIDMssqlExpress = "SQLServerExpress";
        public const string FeatureIDMssqlCompact = "SQLcompact";

        /// <summary>
        /// Group names used to narrow feature lookups. Like the Ids, they are compared trimmed and
        /// case-insensitively.
        /// </summary>
        public const string GroupIIS = "IISGroup";
        public const string GroupWebStorage = "PrismWebDBGroup";
        public const string GroupAbacus = "AbacusGroup";

        /// <summary>
        /// Backs the IsRenneTiaServerTypeLocal and IsRenneTiaServerTypeServer radio flags. Load
        /// picks Local only when the local server feature is selected.
        /// </summary>
        public enum RenneTiaServerTypes
        {
            Local,
            Server,
        }

        /// <summary>
        /// Save maps Trial to the IIS Express feature and maps both IIS and Manual to the IIS
        /// feature; Manual also sets that feature's Manual flag.
        /// </summary>
        public enum WebServerTypes
        {
            Trial,
            IIS,
            Manual,
        }

        /// <summary>
        /// Save maps MSSQL to the SQL Server Express feature and Trial to the compact feature.
        /// </summary>
        public enum WebStorageTypes
        {
            Trial,
            MSSQL,
        }

        /// <summary>
        /// Default for the one-argument constructor. BackCommand_Execute sets
        /// InstallationViewModel.State to whatever RollbackState holds.
        /// </summary>
        public const InstallationState DefaultRollbackState = InstallationState.DetectedAbsent;

        public enum FeatureFields
        {
            Name,
            Id,
            Group
        }

        #region Fields

        /// <summary>
        /// Installation types whose IsChecked flags and features Load reads and Save writes.
        /// </summary>
        List<InstallationType> _vm;
        InstallationViewModel _ivm;
        
        bool _isServerSupported;
        bool _isDesktopSupported;
        bool _isWebSupported;

        RenneTiaServerTypes _renneTiaServerType;
        WebServerTypes _webServerType;
        WebStorageTypes _webStorageType;
        bool _isBigData;
        int _port;
        string _websiteName;
        bool _isBIStudioSelected;
        bool _isElatiCubeManagerSelected;
        bool _isServerConsoleSelected;
        InstallationState _rollbackState;
        bool _isContinueCommandForciblyShut;
        string _portText;
        /// <summary>
        /// Static, so every instance shares one list of existing site names, fetched on the first
        /// read of UsedWebsiteNames.
        /// </summary>
        static List<string> _usedWebsiteNames;

        #endregion Fields

        #region Constructors

        public AdvancedViewModel()
        {
        }

        public AdvancedViewModel(InstallationViewModel ivm)
            : this(ivm, DefaultRollbackState)
        {
        }

        /// <summary>
        /// InstallationViewModel is assigned before ViewModel because the ViewModel setter runs
        /// Load, and LoadWeb reads the port, the site name and IsWebStorageSqlSupported from
        /// InstallationViewModel. ToList gives this object its own list, so types later added to or
        /// removed from ivm.InstallationTypes are not seen here.
        /// </summary>
        public AdvancedViewModel(InstallationViewModel ivm, InstallationState rollbackState)
            : this()
        {
            InstallationViewModel = ivm;
            RollbackState = rollbackState;

            if (ivm == null || ivm.InstallationTypes == null)
            {
                // If Load runs on this empty list, it finds no types or features: every section
                // flag becomes false, the server type becomes Server, and both web choices become
                // Trial.
                ViewModel = new List<InstallationType>();
            }
            else
            {
                ViewModel = ivm.InstallationTypes.ToList();
            }
        }

        #endregion Constructors

        public InstallationState RollbackState
        {
            get
            {
                return _rollbackState;
            }
            set
            {
                _rollbackState = value;
            }
        }

        public InstallationViewModel InstallationViewModel
        {
            get
            {
                return _ivm;
            }
            private set
            {
                _ivm = value;
            }
        }

        public bool IsServerSupported
        {
            get
            {
                return _isServerSupported;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _isServerSupported, value, "IsServerSupported");
            }
        }

        public bool IsDesktopSupported
        {
            get
            {
                return _isDesktopSupported;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _isDesktopSupported, value, "IsDesktopSupported");
            }
        }

        public bool IsWebSupported
        {
            get
            {
                return _isWebSupported;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _isWebSupported, value, "IsWebSupported");
            }
        }

        public RenneTiaServerTypes RenneTiaServerType
        {
            get
            {
                return _renneTiaServerType;
            }
            set
            {
                // Raises both derived flags along with the enum, so the two radio buttons bound to
                // them refresh together.
                UpdateOnChangeAndRaise(ref _renneTiaServerType, value, new[] { "RenneTiaServerType", "IsRenneTiaServerTypeLocal", "IsRenneTiaServerTypeServer" });
            }
        }

        public bool IsRenneTiaServerTypeLocal
        {
            get
            {
                return (RenneTiaServerType == RenneTiaServerTypes.Local);
            }
            set
            {
                // Ignoring false keeps the current choice when a radio button is unchecked because
                // its sibling was checked. Only checking a button changes the enum.
                if (!value)
                    return;

                RenneTiaServerType = RenneTiaServerTypes.Local;
            }
        }

        public bool IsRenneTiaServerTypeServer
        {
            get
            {
                return (RenneTiaServerType == RenneTiaServerTypes.Server);
            }
            set
            {
                if (!value)
                    return;

                RenneTiaServerType = RenneTiaServerTypes.Server;
            }
        }

        public WebServerTypes WebServerType
        {
            get
            {
                return _webServerType;
            }
            set
            {
                // Also raises the website-name checks, because IsUsedWebsiteName applies only when
                // the type is IIS. For example, switching from Trial to IIS can turn a name
                // already in UsedWebsiteNames into a conflict.
                UpdateOnChangeAndRaise(ref _webServerType, value, new[] { "WebServerType", "IsInvalidWebsiteName", "IsUsedWebsiteName" });
            }
        }

        public bool IsWebServerTypeTrial
        {
            get
            {
                return (WebServerType == WebServerTypes.Trial);
            }
            set
            {
                // The same radio pattern as the server-type flags: false is ignored, and true
                // selects this web server type.
                if (!value)
                    return;

                WebServerType = WebServerTypes.Trial;
            }
        }

        public bool IsWebServerTypeIIS
        {
            get
            {
                return (WebServerType == WebServerTypes.IIS);
            }
            set
            {
                if (!value)
                    return;

                WebServerType = WebServerTypes.IIS;
            }
        }

        public bool IsWebServerTypeManual
        {
            get
            {
                return (WebServerType == WebServerTypes.Manual);
            }
            set
            {
                if (!value)
                    return;

                WebServerType = WebServerTypes.Manual;
            }
        }

        public WebStorageTypes WebStorageType
        {
            get
            {
                return _webStorageType;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _webStorageType, value, "WebStorageType");
            }
        }

        public bool IsWebStorageTypeTrial
        {
            get
            {
                return (WebStorageType == WebStorageTypes.Trial);
            }
            set
            {
                // The same radio pattern: false is ignored, and true selects this storage type.
                if (!value)
                    return;

                WebStorageType = WebStorageTypes.Trial;
            }
        }

        public bool IsWebStorageTypeMsSql
        {
            get
            {
                return (WebStorageType == WebStorageTypes.MSSQL);
            }
            set
            {
                if (!value)
                    return;

                WebStorageType = WebStorageTypes.MSSQL;
            }
        }

        public bool IsBigData
        {
            get
            {
                return _isBigData;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _isBigData, value, "IsBigData");
            }
        }

        /// <summary>
        /// Static and based only on the operating system's bitness. It is true on a 64-bit OS even
        /// when the process itself is 32-bit.
        /// </summary>
        public static bool IsBigDataSupported
        {
            get
            {
                return Environment.Is64BitOperatingSystem;
            }
        }

        public string PortText
        {
            get
            {
                return _portText;
            }
            set
            {
                // Work happens only when the text changes. A failed parse, such as "abc", leaves
                // Port at its previous value, while IsInvalidPort still reports true because it
                // rechecks PortText itself. InvalidateRequerySuggested makes WPF query CanExecute
                // again, so the Continue button follows the new text.
                if (UpdateOnChangeAndRaise(ref _portText, value, "PortText"))
                {
                    int p = -1;
                    if (int.TryParse(value, out p))
                        Port = p;

                    OnPropertyChanged("IsInvalidPort");
                    CommandManager.InvalidateRequerySuggested();
                }
            }
        }

        public int Port
        {
            get
            {
                return _port;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _port, value, "Port");
            }
        }

        /// <summary>
        /// The port is invalid when the text is blank, when it doesn't parse as a ushort (0 to
        /// 65535), or when IsPortUsed. For example, "70000" parses as an int, so Port becomes
        /// 70000, but the ushort parse fails, so the port is invalid. "8080" passes the parse, and
        /// the result then depends on IsPortAvailable(8080). Availability is checked with Port,
        /// which equals the parsed value whenever the ushort parse succeeds, because the int parse
        /// in the setter succeeded too.
        /// </summary>
        public bool IsInvalidPort
        {
            get
            {
                if (string.IsNullOrWhiteSpace(PortText))
                    return true;

                // check for valid port
                ushort port = 0;
                if (!ushort.TryParse(PortText, out port))
                    return true;

                if (IsPortUsed)
                    return true;

                return false;
            }
        }

        public bool IsPortUsed
        {
            get
            {
                return !IsPortUnused;
            }
        }

        /// <summary>
        /// Calls IsPortAvailable on every read. IsInvalidPort reads it, and
        /// ContinueCommand_CanExecute reads IsInvalidPort, so the check runs again each time
        /// commands are requeried.
        /// </summary>
        public bool IsPortUnused
        {
            get
            {
                return CheckUp.Network.NetworkPortIP.IsPortAvailable(Port);
            }
        }

        public string WebsiteName
        {
            get
            {
                return _websiteName;
            }
            set
            {
                // Raises both name checks, because both are derived from WebsiteName.
                UpdateOnChangeAndRaise(ref _websiteName, value, new[] { "WebsiteName", "IsInvalidWebsiteName", "IsUsedWebsiteName" });
            }
        }

        public bool IsInvalidWebsiteName
        {
            get
            {
                return string.IsNullOrWhiteSpace(WebsiteName);
            }
        }

        public bool IsUsedWebsiteName
        {
            get
            {
                // A conflict exists only when the name is not blank and IIS is the chosen server
                // type. The comparison ignores case, so "site" matches an existing "Site". Trial
                // and Manual never report a conflict.
                return (IsValidWebsiteName && IsWebServerTypeIIS && UsedWebsiteNames.Contains(WebsiteName, StringComparer.OrdinalIgnoreCase));
            }
        }

        public List<string> UsedWebsiteNames
        {
            get
            {
                // Filled once: the first read calls ExecuteIISekevateExe and then
                // GetIISWebSites(false). A null result becomes an empty list, so this branch
                // doesn't run again. Later instances reuse the cached list.
                if (_usedWebsiteNames == null)
                {
                    IIS.IISFunctions.ExecuteIISekevateExe();
                    _usedWebsiteNames = IIS.IISFunctions.GetIISWebSites(false) ?? new List<string>();
                }

                return _usedWebsiteNames;
            }
        }

        public bool IsValidWebsiteName
        {
            get
            {
                return !IsInvalidWebsiteName;
            }
        }

        public bool IsBIStudioSelected
        {
            get
            {
                return _isBIStudioSelected;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _isBIStudioSelected, value, "IsBIStudioSelected");
            }
        }

        public bool IsElatiCubeManagerSelected
        {
            get
            {
                return _isElatiCubeManagerSelected;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _isElatiCubeManagerSelected, value, "IsElatiCubeManagerSelected");
            }
        }

        public bool IsServerConsoleSelected
        {
            get
            {
                return _isServerConsoleSelected;
            }
            set
            {
                UpdateOnChangeAndRaise(ref _isServerConsoleSelected, value, "IsServerConsoleSelected");
            }
        }

        public List<InstallationType> ViewModel
        {
            get
            {
                return _vm;
            }
            set
            {
                // Load runs only when the helper reports a change, so reassigning the current list
                // does not reload the tree and overwrite the user's choices.
                if (!UpdateOnChangeAndRaise(ref _vm, value, "ViewModel"))
                    return;

                Load();
            }
        }

        /// <summary>
        /// Turns types, then their groups, then each group's features into one sequence in list
        /// order. Because it is evaluated lazily, Load and Save take one ToList snapshot and pass
        /// it to all three sections.
        /// </summary>
        public IEnumerable<Feature> Features
        {
            get
            {
                if (ViewModel == null)
                    return Enumerable.Empty<Feature>();

                var groups = ViewModel.SelectMany((it) => it.Groups);
                if (groups == null)
                    return Enumerable.Empty<Feature>();

                return groups.SelectMany((g) => g.Features);
            }
        }
       
        /// <summary>
        /// Two nulls count as a match; a single null does not. Otherwise the strings are compared
        /// trimmed and ordinal case-insensitive, so " IISGroup" equals "iisgroup".
        /// </summary>
        bool IsMatch(string s1, string s2)
        {
            if (s1 == null && s2 == null)
                return true;

            if (s1 == null || s2 == null)
                return false;

            // remove leading and trailing spaces
            return s1.Trim().Equals(s2.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        bool IsMatch(Feature f, string s)
        {
            // A null feature never matches, even when s is null.
            if (f == null)
                return false;

            return IsMatch(f.Id, s);
        }

        void LoadServer()
        {
            // Each parameterless overload takes its own snapshot of Features. Load and Save use
            // the list overloads instead, with one shared list.
            LoadServer(Features.ToList());
        }

        void LoadServer(IEnumerable<Feature> features)
        {
            // select server supported
            var it = ViewModel.FirstOrDefault((g) => IsMatch(g.Name, InstallationNameServer));
            // True only when the server type exists and is checked. A missing type gives false.
            IsServerSupported = (it != null && it.IsChecked);

            // The server type is Local when the local feature is selected in the tree, and Server
            // otherwise.
            Feature ftLocal = features
                .Where((f) => IsMatch(f.GroupName, GroupAbacus))
                .FirstOrDefault((f) => IsMatch(f, FeatureIDPrismServerLocal));
            // A missing local feature also gives Server, so Load always sets the enum.
            RenneTiaServerType = (ftLocal != null && ftLocal.Selected) ? RenneTiaServerTypes.Local : RenneTiaServerTypes.Server;

            // check bigdata feature
            Feature ftBigData = features.FirstOrDefault((f) => IsMatch(f, FeatureIDPrismServerBigData));
            // Changes IsBigData only when the feature exists. Otherwise IsBigData keeps the value
            // it had before this Load.
            if (ftBigData != null)
            {
                IsBigData = ftBigData.Selected;
            }
        }

        void LoadApps()
        {
            LoadApps(Features.ToList());
        }

        void LoadApps(IEnumerable<Feature> features)
        {
            // select desktop supported
            var it = ViewModel.FirstOrDefault((g) => IsMatch(g.Name, InstallationNameApps));
            IsDesktopSupported = (it != null && it.IsChecked);

            // select BI studio feature
            Feature ftBIStudio = features.FirstOrDefault((f) => IsMatch(f, FeatureIDPrismBiStudio));
            IsBIStudioSelected = ftBIStudio != null && ftBIStudio.Selected;

            // select RenneTia manager feature
            Feature ftEM = features.FirstOrDefault((f) => IsMatch(f, FeatureIDPrismRennetiaManager));
            IsElatiCubeManagerSelected = ftEM != null && ftEM.Selected;

            // select server console feature
            Feature ftSC = features.FirstOrDefault((f) => IsMatch(f, FeatureIDPrismServerConsole));
            IsServerConsoleSelected = ftSC != null && ftSC.Selected;

            // check at least one of above features
            IsDesktopSupported |= (IsBIStudioSelected || IsElatiCubeManagerSelected || IsServerConsoleSelected);
        }

        void LoadWeb()
        {
            LoadWeb(Features.ToList());
        }

        void LoadWeb(IEnumerable<Feature> features)
        {
            // select web supported
            var it = ViewModel.FirstOrDefault((g) => IsMatch(g.Name, InstallationNameWeb));
            IsWebSupported = (it != null && it.IsChecked);

            // Skipped without an InstallationViewModel, which leaves the port and name as they
            // were. The port text goes through the PortText setter, which also updates Port and
            // raises IsInvalidPort.
            if (InstallationViewModel != null)
            {
                PortText = InstallationViewModel.WebSitePort;
                WebsiteName = InstallationViewModel.WebSiteName;
            }

            // select web server type
            Feature ftIIS = features
                .Where((f) => IsMatch(f.GroupName, GroupIIS))
                .FirstOrDefault((f) => IsMatch(f, FeatureIDIIS));
            // IIS feature selected with Manual set gives Manual. Selected without Manual gives
            // IIS. Missing or unselected gives Trial. The IIS Express feature is not read here.
            if (ftIIS != null && ftIIS.Selected)
            {
                if (ftIIS.Manual)
                {
                    WebServerType = WebServerTypes.Manual;
                }
                else
                {
                    WebServerType = WebServerTypes.IIS;
                }
            }
            else
            {
                WebServerType = WebServerTypes.Trial;
            }

            // select web storage type
            if (InstallationViewModel != null && !InstallationViewModel.IsWebStorageSqlSupported)
            {
                WebStorageType = WebStorageTypes.Trial;
            }
            else
            {
                Feature ftMssql = features
                    .Where((f) => IsMatch(f.GroupName, GroupWebStorage))
                    .FirstOrDefault((f) => IsMatch(f, FeatureIDMssqlExpress));
                if (ftMssql != null && ftMssql.Selected)
                {
                    WebStorageType = WebStorageTypes.MSSQL;
                }
                else
                {
                    WebStorageType = WebStorageTypes.Trial;
                }
            }
        }

        void Load()
        {
            // With no list, every derived property keeps its current value.
            if (ViewModel == null)
                return;

            // One snapshot is shared by all three loaders. Each loader sets its own set of
            // properties.
            var features = Features.ToList();
            LoadServer(features);
            LoadApps(features);
            LoadWeb(features);
        }

        void SaveServer()
        {
            SaveServer(Features.ToList());
        }

        void SaveServer(IEnumerable<Feature> features)
        {
            // select server supported
            var it = ViewModel.FirstOrDefault((g) => IsMatch(g.Name, InstallationNameServer));
            if (it != null)
            {
                // The server type keeps its old IsChecked when it isn't found. The same is true
                // for the apps and web types in their save helpers.
                it.IsChecked = IsServerSupported;
            }

            var serverFts = features.Where((f) => IsMatch(f.GroupName, GroupAbacus));

            Feature ftServer = serverFts.FirstOrDefault((f) => IsMatch(f, FeatureIDPrismServerService));
            Feature ftLocal = serverFts.FirstOrDefault((f) => IsMatch(f, FeatureIDPrismServerLocal));
            Feature ftBigData = serverFts.FirstOrDefault((f) => IsMatch(f, FeatureIDPrismServerBigData));
            // The local and service features are written as opposites from one enum, so exactly
            // one of them ends up selected when both exist. The big-data feature is looked up only
            // within GroupAbacus here, while LoadServer searches all features.
            if (ftLocal != null)
            {
                ftLocal.Selected = (RenneTiaServerType == RenneTiaServerTypes.Local);
            }

            if (ftServer != null)
            {
                ftServer.Selected = (RenneTiaServerType == RenneTiaServerTypes.Server);
            }

            if (ftBigData != null)
            {
                ftBigData.Selected = IsBigData;
            }
        }

        void SaveApps()
        {
            SaveApps(Features.ToList());
        }

        void SaveApps(IEnumerable<Feature> features)
        {
            // select desktop supported
            var it = ViewModel.FirstOrDefault((g) => IsMatch(g.Name, InstallationNameApps));
            if (it != null)
            {
                it.IsChecked = IsDesktopSupported;
            }

            // When desktop is unsupported, these lines clear all three flags, so unchecking
            // desktop also deselects the three features below. For example, desktop false with BI
            // studio true gives BI studio false. The &= goes through the setters, so bound
            // checkboxes update too.
            IsBIStudioSelected &= IsDesktopSupported;
            IsElatiCubeManagerSelected &= IsDesktopSupported;
            IsServerConsoleSelected &= IsDesktopSupported;

            // select BI Studio feature
            Feature ftBIStudio = features.FirstOrDefault((f) => IsMatch(f, FeatureIDPrismBiStudio));
            if (ftBIStudio != null)
                ftBIStudio.Selected = IsBIStudioSelected;

            // select RenneTia Manager feature
            Feature ftEM = features.FirstOrDefault((f) => IsMatch(f, FeatureIDPrismRennetiaManager));
            if (ftEM != null)
                ftEM.Selected = IsElatiCubeManagerSelected;

            // select server console feature
            Feature ftSC = features.FirstOrDefault((f) => IsMatch(f, FeatureIDPrismServerConsole));
            if (ftSC != null)
                ftSC.Selected = IsServerConsoleSelected;
        }

        void SaveWeb()
        {
            SaveWeb(Features.ToList());
        }

        void SaveWeb(IEnumerable<Feature> features)
        {
            // select web supported
            var it = ViewModel.FirstOrDefault((g) => IsMatch(g.Name, InstallationNameWeb));
            if (it != null)
            {
                it.IsChecked = IsWebSupported;
            }

            // Writes the parsed Port, not the raw text, so "08080" is stored as "8080". If the
            // text never parsed, the last parsed value is written, or "0" if none was.
            InstallationViewModel.WebSitePort = Port.ToString();
            InstallationViewModel.WebSiteName = WebsiteName;

            // select web server type
            var iisFeatures = features.Where((f) => IsMatch(f.GroupName, GroupIIS));

            Feature ftIIS = iisFeatures.FirstOrDefault((f) => IsMatch(f, FeatureIDIIS));
            Feature ftIISExpress = iisFeatures.FirstOrDefault((f) => IsMatch(f, FeatureIDIISExpress));
            // IIS selects the IIS feature and clears Manual. Manual selects the IIS feature and
            // sets Manual. Trial deselects the IIS feature and selects IIS Express.
            if (ftIIS != null)
            {
                ftIIS.Selected = (WebServerType == WebServerTypes.IIS || WebServerType == WebServerTypes.Manual);
                ftIIS.Manual = (WebServerType == WebServerTypes.Manual);
            }

            if (ftIISExpress != null)
            {
                ftIISExpress.Selected = (WebServerType == WebServerTypes.Trial);
            }

            // select web storage type
            var webStorageFeatures = features.Where((f) => IsMatch(f.GroupName, GroupWebStorage));

            Feature ftMssql = webStorageFeatures.FirstOrDefault((f) => IsMatch(f, FeatureIDMssqlExpress));
            Feature ftMssqlCompact = webStorageFeatures.FirstOrDefault((f) => IsMatch(f, FeatureIDMssqlCompact));
            // The SQL Server Express and compact features are written as opposites of
            // WebStorageType.
            if (ftMssql != null)
            {
                ftMssql.Selected = (WebStorageType == WebStorageTypes.MSSQL);
            }

            if (ftMssqlCompact != null)
            {
                ftMssqlCompact.Selected = (WebStorageType == WebStorageTypes.Trial);
            }
        }

        /// <summary>
        /// Writes the server, apps and web sections over one shared snapshot.
        /// ContinueCommand_Execute calls it before changing the installation state.
        /// </summary>
        public void Save()
        {
            var features = Features.ToList();
            SaveServer(features);
            SaveApps(features);
            SaveWeb(features);
        }

        #region ContinueCommand

        public RelayCommand ContinueCommand
        {
            get
            {
                if (_continueCommand == null)
                {
                    _continueCommand = new RelayCommand(ContinueCommand_Execute, ContinueCommand_CanExecute);
                }

                return _continueCommand;
            }
        }

        /// <summary>
        /// Continue needs both the list and InstallationViewModel, and at least one checked
        /// section. Desktop alone also needs one of its three features; for example, only desktop
        /// with nothing selected stays disabled. Web needs a non-blank site name and a valid port.
        /// A site name already in use does not block Continue.
        /// </summary>
        public bool ContinueCommand_CanExecute(object parameter)
        {
            if (ViewModel == null || InstallationViewModel == null)
                return false;

            if (!IsDesktopSupported && !IsServerSupported && !IsWebSupported)
                return false;

            if (IsDesktopSupported && !IsServerSupported && !IsWebSupported && !IsBIStudioSelected && !IsElatiCubeManagerSelected && !IsServerConsoleSelected)
                return false;

            if (IsWebSupported)
            {
                if (!IsValidWebsiteName || IsInvalidPort)
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Save runs first, so the feature tree holds the choices before the state changes. The
        /// action is Install when the product isn't installed yet and Modify otherwise. Any
        /// exception is logged at Verbose level with only its message, and State is then not set to
        /// Applying.
        /// </summary>
        public void ContinueCommand_Execute(object parameter)
        {
            try
            {
                Save();
                
                if (!InstallationViewModel.Installed)
                {
                    InstallationViewModel.LaunchAction = LaunchAction.Install;
                }
                else
                {
                    InstallationViewModel.LaunchAction = LaunchAction.Modify;
                }

                WixUx.Model.Engine.Log(LogLevel.Verbose, "InstallationViewModel.State = InstallationState.Applying;");
                InstallationViewModel.State = InstallationState.Applying;
                WixUx.Model.Engine.Log(LogLevel.Verbose, "ContinueCommand_Execute;");
            }
            catch (Exception ex) {
                WixUx.Model.Engine.Log(LogLevel.Verbose, ex.Message);
            }
        }

        #endregion ContinueCommand

        #region BackCommand

        public RelayCommand BackCommand
        {
            get
            {
                if (_backCommand == null)
                {
                    // The Escape key also triggers Back. BackCommand_CanExecute always allows it.
                    _backCommand = new RelayCommand(
                        BackCommand_Execute, 
                        BackCommand_CanExecute,
                        new InputGesture[] { new KeyGesture(Key.Escape) });
                }

                return _backCommand;
            }
        }

        public bool BackCommand_CanExecute(object parameter)
        {
            return true;
        }

        public void BackCommand_Execute(object parameter)
        {
            // Returns to RollbackState, which is DetectedAbsent unless a constructor argument gave
            // another state. The current choices are not saved.
            InstallationViewModel.State = RollbackState;
        }
        #endregion BackCommand

        #region ApplySuggestedPortCommand

        public RelayCommand ApplySuggestedPortCommand
        {
            get
            {
                if (_applySuggestedPortCommand == null)
                {
                    _applySuggestedPortCommand = new RelayCommand(ApplySuggestedPortCommand_Execute);
                }

                return _applySuggestedPortCommand;
            }
        }

        public void ApplySuggestedPortCommand_Execute(object parameter)
        {
            // A null parameter is ignored. Otherwise the text goes through the PortText setter, so
            // Port, IsInvalidPort and command state update just as if the user had typed it.
            if (parameter == null)
                return;

            PortText = parameter.ToString();
        }
        #endregion ApplySuggestedPortCommand

        RelayCommand _continueCommand;
        RelayCommand _backCommand;
        RelayCommand _applySuggestedPortCommand;

        #region NavigateByNotificationCommand

        public RelayCommand NavigateByNotificationCommand
        {
            get
            {
                if (_navigateByNotificationCommand == null)
                {
                    _navigateByNotificationCommand = new RelayCommand(NavigateByNotificationCommand_Execute);
                }

                return _navigateByNotificationCommand;
            }
        }

        public void NavigateByNotificationCommand_Execute(object parameter)
        {
            // Only Manual mode opens the localized link; other modes do nothing. Any exception
            // from Process.Start is discarded, so setup keeps running if the link can't be opened.
            if (WebServerType == WebServerTypes.Manual)
            {
                try
                {
                    Process.Start(Resources.Localized.Custom.url_iis_manual);
                }
                catch
                {
                }
            }
        }
        #endregion NavigateByNotificationCommand

        RelayCommand _navigateByNotificationCommand;
    }
}
