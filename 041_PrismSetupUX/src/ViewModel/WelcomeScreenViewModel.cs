using System;
using System.Collections.Generic;
using Microsoft.Win32;
using Prism.Licensing;
using Prism.Setup.UX.Helper;
using Prism.Setup.UX.Model;
using Prism.Setup.UX.ViewModel.Mvvm;

using ThreadTools = Prism.Runtime.Base.Tools.ThreadTools;
namespace Prism.Setup.UX.ViewModel
{
    /// <summary>
    /// ViewModel for transition screen if any component detected on the machine before performing installation
    /// </summary>
    public class WelcomeScreenViewModel : PropertyNotifyBase
    {
        #region Fields

        private InstallationState _nextStep;
        private InstallationViewModel _ivm;
        private bool _isLoaded;
        private readonly object _lock = new object();
        private bool _hasLicense;

        private RelayCommand _changeInstallationState;
        private RelayCommand _continueInstallationCommand;
        #endregion

        #region Constructors

        /// <summary>
        /// Default constructor for design time support
        /// </summary>
        public WelcomeScreenViewModel()
        { }

        /// <summary>
        /// Custom constructor
        /// </summary>
        /// <param name="ivm"></param>
        /// <param name="nextStep"></param>
        public WelcomeScreenViewModel(InstallationViewModel ivm, InstallationState nextStep)
        {
            // Init reads the parent's InitialState and assigns its LicenseViewModel, so the parent
            // must be set before Init runs.
            InstallationViewModel = ivm;
            _nextStep = nextStep;
            Init();
        }

        #endregion

        #region Properties

        /// <summary>
        /// The parent Installation ViewModel
        /// </summary>
        public InstallationViewModel InstallationViewModel
        {
            get { return _ivm; }
            private set { _ivm = value; }
        }

        /// <summary>
        /// The dialog screen next step
        /// </summary>
        public InstallationState NextStep
        {
            get { return _nextStep; }
            set { UpdateOnChangeAndRaise(ref _nextStep, value, "NextStep"); }
        }

        /// <summary>
        /// True if valid (or trial) license found in the machine
        /// </summary>
        public bool HasLicense
        {
            get { return _hasLicense; }
            // Only "NotHasLicense" is raised here; HasLicense and IsNamed are refreshed only when
            // IsLoaded changes, which raises all five names.
            private set { UpdateOnChangeAndRaise(ref _hasLicense, value, "NotHasLicense"); }
        }

        public bool NotHasLicense
        {
            get { return !_hasLicense; }
        }

        /// <summary>
        /// True if this view is loaded
        /// </summary>
        public bool IsLoaded
        {
            get { return _isLoaded; }
            // One change of IsLoaded raises every property that depends on it, so bindings to
            // Name, IsNamed and the license flags re-read together once loading is done.
            set { UpdateOnChangeAndRaise(ref _isLoaded, value, (IEnumerable<string>)new[] { "IsLoaded", "HasLicense", "IsNamed", "Name", "NotHasLicense" }); }
        }

        /// <summary>
        /// True if ViewModel loaded and prepared to display the user name
        /// </summary>
        public bool IsNamed
        {
            // Name returns an empty string until IsLoaded is true, so IsNamed stays false before
            // the background check completes even when a license exists.
            get { return IsLoaded && HasLicense && !string.IsNullOrWhiteSpace(Name); }
        }

        #region OSVersion

        public string OSNotification
        {
            get
            {
                string xp = @"XP";
                string server = @"2003 server";
                OperatingSystem os = Environment.OSVersion;
                // Both parts must hold, so only versions below 6 whose minor number is 0 or 1 pick
                // "XP"; every other version, including 6.x and later, keeps "2003 server".
                if (os.Version.Major < 6 && os.Version.Minor < 2)
                {
                    server = xp;
                }
                // The localized warning text takes the chosen system name as its {0} placeholder.
                server = string.Format(Resources.Localized.WelcomeScreen.txt_Xp32Warnning, server);
                return server;
            }
        }
        #endregion

        /// <summary>
        /// The user name for display, if any
        /// </summary>
        public string Name
        {
            get
            {
                if (!IsLoaded)
                {
                    return string.Empty;
                }
                string firstName = LicenseManagement.Instance.FirstName;
                if (string.IsNullOrWhiteSpace(firstName))
                {
                    return string.Empty;
                }
                // The trailing comma is appended for the greeting text; "  Ann " becomes "Ann,".
                return firstName.Trim() + ",";
            }
        }

        #endregion
        #region Methods
        /// <summary>
        /// To initialize this screen
        /// Disable next and clear to take user action
        /// </summary>
        private void Init()
        {
            // These locals carry results from the background delegate to the completion delegate,
            // which is where the properties are set.
            string mid = string.Empty;
            bool isHaving = false;
            ThreadTools.Run(
                "WelcomeScreenViewModel.Init",
                () =>
                {
                    //Check to see if there is any registered Prism license in this machine
                    isHaving = LicenseManagement.Instance.HasLicense;
                    // mid is assigned here but not read anywhere else in this method.
                    mid = LicenseManagement.Instance.MachineID; //Get the machine id for debugging purpose
                    // The launch report carries InitialState wrapped in double quotes as the
                    // "stptype" value.
                    InstallationReportModel.SendTrack("info", "stp_lnch", "stp_lnch", new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("stptype", string.Format(@"""{0}""", InstallationViewModel.InitialState)) });
                },
                () =>
                {
                    // Properties are assigned only in the completion delegate, and IsLoaded is set
                    // after HasLicense so that its broad change notification sees the final
                    // license state.
                    HasLicense = isHaving;
                    IsLoaded = true;
                    // The license view model is created only after a successful check and receives
                    // the same next step this screen was given.
                    InstallationViewModel.LicenseViewModel = new LicenseViewModel(InstallationViewModel, _nextStep, true);
                },
                (ex) =>
                {
                    // The inner exception is preferred when present, so a wrapped failure shows
                    // its underlying message.
                    if (ex.InnerException != null)
                    {
                        InstallationViewModel.ErrorMessage = ex.InnerException.Message;
                    }
                    else
                    {
                        InstallationViewModel.ErrorMessage = ex.Message;
                    }
                    // Any failure in the license check or the report moves the whole setup to
                    // Failed.
                    _ivm.State = InstallationState.Failed;
                }
            );
        }

        /// <summary>
        /// To check for new license existance
        /// </summary>
        public void Refresh()
        {
            //Check to see if license exist, maybe user registered when this window is opened
            HasLicense = LicenseManagement.Instance.HasLicense;
        }

        #endregion

        #region Commands

        public RelayCommand ChangeInstallationState
        {
            get
            {
                return _changeInstallationState ??
                    (_changeInstallationState = new RelayCommand(p =>
                    {
                        // A missing or non-state command parameter falls back to Cancel, so an
                        // unbound button cancels the setup.
                        InstallationState targetState = p is InstallationState ? (InstallationState)p : InstallationState.Cancel;
                        InstallationViewModel.State = targetState;
                    }));
            }
        }

        public RelayCommand ContinueInstallationCommand
        {
            get
            {
                return _continueInstallationCommand ??
                    (_continueInstallationCommand = new RelayCommand(p =>
                    {
                        InstallationViewModel.State = NextStep;
                    }));
            }
        }

        #endregion
    }
}
