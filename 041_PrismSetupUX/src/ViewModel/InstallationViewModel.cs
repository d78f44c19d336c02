/*
 * Drives the setup wizard on top of the WiX Burn bootstrapper engine. It loads the selectable
 * feature tree, reacts to the engine's detect, plan, cache and execute events, and exposes state,
 * progress and commands for the views to bind to. Control runs from Detect to DetectComplete,
 * which picks a starting InstallationState. The State setter then dispatches each screen. Entering
 * Applying first waits for running product processes to close, then StepOutOfRunningProcesses
 * calls Plan once. PlanComplete calls Apply, and the cache and execute progress events fill a
 * per-package percentage table that becomes the overall Progress. Engine string variables are the
 * shared channel to the bundle for ports, site name, IIS flags, data removal and log paths. After
 * a non-uninstall apply, the feature selection is written to disk so a later run can compare new
 * choices against it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows;
using System.Windows.Input;
using System.Windows.Interop;
using System.Windows.Threading;
using Microsoft.Tools.WindowsInstallerXml.Bootstrapper;
using Prism.Licensing;
using Prism.Setup.UX.CheckUp.Network;
using Prism.Setup.UX.Enviorments;
using Prism.Setup.UX.FeatureTree;
using Prism.Setup.UX.Helper;
using Prism.Setup.UX.IIS;
using Prism.Setup.UX.Process;
using Prism.Setup.UX.Branding;
using Prism.Setup.UX.Model;
using Prism.LanviDor.Handlers;
using Prism.LanviDor.Lib;
using Microsoft.Win32;
using System.Windows.Controls;
using System.Globalization;
using System.Xml.Serialization;
using Hresult = Prism.Setup.UX.ViewModel.Mvvm.Hresult;
using ProgressEventArgs = Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ProgressEventArgs;
using ThreadTools = Prism.Runtime.Base.Tools.ThreadTools;
using Prism.Setup.UX.ViewModel;
using Prism.Setup.UX.ViewModel.Mvvm;
using System.Management;
using System.Threading;
using System.Diagnostics;
using System.Text;
using System.Threading.Tasks;
using Localized = Prism.Setup.UX.Resources.Localized;

namespace Prism.Setup.UX.ViewModel
{
    /// <summary>
    /// Most setters go through UpdateOnChangeAndRaise with an explicit name string, so the name
    /// passed there is what bindings receive, not necessarily the property's own name.
    /// </summary>
    public class InstallationViewModel : PropertyNotifyBase
    {
        /// <summary>
        /// Interval in seconds of the polling timer that ListenToRunningProcesses starts while
        /// product processes block the apply.
        /// </summary>
        public const double TimerTick = 0.5;
        /// <summary>
        /// Interval in seconds of the upgrade progress timer; each tick adds one percent, so
        /// climbing from 70 to 99 takes 29 ticks, about 58 seconds.
        /// </summary>
        public const double TimerTickUpgrade = 2;
        /// <summary>
        /// Activity ID sent with the licence email after a non-uninstall apply completes, at most
        /// once per instance because of _marketoTracSend.
        /// </summary>
        private const string InstallationMarketoID = "1838";
        /// <summary>
        /// Manifest resource holding the default feature tree, read when no saved feature file
        /// exists on the machine.
        /// </summary>
        private const string FeatureTreeEmbededResource = "Prism.Setup.UX.FeatureTree.featureTree.xml";

        /// <summary>
        /// Saved feature selection at
        /// CommonApplicationData\&lt;company&gt;\&lt;product&gt;Feature.xml. Serialize writes it
        /// after apply, Deserialize and DeserializePre prefer it over the embedded default, and
        /// UninstallCommandExecute deletes it.
        /// </summary>
        readonly string _featureFile = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Localized.Brand.brand_company) + @"\" + Localized.Brand.brand_product + "Feature.xml";
        /// <summary>
        /// Company folder under CommonApplicationData; when it exists the constructor reports this
        /// to the bundle through an engine variable.
        /// </summary>
        readonly string _commonApplicationDataSisene = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Localized.Brand.brand_company);
        /// <summary>
        /// Dated folder for copied logs and for the web data backup. The date is taken once when
        /// the instance is created, so a run that crosses midnight keeps one folder.
        /// </summary>
        readonly string _logsDirectory = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData), Localized.Brand.brand_company + @"\Logs\Installer\", DateTime.Now.ToString("yyyyMMdd"));
        /// <summary>
        /// One timer shared by process polling and the upgrade progress crawl. Both Listen methods
        /// return early while it is enabled, so only one of the two tick handlers runs at a time.
        /// </summary>
        private DispatcherTimer _timer;
        private bool _marketoTracSend = false;
        /// <summary>
        /// Action that StepOutOfRunningProcesses passes to Plan. It starts as the command-line
        /// action, and the Repair and Modify commands overwrite it before entering Applying.
        /// </summary>
        public LaunchAction LaunchAction = WixUx.Model.Command.Action;

        /// <summary>
        /// Guards the lazy read in IsReactivateOnly and keeps ProcessesTimerTick from running twice
        /// at once; the engine event handlers lock on this instance instead.
        /// </summary>
        private readonly object _lock = new object();
        /// <summary>
        /// Number of ResolveSource calls per package or container ID; ApplyBegin clears it so each
        /// apply gets fresh download attempts.
        /// </summary>
        private readonly Dictionary<string, int> _downloadRetries = new Dictionary<string, int>();

        /// <summary>
        /// Phase that ApplyProgress reports; it selects the downloading or installing message
        /// wording.
        /// </summary>
        public enum StepIndications
        {
            None,
            Downloading,
            Installing
        };

        /// <summary>
        /// Static setup-type tag sent as "stptype" in launch tracking; DetectComplete sets it for
        /// the Uninstall and Modify paths, and the Install path leaves its current value.
        /// </summary>
        public static string InitialState = "Inst";

        private bool _isConnectvityError = false;
        private bool _isIISError = false;
        private bool _isInstalationError = false;
        private StepIndications _stepIndication;

        /// <summary>
        /// Selection the user is editing; it drives PlanMsiFeature, PlanPackageBegin and
        /// ApplyBegin. It stays null when the launch action is Uninstall.
        /// </summary>
        private Prism.Setup.UX.FeatureTree.FeatureTree _featureTree;
        /// <summary>
        /// Baseline from the same source, deserialized separately so edits to
        /// FeatureTreeInstallation never change it. PlanMsiFeature compares against it on an
        /// installed machine.
        /// </summary>
        private Prism.Setup.UX.FeatureTree.FeatureTree _prefeatureTree;
        private RootViewModel _root;
        private bool _canceled;
        private bool _upgrade;
        private bool _downgrade;
        private string _installedVersion;
        private bool _planAttempted;
        /// <summary>
        /// Null until IsReactivateOnly first reads the licence-mode flag; later reads reuse the
        /// cached value.
        /// </summary>
        private bool? _isReactivateOnly;
        private bool _installed;
        private InstallationState _state;
        private string _message = Localized.Installing.message_preparing;
        private LaunchAction _plannedAction;
        private IntPtr _hwnd;
        /// <summary>
        /// Starting step chosen by DetectComplete. TryAgainCommand returns here when the failure
        /// was not a connectivity error.
        /// </summary>
        private InstallationState _detectedStep;
        private string _errorMessage;
        private int _progress;
        private int _checkingProgress;
        private string _checkingStepDescription;
        private string _checkingNextStepDescription;
        private string _checkingError;
        private int _cacheProgress;
        private long _downloadedProgress;
        private long _totalDownloadedProgress;
        private int _executeProgress;
        private string _websiteName;
        private bool _isRemovingUserData;
        private string _webSitePort;
        private AdvancedViewModel _advancedViewModel;
        private bool _isWebStorageSqlSupported = true;
        private bool _isWebIISSupported = true;
        private LicenseViewModel _licenseViewModel;
        private WelcomeScreenViewModel _welcomeScreenViewModel;
        private CompletedViewModel _completedViewModel;
        private string _nextMessage;
        private PrismProcesses _prismRunningProcesses;
        private bool _isProcessRunning;
        /// <summary>
        /// Set when StepOutOfRunningProcesses first calls Plan, and reset whenever State becomes
        /// Applying, so each Applying pass plans at most once.
        /// </summary>
        private bool _isExecutionStarted = false;
        private bool _isProcessRunningSkippedOnce;
        private ICommand _licenseCommand;
        private ICommand _installCommand;
        private ICommand _testAgainCommand;
        private ICommand _checkProcessCommand;
        private ICommand _repairCommand;
        private ICommand _modifyCommand;
        private ICommand _uninstallCommand;
        private ICommand _tryAgainCommand;
        private ICommand _intallIISExpressCommand;
        private ICommand _skipCheckCommand;
        private ICommand _skipCheckProcessCommand;
        /// <summary>
        /// Index of the next component test. ResetCheckingIndications leaves it alone, so
        /// TestAgainCommand resumes at the test that failed rather than starting over.
        /// </summary>
        private int _checkedCounter;
        private RelayCommand _stepIntoAdvancedCommand;
        private RelayCommand _stepIntoProceedCommand;
        private RelayCommand _navigateToUrlCommand;
        private bool _isEluaClicked = false;
        /// <summary>
        /// Requested state per package, as finally decided in PlanPackageBegin.
        /// </summary>
        private readonly Dictionary<string, RequestState> _packageList = new Dictionary<string, RequestState>();
        /// <summary>
        /// Detected state per package from DetectedPackage; PreperInstallationProgress compares it
        /// with _packageList.
        /// </summary>
        private readonly Dictionary<string, PackageState> _packageListPre = new Dictionary<string, PackageState>();
        /// <summary>
        /// Packages whose progress is tracked, mapped to their last percentage. Key order decides
        /// which package is named as next and which one the int-only ApplyProgress picks.
        /// </summary>
        private readonly Dictionary<string, int> _packageInstaled = new Dictionary<string, int>();
        /// <summary>
        /// Engine variable names that may hold per-package and rollback log paths; CopyLogs copies
        /// each existing file into the dated log folder.
        /// </summary>
        private List<string> _logVariables = new List<string>();
        private bool _advanceClicked = false;
        private bool _supportClicked = false;
        // methods
        public InstallationViewModel(RootViewModel root)
        {
            // The root supplies the shared close, proceed and cancel commands; UpdateRoot can swap
            // it later.
            _root = root;
            // Reading WebSitePort and WebSiteName runs their lazy getters. These resolve the
            // current port and site name and write them into engine variables before anything else
            // reads those variables.
            string oldWebSitePort = WebSitePort;
            string oldWebSiteName = WebSiteName;
            // Resolves the second port now, so its engine variable is set before detection and
            // planning begin.
            SetOxygenPort();
            WixUx.SetCommandLineRequest();
            // Neither feature tree is loaded for an uninstall launch, which is why the tree-using
            // handlers check for Uninstall before touching FeatureTreeInstallation.
            if (WixUx.Model.Command.Action != LaunchAction.Uninstall)
            {
                if (Directory.Exists(_commonApplicationDataSisene))
                {
                    WixUx.Model.Engine.StringVariables["fenbeno_common_app_data_folder_exsist_var"] = "1";
                }
                if (BrandTools.IsRebranded)
                {
                    WixUx.Model.Engine.StringVariables["IsRebrandedVar"] = "1";
                }
                
                // Deserialize must run before DeserializePre only for logging and error reporting;
                // both read the same source, and the second result is kept as the unchanged
                // baseline.
                Deserialize();
                DeserializePre();
            }
            AdvancedViewModel = new AdvancedViewModel(this);
            // Subscribes every engine handler once; calling it again would attach each handler a
            // second time.
            Register();

            // IIS options are offered only when IsWinXPOrLower returns false.
            IsWebIISSupported = !IsWinXPOrLower();
        }

   
        /// <summary>
        /// Returns true for systems treated as unable to host IIS. Version 6.2 and above with minor
        /// 2 or more goes to the caption check. Any other major above 5 returns false (6.1 or
        /// 10.0). A 64-bit 5.x system returns false. A 32-bit 5.x system, or any exception, keeps
        /// the default true.
        /// </summary>
        public static bool IsWinXPOrLower()
        {
            bool returnValue = true;
            try
            {
                OperatingSystem os = System.Environment.OSVersion;
                if ((os.Version.Major >= 6 && os.Version.Minor >= 2))
                {
                    if (IsWin8Home())
                        return true;

                    return false;
                }
                if (os.Version.Major > 5)
                {
                    returnValue = false;
                }
                else
                {
                    if ((System.Environment.Is64BitOperatingSystem == true) && (os.Version.Major == 5) && (os.Version.Major > 1))
                    {
                        returnValue = false; //Win AMD XP From Version 64 Bit does support IIS
                    }
                }
            }
            catch (Exception ex)
            {
                WixUx.Model.Engine.Log(LogLevel.Verbose, "IsWinXPOrLower : " + ex.Message);
            }
            return returnValue;
        }


        /// <summary>
        /// Queries WMI Win32_OperatingSystem and returns true as soon as any Caption contains
        /// "Microsoft Windows 8". It is reached only for versions with major 6 or more and minor 2
        /// or more.
        /// </summary>
        private static bool IsWin8Home()
        {

            WixUx.Model.Engine.Log(LogLevel.Verbose, "IsWin8Home : ");
            ManagementObjectSearcher searcher = new System.Management.ManagementObjectSearcher("SELECT * FROM  Win32_OperatingSystem");
            // Each returned object's Caption is logged before the match test, so the log shows
            // every caption examined up to the match.
            foreach (var managementObject in searcher.Get())
            {
                var obj = managementObject.GetPropertyValue("Caption");
                WixUx.Model.Engine.Log(LogLevel.Verbose, "IsWin8Home : " + obj);
                if (obj.ToString().Contains("Microsoft Windows 8"))
                {
                    return true;
                }
            }
            return false;
        }


        #region Properties

      

        /// <summary>
        /// Reads the licence-mode command-line flag once under _lock and caches it. DetectComplete
        /// uses it to send the full UI straight to licence registration instead of the welcome
        /// screen.
        /// </summary>
        public bool IsReactivateOnly
        {
            get
            {
                if (_isReactivateOnly.HasValue == false)
                {
                    var gotLock = false;
                    try
                    {
                        // Monitor.Enter with a ref flag lets the finally block release only a lock
                        // that was actually taken.
                        System.Threading.Monitor.Enter(_lock, ref gotLock);
                        _isReactivateOnly = WixUx.LicenseModeCommandLine;
                    }
                    finally
                    {
                        if (gotLock) System.Threading.Monitor.Exit(_lock);
                    }
                }

                return _isReactivateOnly.Value;
            }
        }

        /// <summary>
        /// Used to determine whether the user has already seen (and skipped) the process requirements screen before the installation started. Is set to true after skipping.
        /// </summary>
        public bool IsProcessRunningSkippedOnce
        {
            get { return _isProcessRunningSkippedOnce; }
            set { this.UpdateOnChangeAndRaise(ref _isProcessRunningSkippedOnce, value, "IsPoricessRunningSkippedOnce"); }
        }

        public bool IsEluaClicked
        {
            get { return _isEluaClicked; }
            set { this.UpdateOnChangeAndRaise(ref _isEluaClicked, value, "IsEluaClicked"); }
        }

        public bool IsSupportClicked
        {
            get { return _supportClicked; }
            set { this.UpdateOnChangeAndRaise(ref _supportClicked, value, "SupportClicked"); }
        }
        
        /// <summary>
        /// Any OS major version above 6 counts as privileged without further checks. For 6.x and
        /// earlier, such as Windows 7 at 6.1, it requires the bundle's "Privileged" variable to
        /// equal "1". DetectComplete fails the full UI when this is false.
        /// </summary>
        public bool IsPrivileged
        {
            get
            {
                OperatingSystem os = Environment.OSVersion;

                if (os.Version.Major > 6)
                {
                    return true;
                }
                return WixUx.Model.Engine.StringVariables["Privileged"].ToString(CultureInfo.InvariantCulture) == "1";
            }
        }

        public bool IsAdvanceClicked
        {
            get { return _advanceClicked; }
            set { this.UpdateOnChangeAndRaise(ref _advanceClicked, value, "IsAdvanceClicked"); }
        }

        public StepIndications StepIndication
        {
            get { return _stepIndication; }
            set { this.UpdateOnChangeAndRaise(ref _stepIndication, value, "StepIndication"); }
        }
        public bool IsWebStorageSqlSupported
        {
            get { return _isWebStorageSqlSupported; }
            set { this.UpdateOnChangeAndRaise(ref _isWebStorageSqlSupported, value, "IsWebStorageSqlSupported"); }
        }

        public bool IsWebIISSupported
        {
            get { return _isWebIISSupported; }
            set { this.UpdateOnChangeAndRaise(ref _isWebIISSupported, value, "IsWebIISSupported"); }
        }

        /// <summary>
        /// Gets or sets the isConnectvityError.
        /// </summary>
        public bool IsConnectvityError
        {
            get
            {
                return _isConnectvityError;
            }
            set
            {
                this.UpdateOnChangeAndRaise(ref _isConnectvityError, value, "IsConnectvityErrorIsWebIISSupported");
            }
        }
        /// <summary>
        /// Gets or sets the IsIISError.
        /// </summary>

        public bool IsIISError
        {
            get
            {
                return _isIISError;
            }
            set
            {
                this.UpdateOnChangeAndRaise(ref _isIISError, value, "IsIISError");
            }
        }
       
        public bool IsInstalationError
        {
            get
            {
                return _isInstalationError;
            }
            set
            {
                this.UpdateOnChangeAndRaise(ref _isInstalationError, value, "IsInstalationError");
            }
        }


        /// <summary>
        /// Version of the running bundle as held by the model, not the installed one;
        /// InstalledVersion holds that.
        /// </summary>
        public Version InstallationVersion
        {
            get
            {
                return WixUx.Model.Version;
            }
        }
        public string MachineID
        {
            get
            {
                return LicenseManagement.Instance.MachineID;
            }
        }

        /// <summary>
        /// Reference comparison: assigning the same tree object raises nothing, while a new
        /// deserialized tree always raises.
        /// </summary>
        public Prism.Setup.UX.FeatureTree.FeatureTree FeatureTreeInstallation
        {
            get { return _featureTree; }
            set
            {
                if (_featureTree == value)
                    return;
                _featureTree = value;
                OnPropertyChanged("FeatureTreeInstallation");
            }
        }
        /// <summary>
        /// Null until a feature tree is loaded, which is the case for every uninstall launch.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<InstallationType> InstallationTypes
        {
            get
            {
                if (FeatureTreeInstallation == null)
                    return null;
                return FeatureTreeInstallation.InstallationTypes;
            }
        }
        /// <summary>
        /// Recomputed from the current selection on every read, so CheckComponents sees changes
        /// made between tests.
        /// </summary>
        public List<Test> Tests
        {
            get
            {
                if (FeatureTreeInstallation == null)
                    return null;
                return FeatureTreeInstallation.SelectedFeatureTests();
            }
        }

        public bool IsProcessRunning
        {
            get { return _isProcessRunning; }
            set { this.UpdateOnChangeAndRaise(ref _isProcessRunning, value, "IsProcessRunning"); }
        }

        /// <summary>
        /// Lazily creates a snapshot with PrismProcesses(true) when null, so reads after
        /// StepOutOfRunningProcesses nulls it yield a new snapshot rather than null.
        /// </summary>
        public PrismProcesses PrismRunningProcess
        {
            get
            {
                if (_prismRunningProcesses == null)
                {
                    _prismRunningProcesses = new PrismProcesses(true);
                }
                return _prismRunningProcesses;
            }

            set { this.UpdateOnChangeAndRaise(ref _prismRunningProcesses, value, "PrismRunningProcess"); }
        }

        public ICommand CheckProcessCommand
        {
            get
            {
                if (_checkProcessCommand == null)
                {
                    _checkProcessCommand = new RelayCommand(p => StepIntoRunningProcesses());
                }
                return _checkProcessCommand;
            }
        }

        public ICommand SkipCheckProcessCommand
        {
            get
            {
                if (_skipCheckProcessCommand == null)
                {
                    _skipCheckProcessCommand = new RelayCommand(p => StepOutOfRunningProcesses());
                }

                return _skipCheckProcessCommand;
            }
        }

        /// <summary>
        /// First read asks IIS for the current site name and stores it in webSiteNameVar only when
        /// one is found. It then reads the variable back, so the bundle's default is used when IIS
        /// reports none. The setter writes both the field and the variable.
        /// </summary>
        public string WebSiteName
        {
            get
            {
                if (_websiteName == null)
                {
                    string webSiteName = IISFunctions.GetCurrentWebSiteName();
                    if (!string.IsNullOrEmpty(webSiteName))
                    {
                        WixUx.Model.Engine.StringVariables["webSiteNameVar"] = webSiteName;
                    }
                    _websiteName = WixUx.Model.Engine.StringVariables["webSiteNameVar"];
                }
                return _websiteName;
            }
            set
            {
                _websiteName = value;
                WixUx.Model.Engine.StringVariables["webSiteNameVar"] = _websiteName;
                OnPropertyChanged("WebSiteName");
            }
        }

        /// <summary>
        /// First read takes the installed product port, or else the bundle default in
        /// websitePortVar. The value must parse as an integer, since int.Parse throws otherwise. If
        /// the port is taken, GetAvailablePort supplies another; for example, a busy 8081 is
        /// replaced by whatever port that call returns. Every read writes the current value back to
        /// websitePortVar.
        /// </summary>
        public string WebSitePort
        {
            get
            {
                if (_webSitePort == null)
                {
                    _webSitePort = NetworkPortIP.GetCurrentPrismPort();
                    if (string.IsNullOrEmpty(_webSitePort))
                    {
                        _webSitePort = WixUx.Model.Engine.StringVariables["websitePortVar"];
                    }
                    int port = int.Parse(_webSitePort);

                    if (!NetworkPortIP.IsPortAvailable(port))
                    {
                        _webSitePort = NetworkPortIP.GetAvailablePort(port).ToString();
                    }
                }
                WixUx.Model.Engine.StringVariables["websitePortVar"] = _webSitePort;
                return _webSitePort;
            }
            set
            {
                _webSitePort = value;
                WixUx.Model.Engine.StringVariables["websitePortVar"] = _webSitePort;
                OnPropertyChanged("WebSitePort");
            }
        }

        /// <summary>
        /// An installed port is kept as found without an availability test. Only the bundle default
        /// in oxygenPortVar is probed and, if busy, replaced; the result is always written back to
        /// that variable.
        /// </summary>
        public void SetOxygenPort()
        {

            string oxygenPort = NetworkPortIP.GetCurrentOxygenPrismPort();
            if (string.IsNullOrEmpty(oxygenPort))
            {
                oxygenPort = WixUx.Model.Engine.StringVariables["oxygenPortVar"];
                int portInt = int.Parse(oxygenPort);

                if (!NetworkPortIP.IsPortAvailable(portInt))
                {
                    oxygenPort = NetworkPortIP.GetAvailablePort(portInt).ToString(CultureInfo.InvariantCulture);
                }
            }
            WixUx.Model.Engine.StringVariables["oxygenPortVar"] = oxygenPort;
        }


        public bool Canceled
        {
            get { return _canceled; }
            set { this.UpdateOnChangeAndRaise(ref _canceled, value, "Canceled"); }
        }

        public string Message
        {
            get { return _message; }
            set
            {
                if (_message == value)
                    return;
                _message = value;
                OnPropertyChanged("Message");
            }
        }

        public string NextMessage
        {
            get { return _nextMessage; }
            set { this.UpdateOnChangeAndRaise(ref _nextMessage, value, "NextMessage"); }
        }


        public string InstalledVersion
        {
            get { return _installedVersion; }
            set { this.UpdateOnChangeAndRaise(ref _installedVersion, value, "InstalledVersion"); }
        }


        public string CheckingStepDescription
        {
            get { return _checkingStepDescription; }
            set { this.UpdateOnChangeAndRaise(ref _checkingStepDescription, value, "CheckingStepDescription"); }
        }

        public string CheckingNextStepDescription
        {
            get { return _checkingNextStepDescription; }
            set { this.UpdateOnChangeAndRaise(ref _checkingNextStepDescription, value, "CheckingNextStepDescription"); }
        }

        public string CheckingError
        {
            get { return _checkingError; }
            // Raises IsCheckingErrored together with CheckingError, because that property is
            // computed from it and has no setter of its own.
            set { this.UpdateOnChangeAndRaise(ref _checkingError, value, new[] { "CheckingError", "IsCheckingErrored" }); }
        }

        public bool IsCheckingErrored
        {
            get { return !string.IsNullOrWhiteSpace(CheckingError); }
        }

        public bool RunPrism
        {
            get { return true; }
        }

        /// <summary>
        /// The engine variable remove_prism_data is written as "1" or "0" before the change is
        /// raised, so the bundle sees the choice even if nothing is bound.
        /// </summary>
        public bool IsRemovingUserData
        {
            get { return _isRemovingUserData; }
            set
            {
                WixUx.Model.Engine.StringVariables["remove_prism_data"] = value ? "1" : "0";
                this.UpdateOnChangeAndRaise(ref _isRemovingUserData, value, "IsRemovingUserData");
            }
        }

        /// <summary>
        /// Gets or sets the error message.
        /// </summary>
        /// <value>The error message.</value>
        public string ErrorMessage
        {
            get
            {
                return _errorMessage;
            }
            set
            {
                this.UpdateOnChangeAndRaise(ref _errorMessage, value, "ErrorMessage");
            }
        }

        public int Progress
        {
            get { return _progress; }
            // Progress only moves forward. The setter keeps the larger of old and new, then clamps
            // to 0..100: at 60, assigning 40 keeps 60, and assigning 130 gives 100. Returning to 0
            // requires writing _progress directly, as the retry commands do.
            set { this.UpdateOnChangeAndRaise(ref _progress, IntoBounds(0, 100, System.Math.Max(_progress, value)), "Progress"); }
        }

        public int CheckingProgress
        {
            get { return _checkingProgress; }
            set
            {
                // Same forward-only rule as Progress, so assigning 0 or any lower value leaves the
                // current checking progress unchanged.
                this.UpdateOnChangeAndRaise(ref _checkingProgress, IntoBounds(0, 100, System.Math.Max(_checkingProgress, value)), "CheckingProgress");
            }
        }

        /// <summary>
        /// Raw bytes from the current cache acquire event; BootstrapperCacheAcquireComplete zeroes
        /// it and TotalDownloadedProgress after each successful package.
        /// </summary>
        public long DownloadedProgress
        {
            get { return _downloadedProgress; }
            set
            {
                this.UpdateOnChangeAndRaise(ref _downloadedProgress, value, "DownloadedProgress");
            }
        }

        public long TotalDownloadedProgress
        {
            get { return _totalDownloadedProgress; }
            set
            {
                this.UpdateOnChangeAndRaise(ref _totalDownloadedProgress, value, "TotalDownloadedProgress");
            }
        }

        public int CacheProgress
        {
            get { return _cacheProgress; }
            set
            {
                // Forward-only and clamped like Progress. ApplyCacheProgress reads the backing
                // field as the lower limit for the download percentage.
                this.UpdateOnChangeAndRaise(ref _cacheProgress, IntoBounds(0, 100, System.Math.Max(_cacheProgress, value)), "CacheProgress");
            }
        }

        public int ExecuteProgress
        {
            get { return _executeProgress; }
            set
            {
                this.UpdateOnChangeAndRaise(ref _executeProgress, IntoBounds(0, 100, System.Math.Max(_executeProgress, value)), "ExecuteProgress");
            }
        }

        public bool Upgrade
        {
            get { return _upgrade; }
            set { this.UpdateOnChangeAndRaise(ref _upgrade, value, "Upgrade"); }
        }


        public bool Downgrade
        {
            get { return _downgrade; }
            set { this.UpdateOnChangeAndRaise(ref _downgrade, value, "Downgrade"); }
        }

        public bool Installed
        {
            get { return _installed; }
            set { this.UpdateOnChangeAndRaise(ref _installed, value, "Installed"); }
        }

        #endregion

        #region Commands

        public ICommand LicenseCommand
        {
            get
            {
                if (_licenseCommand == null)
                {
                    // Opening the licence file is allowed only while the detected state is
                    // DetectedAbsent.
                    _licenseCommand = new RelayCommand(param => LaunchLicense(), param => _state == InstallationState.DetectedAbsent);
                }
                return _licenseCommand;
            }
        }

        public bool LicenseEnabled
        {
            // Re-evaluates CanExecute on every read, so it tracks _state but raises no change of
            // its own.
            get { return LicenseCommand.CanExecute(this); }
        }

        /// <summary>
        /// Gets the close command.
        /// </summary>
        public ICommand CloseCommand
        {
            get { return _root.CloseCommand; }
        }

        /// <summary>
        /// Gets the proceed command.
        /// </summary>
        public ICommand ProceedCommand
        {
            get { return _root.ProceedCommand; }
        }

        /// <summary>
        /// Gets the cancel command.
        /// </summary>
        public ICommand CancelCommand
        {
            get { return _root.CancelCommand; }
        }

        /// <summary>
        /// Gets the install command.
        /// </summary>
        public ICommand InstallCommand
        {
            get
            {
                if (_installCommand == null)
                {
                    // Enabled for a fresh install (DetectedAbsent) or whenever a newer bundle was
                    // detected (Upgrade), whatever the current state.
                    _installCommand = new RelayCommand(InstallCommandExecute, param => _state == InstallationState.DetectedAbsent || Upgrade);
                }
                return _installCommand;
            }
        }


        /// <summary>
        /// Entering Applying resets the error flags and runs the running-process check, which leads
        /// to Plan; nothing is planned directly here.
        /// </summary>
        public void InstallCommandExecute(object parameter)
        {
            WixUx.Model.Engine.Log(LogLevel.Verbose, "InstallationState.Applying starting:");
            State = InstallationState.Applying;
        }

        /// <summary>
        /// Gets the repair command.
        /// </summary>
        public ICommand RepairCommand
        {
            get
            {
                if (_repairCommand == null)
                {
                    _repairCommand = new RelayCommand(param =>
                    {
                        // LaunchAction is set before State, because the Applying path reads it
                        // when StepOutOfRunningProcesses calls Plan.
                        LaunchAction = LaunchAction.Repair;
                        State = InstallationState.Applying;
                    }, NullHandlerRelayCommand => (Installed || Upgrade));
                }
                return _repairCommand;
            }
        }

        /// <summary>
        /// Gets the modify command.
        /// </summary>
        public ICommand ModifyCommand
        {
            get
            {
                if (_modifyCommand == null)
                {
                    _modifyCommand = new RelayCommand(param =>
                    {
                        LaunchAction = LaunchAction.Modify;
                        State = InstallationState.Applying;
                    }, param => Installed);
                }
                return _modifyCommand;
            }
        }

        /// <summary>
        /// Gets the uninstall command.
        /// </summary>
        public ICommand UninstallCommand
        {
            get
            {
                if (_uninstallCommand == null)
                {
                    // Available only when the command line asked for Uninstall.
                    _uninstallCommand = new RelayCommand(UninstallCommandExecute, param => WixUx.Model.Command.Action == LaunchAction.Uninstall);
                }
                return _uninstallCommand;
            }
        }

        /// <summary>
        /// Deleting the saved selection means a later install starts from the embedded default
        /// tree. Plan is called directly, so uninstall skips the running-process screen; ApplyBegin
        /// ends those processes instead.
        /// </summary>
        public void UninstallCommandExecute(object parameter)
        {
            if (File.Exists(_featureFile))
            {
                File.Delete(_featureFile);
            }
            Plan(LaunchAction.Uninstall);
        }



        public ICommand TryAgainCommand
        {
            get
            {
                if (_tryAgainCommand == null)
                {
                    _tryAgainCommand = new RelayCommand(
                                     param =>
                                     {

                                         // Writes the backing field directly, because the Progress
                                         // setter never lowers the value. This lets the retry
                                         // start its bar from zero.
                                         this.UpdateOnChangeAndRaise(ref _progress, 0, "Progress");
                                         // A connectivity failure from a download retries the
                                         // apply at once; any other failure goes back to the step
                                         // DetectComplete chose.
                                         if (IsConnectvityError)
                                         {
                                             State = InstallationState.Applying;
                                         }
                                         else
                                         {
                                             State = _detectedStep;
                                         }
                                     }, param => (!(Downgrade) && _state == InstallationState.Failed) || _state == InstallationState.Checking);
                }
                return _tryAgainCommand;
            }
        }

        public ICommand IntallIISExpressCommand
        {
            get
            {
                if (_intallIISExpressCommand == null)
                {
                    _intallIISExpressCommand = new RelayCommand(param =>
                    {
                        this.UpdateOnChangeAndRaise(ref _progress, 0, "Progress");
                        // Swaps full IIS for IIS Express in the selection and re-enters Applying;
                        // PlanPackageBegin then plans the IIS Express packages as Present.
                        FeatureTreeInstallation.SetFeatureSelected("IIsExpressFeature", true);
                        FeatureTreeInstallation.SetFeatureSelected("IIsFeature", false);
                        State = InstallationState.Applying;
                    }, param => (!(Downgrade) && _state == InstallationState.Failed) || _state == InstallationState.Checking);
                }
                return _intallIISExpressCommand;
            }
        }

        public ICommand TestAgainCommand
        {
            get
            {
                if (_testAgainCommand == null)
                {
                    _testAgainCommand = new RelayCommand(
                                        param =>
                                        {
                                            // Reruns the checks from _checkedCounter, so tests
                                            // that already passed are not repeated.
                                            StepIntoCheckingComponents();
                                        }, param => _state == InstallationState.Checking);
                }
                return _testAgainCommand;
            }
        }

        public ICommand SkipCheckCommand
        {
            get
            {
                if (_skipCheckCommand == null)
                {
                    _skipCheckCommand = new RelayCommand(p =>
                    {
                        // Jumps straight to Applied, which builds a new CompletedViewModel, with
                        // no CanExecute condition.
                        State = InstallationState.Applied;
                    }, p => true);
                }
                return _skipCheckCommand;
            }
        }

        #endregion
        /// <summary>
        /// The setter raises State first, then runs side effects for the new value. The branches
        /// test the value, not whether it changed, so assigning Applying while already in Applying
        /// runs the reset and process check again. Side effects may set State again, as
        /// CheckComponents does, and that nested assignment runs its own branch.
        /// </summary>
        public InstallationState State
        {
            get { return _state; }
            set
            {
                // The previous state is captured before the update so the advanced screen can
                // return to it.
                InstallationState previousState = _state;
                this.UpdateOnChangeAndRaise(ref _state, value, "State");
                if (value == InstallationState.AdvanceInstallation)
                {
                    StepIntoAdvanced(previousState);
                }
                if (value == InstallationState.Checking)
                {
                    StepIntoCheckingComponents();
                }
                if (value == InstallationState.Applied)
                {
                    StepIntoCompleted();
                }
                if (value == InstallationState.Applying)
                {
                    // Error flags are cleared through their fields, so no change notification is
                    // raised for them at this point. _isExecutionStarted goes back to false so the
                    // coming process check may call Plan.
                    _isExecutionStarted = false;
                    _isIISError = false;
                    _isInstalationError = false;
                    _isConnectvityError = false;
                    _errorMessage = string.Empty;
                    StepIntoRunningProcesses();
                }
                if (value == InstallationState.Failed)
                {
                    WixUx.Model.Engine.Log(LogLevel.Error, ErrorMessage);
                    // Tracking payload: the error text without backslashes, in quotes, and
                    // downloaded versus total bytes; for example, 300 of 1000 bytes is sent as
                    // "300 - 1000".
                    var values = new List<KeyValuePair<string, string>>()
                    {
                        new KeyValuePair<string, string>("error",string.Format("\"{0}\"",(ErrorMessage ?? string.Empty).Replace("\\",string.Empty))),
                        new KeyValuePair<string, string>("downloadPrecentage",string.Format("\"{0} - {1}\"",DownloadedProgress,TotalDownloadedProgress))
                    };
                    values.AddRange(InstallationReportModel.CommonStpEndTrackingAtr(this));
                    InstallationReportModel.SendTrackAsync("err", "stp_end", "stp_fail", values);

                }
            }
        }
        #region ViewModels

        public AdvancedViewModel AdvancedViewModel
        {
            get { return _advancedViewModel; }
            set { this.UpdateOnChangeAndRaise(ref _advancedViewModel, value, "AdvancedViewModel"); }
        }

        public LicenseViewModel LicenseViewModel
        {
            get { return _licenseViewModel; }
            set { this.UpdateOnChangeAndRaise(ref _licenseViewModel, value, "LicenseViewModel"); }
        }

        public WelcomeScreenViewModel WelcomeScreenViewModel
        {
            get { return _welcomeScreenViewModel; }
            set { this.UpdateOnChangeAndRaise(ref _welcomeScreenViewModel, value, "WelcomeScreenViewMode"); }
        }

        /// <summary>
        /// Builds an AdvancedViewModel with the current state on first use if none exists, then
        /// reports whether either of the two runnable applications is selected there.
        /// </summary>
        public bool IsRunnableAppSelected
        {
            get
            {
                if (this.AdvancedViewModel == null)
                {
                    this.AdvancedViewModel = new AdvancedViewModel(this, _state);
                }
                return this.AdvancedViewModel.IsElatiCubeManagerSelected || this.AdvancedViewModel.IsBIStudioSelected;
            }
        }
        public CompletedViewModel CompletedViewModel
        {
            get { return _completedViewModel; }
            set { this.UpdateOnChangeAndRaise(ref _completedViewModel, value, "CompletedViewModel"); }
        }



        #endregion

        #region Operation
        /// <summary>
        /// Lets the owner replace the root whose close, proceed and cancel commands this model
        /// forwards.
        /// </summary>
        public void UpdateRoot(RootViewModel rvm)
        {
            _root = rvm;
        }

        /// <summary>
        /// Ensures the <paramref name="num"/> is within the range <paramref name="bLower"/> to <paramref name="bUpper"/>.
        /// </summary>
        /// <param name="bLower">Lower bound of the range (inclusive).</param>
        /// <param name="bUpper">Upper bound of the range (inclusive).</param>
        /// <param name="num">The number to check is within the bounds.</param>
        /// <returns>
        /// The <paramref name="num"/> if it is within the bounds otherwise <paramref name="bLower"/> or <paramref name="bUpper"/> (whichever is closest).
        /// </returns>
        public int IntoBounds(int bLower, int bUpper, int num)
        {

            // For example, IntoBounds(0, 100, -5) returns 0 and IntoBounds(0, 100, 120) returns
            // 100.
            return System.Math.Min(bUpper, System.Math.Max(bLower, num));
        }


        /// <summary>
        /// Clears the visible step texts and error, then continues from the current test index
        /// rather than from zero.
        /// </summary>
        private void StepIntoCheckingComponents()
        {
            ResetCheckingIndications();
            CheckComponents();
        }

        /// <summary>
        /// Runs the selected feature tests one at a time. Each passing test advances the index and
        /// schedules the next, and one failing test stops the chain with its error shown. Once the
        /// index reaches the count, State becomes Applied.
        /// </summary>
        private void CheckComponents()
        {

            if (_checkedCounter >= Tests.Count)
            {
                State = InstallationState.Applied;
                return;
            }

            int i = _checkedCounter;
            // With three tests, the steps show 25, 50 and 75 percent; the bar never reaches 100
            // before Applied, because the divisor is count plus one.
            double num = (double)(i + 1) / ((double)Tests.Count + 1);
            num *= 100;
            CheckingProgress = System.Convert.ToInt32(num);
            CheckingStepDescription = Tests[i].Title;
            if (i + 1 < Tests.Count)
                CheckingNextStepDescription = string.Format(Localized.Checking.txt_next, Tests[i + 1].Title);
            else
            {
                CheckingNextStepDescription = string.Empty;
            }

            // Each test runs on a task-pool thread, and its callback runs on whichever thread
            // Execute invokes it from. Property changes made here can therefore arrive off the UI
            // thread.
            Task.Factory.StartNew(() => Tests[i].Execute(p =>
            {
                bool result = p;
                if (result)
                {
                    if (i + 1 <= Tests.Count)
                    {
                        // The index advances before the recursive call, so a later TestAgain
                        // starts after the tests that already passed.
                        _checkedCounter++;
                        CheckComponents();
                    }
                    return;
                }
                // A failure leaves _checkedCounter on the failed test and surfaces that test's
                // message through CheckingError.
                CheckingError = Tests[i].ErrorMessage;
            }));

        }

        private void ResetCheckingIndications()
        {
            CheckingNextStepDescription = string.Empty;
            CheckingStepDescription = string.Empty;
            CheckingProgress = 0;
            CheckingError = string.Empty;
        }

        /// <summary>
        /// Each transition to Applied builds a fresh CompletedViewModel from this model.
        /// </summary>
        public void StepIntoCompleted()
        {
            this.CompletedViewModel = new CompletedViewModel(this);
        }

        public void StepIntoRunningProcesses()
        {
            // After the process screen has been passed once, later Applying passes go straight on
            // to planning.
            if (IsProcessRunningSkippedOnce)
            {
                StepOutOfRunningProcesses();
                return;
            }

            WixUx.Model.Engine.Log(LogLevel.Verbose,"StepIntoRunningProcesses;");

            // A new snapshot replaces any earlier list, so the screen shows only processes found
            // now.
            PrismRunningProcess = new PrismProcesses(true);
            IsProcessRunning = PrismRunningProcess.Count > 0;
            WixUx.Model.Engine.Log(LogLevel.Verbose, "IsProcessRunning: Count:" +  PrismRunningProcess.Count.ToString(CultureInfo.InvariantCulture));
            // Planning proceeds immediately only when nothing is running and planning has not
            // started. Otherwise polling begins, and ProcessesTimerTick steps out once no
            // prompting process remains.
            if (!IsProcessRunning && !_isExecutionStarted)
            {
                EndListeningToRunningProcesses();
                StepOutOfRunningProcesses();
            }
            else
            {
                ListenToRunningProcesses();
            }
        }

        /// <summary>
        /// Does nothing while the shared timer is enabled. The timer runs on WixUx.Dispatcher, so
        /// ticks arrive on that dispatcher's thread.
        /// </summary>
        public void ListenToRunningProcesses()
        {
            if (_timer != null && _timer.IsEnabled)
                return;

            _timer = new DispatcherTimer(TimeSpan.FromSeconds(TimerTick), DispatcherPriority.Normal, ProcessesTimerTick, WixUx.Dispatcher);
            _timer.Start();
        }

        /// <summary>
        /// Shares _timer with process polling. If polling is already active, the upgrade crawl does
        /// not start until that timer is stopped.
        /// </summary>
        public void ListenToRegisterOnUpgrade()
        {
            if (_timer != null && _timer.IsEnabled)
                return;

            _timer = new DispatcherTimer(TimeSpan.FromSeconds(TimerTickUpgrade), DispatcherPriority.Normal, ProcessesTimerTickUpgrade, WixUx.Dispatcher);
            _timer.Start();
        }

        /// <summary>
        /// Adds one percent per tick until Progress reaches 99, then stops the timer; ApplyComplete
        /// later sets 100. Because Progress is forward-only, a higher value from elsewhere is kept.
        /// </summary>
        public void ProcessesTimerTickUpgrade(object sender, EventArgs e)
        {
            if(Progress<99)
            {
                Progress += 1;
            }
            else
            {
                EndListeningToRunningProcesses();
            }
        }

       

        public void ProcessesTimerTick(object sender, EventArgs e)
        {
            // A tick that finds another tick still holding _lock is skipped rather than queued.
            if (!System.Threading.Monitor.TryEnter(_lock))
                return;

            // A fresh snapshot is compared with the displayed list; only processes that both
            // prompt and are running keep the screen open.
            var currentRunningProcesses = new PrismProcesses(false);

            var promptingProcesses = currentRunningProcesses.Where(p => p.IsPrompting).ToList();
            var promptingRunningProcesses = promptingProcesses.Where(p => p.IsRunning).ToList();
            
            // Once no prompting process runs, polling stops and StepOutOfRunningProcesses
            // continues to Plan. The lock is released on this path too, because the early return
            // skips the final Exit.
            if (promptingRunningProcesses.Count == 0)
            {
                EndListeningToRunningProcesses();
                StepOutOfRunningProcesses();
                System.Threading.Monitor.Exit(_lock);
                return;
            }

            // Adds processes that appeared since the last tick, matched by Name only.
            promptingRunningProcesses
                    .Where(pnew => !PrismRunningProcess.Any(p => p.Name == pnew.Name))
                    .ToList()
                    .ForEach(pnew => PrismRunningProcess.Add(pnew));

            // Removes processes that are gone. ToList materializes the matches first, so the list
            // is not changed while it is being enumerated.
            PrismRunningProcess
                    .Where(pold => !promptingRunningProcesses.Any(pnew => pnew.Name == pold.Name))
                    .ToList()
                    .ForEach(pold => PrismRunningProcess.Remove(pold));

            System.Threading.Monitor.Exit(_lock);
        }

        /// <summary>
        /// Stops and drops the timer so a later Listen call can create a new one with its own
        /// interval and handler.
        /// </summary>
        private void EndListeningToRunningProcesses()
        {
            if (_timer != null)
            {
                _timer.Stop();
                _timer = null;
            }
        }

        /// <summary>
        /// Leaves the process screen: stops polling, clears the list and marks the screen as
        /// passed, so later Applying passes skip it. It calls Plan only if this Applying pass has
        /// not planned yet.
        /// </summary>
        public void StepOutOfRunningProcesses()
        {
            if (!IsProcessRunningSkippedOnce) 
            {
                // Reading Count here goes through the PrismRunningProcess getter, which builds a
                // new snapshot if the list is null.
                WixUx.Model.Engine.Log(LogLevel.Verbose, "StepOutOfRunningProcesses: Count:" + PrismRunningProcess.Count.ToString(CultureInfo.InvariantCulture));
            }
            EndListeningToRunningProcesses();
            IsProcessRunning = false;
            PrismRunningProcess = null;
            IsProcessRunningSkippedOnce = true;
            if (!_isExecutionStarted)
            {
                WixUx.Model.Engine.Log(LogLevel.Verbose, "ExecutionStarted:");
                _isExecutionStarted = true;
                Plan(LaunchAction);
            }
        }
        #endregion
        #region Bootstrapper events

        /// <summary>
        /// Each engine event maps to one handler here. Refresh starts detection, DetectComplete or
        /// StepOutOfRunningProcesses starts planning, and PlanComplete starts Apply.
        /// </summary>
        private void Register()
        {

            WixUx.Model.Bootstrapper.DetectBegin += DetectBegin;

            WixUx.Model.Bootstrapper.DetectRelatedBundle += DetectedRelatedBundle;

            WixUx.Model.Bootstrapper.DetectPackageComplete += DetectedPackage;

            WixUx.Model.Bootstrapper.DetectComplete += DetectComplete;

            WixUx.Model.Bootstrapper.PlanPackageBegin += PlanPackageBegin;

            WixUx.Model.Bootstrapper.PlanPackageComplete += BootstrapperPlanPackageComplete;

            WixUx.Model.Bootstrapper.PlanComplete += PlanComplete;

            WixUx.Model.Bootstrapper.CacheAcquireProgress += ApplyCacheProgress;

            WixUx.Model.Bootstrapper.ApplyBegin += ApplyBegin;

            WixUx.Model.Bootstrapper.ExecuteProgress += ApplyExecuteProgress;

            WixUx.Model.Bootstrapper.Progress += ApplyProgress;

            WixUx.Model.Bootstrapper.ExecuteMsiMessage += ExecuteMsiMessage;

            WixUx.Model.Bootstrapper.Error += ExecuteError;

            WixUx.Model.Bootstrapper.ResolveSource += ResolveSource;

            WixUx.Model.Bootstrapper.ApplyComplete += ApplyComplete;

            WixUx.Model.Bootstrapper.PlanMsiFeature += BootstrapperPlanMsiFeature;

            WixUx.Model.Bootstrapper.CacheAcquireComplete += BootstrapperCacheAcquireComplete;
        }

        /// <summary>
        /// Records two engine variable names per planned package. With company A, product B and
        /// package P these are "A_B_P" and "A_BRollbackLog_P". CopyLogs later looks them up, and
        /// repeated plans append the same names again.
        /// </summary>
        private void BootstrapperPlanPackageComplete(object sender, PlanPackageCompleteEventArgs e)
        {
            var companyName = string.Format("{0}_{1}", Localized.Brand.brand_company, Localized.Brand.brand_product);
            _logVariables.Add(companyName + "_" + e.PackageId);
            _logVariables.Add(companyName + "RollbackLog_" + e.PackageId);
        }

        /// <summary>
        /// Copies every log file whose path variable exists and whose file is present into the
        /// dated folder, overwriting same-named files. The first exception stops the remaining
        /// copies and is logged at verbose level only.
        /// </summary>
        public void CopyLogs()
        {
            try
            {
                if (!Directory.Exists(_logsDirectory))
                    Directory.CreateDirectory(_logsDirectory);

                foreach (var logVariable in _logVariables)
                {
                    if (WixUx.Model.Engine.StringVariables.Contains(logVariable))
                    {
                        var logPath = WixUx.Model.Engine.StringVariables[logVariable];
                        if (File.Exists(logPath))
                        {
                            var fileInfo = new FileInfo(logPath);
                            fileInfo.CopyTo(Path.Combine(_logsDirectory, fileInfo.Name), true);
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                WixUx.Model.Engine.Log(LogLevel.Verbose, "CopyLogs warnning at the end of installation  : Failed"+ex.Message);
            }
        }
        /// <summary>
        /// A failed acquire is reported as a download failure for the package's display name. The
        /// connectivity flag makes TryAgainCommand retry the apply instead of returning to the
        /// detected step. On success the byte counters restart at zero for the next package.
        /// </summary>
        private void BootstrapperCacheAcquireComplete(object sender, CacheAcquireCompleteEventArgs e)
        {
            if (!Hresult.Succeeded(e.Status))
            {
                ErrorMessage = string.Format(Localized.Installing.txt_downloadFailed, ConvertIDToName(e.PackageOrContainerId));
                IsConnectvityError = true;
                State = InstallationState.Failed;
            }
            else
            {
                DownloadedProgress = 0;
                TotalDownloadedProgress = 0;
            }
        }

        #endregion

        #region Redirect Pages
        /// <summary>
        /// The state the advanced screen was entered from is handed over so that screen can go back
        /// to it.
        /// </summary>
        private void StepIntoAdvanced(InstallationState rollbackState)
        {
            this.AdvancedViewModel = new AdvancedViewModel(this, rollbackState);
        }

        /// <summary>
        /// Depends on WelcomeScreenViewModel having been created by DetectComplete's welcome-screen
        /// path.
        /// </summary>
        public void StepBackToPreWelcome()
        {
            this.WelcomeScreenViewModel.Refresh();
            State = InstallationState.PreWelcomeScreen;
        }

        #endregion

        #region UI manipulation methods

        /// <summary>
        /// Loads the editable feature tree, preferring the saved selection file over the embedded
        /// default. A missing resource or an empty tree sets the privilege error and fails. Any
        /// exception in full UI shows a message box and quits with -1. In other display modes,
        /// exceptions are only logged.
        /// </summary>
        private void Deserialize()
        {
            try
            {
                WixUx.Model.Engine.Log(LogLevel.Verbose, "FeatureFile:" + _featureFile);
                Stream stream;
                var bolSFile = false;
                if (File.Exists(_featureFile))
                {
                    WixUx.Model.Engine.Log(LogLevel.Verbose, " File exsist FeatureFile:" + _featureFile);
                    // The file is opened before the serializer is built; it is closed only after
                    // all feature adjustments below have run.
                    stream = new FileStream(_featureFile, FileMode.Open);
                    bolSFile = true;
                }
                else
                {
                    WixUx.Model.Engine.Log(LogLevel.Verbose, " File not exsist FeatureFile:" + _featureFile);
                    stream = Assembly.GetExecutingAssembly().GetManifestResourceStream(FeatureTreeEmbededResource);
                }
                
                if (stream != null)
                {
                    WixUx.Model.Engine.Log(LogLevel.Verbose, "Load File into stream:" + _featureFile);
                    System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(Prism.Setup.UX.FeatureTree.FeatureTree));
                    FeatureTreeInstallation = (Prism.Setup.UX.FeatureTree.FeatureTree)ser.Deserialize(stream);
                    WixUx.Model.Engine.Log(LogLevel.Verbose, "FeatureTreeInstallation:" + FeatureTreeInstallation.InstallationTypes.Count.ToString(CultureInfo.InvariantCulture));

                    if ((FeatureTreeInstallation == null) || (FeatureTreeInstallation.InstallationTypes == null))
                    {
                        ErrorMessage = Localized.Validation.txt_Noprivilege;
                        State = InstallationState.Failed;
                    }
                    // Only a selection read from the saved file is migrated: a selected local
                    // server feature is switched to the service server feature.
                    if (bolSFile)
                    {
                        if (FeatureTreeInstallation.IsFeatureSelected("PrismServerlocalFeature"))
                        {
                            FeatureTreeInstallation.SetFeatureSelected("PrismServerServiceFeature", true);
                            FeatureTreeInstallation.SetFeatureSelected("PrismServerlocalFeature", false);
                        }
                    }
                    // The big-data command-line switch selects its server feature whichever source
                    // the tree came from.
                    if (WixUx.BigDataCommandLine)
                    {
                        FeatureTreeInstallation.SetFeatureSelected("PrismServerBDFeature", true);
                    }
                }
                else
                {
                    WixUx.Model.Engine.Log(LogLevel.Verbose, "StreamResource != null:"+ _featureFile);
                    ErrorMessage = Localized.Validation.txt_Noprivilege;
                    State = InstallationState.Failed;
                }
                if (stream != null) stream.Close();
            }
            catch (Exception ex)
            {
                WixUx.Model.Engine.Log(LogLevel.Verbose, "StreamResource" + ex.Message);
                if (WixUx.Model.Command.Action != LaunchAction.Uninstall)
                {
                    if (WixUx.Model.Command.Display == Display.Full)
                    {
                        MessageBox.Show(Localized.Validation.txt_Noprivilege, "can't run setup", MessageBoxButton.OK, MessageBoxImage.Hand);
                        WixUx.Model.Engine.Quit(-1);
                    }
                }
            }
        }


        /// <summary>
        /// Two nulls match and one null does not. Otherwise the comparison trims both sides and
        /// ignores case, so " IIsFeature " matches "iisfeature".
        /// </summary>
        private static bool IsMatch(string s1, string s2)
        {
            if (s1 == null && s2 == null)
            {
                return true;
            }
            if (s1 == null || s2 == null)
            {
                return false;
            }
            return s1.Trim().Equals(s2.Trim(), StringComparison.OrdinalIgnoreCase);
        }

        /// <summary>
        /// A null feature never matches, even when the string is also null.
        /// </summary>
        private bool IsMatch(Feature f, string s)
        {
            if (f == null)
            {
                return false;
            }
            return IsMatch(f.Id, s);
        }

        /// <summary>
        /// Deserializes a second, independent tree from the same source as Deserialize to serve as
        /// the baseline for PlanMsiFeature. Failures are only logged and leave _prefeatureTree
        /// null.
        /// </summary>
        private void DeserializePre()
        {
            try
            {
                Stream streamresouce;
                if (File.Exists(_featureFile))
                {
                    streamresouce = new FileStream(_featureFile, FileMode.Open);
                }
                else
                {
                    streamresouce = Assembly.GetExecutingAssembly().GetManifestResourceStream(FeatureTreeEmbededResource);
                }

                if (streamresouce != null)
                {
                    System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(Prism.Setup.UX.FeatureTree.FeatureTree));
                    _prefeatureTree = (Prism.Setup.UX.FeatureTree.FeatureTree)ser.Deserialize(streamresouce);
                }
                streamresouce.Close();
            }
            catch (Exception ex)
            {
                WixUx.Model.Engine.Log(LogLevel.Verbose, ex.Message);
            }

        }


        /// <summary>
        /// Creates the company folder if needed, then overwrites the saved selection with the
        /// current tree. Exceptions are rethrown after closing the writer, so a failure propagates
        /// out of ApplyComplete.
        /// </summary>
        public void Serialize()
        {
            var fileLocation = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData);
            Directory.CreateDirectory(Path.Combine(fileLocation, Localized.Brand.brand_company));

            StreamWriter stream = new StreamWriter(_featureFile);
            try
            {
                System.Xml.Serialization.XmlSerializer ser = new System.Xml.Serialization.XmlSerializer(typeof(Prism.Setup.UX.FeatureTree.FeatureTree));

                ser.Serialize(stream, FeatureTreeInstallation);
                stream.Close();

            }
            catch (Exception ex)
            {
                throw ex;

            }
            finally
            {
                stream.Close();
            }
        }



        /// <summary>
        /// Attributes an untagged percentage to the first tracked package still below 100, in the
        /// dictionary's enumeration order, using the current StepIndication. It does nothing when
        /// every tracked package is at 100 or none is tracked.
        /// </summary>
        private void ApplyProgress(int percent)
        {
            string packageId = string.Empty;
            foreach (var item in _packageInstaled)
            {
                if (item.Value < 100)
                {
                    packageId = item.Key;
                    break;
                }
            }

            if (string.IsNullOrWhiteSpace(packageId))
            {
                return;
            }

            ApplyProgress(packageId, percent, StepIndication);
        }


        /// <summary>
        /// Maps both main setup package IDs to the brand's package name and both IIS Express IDs to
        /// a fixed display name. The comparisons are case-sensitive, and any other ID is returned
        /// as is.
        /// </summary>
        private string ConvertIDToName(string id)
        {
            string packageNeme = id;
            if (id.Equals("Prism.Setup64", StringComparison.Ordinal) || id.Equals("Prism.Setup", StringComparison.Ordinal))
            {
                packageNeme = Localized.Brand.PackageID;
            }
            if (id.Equals("IISExpressx64", StringComparison.Ordinal) || id.Equals("IISExpressx86", StringComparison.Ordinal))
            {
                packageNeme = "IISExpress 8.0";
            }
            return packageNeme;

        }

        /// <summary>
        /// Updates one tracked package and recomputes overall progress. Untracked IDs are ignored,
        /// except during uninstall, where the raw percent goes straight to Progress.
        /// </summary>
        private void ApplyProgress(string id, int percent, StepIndications sIndication)
        {

            if ((_packageInstaled == null) || (_packageInstaled.Count < 1) || (!_packageInstaled.ContainsKey(id)))
            {
                if (WixUx.Model.Command.Action == LaunchAction.Uninstall)
                {
                    Progress = percent;
                }
                return;
            }
            // Stores the latest percentage for this package; overall progress is computed from the
            // whole table below.
            _packageInstaled[id] = percent;
            StepIndication = sIndication;
            if (sIndication == StepIndications.Installing)
            {
                // During the first half of the main package's install, with IIS configuration
                // requested (SetiisVar "1"), the message names the IIS configuration instead of
                // the package.
                if (ConvertIDToName(id) == Localized.Brand.PackageID && percent < 50 && WixUx.Model.Engine.StringVariables["SetiisVar"] == "1")
                {
                    Message = string.Format(Localized.Installing.message_installing, Localized.Brand.IIsConfiguration);
                }
                else
                {
                    Message = string.Format(Localized.Installing.message_installing, ConvertIDToName(id));
                }
            }
            else
                if (sIndication == StepIndications.Downloading)
                {
                    Message = string.Format(Localized.Installing.message_downloading, ConvertIDToName(id));
                }
                else
                {
                    Message = ConvertIDToName(id);
                }

            // The next message shows the package after this one in key order, or nothing for the
            // last one.
            List<string> tempArry = _packageInstaled.Keys.ToList();

            int index = tempArry.IndexOf(id);
            if (index + 1 < tempArry.Count)
            {
                NextMessage = ConvertIDToName(tempArry[index + 1]);
            }
            else
            {
                NextMessage = string.Empty;
            }


            if (WixUx.Model.Command.Action != LaunchAction.Uninstall)
            {
                Dictionary<string, int>.ValueCollection val = _packageInstaled.Values;
                // Overall progress is the ceiling of the average package percentage. For three
                // packages at 100, 40 and 0 this is 33.3 + 13.3 + 0 = 46.7, which becomes 47. The
                // forward-only setter then keeps the larger of that and the previous value.
                Progress = (int)System.Math.Ceiling(val.Sum(p => (double)p / (double)_packageInstaled.Count()));
            }
        }

        /// <summary>
        /// Raises a change for ProceedEnable so bindings re-query it.
        /// </summary>
        private void NotifyProceedEnable()
        {
            OnPropertyChanged("ProceedEnable");
        }

        /// <summary>
        /// Clears cancellation and restarts engine detection, which leads through DetectBegin to
        /// DetectComplete again.
        /// </summary>
        public void Refresh()
        {
            Canceled = false;
            WixUx.Model.Engine.Detect();
        }


        /// <summary>
        /// Opens License.rtf from the folder of the executing assembly.
        /// </summary>
        private void LaunchLicense()
        {
            string licencePath = Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location);
            if (licencePath != null) WixUx.LaunchUrl(System.IO.Path.Combine(licencePath, "License.rtf"));
        }



        /// <summary>
        /// Starts the engine's asynchronous planning; the outcome arrives in PlanComplete.
        /// </summary>
        private void Plan(LaunchAction action)
        {
            try
            {
                _planAttempted = true;
                _plannedAction = action;
                if (WixUx.Model.Command.Display == Display.Full)
                {
                    // The window handle is captured only in full UI and is later passed to Apply;
                    // otherwise _hwnd keeps its previous value.
                    _hwnd = WixUx.View == null ? IntPtr.Zero : new WindowInteropHelper((Window)WixUx.View).Handle;
                }

                Canceled = false;
                WixUx.Model.Engine.Plan(_plannedAction);
            }
            catch (Exception ex)
            {
                // A synchronous planning error marks an installation failure. Outside full UI, it
                // copies the logs and quits with exit code 0 before State is still set to Failed.
                ErrorMessage = ex.Message;
                IsInstalationError = true;
                WixUx.Model.Engine.Log(LogLevel.Error, string.Format("ErrorMessage:{0}", ex.Message));
                if (WixUx.Model.Command.Display != Display.Full)
                {
                    CopyLogs();
                    WixUx.Model.Engine.Quit(0);
                }
                State = InstallationState.Failed;
            }
        }
        #endregion

        #region Boot Strapper Events Handlers


        /// <summary>
        /// On a fresh install, each MSI feature is set Local if selected in the tree and Absent
        /// otherwise. On an installed machine, ProductFeature is always Local, and features are
        /// compared with the baseline: with A in the baseline and B now chosen, A becomes Absent
        /// and B becomes Local. Unchanged features keep the engine's planned state. Uninstall is
        /// left to the engine.
        /// </summary>
        void BootstrapperPlanMsiFeature(object sender, PlanMsiFeatureEventArgs e)
        {
            if (WixUx.Model.Command.Action != LaunchAction.Uninstall)
            {
                if (!Installed)
                {
                    e.State = FeatureTreeInstallation.IsFeatureSelected(e.FeatureId) ? FeatureState.Local : FeatureState.Absent;
                }
                else
                {
                    if (e.FeatureId == "ProductFeature")
                    {
                        e.State = FeatureState.Local;
                    }

                    if (FeatureTreeInstallation.IsFeatureSelected(e.FeatureId) && !(_prefeatureTree.IsFeatureSelected(e.FeatureId)))
                    {
                        e.State = FeatureState.Local;
                    }
                    else
                        if (!(FeatureTreeInstallation.IsFeatureSelected(e.FeatureId)) && _prefeatureTree.IsFeatureSelected(e.FeatureId))
                        {
                            e.State = FeatureState.Absent;
                        }
                }
            }
        }

        /// <summary>
        /// Each detection pass starts from Initializing and clears the plan-attempt flag.
        /// </summary>
        private void DetectBegin(object sender, DetectBeginEventArgs e)
        {
            State = InstallationState.Initializing;
            _planAttempted = false;
        }

        /// <summary>
        /// The related bundle's version is shown as major.minor.build, so 5.2.1234.7 is shown as
        /// "5.2.1234". With several related bundles, the last one reported sets InstalledVersion.
        /// </summary>
        private void DetectedRelatedBundle(object sender, DetectRelatedBundleEventArgs e)
        {
            InstalledVersion = string.Format("{0}.{1}.{2}", e.Version.Major, e.Version.Minor, e.Version.Build);
            // A major upgrade or minor update relation makes Upgrade true, which enables
            // InstallCommand and RepairCommand and routes DetectComplete to DetectedNewer.
            if (e.Operation == RelatedOperation.MajorUpgrade || e.Operation == RelatedOperation.MinorUpdate)
                Upgrade = true;


            if (e.Operation == RelatedOperation.Downgrade && WixUx.Model.Command.Action != LaunchAction.Uninstall)
            {
                Downgrade = true;
                var downGradeMessage = BrandTools.Convert(Localized.Validation.error_DownGradeDetected, Localized.Brand.brand_product, InstalledVersion);
                WixUx.Model.Engine.Log(LogLevel.Verbose, downGradeMessage);
                // Outside full UI, a downgrade quits at once with exit code 1; in full UI,
                // DetectComplete shows the downgrade error instead.
                if (WixUx.Model.Command.Display != Display.Full)
                {
                    WixUx.Model.Engine.Quit(1);
                }

            }
        }

        private void DetectedPackage(object sender, DetectPackageCompleteEventArgs e)
        {
            // On a 64-bit OS either main package being present sets Installed; on a 32-bit OS only
            // the 32-bit package counts. Once Installed is true, a later Absent report does not
            // clear it.
            if (Environment.Is64BitOperatingSystem)
            {
                if (e.PackageId.Equals("Prism.Setup64", StringComparison.Ordinal))
                {
                    if (!Installed)
                    {
                        Installed = e.State == PackageState.Present;
                    }
                }
            }
            if (e.PackageId.Equals("Prism.Setup", StringComparison.Ordinal))
            {
                if (!Installed)
                {
                    Installed = e.State == PackageState.Present;
                }

            }

            // Uninstall launches are always treated as installed, so the repair and modify paths
            // and the installed feature comparison apply.
            if (WixUx.Model.Command.Action == LaunchAction.Uninstall)
            {
                Installed = true;
            }
            _packageListPre.Add(e.PackageId, e.State);
        }

        /// <summary>
        /// Chooses the first screen from the launch action and the detection results. In full UI it
        /// checks, in order, downgrade, privileges, rebranding, reactivation and auto-update. In
        /// other display modes it either plans the uninstall directly or activates a licence from
        /// the command line and then plans. Any exception quits with exit code 1.
        /// </summary>
        private void DetectComplete(object sender, DetectCompleteEventArgs e)
        {
            try
            {
                InstallationState currStep = InstallationState.Failed;
                if (WixUx.Model.Command.Display == Display.Full)
                {
                    if (WixUx.Model.Command.Action == LaunchAction.Uninstall)
                    {
                        InitialState = "Uninst";
                        // Because the action is already Uninstall here, this reduces to a relation
                        // other than Upgrade. An uninstall run as part of an upgrade leaves
                        // currStep at Failed.
                        if ((WixUx.Model.Command.Relation != RelationType.Upgrade) || (WixUx.Model.Command.Action != LaunchAction.Uninstall))
                        {
                            currStep = InstallationState.Uninstall;
                        }
                    }
                    else if (WixUx.Model.Command.Action == LaunchAction.Modify)
                    {
                        if (Upgrade)
                        {
                            InitialState = "Upgrade";
                            currStep = InstallationState.DetectedNewer;
                        }
                        else if (Installed)
                        {
                            InitialState = "Repair";
                            currStep = InstallationState.DetectedPresent;
                        }
                        else
                        {
                            InitialState = "Inst";
                            currStep = InstallationState.DetectedAbsent;
                        }

                    }
                    else if (WixUx.Model.Command.Action == LaunchAction.Install)
                    {
                        // The install path picks the same steps as modify but leaves InitialState
                        // as it was.
                        if (Upgrade)
                        {

                            currStep = InstallationState.DetectedNewer;
                        }
                        else if (Installed)
                        {
                            currStep = InstallationState.DetectedPresent;
                        }
                        else
                        {
                            currStep = InstallationState.DetectedAbsent;
                        }
                    }
                    else
                    {
                        currStep = InstallationState.Failed;
                    }

                    _detectedStep = currStep;
                    if (currStep == InstallationState.Uninstall)
                    {
                        var values = new List<KeyValuePair<string, string>>()
                        {
                             new KeyValuePair<string, string>("stptype",string.Format("\"{0}\"",InitialState))
                        };
                        InstallationReportModel.SendTrackAsync("info", "stp_lnch", "stp_lnch", values);
                        State = InstallationState.Uninstall;
                    }
                    else
                    {
                        // A downgrade fails the full UI and records a warning launch event; it
                        // takes precedence over the privilege check.
                        if (Downgrade)
                        {
                            var values = new List<KeyValuePair<string, string>>()
                             {
                             new KeyValuePair<string, string>("downgrade","true")
                             };

                            InstallationReportModel.SendTrackAsync("warn", "stp_lnch", "stp_lnch", values);
                            var downGradeMessage = BrandTools.Convert(Localized.Validation.error_DownGradeDetected, Localized.Brand.brand_product, InstalledVersion);
                            ErrorMessage = downGradeMessage;
                            State = InstallationState.Failed;
                            WixUx.Model.Engine.Log(LogLevel.Error, string.Format("downgrade :{0}", downGradeMessage));
                        
                        }

                        else
                            if (!IsPrivileged)
                            {
                                string userNotPrivilageMessage = Localized.Validation.txt_notPrivilage;
                                ErrorMessage = userNotPrivilageMessage;
                                State = InstallationState.Failed;
                                WixUx.Model.Engine.Log(LogLevel.Error, string.Format("userNotPrivilageMessage :{0}", userNotPrivilageMessage));
                            }
                            else
                                if (BrandTools.IsRebranded)
                                {
                                    State = currStep;
                                }
                                else
                                {
                                    if (!this.IsReactivateOnly)
                                    {
                                        if (!WixUx.AutoUpdateCommandLine)
                                        {

                                            
                                            // The welcome screen receives the detected step so it
                                            // can continue to it later.
                                            this.WelcomeScreenViewModel = new WelcomeScreenViewModel(this, currStep);
                                            State = InstallationState.PreWelcomeScreen;
                                        }
                                        else
                                        {
                                            State = currStep;
                                        }
                                    }
                                    else
                                    {
                                       
                                        // Reactivation builds the licence screen through
                                        // ThreadTools.Run and moves to Registration whether that
                                        // succeeds or throws.
                                        ThreadTools.Run("InstallationViewModel.DetectComplete", ()=> { this.LicenseViewModel = new LicenseViewModel(this, InstallationState.Applied, false); },
                                        () => { State = InstallationState.Registration; },
                                        (ex) => {  State = InstallationState.Registration; });
                                       
                                    }
                                }
                    }
                }
                else
                {
                    if (WixUx.Model.Command.Action == LaunchAction.Uninstall)
                    {

                        WixUx.Model.Engine.Log(LogLevel.Verbose, "Invoking automatic plan for non-interactive mode.");
                        // Non-interactive uninstall plans immediately, without licence checks or
                        // the running-process screen.
                        Plan(WixUx.Model.Command.Action);
                    }
                    else
                    {

                        // Username and password take precedence over a serial. Either route resets
                        // the current licence, installs the fetched one, and quits with exit code
                        // 1 on any failure.
                        if (!string.IsNullOrWhiteSpace(WixUx.UserName) && !string.IsNullOrWhiteSpace(WixUx.Password))
                        {

                            try
                            {

                                using (Stream license = LicensingHandler.GetLicense(PrismSetupEnvironment.ServerUrl, WixUx.UserName, WixUx.Password, MachineID))
                                {
                                    LicenseManagement.Instance.ResetLicense();
                                    if (!LicenseManagement.Instance.TrySetDecripted(license, true))
                                    {
                                        throw new Exception("license failed to set");
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                WixUx.Model.Engine.Log(LogLevel.Verbose, "License for user expired");
                                WixUx.Model.Engine.Quit(1);
                            }

                        }
                        else if (!string.IsNullOrWhiteSpace(WixUx.Serial))
                        {
                            try
                            {

                                using (Stream license = LicensingHandler.GetLicenseWithSerial(PrismSetupEnvironment.ServerUrl, WixUx.Serial, MachineID))
                                {
                                    LicenseManagement.Instance.ResetLicense();
                                    if (!LicenseManagement.Instance.TrySetDecripted(license, true))
                                    {
                                        throw new Exception("license failed to set");
                                    }
                                }
                            }
                            catch (Exception ex)
                            {
                                WixUx.Model.Engine.Log(LogLevel.Error, "License for user expired");
                                WixUx.Model.Engine.Quit(1);
                            }
                        }
                        // Planning continues only when a licence is present at this point, from
                        // the command line or from earlier activation; the licence is then saved.
                        if (!DynamicLicensing.Instance.HasLicense)
                        {
                            WixUx.Model.Engine.Log(LogLevel.Error, "No valid license found");
                            WixUx.Model.Engine.Quit(1);
                            return;
                        }
                        else
                        {
                            WixUx.Model.Engine.Log(LogLevel.Verbose, "License activated:" + WixUx.UserName);
                            LicenseManagement.Instance.Save();
                        }
                        WixUx.Model.Engine.Log(LogLevel.Verbose, "Invoking automatic plan for non-interactive mode.");
                        Plan(WixUx.Model.Command.Action);
                    }
                }
            }
            catch (Exception ex)
            {
                WixUx.Model.Engine.Log(LogLevel.Error, ex.Message);
                WixUx.Model.Engine.Quit(1);
            }
        }

        /// <summary>
        /// Adjusts each package's requested state before it is recorded in _packageList. Nothing
        /// changes for uninstall.
        /// </summary>
        void PlanPackageBegin(object sender, PlanPackageBeginEventArgs e)
        {
            if (WixUx.Model.Command.Action != LaunchAction.Uninstall)
            {
                // The .NET Framework package named by the bundle's MbaNetfxPackageId variable is
                // never planned during install.
                if (e.PackageId.Equals(WixUx.Model.Engine.StringVariables["MbaNetfxPackageId"], StringComparison.Ordinal))
                {
                    e.State = RequestState.None;
                }
                // This case-sensitive substring test covers every IIS Express package. They are
                // dropped unless IIsExpressFeature is selected. When it is selected, None under
                // Modify, Repair, and Absent under Modify or Repair are all turned into Present.
                if (e.PackageId.Contains("IISExpress"))
                {
                    if (!FeatureTreeInstallation.IsFeatureSelected("IIsExpressFeature"))
                    {
                        e.State = RequestState.None;
                    }
                    else
                    {
                        if (LaunchAction == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Modify && e.State == RequestState.None)
                        {
                            e.State = RequestState.Present;
                        }
                        if (e.State == RequestState.Repair)
                        {
                            e.State = RequestState.Present;
                        }
                        if (e.State == RequestState.Absent)
                        {
                            if (LaunchAction == Microsoft.Tools.WindowsInstallerXml.Bootstrapper.LaunchAction.Modify || LaunchAction == LaunchAction.Repair)
                            {
                                e.State = RequestState.Present;
                            }
                        }
                    }
                }
                if (Environment.Is64BitOperatingSystem)
                {
                    // Without the x86 switch, an installed 64-bit main package is repaired. With
                    // it, the 32-bit package is forced Present and the 64-bit one is skipped.
                    if (!WixUx.X86CommandLine)
                    {
                        if (e.PackageId.Equals("Prism.Setup64", StringComparison.Ordinal))
                        {
                            if (WixUx.Model.Command.Action != LaunchAction.Uninstall)
                            {
                                if (Installed)
                                {
                                    e.State = RequestState.Repair;
                                }
                            }
                        }
                    }
                    else
                    {
                        if (e.PackageId.Equals("Prism.Setup", StringComparison.Ordinal))
                        {
                            if (WixUx.Model.Command.Action != LaunchAction.Uninstall)
                            {
                                e.State = RequestState.Present;
                            }
                        }
                        if (e.PackageId.Equals("Prism.Setup64", StringComparison.Ordinal))
                        {
                            if (WixUx.Model.Command.Action != LaunchAction.Uninstall)
                            {
                                e.State = RequestState.None;
                            }
                        }
                    }
                }
                else
                {
                    // On a 32-bit OS an installed main package is requested as Present.
                    if (e.PackageId.Equals("Prism.Setup", StringComparison.Ordinal))
                    {
                        if (WixUx.Model.Command.Action != LaunchAction.Uninstall)
                        {
                            if (Installed)
                            {
                                e.State = RequestState.Present;
                            }
                        }
                    }
                }
                // A package that is planned again replaces its earlier entry. _packageListPre in
                // DetectedPackage still uses Add.
                _packageList[e.PackageId] = e.State;
            }
        }

        /// <summary>
        /// The progress table is built before Apply starts, so the first cache and execute events
        /// already find their packages.
        /// </summary>
        private void PlanComplete(object sender, PlanCompleteEventArgs e)
        {
            PreperInstallationProgress();

            if (Hresult.Succeeded(e.Status))
            {
                if (WixUx.Model.Command.Action == LaunchAction.Uninstall)
                {
                    // Uninstall moves to Uninstalling after Apply is requested; install stays in
                    // its current state until ApplyComplete.
                    WixUx.Model.Engine.Apply(_hwnd);
                    State = InstallationState.Uninstalling;

                }
                else
                {
                    WixUx.Model.Engine.Apply(_hwnd);
                }
            }
            else
            {
                // A failed plan is reported through Message rather than ErrorMessage, and
                // IsInstalationError is set.
                Message = Prism.Setup.UX.Resources.Localized.Failed.txt_genral_failuer;
                IsInstalationError = true;
                State = InstallationState.Failed;
            }
        }

        /// <summary>
        /// Tracks only packages that move from Absent to Present (a new install) or from Present to
        /// Repair. For example, Absent with Present is tracked at 0, while Present with None is
        /// skipped. Nothing is tracked for uninstall.
        /// </summary>
        private void PreperInstallationProgress()
        {
            if (!(WixUx.Model.Command.Action == LaunchAction.Uninstall))
            {
                foreach (var package in _packageListPre)
                {
                    if (_packageList.ContainsKey(package.Key))
                    {
                        RequestState state = _packageList[package.Key];
                        if ((package.Value != PackageState.Absent || state != RequestState.Present) && (package.Value != PackageState.Present || state != RequestState.Repair)) continue;
                        _packageInstaled[package.Key] = 0;
                    }

                }
            }
        }

        /// <summary>
        /// For uninstall, every running product process is ended without prompting. For install,
        /// older separately installed products are removed first, the IIS configuration flag is
        /// set, and the retry counters are reset.
        /// </summary>
        private void ApplyBegin(object sender, ApplyBeginEventArgs e)
        {
            if (WixUx.Model.Command.Action == LaunchAction.Uninstall)
            {
                new PrismProcesses(false)
                       .Where(p => p.IsRunning)
                       .ToList()
                       .ForEach(p => p.TryKillProcess());
            }
            else
            {
                RemovePreviosInstaller();

                // SetiisVar is "1" only when IIsFeature is selected and not marked manual;
                // ApplyProgress uses it to show the IIS configuration message.
                if (FeatureTreeInstallation.IsFeatureSelected("IIsFeature"))
                {
                    if (FeatureTreeInstallation.IsFeatureManual("IIsFeature"))
                    {
                        WixUx.Model.Engine.StringVariables["SetiisVar"] = "0";
                    }
                    else
                    {
                        WixUx.Model.Engine.StringVariables["SetiisVar"] = "1";
                    }
                }
                else
                {
                    WixUx.Model.Engine.StringVariables["SetiisVar"] = "0";
                }

                _downloadRetries.Clear();


            }


        }

        /// <summary>
        /// Returns the ProgramFiles environment variable; in a 32-bit process on 64-bit Windows the
        /// system sets this to the x86 program folder.
        /// </summary>
        public static string ProgramFilesx86()
        {
            return Environment.GetEnvironmentVariable("ProgramFiles");
        }

        /// <summary>
        /// Copies the web application's App_Data and Resources folders into the dated log folder,
        /// skipping any "bin" subfolder. It runs only when the web folder exists. The first error
        /// stops the backup and is logged; a missing App_Data folder also means Resources is not
        /// copied.
        /// </summary>
        private void BackUpOldPrism()
        {
            try
            {
             

                WixUx.Model.Engine.Log(LogLevel.Verbose, "BackUpOldPrism Start:");
                var prismServerDir = Path.Combine(ProgramFilesx86(), Localized.Brand.brand_company, Localized.Brand.brand_PrismWeb);
                var prismServerAppDataDir = Path.Combine(ProgramFilesx86(), Localized.Brand.brand_company, Localized.Brand.brand_PrismWeb, "App_Data");
                var prismServerResourcesDir = Path.Combine(ProgramFilesx86(), Localized.Brand.brand_company, Localized.Brand.brand_PrismWeb, "Resources");


                var targetPrismServerAppDataDir = Path.Combine(_logsDirectory, "App_Data");
                var targetPrismServerResourcesDir = Path.Combine(_logsDirectory, "Resources");

                WixUx.Model.Engine.Log(LogLevel.Verbose, string.Format("BackUpOldPrism ,PrismWebAppData:{0}  PrismWebResources:{1} PrismWebAppDataTarget:{2}  PrismWebResourcesTarget:{3}", prismServerAppDataDir, prismServerResourcesDir, targetPrismServerAppDataDir, targetPrismServerResourcesDir));
                if (Directory.Exists(prismServerDir))
                {
                    WixUx.Model.Engine.Log(LogLevel.Verbose, "BackUpOldPrism : " + prismServerDir);
                    Directory.CreateDirectory(targetPrismServerAppDataDir);
                    CopyAll(new System.IO.DirectoryInfo(prismServerAppDataDir), new System.IO.DirectoryInfo(targetPrismServerAppDataDir), "bin", true);
                    CopyAll(new System.IO.DirectoryInfo(prismServerResourcesDir), new System.IO.DirectoryInfo(targetPrismServerResourcesDir), "bin", true);


                }
            }

            catch (Exception ex)
            {
                WixUx.Model.Engine.Log(LogLevel.Verbose, "BackUpOldPrism : Failed" + ex.Message);
            }
        }



        /// <summary>
        /// Copies all files, overwriting existing ones, then recurses into each subfolder except
        /// those whose lowercased name equals ExcludeDir. Only the source name is lowercased, so
        /// ExcludeDir must be given in lowercase: "bin" also skips "Bin". The recursive call uses
        /// the default, so the exclusion applies at every depth.
        /// </summary>
        public static void CopyAll(System.IO.DirectoryInfo source, System.IO.DirectoryInfo target, string ExcludeDir, bool recursive = true)
        {

            // Check if the target directory exists, if not, create it.
            if (Directory.Exists(target.FullName) == false)
            {
                Directory.CreateDirectory(target.FullName);
            }



            // Copy each file into it's new directory.
            foreach (FileInfo fi in source.GetFiles())
            {
                fi.CopyTo(Path.Combine(target.ToString(), fi.Name), true);
            }

            // Copy each subdirectory using recursion.
            if (recursive == true)
            {
                foreach (DirectoryInfo diSourceSubDir in source.GetDirectories())
                {

                    if (diSourceSubDir.Name.ToLower() != ExcludeDir)
                    {
                        var nextTargetSubDir = target.CreateSubdirectory(diSourceSubDir.Name);
                        CopyAll(diSourceSubDir, nextTargetSubDir, ExcludeDir);
                    }
                }
            }
        }

        /// <summary>
        /// Removes embedded quotes and wraps the value in quotes: ab"c becomes "abc", and null
        /// becomes "".
        /// </summary>
        private static string QuoteArgument(string value)
        {
            return "\"" + (value ?? string.Empty).Replace("\"", string.Empty) + "\"";
        }

        /// <summary>
        /// Backs up web data first, while the old files still exist. It then runs a quiet msiexec
        /// /x for each older product found, with the registry names switched for rebranded builds.
        /// Finally it deletes the old Start menu programs folder.
        /// </summary>
        private void RemovePreviosInstaller()
        {
            BackUpOldPrism();
            string relApplicationRegKey    =  "PrismServer";
            string relApplicationRegKeyWeb =  "Prism Web";
            string appDataSisene           =  "Prism";
            string commonProgramsSisene    =  "FenbeNo Prism";
           
            if (BrandTools.IsRebranded)
            {
                relApplicationRegKey    =  "CaldezoServer";
                relApplicationRegKeyWeb =  "Caldezo Web";
                appDataSisene           =  "Caldezo";
                commonProgramsSisene    =  "Ixrovia";
             
            }

            WixUx.Model.Engine.Log(LogLevel.Verbose, "RemovePreviosInstaller;");
            string uninstallStringServer;
            string uninstallStringWeb;
            string uninstallStringSDk;
            bool isFenbenoInstalled = Installation.IsApplictionInstalled(relApplicationRegKey, out uninstallStringServer);
            bool isFenbenoInstalledWeb = Installation.IsApplictionInstalled(relApplicationRegKeyWeb, out  uninstallStringWeb);
            bool isFenbenoInstalledSDK = Installation.IsApplictionInstalled(appDataSisene, out  uninstallStringSDk);
            if (isFenbenoInstalled ||
                isFenbenoInstalledWeb||
                isFenbenoInstalledSDK)
            {
                WixUx.Model.Engine.Log(LogLevel.Verbose, string.Format("RemovePreviosInstaller: {0},{1},{2}",uninstallStringServer,uninstallStringWeb,uninstallStringSDk));
                // The message names the removal, and the next message names the first tracked
                // package as the download that follows.
                Message = BrandTools.Convert(Localized.Installing.message_removingPrev, Localized.Brand.brand_product);
      
                if ((_packageInstaled != null) && (_packageInstaled.Count > 0))
                {
                 NextMessage = string.Format(Localized.Installing.message_downloading, ConvertIDToName(_packageInstaled.First().Key));
                }

                if (isFenbenoInstalled)
                {
                    OperatingSystem os = Environment.OSVersion;
                    ProcessStartInfo info = new ProcessStartInfo() { Verb = "runas", FileName = String.Format("msiexec"), Arguments = string.Format("/q /x {0}", QuoteArgument(uninstallStringServer)) };
                    ProcessStartInfo info1 = new ProcessStartInfo() {  FileName = String.Format("msiexec"), Arguments = String.Format("/q /x {0}", QuoteArgument(uninstallStringServer)) };
                    // On OS major versions above 5, the runas verb is used to request elevation
                    // for msiexec; older systems start it plainly.
                    var thisInfo = os.Version.Major > 5 ? info : info1;
                    var remveOldInstaller = new System.Diagnostics.Process() { EnableRaisingEvents = true, StartInfo = thisInfo };
                    remveOldInstaller.Start();
                    // Each uninstall is awaited, so they run one after another and ApplyBegin does
                    // not return until all have finished.
                    remveOldInstaller.WaitForExit();
                    
                }
                if (isFenbenoInstalledWeb)
                {
                    OperatingSystem os = Environment.OSVersion;
                    ProcessStartInfo info = new ProcessStartInfo() { Verb = "runas", FileName = String.Format("msiexec"), Arguments = string.Format("/q /x {0}", QuoteArgument(uninstallStringWeb)) };
                    ProcessStartInfo info1 = new ProcessStartInfo() { FileName = String.Format("msiexec"), Arguments = String.Format("/q /x {0}", QuoteArgument(uninstallStringWeb)) };
                    var thisInfo = os.Version.Major > 5 ? info : info1;
                    var remveOldInstaller = new System.Diagnostics.Process() { EnableRaisingEvents = true, StartInfo = thisInfo };
                    remveOldInstaller.Start();
                    remveOldInstaller.WaitForExit();
                    
                }
                if (isFenbenoInstalledSDK)
                {
                    OperatingSystem os = Environment.OSVersion;
                    ProcessStartInfo info = new ProcessStartInfo() { Verb = "runas", FileName = String.Format("msiexec"), Arguments = String.Format("/q /x {0}", QuoteArgument(uninstallStringSDk)) };
                    ProcessStartInfo info1 = new ProcessStartInfo() { FileName = String.Format("msiexec"), Arguments = String.Format("/q /x {0}", QuoteArgument(uninstallStringSDk)) };
                    var thisInfo = os.Version.Major > 5 ? info : info1;
                    var remveOldInstaller = new System.Diagnostics.Process() { EnableRaisingEvents = true, StartInfo = thisInfo };
                    remveOldInstaller.Start();
                    remveOldInstaller.WaitForExit();
                    
                }
                var oldSDKPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.CommonPrograms), commonProgramsSisene);
                if (Directory.Exists(oldSDKPath))
                {
                    Directory.Delete(oldSDKPath, true);
                }
            }
        }

        /// <summary>
        /// Downloads fill the first 40 percent of each package's share. The percentage is 0.4 times
        /// the overall cache percentage, clamped to 0..100 and at least CacheProgress, then rounded
        /// up: 55 gives 22. A result value of 32000 is treated as a download failure. Returning
        /// Cancel while Canceled is set stops the engine's transfer.
        /// </summary>
        void ApplyCacheProgress(object sender, CacheAcquireProgressEventArgs e)
        {
            bool gotLock = false;
            var my = this;

            try
            {
                System.Threading.Monitor.Enter(my, ref gotLock);
                if (e.Result == (Result)32000)
                {
                    ErrorMessage = string.Format(Localized.Installing.txt_downloadFailed, ConvertIDToName(e.PackageOrContainerId));
                    IsConnectvityError = true;
                    State = InstallationState.Failed;
                }
                DownloadedProgress = e.Progress;
                TotalDownloadedProgress = e.Total;
                ApplyProgress(e.PackageOrContainerId, (int)Math.Ceiling(0.4 * IntoBounds(0, 100, Math.Max(_cacheProgress, e.OverallPercentage))), StepIndications.Downloading);
                e.Result = _canceled ? Result.Cancel : Result.Ok;
            }
            finally
            {
                if (gotLock) System.Threading.Monitor.Exit(my);
            }

        }

        /// <summary>
        /// Only uninstall takes overall progress from this event; install progress comes from the
        /// cache and execute handlers.
        /// </summary>
        void ApplyProgress(object sender, ProgressEventArgs e)
        {
            bool gotLock = false;
            var my = this;

            try
            {
                System.Threading.Monitor.Enter(my, ref gotLock);

                if (WixUx.Model.Command.Action == LaunchAction.Uninstall)
                {
                    Progress = e.OverallPercentage;
                }

            }
            finally
            {
                if (gotLock) System.Threading.Monitor.Exit(my);
            }
        }


        /// <summary>
        /// Installation fills the remaining 60 percent: 40 plus the ceiling of 0.6 times the
        /// overall execute percentage, so 50 gives 70. During an upgrade, from 50 percent on,
        /// per-package updates stop and the two-second timer moves Progress forward one percent at
        /// a time instead.
        /// </summary>
        void ApplyExecuteProgress(object sender, ExecuteProgressEventArgs e)
        {
            bool gotLock = false;
            var my = this;

            try
            {
                System.Threading.Monitor.Enter(my, ref gotLock);

                if(Upgrade && e.OverallPercentage>= 50)
                {
                    ListenToRegisterOnUpgrade();
                }
                else
                {
                ApplyProgress(e.PackageId, 40 + (int)Math.Ceiling(0.6 * (e.OverallPercentage)), StepIndications.Installing);
                }

            }
            finally
            {
                if (gotLock) System.Threading.Monitor.Exit(my);
            }
        }

        /// <summary>
        /// Full and passive UI record the engine's error text and set the installation error flag.
        /// Error code 1920 with "W3SVC" in the text switches to the IIS message and sets
        /// IsIISError. A warning tracking event is sent in every display mode.
        /// </summary>
        void ExecuteError(object sender, Microsoft.Tools.WindowsInstallerXml.Bootstrapper.ErrorEventArgs e)
        {
            bool gotLock = false;
            var my = this;
            try
            {
                System.Threading.Monitor.Enter(my, ref gotLock);
                if (WixUx.Model.Command.Display == Display.Full
                    || WixUx.Model.Command.Display == Display.Passive)
                {
                    ErrorMessage = e.ErrorMessage;
                    IsInstalationError = true;
                    if (e.ErrorCode == 1920 && ErrorMessage.Contains("W3SVC"))
                    {
                        ErrorMessage = Localized.Installing.txt_IISInstallationError;
                        IsIISError = true;
                    }
                    WixUx.Model.Engine.Log(LogLevel.Error, string.Format("Error PackageID :{0} ,ErrorCode :{1} , ErrorType:{2} , ErrorMessage:{3}", e.PackageId, e.ErrorCode, e.ErrorType, e.ErrorMessage));

                }
                var values = new List<KeyValuePair<string, string>>(){
                    new KeyValuePair<string, string>("error",string.Format("\"{0}\"",e.ErrorMessage.Replace("\\",string.Empty)))
                };
                values.AddRange(InstallationReportModel.CommonStpEndTrackingAtr(this));
                InstallationReportModel.SendTrackAsync("warn", "stp_warning", "Inst", values);
            }
            finally
            {
                if (gotLock) System.Threading.Monitor.Exit(my);
            }

        }

        /// <summary>
        /// Answers each MSI message with Cancel once Canceled is set, which is how the user's
        /// cancel reaches the running packages.
        /// </summary>
        void ExecuteMsiMessage(object sender, ExecuteMsiMessageEventArgs e)
        {
            bool gotLock = false;
            var my = this;

            try
            {
                System.Threading.Monitor.Enter(my, ref gotLock);
               

                e.Result = Canceled ? Result.Cancel : Result.Ok;
            }
            finally
            {
                if (gotLock) System.Threading.Monitor.Exit(my);
            }
        }

        /// <summary>
        /// Allows up to three download attempts per package or container while a download source
        /// exists. The first call sees 0 and returns Download, and the fourth sees 3 and returns
        /// Ok. With no download source it returns Ok at once.
        /// </summary>
        void ResolveSource(object sender, ResolveSourceEventArgs e)
        {
            int retries = 0;
            _downloadRetries.TryGetValue(e.PackageOrContainerId, out retries);
            _downloadRetries[e.PackageOrContainerId] = retries + 1;
            e.Result = (retries < 3 && !string.IsNullOrEmpty(e.DownloadSource)) ? Result.Download : Result.Ok;
        }

        /// <summary>
        /// Stops any polling or upgrade timer before reporting the result.
        /// </summary>
        void ApplyComplete(object sender, ApplyCompleteEventArgs e)
        {
            EndListeningToRunningProcesses();
            if (WixUx.Model.Command.Action == LaunchAction.Uninstall)
            {
                State = InstallationState.Uninstaled;
                InstallationReportModel.SendTrackAsync("info", string.Empty, "stp_uninstall", null);
                // Outside full UI, uninstall quits with the apply status.
                if (WixUx.Model.Command.Display != Display.Full)
                {
                    CopyLogs();
                    WixUx.Model.Engine.Quit(Hresult.Succeeded(e.Status) ? 0 : e.Status);
                }
                // In full UI, a successful uninstall copies logs and quits with 0; a failure shows
                // the general failure message and moves to Failed.
                if (Hresult.Succeeded(e.Status))
                {
                    CopyLogs();
                    WixUx.Model.Engine.Quit(0);
                }
                else
                {
                    
                    Message = Prism.Setup.UX.Resources.Localized.Failed.txt_genral_failuer;
                    IsInstalationError = true;
                    State = InstallationState.Failed;
                }
            }
            else
            {
                WixUx.Model.Engine.Log(LogLevel.Verbose, "Save Pass;");
                // Saving the selection makes it the baseline that DeserializePre reads on the next
                // run.
                Serialize();
                WixUx.Model.Engine.Log(LogLevel.Verbose, "Serialize Pass;");
                // The licence email activity is sent on a background task, at most once per
                // instance.
                if (!string.IsNullOrWhiteSpace(LicenseManagement.Instance.Email)&&!_marketoTracSend)
                {
                    _marketoTracSend = true;
                    Task.Factory.StartNew(() => MarketoSyncer.TriggerActivity(LicenseManagement.Instance.Email, InstallationMarketoID, false));
                }
                // Forces the bar to 100, covering any share left by the upgrade crawl or untracked
                // packages.
                Progress = 100;
                if (Hresult.Succeeded(e.Status))
                {
                    InstallationReportModel.SendTrackAsync("info", "stp_end", "stp_success", InstallationReportModel.CommonStpEndTrackingAtr(this));
                }

                 // Outside full UI, install copies logs and quits with the apply status, or 0 on
                 // success.
                 if (WixUx.Model.Command.Display != Display.Full)
                {
                    CopyLogs();
                    WixUx.Model.Engine.Quit(Hresult.Succeeded(e.Status) ? 0 : e.Status);
                }
                State = Hresult.Succeeded(e.Status) ? InstallationState.Applied : InstallationState.Failed;
                
            }
        }

        #endregion

        #region Commands

        public RelayCommand StepIntoAdvancedCommand
        {
            get
            {
                if (_stepIntoAdvancedCommand == null)
                {
                    // Enabled except while the advanced screen is already showing; executing also
                    // sets IsAdvanceClicked.
                    _stepIntoAdvancedCommand = new RelayCommand(StepIntoAdvancedCommandExecute, p => State != InstallationState.AdvanceInstallation);
                }
                return _stepIntoAdvancedCommand;
            }
        }

        public void StepIntoAdvancedCommandExecute(object parameter)
        {
            IsAdvanceClicked = true;
            State = InstallationState.AdvanceInstallation;
        }


        public RelayCommand StepIntoProceedCommand
        {
            get
            {
                if (_stepIntoProceedCommand == null)
                {
                    // Moves to ProceedInstallation and is enabled in any other state.
                    _stepIntoProceedCommand = new RelayCommand(p => State = InstallationState.ProceedInstallation, p => State != InstallationState.ProceedInstallation);
                }
                return _stepIntoProceedCommand;
            }
        }

        public RelayCommand NavigateToUrlCommand
        {
            get
            {
                if (_navigateToUrlCommand == null)
                {
                    // The parameter is treated as a URL string. Matching the terms or support URL
                    // sets the corresponding clicked flag before the shell opens it. Any
                    // exception, including a non-string parameter, is swallowed.
                    _navigateToUrlCommand = new RelayCommand(p =>
                        {
                            try
                            {
                                var url = (string)p;
                                if (url.Equals(Localized.WelcomeScreen.url_terms))
                                {
                                    IsEluaClicked = true;
                                }
                                if (url.Equals(Localized.WelcomeScreen.url_support))
                                {
                                    IsSupportClicked = true;
                                }
                                System.Diagnostics.Process.Start((string)p);
                            }
                            catch
                            {
                            }
                        });
                }
                return _navigateToUrlCommand;
            }
        }

        #endregion Commands
    }
}
